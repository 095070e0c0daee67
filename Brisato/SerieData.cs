using System.Linq;

namespace Brisato
{
    /// <summary>
    /// Muestra que se ajusta a una distribución: datos ordenados de mayor a menor (orden de los
    /// periodos de retorno (N+1)/m), decimales y la probabilidad P de la primera población para las
    /// distribuciones de dos poblaciones.
    /// </summary>
    public class SerieData
    {
        public double[] Datos;
        public int N;
        public double media;
        public int Decimales;
        public double P;

        public SerieData(double[] datos, int decimales, double p)
        {
            Datos = datos.OrderByDescending(x => x).ToArray();
            N = Datos.Length;
            media = N > 0 ? Datos.Average() : 0;
            Decimales = decimales;
            P = p;
        }
    }
}
