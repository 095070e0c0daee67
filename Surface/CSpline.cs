/*
 * Turns a sequence of 2D points into a smoothed polyline tagged with a height z. The CSpline
 * constructor passes the points to _CSpline.Genera when the tension C is nonzero. Genera pads both
 * ends by repeating the first and last point, then samples a cardinal Hermite curve between each
 * consecutive pair through PointCurva. With C equal to zero the points are kept as given. LineZ
 * stores a point list and z with an IsUsed flag that starts false, and hands out copies of its
 * points through GetPoints.
 */
namespace Surface
{
    using Cynovia;
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Linq;   

    public class CSpline
    {
        public double z;
        public List<PointF> Points;     
        public List<PointF> Interpoint;



        public CSpline() { }
        public CSpline( PointF[] Points, double z , double C, int Puntosinterpolar)
        {            
                // With C equal to zero both Hermite tangents vanish, so every interpolated point
                // would fall on the straight chord between two inputs; the input points already
                // describe that same polyline and are copied unchanged.
                if (C != 0)
                {
                    // Genera throws ArgumentException for fewer than two points, so that check
                    // applies only on this branch; the other branch accepts one or zero points.
                    this.Points = _CSpline.Genera(Points, Puntosinterpolar, C).ToList();
                 }
                else
                {
                    this.Points = Points.ToList();
                }         
            // Interpoint is set to the very same list object as Points, so a change made through
            // either field is seen through the other.
            this.Interpoint = this.Points;

            this.z = z;
           
        }

        private void SverificaSpline()
        {
            int i = 1;
            List<Line> M =new List<Line>();
            
            while (i < Points.Count)
            {
                    Line m = new Line(new Punto2D(Points[i - 1].X, Points[i - 1].Y), new Punto2D(Points[i].X, Points[i].Y));
                    M.Add(m);
                    i += 1;
            }
            i = 0;
            int c=0;
            while (i < M.Count)
            {
                List<int> p = new List<int>();
                List<PointF> pm = new List<PointF>();
                Line m = M[i];
                c = 0;
                while (c < M.Count)
                {
                    if(i != c)
                    { 
                    Tuple<bool, PointF> tm = m.IsCrossingLine(M[c]);
                    
                    bool p1 = tm.Item1;
                    if (p1)
                    {
                        p.Add(c);
                        pm.Add(tm.Item2);
                    }
                     }
                    c += 1;
                }
                if (p.Count > 1)
                {
                    
                    bool r =false;
                    c = 0;
                    while (c + 1 < p.Count)
                    {
                        if (pm[c] == pm[c + 1])
                        {
                            bool nonPrimo = p[c] != 0 || p[c + 1] != M.Count - 1;
                            bool nonUltimo = p[c + 1] != 0 || p[c] != M.Count - 1;

                            if (nonPrimo && nonUltimo)
                            {
                                this.Points = new List<PointF>();
                                if (M.Count > 0)
                                {
                                    Points.Add(M[0].p1);
                                    int z = 0;
                                    while (z < M.Count)
                                    {
                                        if(z==p[c])
                                        {
                                            Points.Add(pm[c]);
                                            z = p[c + 1];
                                            r = true;
                                        }
                                        else
                                        {
                                            Points.Add(M[z].p2);
                                        }
                                        z += 1;
                                    }
                                }
                            }
                        }
                        c += 2;
                    }
                    if (r)
                    {                           
                        i = 1;
                        M = new List<Line>();
                        while (i < Points.Count)
                        {
                            Line m1 = new Line(new Punto2D(Points[i - 1].X, Points[i - 1].Y), new Punto2D(Points[i].X, Points[i].Y));
                            M.Add(m1);
                            i += 1;
                        }
                        i = 0;
                    }


                }
                i += 1;
            }
        }

    }
    public class LineZ
    {
        public double z;
        public List<PointF> Points;
        public bool IsUsed;
        
        /// <summary>
        /// Copies the array into a new list, so later changes to the caller's array do not reach
        /// Points.
        /// </summary>
        public LineZ(PointF[] Points, double z,int ErrorBase, bool CGrafico)
        {
            this.Points = Points.ToList();
            IsUsed = false;
            this.z = z;
        }
        public LineZ( PointF[] Points, double z) 
        {
            this.Points = Points.ToList();
            IsUsed = false;
            this.z = z;
        }

