/*
 * Adds the Análisis menu, which runs distribution fitting, homogeneity tests or outlier detection
 * on the series chosen in the stations tab. Every menu item goes through ConSerie. It reads
 * SerieElegida, refuses when there is no series or no data, shows a wait cursor and turns any
 * exception into a message box. Each analysis fills its tables, redraws the shared grafica when it
 * exists, and then calls MuestraPestaña to open its subtab (0 distributions, 1 homogeneity, 2
 * outliers). IniciaAnalisis must run first, because it creates every control the analyses write
 * to.
 */
using System;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Brisato;
using EvbeTia;
using MathLib;

namespace Climatologia
{
    public partial class VentanaPrincipal
    {
        public ToolStripMenuItem menuAnalisis;
        /// <summary>
        /// Resumen del último ajuste, ordenado por el criterio elegido
        /// </summary>
        public DataGridView tablaResumen;
        /// <summary>
        /// Valores para los periodos de retorno de cada distribución ajustada
        /// </summary>
        public DataGridView tablaPeriodos;
        /// <summary>
        /// Valor crítico de Kolmogorov-Smirnov (5 %) para la muestra ajustada
        /// </summary>
        public Label textoKolmogorov;
        /// <summary>
        /// Tablas de las pruebas de homogeneidad, una por pestaña
        /// </summary>
        public TabControl pestañasHomogeneidad;
        /// <summary>
        /// Datos atípicos de la serie (S = atípico) y serie depurada
        /// </summary>
        public DataGridView tablaAtipicos;
        /// <summary>
        /// Cleaned series from GetSerieDepurada, with dates and values side by side.
        /// </summary>
        public DataGridView tablaDepurada;
        /// <summary>
        /// Result of the last fit, replaced by each AjustaDistribuciones call. The order of its
        /// FDistribuciones sets the column order in tablaPeriodos and which curves are drawn.
        /// </summary>
        public AplicaDistribucionF ajuste;
        /// <summary>
        /// Result of the last outlier run, replaced on each call to Atipicos.
        /// </summary>
        public outilers atipicos;
        /// <summary>
        /// Inner tab control. MuestraPestaña casts its Parent to TabPage, so it must stay placed
        /// directly in a page.
        /// </summary>
        TabControl pestañasAnalisis;
        /// <summary>
        /// Return periods in years. They are the rows of tablaPeriodos and also the last six
        /// abscissas of each fitted curve in the chart.
        /// </summary>
        public static readonly int[] PeriodosRetorno = { 2, 5, 10, 25, 50, 100 };

        /// <summary>
        /// Menú "Análisis" sobre la serie elegida en el panel de estaciones: ajuste de distribuciones,
        /// pruebas de homogeneidad y datos atípicos; una pestaña con los resultados.
        /// </summary>
        partial void IniciaAnalisis()
        {
            menuAnalisis = new ToolStripMenuItem("Análisis");
            // Every item is wrapped in ConSerie, so a missing series and any thrown error are
            // handled in one place.
            menuAnalisis.DropDownItems.Add("Ajuste de distribuciones...", null, (s, e) => ConSerie(DialogoAjuste));
            menuAnalisis.DropDownItems.Add("Pruebas de homogeneidad", null, (s, e) => ConSerie(PruebasHomogeneidad));
            menuAnalisis.DropDownItems.Add("Homogeneidad de las estaciones (tipo de la serie elegida)", null, (s, e) => ConSerie(HomogeneidadEstaciones));
            menuAnalisis.DropDownItems.Add("Datos atípicos", null, (s, e) => ConSerie(Atipicos));
            menuPrincipal.Items.Add(menuAnalisis);

            tablaResumen = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
            tablaPeriodos = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
            textoKolmogorov = new Label { Dock = DockStyle.Top, Height = 20 };
            pestañasHomogeneidad = new TabControl { Dock = DockStyle.Fill };
            tablaAtipicos = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
            tablaDepurada = new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false };
            // Size is set before SplitterDistance in the initializer, so the distance of 330 falls
            // inside the 600-pixel height.
            SplitContainer ajustes = new SplitContainer { Orientation = Orientation.Horizontal, Size = new Size(1000, 600), SplitterDistance = 330 };
            ajustes.Panel1.Controls.Add(tablaResumen);
            // The Fill grid is added before the Top label. WinForms docks later-added controls
            // first, so the label takes its strip and the grid fills what remains.
            ajustes.Panel1.Controls.Add(textoKolmogorov);
            ajustes.Panel2.Controls.Add(tablaPeriodos);
            SplitContainer depura = new SplitContainer { Size = new Size(1000, 600), SplitterDistance = 500 };
            depura.Panel1.Controls.Add(tablaAtipicos);
            depura.Panel2.Controls.Add(tablaDepurada);
            pestañasAnalisis = new TabControl { Dock = DockStyle.Fill };
            pestañasAnalisis.TabPages.Add("Distribuciones");
            pestañasAnalisis.TabPages.Add("Homogeneidad");
            pestañasAnalisis.TabPages.Add("Datos atípicos");
            pestañasAnalisis.TabPages[0].Controls.Add(ajustes);
            pestañasAnalisis.TabPages[1].Controls.Add(pestañasHomogeneidad);
            pestañasAnalisis.TabPages[2].Controls.Add(depura);
            AgregaPestaña("Análisis", pestañasAnalisis);
        }

