/*
 * Supplies strings and keeps local data current by downloading files over HTTP. StringTable turns
 * an integer index into a string from Resources.cu. Updater builds every URL, path, folder and
 * message from Resources.cu as well. DownloadUpdates, FetchFile and EnsureDataFolders each
 * download with a fresh WebClient. IsUpToDate compares a version read for a numbered base with one
 * from buscar.GetOnlineVersion, and EnsureDataFolders creates two folders before it downloads a
 * base file into a folder chosen by the update kind.
 */
using System.IO;
using System.Net;
using System.Windows.Forms;
using basesclimatologicas;

namespace App.Updates
{
    public class StringTable
    {
        /// <summary>
        /// Every index from 0 to 32 has its own case, and any other value, including negatives,
        /// goes to the default, so the method always returns a string and never throws for an index
        /// out of range.
        /// </summary>
        public string GetLabel(int indice)
        {
            string cv;
            switch (indice)
            {
                case 0:
                    cv = Resources.cu("");
                    break;
                case 1:
                    cv = Resources.cu("");
                    break;
                case 2:
                    cv = Resources.cu("");
                    break;
                case 3:
                    cv = Resources.cu("");
                    break;
                case 4:
                    cv = Resources.cu("");
                    break;
                case 5:
                    cv = Resources.cu("");
                    break;
                case 6:
                    cv = Resources.cu("");
                    break;
                case 7:
                    cv = Resources.cu("");
                    break;
                case 8:
                    cv = Resources.cu("");
                    break;
                case 9:
                    cv = Resources.cu("");
                    break;
                case 10:
                    cv = Resources.cu("");
                    break;
                case 11:
                    cv = Resources.cu("");
                    break;
                case 12:
                    cv = Resources.cu("");
                    break;
                case 13:
                    cv = Resources.cu("");
                    break;
                case 14:
                    cv = Resources.cu("");
                    break;
                case 15:
                    cv = Resources.cu("");
                    break;
                case 16:
                    cv = Resources.cu("");
                    break;
                case 17:
                    cv = Resources.cu("");
                    break;
                case 18:
                    cv = Resources.cu("");
                    break;
                case 19:
                    cv = Resources.cu("");
                    break;
                case 20:
                    cv = Resources.cu("");
                    break;
                case 21:
                    cv = Resources.cu("");
                    break;
                case 22:
                    cv = Resources.cu("");
                    break;
                case 23:
                    cv = Resources.cu("");
                    break;
                case 24:
                    cv = Resources.cu("");
                    break;
                case 25:
                    cv = Resources.cu("");
                    break;
                case 26:
                    cv = Resources.cu("");
                    break;
                case 27:
                    cv = Resources.cu("");
                    break;
                case 28:
                    cv = Resources.cu("");
                    break;
                case 29:
                    cv = Resources.cu("");
                    break;
                case 30:
                    cv = Resources.cu("");
                    break;
                case 31:
                    cv = Resources.cu("");
                    break;
                case 32:
                    cv = Resources.cu("");
                    break;
                // Covers 33 and above as well as negative indices.
                default:
                    cv = Resources.cu("");
                    break;
            }
            return cv;
        }

        public StringTable()
        {
        }



    }

    /// <summary>
    /// Holds no state of its own, so its methods can be called in any order and each one builds a
    /// new WebClient.
    /// </summary>
    public static class Updater
    {
        /// <summary>
        /// Does nothing unless a marker file exists, then downloads three files one after another.
        /// An exception from any step, such as a network error in DownloadFile, jumps to the single
        /// catch, so the remaining downloads are skipped.
        /// </summary>
        public static void DownloadUpdates()
        {
            try
            {
                FileInfo archivo = new FileInfo(Resources.cu(""));
                // Returning here skips every download and shows no message.
                if (!archivo.Exists) return;

                string direccion = Resources.cu("");
                string destino = Resources.cu("");
                archivo = new FileInfo(destino);
                // FileInfo.Delete does not throw when the file is absent, so this also runs when
                // no earlier copy exists.
                archivo.Delete();
                WebClient cliente = new WebClient();
                cliente.DownloadFile(direccion, destino);
                // The check uses the same FileInfo that was created before the download, and only
                // a message is shown; the method goes on to the next file either way.
                if (!archivo.Exists)
                {
                    MessageBox.Show(Resources.cu(""));
                }
                direccion = Resources.cu("");
                destino = Resources.cu("");
                archivo = new FileInfo(destino);
                archivo.Delete();
                cliente = new WebClient();
                cliente.DownloadFile(direccion, destino);
                if (!archivo.Exists)
                {
                    MessageBox.Show(Resources.cu(""));
                }
                direccion = Resources.cu("");
                destino = Resources.cu("");
                archivo = new FileInfo(destino);
                archivo.Delete();
                cliente = new WebClient();
                cliente.DownloadFile(direccion, destino);
                if (!archivo.Exists)
                {
                    MessageBox.Show(Resources.cu(""));
                }

            }
            catch
            {
                // One message covers a failure at any point in the three downloads.
                MessageBox.Show(Resources.cu(""));
            }
        }

