using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using MathLib.Triangulacion;

namespace Surface
{
    /// <summary>
    /// Delaunay triangulation of 3D points in the plane (x, y), done by Delanui; z rides along on
    /// each corner.
    /// </summary>
    public class TriangulacionDelaunay
    {
        public List<Punto3D> Puntos;

        public TriangulacionDelaunay(List<Punto3D> puntos)
        {
            this.Puntos = puntos;
        }

        public List<Triangulacion> Triangular()
        {
            List<Triangulacion> triangulos = new List<Triangulacion>();
            var delaunay = Delanui.Triangular(Puntos.Select(p => new PointF(p.x, p.y)).ToList());
            foreach (Delanui.TrianguloVertice t in delaunay.Item2)
                triangulos.Add(new Triangulacion(Puntos[t.p1], Puntos[t.p2], Puntos[t.p3]));
            return triangulos;
        }
    }
}
