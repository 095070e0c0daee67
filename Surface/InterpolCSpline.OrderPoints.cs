using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Surface
{
    public static partial class InterpolCSpline
    {
        /// <summary>
        /// Drops NaN and repeated points and orders the rest as a chain: it starts at one end of the
        /// farthest pair and goes each time to the nearest point left.
        /// </summary>
        public static List<PointF> OrderPointsDist(PointF[] pts)
        {
            List<PointF> resto = new List<PointF>();
            foreach (PointF p in pts)
                if (!IsNan(p) && !Exist(resto.ToArray(), p))
                    resto.Add(p);

            List<PointF> orden = new List<PointF>();
            if (resto.Count == 0)
                return orden;

            PointF inicio = resto[0];
            double dmax = -1;
            foreach (PointF p in resto)
                foreach (PointF q in resto)
                    if (Dist(p, q) > dmax)
                    {
                        dmax = Dist(p, q);
                        inicio = p;
                    }

            PointF actual = inicio;
            resto.Remove(actual);
            orden.Add(actual);
            while (resto.Count > 0)
            {
                actual = resto.OrderBy(p => Dist(actual, p)).First();
                resto.Remove(actual);
                orden.Add(actual);
            }
            return orden;
        }

        static double Dist(PointF a, PointF b)
        {
            return System.Math.Pow(System.Math.Pow(a.X - b.X, 2) + System.Math.Pow(a.Y - b.Y, 2), 0.5);
        }
    }
}
