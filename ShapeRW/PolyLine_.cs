/*
 * Builds polylines from shapefile record bytes and answers geometric questions about them. The two
 * reading constructors take the bounding box and counts already parsed by the caller and check the
 * counts against the bytes left. They then read the part-start table followed by the X/Y pairs,
 * computing a shoelace area and a vertex-mean centroid in the same pass. The other constructors
 * wrap existing coordinates without computing area or centroid. The query methods test a point
 * against the closed vertex ring, or test vertices and segments against a rectangle given by two
 * corners, using Polygon_ and the DLinea line type.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using MathLib;
using MathLib.Geometria;
using System.Linq;

namespace ShapeRW
{
    /// <summary>
    /// Representación de un PolyLinea, para manejo de Shapefiles (.shp)
    /// </summary>
    public class PolyLine_
    {
        /// <summary>
        /// Número de polyliníeas encontradas en el archivo binario
        /// </summary>
        public int partes;
        /// <summary>
        /// Área de cada una de las PolyLíneas
        /// </summary>
        public double area;

        #region constructores
        /// <summary>
        /// Reads from the current stream position, which must sit at the part-start table. TamDatos
        /// is the byte length of that table and must cover 4 bytes per part. After the table come
        /// the points, 16 bytes each.
        /// </summary>
        public PolyLine_(double Xmin, double Xmax, double Ymin, double Ymax, int NumParts, int NumPoints, int TamDatos, int tempTamCont, FileStream fs)
        {
            //Lee los Datos desde un archivo Shapefile
            ComprobarConteos(NumParts, NumPoints, TamDatos, fs.Length - fs.Position);
            byte[] datos = new byte[100];
            byte[] partTemp = new byte[TamDatos];
            this.full.Xmax = Xmax;
            this.full.Xmin = Xmin;
            double H1 = 0, H2 = 0;
            this.full.Ymax = Ymax;
            this.full.Ymin = Ymin;
            this.partes = NumParts;
            this.limites = new int[this.partes];

            // Each part start is a 4-byte integer at offset i*4 in the table, decoded with the
            // orden.Little order.
            fs.Read(partTemp, 0, TamDatos);
            for (int i = 0; i < partes; i++)
            {
                limites[i] = partTemp.ToInt32(i * 4, orden.Little);
                TamDatos += 4;
            }

            {
                int i;
                puntos = new Point_[NumPoints];
                centroide.X = 0;
                centroide.Y = 0;
                // The points of all parts are read as one sequence, so the area and centroid treat
                // every vertex of every part as a single ring.
                for (i = 0; i < NumPoints; i++)
                {
                    double X, Y;
                    fs.Read(datos, 0, 16);
                    X = datos.ToDouble(0, orden.Little);
                    Y = datos.ToDouble(8, orden.Little);
                    puntos[i] = new Point_(X, Y);
                    // Shoelace sums: H1 gathers x(i-1)*y(i) and H2 gathers x(i)*y(i-1). For the
                    // square (0,0),(1,0),(1,1),(0,1), H1 = 2 and H2 = 0, so area = |0.5*(2-0)| =
                    // 1.
                    if (i > 0)
                    {
                        H1 = H1 + puntos[i - 1].X * puntos[i].Y;
                        H2 = H2 + puntos[i].X * puntos[i - 1].Y;
                    }
                    // The closing term pairs the last point with point 0. With a single point both
                    // sums add the same product, giving area 0.
                    if (i == (NumPoints - 1))
                    {
                        H1 = H1 + puntos[NumPoints - 1].X * puntos[0].Y;
                        H2 = H2 + puntos[0].X * puntos[i].Y;
                    }
                    centroide.X += X;
                    centroide.Y += Y;
                }
                // The absolute value makes the area the same whether the vertices run clockwise or
                // counterclockwise.
                area = Math.Abs((0.5) * (H1 - H2));
            }
            // The centroid is the plain average of the vertices, not the area centroid. With
            // NumPoints = 0 the 0/0 division leaves both coordinates NaN.
            centroide.X = centroide.X / NumPoints;
            centroide.Y = centroide.Y / NumPoints;
        }

        /// <summary>
        /// Uses the same layout as the stream constructor but consumes bytes from the front of
        /// Datos. The caller's list shrinks by TamDatos plus 16 bytes per point and afterwards
        /// starts at whatever data follows.
        /// </summary>
        public PolyLine_(double Xmin, double Xmax, double Ymin, double Ymax, int NumParts, int NumPoints, int TamDatos, int tempTamCont, List<byte> Datos)
        {
            //Lee los Datos desde un archivo Shapefile
            ComprobarConteos(NumParts, NumPoints, TamDatos, Datos.Count);
            byte[] datos = new byte[100];
            byte[] partTemp = new byte[TamDatos];
            this.full.Xmax = Xmax;
            this.full.Xmin = Xmin;
            double H1 = 0, H2 = 0;
            this.full.Ymax = Ymax;
            this.full.Ymin = Ymin;
            this.partes = NumParts;
            this.limites = new int[this.partes];

            partTemp = Datos.GetRange(0, TamDatos).ToArray();
            Datos.RemoveRange(0, TamDatos);

            for (int i = 0; i < partes; i++)
            {
                limites[i] = partTemp.ToInt32(i * 4, orden.Little);
                TamDatos += 4;
            }

            {
                int i;
                puntos = new Point_[NumPoints];
                centroide.X = 0;
                centroide.Y = 0;
                for (i = 0; i < NumPoints; i++)
                {
                    double X, Y;
                    // Each point takes the first 16 bytes, X then Y as doubles, and removes them
                    // so the next point starts at index 0.
                    datos = Datos.GetRange(0, 16).ToArray();
                    Datos.RemoveRange(0, 16);
                    X = datos.ToDouble(0, orden.Little);
                    Y = datos.ToDouble(8, orden.Little);
                    puntos[i] = new Point_(X, Y);
                    if (i > 0)
                    {
                        H1 = H1 + puntos[i - 1].X * puntos[i].Y;
                        H2 = H2 + puntos[i].X * puntos[i - 1].Y;
                    }
                    if (i == (NumPoints - 1))
                    {
                        H1 = H1 + puntos[NumPoints - 1].X * puntos[0].Y;
                        H2 = H2 + puntos[0].X * puntos[i].Y;
                    }
                    centroide.X += X;
                    centroide.Y += Y;
                }
                area = Math.Abs((0.5) * (H1 - H2));
            }
            centroide.X = centroide.X / NumPoints;
            centroide.Y = centroide.Y / NumPoints;
        }

        /// <summary>
        /// Rejects negative counts, a part table shorter than 4 bytes per part, and a record whose
        /// table plus 16 bytes per point exceeds the bytes available. It throws
        /// InvalidDataException before any array is sized or any byte is read. Example: 2 parts, 3
        /// points and an 8-byte table need 8 + 48 = 56 bytes.
        /// </summary>
        private static void ComprobarConteos(int partes, int puntos, int tamDatos, long disponibles)
        {
            // The products are taken in long, so large counts cannot overflow int and slip past
            // the comparison.
            if (partes < 0 || puntos < 0 || tamDatos < 4L * partes || (long)tamDatos + 16L * puntos > disponibles)
                throw new InvalidDataException("Número de partes o de puntos no válido en el registro del shapefile");
        }
        #endregion constructores
        #region variables
        /// <summary>
        /// límites de la PolyLínea
        /// </summary>
        public bounding full = new bounding();
        /// <summary>
        /// límites de cada polyLínea incluída en el objeto
        /// </summary>
        public int[] limites = new int[0];
        /// <summary>
        /// Puntos que componen el polyLínea
        /// </summary>
        public Point_[] puntos = new Point_[0];
        /// <summary>
        /// Centroide de las PoliLíneas
        /// </summary>
        public Point_ centroide = new Point_(0, 0);
        #endregion variables
        #region funciones

        /// <summary>
        /// Wraps existing coordinates. Nothing is computed here, so area stays 0 and centroide
        /// stays (0,0). Each PointF becomes a Point_, with its float values widened to double.
        /// </summary>
        public PolyLine_(bounding full, int[] limites, PointF[] puntos)
        {
            this.full = full;
            this.limites = limites;
            this.partes = this.limites.Count();
            List<Point_> pnt = new List<Point_>();
            foreach (PointF item in puntos)
            {
                pnt.Add(new Point_(item.X, item.Y));
            }
            this.puntos = pnt.ToArray();
        }
        /// <summary>
        /// Constructor para generar el objeto a partir de una lista de puntos
        /// </summary>
        /// <param name="puntos">Los puntos que componen la polyLínea</param>
        public PolyLine_(List<PointF> puntos)
        {
            // Only the points are set here. limites stays an empty array, and area and centroide
            // keep their defaults.
            List<Point_> pnt = new List<Point_>();
            foreach (PointF item in puntos)
            {
                pnt.Add(new Point_(item.X, item.Y));
            }
            this.puntos = pnt.ToArray();
            this.partes = this.puntos.Count();
        }
        /// <summary>
        /// Método que identifica si un punto se localiza dentro de una polyLínea
        /// </summary>
        /// <param name="p">coordenadas del punto</param>
        /// <returns></returns>
        public bool IsInside(PointF p)
        {
            // Crossing-number test: counts the edges of the closed vertex ring that a ray from p
            // toward larger X crosses. An odd count means inside. An empty point array throws on
            // puntos[0].
            int N = 0;
            int Np = this.puntos.Length;
            Point_ fpoint = this.puntos[0];
            // Running i up to Np and indexing with i % Np makes the final edge join the last
            // vertex back to the first.
            for (int i = 1; i <= Np; i++)
            {
                Point_ fPointQ = this.puntos[i % Np];
                // The half-open range (min, max] on Y counts a vertex shared by two edges only
                // once. Horizontal edges never pass, because both bounds are equal.
                if (p.Y > Math.Min(fpoint.Y, fPointQ.Y))
                {
                    if (p.Y <= Math.Max(fpoint.Y, fPointQ.Y))
                    {
                        if (p.X <= Math.Max(fpoint.X, fPointQ.X))
                        {
                            if (fpoint.Y != fPointQ.Y)
                            {
                                // Gives the X where the edge meets the horizontal line through p.
                                // A vertical edge counts whenever p passes the max-X check.
                                // Example: for the square above and p = (0.5, 0.5), only edge
                                // (1,0)-(1,1) counts, so N = 1 and p is inside.
                                double Xint = (p.Y - fpoint.Y) * (fPointQ.X - fpoint.X) / (fPointQ.Y - fpoint.Y) + fpoint.X;
                                if (fpoint.X == fPointQ.X || p.X <= Xint)
                                    N++;
                            }
                        }
                    }
                }
                fpoint = fPointQ;
            }
            if (N % 2 == 0)
                return false;
            else
                return true;
        }
        /// <summary>
        /// Identifica si todo el polyLínea se localiza dentro de los puntos indicados
        /// </summary>
        /// <param name="ptoMin">Punto mínimo</param>
        /// <param name="ptoMax">Punto máximo</param>
        /// <returns></returns>
        public bool IsIntoRectangle(PointF ptoMin, PointF ptoMax)
        {
            // The corners run ptoMin, (min.X, max.Y), ptoMax, (max.X, min.Y), forming the
            // axis-aligned rectangle spanned by the two given points.
            bool result = true;
            PointF[] ptos = new PointF[] { ptoMin, new PointF(ptoMin.X, ptoMax.Y), ptoMax, new PointF(ptoMax.X, ptoMin.Y) };
            Polygon_ rectangulo = new Polygon_(ptos);
            // Only vertices are tested, and the loop stops at the first one outside. With no
            // points the result stays true.
            foreach (Point_ item in this.puntos)
            {
                if (!rectangulo.IsInside(item.ToPointF()))
                {
                    result = false;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Identifica si el polyLínea que esta parcialmente en el interior de las coordenadas
        /// </summary>
        /// <param name="ptoMin">Punto mínimo</param>
        /// <param name="ptoMax">Punto maximo</param>
        /// <returns></returns>
        public bool IsPartialIntoRectangle(PointF ptoMin, PointF ptoMax)
        {
            // Returns true as soon as any vertex lies inside the rectangle. A segment that passes
            // through without a vertex inside is not detected, and with no points the result is
            // false.
            bool result = false;
            PointF[] ptos = new PointF[] { ptoMin, new PointF(ptoMin.X, ptoMax.Y), ptoMax, new PointF(ptoMax.X, ptoMin.Y) };
            Polygon_ rectangulo = new Polygon_(ptos);
            foreach (Point_ item in this.puntos)
            {
                if (rectangulo.IsInside(item.ToPointF()))
                {
                    result = true;
                    break;
                }
            }
            return result;
        }
        /// <summary>
        /// Método que determina si una polyLinea está cruzando los puntos indicados
        /// </summary>
        /// <param name="p1">Punto 1</param>
        /// <param name="p2">punto 2</param>
        /// <returns></returns>
        public bool IsCorsing(PointF p1, PointF p2)
        {
            bool result = false;
            // Fewer than two points form no segment, so there is nothing to cross.
            if (this.puntos.Length < 2)
            {
                return false;
            }
            PointF[] ptos = new PointF[] { p1, new PointF(p1.X, p2.Y), p2, new PointF(p2.X, p1.Y) };
            DLinea linea = new DLinea(new DPunto(p1.X, p1.Y), new DPunto(p2.X, p2.Y));
            Polygon_ rectangulo = new Polygon_(ptos);
            // Sorts the corner values into ranges, so p1 and p2 may be given in any order.
            double minX = p1.X;
            double maxX = p2.X;
            double minY = p1.Y;
            double maxY = p2.Y;
            if (p1.X > p2.X)
            {
                maxX = p1.X;
                minX = p2.X;
            }
            if (p1.Y > p2.Y)
            {
                maxY = p1.Y;
                minY = p2.Y;
            }

            // Each consecutive pair of points forms a segment, including pairs across part
            // boundaries, since limites is not consulted. Parallel segments are skipped because
            // they have no single intersection with the line.
            for (int i = 1; i < puntos.Length; i++)
            {
                DLinea drect = new DLinea(new DPunto(puntos[i - 1].X, puntos[i - 1].Y), new DPunto(puntos[i].X, puntos[i].Y));
                if (!linea.IsParalela(drect))
                {
                    PointF ipoint = linea.PInterseccion(drect);
                    // The intersection of the line through p1 and p2 with the segment's line is
                    // first checked with drect.ISInBox. It must then lie strictly inside the box
                    // spanned by p1 and p2.
                    if (drect.ISInBox(ipoint))
                    {
                        // The strict comparisons exclude intersections on the box edges. If p1 and
                        // p2 share an X or a Y, the open range is empty and no crossing is
                        // reported.
                        if (ipoint.X > minX)
                        {
                            if (ipoint.X < maxX)
                            {
                                if (ipoint.Y > minY)
                                {
                                    if (ipoint.Y < maxY)
                                    {
                                        result = true;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }
        #endregion funciones
    }
}
