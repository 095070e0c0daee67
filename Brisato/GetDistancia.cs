using System;

namespace Brisato
{
    /// <summary>
    /// Distancias entre ubicaciones (en las unidades de sus coordenadas)
    /// </summary>
    public static class GetDistancia
    {
        /// <summary>
        /// Distancia en el plano X, Y
        /// </summary>
        public static double DosDim(Ubicacion a, Ubicacion b)
        {
            return Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2));
        }

        /// <summary>
        /// Distancia euclidiana en X, Y y Z (altitud)
        /// </summary>
        public static double Euclidiana(Ubicacion a, Ubicacion b)
        {
            return Math.Sqrt(Math.Pow(a.X - b.X, 2) + Math.Pow(a.Y - b.Y, 2) + Math.Pow(a.Z - b.Z, 2));
        }
    }
}
