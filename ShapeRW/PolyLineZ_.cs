using MathLib;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ShapeRW
{
    /// <summary>
    ///  Representación de un PolyLinea, para manejo de Shapefiles (.shp) con Z
    /// </summary>
    public class PolyLineZ_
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
        /// Record layout read in order: a 40-byte header (four box doubles, then the part and point
        /// counts), the part table, the X/Y pairs, the Z range and one Z per point, then the M
        /// range and one M per point. The box doubles are read as Xmin, Ymin, Xmax, Ymax, in that
        /// order.
        /// </summary>
        public PolyLineZ_(FileStream fs)
        {
            //Lee los Datos desde un archivo Shapefile
            byte[] datos = new byte[40];
            fs.Read(datos, 0, 40);
            //Leer Límites
            this.full.Xmin = datos.ToDouble(0, orden.Little);
            this.full.Ymin = datos.ToDouble(8, orden.Little);
            this.full.Xmax = datos.ToDouble(16, orden.Little);
            this.full.Ymax = datos.ToDouble(24, orden.Little);
            this.partes = datos.ToInt32(32, orden.Little);
            int NumPoints = datos.ToInt32(36, orden.Little);
            // The counts are checked before the arrays below are sized from them.
            ComprobarConteos(this.partes, NumPoints, fs.Length - fs.Position);
            this.limites = new int[this.partes];
            this.puntos = new Point_[NumPoints];
            // The part table holds 4 bytes per part.
            int TamDatos = 4 * this.partes;
            datos = new byte[100];
            byte[] partTemp = new byte[TamDatos];
            double H1 = 0, H2 = 0;

            fs.Read(partTemp, 0, TamDatos);
            for (int i = 0; i < partes; i++)
            {
                limites[i] = partTemp.ToInt32(i * 4, orden.Little);
                TamDatos += 4;
            }

            {
                int i;
                centroide.X = 0;
                centroide.Y = 0;
                for (i = 0; i < NumPoints; i++)
                {
                    double X, Y;
                    fs.Read(datos, 0, 16);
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
            //Cargar Zmin y ZmAX
            fs.Read(datos, 0, 16);
            // The Z range comes as two doubles (min then max) right after the last X/Y pair.
            this.full.Zmin = datos.ToDouble(0, orden.Little);
            this.full.Zmax = datos.ToDouble(8, orden.Little);
            //ahora los valores de Z
            this.Zarray = new double[NumPoints];
            // Each Z value is 8 bytes and follows the point order.
            for (int i = 0; i < NumPoints; i++)
            {
                fs.Read(datos, 0, 8);
                Zarray[i] = datos.ToDouble(0, orden.Little);
            }
            //Ahora los valores de M
            fs.Read(datos, 0, 16);
            // The M range and the M values follow the Z block in the same layout.
            this.full.Mmin = datos.ToDouble(0, orden.Little);
            this.full.Mmax = datos.ToDouble(8, orden.Little);
            this.Marray = new double[NumPoints];
            for (int i = 0; i < NumPoints; i++)
            {
                fs.Read(datos, 0, 8);
                Marray[i] = datos.ToDouble(0, orden.Little);
            }

        }

        /// <summary>
        /// Bytes are consumed from the front of the caller's list. In total it removes 72 + 4*parts
        /// + 32*points bytes. For example, 1 part with 3 points removes 72 + 4 + 96 = 172 bytes.
        /// </summary>
        public PolyLineZ_(List<byte> Datos)
        {
            //Lee los Datos desde un archivo Shapefile
            byte[] datos = new byte[40];
            datos = Datos.GetRange(0, 40).ToArray();
            Datos.RemoveRange(0, 40);
            //Leer Límites
            this.full.Xmin = datos.ToDouble(0, orden.Little);
            this.full.Ymin = datos.ToDouble(8, orden.Little);
            this.full.Xmax = datos.ToDouble(16, orden.Little);
            this.full.Ymax = datos.ToDouble(24, orden.Little);
            this.partes = datos.ToInt32(32, orden.Little);
            int NumPoints = datos.ToInt32(36, orden.Little);
            // The check runs after the 40-byte header has been removed, so only the bytes that
            // follow are counted.
            ComprobarConteos(this.partes, NumPoints, Datos.Count);
            this.limites = new int[this.partes];
            this.puntos = new Point_[NumPoints];
            int TamDatos = 4 * this.partes;
            datos = new byte[100];
            byte[] partTemp = new byte[TamDatos];
            double H1 = 0, H2 = 0;

            //Extraemos el bloque de bytes
            partTemp = Datos.GetRange(0, TamDatos).ToArray();
            Datos.RemoveRange(0, TamDatos);

            for (int i = 0; i < partes; i++)
            {
                limites[i] = partTemp.ToInt32(i * 4, orden.Little);
                TamDatos += 4;
            }

            {
                int i;
                centroide.X = 0;
                centroide.Y = 0;
                for (i = 0; i < NumPoints; i++)
                {
                    double X, Y;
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
            //Cargar Zmin y ZmAX
            datos = Datos.GetRange(0, 16).ToArray();
            Datos.RemoveRange(0, 16);
            this.full.Zmin = datos.ToDouble(0, orden.Little);
            this.full.Zmax = datos.ToDouble(8, orden.Little);
            //ahora los valores de Z
            this.Zarray = new double[NumPoints];
            for (int i = 0; i < NumPoints; i++)
            {
                datos = Datos.GetRange(0, 8).ToArray();
                Datos.RemoveRange(0, 8);
                Zarray[i] = datos.ToDouble(0, orden.Little);
            }
            //Ahora los valores de M
            datos = Datos.GetRange(0, 16).ToArray();
            Datos.RemoveRange(0, 16);
            this.full.Mmin = datos.ToDouble(0, orden.Little);
            this.full.Mmax = datos.ToDouble(8, orden.Little);
            this.Marray = new double[NumPoints];
            for (int i = 0; i < NumPoints; i++)
            {
                datos = Datos.GetRange(0, 8).ToArray();
                Datos.RemoveRange(0, 8);
                Marray[i] = datos.ToDouble(0, orden.Little);
            }
        }

        /// <summary>
        /// Uses long arithmetic so that large counts cannot overflow before the comparison.
        /// </summary>
        private static void ComprobarConteos(int partes, int puntos, long disponibles)
        {
            if (partes < 0 || puntos < 0 || 4L * partes + 16L * puntos > disponibles)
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
        public double[] Zarray;
        public double[] Marray;
        #endregion variables
        #region funciones
        /// <summary>
        /// Constructor para generar el objeto Polyline
        /// </summary>
        /// <param name="full">El rango de las coordenadas</param>
        /// <param name="limites">Los limites de cada polylínea</param>
        /// <param name="puntos">Los puntos que componen la polyLínea</param>
        /// <param name="Z">Las alturas</param>
        /// <param name="M">Un vector adicional</param>
        public PolyLineZ_(bounding full, int[] limites, Point_[] puntos, double[] Z, double[] M)
        {
            // All arrays are stored by reference, so later changes by the caller show through
            // here. partes is taken from the length of limites.
            this.full = full;
            this.partes = limites.Count();
            this.limites = limites;
            this.puntos = puntos;
            this.Zarray = Z;
            this.Marray = M;
        }
        #endregion funciones
	}
}
