using System;
using System.Collections.Generic;
using System.IO;

namespace ShapeRW
{
    /// <summary>
    /// Polígono con Z: las partes y los puntos como Polygon_, después el rango y los valores de Z y de M
    /// </summary>
    public class PolygonZ : Polygon_
    {
        public double[] Zarray;
        public double[] Marray;

        public PolygonZ(double Xmin, double Xmax, double Ymin, double Ymax, int nParts, int nPoints, int puntero, int parte, FileStream fs)
            : base(Xmin, Xmax, Ymin, Ymax, nParts, nPoints, puntero, parte, fs)
        {
            byte[] datos = new byte[32 + 16 * nPoints];
            fs.Read(datos, 0, datos.Length);
            LeeZM(datos, nPoints);
        }

        public PolygonZ(double Xmin, double Xmax, double Ymin, double Ymax, int nParts, int nPoints, int puntero, int parte, List<byte> Datos)
            : base(Xmin, Xmax, Ymin, Ymax, nParts, nPoints, puntero, parte, Datos)
        {
            LeeZM(Datos.GetRange(0, 32 + 16 * nPoints).ToArray(), nPoints);
            Datos.RemoveRange(0, 32 + 16 * nPoints);
        }

        /// <summary>
        /// Lee el bloque Z (rango y un valor por punto) y después el bloque M, con la misma forma
        /// </summary>
        void LeeZM(byte[] datos, int nPoints)
        {
            int m = 16 + 8 * nPoints;
            full.Zmin = datos.ToDouble(0, orden.Little);
            full.Zmax = datos.ToDouble(8, orden.Little);
            full.Mmin = datos.ToDouble(m, orden.Little);
            full.Mmax = datos.ToDouble(m + 8, orden.Little);
            Zarray = new double[nPoints];
            Marray = new double[nPoints];
            for (int i = 0; i < nPoints; i++)
            {
                Zarray[i] = datos.ToDouble(16 + 8 * i, orden.Little);
                Marray[i] = datos.ToDouble(m + 16 + 8 * i, orden.Little);
            }
        }
    }
}
