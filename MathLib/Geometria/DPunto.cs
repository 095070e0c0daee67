namespace MathLib.Geometria
{
    /// <summary>
    /// Punto bidimencional
    /// </summary>
    public class DPunto
    {
        /// <summary>
        /// Coordenada en el eje X
        /// </summary>
        public double X;
        /// <summary>
        /// Coordenada en el eje Y
        /// </summary>
        public double Y;

        /// <summary>
        /// Crea una instancia de un punto en 2D
        /// </summary>
        /// <param name="X">Coordenada en X</param>
        /// <param name="Y">Coordenada en Y</param>
        public DPunto(double X, double Y)
        {
            this.X = X;
            this.Y = Y;
        }
        /// <summary>
        /// X and Y stay 0.
        /// </summary>
        public DPunto() { }
        /// <summary>
        /// Retorna verdadero si el punto es igual
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public bool IsEqual(DPunto a)
        {
            // This compares exact coordinates, whereas == on DPunto compares references. A null
            // argument throws.
            if (a.X == X)
                if (a.Y == Y)
                    return true;
            return false;
        }

        /// <summary>
        /// Crea una instancia de un punto en 2D
        /// </summary>
        /// <param name="p">Punto en 2D</param>
        public DPunto(System.Drawing.PointF p)
        {
            this.X = p.X;
            this.Y = p.Y;
        }
        /// <summary>
        /// Clona el punto
        /// </summary>
        /// <returns></returns>
        public DPunto Clone()
        {
            return new DPunto(X, Y);

        }
    }
}
