/*
 * Adds two entries to the Help menu. One asks Updater whether the local data numbered by
 * BaseActualizaciones is current and reports the answer in a message box. The other starts
 * Updater.DownloadUpdates directly.
 */
using System;
using System.Net;
using System.Windows.Forms;
using App.Updates;

namespace Climatologia
{
    public partial class VentanaPrincipal
    {
        /// <summary>
        /// Número de la base de datos local que revisa "Buscar actualizaciones" (archivo "0.version" en la carpeta de datos).
        /// </summary>
        public int BaseActualizaciones = 0;

        partial void IniciaActualizaciones()
        {
            menuAyuda.DropDownItems.Add("Buscar actualizaciones", null, BuscarActualizaciones_Click);
            menuAyuda.DropDownItems.Add("Descargar actualizaciones", null, (s, e) => Updater.DownloadUpdates());
        }

        private void BuscarActualizaciones_Click(object sender, EventArgs e)
        {
            // Only WebException is caught, so a failed request to the update server becomes a
            // message instead of leaving the click handler.
            try
            {
                if (Updater.IsUpToDate(BaseActualizaciones))
                    MessageBox.Show("Los datos están al día.", "Actualizaciones");
                else
                    MessageBox.Show("Hay una versión nueva de los datos.", "Actualizaciones");
            }
            catch (WebException ex)
            {
                MessageBox.Show("No se pudo consultar el servidor de actualizaciones: " + ex.Message, "Actualizaciones");
            }
        }
    }
}
