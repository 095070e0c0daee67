/*
 * Runs a runs test around the median of d, where u counts how often consecutive values switch
 * between above the median and not above it. The result is NoFail only when u lies strictly
 * between min and max, two bounds computed from N by power formulas. It is Fail otherwise, and
 * Short when d is empty.
 */
namespace MathLib
{
    using System;
    using System.Linq;

    using MathLib;

    /// <summary>
    /// The secuencias.
    /// </summary>
    public class Secuencias
    {
        /// <summary>
        /// The resultado.
        /// </summary>
        public string resultado;
        
        /// <summary>
        /// The u.
        /// </summary>
        public int u;
        
        /// <summary>
        /// The min.
        /// </summary>
        public int min;
        
        /// <summary>
        /// The max.
        /// </summary>
        public int max;

        /// <summary>
        /// The media.
        /// </summary>
        public double media;
        /// <summary>
        /// The mediana.
        /// </summary>
        public double mediana;
        /// <summary>
        /// Initializes a new instance of the <see cref="Secuencias"/> class.
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="d">The d.</param>
        public Secuencias(double[] x, double[] d)
        {
            int cont = 0;
            u = 0;
            media = Estadistica.GetMedia(d);
            mediana = Estadistica.GetMedian(d);
            int N = d.Count();
            // For N = 20: min = round(0.3039·20^1.0846 + 0.1) = round(7.93) = 8 and max =
            // round(0.8721·20^0.90066 + 0.1) = round(13.05) = 13, so u from 9 to 12 passes.
            min = Convert.ToInt32((Math.Round(0.3039 * Math.Pow(N, 1.0846) + 0.1, 0)));
            max = Convert.ToInt32((Math.Round(0.8721 * Math.Pow(N, 0.90066) + 0.1, 0)));

            bool sobreMediana = true;
            bool anteriorSobreMediana = true;

            if (N > 0)
            {
                // Values equal to the median are grouped with those below it, both here and in the
                // loop.
                if (d[0] - mediana > 0)
                {
                    anteriorSobreMediana = true;
                }
                else
                {
                    anteriorSobreMediana = false;
                }
                cont = cont + 1;

                while (cont < N)
                {
                    if (d[cont] - mediana > 0)
                    {
                        sobreMediana = true;
                    }
                    else
                    {
                        sobreMediana = false;
                    }

                    if (anteriorSobreMediana != sobreMediana)
                    {
                        u = u + 1;
                    }

                    anteriorSobreMediana = sobreMediana;
                    cont = cont + 1;
                }

                // Both bounds are exclusive, so u equal to min or to max fails.
                if (u > min)
                {
                    if (u < max)
                    {
                        resultado = Validaciones.NoFail;
                    }
                    else
                    {
                        resultado = Validaciones.Fail;
                    }
                }
                else
                {
                    resultado = Validaciones.Fail;
                }
            }
            else
            {
                resultado = Validaciones.Short;
            }
        }
    }
}
