/*
 * Runs the consistency tests on a date/value series and provides helpers for moving averages and
 * an Anderson lag table. The instance constructor starts one thread per test (ManKendall, Helmert,
 * Secuencias, Anderson, TStudent, Cramer). Each thread builds its test object from the shared
 * Fechas and Datos arrays and stores it in its own field, and all threads are joined before the
 * constructor returns. The static methods need no instance: PromMoviles returns windowed averages
 * as arrays, PromedMoviles returns them in a DataTable beside the raw data, and AndersonTable
 * lists each lag's autocorrelation with its limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Data;

namespace MathLib
{
    public class Consistencia
    {
        public enum Tipo
        {
            Anual,
            Mensual
        }
        public enum Test
        {
            Helmert,
            Secuencias,
            Mankendal,
            Anderson,
            Student,
            Cramer,
            PromMoviles,
        }
        public Helmert HelmartAn;
        public Secuencias SecuenciasA;
        public ManKendall TKendall;
        public Anderson TAnderson;
        public TStudent Tstudent;
        public Cramer TCramer;
        public double media;
        public double mediana;
        public double DesvEst;
        public double Sesgo;
        public double[] Fechas;
        public double[] Datos;

        /// <summary>
        /// Averages windows of x values whose dates step by exactly 1 and returns the date of each
        /// full window's last element with its average. Datos must have at least one element, and
        /// Fechas at least as many as Datos. Example: dates 2000–2004 with x = 3 give averages
        /// dated 2002, 2003 and 2004. The first point on its own never produces an output, even
        /// when x = 1.
        /// </summary>
        public static Tuple<double[], double[]> PromMoviles(double[] Fechas, double[] Datos, int x)
        {
            List<double> temp = new List<double>();
            List<double> promvalores = new List<double>();
            List<double> Valores = new List<double>();

            int cont = 1;

            Valores.Add(Datos[0]);

            while (cont < Datos.Count())
            {

                // Removing the oldest value before the append keeps the window at x values once
                // the new value is added.
                if (Valores.Count == x)
                {
                    Valores.RemoveAt(0);
                }

                // A date step other than 1 restarts the window from the current value. With dates
                // 2000, 2001, 2003 and x = 2, only the 2001 average is produced until a 2004 value
                // arrives.
                if ((Fechas[cont] - Fechas[cont - 1]) == 1)
                {
                    Valores.Add(Datos[cont]);
                }
                else
                {
                    Valores.Clear();
                    Valores.Add(Datos[cont]);
                }

                if (Valores.Count == x)
                {
                    temp.Add(Fechas[cont]);
                    promvalores.Add(Valores.Average());
                }
                cont++;
            }
            return new Tuple<double[], double[]>(temp.ToArray(), promvalores.ToArray());

        }

        /// <summary>
        /// Uses the same window logic as PromMoviles, but every input point gets a row holding its
        /// date and value. The Response column gets the window average only when the window is
        /// full; otherwise it stays DBNull.
        /// </summary>
        public static DataTable PromedMoviles(double[] Fechas, double[] Datos, int x)
        {
            DataTable PromedMovil = new DataTable();
            PromedMovil.Columns.Add(Titulos.Date, typeof(string));
            PromedMovil.Columns.Add(Titulos.Dat, typeof(double));
            PromedMovil.Columns.Add(Titulos.Response, typeof(double));

            List<double> temp = new List<double>();
            List<double> promvalores = new List<double>();
            List<double> Valores = new List<double>();
            int cont = 1;

            Valores.Add(Datos[0]);
            // The first point is written without an average because no window is ever reported for
            // it.
            PromedMovil.Rows.Add(new object[] { Fechas[0], Datos[0] });

            while (cont < Datos.Count())
            {
                if (Valores.Count == x)
                {
                    Valores.RemoveAt(0);
                }

                if ((Fechas[cont] - Fechas[cont - 1]) == 1)
                {
                    Valores.Add(Datos[cont]);
                }
                else
                {
                    Valores.Clear();
                    Valores.Add(Datos[cont]);
                }

                if (Valores.Count == x)
                {
                    temp.Add(Fechas[cont]);
                    promvalores.Add(Valores.Average());
                    PromedMovil.Rows.Add(new object[] { Fechas[cont], Datos[cont], Valores.Average() });
                }
                else
                {
                    PromedMovil.Rows.Add(new object[] { Fechas[cont], Datos[cont] });
                }

                cont++;

            }
            return PromedMovil;
        }

        /// <summary>
        /// Builds one row per tested lag, with rk, Lower and Upper rounded to three decimals, using
        /// the same lag range and limits as the Anderson class. When N ≤ 3 the table has its
        /// columns but no rows.
        /// </summary>
        public static DataTable AndersonTable(double[] Fechas, double[] Datos)
        {
            //Tabla auxiliar para el test de Anderson
            DataTable Anderson = new DataTable();

            Anderson.Columns.Add(Titulos.Lag, typeof(int));
            Anderson.Columns.Add(Titulos.rk, typeof(double));
            Anderson.Columns.Add(Titulos.lower, typeof(double));
            Anderson.Columns.Add(Titulos.upper, typeof(double));

            int N = Datos.Count();
            int k = 1;
            double rk = 0;
            string resultado;
            int NumErrores = 0;
            double Upper = 0;
            double Lower = 0;

            //Insertando filas en tabla auxiliar del test de Andeson.
            if (N > 3)
            {
                while (k < N / 3)
                {
                    rk = CalculaCorrelacionL.GetAutocorrelacionUna(Datos, k);
                    Upper = (-1 + 1.96 * Math.Pow(N - k - 1, 1 / 2.0)) / (N - k);
                    Lower = (-1 - 1.96 * Math.Pow(N - k - 1, 1 / 2.0)) / (N - k);

                    Anderson.Rows.Add(k, Math.Round(rk, 3), Math.Round(Lower, 3), Math.Round(Upper, 3));

                    if (rk > 0)
                    {
                        if (rk > Upper)
                        {
                            NumErrores += 1; ;
                        }

                    }
                    else if (Math.Abs(rk) > Math.Abs(Lower))
                    {
                        NumErrores += 1; ;
                    }

                    k = k + 1;
                }

                //Validando si el resultado es aceptable.
                if (NumErrores > Math.Round(((N / 3) * 0.1)))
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

            return Anderson;
        }

        /// <summary>
        /// Fechas and Datos are assigned before any thread starts so that every test reads them.
        /// Each thread writes a different field, and the Joins ensure all six test fields are set
        /// when the constructor returns.
        /// </summary>
        public Consistencia(double[] fechas, double[] datos)
        {
            Fechas = fechas;
            Datos = datos;

            Thread hilo_t = new Thread(CalculaManKendall);
            hilo_t.Start();
            Thread hilo_H = new Thread(CalculaHelmert);
            hilo_H.Start();
            Thread hilo_S = new Thread(CalculaSecuencias);
            hilo_S.Start();
            Thread hilo_A = new Thread(CalculaAnderson);
            hilo_A.Start();
            Thread hilo_st = new Thread(CalculaStudent);
            hilo_st.Start();
            Thread hilo_cr = new Thread(CalculaCramer);
            hilo_cr.Start();

            hilo_t.Join();
            hilo_H.Join();
            hilo_S.Join();
            hilo_A.Join();
            hilo_st.Join();
            hilo_cr.Join();

        }

        /// <summary>
        /// Leaves every test field null and Fechas and Datos unset, and computes nothing.
        /// </summary>
        public Consistencia()
        {
        }

        /// <summary>
        /// Thread entry points: each builds one test from the shared arrays and stores it in its
        /// own field.
        /// </summary>
        private void CalculaManKendall()
        {
            TKendall = new ManKendall(Fechas, Datos);
        }
        private void CalculaHelmert()
        {
            HelmartAn = new Helmert(Fechas, Datos);
        }
        private void CalculaSecuencias()
        {
            SecuenciasA = new Secuencias(Fechas, Datos);
        }
        private void CalculaAnderson()
        {
            TAnderson = new Anderson(Fechas, Datos);
        }
        private void CalculaStudent()
        {
            Tstudent = new TStudent(Fechas, Datos);
        }
        private void CalculaCramer()
        {
            TCramer = new Cramer(Fechas, Datos);
        }
    }
}
