using System;
using System.Drawing;
using System.Windows.Forms;

namespace Climatologia
{
    /// <summary>
    /// Ventana principal: barra de menú y pestañas donde cada parte del programa agrega lo suyo
    /// (mapa, gráfica, estaciones, análisis, actualizaciones) en su propio archivo parcial.
    /// </summary>
    public partial class VentanaPrincipal : Form
    {
        public MenuStrip menuPrincipal;
        public ToolStripMenuItem menuArchivo;
        public ToolStripMenuItem menuAyuda;
        public TabControl pestañas;

        public VentanaPrincipal()
        {
            this.Text = "Climatología";
            this.Size = new Size(1100, 750);
            menuPrincipal = new MenuStrip();
            menuArchivo = new ToolStripMenuItem("Archivo");
            menuAyuda = new ToolStripMenuItem("Ayuda");
            pestañas = new TabControl();
            pestañas.Dock = DockStyle.Fill;
            menuPrincipal.Items.Add(menuArchivo);
            IniciaGrafica();
            IniciaMapa();
            IniciaEstaciones();
            IniciaAnalisis();
            IniciaActualizaciones();
            menuArchivo.DropDownItems.Add(new ToolStripSeparator());
            menuArchivo.DropDownItems.Add("Salir", null, (s, e) => this.Close());
            menuPrincipal.Items.Add(menuAyuda);
            this.Controls.Add(pestañas);
            this.Controls.Add(menuPrincipal);
            this.MainMenuStrip = menuPrincipal;
        }

        /// <summary>
        /// Agrega una pestaña con el control dado ocupando toda el área.
        /// </summary>
        public TabPage AgregaPestaña(string titulo, Control contenido)
        {
            TabPage p = new TabPage(titulo);
            contenido.Dock = DockStyle.Fill;
            p.Controls.Add(contenido);
            pestañas.TabPages.Add(p);
            return p;
        }

        partial void IniciaGrafica();
        partial void IniciaMapa();
        partial void IniciaEstaciones();
        partial void IniciaAnalisis();
        partial void IniciaActualizaciones();
    }
}
