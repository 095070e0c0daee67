using System;
using System.Linq;
using System.IO;
using System.Drawing;
using System.Collections.Generic;
namespace ShapeRW
{
	public class Polygon_
	{

		//variables principales
		public int partes;
		public double area;
		public bounding full = new bounding();
		public int[] limites = new int[0];
		public Point_[] puntos = new Point_[0];
		public PointF[] Puntos;
		public Point_ centroide = new Point_(0, 0);

		public Polygon_(double Xmin, double Xmax, double Ymin, double Ymax, int nParts, int nPoints, int puntero, int parte, FileStream fs)//constructor de poligono a partir del stream
		{
			// Validated against the bytes left after the current stream position, before any
			// buffer is sized from puntero.
			ValidarCabecera(nParts, nPoints, puntero, fs.Length - fs.Position);
			byte[] temp = new byte[100];
			byte[] punteros = new byte[puntero];
			//seteamos los bordes del poligono
			full.Xmax = Xmax;
			full.Xmin = Xmin;
			full.Ymax = Ymax;
			full.Ymin = Ymin;
			//seteamos el numero de partes
			partes = nParts;
			limites = new int[partes];
			int i = 0;
			fs.Read(punteros, 0, puntero); //precargamos los punteros de partes
			while (i < partes)//metemos los punteros de las partes
			{
				// Each part offset is a little-endian Int32 stored 4 bytes apart.
				limites[i] = BitWorker.ToInt32(punteros, i * 4, orden.Little);
				puntero += 4;
				i++;
			}

			i = 0;
			double x, y;
			int j = 0;
			puntos = new Point_[nPoints];
			Puntos = new PointF[nPoints];
			centroide.X = 0;
			centroide.Y = 0;
			List<double> X = new List<double>();
			List<double> Y = new List<double>();
			while (i < partes)
			{
				// j is not reset per part, so all nPoints records are read during the first pass
				// over the parts.
				for (; j < nPoints; j++)
				{
					// Each point record is 16 bytes, with x as a little-endian double at 0 and y
					// at 8.
					fs.Read(temp, 0, 16);
					x = BitWorker.ToDouble(temp, 0, orden.Little);//x
					y = BitWorker.ToDouble(temp, 8, orden.Little);//y
					puntos[j] = new Point_(x, y);
					if (j > 0)
					{
						if (x != puntos[j - 1].X || y != puntos[j - 1].Y)//quitamos los puntos duplicados;
						{
							X.Add(x);
							Y.Add(y);
						}
						Puntos[j] = new PointF((float)x, (float)y);
					}
					else
					{
						X.Add(x);
						Y.Add(y);
						Puntos[j] = new PointF((float)x, (float)y);
					}
				}
				i++;
			}
			//terminamos de sacar el array de puntos
			X.Add(X[0]);//cerramos la secuencia (anillos y huecos) en su primer punto, como la espera GetArea2
			Y.Add(Y[0]);
			area = MathLib.Geometria.Poligonos.GetArea2(X, Y); //sacamos el area
			int index;
			double tx = 0;
			double ty = 0;
			for (index = 0; index < Y.Count - 1; index++)
			{
				tx = tx + ((X[index] + X[index + 1]) * (X[index] * Y[index + 1] - X[index + 1] * Y[index]));
				ty = ty + ((Y[index] + Y[index + 1]) * (X[index] * Y[index + 1] - X[index + 1] * Y[index]));

			}
			tx = tx + ((X[X.Count - 1] + X[0]) * (X[X.Count - 1] * Y[0] - X[0] * Y[X.Count - 1]));
			ty = ty + ((Y[X.Count - 1] + Y[0]) * (X[X.Count - 1] * Y[0] - X[0] * Y[X.Count - 1]));
			if (X.Average() > 0)
			{

				centroide.X = Math.Abs((1.0 / (6 * area)) * tx);
			}
			else
			{
				centroide.X = -1 * Math.Abs((1.0 / (6 * area)) * tx);
			}
			if (Y.Average() > 0)
			{

				centroide.Y = Math.Abs((1.0) / (6 * area) * ty);
			}
			else
			{
				centroide.Y = -1 * Math.Abs((1.0) / (6 * area) * ty);
			}
		}
		public Polygon_(double Xmin, double Xmax, double Ymin, double Ymax, int nParts, int nPoints, int puntero, int parte, List<Byte> fs)//constructor de poligono a partir de la lista de bytes
		{
			// The list is consumed from the front, so it is checked against its whole count and
			// the caller's list shrinks as records are read.
			ValidarCabecera(nParts, nPoints, puntero, fs.Count);
			byte[] temp = new byte[100];
			byte[] punteros = new byte[puntero];
			//seteamos los bordes del poligono
			full.Xmax = Xmax;
			full.Xmin = Xmin;
			full.Ymax = Ymax;
			full.Ymin = Ymin;
			//seteamos el numero de partes
			partes = nParts;
			limites = new int[partes];
			int i = 0;
			punteros = fs.GetRange(0, puntero).ToArray(); //precargamos los punteros de partes
			fs.RemoveRange(0, puntero);
			while (i < partes)//metemos los punteros de las partes
			{
				limites[i] = BitWorker.ToInt32(punteros, i * 4, orden.Little);
				puntero += 4;
				i++;
			}

			i = 0;
			double x, y;
			int j = 0;
			puntos = new Point_[nPoints];
			Puntos = new PointF[nPoints];
			centroide.X = 0;
			centroide.Y = 0;
			List<double> X = new List<double>();
			List<double> Y = new List<double>();
			while (i < partes)
			{
				for (; j < nPoints; j++)
				{
					temp = fs.GetRange(0, 16).ToArray();
					fs.RemoveRange(0, 16);
					x = BitWorker.ToDouble(temp, 0, orden.Little);//x
					y = BitWorker.ToDouble(temp, 8, orden.Little);//y
					puntos[j] = new Point_(x, y);
					if (j > 0)
					{
						if (x != puntos[j - 1].X || y != puntos[j - 1].Y)//quitamos los puntos duplicados;
						{
							X.Add(x);
							Y.Add(y);
						}
						Puntos[j] = new PointF((float)x, (float)y);
					}
					else
					{
						X.Add(x);
						Y.Add(y);
						Puntos[j] = new PointF((float)x, (float)y);
					}
				}
				i++;
			}
			//terminamos de sacar el array de puntos
			X.Add(X[0]);//cerramos la secuencia (anillos y huecos) en su primer punto, como la espera GetArea2
			Y.Add(Y[0]);
			area = MathLib.Geometria.Poligonos.GetArea2(X, Y); //sacamos el area
			int index;
			double tx = 0;
			double ty = 0;
			for (index = 0; index < Y.Count - 1; index++)
			{
				tx = tx + ((X[index] + X[index + 1]) * (X[index] * Y[index + 1] - X[index + 1] * Y[index]));
				ty = ty + ((Y[index] + Y[index + 1]) * (X[index] * Y[index + 1] - X[index + 1] * Y[index]));

			}
			tx = tx + ((X[X.Count - 1] + X[0]) * (X[X.Count - 1] * Y[0] - X[0] * Y[X.Count - 1]));
			ty = ty + ((Y[X.Count - 1] + Y[0]) * (X[X.Count - 1] * Y[0] - X[0] * Y[X.Count - 1]));
			if (X.Average() > 0)
			{

				centroide.X = Math.Abs((1.0 / (6 * area)) * tx);
			}
			else
			{
				centroide.X = -1 * Math.Abs((1.0 / (6 * area)) * tx);
			}
			if (Y.Average() > 0)
			{

				centroide.Y = Math.Abs(1.0 / (6 * area) * ty);
			}
			else
			{
				centroide.Y = -1 * Math.Abs((1.0) / (6 * area) * ty);
			}
		}

