/*
 * Two checks on the desktop program: the main window opens and shows an "Archivo" menu, then is
 * disposed once closed, and a UTM projection of a geographic point converts back to the same
 * longitude and latitude.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Climatologia;
using MathLib;
using Xunit;

namespace Climatologia.Tests
{
    public class ProgramaTests
    {
        [Fact]
        public void LaVentanaPrincipalAbreYCierra()
        {
            using (VentanaPrincipal v = new VentanaPrincipal())
            {
                v.Show();
                // DoEvents pumps the pending window messages, so the shown and closed states are
                // settled before each assertion reads them.
                Application.DoEvents();
                Assert.True(v.Visible);
                Assert.Contains(v.menuPrincipal.Items.Cast<ToolStripItem>(), i => i.Text == "Archivo");
                v.Close();
                Application.DoEvents();
                Assert.True(v.IsDisposed);
            }
        }

        [Fact]
        public void ProyeccionUTMIdaYVuelta()
        {
            // Ciudad de México, zona 14: 19.4326 N, 99.1332 O -> E 486017.3, N 2148700.2 (serie de Krüger)
            PointF utm = proyeccion.ToUTM(SistemaReferencia.Geograficas, new PointF(-99.1332f, 19.4326f), 14);
            // The ranges allow about a metre around the expected easting and northing, since the
            // point is carried as float.
            Assert.InRange(utm.X, 486016.5, 486018.2);
            Assert.InRange(utm.Y, 2148699.5, 2148701);
            PointF geo = proyeccion.togeo(SistemaReferencia.UTMWGS84, utm, 14);
            Assert.Equal(-99.1332, geo.X, 4);
            Assert.Equal(19.4326, geo.Y, 4);
        }
    }
}