        public List<PointF> GetPoints()
        {
            // Returns a fresh list on each call; PointF is a struct, so the elements are copied
            // and changes to the returned list leave Points untouched.
            List<PointF> MyList = new List<PointF>();
            foreach (PointF p in Points)
        {
            MyList.Add(p);
        }
             return MyList;
        }
    }
    public static class _CSpline
    {
        public static PointF[] Genera(PointF[] Punti, int PuntiInterpolare, double C)
        {

            // Two points are the minimum: n points give a padded list of n + 2 entries and n - 1
            // segments, so a single point would give no segment at all.
            bool r = Punti.Count() < 2;
            if (r)
            {
                throw new ArgumentException(Program.StringaS(""));
            }
            
            
                List<PointF> PunInt = new List<PointF>();
                // Repeating the first point here, and the last point after the loop, gives the
                // outer segments a neighbour, so the start tangent becomes C times (Punti[1] -
                // Punti[0]) and the end tangent is built the same way.
                PunInt.Add(Punti[0]);
   
                for(int i=0;i<Punti.Count();i++)
                
                {
                    PunInt.Add(Punti[i]);
                }
                PunInt.Add(Punti[Punti.Count() - 1]);
                List<PointF> Punto = new List<PointF>();
                // Window i covers PunInt[i..i+3] and draws the segment from Punti[i] to
                // Punti[i+1]. For example, 3 points with PuntiInterpolare 4 give 2 segments of 4
                // samples (t = 0, 0.25, 0.5, 0.75) plus the final point, 9 points in all.
                for (int i=0;i<PunInt.Count-3;i++)
                {
                    for(int j = 0; j < PuntiInterpolare; j++)
                    {
                        // At t = 0 PointCurva returns PunInt[i+1] exactly, so each input point
                        // except the last appears in the output. With PuntiInterpolare zero or
                        // negative this loop never runs and only the last point is returned.
                        Punto.Add(PointCurva(PunInt[i], PunInt[i + 1], PunInt[i + 2], PunInt[i + 3], 1.0 /PuntiInterpolare*j,C));
                    }
                }
                // t no llega a 1 en cada tramo: el último punto (t = 1 del último tramo) se agrega aquí.
                Punto.Add(Punti[Punti.Count() - 1]);
                return Punto.ToArray();
            
        }

        private static double distanza(PointF A,PointF B)
        {
            double distance = Math.Pow(Math.Pow(A.X - B.X, 2) + Math.Pow(A.Y - B.Y,2), 0.5);

            return distance;
        }

        /// <summary>
        /// Evaluates a cubic Hermite segment from P1 to P2 with tangent C*(P2 - P0) at P1 and C*(P3
        /// - P1) at P2, multiplied out per point using the basis polynomials 2t^3-3t^2+1,
        /// -2t^3+3t^2, t^3-2t^2+t and t^3-t^2. t = 0 gives P1, t = 1 gives P2, and C = 0.5 gives a
        /// Catmull-Rom curve.
        /// </summary>
        public static PointF PointCurva(PointF P0, PointF P1, PointF P2, PointF P3, double t,double C)
        {
            PointF Punto = new PointF() { X = (float)(C * (-1 * Math.Pow(t, 3) + 2 * Math.Pow(t, 2) - 1 * Math.Pow(t, 1)) * P0.X + C * (-1 * Math.Pow(t, 3) + Math.Pow(t, 2)) * P1.X + (2 * Math.Pow(t, 3) - 3 * Math.Pow(t, 2) + 1) * P1.X + C * (Math.Pow(t, 3) - 2 * Math.Pow(t, 2) + t) * P2.X + (-2 * Math.Pow(t, 3) + 3 * Math.Pow(t, 2)) * P2.X + C * (Math.Pow(t, 3) - Math.Pow(t, 2)) * P3.X), Y = (float)(C * (-1 * Math.Pow(t, 3) + 2 * Math.Pow(t, 2) - 1 * Math.Pow(t, 1)) * P0.Y + C * (-1 * Math.Pow(t, 3) + Math.Pow(t, 2)) * P1.Y + (2 * Math.Pow(t, 3) - 3 * Math.Pow(t, 2) + 1) * P1.Y + C * (Math.Pow(t, 3) - 2 * Math.Pow(t, 2) + t) * P2.Y + (-2 * Math.Pow(t, 3) + 3 * Math.Pow(t, 2)) * P2.Y + C * (Math.Pow(t, 3) - Math.Pow(t, 2)) * P3.Y) };
            return Punto;
        }

        /// <summary>
        /// Fixed Catmull-Rom form of the same segment, equal to PointCurva with C = 0.5; i plays
        /// the role of t, so i = 0 gives P1 and i = 1 gives P2.
        /// </summary>
        public static PointF PointCurvaV_0(PointF P0, PointF P1, PointF P2, PointF P3, double i)
        {
            PointF newPoint = new PointF();
            double i2 = i * i;
            double i3 = i2 * i;
            newPoint.X = (float)(0.5 * ((2.0f * P1.X) +
                    (-P0.X + P2.X) * i +
                    (2.0f * P0.X - 5.0f * P1.X + 4 * P2.X - P3.X) * i2 +
                    (-P0.X + 3.0f * P1.X - 3.0f * P2.X + P3.X) * i3));

            newPoint.Y = (float)(0.5 * ((2.0f * P1.Y) +
                    (-P0.Y + P2.Y) * i +
                      (2.0f * P0.Y - 5.0f * P1.Y + 4 * P2.Y - P3.Y) * i2 +
                      (-P0.Y + 3.0f * P1.Y - 3.0f * P2.Y + P3.Y) * i3));
            return newPoint;
        }
    }

}
