/*
 * Static statistics helpers: sample moments and median, sums of products, a DataTable column read
 * into an array, element-wise transforms and index lookups. Mean, standard deviation, normal
 * distribution values and the gamma function are forwarded to ConsistenciaGetTable and
 * FuncionesDeDistribucion. Skewness and kurtosis are built here on top of the forwarded mean and
 * deviation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace MathLib
{
    /// <summary>
    /// Funciones estadísticas básicas sobre arreglos de datos
    /// </summary>
    public static class Estadistica
    {
        #region Momentos

        public static double GetMedia(double[] x)
        {
            return ConsistenciaGetTable.GetMedia(x);
        }

        //Desviación estándar muestral (n - 1)
        public static double GetDesvEst(double[] x)
        {
            return ConsistenciaGetTable.GetDesvEst(x);
        }

        public static double DesviacionEstandarNoSesgada(double[] x)
        {
            return GetDesvEst(x);
        }

        //Coeficiente de asimetría muestral: n / ((n-1)(n-2)) * suma(((x - media) / s)^3)
        public static double GetSesgo(double[] x)
        {
            // Needs at least three values, since with n = 2 the denominator is zero. For n = 5 the
            // factor is 5 / (4 * 3) ≈ 0.4167.
            double n = x.Length;
            return n / ((n - 1) * (n - 2)) * SumaEstandarizada(x, 3);
        }

        public static double AsimetriaAx(double[] x)
        {
            return GetSesgo(x);
        }

        //Coeficiente de curtosis (exceso) muestral
        public static double KurtosisAx(double[] x)
        {
            double n = x.Length;
            // Needs at least four values. For n = 4 the first factor is 20 / 6 ≈ 3.33 and the
            // subtracted term is 3 * 9 / 2 = 13.5.
            return n * (n + 1) / ((n - 1) * (n - 2) * (n - 3)) * SumaEstandarizada(x, 4) - 3 * Math.Pow(n - 1, 2) / ((n - 2) * (n - 3));
        }

        //Suma de ((x - media) / s)^potencia
        private static double SumaEstandarizada(double[] x, int potencia)
        {
            double media = GetMedia(x);
            double s = GetDesvEst(x);
            // Mean and deviation are computed once per call, not once per element.
            return x.Sum(v => Math.Pow((v - media) / s, potencia));
        }

        public static double GetMedian(double[] x)
        {
            double[] orden = x.OrderBy(v => v).ToArray();
            int m = orden.Length / 2;
            // Sorts a copy, so x is left unchanged. For {3, 1, 2, 4}: sorted {1, 2, 3, 4}, m = 2,
            // median (2 + 3) / 2 = 2.5. An empty array throws on orden[m - 1].
            return orden.Length % 2 == 1 ? orden[m] : (orden[m - 1] + orden[m]) / 2;
        }

        public static double GetSumMult(double[] x, double[] y)
        {
            double suma = 0;
            // Loops over x's length, so y must be at least as long as x.
            for (int i = 0; i < x.Length; i++) suma += x[i] * y[i];
            return suma;
        }

        public static double GetSumCuad(double[] x)
        {
            return GetSumMult(x, x);
        }

        #endregion Momentos

        #region Tablas y arreglos

        //Valores de la columna col entre los renglones desde (incluido) y hasta (excluido)
        public static double[] ColumToDouble(DataTable t, int col, int desde, int hasta)
        {
            List<double> ret = new List<double>();
            // DBNull cells are skipped. The result can therefore be shorter than hasta - desde,
            // and its positions stop matching row numbers.
            for (int i = desde; i < hasta; i++) if (t.Rows[i][col] != DBNull.Value) ret.Add(Convert.ToDouble(t.Rows[i][col]));
            return ret.ToArray();
        }

        public static double[] ColumToDouble(DataTable t)
        {
            // Reads the whole first column.
            return ColumToDouble(t, 0, 0, t.Rows.Count);
        }

        public static List<double> DoubleDistNormal(double[] v, double media, double desv)
        {
            return FuncionesDeDistribucion.DoubleDistNormal(v, media, desv);
        }

        public static List<double> GetOneMinus(double[] v)
        {
            return v.Select(x => 1 - x).ToList();
        }

        public static List<double> GetLogNat(double[] v)
        {
            // As with Math.Log, zero gives negative infinity and negative values give NaN.
            return v.Select(x => Math.Log(x)).ToList();
        }

        public static int GetIndex(double[] a, double v)
        {
            // Matches by exact equality and returns -1 when no element equals v.
            return Array.IndexOf(a, v);
        }

        public static int GetIndex(int[] a, int v)
        {
            return Array.IndexOf(a, v);
        }

        //Primer índice cuyo valor es mayor o igual que v (arreglo ordenado de menor a mayor)
        public static int GetIndexMax(double[] a, double v)
        {
            for (int i = 0; i < a.Length; i++) if (a[i] >= v) return i;
            // Returns a.Length when every value is below v. For {1, 3, 5} and v = 4 the result is
            // 2.
            return a.Length;
        }

        public static bool Exist(int[] a, int v)
        {
            return a.Contains(v);
        }

        #endregion Tablas y arreglos

        public static double gamma(double x)
        {
            return FuncionesDeDistribucion.FGamma(x);
        }

        public static bool IsDecimal(double x)
        {
            // True when x has a fractional part: 2.5 gives true, -3.0 gives false.
            return x != Math.Floor(x);
        }
    }
}
