/*
 * Runs a sign-change test against the mean of d. Each value is classed as above the mean or not,
 * and each consecutive pair counts as a sequence (s, same class) or a change (c, class switched).
 * The series fails when |s − c| exceeds √(N − 1) and passes otherwise; an empty series is reported
 * as Short.
 */
using System;
using System.Linq;

namespace MathLib
{
    /// <summary>
    /// The Helmert class.
    /// </summary>
    public class Helmert
    {
        /// <summary>
        /// The resultado.
        /// </summary>
        public string resultado;

        /// <summary>
        /// The c.
        /// </summary>
        public int c;
        /// <summary>
        /// The s.
        /// </summary>
        public int s;

        /// <summary>
        /// The media.
        /// </summary>
        public double media;
        /// <summary>
        /// The mediana.
        /// </summary>
        public double mediana;

        /// <summary>
        /// Initializes a new instance of the <see cref="Helmert"/> class.
        /// </summary>
        /// <param name="z">The z.</param>
        /// <param name="d">The d.</param>
        public Helmert(double[] z, double[] d)
        {
            media = Estadistica.GetMedia(d);
            mediana = Estadistica.GetMedian(d);
            int cont = 0;
            s = 0;
            c = 0;
            int N = d.Count();
            bool sobreMedia = true;
            bool anteriorSobreMedia = true;

            if (N > 0)
            {
                // A value equal to the mean counts as not above it, both here and in the loop.
                if (d[0] - media > 0)
                {
                    anteriorSobreMedia = true;
                }
                else { anteriorSobreMedia = false; }
                cont = cont + 1;

                while (cont < N)
                {
                    if (d[cont] - media > 0)
                    {
                        sobreMedia = true;
                    }
                    else { sobreMedia = false; }

                    if (anteriorSobreMedia == sobreMedia)
                    {
                        s = s + 1;
                    }
                    else
                    {
                        c = c + 1;
                    }
                    anteriorSobreMedia = sobreMedia;
                    cont = cont + 1;
                }

                // Example: 1, 3, 1, 3 has mean 2, which gives s = 0 and c = 3; since |0 − 3| = 3 >
                // √3 ≈ 1.73, the result is Fail. A single value gives s = c = 0 and passes.
                if (Math.Abs(s - c) > Math.Pow((N - 1), 0.5))
                {
                    resultado = Validaciones.Fail;
                }
                else
                {
                    resultado = Validaciones.NoFail;
                }
            }
            else
            {
                resultado = Validaciones.Short;
            }
        }
    }
}
