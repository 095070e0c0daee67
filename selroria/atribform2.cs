/*
 * Shows the attribute table of the map's selected layer in a grid that fills the window; map must
 * be set before the form loads, otherwise the grid stays empty.
 */
using System;
using System.Windows.Forms;

namespace selroria
{
    /// <summary>
    /// Ventana con la tabla de atributos de la capa seleccionada del mapa
    /// </summary>
    public class atribform2 : Form
    {
        public MapaF map;
        public atribtableAd tabla = new atribtableAd();

        public atribform2()
        {
            Text = "Tabla de atributos";
            Size = new System.Drawing.Size(600, 400);
            tabla.Dock = DockStyle.Fill;
            Controls.Add(tabla);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The window title becomes the layer name, and the same DataTable is both bound for
            // display and kept in tabla.Tabla.
            if (map != null && map.SelectedMap.SelectedLayer != null)
            {
                Text = map.SelectedMap.SelectedLayer.Name;
                tabla.DataSource = map.SelectedMap.SelectedLayer.AtribTable;
                tabla.Tabla = map.SelectedMap.SelectedLayer.AtribTable;
            }
        }
    }
}