        void ConSerie(Action<Serie> accion)
        {
            // Null when no station row or series item is selected, or the selected index falls
            // outside the station's series.
            Serie s = SerieElegida;
            if (s == null || s.Datos == null)
            {
                MessageBox.Show(this, "Elija una serie en la pestaña Estaciones.", "Análisis");
                return;
            }
            try
            {
                Cursor = Cursors.WaitCursor;
                accion(s);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, ex.Message, "Análisis");
            }
            finally
            {
                // Runs in finally, so the cursor comes back even when the action throws.
                Cursor = Cursors.Default;
            }
        }

        void MuestraPestaña(int i)
        {
            // Selects subtab i of the analysis tabs and then brings forward the page that holds
            // them.
            pestañasAnalisis.SelectedIndex = i;
            pestañas.SelectedTab = (TabPage)pestañasAnalisis.Parent;
        }

        /// <summary>
        /// Diálogo del ajuste: distribuciones, criterio de orden (CriterioBAj) y probabilidad P de la
        /// primera población de las distribuciones dobles.
        /// </summary>
        void DialogoAjuste(Serie serie)
        {
            Form f = new Form { Text = "Ajuste de distribuciones", Size = new Size(360, 520), FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterParent };
            CheckedListBox distribuciones = new CheckedListBox { CheckOnClick = true };
            // One item per Distribuciones value, all checked at the start. The list follows
            // Enum.GetValues order, and sel is built by position in the same order.
            foreach (Distribuciones d in Enum.GetValues(typeof(Distribuciones)))
                distribuciones.Items.Add(AplicaDistribucionF.GetNameDi(d), true);
            distribuciones.SetBounds(10, 10, 325, 300);
            ComboBox criterio = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            // The selected index is later cast to CriterioBAj, which assumes the enum values run
            // 0, 1, 2 in name order.
            criterio.Items.AddRange(Enum.GetNames(typeof(CriterioBAj)));
            criterio.SelectedIndex = 0;
            // P goes from 0.05 to 0.95 in steps of 0.05 and starts at 0.8.
            NumericUpDown p = new NumericUpDown { Minimum = 0.05M, Maximum = 0.95M, Increment = 0.05M, DecimalPlaces = 2, Value = 0.8M };
            CheckBox optimiza = new CheckBox { Text = "Buscar la P de las dobles (hasta 0.95)", Checked = true };
            Button aceptar = new Button { Text = "Ajustar", DialogResult = DialogResult.OK };
            f.Controls.Add(distribuciones);
            f.Controls.Add(new Label { Text = "Criterio", Left = 10, Top = 323, Width = 100 });
            criterio.SetBounds(115, 320, 220, criterio.Height);
            f.Controls.Add(criterio);
            f.Controls.Add(new Label { Text = "P (dobles)", Left = 10, Top = 358, Width = 100 });
            p.SetBounds(115, 355, 80, p.Height);
            f.Controls.Add(p);
            optimiza.SetBounds(10, 390, 325, 25);
            f.Controls.Add(optimiza);
            aceptar.SetBounds(245, 430, 90, 25);
            f.Controls.Add(aceptar);
            f.AcceptButton = aceptar;
            // Closing or cancelling the dialog returns without fitting.
            if (f.ShowDialog(this) != DialogResult.OK)
                return;
            // One flag per list item: true when that distribution is checked.
            bool[] sel = Enumerable.Range(0, distribuciones.Items.Count).Select(i => distribuciones.GetItemChecked(i)).ToArray();
            AjustaDistribuciones(serie, sel, (CriterioBAj)criterio.SelectedIndex, (double)p.Value, optimiza.Checked);
        }

        /// <summary>
        /// Ajusta las distribuciones elegidas a la serie (AplicaDistribucionF), muestra el Resumen ordenado
        /// por el criterio y los valores para T = 2, 5, 10, 25, 50 y 100 años, y dibuja la serie con las
        /// tres mejores distribuciones contra el periodo de retorno en la gráfica.
        /// </summary>
        public void AjustaDistribuciones(Serie serie, bool[] sel, CriterioBAj criterio, double p, bool optimizaDobles)
        {
            ajuste = new AplicaDistribucionF(serie.Datos, 2, p, criterio, sel, 100, 0.0003, 0.000004);
            // The P search runs only when requested and at least one fitted type name contains
            // "Doble". It searches from the chosen p up to 0.95, and Ordena is called again so the
            // order follows the criterion after the search.
            if (optimizaDobles && ajuste.FDistribuciones.Any(d => d.Tipo.ToString().Contains("Doble")))
            {
                ajuste.OptimizaDosP(p, 0.95, true);
                ajuste.Ordena(criterio);
            }
            tablaResumen.DataSource = ajuste.Resumen;
            // Rounds the critical D to three decimals; for example, 0.29412 is shown as 0.294.
            textoKolmogorov.Text = "N = " + ajuste.SerieT.N + "   D crítica de Kolmogorov-Smirnov (5 %): " + Math.Round(ajuste.KolmogorovLim, 3);

            // One row per return period and one column per fitted distribution. Two distributions
            // with the same name would make Columns.Add throw, and ConSerie would report it.
            DataTable periodos = new DataTable();
            periodos.Columns.Add("T (años)", typeof(int));
            foreach (int t in PeriodosRetorno)
                periodos.Rows.Add(t);
            for (int n = 0; n < ajuste.FDistribuciones.Count; n++)
            {
                string nombre = ajuste.GetName(ajuste.FDistribuciones[n].Tipo);
                periodos.Columns.Add(nombre, typeof(double));
                // Extrapola returns one row per entry of PeriodosRetorno in the same order; its
                // column 1 holds the value that is copied.
                DataTable valores = ajuste.Extrapola(PeriodosRetorno, n);
                for (int i = 0; i < PeriodosRetorno.Length; i++)
                    periodos.Rows[i][nombre] = valores.Rows[i][1];
            }
            tablaPeriodos.DataSource = periodos;

            if (grafica != null)
            {
                grafica.SeriesGrafica.Clear();
                int N = ajuste.SerieT.N;
                // Weibull plotting positions T = (N+1)/m for rank m = 1..N. With N = 9, m = 1
                // gives 10 years and m = 9 gives about 1.11. They are paired with SerieT.Datos in
                // its stored order.
                double[] tr = Enumerable.Range(1, N).Select(m => (N + 1.0) / m).ToArray();
                grafica.SeriesGrafica.Add(new SerieGraf { Name = "Serie", tipo = SerieGraf.Tipo.LineaPoint, _Color = Color.Black, Xval = tr, Yval = ajuste.SerieT.Datos.ToArray() });
                Color[] colores = { Color.Red, Color.Blue, Color.Green };
                // Ten abscissas: 1.01, 1.1, 1.25 and 1.5, then 2, 5, 10, 25, 50 and 100. The extra
                // low points fill the short end of the logarithmic axis.
                double[] tc = new double[] { 1.01, 1.1, 1.25, 1.5 }.Concat(PeriodosRetorno.Select(t => (double)t)).ToArray();
                int k = 0;
                // Takes the first three distributions with an empty ErroresSt, in the order set by
                // the criterion. Take(3) keeps k inside the three-element colores array.
                foreach (Distribucion d in ajuste.FDistribuciones.Where(d => d.ErroresSt == "").Take(3))
                {
                    grafica.SeriesGrafica.Add(new SerieGraf { Name = ajuste.GetName(d.Tipo), tipo = SerieGraf.Tipo.Linea, _Color = colores[k++], Whidt = 2, Xval = tc, Yval = tc.Select(t => Math.Round(d.GetExtrapol(t), 2)).ToArray() });
                }
                grafica.TituloX.Text = "Periodo de retorno (años)";
                grafica.TituloY.Text = serie.parametro.ToString();
                // Return period is plotted on a log axis. Atipicos and MuestraSerie set it back to
                // arithmetic.
                grafica.EjeH.Escala = GraF.escala.Logaritmica;
                grafica.Refresh();
            }
            MuestraPestaña(0);
        }

        /// <summary>
        /// Pruebas de homogeneidad de MathLib sobre la serie: una tabla por prueba.
        /// </summary>
        public void PruebasHomogeneidad(Serie serie)
        {
            // Dates serve as the x values of every test.
            double[] x = serie.Fechas, y = serie.Datos;
            // Tabs from the previous test run are removed, so only the current results are shown.
            pestañasHomogeneidad.TabPages.Clear();
            AgregaPrueba("Helmert", ConsistenciaGetTable.Helmert(x, y));
            AgregaPrueba("Secuencias", ConsistenciaGetTable.Secuencias(x, y));
            AgregaPrueba("Mann-Kendall", ConsistenciaGetTable.ManKendall(x, y));
            AgregaPrueba("Anderson", ConsistenciaGetTable.Anderson(x, y));
            AgregaPrueba("t de Student", ConsistenciaGetTable.TStudent(x, y));
            AgregaPrueba("Cramer", ConsistenciaGetTable.Cramer(x, y));
            MuestraPestaña(1);
        }

        /// <summary>
        /// Pruebas de homogeneidad de las series del mismo parámetro, tipo y temporalidad en todas las estaciones
        /// (Estaciones.CalculaConsistencia): un renglón por estadístico, una columna por estación.
        /// </summary>
        public void HomogeneidadEstaciones(Serie serie)
        {
            pestañasHomogeneidad.TabPages.Clear();
            // A single table that compares all stations for the parameter, type and temporality of
            // the chosen series.
            AgregaPrueba("Estaciones", estaciones.CalculaConsistencia(serie.parametro, serie.TipoS, serie.temporalidad));
            MuestraPestaña(1);
        }

        void AgregaPrueba(string titulo, DataTable tabla)
        {
            TabPage pagina = new TabPage(titulo);
            // Each test gets its own read-only grid bound directly to the returned table.
            pagina.Controls.Add(new DataGridView { Dock = DockStyle.Fill, ReadOnly = true, AllowUserToAddRows = false, DataSource = tabla });
            pestañasHomogeneidad.TabPages.Add(pagina);
        }

        /// <summary>
        /// Datos atípicos (outilers) de una serie anual o mensual y la serie depurada.
        /// </summary>
        public void Atipicos(Serie serie)
        {
            atipicos = new outilers(serie);
            DataTable t = new DataTable();
            t.Columns.Add("Fecha", typeof(double));
            t.Columns.Add("Dato", typeof(double));
            t.Columns.Add("Atípico", typeof(string));
            for (int i = 0; i < serie.Datos.Length; i++)
            {
                string r;
                // Monthly outlier results are kept per month, so the row is found through that
                // month's subseries instead of position i.
                if (serie.temporalidad == Temporalidad.Mensual)
                {
                    // Reads the month from the hundredths of the date. For 1985.07, 100 × 0.07
                    // gives 7, so index 6 is used. Round absorbs floating error such as 6.9999999.
                    int mes = (int)Math.Round(100 * (serie.Fechas[i] - Math.Truncate(serie.Fechas[i])));
                    r = atipicos.ResultadosMes[mes - 1][Estadistica.GetIndex(atipicos.SeriesMes[mes - 1].Fechas, serie.Fechas[i])];
                }
                else
                    r = atipicos.Resultado[i];
                t.Rows.Add(serie.Fechas[i], serie.Datos[i], r);
            }
            tablaAtipicos.DataSource = t;
            // Item1 holds the dates of the cleaned series and Item2 holds its values.
            Tuple<double[], double[]> depurada = atipicos.GetSerieDepurada();
            DataTable d = new DataTable();
            d.Columns.Add("Fecha", typeof(double));
            d.Columns.Add("Dato", typeof(double));
            for (int i = 0; i < depurada.Item1.Length; i++)
                d.Rows.Add(depurada.Item1[i], depurada.Item2[i]);
            tablaDepurada.DataSource = d;
            if (grafica != null)
            {
                grafica.SeriesGrafica.Clear();
                // Switches back to a linear axis, because the distribution fit leaves it
                // logarithmic.
                grafica.EjeH.Escala = GraF.escala.Aritmetica;
                grafica.SeriesGrafica.Add(new SerieGraf { Name = "Serie", tipo = SerieGraf.Tipo.LineaPoint, _Color = Color.Black, Xval = serie.Fechas, Yval = serie.Datos });
                // The cleaned curve is drawn only when it has points.
                if (depurada.Item1.Length > 0)
                    grafica.SeriesGrafica.Add(new SerieGraf { Name = "Depurada", tipo = SerieGraf.Tipo.LineaPoint, _Color = Color.Blue, Xval = depurada.Item1, Yval = depurada.Item2 });
                grafica.TituloX.Text = "Fecha";
                grafica.Refresh();
            }
            MuestraPestaña(2);
        }
    }
}
