/*
 * Keeps a list of maps, each with its shapefile layers, and paints the selected map's visible
 * layers onto the control. Mapas always starts with one map, and AddMap selects each new map and
 * tells Tab when it is set. _Escale derives a signed scale from the bounding box and view size. It
 * then walks the layers' order positions from last to first, projects world coordinates to pixels
 * around Center, and fills polygons, draws polylines and dots, and places labels. MapLayers
 * inserts each new layer at index 0 and rebuilds OrderLayers (position to layer index) on every
 * insert or removal.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using MathLib;
using System.Linq;
using System.Drawing.Drawing2D;
using ShapeRW;

namespace selroria
{
	public partial class MapaF : System.Windows.Forms.Control
	{
		/// <summary>
		/// A list of maps plus the index of the current one; the constructor adds the first map, so
		/// the list is never empty right after construction.
		/// </summary>
		public class Mapas: List<MapLayers>
	    {
	        /// <summary>
	        /// Owning control, read by AddMap to reach its Tab; it must be non-null before the
	        /// constructor calls AddMap.
	        /// </summary>
	        public MapaF mapa;
	        /// <summary>
	        /// Index of the current map in this list; AddMap moves it to the newly added map.
	        /// </summary>
	        public int SelectedIndex = 0;
	        public List<int> order;
	
	        /// <summary>
	        /// Calls AddMap at once, so a new Mapas already holds a map named "1" with Index 0 and
	        /// SelectedIndex 0.
	        /// </summary>
	        public Mapas(MapaF mapa)
	        {
	            this.mapa = mapa;
	            this.order = new List<int>();
	            this.AddMap();
	        }
	
	        public void AddMap(string nombre = null)
	        {
	            if (nombre == null)
	            {
	                // The default name is the future count as text: with two maps already present,
	                // the new map is named "3".
	                nombre = "" + (this.Count + 1).ToString();
	            }
	            // Count is read before Add, so the map's Index equals its position in the list:
	            // the first map gets 0, the second 1.
	            this.Add(new MapLayers(nombre, this.Count));
	            this.SelectedIndex = this.Count - 1;
	
	            // Tab is only notified when set, so AddMap also works while the control has no
	            // Tab.
	            if (mapa.Tab != null)
	            {
	                this.mapa.Tab.AddMap();
	            }
	        }
	    }

	    // el valor de "escala" del mapa, como no hay escala nominal calculo la escala con la mayor diferencia entre lo anchos o los largos del mapa con respecto del espesi del control en pixeles
	    void _Escale()
	    {
	        // The box span is taken as min minus max, so it is negative for a normal box:
	        // viewWidth 1000, Xmin 0, Xmax 500 and zoom 1 give 900 / -500 = -1.8; viewHeight 600
	        // with a 200 unit Y span gives 540 / -200 = -2.7.
	        offsetX = ((viewWidth * .9) / (BoudingBox.Xmin - BoudingBox.Xmax)) * zoomFactor *1;
	        offsetY = viewHeight * .9 / (BoudingBox.Ymin - BoudingBox.Ymax) * zoomFactor * 1;
	        viewScale = 0;
	        // The factor with the smaller magnitude wins so the whole box fits both axes: -1.8 is
	        // kept. The two tests cover every case, and a zero-width span gives an infinite factor
	        // that always loses to the other axis.
	        if (Math.Abs(offsetX) < Math.Abs(offsetY))
	        {
	            viewScale = offsetX;
	        }
	        if (Math.Abs(offsetX) >= Math.Abs(offsetY))
	        {
	            viewScale = offsetY;
	        }
	
	        // This Graphics draws point symbols and labels and is disposed only at the end;
	        // polygons and lines use a separate Graphics per layer.
	        g = this.CreateGraphics();
	        int Lcount = this.SelectedMap.Layers.Count;
	        int Lindex = 0;
	        float tamñovert = 0;
	        // Order positions are visited from last to first, so the layer at order position 0 is
	        // painted last and covers the others.
	        for (int LayerIndex = Lcount; LayerIndex > 0; LayerIndex--)
	        {
	            Lindex = GetLayer_byOrder(LayerIndex - 1);
	            MapLayer Layer = this.SelectedMap.Layers[Lindex];
	            // The point size is read for every layer, visible or not; it sets the dot diameter
	            // and the label offsets further down.
	            tamñovert = Layer.ShapeFile.puntozise;
	            if (Layer.Visible)
	            {
	                if (this.SelectedMap.Layers[Lindex].Type == MapLayerType.Shapefile)
	                {
	                    int PartIndex = 0;
	                    Graphics gr = this.CreateGraphics();
	                    // SourceCopy makes each fill replace the pixels underneath instead of
	                    // blending with them.
	                    gr.CompositingMode = CompositingMode.SourceCopy;
	                    gr.InterpolationMode = InterpolationMode.Low;
	                    gr.SmoothingMode = SmoothingMode.HighSpeed;
	                    bool Selected = false;
	
	                    // The selected part indices are copied once per layer. Each feature's
	                    // Selected flag comes from Estadistica.Exist on this array and picks
	                    // SelectedColor over the layer colour.
	                    int[] t0 = this.SelectedMap.Layers[Lindex].SelectedParts.ToArray();
	
	                    // Each entry of ShapeFile.Layers is one feature, and its type is matched
	                    // by independent tests below.
	                    for (; PartIndex < this.SelectedMap.Layers[Lindex].ShapeFile.Layers.Length; PartIndex++)
	                    {
	                        Selected = Estadistica.Exist(t0, PartIndex);
	
	                        Layer l0 = this.SelectedMap.Layers[Lindex].ShapeFile.Layers[PartIndex];
	                        PointF[] p0 = new PointF[0];
	                        PointF[] p1 = new PointF[0];
	
	                        // limites holds the start index of each ring in puntos; ring k runs up
	                        // to limites[k+1] and the last ring runs to the end. With 10 points
	                        // and limites {0,4}, the rings are 0..3 and 4..9, giving p1 lengths 4
	                        // and 6.
	                        if (l0.tipo == Shape_Tipo.Polygon)
	                        {
	                            p0 = new PointF[l0.poligono.puntos.Count()];
	                            int COUNTPUNTOS = p0.Count();
	                            int COUNTPARTES = l0.poligono.partes;
	                            int parte = 0;
	                            int fin = COUNTPUNTOS;
	                            // limites[0] is read before the loop, so limites needs at least
	                            // one entry even when partes is 0.
	                            int inicio = l0.poligono.limites[parte];
	                            while (parte < COUNTPARTES)
	                            {
	                                if (parte < COUNTPARTES - 1)
	                                {
	                                    fin = l0.poligono.limites[(parte + 1)];
	                                }
	                                else
	                                {
	                                    fin = COUNTPUNTOS;
	                                }
	
	                                inicio = l0.poligono.limites[parte];
	                                p1 = new PointF[fin- inicio];
	
	                                // The first pass copies the ring into p0 at the same positions
	                                // as in puntos; the bound on COUNTPUNTOS stops at the array
	                                // end.
	                                while (inicio < fin && inicio < COUNTPUNTOS)
	                                {
	                                    p0[inicio].X = (float)l0.poligono.puntos[inicio].X;
	                                    p0[inicio].Y = (float)l0.poligono.puntos[inicio].Y;
	                                    inicio++;
	                                }
	                                inicio = l0.poligono.limites[parte];
	                                int valorfin = 0;
	                                while (inicio < fin && inicio < COUNTPUNTOS)
	                                {
	                                    // World to screen: subtract Center, scale, and shift to
	                                    // the view centre. X uses the magnitude of viewScale, and
	                                    // Y uses its negative sign, so larger Y goes up. With
	                                    // scale -1.8, Center (250,100) and view 1000x600, point
	                                    // (300,150) maps to (590,210).
	                                    p1[valorfin].X = (float)(((double)p0[inicio].X - this.Center.X) * Math.Abs(this.viewScale) + (this.viewWidth / 2));
	                                    p1[valorfin].Y = (float)(((double)p0[inicio].Y - this.Center.Y) * this.viewScale + (this.viewHeight / 2));
	                                    valorfin++;
	                                    inicio++;
	                                }
	
	                                // Each ring is filled in its own call, in SelectedColor or the
	                                // layer colour, and then always outlined in black.
	                                if (Selected==true)
	                                {
	                                    gr.FillPolygon(SelectedColor, p1);
	                                } else
	                                {
	                                gr.FillPolygon(Layer.ColorLayer, p1);
	                                }
	                                gr.DrawPolygon(Pens.Black, p1);
	
	
	                                parte++;
	                            }
	                        }
	
	                        // Same ring splitting and projection as the plain polygon; only X and
	                        // Y of each point are used.
	                        if (l0.tipo == Shape_Tipo.PolygonZ)
	                        {
	                            p0 = new PointF[l0.poligonoZ.puntos.Count()];
	                            int COUNTPUNTOS = p0.Count();
	                            int COUNTPARTES = l0.poligonoZ.partes;
	                            int parte = 0;
	                            int fin = COUNTPUNTOS;
	                            int inicio = l0.poligonoZ.limites[parte];
	                            while (parte < COUNTPARTES)
	                            {
	                                if (parte < COUNTPARTES - 1)
	                                {
	                                    fin = l0.poligonoZ.limites[(parte + 1)];
	                                }
	                                else
	                                {
	                                    fin = COUNTPUNTOS;
	                                }
	
	                                inicio = l0.poligonoZ.limites[parte];
	                                p1 = new PointF[fin - inicio];
	
	                                while (inicio < fin && inicio < COUNTPUNTOS)
	                                {
	                                    p0[inicio].X = (float)l0.poligonoZ.puntos[inicio].X;
	                                    p0[inicio].Y = (float)l0.poligonoZ.puntos[inicio].Y;
	                                    inicio++;
	                                }
	                                inicio = l0.poligonoZ.limites[parte];
	                                int valorfin = 0;
	                                while (inicio < fin && inicio < COUNTPUNTOS)
	                                {
	                                    p1[valorfin].X = (float)(((double)p0[inicio].X - this.Center.X) * Math.Abs(this.viewScale) + (this.viewWidth / 2));
	                                    p1[valorfin].Y = (float)(((double)p0[inicio].Y - this.Center.Y) * this.viewScale + (this.viewHeight / 2));
	                                    valorfin++;
	                                    inicio++;
	                                }
	
	                                if (Selected == true)
	                                {
	                                    gr.FillPolygon(SelectedColor, p1);
	                                }
	                                else
	                                {
	                                    gr.FillPolygon(Layer.ColorLayer, p1);
	                                }
	                                gr.DrawPolygon(Pens.Black, p1);
	
	                                parte++;
	                            }
	
	                        }
	
	                        // Polylines split into parts like polygon rings, but each part is
	                        // drawn as an open line, not a filled shape.
	                        if (l0.tipo == Shape_Tipo.Arc)
	                        {
	                            p0 = new PointF[l0.plinea.puntos.Count()];
	                            int COUNTPUNTOS = p0.Count();
	                            int COUNTPARTES = l0.plinea.partes;
	                            int parte = 0;
	                            int fin = COUNTPUNTOS;
	                            Point[] pt = new Point[0];
	                            int inicio = l0.plinea.limites[parte];
	                            while (parte < COUNTPARTES)
	                            {
	                                if (parte < COUNTPARTES - 1)
	                                {
	                                    fin = l0.plinea.limites[(parte + 1)];
	                                }
	                                else
	                                {
	                                    fin = COUNTPUNTOS;
	                                }
	
	                                inicio = l0.plinea.limites[parte];
	                                p1 = new PointF[(int)(fin) - (int)(inicio)];
	                                pt = new Point[(int)(fin) - (int)(inicio)];
	
	                                while (inicio < fin && inicio < COUNTPUNTOS)
	                                {
	                                    p0[inicio].X = (float)l0.plinea.puntos[inicio].X;
	                                    p0[inicio].Y = (float)l0.plinea.puntos[inicio].Y;
	                                    inicio++;
	                                }
	                                inicio = l0.plinea.limites[parte];
	                                int valorfin = 0;
	                                while (inicio < fin && inicio < COUNTPUNTOS)
	                                {
	                                    p1[valorfin].X = (float)(((double)p0[inicio].X - this.Center.X) * Math.Abs(this.viewScale) + (this.viewWidth / 2));
	                                    p1[valorfin].Y = (float)(((double)p0[inicio].Y - this.Center.Y) * this.viewScale + (this.viewHeight / 2));
	                                    // Convert.ToInt32 rounds each float to the nearest
	                                    // integer, with ties going to the even value, before
	                                    // DrawLines gets integer points.
	                                    pt[valorfin].X = Convert.ToInt32(p1[valorfin].X);
	                                    pt[valorfin].Y = Convert.ToInt32(p1[valorfin].Y);
	                                    valorfin++;
	                                    inicio++;
	                                }
	
	                                // A pen of width plinezise is built per part, and selected
	                                // features get SelectedColor at the same width.
	                                Pen p = new Pen(Layer.ColorLayer, (float)Layer.ShapeFile.plinezise);
	                                if (Selected == true)
	                                {
	                                    p = new Pen(SelectedColor, (float)Layer.ShapeFile.plinezise);
	                                }
	                                gr.DrawLines(p, pt);
	
	                                parte++;
	                            }
	
	                        }
	                        // Same part splitting, rounding and line drawing as Arc; Z values are
	                        // not read.
	                        if (l0.tipo == Shape_Tipo.ArcZ)
	                        {
	                            p0 = new PointF[l0.plineaZ.puntos.Count()];
	                            int COUNTPUNTOS = p0.Count();
	                            int COUNTPARTES = l0.plineaZ.partes;
	                            int parte = 0;
	                            int fin = COUNTPUNTOS;
	                            Point[] pt = new Point[0];
	                            int inicio = l0.plineaZ.limites[parte];
	                            while (parte < COUNTPARTES)
	                            {
	                                if (parte < COUNTPARTES - 1)
	                                {
	                                    fin = l0.plineaZ.limites[(parte + 1)];
	                                }
	                                else
	                                {
	                                    fin = COUNTPUNTOS;
	                                }
	
	                                inicio = l0.plineaZ.limites[parte];
	                                p1 = new PointF[fin - inicio];
	                                pt = new Point[fin - inicio];
	
	                                while (inicio < fin && inicio < COUNTPUNTOS)
	                                {
	                                    p0[inicio].X = (float)l0.plineaZ.puntos[inicio].X;
	                                    p0[inicio].Y = (float)l0.plineaZ.puntos[inicio].Y;
	                                    inicio++;
	                                }
	                                inicio = l0.plineaZ.limites[parte];
	                                int valorfin = 0;
	                                while (inicio < fin && inicio < COUNTPUNTOS)
	                                {
	                                    p1[valorfin].X = (float)(((double)p0[inicio].X - this.Center.X) * Math.Abs(this.viewScale) + (this.viewWidth / 2));
	                                    p1[valorfin].Y = (float)(((double)p0[inicio].Y - this.Center.Y) * this.viewScale + (this.viewHeight / 2));
	                                    pt[valorfin].X = Convert.ToInt32(p1[valorfin].X);
	                                    pt[valorfin].Y = Convert.ToInt32(p1[valorfin].Y);
	                                    valorfin++;
	                                    inicio++;
	                                }
	
	                                Pen p = new Pen(Layer.ColorLayer, (float)Layer.ShapeFile.plinezise);
	                                if (Selected == true)
	                                {
	                                    p = new Pen(SelectedColor, (float)Layer.ShapeFile.plinezise);
	                                }
	                                gr.DrawLines(p, pt);
	
	                                parte++;
	                            }
	
	                        }
	                        // A point feature is projected through GetCX and GetCY and drawn on g
	                        // as a circle of diameter puntozise centred there. Size 8 at pixel
	                        // (100,50) fills the 8x8 box from (96,46).
	                        if (l0.tipo == Shape_Tipo.Point)
	                        {
	                            PointF p0_t = new PointF();
	                            p0_t.X = (float)GetCX(l0.punto.X);
	                            p0_t.Y = (float)GetCY(l0.punto.Y);
	                            if (Selected==true)
	                            {
	                                g.FillEllipse(this.SelectedColor,p0_t.X - tamñovert/2, p0_t.Y - tamñovert / 2,tamñovert, tamñovert);
	                            } else
	                            {
	                            g.FillEllipse(Layer.ColorLayer, p0_t.X - tamñovert / 2, p0_t.Y - tamñovert / 2, tamñovert, tamñovert);
	                            }
	                        }
	
	
	                    }
	                    // The per-layer Graphics is released after all of the layer's features.
	                    // Labels below are drawn with g, so they land on top of this layer's
	                    // shapes.
	                    gr.Dispose();
	
	                    if (Layer.tags.Count > 0)
	                    {
	                        int index = 0;
	                        foreach (TagLayer a0 in Layer.tags)
	                        {
	                            Layer l0 = this.SelectedMap.Layers[Lindex].ShapeFile.Layers[index];
	                            // Text width and height in the tag's font drive every offset
	                            // below.
	                            float tamñohorizon = g.MeasureString(a0.Text, a0.font).Width;
	                            float tamñovert1 = g.MeasureString(a0.Text, a0.font).Height;
	                            // A random alignment is chosen from the TagAling names and written
	                            // back into the tag, so the choice stays fixed on later redraws.
	                            if (a0.Aling == TagAling.Aleatorio)
	                            {
	                   	            string[] keys = Enum.GetNames(typeof(TagAling));
	                                string selected = keys[RandomNumbers.RandomInt(0, keys.Length - 1)];
	                                a0.Aling = (TagAling)Enum.Parse(typeof(TagAling), selected, true);
	                            }
	
	                            // The position starts at (0,0), so an alignment matched by none of
	                            // the tests below puts the label at the control's top-left corner.
	                            PointF p0_t = new PointF();
	                            if (a0.Aling == TagAling.Abajo)
	                            {
	                                // Below: centred on the anchor, nudged right by the width of
	                                // "!", with its top at 10% of the text height under the
	                                // anchor.
	                                p0_t = new PointF((float)GetCX(a0.Location.X) - (tamñohorizon / 2) + g.MeasureString("!", a0.font).Width, (float)GetCY(a0.Location.Y) + ((float)0.1 * tamñovert1));
	                            }
	                            if (a0.Aling == TagAling.Arriba)
	                            {
	                                // Above: raised by 80% of the text height plus half the point
	                                // size, so the text clears the dot.
	                                p0_t = new PointF((float)GetCX(a0.Location.X) - (tamñohorizon / 2) + g.MeasureString("!", a0.font).Width, (float)GetCY(a0.Location.Y) - ((float)0.8 * tamñovert1) - Layer.ShapeFile.puntozise/2);
	                            }
	                            if (a0.Aling == TagAling.Izquierda)
	                            {
	                                // Left: the text ends half a dot left of the anchor and is
	                                // centred vertically.
	                                p0_t = new PointF((float)GetCX(a0.Location.X) - tamñohorizon - Layer.ShapeFile.puntozise/2, (float)GetCY(a0.Location.Y) - (tamñovert1 / 2));
	                            }
	                            if (a0.Aling == TagAling.Derecha)
	                            {
	                                // Right: starts one "!" width plus half a dot to the right,
	                                // centred vertically.
	                                p0_t = new PointF((float)GetCX(a0.Location.X) + g.MeasureString("!", a0.font).Width + Layer.ShapeFile.puntozise/2, (float)GetCY(a0.Location.Y) - (tamñovert1 / 2));
	                            }
	
	                            // The corner cases combine the horizontal offset of Left or Right
	                            // with the vertical offset of Above or Below.
	                            if (a0.Aling == TagAling.Izquierda_Arriba)
	                            {
	                                p0_t = new PointF((float)GetCX(a0.Location.X) - tamñohorizon - Layer.ShapeFile.puntozise/2, (float)GetCY(a0.Location.Y) - ((float)0.8 * tamñovert1) - Layer.ShapeFile.puntozise/ 2);
	                            }
	
	                            if (a0.Aling == TagAling.Derecha_Arriba)
	                            {
	                                p0_t = new PointF((float)GetCX(a0.Location.X) + g.MeasureString("!", a0.font).Width + Layer.ShapeFile.puntozise/2, (float)GetCY(a0.Location.Y) - ((float)0.8 * tamñovert1) - Layer.ShapeFile.puntozise / 2);
	                            }
	
	                            if (a0.Aling == TagAling.Izquierda_Abajo)
	                            {
	                                p0_t = new PointF((float)GetCX(a0.Location.X) - tamñohorizon - Layer.ShapeFile.puntozise/2, (float)GetCY(a0.Location.Y) + ((float)0.1*tamñovert1));
	                            }
	
	                            if (a0.Aling == TagAling.Derecha_Abajo)
	                            {
	                                p0_t = new PointF((float)GetCX(a0.Location.X) + g.MeasureString("!", a0.font).Width + Layer.ShapeFile.puntozise/2, (float)GetCY(a0.Location.Y) + ((float)0.1 * tamñovert1));
	                            }
	
	                            // The computed point is the top-left of the text box.
	                            g.DrawString(a0.Text, a0.font, a0.brush, p0_t.X, p0_t.Y, StringFormat.GenericDefault);
	                            index += 1;
	                        }
	                    }
	                }
	            }
	        }
	
	        g.Dispose();
	        // IsInUse is cleared only here, after every layer has been painted.
	        IsInUse = false;
	    }
	}
	
	public partial class MapaF
	{
	    public partial class MapLayers
	    {
	        public string ProyectName;
	        /// <summary>
	        /// Layers holds the layers by index. OrderLayers maps each draw position to an index in
	        /// Layers, so OrderLayers[0] is the layer at order 0.
	        /// </summary>
	        public List<MapLayer> Layers;
	        public List<int> OrderLayers;
	        public int Index;
	        /// <summary>
	        /// Set by AddLayer only when the first layer goes into an empty list.
	        /// </summary>
	        public MapLayer SelectedLayer;
	        public int SelectedLayerIndex;
	
	        public MapLayers(string nombre, int indice, string[] archivos = null)
	        {
	            this.Index = indice;
	            this.ProyectName = nombre;
	            this.Layers = new List<MapLayer>();
	            this.OrderLayers = new List<int>();
	            if (archivos != null)
	            {
	                // Only files whose extension is exactly ".shp" become layers; the test is
	                // case-sensitive, so ".SHP" is skipped.
	                foreach (string archivo in archivos)
	                {
	                    string ext = new FileInfo(archivo).Extension;
	                    if (ext == ".shp")
	                    {
	                        this.Layers.Add(new MapLayer(archivo, MapLayerType.Shapefile));
	                    }
	                }
	            }
	        }
	        /// <summary>
	        /// para añadir una capa tipo shape a este mapa
	        /// </summary>
	        /// <param name="ruta"> el archivo shape de la capa </param>
	        public void AddLayer(string ruta)
	        {
	            int layerCount = this.Layers.Count();
	            string ext = new FileInfo(ruta).Extension;
	            // A missing file only shows a message. If MapLayer's constructor throws, the
	            // insert never happens, so Layers and OrderLayers stay unchanged.
	            if (new FileInfo(ruta).Exists)
	            {
	                try
	                {
	                    // Inserting at 0 shifts every existing index up by one, so OrderLayers is
	                    // rebuilt with 0 first and each old entry plus one: {1,0} becomes {0,2,1}.
	                    this.Layers.Insert(0, new MapLayer(ruta, MapLayerType.Shapefile));
	                    List<int> o = new List<int>();
	                    o.Add(0);
	                    foreach (int or in this.OrderLayers)
	                    {
	                        o.Add(or + 1);
	                    }
	
	                    this.OrderLayers = o;
	                    // Only the first layer added to an empty map becomes selected
	                    // automatically.
	                    if (this.Layers.Count == 1)
	                    {
	                        this.SelectedLayer = this.Layers[0];
	                        this.SelectedLayerIndex = 0;
	                    }
	                }
	                catch
	                {
	                    MessageBox.Show("no es un archivo shape file");
	                }
	                return;
	            }
	            MessageBox.Show("no es un archivo valido");
	        }

            /// <summary>
            /// para añadir una capa tipo shape a este mapa
            /// </summary>
            /// <param name="ruta"> el archivo shape de la capa </param>
            public void AddLayer(string ruta,Color color)
            {
                int layerCount = this.Layers.Count();
                string ext = new FileInfo(ruta).Extension;
                // Same insert and reorder as the other overload, with the given colour; a missing
                // file returns without any message here.
                if (new FileInfo(ruta).Exists)
                {
                    try
                    {
                        this.Layers.Insert(0, new MapLayer(ruta, MapLayerType.Shapefile, color));
                        List<int> o = new List<int>();
                        o.Add(0);
                        foreach (int or in this.OrderLayers)
                        {
                            o.Add(or + 1);
                        }

                        this.OrderLayers = o;
                        if (this.Layers.Count == 1)
                        {
                            this.SelectedLayer = this.Layers[0];
                            this.SelectedLayerIndex = 0;
                        }
                    }
                    catch
                    {
                        MessageBox.Show("no es un archivo shape file");
                    }
                }
            }
            

	        /// <summary>
	        /// borrar un layer, se requiere su indice
	        /// </summary>
	        public void RemoveLayer(int capa)
	        {
	            // capa is an index into Layers. The new order keeps every entry except capa and
	            // lowers entries above capa by one: {0,2,1} minus layer 1 gives {0,1}.
	            int or = this.getorder(capa);
	            this.Layers.RemoveAt(capa);
	            int i = 0;
	            int c = this.Layers.Count;
	            List<int> o = new List<int>();
	            o = this.OrderLayers;
	            this.OrderLayers = new List<int>();
	            c = o.Count;
	            for (; i < c; i++)
	            {
	                int t = o[i];
	                if (t != capa)
	                {
	                    int p = t;
	                    if (p > capa)
	                    {
	                        this.OrderLayers.Add(t - 1);
	                    }
	                    else
	                    {
	                        this.OrderLayers.Add(t);
	                    }
	                }
	            }
	        }
	        /// <summary>
	        /// borrar una capa por su orden de visibilidad
	        /// </summary>
	        public void RemoveLayerByOrden(int orden)
	        {
	            // h is the layer index at position orden. getorder runs after the removal, so its
	            // scan covers one position fewer; when h sat at the last position, the fallback
	            // count equals that position anyway.
	            int h = this.getlayer(orden);
	            this.Layers.RemoveAt(h);
	            int o = this.getorder(h);
	            int i = 0;
	            int c = this.Layers.Count;
	            List<int> en = new List<int>();
	            en = this.OrderLayers;
	            this.OrderLayers = new List<int>();
	            // Entries before position o are copied as they are. The loop below reads from one
	            // slot further on to skip position o, and indices above h drop by one: {0,2,1}
	            // with orden 1 gives h 2 and {0,1}.
	            while (i < o)
	            {
	                this.OrderLayers.Add(en[i] > h ? en[i] - 1 : en[i]);
	                i++;
	            }
	            while (i < c)
	            {
	                this.OrderLayers.Add(en[i + 1] > h ? en[i + 1] - 1 : en[i + 1]);
	                i++;
	            }
	        }
	        /// <summary>
	        /// remover todas las capas de este mapa
	        /// </summary>
	        public void RemoveAllLayers()
	        {
	            // Both lists are replaced with new empty ones, so layer indices and order
	            // positions restart at 0.
	            this.Layers = new List<MapLayer>();
	            this.OrderLayers = new List<int>();
	        }

	        /// <summary>
	        /// retorna el indice de la capa x, por el indice de orden que tiene esta en la capa
	        /// </summary>
	        public int getlayer(int orden)
	        {
	            // A List indexer, so an orden outside OrderLayers throws
	            // ArgumentOutOfRangeException.
	            return this.OrderLayers[orden];
	        }

	        /// <summary>
	        /// retorna el orden de visibilidad de una capa por su indice
	        /// </summary>
	        public int getorder(int capa)
	        {
	            // A linear scan over positions 0 to Layers.Count-1 that returns the first position
	            // holding capa. With {0,2,1}, capa 1 gives 2, and a capa not found gives
	            // Layers.Count, here 3.
	            int i = 0;
	            int orden = 0;
	            int p = 0;
	            int c = this.Layers.Count;
	            bool b = false;
	            for (; p < c; p++)
	            {
	                i = this.getlayer(p);
	                if (i == capa)
	                {
	                    b = true;
	                    orden = p;
	                    return orden;
	                }
	            }
	            if (!b)
	            {
	                orden = p;
	            }
	            return orden;
	        }
	    }
	}
}
