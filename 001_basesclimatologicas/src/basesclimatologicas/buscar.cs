using System;
using System.Configuration;
using System.IO;

namespace basesclimatologicas
{
    /// <summary>
    /// Consulta de las bases climatológicas locales (tablas de texto en una carpeta de datos).
    /// </summary>
    public static partial class buscar
    {
        /// <summary>
        /// Carpeta de las tablas: el ajuste "CarpetaDatos" del programa, o la carpeta "datos" junto al ejecutable.
        /// </summary>
        public static string Carpeta = string.IsNullOrEmpty(ConfigurationManager.AppSettings["CarpetaDatos"])
            ? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "datos")
            : ConfigurationManager.AppSettings["CarpetaDatos"];
    }
}
