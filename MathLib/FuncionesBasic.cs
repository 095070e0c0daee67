/*
 * Static helpers for plane geometry on PointF values: min/max, Euclidean distance, an even-odd
 * point-in-polygon test, a circumcircle membership test and a radians-to-degrees conversion.
 * IsInside uses GetMin and GetMax to bound each edge, and IsInCircle finds the circumcenter by
 * crossing the perpendicular bisectors of p0-p1 and p1-p2. The methods share no state.
 */
using System.Collections.Generic;

using System.Drawing;
using System;
using MathLib;


namespace MathLib
{
    namespace Geometria
    {
        /// <summary>
        /// provee los atributos básicos de la geométria plana manejada por figuras simples y de formulación cubo
        /// </summary>
        public static class FuncionesBasic
        {
            public static float GetMin(float a, float b)
            {
                return (a < b) ? a : b;
            }

            public static float GetMax(float a, float b)
            {
                return (a < b) ? b : a;
            }

            public static double GetDist(PointF P1, PointF P2)
            {
                // Square root taken as power 0.5; for (0,0) and (3,4) this gives sqrt(9+16) = 5.
                return Math.Pow(Math.Pow(P1.X - P2.X, 2) + Math.Pow(P1.Y - P2.Y, 2), 0.5);
            }

            /// <summary>
            /// Casts a horizontal ray to the right of Punto and counts edge crossings; the list
            /// needs at least one point, since Poligon[0] is read first.
            /// </summary>
            public static bool IsInside(List<PointF> Poligon, PointF Punto)
            {
                int i;
                double xinters;
                PointF p1, p2;
                int cruces = 0; //cantidad de cruces
                int N = Poligon.Count;
                p1 = Poligon[0];

                // i runs up to N so that i % N wraps to 0, closing the last edge back to the first
                // vertex.
                for (i = 1; i <= N; i++)
                {
                    p2 = Poligon[i % N];

                    // The half-open Y range counts a vertex shared by two edges only once, and
                    // skipping horizontal edges keeps the division below from dividing by zero.
                    if (Punto.Y > GetMin(p1.Y, p2.Y) && Punto.Y <= GetMax(p1.Y, p2.Y) &&
                        Punto.X <= GetMax(p1.X, p2.X) && p1.Y != p2.Y)
                    {
                        // X where the edge meets the line y = Punto.Y; for p1 (0,0), p2 (2,2) and
                        // Punto.Y 1, xinters = 1.
                        xinters = (Punto.Y - p1.Y) * (p2.X - p1.X) / (p2.Y - p1.Y) + p1.X;

                        // A vertical edge counts directly, because Punto.X <= its X was already
                        // checked.
                        if (p1.X == p2.X || Punto.X <= xinters)
                            cruces++;
                    }
                    p1 = p2;
                }

                // An odd number of crossings means the point is inside.
                if (cruces % 2 == 0)
                    return false;
                else
                    return true;
            }

            public static bool IsInCircle(PointF evaluar, PointF p0, PointF p1, PointF p2)
            {
                double a1, a2;
                double mx0, mx1;
                double my0, my1;
                double cx, cy;
                double dx, dy;
                double dist01, dist02;

                // los tres puntos sobre una misma horizontal no definen un circulo
                if (Math.Abs(p0.Y - p1.Y) < double.Epsilon && Math.Abs(p1.Y - p2.Y) < double.Epsilon)
                    return false;

                // When p0-p1 is horizontal, its bisector is the vertical line at their mid X, so
                // cx is that X and cy comes from the bisector of p1-p2.
                if (Math.Abs(p1.Y - p0.Y) < double.Epsilon)
                {
                    a2 = -(p2.X - p1.X) / (p2.Y - p1.Y);
                    mx1 = (p1.X + p2.X) * 0.5;
                    my1 = (p1.Y + p2.Y) * 0.5;
                    cx = (p1.X + p0.X) * 0.5;
                    cy = a2 * (cx - mx1) + my1;
                }
                else if (Math.Abs(p2.Y - p1.Y) < double.Epsilon)
                {
                    a1 = -(p1.X - p0.X) / (p1.Y - p0.Y);
                    mx0 = (p0.X + p1.X) * 0.5;
                    my0 = (p0.Y + p1.Y) * 0.5;
                    cx = (p2.X + p1.X) * 0.5;
                    cy = a1 * (cx - mx0) + my0;
                }
                else
                {
                    a1 = -(p1.X - p0.X) / (p1.Y - p0.Y);
                    a2 = -(p2.X - p1.X) / (p2.Y - p1.Y);
                    mx0 = (p0.X + p1.X) * 0.5;
                    mx1 = (p1.X + p2.X) * 0.5;
                    my0 = (p0.Y + p1.Y) * 0.5;
                    my1 = (p1.Y + p2.Y) * 0.5;
                    // Solves a1(x-mx0)+my0 = a2(x-mx1)+my1 for the X where both bisectors meet.
                    cx = (a1 * mx0 - a2 * mx1 + my1 - my0) / (a1 - a2);
                    cy = a1 * (cx - mx0) + my0;
                }

                dx = p1.X - cx;
                dy = p1.Y - cy;
                dist01 = dx * dx + dy * dy;

                dx = evaluar.X - cx;
                dy = evaluar.Y - cy;
                dist02 = dx * dx + dy * dy;

                // Squared radii are compared, so a point exactly on the circle counts as inside.
                return dist02 <= dist01;
            }

            public static float RadianToDegreeConvert(float x)
            {
                // The factor is 180/pi.
                return 57.29578f * x; //180f/3.141592f
            }
        }
    }
}
