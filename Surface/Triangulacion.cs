/*
 * Builds 2D segments and triangles for testing whether two triangles overlap in plan. Line keeps a
 * segment's endpoints, its fitted line y = m*x + A from AjusteLineal, its length and its bounding
 * box. IsCrossingLine intersects two fitted lines and accepts the point only when it lies strictly
 * inside both segments and away from their ends. Triangulacion reorders its three corners and
 * builds three edges, and IsCrossing runs IsCrossingLine on every edge pair of two triangles. Pair
 * and Racional are small value holders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using MathLib;
using static MathLib.AjusteCurvas;

namespace Surface
{
    public class Line
    {

        /// <summary>
        /// Slope (beta) and intercept (alfa) of the line fitted through the two endpoints; getval
        /// and IsCrossingLine both use y = m*x + A.
        /// </summary>
        public double m;
        public double A;
        /// <summary>
        /// Euclidean length of the segment; IsCrossingLine scales its end tolerance by it.
        /// </summary>
        public double dis;
        public PointF p1, p2;
        /// <summary>
        /// Endpoint x and y values kept as arrays so IsCrossingLine can take Min and Max directly.
        /// </summary>
        public double[] xv, yv;
        public double xmin = 0, ymin = 0, xmax = 0, ymax = 0;

        /// <summary>
        /// Only x and y of each point are used and Z is discarded, so every test on this segment
        /// works in plan.
        /// </summary>
        public Line(Punto3D a, Punto3D b)
        {            
            List<System.Drawing.PointF> puntos = new List<PointF>();
            puntos.Add(new System.Drawing.PointF(a.x, a.y));
            puntos.Add(new System.Drawing.PointF(b.x, b.y));           
            this.p1 = puntos[0];
            this.p2 = puntos[1];
            this.xv = new double[2];
            this.yv = new double[2];
            this.xv[0] = p1.X;
            this.xv[1] = p2.X;
            this.yv[0] = p1.Y;
            this.yv[1] = p2.Y;
            AjusteLineal l = new AjusteLineal(puntos.ToArray());
            this.m = l.beta;
            this.A = l.alfa;
            this.dis = Math.Pow(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2), 0.5);
            if (p1.X > p2.X)
            {
                this.xmax = p1.X;
                this.xmin = p2.X;
            }
            else
            {
                this.xmax = p2.X;
                this.xmin = p1.X;
            }

            if (p1.Y > p2.Y)
            {
                this.ymax = p1.Y;
                this.ymin = p2.Y;
            }
            else
            {
                this.ymax = p2.Y;
                this.ymin = p1.Y;
            }      
        }

        public Line(Punto2D a, Punto2D b)
        {            
            List<System.Drawing.PointF> puntos = new List<PointF>();
            puntos.Add(new System.Drawing.PointF(a.x, a.y));
            puntos.Add(new System.Drawing.PointF(b.x, b.y));
            this.p1 = puntos[0];
            this.p2 = puntos[1];
            this.xv = new double[2];
            this.yv = new double[2];
            this.xv[0] = p1.X;
            this.xv[1] = p2.X;
            this.yv[0] = p1.Y;
            this.yv[1] = p2.Y;
            AjusteLineal l = new AjusteLineal(puntos.ToArray());
            this.m = l.beta;
            this.A = l.alfa;
            this.dis = Math.Pow(Math.Pow(p1.X - p2.X, 2) + Math.Pow(p1.Y - p2.Y, 2), 0.5);
            if (p1.X > p2.X)
            {
                this.xmax = p1.X;
                this.xmin = p2.X;
            }
            else
            {
                this.xmax = p2.X;
                this.xmin = p1.X;
            }

            if (p1.Y > p2.Y)
            {
                this.ymax = p1.Y;
                this.ymin = p2.Y;
            }
            else
            {
                this.ymax = p2.Y;
                this.ymin = p1.Y;
            }
        }

        /// <summary>
        /// Returns the distance from s to the nearer endpoint: p1 (0,0), p2 (10,0) and s (3,4) give
        /// d1 = 5 and d2 ≈ 8.06, so the result is 5.
        /// </summary>
        public double GetMinD(PointF s)
        {
            double d1 = Math.Pow(Math.Pow(p1.X - s.X, 2) + Math.Pow(p1.Y - s.Y, 2), 0.5);
            double d2 = Math.Pow(Math.Pow(p2.X - s.X, 2) + Math.Pow(p2.Y - s.Y, 2), 0.5);
            if (d1 < d2)
                return d1;
            else
                return d2;
        }

        public double getval(double x)
        {

            double res = this.m * x + this.A;
            return res;
        }

        /// <summary>
        /// Crossing of this segment with b (Triangulacion.IsCrossing counts these between two
        /// triangles); Item2 is the crossing point.
        /// </summary>
        public Tuple<bool, PointF> IsCrossingLine(Line b)
        {
            Line m = this;
            // Lines whose slopes have equal magnitude, including mirrored ones such as 1 and -1,
            // are reported as not crossing without further tests; this also keeps the division
            // below away from a zero denominator.
            if (!(Math.Abs(m.m) == Math.Abs(b.m)))
            {
                // Solves m.m*x + m.A = b.m*x + b.A. Example: this (0,0)-(4,4) has m 1 and A 0, and
                // b (0,2)-(4,0) has m -0.5 and A 2, so x = 2/1.5 ≈ 1.333 and y ≈ 1.333.
                double x = -(m.A - b.A) / (m.m - b.m);
                double y = m.getval(x);
                System.Drawing.PointF interseccion = new PointF((float)x, (float)y);

                // Every comparison is strict, so a point on either bounding box edge is rejected.
                // The example point lies inside both boxes. The last two tests require it to be
                // more than 4% of each length from that segment's nearer end: 1.886 against 0.226
                // for the 5.657 long segment, and 1.49 against 0.179 for b, so the result is true.
                if (x > m.xv.Min())
                    if (x > b.xv.Min())
                        if (x < m.xv.Max())
                            if (x < b.xv.Max())
                                if (y > m.yv.Min())
                                    if (y > b.yv.Min())
                                        if (y < m.yv.Max())
                                            if (y < b.yv.Max())
                                                if (!interseccion.Equals(m.p1))
                                                    if (!interseccion.Equals(m.p2))
                                                        if (!interseccion.Equals(b.p1))
                                                            if (!interseccion.Equals(b.p2))
                                                                if (m.GetMinD(interseccion) > 0.04 * m.dis)
                                                                    if (b.GetMinD(interseccion) > 0.04 * b.dis)
                                                                        return new Tuple<bool, PointF>(true, interseccion);
            }
            return new Tuple<bool, PointF>(false, PointF.Empty);
        }

        public PointF GetXYDist(double q)
        {
            // q is the target distance from the origin along this line.
            double a = q;
            double xr = (this.p1.X + this.p2.X) / 2;

            // Iterates xr until the residual s drops to 0.00001 or below; if s starts at or below
            // that, xr stays at the segment midpoint. Each step is a Newton step on s (its slope
            // is 2m(m*xr + A) + 2xr), so xr moves toward the point of the line at distance q
            // from the origin.
            double s = Math.Pow((m * xr + A), 2) - Math.Pow(a, 2) + Math.Pow(xr, 2);
            while (s > 0.00001)
            {
                // Example with m 0, A 3, q 5 and a midpoint of 10: s is 84, giving xr 5.8, then
                // about 4.28, closing on 4, which is the point (4, 3) at distance 5.
                xr = xr - s / (2 * m * (m * xr + A) + 2 * xr);
                s = Math.Pow((m * xr + A), 2) - Math.Pow(a, 2) + Math.Pow(xr, 2);
            }
            // The returned point is (xr, m*xr + A), the point of the fitted line at the final xr.
            double x = m * xr;
            double y = x + A;
            return new PointF((float)xr, (float)y);
        }
    }

    /// <summary>
    /// Triangle of three 3D points, reordered so that a, b, c follow the corner rules in OrdenaVertices, with
    /// its three edges kept in Lineas.
    /// </summary>
    public class Triangulacion : ICloneable
    {
        /// <summary>
        /// Corners as placed by OrdenaVertices; Equals and the ToPoints methods use them in this
        /// order.
        /// </summary>
        public Punto3D a, b, c;
        public List<Line> Lineas;
        /// <summary>
        /// Tries to place the corners when the first argument lies at x == MinX. Ties on x are
        /// broken by taking the larger y as this.a. Returns false, leaving the corners untouched,
        /// when the first argument is not at MinX.
        /// </summary>
        private bool OrdenaVertices(Punto3D a, Punto3D b, Punto3D Pt, float MinX)
        {
            if (a.x == MinX)
            {
                if (b.x == MinX)
                {
                    if (a.y > b.y)
                    {
                        this.a = a;
                        this.b = b;
                        this.c = Pt;
                        return true;
                    }
                    this.a = b;
                    this.b = a;
                    this.c = Pt;
                    return true;
                }
                if (Pt.x == MinX)
                {
                    if (a.y > Pt.y)
                    {
                        this.a = a;
                        this.b = Pt;
                        this.c = b;
                        return true;
                    }
                    this.a = Pt;
                    this.b = a;
                    this.c = b;
                    return true;
                }
                // Only the first point is at MinX; the other two are ordered by x.
                if (b.x > Pt.x)
                {
                    // Here the first argument, the only point at MinX, becomes corner b, and
                    // corner a is whichever of the other two has the smaller x; when those two tie
                    // on x, the else branch puts the second argument in a.
                    this.a = Pt;
                    this.b = a;
                    this.c = b;
                    return true;
                }
                // This branch sets the corners but then reaches return false, so the constructor
                // tries the later orderings. Their first arguments are not at MinX, so they return
                // false without changing anything and these corners stay.
                this.a = b;
                this.b = a;
                this.c = Pt;
            }
            return false;
            
        }
        /// <summary>
        /// MinX ends up as the smallest x of the three points; OrdenaVertices is then tried
        /// with each point first until one of them matches.
        /// </summary>
        public Triangulacion(Punto3D a, Punto3D b, Punto3D Pt)
        {
            float MinX;
            if (a.x != b.x) MinX = Math.Min(a.x, b.x);
            else
                MinX = a.x;
            if (MinX != b.x) MinX = Math.Min(MinX, b.x);
            MinX = Math.Min(MinX, Pt.x);
            // Example: a (2,5), b (0,1) and Pt (0,3) give MinX 0. The first call fails; the second
            // finds b and Pt both at 0 and, since 1 is not above 3, sets a = (0,3), b = (0,1) and
            // c = (2,5).
            if (OrdenaVertices(a, b, Pt, MinX))
            {
            }
            else
                if (OrdenaVertices(b, a, Pt, MinX))
                {
                }
                else
                    if (OrdenaVertices(Pt, a, b, MinX))
                    {                       
                    }

            this.Lineas = new List<Line>();
            // a, b and Pt here are the constructor parameters, not the reordered fields, so the
            // edges follow argument order: a to b, b to Pt, Pt to a.
            this.Lineas.Add(new Line(a, b));
            this.Lineas.Add(new Line(b, Pt));
            this.Lineas.Add(new Line(Pt, a));
        }

        public override bool Equals(object obj)
        {
            // Null or a non-Triangulacion object gives false; otherwise the corners are compared
            // pairwise in a, b, c order with Punto3D.Equals.
            Triangulacion comp = obj as Triangulacion;
            if (comp == null)
                return false;
            if (!comp.a.Equals(this.a))
                return false;
            if (!comp.b.Equals(this.b))
                return false;
            if (!comp.c.Equals(this.c))
                return false;
            return true;
        }

        public List<Punto3D> ToPoints()
        {
            List<Punto3D> l = new List<Punto3D>();
            l.Add(this.a);
            l.Add(this.b);
            l.Add(this.c);
            return l; 
        }

        public List<Punto2D> ToPoints2D()
        {
            List<Punto2D> l = new List<Punto2D>();
            l.Add(new Punto2D(a.x, a.y));
            l.Add(new Punto2D(b.x, b.y));
            l.Add(new Punto2D(c.x, c.y));
            return l;
        }

        public List<System.Drawing.PointF> ToPointsF()
        {
            List<System.Drawing.PointF> l = new List<System.Drawing.PointF>();
            l.Add(new System.Drawing.PointF(a.x, a.y));
            l.Add(new System.Drawing.PointF(b.x, b.y));
            l.Add(new System.Drawing.PointF(c.x, c.y));
            return l;
        }

        public object Clone()
        {
            // The cloned corners pass through the constructor again, so the ordering runs anew and
            // the copy's edges are built from the already ordered corners.
            return new Triangulacion((Punto3D)this.a.Clone(), (Punto3D)this.b.Clone(), (Punto3D)this.c.Clone());
        }

        public Punto3D BisectrizC;

        private bool aq(Punto3D c)
        {
                return true;
        }

        ///<summary>Comprueba si los dos triangulos se interceptan</summary>
        ///<param name="g">Triangulo con que compara el actual que es this</param>
        public bool IsCrossing(Triangulacion g)
        {
            // All nine edge pairs are tested. Shared corners and shared collinear edges add
            // nothing, because IsCrossingLine rejects equal-magnitude slopes and points at or near
            // segment ends.
            int contadorinterceptosvalidos = 0;
            foreach (Line m in Lineas)
            {
                foreach (Line s in g.Lineas)
                {
                    if (m.IsCrossingLine(s).Item1)
                        contadorinterceptosvalidos++;
                }
            }
            if (contadorinterceptosvalidos > 0)
                return true;
            else
                return false;
        }
    }

    public class Pair
    {
        public List<Triangulacion> res;
        public bool ok = false;
        public Pair(List<Triangulacion> l,bool b)
        {
            this.res = l;
            this.ok = b;
        }
    }
  

    public class Racional
    {
        public int numerador;
        public int denominador;

        public Racional(int numerador, int denominador)
        {
            this.numerador = numerador;
            this.denominador = denominador;
        }

        public float Evaluar()
        {
            // A zero denominator yields 0 rather than an infinity or NaN; otherwise this is float
            // division, so 3 and 4 give 0.75.
            if (this.denominador == 0)
                return 0f;
            return (float)this.numerador / (float)this.denominador;
        }
    }
}