		/// <summary>
		/// Rejects negative counts and requires the part block to hold 4 bytes per part. The part
		/// block plus 16 bytes per point must fit in what is available. For example, nParts 2 and
		/// nPoints 10 need puntero of at least 8 and puntero + 160 bytes available.
		/// </summary>
		private static void ValidarCabecera(int nParts, int nPoints, int puntero, long disponibles)
		{
			if (nParts < 0 || nPoints < 0 || puntero < 0 || (long)nParts * 4 > puntero)
				throw new InvalidDataException("Cabecera de poligono invalida.");
			if ((long)puntero + (long)nPoints * 16 > disponibles)
				throw new InvalidDataException("Datos de poligono incompletos.");
		}

		/// <summary>
		/// The bounds are used as given and are not recomputed from the points.
		/// </summary>
		public Polygon_(bounding full, int[] limites, PointF[] puntos)//construimos a mano
		{
			this.full = full;
			this.limites = limites;
			partes = limites.Count();
			List<Point_> points_list = new List<Point_>();
			List<PointF> pointsF = new List<PointF>();
			List<double> X = new List<double>();
			List<double> Y = new List<double>();
			foreach (PointF pt in puntos)
			{
				X.Add(pt.X);
				Y.Add(pt.Y);
				points_list.Add(new Point_(pt.X, pt.Y));
				pointsF.Add(new PointF(pt.X, pt.Y));
			}
			this.puntos = points_list.ToArray();
			puntos = pointsF.ToArray();
			Puntos = puntos;
			area = MathLib.Geometria.Poligonos.GetArea2(X, Y);

		}
		/// <summary>
		/// Makes a single part starting at 0, with bounds taken from the points. An empty array
		/// throws from Min.
		/// </summary>
		public Polygon_(PointF[] puntos)
		{

			full = new bounding();
			limites = new int[1] { 0 };
			partes = limites.Count();
			List<Point_> points_list = new List<Point_>();
			List<PointF> pointsF = new List<PointF>();
			List<double> X = new List<double>();
			List<double> Y = new List<double>();
			foreach (PointF pt in puntos)
			{
				X.Add(pt.X);
				Y.Add(pt.Y);
				points_list.Add(new Point_(pt.X, pt.Y));
				pointsF.Add(new PointF(pt.X, pt.Y));
			}
			full.Xmin = X.Min();
			full.Xmax = X.Max();
			full.Ymin = Y.Min();
			full.Ymax = Y.Max();
			this.puntos = points_list.ToArray();
			puntos = pointsF.ToArray();
			Puntos = puntos;
			area = MathLib.Geometria.Poligonos.GetArea2(X, Y);

		}



