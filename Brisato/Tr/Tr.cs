using System.Collections.Generic;

namespace Brisato.Tr
{
    /// <summary>
    /// Textos que AplicaDistribucionF pide por número: títulos de las columnas del Resumen y un
    /// nombre de distribución.
    /// </summary>
    public static class Tr
    {
        static readonly Dictionary<int, string> Textos = new Dictionary<int, string>
        {
            { 3, "Lugar E.E." },
            { 4, "Lugar K-S" },
            { 7, "Lugar Ji²" },
            { 8, "Lugar N-S" },
            { 9, "Lugar A-D" },
            { 12, "Distribución" },
            { 22, "Error estándar" },
            { 23, "Anderson-Darling" },
            { 24, "Kolmogorov-Smirnov" },
            { 51, "Ji cuadrada" },
            { 56, "Nash-Sutcliffe" },
            { 90, "Gumbel Doble ML" },
        };

        public static string Get(int id)
        {
            string s;
            return Textos.TryGetValue(id, out s) ? s : id.ToString();
        }
    }
}
