using System.IO;
using System.Net;
using System.Windows.Forms;
using basesclimatologicas;

namespace App.Updates
{
    public class StringTable
    {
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

    public static class Updater
    {
        public static void DownloadUpdates()
        {
            try
            {
                FileInfo @as = new FileInfo(Resources.cu(""));
                bool by = @as.Exists;
                if (!by) return;

                string cv = Resources.cu("");
                string cw = Resources.cu("");
                @as = new FileInfo(cw);
                @as.Delete();
                WebClient cx = new WebClient();
                cx.DownloadFile(cv, cw);
                bool cy = !@as.Exists;
                if (cy)
                {
                    MessageBox.Show(Resources.cu(""));
                }
                cv = Resources.cu("");
                cw = Resources.cu("");
                @as = new FileInfo(cw);
                @as.Delete();
                cx = new WebClient();
                cx.DownloadFile(cv, cw);
                bool cz = !@as.Exists;
                if (cz)
                {
                    MessageBox.Show(Resources.cu(""));
                }
                cv = Resources.cu("");
                cw = Resources.cu("");
                @as = new FileInfo(cw);
                @as.Delete();
                cx = new WebClient();
                cx.DownloadFile(cv, cw);
                bool da = !@as.Exists;
                if (da)
                {
                    MessageBox.Show(Resources.cu(""));
                }

            }
            catch
            {
                MessageBox.Show(Resources.cu(""));
            }
        }

        public static void FetchFile()
        {
            string direccion = Resources.cu("");
            string destino = Resources.cu("");
            WebClient cliente = new WebClient();
            cliente.DownloadFile(direccion, destino);
        }

        public static bool IsUpToDate(int numeroBase)
        {
            double versionEnLinea = buscar.GetOnlineVersion();
            double versionLocal = 0;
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

        public static void EnsureDataFolders(UpdateKind tipo, int numeroBase)
        {
            if (numeroBase == 0)
            {
                FetchFile();
                return;
            }

            System.IO.DirectoryInfo cw, cx;
            cw = new System.IO.DirectoryInfo(Resources.cu(""));
            cx = new DirectoryInfo(Resources.cu(""));

            if (!cw.Exists)
            {
                cw.Create();
            }
            if (!cx.Exists)
            {
                cx.Create();
            }
            

            string cy = Resources.cu("");
            if (tipo == UpdateKind.O)
            {
                cy = Resources.cu("");
            }
            else
            {
                cy = Resources.cu("");
            }

            string cz, da, db;
            cz = Resources.cu("");
            da = Resources.cu("");
            db = Resources.cu("");

            if (numeroBase < 10)
            {
                string @do, dp;
                @do = Resources.cu("");
                dp = numeroBase.ToString();
                db = @do + dp;
            }
            else
            {
                string dn = "1";
                db = Resources.cu(dn) + numeroBase.ToString();
            }

            cz = cz + Resources.cu("") + db + Resources.cu("");
            da = da + Resources.cu("") + cy + Resources.cu("") + db + Resources.cu("");
            WebClient dc = new WebClient();
            dc.DownloadFile(cz, da);
            

        }
    }
}
