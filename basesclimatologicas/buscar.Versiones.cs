using System.Globalization;
using System.IO;
using System.Net;

namespace basesclimatologicas
{
    public static partial class buscar
    {
        /// <summary>
        /// Dirección del servidor de actualizaciones: el ajuste "ServidorActualizaciones" del programa, o esta máquina.
        /// </summary>
        public static string Servidor = Ajuste("ServidorActualizaciones", "http://127.0.0.1:8000/");

        /// <summary>
        /// Versión de la base local de ese nombre: el número del archivo "nombre.version" en la carpeta de datos; 0 si no está.
        /// </summary>
        public static double CheckVersion(string name)
        {
            string archivo = Path.Combine(Carpeta, name + ".version");
            if (!File.Exists(archivo))
                return 0;
            return double.Parse(File.ReadAllText(archivo).Trim(), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Versión vigente de los datos según el servidor de actualizaciones (su archivo "version").
        /// </summary>
        public static double GetOnlineVersion()
        {
            WebClient cliente = new WebClient();
            string texto = cliente.DownloadString(Servidor.TrimEnd('/') + "/version");
            return double.Parse(texto.Trim(), CultureInfo.InvariantCulture);
        }
    }
}
