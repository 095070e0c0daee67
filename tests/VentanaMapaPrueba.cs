using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using selroria;

namespace Climatologia.Tests
{
    /// <summary>
    /// Ventana principal mostrada con la pestaña Mapa elegida y una carpeta temporal para los shapefiles de la prueba.
    /// </summary>
    public abstract class VentanaMapaPrueba : IDisposable
    {
        protected readonly string dir;
        protected readonly VentanaPrincipal v;
        protected readonly MapaF m;

        // Mono coloca cada ventana nueva 22 px más abajo y a la derecha que la anterior; los cuadros de diálogo de
        // estas pruebas no deben empujar las ventanas de las demás pruebas fuera de la pantalla.
        static readonly FieldInfo cascada = typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd")?.GetField("previous_main_startup_location", BindingFlags.NonPublic | BindingFlags.Static);
        readonly object cascadaAntes = cascada?.GetValue(null);

        protected VentanaMapaPrueba(string prefijo)
        {
            dir = Path.Combine(Path.GetTempPath(), prefijo + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            v = new VentanaPrincipal();
            v.StartPosition = FormStartPosition.Manual;
            v.Location = Point.Empty;
            v.Show();
            v.pestañas.SelectedTab = v.pestañas.TabPages.Cast<TabPage>().First(t => t.Text == "Mapa");
            m = v.mapa;
            Application.DoEvents();
        }

        public void Dispose()
        {
            v.Close();
            v.Dispose();
            foreach (Form f in Application.OpenForms.Cast<Form>().ToList())
                f.Dispose();
            try { Directory.Delete(dir, true); } catch { }
            cascada?.SetValue(null, cascadaAntes);
        }
    }
}
