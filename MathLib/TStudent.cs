/*
 * Splits one sample into halves and runs a pooled two-sample t comparison of their means. The
 * constructor does all the work, recording means, deviations, statistic, critical values and a
 * text verdict in public fields plus a one-row DataTable. The first argument is not read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;

namespace MathLib
{
    public class TStudent
    {
        public DataTable tabla;
        public string resultado;
        public double LimStudentDobleCola, LimStudentUnaCola;
        public double media1, media2, DesvE1, td, DesvE2;

        public double GradosLibertad;
        public int n1, n2;

        public TStudent(double[] a, double[] b)
        {
            // The table is created even for an empty sample, which leaves it with no columns and
            // resultado empty.
            tabla = new DataTable();

            if (b.Count() > 0)
            {
                // With 9 values the cut is 9 * 50 / 100 = 4, so n1 = 4 and n2 = 5, giving 7
                // degrees of freedom.
                var division = Cortar(b, 50);
                
                n1 = division.Item1.Count();
                n2 = division.Item2.Count();


                double[] x = division.Item1, w = division.Item2;
                
                GradosLibertad = n1 + n2 - 2.0;

                media1 = Estadistica.GetMedia(x);
                media2 = Estadistica.GetMedia(w);
                DesvE1 = Estadistica.GetDesvEst(x);
                DesvE2 = Estadistica.GetDesvEst(w);

                LimStudentDobleCola = FuncionesDeDistribucion.TStudentCritico(0.05 / 2, GradosLibertad);        // 5 Por ciento de nivel de confianza alpha
                LimStudentUnaCola = FuncionesDeDistribucion.TStudentCritico(0.05, GradosLibertad);     // 5 Por ciento de nivel de confianza alpha

                // Weights each variance by its count, divides the sum by n1 + n2 - 2, multiplies
                // by 1/n1 + 1/n2, and divides the mean difference by the square root.
                td = (media1 - media2) / (Math.Pow((n1 * Math.Pow(DesvE1, 2) + n2 * Math.Pow(DesvE2, 2)) / (n1 + n2 - 2d) * (1.0 / n1 + 1.0 / n2), 0.5));

                tabla.Columns.Add("Media 1", typeof(double));
                tabla.Columns.Add("Media 2", typeof(double));
                tabla.Columns.Add("Desviacion std 1", typeof(double));
                tabla.Columns.Add("Desviacion std 2", typeof(double));
                // Values are rounded to 3 decimals for display; the fields keep full precision.
                tabla.Rows.Add(Math.Round(this.media1, 3), Math.Round(media2, 3), Math.Round(DesvE1, 3), Math.Round(DesvE2, 3));

                // Only the two-tailed limit decides the verdict, compared by absolute value.
                if (Math.Abs(td) < Math.Abs(LimStudentDobleCola))
                    resultado = "Acepta la Hipótesis";
                else
                    resultado = "No Acepta la Hipótesis";
            }
            else
                resultado = "";
        }

        /// <summary>
        /// Corta la matriz a% a la izquierda, que queda el objeto b, y el resto se coloca sobre c
        /// </summary>
        private Tuple<double[], double[]> Cortar(double[] a, int porcentaje)
        {
            int conteo = a.Count();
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