		/// <summary>
		/// Even-odd ray casting counts edges crossed by a ray running right from p, with the ring
		/// closed through i % points_. An edge counts only when min Y &lt; p.Y &lt;= max Y, so a
		/// shared vertex is counted once and horizontal edges never count. For the square
		/// (0,0),(2,0),(2,2),(0,2) and p (1,1), only edge x=2 counts, cruces is 1 and the result is
		/// true. An empty Puntos throws on index 0.
		/// </summary>
		public bool IsInside(PointF p)
		{
			int i;
			int cruces = 0;
			double x_intersection;

			PointF p1, p2;
			int points_ = Puntos.Length;

			p1 = Puntos[0];
			for (i = 1; i <= points_; i++)
			{
				p2 = Puntos[i % points_];
				if (p.Y > Math.Min(p1.Y, p2.Y))
				{
					if (p.Y <= Math.Max(p1.Y, p2.Y))
					{
						if (p.X <= Math.Max(p1.X, p2.X))
						{
							if (p1.Y != p2.Y)
							{
								x_intersection = ((p.Y - p1.Y) * (p2.X - p1.X) / (p2.Y - p1.Y)) + p1.X;
								if (p1.X == p2.X || p.X <= x_intersection)
								{
									cruces += 1;
								}
							}
						}
					}
				}
				p1 = p2;
			}

			if (cruces % 2 == 0)
			{
				return false;
			}
			else
			{
				return true;
			}
		}
		public bool IsIntoRectangle(PointF TopRight, PointF BottomLeft)
		{//pto p1 debe de ser la esquina superios derecho y p2 el inferior izquierdo
			bool dentro = true;

			// Corners go top right, bottom right, bottom left, top left. Only the polygon's
			// vertices are tested, and an empty polygon returns true.
			Polygon_ nuevo = new Polygon_(
				new PointF[] {
					TopRight,
					new PointF (TopRight.X,BottomLeft.Y),
					BottomLeft,
					new PointF (BottomLeft.X,TopRight.Y)
				}
			);
			foreach (PointF p in Puntos)
			{

				if (!nuevo.IsInside(p))
				{//Si encuentra al menos un punto afuera regresara false
					dentro = false;
					break;
				}
			}
			return dentro;
		}
		public bool IsPartialIntoRectangle(PointF TopRight, PointF BottomLeft)
		{

			bool flagSalida = false;

			Polygon_ nuevo = new Polygon_(
				new PointF[] {
					TopRight,
					new PointF (TopRight.X,BottomLeft.Y),
					BottomLeft,
					new PointF (BottomLeft.X,TopRight.Y)
				}
			);

			// An empty polygon returns false here.
			foreach (PointF p in Puntos)
			{

				if (nuevo.IsInside(p))
				{//Si encuentra al menos un punto adentro regresara true
					flagSalida = true;
					break;
				}
			}
			return flagSalida;
		}
		public Polygon_ ToUTM(int Zona)
		{
			List<PointF> lis = new List<PointF>();
			foreach (Point_ p in puntos)
			{
				lis.Add(p.ToUTM(Zona));
			}
			// Goes through the single-part constructor, so bounds are recomputed from the
			// converted points and parts become one.
			return new Polygon_(lis.ToArray());
		}
	}
}
