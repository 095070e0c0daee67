using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;

namespace basesclimatologicas
{
    /// <summary>
    /// Consulta de las bases climatológicas locales (tablas de texto en una carpeta de datos).
    /// Por base (Primaria, Secundaria) una carpeta con "catalogo.txt" (código, nombre, longitud oeste positiva,
    /// latitud, altitud y un 0/1 por parámetro) y por estación y parámetro "código_parámetro.txt" con renglones
    /// año, mes y los valores de los días 1..31 (vacío: sin dato). Columnas separadas por tabulador, punto decimal.
    /// </summary>
    public static partial class buscar
    {
        /// <summary>
        /// Carpeta de las tablas: el ajuste "CarpetaDatos" del programa, o la carpeta "datos" junto al ejecutable.
        /// </summary>
        public static string Carpeta = Ajuste("CarpetaDatos", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "datos"));

        //Valor del ajuste del programa, o el valor por omisión si está vacío o no existe
        private static string Ajuste(string clave, string porOmision)
        {
            string valor = ConfigurationManager.AppSettings[clave];
            return string.IsNullOrEmpty(valor) ? porOmision : valor;
        }

        /// <summary>
        /// Catálogo sin estaciones: sólo sus columnas.
        /// </summary>
        public static DataTable CatalogoBlanco()
        {
            DataTable dt = new DataTable("Catalogo");
            dt.Columns.Add("Codigo", typeof(string));
            dt.Columns.Add("Nombre", typeof(string));
            dt.Columns.Add("Longitud", typeof(double));
            dt.Columns.Add("Latitud", typeof(double));
            dt.Columns.Add("Altitud", typeof(double));
            // Un indicador por parámetro (en el orden de parametrosclimatologicos), cabe en un campo dBASE del tema
            foreach (string p in new[] { "PRESGPT", "EVAP", "TEMM", "TEMXABS", "TEMNABS", "GRANIZO", "NEBLINA", "CTIPO", "TOETIPO" })
                dt.Columns.Add(p, typeof(int));
            return dt;
        }

        /// <summary>
        /// Estaciones de la base dentro del rectángulo geográfico (longitud oeste negativa en los puntos)
        /// que tienen alguno de los parámetros marcados con 1.
        /// </summary>
        public static DataTable Catalogo(string baseDatos, int[] parametros, PointF geoUpper, PointF geoLower, FuenteDatos fuente)
        {
            if (fuente != FuenteDatos.Local)
                throw new NotSupportedException("No hay servidor de la base en línea; use las tablas locales.");
            DataTable dt = CatalogoBlanco();
            double lonMin = Math.Min(-geoUpper.X, -geoLower.X), lonMax = Math.Max(-geoUpper.X, -geoLower.X);
            double latMin = Math.Min(geoUpper.Y, geoLower.Y), latMax = Math.Max(geoUpper.Y, geoLower.Y);
            foreach (string[] campos in LeeTabla(Path.Combine(Carpeta, baseDatos, "catalogo.txt")))
            {
                double lon = Numero(campos[2]), lat = Numero(campos[3]);
                if (lon < lonMin || lon > lonMax || lat < latMin || lat > latMax)
                    continue;
                int[] tiene = campos.Skip(5).Select(c => (int)Numero(c)).ToArray();
                if (!Enumerable.Range(0, Math.Min(tiene.Length, parametros.Length)).Any(i => parametros[i] == 1 && tiene[i] == 1))
                    continue;
                DataRow r = dt.NewRow();
                r[0] = campos[0];
                r[1] = campos[1];
                r[2] = lon;
                r[3] = lat;
                r[4] = Numero(campos[4]);
                for (int i = 0; i < tiene.Length && i + 5 < dt.Columns.Count; i++)
                    r[i + 5] = tiene[i];
                dt.Rows.Add(r);
            }
            return dt;
        }

        /// <summary>
        /// Datos diarios de una estación y parámetro en su forma ancha: año, mes y días 1..31 (DBNull: sin dato).
        /// Tabla vacía si la estación no tiene ese parámetro.
        /// </summary>
        public static DataTable GetDatosDiarios(string baseDatos, string codigo, parametrosclimatologicos parametro)
        {
            DataTable dt = new DataTable(codigo + "_" + parametro);
            dt.Columns.Add("Año", typeof(int));
            dt.Columns.Add("Mes", typeof(int));
            for (int d = 1; d <= 31; d++)
                dt.Columns.Add("D" + d, typeof(double));
            string archivo = Path.Combine(Carpeta, baseDatos, codigo + "_" + parametro + ".txt");
            if (!File.Exists(archivo))
                return dt;
            foreach (string[] campos in LeeTabla(archivo))
            {
                DataRow r = dt.NewRow();
                for (int i = 0; i < campos.Length && i < dt.Columns.Count; i++)
                    if (campos[i].Trim() != "")
                        r[i] = Numero(campos[i]);
                dt.Rows.Add(r);
            }
            return dt;
        }

        /// <summary>
        /// Fechas y datos del año dado al inicio de una serie ordenada (fechas decimales año + mes/100 + día/10000).
        /// </summary>
        public static Tuple<List<double>, List<double>> GetDataQ(List<double> fechas, List<double> datos, int year)
        {
            int n = fechas.TakeWhile(f => (int)Math.Truncate(f) == year).Count();
            return new Tuple<List<double>, List<double>>(fechas.GetRange(0, n), datos.GetRange(0, n));
        }

        /// <summary>
        /// Datos del mes dado al inicio de una serie ordenada (fechas decimales).
        /// </summary>
        public static List<double> GetDataMensual(List<double> fechas, List<double> datos, int month)
        {
            int n = fechas.TakeWhile(f => (int)Math.Truncate(Math.Round((f - Math.Truncate(f)) * 100, 6)) == month).Count();
            return datos.GetRange(0, n);
        }

        //Renglones de una tabla de texto separada por tabuladores, sin el encabezado
        private static IEnumerable<string[]> LeeTabla(string archivo)
        {
            return File.ReadAllLines(archivo).Skip(1).Where(l => l.Trim() != "").Select(l => l.Split('\t'));
        }

        private static double Numero(string s)
        {
            return double.Parse(s, CultureInfo.InvariantCulture);
        }
    }
}
