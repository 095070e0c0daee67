using System;
using System.Collections.Generic;
using System.Linq;

namespace MathLib.Geometria
{
    /// <summary>
    /// Representa una linea en un plano cartesiano 
    /// </summary>
    public class DLinea
    {


        /// <summary>
        /// Punto de inicio de la linea
        /// </summary>
        public DPunto a;

        /// <summary>
        /// Punto de fin de la linea
        /// </summary>
        public DPunto b;

        public double m;
        /// <summary>
        /// Coeficiente de la ecuacion de la recta y = mx+beta
        /// </summary>
        public double A;
        /// <summary>
        /// Coeficiente de la ecuacion de la recta y = mx+beta
        /// </summary>
        public double B;

        /// <summary>
        /// The bounding box is set once in the constructor. Later changes to a, b or their
        /// coordinates do not update it.
        /// </summary>
        double xMin, xMax, yMin, yMax;
        /// <summary>
        /// Constructor de la clase que crea una linea a partirt de dos puntos dados
        /// </summary>
        /// <param name="a">Punto de inicio de la linea</param>
        /// <param name="b">Punto final de la linea</param>
        public DLinea(DPunto a, DPunto b)
        {
            this.a = a;
            this.b = b;
            List<double> x = new List<double>();
            x.Add(this.a.X);
            x.Add(this.b.X);
            List<double> y = new List<double>();
            y.Add(this.a.Y);
            y.Add(this.b.Y);
            var coef = Funciones.GetCoefAlfaBeta(x.ToArray(), y.ToArray());
            A = coef.Item1;
            B = coef.Item2;
            m = this.B;

            xMin = x.Min();
            xMax = x.Max();
            yMax = y.Max();
            yMin = y.Min();
        }

        /// <summary>
        /// Retorna verdadero sin pertecene al segmento
        /// </summary>
        /// <param name="a">Punto de analisis</param>
        /// <returns></returns>
        public bool IsInLine(DPunto a)
        {
            // The box test is inclusive, so endpoints pass. The line test after it is an exact
            // double comparison with no tolerance.
            if (a.X >= xMin && a.X <= xMax && a.Y >= yMin && a.Y <= yMax)
                if (B * a.X + A == a.Y)
                    return true;
            return false;
        }

        /// <summary>
        /// Retorna verdadero si el punto se encuentra dentro del rectángulo o circulo de proceso
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool ISInBox(System.Drawing.PointF p)
        {
            var X = p.X;
            var Y = p.Y;
            // The comparisons are strict, so endpoints never pass. A horizontal or vertical
            // segment has an empty interior box, so no point passes for it.
            if (X > xMin && X < xMax && Y < yMax && Y > yMin)
                return true;
            return false;
        }

        /// <summary>
        /// Funcion que calcula la interseccion de dos lineas, retornando un punto  
        /// </summary>
        /// <param name="l2"></param>
        /// <returns></returns>
        public System.Drawing.PointF PInterseccion(DLinea l2)
        {
            // Parallelism is checked before setm runs, so it compares the m values held on entry.
            // Parallel lines return (0,0), which looks the same as a crossing at the origin.
            if (IsParalela(l2))
                return new System.Drawing.PointF(0, 0);
            else
            {
                // m is overwritten on both lines, so this call also changes l2.
                setm();
                l2.setm();
                double X = (l2.A - this.A) / (B - l2.B);
                double Y = this.m * X + this.A;
                return new System.Drawing.PointF((float)X, (float)Y);
            }
        }

        public void setm()
        {
            // Example: (0,0) and (2,4) give a slope of 2. A vertical segment divides by zero and
            // yields an infinity, and two equal endpoints yield NaN.
            this.m = (a.Y - b.Y) / (a.X - b.X);
        }
        /// <summary>
        /// Determina si la linea es paralela con otra linea, si m1 = m2
        /// </summary>
        /// <param name="l2"></param>
        /// <returns></returns>
        public bool IsParalela(DLinea l2)
        {

            // NaN never compares equal, so a line with a NaN slope is never parallel.
            if (m == l2.m)
            {
                return true;
            }
            else
            {
                return false;
            }
        }

    }
}
