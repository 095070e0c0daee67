/*
 * Converts geographic shapes and point lists to UTM and back through MathLib's projection
 * routines. GetAreaGeoToUTM picks one UTM zone from the shapefile centroid, projects each polygon
 * layer into that zone and sums the projected areas. The two list helpers map points one by one in
 * a zone the caller gives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using ShapeRW;
using MathLib;

namespace Cynovia 
{
    public static class transforma_UTM
    {
        public static double GetAreaGeoToUTM(Shapefile shp)
        {
            List<Layer> l = new List<Layer>();
            double x = shp.centroide.X;
            // This is the standard zone number from longitude in degrees: x = -75 gives -12.5 + 31
            // = 18.5, truncated to zone 18. Every layer uses this single zone.
            int ut = (int)Math.Truncate((x / 6 + 31));
            double area = 0;
            if (shp.Tipo == Shape_Tipo.Poligono)
            {
                foreach (Layer lay in shp.Layers)
                {
                    l.Add(new Layer(Shape_Tipo.Poligono, lay.poligono.ToUTM(ut).Puntos));
                    area += l[l.Count - 1].poligono.area;
                }
            }
            else if (shp.Tipo == Shape_Tipo.PoligonoZ)
                foreach (Layer lay in shp.Layers)
                {
                    // Each 3D point is projected on its own, and the result is wrapped as a plain
                    // Poligono layer so its area is read the same way as in the 2D case.
                    l.Add(new Layer(Shape_Tipo.Poligono, lay.poligonoZ.puntos.Select(p => p.ToUTM(ut)).ToArray()));
                    area += l[l.Count - 1].poligono.area;
                }
            else
            {
                // Shape types other than the two polygon kinds give an area of 0 rather than an
                // error.
                area = 0;
            }
            return area;
        }

        public static List<System.Drawing.PointF> TranformaPuntosGeoUTM(List<System.Drawing.PointF> lp, int UTM)
        {
            List<System.Drawing.PointF> o = new List<System.Drawing.PointF>();
            foreach (System.Drawing.PointF p in lp)
            {
                // The output keeps the input order and length; an empty list gives an empty list.
                o.Add(MathLib.proyeccion.ToUTM(SistemaReferencia.Geograficas, p, UTM));
            }
            return o;
        }

        public static List<System.Drawing.PointF> TranformaPuntosUTMGeo(List<System.Drawing.PointF> lp, int UTM)
        {
            List<System.Drawing.PointF> o = new List<System.Drawing.PointF>();
            foreach (System.Drawing.PointF p in lp)
            {
                // This is the inverse of TranformaPuntosGeoUTM: input is read as UTM WGS84
                // coordinates in the given zone.
                o.Add(MathLib.proyeccion.togeo(SistemaReferencia.UTMWGS84, p, UTM));
            }
            return o;
        }
    }
}
