/*
 * Holds the map control's view state (view size, zoom factor, tool mode, selection lists, brushes)
 * and wraps the selected map's layer ordering, image export, activation and contour-shapefile
 * creation. The constructor builds the map collection and makes its first map the selected one,
 * which the layer-order, selection and contour methods then use. Activar runs LoadMap when
 * loadPending is set and Reload otherwise; Desactivar can also clear the map. The four
 * CreateContourThemeSP overloads share one pipeline: pair points with elevations, get splines from
 * InterpolCSpline, optionally convert interpolated points with togeo, build one single-part line
 * per spline, and write a shapefile only when at least one spline came back.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;


using System.Drawing.Drawing2D;
using MathLib;
using Datos;
using Surface;
using ShapeRW;

namespace selroria
{
	public partial class MapaF : System.Windows.Forms.Control
	{
		#region atributtes

		private DoubleBufferedGraphics doubleBuffer;
		public atribtableAd Tabla;

		public atribcloneselect TablaSeleccion;

		[Category("Tabla")]
		public atribtableAd tabla
		{
			get { return Tabla; }
			set { Tabla = value; }
		}

		[Category("Activado")]
		public bool activado
		{
			get { return IsActive; }
			set { IsActive = value; }
		}

		public bool IsActive = false;

		[Category("Tabla de Seleccion")]
		public atribcloneselect tablaseleccion
		{
			get { return TablaSeleccion; }
			set { TablaSeleccion = value; }
		}

		private Tuple<double, double> evpan;
		private Tuple<double, double> evzoom;

		private bool isDragging = false;
		private bool isZooming = false;

		/// <summary>
		/// Starts at 1.0; the float literal is widened to double on assignment.
		/// </summary>
		private double zoomFactor=1.0f;
		[Category("zoom")]
		public double zoom
		{
			get { return zoomFactor; }
			set { zoomFactor = value; }
		}

		private System.Drawing.Rectangle selectionRect;

		private bool loadPending = false;
		public MapaF.Mapas MapasSS;
		public MapaF.MapLayers SelectedMap;
		public bool IsInUse = false;
		public bool look = false;
		public ContextMenu menu_Map = new ContextMenu();

		public bool changeselect;

		private _zoomTipo zoomMode;

		public bool muestretex = false;

		[Category("TabMap")]
		public TabMap TabMap
		{
			get { return Tab; }
			set { Tab = value; }
		}

		private double viewHeight;
		private double viewWidth;
		private double viewScale;
		private double offsetX;
		private double offsetY;
		public System.Drawing.PointF Center = new System.Drawing.PointF();

		public System.Drawing.Graphics g = null;
		private System.Drawing.PointF startPoint;
		private System.Drawing.PointF endPoint;

		public int SelectedMapIndex;

		public System.Drawing.SolidBrush SelectedColor;

		private System.Drawing.SolidBrush highlightBrush = new System.Drawing.SolidBrush(System.Drawing.Color.Red);

		private bool isDrawing = false;

		private int mouseX, mouseY;

		public ShapeRW.bounding BoudingBox = new ShapeRW.bounding();

		public List<System.Drawing.PointF> puntosselec = new List<PointF>();
		public List<int>[] partesselec = new List<int>[0];

		private Point dragStart = new Point();

		private Point dragEnd = new Point();

		private int indexValue = 0;

		[Category("index")]
		public int index
		{
			set
			{
				indexValue = value;
			}
			get
			{ return indexValue; }
		}

		private Ftag tagForm;
		public List<string> eselectst = new List<string>();
		public List<int> esectint = new List<int>();

		private List<int> selectedIds = new List<int>();
		private atribform2 attributeForm;

		public List<string> estacionselect;

		[Category("zoomtipo")]
		public _zoomTipo zoomtipo
		{
			get { return zoomMode; }
			set
			{
				// The mode is stored before the switch, so the switch reads the new value through
				// the getter, and a failure while loading a cursor still leaves the mode changed.
				zoomMode = value;
				Cursor cr = Cursors.Default;
				try
				{
					// Each case sets this control's Cursor; Pan, SelectC, ZoomMas and ZoomMenos
					// build a Cursor from an icon that Resource1 reads from an embedded resource
					// stream, and None, Select and any other value fall back to a stock cursor or
					// leave the cursor as it is.
					switch (zoomtipo)
					{
						case _zoomTipo.None:
							this.Cursor = Cursors.Default;
							break;

						case _zoomTipo.Pan:
							cr = new Cursor(Resource1.pan.Handle);
							this.Cursor = Cursors.SizeAll;
							break;

						case _zoomTipo.Select:
							this.Cursor = Cursors.Hand;
							break;

						case _zoomTipo.SelectC:
							cr = new Cursor(Resource1.selectc.Handle);
							this.Cursor = cr;
							break;

						case _zoomTipo.ZoomMas:
							cr = new Cursor(Resource1.mas.Handle);
							this.Cursor = cr;
							break;

						case _zoomTipo.ZoomMenos:
							cr = new Cursor(Resource1.menos.Handle);
							this.Cursor = cr;
							break;
					}
				}
				catch
				{
					// Any exception from the cases above ends up here; the message is shown and
					// the setter returns normally.
					MessageBox.Show("Error al cargar cursor");
				}
			}
		}

		public TabMap Tab;

		#endregion atributtes

		public MapaF()
		{
			isDrawing = false;
			MapasSS = new Mapas(this);
			// Indexes the new collection at 0 right away, so Mapas must hold at least one map as
			// soon as it is built.
			SelectedMap = MapasSS[0];
			SelectedMapIndex = 0;

			if (Tab != null)
			{
				Tab.Refresh();
			}
			BoudingBox.Xmax=0;
			BoudingBox.Xmin=0;
			BoudingBox.Ymax=0;
			BoudingBox.Ymin=0;
			isDrawing = false;
			this.BackColor = System.Drawing.Color.White;
			// Width and height are read here once and kept current afterwards by OnResize.
			viewHeight = this.Size.Height;
			muestretex = false;
			viewWidth = this.Size.Width;
			zoomMode = _zoomTipo.None;
			Dock = DockStyle.Fill;
			this.estacionselect = new System.Collections.Generic.List<string>();
			highlightBrush = new System.Drawing.SolidBrush(RandColor());
			this.eselectst = new System.Collections.Generic.List<string>();
			this.esectint = new System.Collections.Generic.List<int>();
			// A single Graphics is created from the control at construction and exposed through
			// the public g field.
			g = this.CreateGraphics();
			changeselect = false;
			SelectedColor = new SolidBrush(Color.Yellow);
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// The view size follows the control size, and Invalidate queues a repaint with the new
			// dimensions.
			viewHeight = this.Size.Height;
			viewWidth = this.Size.Width;
			Invalidate();
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (e.Shift)
			{
				// Set while Shift is held during a key press; any key release clears it in
				// OnKeyUp, even one other than Shift.
				shiftPressed = true;
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			shiftPressed = false;
		}

		private bool shiftPressed = false;

		public int GetLayer_byOrder(int orden)
		{
			// Translates a drawing-order position into a layer index through the selected map;
			// GetOrderLayer does the reverse mapping.
			return this.SelectedMap.getlayer(orden);
		}

		public int GetOrderLayer(int capa)
		{
			return this.SelectedMap.getorder(capa);
		}

		public void SetOrderLayer(int orig, int fin)
		{
			// Moves a layer from order orig to order fin within the selected map only.
			this.SelectedMap.setorder(orig, fin);
		}

		public void SaveImagen(string ruta)
		{
			Bitmap imagen = DrawImg();
			// Always encodes as JPEG, whatever extension ruta has.
			imagen.Save(ruta, System.Drawing.Imaging.ImageFormat.Jpeg);
		}

		public void CopyToClipboard()
		{
			// The clipboard is emptied before the rendered image is placed on it.
			Clipboard.Clear();
			Clipboard.SetImage(DrawImg());
		}

		public void ClearAllSelection()
		{
			// Only the selected map's layers lose their selected parts, and nothing is redrawn
			// here.
			foreach (var layer in SelectedMap.Layers)
			{
				layer.SelectedParts.Clear();
			}
		}

		public void Activar()
		{
			IsActive = true;
			// look is kept as the opposite of IsActive here and in Desactivar.
			look = !IsActive;

			if (loadPending)
			{
				LoadMap();
			}
			else
			{
				Reload();
			}
		}

		public void Desactivar(bool limpiar)
		{
			IsActive = false;
			look = !IsActive;

			if (limpiar)
			{
				// Clearing is optional; with limpiar false the map contents stay loaded while
				// inactive.
				this.ClearMap();
			}
		}

		public bool CreateContourThemeSP(List<System.Drawing.PointF> l, List<double> lst, double alfav, string outpath)
		{
			// Create data table with id and z.
			var vil = new List<Punto3D>();//interpolpunt
			int h = 0;
			var table = new DataTable();
			table.Columns.Add(Datos.ac.ID, typeof(int));
			table.Columns.Add(ac.Z, typeof(double));

			foreach (System.Drawing.PointF pf in l)
			{
				// Elevations are matched to points by position, so lst needs at least as many
				// entries as l, and each one is narrowed to float.
				vil.Add(new Punto3D(pf.X, pf.Y, (float)lst[h]));
				h++;
			}
			// h is reused as the contour counter, so it is reset before the spline loop.
			h = 0;
			// Fixed arguments 3 and 0 go to GetSplines along with alfav; each returned spline is
			// one contour at level spline.z.
			var output = InterpolCSpline.GetSplines(vil.ToArray(), alfav, 3, 0);
			var newlayerl = new List<Layer>();
			var xes = new List<double>();
			var yes = new List<double>();

			foreach (var spline in output)
			{
				var xxcs = new List<double>();
				var yycs = new List<double>();
				foreach (var pd in spline.Points)
				{
					xxcs.Add(pd.X);
					yycs.Add(pd.Y);
				}
				var idl = new List<int>();
				idl.Add(0);
				// Each contour is one part starting at vertex 0; Min and Max throw on an empty
				// list, so every spline needs at least one point.
				newlayerl.Add(new Layer(Shape_Tipo.Line, spline.Points.ToArray(), new bounding(xxcs.Min(), xxcs.Max(), yycs.Min(), yycs.Max()), idl.ToArray()));
				// Coordinates of all contours are gathered so the file's bounding box covers every
				// line.
				xes = xes.Concat(xxcs).ToList();
				yes = yes.Concat(yycs).ToList();
				h++;
				// h is incremented before the row is added, so three contours get ids 1, 2, 3,
				// each with its level.
				table.Rows.Add(h, spline.z);
			}

			// Save data into shapefile.

			if (newlayerl.Count > 0)
			{
				// Only reached when at least one contour exists, which keeps xes.Min from throwing
				// on an empty list.
				crear.shapefile(outpath, table, Shape_Tipo.Line, new bounding(xes.Min(),xes.Max(),yes.Min(),yes.Max()), newlayerl.ToArray());
				return true;
			}
			return false;
		}

		public bool CreateContourThemeSP(List<System.Drawing.PointF> l, List<double> lst, double alfav, double step, int degree, string outpath)
		{
			// Create data table with id and z.
			var vil = new List<Punto3D>();//interpolpunt
			int h = 0;
			var table = new DataTable();
			table.Columns.Add(Datos.ac.ID, typeof(int));
			table.Columns.Add(ac.Z, typeof(double));

			foreach (System.Drawing.PointF pf in l)
			{
				vil.Add(new Punto3D(pf.X, pf.Y, (float)lst[h]));
				h++;
			}
			h = 0;

			// Uses the Hermite variant; step and degree are passed unchanged instead of the fixed
			// 3 and 0 of the other overload.
			var output = InterpolCSpline.GetSplinesHermit(vil.ToArray(), alfav, step, degree);
			var newlayerl = new List<Layer>();
			var xes = new List<double>();
			var yes = new List<double>();
			foreach (var spline in output)
			{
				var xxcs = new List<double>();
				var yycs = new List<double>();
				foreach (var pd in spline.Points)
				{
					xxcs.Add(pd.X);
					yycs.Add(pd.Y);
				}
				var idl = new List<int>();
				idl.Add(0);

				newlayerl.Add(new Layer(Shape_Tipo.Line, spline.Points.ToArray(), new bounding(xxcs.Min(), xxcs.Max(), yycs.Min(), yycs.Max()), idl.ToArray()));
				xes = xes.Concat(xxcs).ToList();
				yes = yes.Concat(yycs).ToList();
				h++;
				table.Rows.Add(h, spline.z);
			}

			// Save data into shapefile.

			if (newlayerl.Count > 0)
			{
				crear.shapefile(outpath, table, Shape_Tipo.Line, new bounding(xes.Min(), xes.Max(), yes.Min(), yes.Max()), newlayerl.ToArray());
				return true;
			}
			return false;
		}

		public bool CreateContourThemeSP(List<System.Drawing.PointF> l, List<double> lst, double alfav, string outpath, bool projeccion, int tipo)
		{
			// Create data table with id and z.
			var vil = new List<Punto3D>();//interpolpunt
			int h = 0;
			var table = new DataTable();
			table.Columns.Add(Datos.ac.ID, typeof(int));
			table.Columns.Add(ac.Z, typeof(double));

			foreach (System.Drawing.PointF pf in l)
			{
				vil.Add(new Punto3D(pf.X, pf.Y, (float)lst[h]));
				h++;
			}
			h = 0;
			var output = InterpolCSpline.GetSplines(vil.ToArray(), alfav, 3, 0);

			// When projeccion is true, each spline's Interpoint entries are replaced in place by
			// togeo results for UTM WGS84 zone tipo, before the loop below reads spline.Points.
			if (projeccion)
			{
				foreach (var spline in output)
				{
					for (int i = 0; i < spline.Interpoint.Count; i++)
					{
						System.Drawing.PointF point = spline.Interpoint[i];
						spline.Interpoint[i] = proyeccion.togeo(SistemaReferencia.UTMWGS84, new
														System.Drawing.PointF(point.X, point.Y), tipo);
					}
				}
			}

			var newlayerl = new List<Layer>();
			var xes = new List<double>();
			var yes = new List<double>();
			foreach (var spline in output)
			{
				var xxcs = new List<double>();
				var yycs = new List<double>();
				foreach (var pd in spline.Points)
				{
					xxcs.Add(pd.X);
					yycs.Add(pd.Y);
				}
				var idl = new List<int>();
				idl.Add(0);

				// Same single-part line construction as the first overload, with its own box from
				// this spline's coordinates.
				newlayerl.Add(new Layer(Shape_Tipo.Line, spline.Points.ToArray(), new bounding(xxcs.Min(), xxcs.Max(), yycs.Min(), yycs.Max()), idl.ToArray()));
				xes = xes.Concat(xxcs).ToList();
				yes = yes.Concat(yycs).ToList();
				h++;
				table.Rows.Add(h, spline.z);
			}

			// Save data into shapefile.

			if (newlayerl.Count > 0)
			{
				// As in the other overloads, false is returned and no file is written when no
				// spline came back.
				crear.shapefile(outpath, table, Shape_Tipo.Line, new bounding(xes.Min(), xes.Max(), yes.Min(), yes.Max()), newlayerl.ToArray());
				return true;
			}
			return false;
		}

		public bool CreateContourThemeSP(List<System.Drawing.PointF> l, List<double> lst, double alfav, double step, int degree, string outpath, bool projeccion, int tipo)
		{
			// Create data table with id and z.
			var vil = new List<Punto3D>();//interpolpunt
			int h = 0;
			var table = new DataTable();
			table.Columns.Add(Datos.ac.ID, typeof(int));
			table.Columns.Add(ac.Z, typeof(double));

			foreach (System.Drawing.PointF pf in l)
			{
				vil.Add(new Punto3D(pf.X, pf.Y, (float)lst[h]));
				h++;
			}
			h = 0;

			// Same as the previous Hermite overload, with the optional projection step added after
			// interpolation.
			var output = InterpolCSpline.GetSplinesHermit(vil.ToArray(), alfav, step, degree);

			if (projeccion)
			{
				foreach (var spline in output)
				{
					for (int i = 0; i < spline.Interpoint.Count; i++)
					{
						System.Drawing.PointF point = spline.Interpoint[i];
						// The converted point overwrites the original, so the list keeps the same
						// count and order.
						spline.Interpoint[i] = proyeccion.togeo(SistemaReferencia.UTMWGS84, new
														System.Drawing.PointF(point.X, point.Y), tipo);
					}

				}
			}

			var newlayerl = new List<Layer>();
			var xes = new List<double>();
			var yes = new List<double>();
			foreach (var spline in output)
			{
				var xxcs = new List<double>();
				var yycs = new List<double>();
				foreach (var pd in spline.Points)
				{
					xxcs.Add(pd.X);
					yycs.Add(pd.Y);
				}
				var idl = new List<int>();
				idl.Add(0);

				newlayerl.Add(new Layer(Shape_Tipo.Line, spline.Points.ToArray(), new bounding(xxcs.Min(), xxcs.Max(), yycs.Min(), yycs.Max()), idl.ToArray()));
				xes = xes.Concat(xxcs).ToList();
				yes = yes.Concat(yycs).ToList();
				h++;
				table.Rows.Add(h, spline.z);
			}

			// Save data into shapefile.

			if (newlayerl.Count > 0)
			{
				crear.shapefile(outpath, table, Shape_Tipo.Line, new bounding(xes.Min(), xes.Max(), yes.Min(), yes.Max()), newlayerl.ToArray());
				return true;
			}
			return false;
		}

		public void refrescatablas()
		{
			// Each table is refreshed only if one has been assigned.
			if (Tabla != null)
				Tabla.Refresh();

			if (TablaSeleccion != null)
				TablaSeleccion.Refresh();
		}
	}
}
