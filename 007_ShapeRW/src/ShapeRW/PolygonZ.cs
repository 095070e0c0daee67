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
            byte[] datos = new byte[16];
            fs.Read(datos, 0, 16);
            full.Zmin = datos.ToDouble(0, orden.Little);
            full.Zmax = datos.ToDouble(8, orden.Little);
            Zarray = new double[nPoints];
            for (int i = 0; i < nPoints; i++)
            {
                fs.Read(datos, 0, 8);
                Zarray[i] = datos.ToDouble(0, orden.Little);
            }
            fs.Read(datos, 0, 16);
            full.Mmin = datos.ToDouble(0, orden.Little);
            full.Mmax = datos.ToDouble(8, orden.Little);
            Marray = new double[nPoints];
            for (int i = 0; i < nPoints; i++)
            {
                fs.Read(datos, 0, 8);
                Marray[i] = datos.ToDouble(0, orden.Little);
            }
        }

        public PolygonZ(double Xmin, double Xmax, double Ymin, double Ymax, int nParts, int nPoints, int puntero, int parte, List<byte> Datos)
            : base(Xmin, Xmax, Ymin, Ymax, nParts, nPoints, puntero, parte, Datos)
        {
            byte[] datos = Datos.GetRange(0, 16).ToArray();
            Datos.RemoveRange(0, 16);
            full.Zmin = datos.ToDouble(0, orden.Little);
            full.Zmax = datos.ToDouble(8, orden.Little);
            Zarray = new double[nPoints];
            for (int i = 0; i < nPoints; i++)
            {
                Zarray[i] = Datos.GetRange(0, 8).ToArray().ToDouble(0, orden.Little);
                Datos.RemoveRange(0, 8);
            }
            datos = Datos.GetRange(0, 16).ToArray();
            Datos.RemoveRange(0, 16);
            full.Mmin = datos.ToDouble(0, orden.Little);
            full.Mmax = datos.ToDouble(8, orden.Little);
            Marray = new double[nPoints];
            for (int i = 0; i < nPoints; i++)
            {
                Marray[i] = Datos.GetRange(0, 8).ToArray().ToDouble(0, orden.Little);
                Datos.RemoveRange(0, 8);
            }
        }
    }
}
