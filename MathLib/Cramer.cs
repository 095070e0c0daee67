/*
 * Tests whether the later part of an ordered sample differs from the whole. The constructor cuts
 * the sample at 40% and 70%, compares the means of the trailing 60% and 30% with the overall mean
 * in units of the sample deviation, and checks both t-like values against a 5% two-tailed critical
 * value. Intermediates stay in public fields and the verdict in resultado; the first argument is
 * not read.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MathLib
{
    public class Cramer
    {
        public string resultado;

        /// <summary>
        /// Both limits use n1 + n2 - 2 degrees of freedom, and only the two-tailed one decides
        /// resultado.
        /// </summary>
        public double LimStudentDobleCola, LimStudentUnaCola;
        public double tw1;
        public double tw2;
        public double twj1;
        public double twj2;
        public double Qjm;             // Overall mean
        /// <summary>
        /// Mean of the last 60% of the sample; Qjm30 is the mean of the last 30%.
        /// </summary>
        public double Qjm60;
        public double Qjm30;
        public double DesvE2;
        public double nj;
        public double S;
        public double n1;
        public double n2;

        /// <summary>
        /// Cramer test.
        /// b  = the full sample of nj observations
        /// </summary>
        public Cramer(double[] a, double[] b)
        {
            if (b.Count() > 0)
            {
                double[] x = b;

                nj = x.Count();
                // Only the right-hand parts are kept: for nj = 10, cutting at 40% leaves 6
                // trailing values (n1) and cutting at 70% leaves 3 (n2), so the limits use 7
                // degrees of freedom.
                var division = Split(x, 40);
                var z = division.Item2;
                division = Split(x, 70);
                var z2 = division.Item2;
                n1 = z.Count();
                n2 = z2.Count();

                Qjm = Media(x);
                S = Desv_est(x);

                Qjm60 = Media(z);
                Qjm30 = Media(z2);

                twj1 = (Qjm60 - Qjm) / S;
                twj2 = (Qjm30 - Qjm) / S;
                // Scales each standardized gap by sqrt(n(nj - 2) / ((nj - n)(1 + twj²))), keeping
                // the sign of twj.
                tw1 = Math.Pow(n1 * (nj - 2) / ((nj - n1) * (1 + Math.Pow(twj1, 2))), 0.5) * twj1;
                tw2 = Math.Pow(n2 * (nj - 2) / ((nj - n2) * (1 + Math.Pow(twj2, 2))), 0.5) * twj2;

                LimStudentDobleCola = FuncionesDeDistribucion.TStudentCritico(0.05 / 2, n1 + n2 - 2);
                LimStudentUnaCola = FuncionesDeDistribucion.TStudentCritico(0.05, n1 + n2 - 2);
                // Passes only when both statistics lie strictly inside the two-tailed limit.
                if (Math.Abs(tw1) < LimStudentDobleCola && Math.Abs(tw2) < LimStudentDobleCola)
                    resultado = "Aprueba la Hipótesis (No es significativamente diferente el diseño de fabricación).";
                else
                    resultado = "NO aprueba la Hipótesis (Hay Evidencia Estadísticamente de que no hay mejora de fabricación.";
            }
            else
                resultado = "";

        }

        /// <summary>
        /// Media aritmética de la muestra.
        /// </summary>
        /// <param name="x">Muestra del sample original</param>
        private double Media(double[] x)
        {
            double suma = 0;
            // Each term is divided by the count before adding; an empty array returns 0.
            for (int i = 0; i < x.Count(); i++)
                suma += x[i] / x.Count();

            return suma;
        }


        /// <summary>
        /// Desviación estándar (sample, N-1).
        /// </summary>
        private double Desv_est(double[] x)
        {
            double xMedia = Media(x);
            double SumaCuadrada = 0;

            for (int i = 0; i < x.Count();i++)
                SumaCuadrada  += Math.Pow(x[i] - xMedia, 2);
            SumaCuadrada = Math.Pow(1.0 / (x.Count() - 1.0) * SumaCuadrada, 0.5);
            return SumaCuadrada;
        }


        private Tuple<double[], double[]> Split(double[] a, int porcentaje)        // Cut a at porcentaje% position
        {
            int conteo = a.Count();
            // Integer division truncates the cut: 7 values at 40% give 280 / 100 = 2, so the left
            // part holds 2 and the right part 5, in their original order.
            int mitad1 = (conteo * porcentaje / 100);
            List<double> b = new List<double>(), c = new List<double>();

            for (int i = 0; i < mitad1; i++)
            {
                b.Add(a[i]);
            }

            for (int i = mitad1; i < conteo; i++)
            {
                c.Add(a[i]);
            }
            return Tuple.Create(b.ToArray(), c.ToArray());
        }
    }
}
