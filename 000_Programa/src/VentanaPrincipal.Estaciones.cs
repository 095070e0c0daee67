/*
 * Searches for stations around a point or opens them from a .est file, then lets the user browse
 * their series and distance or correlation matrices. The estaciones field is the state shared by
 * the catalog, the series list, the matrices and the Análisis menu. BuscaEstaciones or
 * AbreEstaciones replaces it. MuestraEstaciones then binds the catalog and errors and rebuilds the
 * series list. Changing the catalog row rebuilds the list, and choosing a list item shows that
 * series in the table, the statistics line and the chart. EstacionElegida matches the row by
 * station code, and SerieElegida uses the list index as an index into that station's Series.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Brisato;
using MathLib;

namespace Climatologia
{
    public partial class VentanaPrincipal
    {
        /// <summary>
        /// Top-level menu holding search, open, save and the Matrices submenu.
        /// </summary>
        public ToolStripMenuItem menuEstaciones;
        /// <summary>
        /// Estaciones de la última búsqueda (o del archivo abierto)
        /// </summary>
        public Estaciones estaciones;
        /// <summary>
        /// Catalog of the loaded stations. EstacionElegida reads its first column as the station
        /// code.
        /// </summary>
        public DataGridView tablaCatalogo;
        /// <summary>
        /// Load errors of the current estaciones, one per line.
        /// </summary>
        public TextBox textoErrores;
        /// <summary>
        /// Item i describes est.Series[i] of the selected station; SerieElegida depends on that
        /// match.
        /// </summary>
        public ListBox listaSeries;
        /// <summary>
        /// Rows of the selected series from SerieToTable.
        /// </summary>
        public DataGridView tablaSerie;
        public Label textoEstadisticos;
        /// <summary>
        /// Result of the last Matrices command.
        /// </summary>
        public DataGridView tablaMatriz;
        /// <summary>
        /// Subtab 0 shows series and subtab 1 shows the matrix; MuestraSerie and MuestraMatriz
        /// switch between them.
        /// </summary>
        TabControl pestañasEstaciones;
        /// <summary>
        /// Tema de puntos (shapefile) de la última búsqueda
        /// </summary>
        public string temaEstaciones;

        /// <summary>
        /// Menú "Estaciones" y pestaña con el catálogo, los errores de carga, las series de la estación elegida
        /// (tabla, estadísticos, porcentaje de llenado) y las matrices.
        /// </summary>
        partial void IniciaEstaciones()
        {
            menuEstaciones = new ToolStripMenuItem("Estaciones");
            menuEstaciones.DropDownItems.Add("Buscar estaciones...", null, (s, e) => DialogoBusqueda());
            menuEstaciones.DropDownItems.Add("Abrir estaciones...", null, (s, e) =>
            {
                OpenFileDialog d = new OpenFileDialog { Filter = "Estaciones (*.est)|*.est" };
                if (d.ShowDialog(this) == DialogResult.OK)
                    Ejecuta(() => AbreEstaciones(d.FileName));
            });
            menuEstaciones.DropDownItems.Add("Guardar estaciones...", null, (s, e) =>
            {
                SaveFileDialog d = new SaveFileDialog { Filter = "Estaciones (*.est)|*.est" };
                // Without loaded stations the save dialog is never shown.
                if (estaciones != null && d.ShowDialog(this) == DialogResult.OK)
                    Ejecuta(() => GuardaEstaciones(d.FileName));
            });
            ToolStripMenuItem matrices = new ToolStripMenuItem("Matrices");
            // Each matrix runs through Ejecuta, so a failure, including one with no stations
            // loaded, is shown as a message.
            matrices.DropDownItems.Add("Distancias 2D (km)", null, (s, e) => Ejecuta(() => MuestraMatriz(estaciones.CalculaMatDist2D(Unidades.Metros))));
            matrices.DropDownItems.Add("Distancias euclidianas (km)", null, (s, e) => Ejecuta(() => MuestraMatriz(estaciones.CalculaMatDistEuclidiana(Unidades.Metros))));
            matrices.DropDownItems.Add("Inversos de distancia", null, (s, e) => Ejecuta(() => MuestraMatriz(estaciones.CalculaMatIv())));
            matrices.DropDownItems.Add("Inversos de distancia euclidiana", null, (s, e) => Ejecuta(() => MuestraMatriz(estaciones.CalculaMatIDE())));
            // The last two matrices take the parameter, type and temporality from the currently
            // selected series.
            matrices.DropDownItems.Add("Correlación (tipo de la serie elegida)", null, (s, e) => Ejecuta(() => MuestraMatriz(estaciones.CalculaMatCorr(SerieElegida.parametro, SerieElegida.TipoS, SerieElegida.temporalidad))));
            matrices.DropDownItems.Add("Razón de medias (tipo de la serie elegida)", null, (s, e) => Ejecuta(() => MuestraMatriz(estaciones.CalculaVarMedias(SerieElegida.parametro, SerieElegida.TipoS, SerieElegida.temporalidad))));
            menuEstaciones.DropDownItems.Add(matrices);
            menuPrincipal.Items.Add(menuEstaciones);

            tablaCatalogo = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, SelectionMode = DataGridViewSelectionMode.FullRowSelect, MultiSelect = false };
            textoErrores = new TextBox { Dock = DockStyle.Bottom, Height = 70, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical };
            listaSeries = new ListBox { Dock = DockStyle.Left, Width = 260 };
            tablaSerie = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
            textoEstadisticos = new Label { Dock = DockStyle.Bottom, Height = 40 };
            tablaMatriz = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
            // A new catalog row rebuilds the series list, which drops the old selection.
            tablaCatalogo.SelectionChanged += (s, e) => MuestraSeries();
            // SerieElegida is checked first because the list can fire with nothing selected, for
            // example while it is cleared.
            listaSeries.SelectedIndexChanged += (s, e) => Ejecuta(() => { if (SerieElegida != null) MuestraSerie(SerieElegida); });

            Panel catalogo = new Panel { Dock = DockStyle.Fill };
            catalogo.Controls.Add(tablaCatalogo);
            // The Fill grid is added before the Bottom error box, so the box docks first and the
            // grid takes the rest.
            catalogo.Controls.Add(textoErrores);
            Panel serie = new Panel { Dock = DockStyle.Fill };
            serie.Controls.Add(tablaSerie);
            serie.Controls.Add(textoEstadisticos);
            // The Fill table goes in first, then the Bottom label and the Left list; the last two
            // dock first and the table fills the rest.
            serie.Controls.Add(listaSeries);
            pestañasEstaciones = new TabControl { Dock = DockStyle.Fill };
            pestañasEstaciones.TabPages.Add("Series");
            pestañasEstaciones.TabPages.Add("Matriz");
            pestañasEstaciones.TabPages[0].Controls.Add(serie);
            pestañasEstaciones.TabPages[1].Controls.Add(tablaMatriz);
            // Size comes before SplitterDistance so the distance of 220 fits within the height.
            SplitContainer division = new SplitContainer { Orientation = Orientation.Horizontal, Size = new Size(1000, 600), SplitterDistance = 220 };
            division.Panel1.Controls.Add(catalogo);
            division.Panel2.Controls.Add(pestañasEstaciones);
            AgregaPestaña("Estaciones", division);
        }

        /// <summary>
        /// Busca las estaciones del radio (km) alrededor del punto (longitud oeste negativa y latitud, o UTM de la zona)
        /// en la base elegida de las tablas locales; muestra el catálogo y los errores, y el tema de puntos se abre en el mapa.
        /// </summary>
        public void BuscaEstaciones(PointF punto, SistemaReferencia sistema, int zona, double radioKm, bool[] parametros, BasesDatos baseDatos)
        {
            // The radius in km becomes whole meters: 20 km gives 20000. The other constant
            // arguments are passed as they stand.
            estaciones = new Estaciones(punto, (int)(radioKm * 1000), parametros, sistema, zona, baseDatos, basesclimatologicas.FuenteDatos.Local, 0, Unidades.Metros, new int[] { 20, 80 }, 2, "");
            MuestraEstaciones(estaciones.Catalogo);
            // Reset first, so the field stays null when the search finds no locations.
            temaEstaciones = null;
            if (estaciones.Ubicaciones.Count > 0)
            {
                // Writes a point shapefile into an "estaciones" folder under the temp path. The
                // first eight hex digits of a new Guid give each search its own file name.
                string carpeta = Path.Combine(Path.GetTempPath(), "estaciones");
                Directory.CreateDirectory(carpeta);
                temaEstaciones = Path.Combine(carpeta, "estaciones_" + Guid.NewGuid().ToString("N").Substring(0, 8) + ".shp");
                estaciones.CreaTema(temaEstaciones, estaciones.Catalogo);
                AbreCapaMapa(temaEstaciones);
            }
        }

        public void GuardaEstaciones(string ruta)
        {
            // Writes the serialized stations, replacing any file at that path.
            File.WriteAllBytes(ruta, estaciones.ToBits());
        }

        public void AbreEstaciones(string ruta)
        {
            // Rebuilds the catalog from EstacionesT, with Codigo first so EstacionElegida can read
            // it back.
            estaciones = new Estaciones(File.ReadAllBytes(ruta), 2);
            DataTable t = new DataTable();
            t.Columns.Add("Codigo");
            t.Columns.Add("Nombre");
            t.Columns.Add("X", typeof(double));
            t.Columns.Add("Y", typeof(double));
            t.Columns.Add("Altitud", typeof(double));
            foreach (Estacion est in estaciones.EstacionesT)
            {
                // Coordinates are taken in the reference system the file was saved with.
                Ubicacion u = estaciones.SistemaRef == SistemaReferencia.UTMWGS84 ? est.CoorUTM : est.CoorGeo;
                t.Rows.Add(est.Codigo, est.Name, u.X, u.Y, u.Z);
            }
            MuestraEstaciones(t);
        }

        void MuestraEstaciones(DataTable catalogo)
        {
            tablaCatalogo.DataSource = catalogo;
            // A null error list shows as empty text.
            textoErrores.Text = string.Join(Environment.NewLine, estaciones.Errores ?? Enumerable.Empty<string>());
            // Refreshes the series list for the row that is now current.
            MuestraSeries();
        }

        /// <summary>
        /// Estación del renglón elegido del catálogo (las estaciones están ordenadas por código)
        /// </summary>
        public Estacion EstacionElegida
        {
            get
            {
                // Null before any load and when no catalog row is current.
                if (estaciones == null || tablaCatalogo.CurrentRow == null)
                    return null;
                string codigo = tablaCatalogo.CurrentRow.Cells[0].Value?.ToString();
                // Matches by code as text. An empty first cell yields a null code, which generally
                // finds no station.
                return estaciones.EstacionesT.FirstOrDefault(e => e.Codigo == codigo);
            }
        }

        public Serie SerieElegida
        {
            get
            {
                Estacion est = EstacionElegida;
                // Rejects a missing station and any list index outside that station's Series.
                if (est == null || listaSeries.SelectedIndex < 0 || listaSeries.SelectedIndex >= est.Series.Count)
                    return null;
                return est.Series[listaSeries.SelectedIndex];
            }
        }

        void MuestraSeries()
        {
            // Cleared even when no station is selected, so the list never keeps another station's
            // series.
            listaSeries.Items.Clear();
            Estacion est = EstacionElegida;
            if (est == null)
                return;
            // Labels are added in Series order, so list index and series index stay equal.
            foreach (Serie s in est.Series)
                listaSeries.Items.Add(s.parametro + " " + s.temporalidad + " " + s.TipoS);
        }

        /// <summary>
        /// Tabla de la serie (SerieToTable), sus estadísticos (SetParam) y su porcentaje de llenado
        /// </summary>
        public void MuestraSerie(Serie s)
        {
            tablaSerie.DataSource = s.SerieToTable();
            // SetParam is called before Media, desv, asimetria and kurtosis are read below.
            s.SetParam();
            textoEstadisticos.Text = string.Format("Media {0:0.##}  Desv. est. {1:0.##}  Asimetría {2:0.###}  Curtosis {3:0.###}  Llenado {4:0.##} %",
                s.Media, s.desv, s.asimetria, s.kurtosis, s.GetPorcLlenado());
            // Brings the series subtab forward in case the matrix subtab was showing.
            pestañasEstaciones.SelectedIndex = 0;
            if (grafica != null)
            {
                // Eje X en años: año + fracción del año de cada fecha de la serie
                double[] x = s.GetFechasDT().Select(d => d.Year + (d.DayOfYear - 1) / 365.25).ToArray();
                grafica.SeriesGrafica.Clear();
                // Resets the axis to linear, because the distribution fit may have left it
                // logarithmic.
                grafica.EjeH.Escala = EvbeTia.GraF.escala.Aritmetica;
                grafica.SeriesGrafica.Add(new EvbeTia.SerieGraf { Name = s.Name + " " + s.parametro + " " + s.TipoS, tipo = EvbeTia.SerieGraf.Tipo.LineaPoint, _Color = Color.Blue, Xval = x, Yval = s.Datos });
                grafica.TituloGraf = new EvbeTia.GraF.Titulo("Estación " + s.estacion.Codigo + " " + s.estacion.Name + ": " + s.parametro + " " + s.temporalidad + " " + s.TipoS, new Font("Times New Roman", 11, FontStyle.Bold), new SolidBrush(Color.Black));
                grafica.TituloX.Text = "Año";
                grafica.TituloY.Text = s.parametro.ToString();
                grafica.Refresh();
            }
        }

        public void MuestraMatriz(DataTable matriz)
        {
            tablaMatriz.DataSource = matriz;
            // Switches to the matrix subtab so the new result is visible.
            pestañasEstaciones.SelectedIndex = 1;
        }

        /// <summary>
        /// Shows any exception from the action as a message titled "Estaciones" instead of letting
        /// it escape the event handler.
        /// </summary>
        void Ejecuta(Action accion)
        {
            try
            {
                accion();
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Estaciones");
            }
        }

        /// <summary>
        /// Diálogo de búsqueda: punto, sistema y zona, radio, parámetros y base.
        /// </summary>
        void DialogoBusqueda()
        {
            Form f = new Form { Text = "Buscar estaciones", Size = new Size(360, 430), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent };
            ComboBox sistema = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            sistema.Items.AddRange(new object[] { "Geográficas (lon, lat)", "UTM (X, Y)" });
            sistema.SelectedIndex = 0;
            // The default coordinates are parsed later with the invariant culture, so a decimal
            // point is expected and not a comma.
            TextBox x = new TextBox { Text = "-99.1332" }, y = new TextBox { Text = "19.4326" };
            NumericUpDown zona = new NumericUpDown { Minimum = 1, Maximum = 60, Value = 14 };
            NumericUpDown radio = new NumericUpDown { Minimum = 1, Maximum = 1000, Value = 20 };
            CheckedListBox parametros = new CheckedListBox { Height = 110, CheckOnClick = true };
            parametros.Items.AddRange(Enum.GetNames(typeof(basesclimatologicas.parametrosclimatologicos)));
            // The first parameter starts checked.
            parametros.SetItemChecked(0, true);
            ComboBox baseDatos = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            baseDatos.Items.AddRange(Enum.GetNames(typeof(BasesDatos)));
            baseDatos.SelectedIndex = 0;
            Button aceptar = new Button { Text = "Buscar", DialogResult = DialogResult.OK };
            Control[] campos = { sistema, x, y, zona, radio, parametros, baseDatos };
            string[] nombres = { "Sistema", "X / longitud", "Y / latitud", "Zona UTM", "Radio (km)", "Parámetros", "Base" };
            int top = 10;
            // Lays out one label and field per row: the label is 3 px lower than the field, and
            // the next row starts 8 px below the field's height.
            for (int i = 0; i < campos.Length; i++)
            {
                f.Controls.Add(new Label { Text = nombres[i], Left = 10, Top = top + 3, Width = 100 });
                campos[i].SetBounds(115, top, 210, campos[i].Height);
                f.Controls.Add(campos[i]);
                top += campos[i].Height + 8;
            }
            aceptar.SetBounds(235, top + 5, 90, 25);
            f.Controls.Add(aceptar);
            f.AcceptButton = aceptar;
            if (f.ShowDialog(this) != DialogResult.OK)
                return;
            try
            {
                bool[] p = Enumerable.Range(0, parametros.Items.Count).Select(i => parametros.GetItemChecked(i)).ToArray();
                // A comma decimal or other non-numeric text throws FormatException, which the
                // general catch shows.
                PointF punto = new PointF(float.Parse(x.Text, System.Globalization.CultureInfo.InvariantCulture), float.Parse(y.Text, System.Globalization.CultureInfo.InvariantCulture));
                // Index 0 means geographic coordinates, anything else UTM. The base index is cast
                // straight to BasesDatos.
                BuscaEstaciones(punto, sistema.SelectedIndex == 0 ? SistemaReferencia.Geograficas : SistemaReferencia.UTMWGS84, (int)zona.Value, (double)radio.Value, p, (BasesDatos)baseDatos.SelectedIndex);
                // An empty result gets its own notice, because an empty catalog gives no other
                // sign.
                if (estaciones.EstacionesT.Count == 0)
                    MessageBox.Show(this, "No hay estaciones en el área de búsqueda.", "Estaciones");
            }
            catch (ArgumentException)
            {
                // Estaciones ya avisó que la carpeta de las tablas no existe
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Estaciones");
            }
        }
    }
}
