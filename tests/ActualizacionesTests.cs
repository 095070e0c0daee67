/*
 * Checks that Updater.IsUpToDate compares the version number in a local file with the one a server
 * returns. The test points the static buscar.Carpeta at a new temporary folder and buscar.Servidor
 * at a loopback HttpListener. That listener serves the files of the nearest stubs/actualizaciones
 * folder found above the test's base directory. Both static settings are put back and the folder
 * is deleted in the finally block. Because those settings are process-wide, the collection turns
 * off parallel runs.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using App.Updates;
using basesclimatologicas;
using Xunit;

namespace Climatologia.Tests
{
    // Cambia buscar.Carpeta y buscar.Servidor: corre sola, sin otras pruebas en paralelo.
    [CollectionDefinition("Actualizaciones", DisableParallelization = true)]
    public class ColeccionActualizaciones { }

    [Collection("Actualizaciones")]
    public class ActualizacionesTests
    {
        [Fact]
        public void IsUpToDateComparaLaBaseLocalConElServidor()
        {
            // El sustituto de stubs/ sirve la versión 2.1; la base local 3 ("3.version") tiene 2.1 y luego 2.0.
            string carpeta = Path.Combine(Path.GetTempPath(), "actualizaciones-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(carpeta);
            // Keeps the current static values so the finally block can restore them for later
            // tests.
            string carpetaAntes = buscar.Carpeta, servidorAntes = buscar.Servidor;
            // The port chosen by IniciaSustituto comes back through the out parameter and forms
            // the server URL below.
            HttpListener sustituto = IniciaSustituto(out int puerto);
            try
            {
                buscar.Carpeta = carpeta;
                buscar.Servidor = "http://127.0.0.1:" + puerto + "/";
                File.WriteAllText(Path.Combine(carpeta, "3.version"), "2.1");
                // The same file is rewritten between the two calls, so the second assertion only
                // passes if the local version is read again on every call.
                Assert.True(Updater.IsUpToDate(3));
                File.WriteAllText(Path.Combine(carpeta, "3.version"), "2.0");
                Assert.False(Updater.IsUpToDate(3));
            }
            finally
            {
                // Stopping the listener makes the blocked GetContext in the worker thread throw,
                // and its catch ends the thread.
                sustituto.Stop();
                buscar.Carpeta = carpetaAntes;
                buscar.Servidor = servidorAntes;
                Directory.Delete(carpeta, true);
            }
        }

        /// <summary>
        /// Sirve los archivos estáticos de stubs/actualizaciones en 127.0.0.1, en un puerto libre.
        /// </summary>
        private static HttpListener IniciaSustituto(out int puerto)
        {
            string raiz = AppDomain.CurrentDomain.BaseDirectory;
            // Walks up one parent at a time until a folder holds stubs/actualizaciones. Trimming
            // the trailing separator makes GetDirectoryName return the parent: "/a/b/bin/" becomes
            // "/a/b/bin", then "/a/b". Past the root raiz becomes null and Path.Combine throws.
            while (!Directory.Exists(Path.Combine(raiz, "stubs", "actualizaciones")))
                raiz = Path.GetDirectoryName(raiz.TrimEnd(Path.DirectorySeparatorChar));
            string archivos = Path.Combine(raiz, "stubs", "actualizaciones");
            // Port 0 lets the system pick a free loopback port, which is read and released so
            // HttpListener can bind to it.
            TcpListener libre = new TcpListener(IPAddress.Loopback, 0);
            libre.Start();
            puerto = ((IPEndPoint)libre.LocalEndpoint).Port;
            libre.Stop();
            HttpListener servidor = new HttpListener();
            // HttpListener prefixes must end in "/".
            servidor.Prefixes.Add("http://127.0.0.1:" + puerto + "/");
            servidor.Start();
            // A background thread does not keep the test process alive after the run.
            new Thread(() =>
            {
                while (servidor.IsListening)
                {
                    HttpListenerContext c;
                    try { c = servidor.GetContext(); } catch { return; }
                    // The leading slash is trimmed because Path.Combine would otherwise treat the
                    // URL path as absolute and drop archivos: "/x/y" maps to archivos/x/y.
                    string ruta = Path.Combine(archivos, c.Request.Url.AbsolutePath.TrimStart('/'));
                    byte[] datos = File.Exists(ruta) ? File.ReadAllBytes(ruta) : null;
                    // A missing file gives status 404 with an empty body.
                    if (datos != null)
                        c.Response.OutputStream.Write(datos, 0, datos.Length);
                    else
                        c.Response.StatusCode = 404;
                    // Closing the response sends it; otherwise the client would keep waiting.
                    c.Response.Close();
                }
            }) { IsBackground = true }.Start();
            return servidor;
        }
    }
}
