using System;
using System.Collections.Generic;
using System.Linq;

namespace MathLib
{
    /// <summary>
    /// Funciones generales: fechas decimales (año + mes/100 + día/10000) y ajustes
    /// </summary>
    public static class Funciones
    {
        public static Tuple<double, double> GetCoefAlfaBeta(double[] x, double[] y)
        {
            return CalculaCorrelacionL.GetCoefAlfaBeta(x, y);
        }

        public static bool IsInt(List<double> v)
        {
            return v.All(x => x == Math.Floor(x));
        }

        public static double ToFechaPr(int year, int month, int day)
        {
            return Math.Round(year + month / 100d + day / 10000d, 4);
        }

        //Fecha decimal a dd/mm/aaaa (diaria), mm/aaaa (mensual) o aaaa (anual)
        public static string FechaSistemToStandard(double fecha)
        {
            int año = (int)Math.Floor(fecha);
            int resto = (int)Math.Round((fecha - año) * 10000);
            int mes = resto / 100;
            int dia = resto % 100;
            if (mes == 0) return año.ToString();
            if (dia == 0) return mes.ToString("00") + "/" + año;
            return dia.ToString("00") + "/" + mes.ToString("00") + "/" + año;
        }
    }

    /// <summary>
    /// Resultados de las pruebas de homogeneidad
    /// </summary>
    public static class Validaciones
    {
        public static string Fail = "No homogénea";
        public static string NoFail = "Homogénea";
        public static string Short = "Serie insuficiente";
    }

    /// <summary>
    /// Títulos de las columnas de las tablas de resultados
    /// </summary>
    public static class Titulos
    {
        public static string Date = "Fecha";
        public static string Dat = "Dato";
        public static string Response = "Resultado";
        public static string Lag = "Rezago";
        public static string rk = "rk";
        public static string lower = "Límite inferior";
        public static string upper = "Límite superior";
    }

    /// <summary>
    /// Acceso a cadenas ocultas del código: devuelve su argumento sin cambios.
    /// </summary>
    public static class FORMAT
    {
        public static string NORMALIZE(string s)
        {
            return s;
        }
    }
}