        /// <summary>
        /// Has no try/catch, so a failed download throws to the caller, for example
        /// EnsureDataFolders when the base number is 0.
        /// </summary>
        public static void FetchFile()
        {
            string direccion = Resources.cu("");
            string destino = Resources.cu("");
            WebClient cliente = new WebClient();
            cliente.DownloadFile(direccion, destino);
        }

        /// <summary>
        /// Returns true only when the local version exactly equals the online one. Any difference,
        /// in either direction, gives false.
        /// </summary>
        public static bool IsUpToDate(int numeroBase)
        {
            double versionEnLinea = buscar.GetOnlineVersion();
            double versionLocal = 0;
            // Numbers below 10 get a prefix before the number and others use the number alone. For
            // example, 7 becomes the prefix followed by "7", while 12 stays "12". A negative
            // number also takes the prefix, so -3 becomes the prefix followed by "-3".
            if (numeroBase < 10)
            {
                string prefijo = Resources.cu("");
                string numero = numeroBase.ToString();
                versionLocal = basesclimatologicas.buscar.CheckVersion(prefijo + numero);
            }
            else
            {
                versionLocal = basesclimatologicas.buscar.CheckVersion(numeroBase.ToString());
            }
            if (versionLocal == versionEnLinea)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Base number 0 means a single FetchFile call with no folder set-up and no use of the
        /// update kind. Any other number creates two folders if they are missing, then downloads
        /// one file whose URL and local path both contain the base name.
        /// </summary>
        public static void EnsureDataFolders(UpdateKind tipo, int numeroBase)
        {
            if (numeroBase == 0)
            {
                FetchFile();
                return;
            }

            DirectoryInfo carpeta1, carpeta2;
            carpeta1 = new DirectoryInfo(Resources.cu(""));
            carpeta2 = new DirectoryInfo(Resources.cu(""));

            // Creating the folders before the download lets DownloadFile write into a folder that
            // may not exist yet.
            if (!carpeta1.Exists)
            {
                carpeta1.Create();
            }
            if (!carpeta2.Exists)
            {
                carpeta2.Create();
            }
            

            string carpetaTipo = Resources.cu("");
            // Only UpdateKind.O chooses the first folder string, and every other kind chooses the
            // second.
            if (tipo == UpdateKind.O)
            {
                carpetaTipo = Resources.cu("");
            }
            else
            {
                carpetaTipo = Resources.cu("");
            }

            string direccion, destino, nombreBase;
            direccion = Resources.cu("");
            destino = Resources.cu("");
            nombreBase = Resources.cu("");

            // The same split at 10 as in IsUpToDate: below 10 a prefix goes in front of the
            // number.
            if (numeroBase < 10)
            {
                string prefijo, numero;
                prefijo = Resources.cu("");
                numero = numeroBase.ToString();
                nombreBase = prefijo + numero;
            }
            else
            {
                // At 10 and above, the string that Resources.cu returns for "1" goes in front of
                // the number instead.
                string dn = "1";
                nombreBase = Resources.cu(dn) + numeroBase.ToString();
            }

            // The URL and the local path join fixed pieces around the base name, and the local
            // path also includes the folder chosen by the update kind.
            direccion = direccion + Resources.cu("") + nombreBase + Resources.cu("");
            destino = destino + Resources.cu("") + carpetaTipo + Resources.cu("") + nombreBase + Resources.cu("");
            WebClient cliente = new WebClient();
            // No try/catch here, so a download error goes to the caller after the folders have
            // already been created.
            cliente.DownloadFile(direccion, destino);
            

        }
    }
}
