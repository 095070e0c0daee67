using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Win32;
using MathLib;

namespace ShapeRW
{
    /// <summary>
    /// Representación de un punto de la geometría
    /// </summary>
    public class Point_
    {
        /// <summary>
        /// Componente X del punto
        /// </summary>
        public double X;
        /// <summary>
        /// Componente Y del punto
        /// </summary>
        public double Y;

        /// <summary>
        /// Constructor del objeto indicando los valores de las componentes X e Y
        /// </summary>
        /// <param name="X">componente X del punto</param>
        /// <param name="Y">componente Y del punto</param>
        public Point_(double X, double Y)
        {
            this.X = X;
            this.Y = Y;
        }

        #region métodos
        /// <summary>
        /// Método que calcula la distancia del punto al indicado por las coordenadas
        /// </summary>
        /// <param name="X">Coordenada X del punto a calcular la distancia</param>
        /// <param name="Y">Coordenada Y del punto a calcular la distancia</param>
        public double DistanciaA(double X, double Y)
        {
            // Euclidean distance. From (0,0) to (3,4) it is 5.
            return Math.Pow((Math.Pow((this.X - X), 2) + Math.Pow((this.Y - Y), 2)), 0.5);
        }

        /// <summary>
        /// Método que convierte el Punto a un tipo PointF
        /// </summary>
        /// <returns></returns>
        public PointF ToPointF()
        {
            // Casting to float keeps about 7 significant digits. A coordinate near 4,500,000
            // rounds to the nearest 0.5.
            return new PointF((float)this.X, (float)this.Y);
        }
        /// <summary>
        /// Método que convierte el punto a coordenadas UTM
        /// </summary>
        /// <param name="bandWidth">Ancho de banda del punto</param>
        public PointF ToUTM(int bandWidth)
        {
            // The projection input goes through ToPointF, so the float rounding is applied before
            // the conversion.
            PointF pt = this.ToPointF();
            pt = proyeccion.ToUTM(SistemaReferencia.Geograficas, pt, bandWidth);
            return pt;
        }
        #endregion metodoss
    }
}
