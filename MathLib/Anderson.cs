/*
 * Runs a lag-by-lag autocorrelation check on the series d and stores the verdict in resultado and
 * the number of out-of-bound lags in errores. For each lag k from 1 up to, but not including, N/3,
 * rk comes from CalculaCorrelacionL.GetAutocorrelacionUna and is tested against limits that depend
 * on N − k.
 */
using System;
using System.Linq;

namespace MathLib
{
    public class Anderson
    {
        public string resultado;
        public int errores;

        public Anderson(double[] z, double[] d)
        {
            int N = d.Count();
            int k = 1; //skipped lag
            double rk = 0;
            double Upper = 0;
            double Lower = 0;
            errores = 0;
            if (N > 3)
            {
                // N/3 is integer division, so with N = 10 only lags 1 and 2 are tested.
                while (k < N / 3)
                {
                    rk = CalculaCorrelacionL.GetAutocorrelacionUna(d, k);
                    // For N = 10 and k = 1: Upper = (−1 + 1.96·√8)/9 ≈ 0.505 and Lower ≈ −0.727.
                    Upper = (-1 + 1.96 * Math.Pow(N - k - 1, 1 / 2.0)) / (N - k);
                    Lower = (-1 - 1.96 * Math.Pow(N - k - 1, 1 / 2.0)) / (N - k);

                    if (rk > 0)
                    {
                        if (rk > Upper)
                        {
                            errores += 1; ;
                        }

                    }
                    else if (Math.Abs(rk) > Math.Abs(Lower))
                    {
                        errores += 1; ;
                    }

                    k = k + 1;
                }

                //Validando si el resultado es aceptable.
                if (errores > ((N / 3) * 0.1))
                {
                    // With N = 10 the limit is 3·0.1 = 0.3, so a single failing lag already gives
                    // Fail.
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
