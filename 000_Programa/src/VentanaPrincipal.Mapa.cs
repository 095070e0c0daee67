using System;
using System.IO;
using System.Windows.Forms;
using selroria;

namespace Climatologia
{
    public partial class VentanaPrincipal
    {
        public MapaF mapa;
        public TabMap leyenda;
        public atribtableAd tablaAtributos;
        public atribcloneselect tablaSeleccion;
        public ToolStripMenuItem menuMapa;
        public ToolStrip barraMapa;
        TabPage paginaMapa;

        /// <summary>
        /// Pestaña "Mapa": la leyenda (TabMap) junto al mapa, la tabla de atributos y la de la selección
        /// debajo, y el menú y la barra de herramientas del mapa.
        /// </summary>
        partial void IniciaMapa()
        {
            // El árbol de capas lee y guarda sus imágenes con rutas relativas: junto al ejecutable.
            Directory.SetCurrentDirectory(AppDomain.CurrentDomain.BaseDirectory);

            mapa = new MapaF();
            leyenda = new TabMap();
            tablaAtributos = new atribtableAd();
            tablaSeleccion = new atribcloneselect();
            leyenda.Mapa = mapa;
            leyenda.AtribTable = tablaAtributos;
            mapa.TabMap = leyenda;
            mapa.tabla = tablaAtributos;
            mapa.tablaseleccion = tablaSeleccion;
            tablaSeleccion.Mapa = mapa;
            tablaSeleccion.tabla = tablaAtributos;

            TabControl tablas = new TabControl();
            tablas.Dock = DockStyle.Fill;
            tablas.TabPages.Add("Atributos");
            tablas.TabPages.Add("Selección");
            tablaAtributos.Dock = DockStyle.Fill;
            tablaSeleccion.Dock = DockStyle.Fill;
            tablas.TabPages[0].Controls.Add(tablaAtributos);
            tablas.TabPages[1].Controls.Add(tablaSeleccion);

            SplitContainer mapaYTablas = new SplitContainer();
            mapaYTablas.Orientation = Orientation.Horizontal;
            mapaYTablas.Size = new System.Drawing.Size(860, 660);
            mapaYTablas.SplitterDistance = 440;
            mapaYTablas.Dock = DockStyle.Fill;
            mapaYTablas.Panel1.Controls.Add(mapa);
            mapaYTablas.Panel2.Controls.Add(tablas);

            SplitContainer leyendaYMapa = new SplitContainer();
            leyendaYMapa.Size = new System.Drawing.Size(1080, 660);
            leyendaYMapa.SplitterDistance = 220;
            leyendaYMapa.Dock = DockStyle.Fill;
            leyendaYMapa.Panel1.Controls.Add(leyenda);
            leyendaYMapa.Panel2.Controls.Add(mapaYTablas);

            barraMapa = new ToolStrip();
            menuMapa = new ToolStripMenuItem("Mapa");
            AgregaAccionMapa("Abrir capa...", (s, e) => AbreCapasMapa());
            AgregaAccionMapa("Quitar capa", (s, e) => { if (mapa.SelectedMap.Layers.Count > 0) mapa.RemoveLayer(mapa.SelectedMap.SelectedLayerIndex); });
            AgregaAccionMapa("Acercar", (s, e) => mapa.zoomtipo = _zoomTipo.ZoomMas);
            AgregaAccionMapa("Alejar", (s, e) => mapa.zoomtipo = _zoomTipo.ZoomMenos);
            AgregaAccionMapa("Desplazar", (s, e) => mapa.zoomtipo = _zoomTipo.Pan);
            AgregaAccionMapa("Seleccionar", (s, e) => mapa.zoomtipo = _zoomTipo.Select);
            AgregaAccionMapa("Seleccionar en rectángulo", (s, e) => mapa.zoomtipo = _zoomTipo.SelectC);
            AgregaAccionMapa("Extensión total", (s, e) => { if (mapa.SelectedMap.Layers.Count > 0) mapa.FullScrean(); });
            AgregaAccionMapa("Zoom a la capa", (s, e) => { if (mapa.SelectedMap.Layers.Count > 0) mapa.ZoomToLayer(mapa.SelectedMap.SelectedLayerIndex); });
            AgregaAccionMapa("Zoom a la selección", (s, e) => { if (mapa.SelectedMap.SelectedLayer != null) mapa.ZoomToSelect(); });
            AgregaAccionMapa("Tabla de atributos", (s, e) => mapa.OpenAtribTable());
            AgregaAccionMapa("Guardar imagen...", (s, e) => GuardaImagenMapa());
            AgregaAccionMapa("Copiar imagen", (s, e) => mapa.CopyToClipboard());
            menuPrincipal.Items.Add(menuMapa);

            Panel contenido = new Panel();
            contenido.Controls.Add(leyendaYMapa);
            contenido.Controls.Add(barraMapa);
            paginaMapa = AgregaPestaña("Mapa", contenido);
        }

        void AgregaAccionMapa(string texto, EventHandler accion)
        {
            menuMapa.DropDownItems.Add(texto, null, accion);
            barraMapa.Items.Add(new ToolStripButton(texto, null, accion) { DisplayStyle = ToolStripItemDisplayStyle.Text });
        }

        /// <summary>
        /// Abre un shapefile como capa del mapa seleccionado y muestra la pestaña del mapa.
        /// </summary>
        public void AbreCapaMapa(string ruta)
        {
            pestañas.SelectedTab = paginaMapa;
            mapa.AddLayer(ruta, mapa.SelectedMapIndex);
        }

        void AbreCapasMapa()
        {
            using (OpenFileDialog d = new OpenFileDialog())
            {
                d.Filter = "Shapefile (*.shp)|*.shp";
                d.Multiselect = true;
                if (d.ShowDialog(this) == DialogResult.OK)
                    foreach (string ruta in d.FileNames)
                        AbreCapaMapa(ruta);
            }
        }

        void GuardaImagenMapa()
        {
            using (SaveFileDialog d = new SaveFileDialog())
            {
                d.Filter = "Imagen JPEG (*.jpg)|*.jpg";
                if (d.ShowDialog(this) == DialogResult.OK)
                    mapa.SaveImagen(d.FileName);
            }
        }
    }
}
