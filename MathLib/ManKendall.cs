/*
 * Computes a Mann–Kendall style trend statistic for d and compares its normalized value with a
 * bound derived from N alone. S sums the sign of every earlier-minus-later pair, and VarS is
 * N(N−1)(2N+5)/18. Both S and the polynomial Sc are moved one step toward zero and divided by
 * √VarS to give Zs and Zc. resultado is Fail when Zs lies above Zc or below −Zc, NoFail otherwise,
 * and Short for fewer than two values.
 */
using System;
using System.Linq;
using System.Data;

namespace MathLib
{
    public class ManKendall
    {
        public string resultado;
        public double S;
        public double VarS;
        public int N;
        public double Zs;
        public double Sc;
        public double Zc;
        public ManKendall(double[] z, double[] d)
        {
            S = 0;
            N = d.Count();
            // The 1.0 makes the product floating point, so the division by 18 is not integer
            // division; N = 3 gives 3·2·11/18 ≈ 3.67.
            VarS = N * (N - 1.0) * ((2 * N) + 5) / 18;
            double valor1;
            double valor2;
            int j = 1;
            int k = 2;
            double mov_k;

            if (N > 1)
            {
                // j and k are 1-based positions, hence the −1 when indexing. k restarts at j + 1
                // on each pass, so each pair is compared exactly once.
                while (j < d.Count())
                {

                    mov_k = 0;
                    valor1 = d[j - 1];

                    while (k <= N)
                    {

                        valor2 = d[k - 1];
                        // Earlier minus later: a larger earlier value adds 1, a smaller one
                        // subtracts 1 and ties add nothing, so a rising series gives a negative S.
                        // For 1, 2, 3, S = −3.
                        if ((valor1 - valor2) > 0)
                        {
                            mov_k = mov_k + 1;
                        }
                        else if ((valor1 - valor2) < 0)
                        {
                            mov_k = mov_k - 1;
                        }

                        k = k + 1;
                    }

                    S = S + mov_k;
                    j = j + 1;
                    k = j + 1;
                }

                if (S == 0)
                {
                    Zs = 0;
                }
                else
                {
                    if (S > 0)
                    {
                        Zs = (S - 1) / (Math.Pow(VarS, 0.5));
                    }
                    else
                    {
                        if (S < 0)
                        {
                            // For S = −3 and VarS ≈ 3.67, Zs = (−3 + 1)/1.915 ≈ −1.04.
                            Zs = (S + 1) / (Math.Pow(VarS, 0.5));
                        }
                    }
                }

                // Sc depends only on N, not on the data values.
                Sc = (0.00002 * Math.Pow(N, 5) - 0.0018 * Math.Pow(N, 4) + 0.0813 * Math.Pow(N, 3) - 1.562 * Math.Pow(N, 2) + 15.934 * N - 38.5);

                if (Sc == 0)
                {
                    Zc = 0;
                }
                else
                {
                    if (Sc > 0)
                    {
                        Zc = (Sc - 1) / (Math.Pow(VarS, 0.5));
                    }
                    else
                    {
                        if (Sc < 0)
                        {
                            Zc = (Sc + 1) / (Math.Pow(VarS, 0.5));
                        }
                    }

                }
                if (Zs > Zc)
                {
                    resultado = Validaciones.Fail;
                }
                else
                {
                    if (Zs < -Zc)
                    {
                        resultado = Validaciones.Fail;
                    }
                    else
                    {
                        resultado = Validaciones.NoFail;
                    }
                }

            }
            else
            {
                resultado = Validaciones.Short;
            }
            
        }

        /// <summary>
        /// Copies the dates and values into a two-column table after an initial empty row.
        /// </summary>
        private DataTable ManKendal_rang_DataTable(double[] fechas, double[] valores)
        {
            int N = valores.Count();

            DataTable ManKendall = new DataTable();

            ManKendall.Columns.Add(Titulos.Date, typeof(double));
            ManKendall.Columns.Add(Titulos.Dat, typeof(double));
            ManKendall.Rows.Add(new object[] { });
            int lastcell;
            for (int j = 0; j < N; j++)
            {
                lastcell = ManKendall.Columns.Count - 1;
                ManKendall.Rows.Add(new object[] { fechas[j], valores[j] });
            }

            return ManKendall;
        }
        /// <summary>
        /// Builds a table whose Date column takes the first field of each input row and leaves rk
        /// empty.
        /// </summary>
        private DataTable ManKendall_rang(DataTable ManKendall)
        {
            int N = ManKendall.Rows.Count;
            DataTable kendall = new DataTable();
            kendall.Columns.Add(Titulos.Date, typeof(double));
            kendall.Columns.Add(Titulos.rk, typeof(double));

            foreach (DataRow item in ManKendall.Rows)
            {
                double mk = Convert.ToDouble(item.ItemArray[0].ToString());

                int lastcell = kendall.Columns.Count - 1;
                kendall.Rows.Add(new object[] { mk });

            }
            return kendall;
        }

    }
}
