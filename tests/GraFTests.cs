/*
 * Runs on-screen tests of the GraF chart hosted in VentanaPrincipal. Each test opens the window at
 * the screen origin, adds SerieGraf series, refreshes and pumps the message loop, then captures
 * the client area from the screen. It checks pixel colors near positions computed with GetX/GetY,
 * and axis bounds read from Ejex/Ejey. Dialogs opened by context-menu items are handled by a
 * WinForms timer armed with AlAbrir before Menu clicks the item. Other tests exercise logarithmic
 * tick helpers under two cultures, zoom limits and ComboColor.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Climatologia;
using EvbeTia;
using Xunit;

namespace Climatologia.Tests
{
    public class GraFTests
    {
        // GraF dibuja con CreateGraphics: se lee lo que quedó en la pantalla, como lo copia "Copiar".
        static Bitmap Captura(GraF g)
        {
            // The bitmap comes from the screen, not from the control, so the window must be shown,
            // painted and not covered when this runs.
            return g.GetDesktopImage(g.RectangleToScreen(g.ClientRectangle));
        }

        static void Espera()
        {
            // Ten rounds of DoEvents plus a 20 ms sleep, about 200 ms, let queued paint and layout
            // messages run before the next capture or assertion.
            for (int i = 0; i < 10; i++) { Application.DoEvents(); System.Threading.Thread.Sleep(20); }
        }

        static bool Parecido(Color a, Color b)
        {
            // Each channel may differ by up to 39, so blended or antialiased pixels still match.
            // For example, red (255,0,0) matches (220,30,10) but not (200,0,0).
            return Math.Abs(a.R - b.R) < 40 && Math.Abs(a.G - b.G) < 40 && Math.Abs(a.B - b.B) < 40;
        }

        // Algún píxel del color en un cuadro de 5x5 alrededor de (x, y).
        static bool HayColor(Bitmap b, double x, double y, Color c)
        {
            // The window spans ±2 pixels around the truncated coordinates. Bitmap.GetPixel throws
            // if any of those pixels falls outside the capture, so checked points must sit at
            // least 2 px inside it.
            for (int i = -2; i <= 2; i++)
                for (int j = -2; j <= 2; j++)
                    if (Parecido(b.GetPixel((int)x + i, (int)y + j), c))
                        return true;
            return false;
        }

        // Cuando se abre una ventana que cumple la condición (p. ej. un diálogo modal), le aplica la acción.
        static void AlAbrir(Func<Form, bool> condicion, Action<Form> accion)
        {
            // This is the Windows Forms timer, so Tick fires on the UI thread and keeps firing
            // while a modal dialog runs its own loop inside PerformClick. That is why it must be
            // started before the menu click that blocks.
            Timer t = new Timer();
            t.Interval = 200;
            t.Tick += (s, e) =>
            {
                // OpenForms is polled every 200 ms until some form meets the condition.
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(condicion);
                // The timer stops before running the action, so the action runs at most once even
                // if the form stays open.
                if (f != null) { t.Stop(); accion(f); }
            };
            t.Start();
        }

        // En la esquina de la pantalla, para que la captura no quede fuera de ella.
        static VentanaPrincipal Nueva()
        {
            // A manual position at (0,0) keeps the whole client area on screen for
            // GetDesktopImage.
            return new VentanaPrincipal { StartPosition = FormStartPosition.Manual, Location = Point.Empty };
        }

        /// <summary>
        /// The window is shown and settled first, and the series are added afterwards. Refresh and
        /// a second wait then paint them onto the visible surface before any capture.
        /// </summary>
        static VentanaPrincipal Abre(params SerieGraf[] series)
        {
            VentanaPrincipal v = Nueva();
            v.Show();
            Espera();
            v.grafica.SeriesGrafica.AddRange(series);
            v.grafica.Refresh();
            Espera();
            return v;
        }

        static SerieGraf Puntos()
        {
            // Each call builds a new series with the same data, so tests can call Puntos() again
            // just to read its values.
            return new SerieGraf { Name = "Lluvia", tipo = SerieGraf.Tipo.LineaPoint, _Color = Color.Red, Whidt = 2, Xval = new double[] { 1, 2, 3, 4 }, Yval = new double[] { 2, 8, 5, 6 } };
        }

        static void Menu(GraF g, string texto)
        {
            // The item is matched by its exact text; First throws if no item has that text. Espera
            // lets the repaint that follows the click finish.
            g.ContextMenu.MenuItems.Cast<MenuItem>().First(m => m.Text == texto).PerformClick();
            Espera();
        }

        [Fact]
        public void DibujaSeriesDondeLasPonenGetXGetY()
        {
            SerieGraf barras = new SerieGraf { Name = "Barras", tipo = SerieGraf.Tipo.Barras, _Color = Color.Blue, Whidt = 1, Xval = new double[] { 1.5, 2.5, 3.5 }, Yval = new double[] { 3, 4, 7 } };
            using (VentanaPrincipal v = Abre(Puntos(), barras))
            {
                GraF g = v.grafica;
                // Los ejes abarcan los datos de las dos series: X 1..4, Y 2..8; con barras, Y parte de 0.
                Assert.Equal(new[] { 1.0, 4, 0, 8 }, new[] { g.Ejex.VMenor, g.Ejex.VMayor, g.Ejey.VMenor, g.Ejey.VMayor });
                // Linear X mapping: 2.5 is the midpoint of 1 and 4, so its pixel is the mean of
                // their pixels, compared to 0 decimals.
                Assert.Equal((g.GetX(1) + g.GetX(4)) / 2, g.GetX(2.5), 0);
                // Screen Y grows downward, so larger values map to smaller GetY.
                Assert.True(g.GetY(8) < g.GetY(5) && g.GetY(5) < g.GetY(2));
                Bitmap b = Captura(g);
                // Only indices 0, 1 and 3 are checked: (1,2), (2,8) and (4,6).
                foreach (int i in new[] { 0, 1, 3 })
                    Assert.True(HayColor(b, g.GetX(Puntos().Xval[i]), g.GetY(Puntos().Yval[i]), Color.Red), "punto " + i);
                // Sampling 6 px below the bar top lands inside the bar body rather than on its
                // edge.
                for (int i = 0; i < 3; i++)
                    Assert.True(HayColor(b, g.GetX(barras.Xval[i]), g.GetY(barras.Yval[i]) + 6, Color.Blue), "barra " + i);

                // After clearing, the whole capture is sampled every second pixel; no red or blue
                // may remain after the repaint.
                g.SeriesGrafica.Clear();
                g.Refresh();
                Espera();
                b = Captura(g);
                for (int x = 0; x < b.Width; x += 2)
                    for (int y = 0; y < b.Height; y += 2)
                        Assert.False(Parecido(b.GetPixel(x, y), Color.Red) || Parecido(b.GetPixel(x, y), Color.Blue), x + "," + y);
            }
        }

        [Fact]
        public void EjeLogaritmicoPorDecadas()
        {
            SerieGraf curva = new SerieGraf { Name = "Q", tipo = SerieGraf.Tipo.Curva, _Color = Color.Green, Whidt = 3, Xval = new double[] { 1, 10, 100, 1000 }, Yval = new double[] { 1, 2, 3, 4 } };
            VentanaPrincipal v = Nueva();
            // The scale is set before Show so the first layout already uses logarithmic X.
            v.grafica.EjeH.Escala = GraF.escala.Logaritmica;
            using (v)
            {
                v.Show();
                Espera();
                GraF g = v.grafica;
                g.SeriesGrafica.Add(curva);
                g.Refresh();
                Espera();
                // 1..1000 con 3 % de margen: de la década 0.1 a la década 10000.
                Assert.Equal(0.1, g.Ejex.MinLog, 9);
                Assert.Equal(10000, g.Ejex.MaxLog, 9);
                // Cada década ocupa 1/5 del ancho.
                double decada = (g.GetX(1000) - g.GetX(1)) / 3;
                Assert.Equal(g.GetX(1) + decada, g.GetX(10), 0);
                Bitmap b = Captura(g);
                for (int i = 0; i < 4; i++)
                    Assert.True(HayColor(b, g.GetX(curva.Xval[i]), g.GetY(curva.Yval[i]), Color.Green), "punto " + i);
            }
        }

        [Fact]
        public void CopiaLaGraficaAlPortapapeles()
        {
            using (VentanaPrincipal v = Abre(Puntos()))
            {
                GraF g = v.grafica;
                Clipboard.Clear();
                // Checking that the clipboard is empty first makes the later ContainsImage prove
                // that Copiar put the image there.
                Assert.False(Clipboard.ContainsImage());
                // Any extra form that Copiar opens is closed so the click returns.
                AlAbrir(f => !(f is VentanaPrincipal), f => f.Close());
                Menu(g, "Copiar");
                // Mono no devuelve la imagen con Clipboard.GetImage; se comprueba que está y que la captura
                // de pantalla que copia muestra la serie.
                Assert.True(Clipboard.ContainsImage());
                Bitmap b = Captura(g);
                Assert.True(HayColor(b, g.GetX(1), g.GetY(2), Color.Red));
                Assert.True(HayColor(b, g.GetX(4), g.GetY(6), Color.Red));
            }
        }

        [Fact]
        public void EditGrafCambiaLaSerieYLaGrafica()
        {
            using (VentanaPrincipal v = Abre(Puntos()))
            {
                GraF g = v.grafica;
                AlAbrir(f => f is EditGraf, f =>
                {
                    f.Controls.OfType<ComboColor>().First().SetColor(Color.Blue);
                    // Excluding ComboColor picks the plain combo box holding the series type.
                    f.Controls.OfType<ComboBox>().First(c => !(c is ComboColor)).SelectedItem = SerieGraf.Tipo.Barras;
                    f.Controls.OfType<TextBox>().First().Text = "Barras";
                    ((Button)f.AcceptButton).PerformClick();
                });
                Menu(g, "Propiedades");
                SerieGraf s = g.SeriesGrafica[0];
                Assert.Equal(Color.Blue, s._Color);
                Assert.Equal(SerieGraf.Tipo.Barras, s.tipo);
                Assert.Equal("Barras", s.Name);
                Bitmap b = Captura(g);
                // At x=3 the bar body near value 5 must now be blue and not the earlier red, which
                // shows that the edit also repainted the chart.
                Assert.True(HayColor(b, g.GetX(3), g.GetY(5) + 6, Color.Blue));
                Assert.False(HayColor(b, g.GetX(3), g.GetY(5) + 6, Color.Red));
            }
        }

        // Algún píxel del color en el rectángulo [x0, x1] x [y0, y1].
        static bool HayColorEn(Bitmap b, int x0, int x1, int y0, int y1, Color c)
        {
            // Both bounds are inclusive, and every pixel in the rectangle is visited until a
            // match.
            for (int x = x0; x <= x1; x++)
                for (int y = y0; y <= y1; y++)
                    if (Parecido(b.GetPixel(x, y), c))
                        return true;
            return false;
        }

        static SerieGraf Serie(SerieGraf.Tipo tipo, Color color, double[] x, double[] y)
        {
            return new SerieGraf { Name = "S", tipo = tipo, _Color = color, Whidt = 2, Xval = x, Yval = y };
        }

        [Fact]
        public void PasosYMarcasDelEjeLogaritmico()
        {
            GraF g = new GraF();
            // The thread culture is saved and restored in finally. Running both cultures checks
            // that the results do not depend on the decimal separator.
            System.Globalization.CultureInfo cultura = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                foreach (string c in new[] { "en-US", "es-ES" })
                {
                    System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(c);
                    // El dígito principal avanza uno dentro de su década.
                    Assert.Equal(0.03, g.GetNextLogVal(0.02), 10);
                    Assert.Equal(0.035, g.GetNextLogVal(0.025), 10);
                    // Stepping from the leading digit 9 crosses into the next decade: 0.09 becomes
                    // 0.1.
                    Assert.Equal(0.1, g.GetNextLogVal(0.09), 10);
                    Assert.Equal(0.4, g.GetNextLogVal(0.3), 10);
                    Assert.Equal(3.5, g.GetNextLogVal(2.5), 10);
                    Assert.Equal(300, g.GetNextLogVal(200), 10);
                    // Solo las potencias de diez son marcas principales.
                    Assert.True(g.IsCloseLogVal(1000) && g.IsCloseLogVal(0.1) && g.IsCloseLogVal(0.01), c);
                    // Zero and non-power values such as 105, 2.5 and 0.2 are not major ticks.
                    Assert.False(g.IsCloseLogVal(105) || g.IsCloseLogVal(2.5) || g.IsCloseLogVal(0) || g.IsCloseLogVal(0.2), c);
                }
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = cultura; }
        }

        [Fact]
        public void EjeLogaritmicoAbarcaTodasLasSeries()
        {
            VentanaPrincipal v = Nueva();
            v.grafica.EjeH.Escala = GraF.escala.Logaritmica;
            using (v)
            {
                v.Show();
                Espera();
                GraF g = v.grafica;
                // The two series cover disjoint decades, and the asserted 0.1 to 10000 range spans
                // both.
                g.SeriesGrafica.Add(Serie(SerieGraf.Tipo.LineaPoint, Color.Red, new double[] { 1, 10 }, new double[] { 1, 2 }));
                g.SeriesGrafica.Add(Serie(SerieGraf.Tipo.LineaPoint, Color.Blue, new double[] { 100, 1000 }, new double[] { 3, 4 }));
                g.Refresh();
                Espera();
                Assert.Equal(0.1, g.Ejex.MinLog, 9);
                Assert.Equal(10000, g.Ejex.MaxLog, 9);
                Bitmap b = Captura(g);
                Assert.True(HayColor(b, g.GetX(1), g.GetY(1), Color.Red));
                Assert.True(HayColor(b, g.GetX(1000), g.GetY(4), Color.Blue));
            }
        }

        [Fact]
        public void SerieConstanteOUnPuntoSeGrafica()
        {
            using (VentanaPrincipal v = Abre(Serie(SerieGraf.Tipo.LineaPoint, Color.Red, new double[] { 1, 2, 3, 4 }, new double[] { 5, 5, 5, 5 })))
            {
                GraF g = v.grafica;
                // A constant Y must still give an axis range that strictly contains 5, so the
                // points do not land on a border.
                Assert.True(g.Ejey.VMenor < 5 && 5 < g.Ejey.VMayor);
                Bitmap b = Captura(g);
                for (int i = 1; i <= 4; i++)
                    Assert.True(HayColor(b, g.GetX(i), g.GetY(5), Color.Red), "punto " + i);

                g.SeriesGrafica.Clear();
                // A single point must also get an X range that strictly contains it.
                g.SeriesGrafica.Add(Serie(SerieGraf.Tipo.BarrasPoint, Color.Blue, new double[] { 3 }, new double[] { 5 }));
                g.Refresh();
                Espera();
                Assert.True(g.Ejex.VMenor < 3 && 3 < g.Ejex.VMayor);
                Assert.True(HayColor(Captura(g), g.GetX(3), g.GetY(5), Color.Blue));
            }
        }

        [Fact]
        public void BarrasDesdeCeroConSuLeyenda()
        {
            using (VentanaPrincipal v = Abre(Serie(SerieGraf.Tipo.BarrasPoint, Color.Blue, new double[] { 1, 2, 3 }, new double[] { 3, 4, 7 })))
            {
                GraF g = v.grafica;
                // La barra más baja (3) no queda en el borde del área: el eje parte de 0.
                Assert.Equal(0, g.Ejey.VMenor);
                // The legend row is expected below the title, 5 px plus the title font height from
                // the top. Its color swatch is searched in x 60..90, from 1 to 12 px below that
                // row.
                int ley = 5 + g.TituloGraf.fuente.Height;
                Bitmap b = Captura(g);
                // Midway between the pixels of values 3 and 0 lies inside the lowest bar, because
                // bars start at 0.
                Assert.True(HayColor(b, g.GetX(1), (g.GetY(3) + g.GetY(0)) / 2, Color.Blue));
                Assert.True(HayColorEn(b, 60, 90, ley + 1, ley + 12, Color.Blue), "leyenda");
                Menu(g, "Zoom");
                Assert.True(HayColorEn(Captura(g), 60, 90, ley + 1, ley + 12, Color.Blue), "leyenda con zoom");
            }
        }

        [Fact]
        public void ZoomConservaTituloYBarrasYTermina()
        {
            double[] x = Enumerable.Range(1, 30).Select(i => (double)i).ToArray();
            // Thirty bars with heights cycling 6, 7, 5 (5 + i mod 3).
            using (VentanaPrincipal v = Abre(Serie(SerieGraf.Tipo.BarraOpaca, Color.Blue, x, x.Select(i => 5 + i % 3).ToArray())))
            {
                GraF g = v.grafica;
                g.TituloGraf = new GraF.Titulo("T", new Font("Times New Roman", 14, FontStyle.Bold), new SolidBrush(Color.Black));
                Espera();
                Menu(g, "Zoom");
                Assert.Equal("T", g.TituloGraf.Text);
                Bitmap b = Captura(g);
                // Junto al título no se dibuja otro texto.
                Assert.False(HayColorEn(b, g.Width / 2 + 40, g.Width / 2 + 200, 5, 5 + g.TituloGraf.fuente.Height - 4, Color.Black));
                // Con X hasta 15 quedan 15 barras; las de la 12 en adelante se dibujan con su punto.
                Assert.Equal(15, g.Ejex.VMayor);
                foreach (int i in new[] { 2, 12, 14 })
                    Assert.True(HayColor(b, g.GetX(i), g.GetY(5 + i % 3), Color.Blue), "barra " + i);

                // Otro zoom deja VMayor igual a VMenor en la siguiente serie (1..4 -> 2 -> 1) y aun así termina.
                g.SeriesGrafica.Clear();
                g.SeriesGrafica.Add(Puntos());
                // IsZoom is reset before the new series is drawn and zoomed twice.
                g.IsZoom = false;
                g.Refresh();
                Menu(g, "Zoom");
                Menu(g, "Zoom");
                Assert.Equal(g.Ejex.VMenor, g.Ejex.VMayor);
                // Lo mismo en el eje Y.
                g.Ejey.VMayor = g.Ejey.VMenor;
                Menu(g, "Zoom");
                Assert.Equal(g.Ejey.VMenor, g.Ejey.VMayor);
            }
        }

        [Fact]
        public void ComboColorEligeYDevuelveElColor()
        {
            using (Form f = new Form())
            {
                ComboColor c = new ComboColor();
                c.SetColor(Color.Gold);
                f.Controls.Add(c);
                f.Show();
                // The combo is placed on a shown form and allowed to settle before its value is
                // read.
                Espera();
                Assert.Equal(Color.Gold, c.GetValue());
                c.SetColor(Color.Blue);
                Assert.Equal(Color.Blue, c.GetValue());
                // Un color fuera de la lista se agrega sin abrir el diálogo; "Personalizado" sigue al final.
                int n = c.Items.Count;
                c.SetColor(Color.FromArgb(10, 20, 30));
                Assert.Equal(Color.FromArgb(10, 20, 30), c.GetValue());
                Assert.Equal(n + 1, c.Items.Count);
                Assert.Equal("Personalizado", c.Items[c.Items.Count - 1]);
            }
        }
    }
}
