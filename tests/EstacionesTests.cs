/*
 * Tests station search, the catalog, distance and series matrices, series tables and the
 * decimal-date helpers against the local sample data. Busca creates and shows a VentanaPrincipal
 * and runs a search around a point. A timer then closes and counts every other form that opens, so
 * modal messages never block the test. Elige and Clic drive that window by choosing a catalog row
 * and a series, or by clicking menuEstaciones items matched by text prefix. The static Avisos
 * counter is shared by all windows Busca creates. The three classes share one non-parallel
 * collection because forms, message boxes and buscar.Carpeta are process-wide.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using basesclimatologicas;
using Brisato;
using Climatologia;
using MathLib;
using Xunit;

namespace Climatologia.Tests
{
    // Ventanas y avisos propios, y buscar.Carpeta cambia: sin otras pruebas en paralelo.
    [CollectionDefinition("Estaciones", DisableParallelization = true)]
    public class ColeccionEstaciones { }

    // Datos: la muestra de basesclimatologicas/datos (Primaria: 9001 Tacubaya, 9002 Coyoacán, 9003 Tlalpan
    // sólo lluvia, 15001 Toluca; Secundaria: 9101 Xochimilco). Los esperados salen de las tablas de texto.
    [Collection("Estaciones")]
    public class EstacionesTests
    {
        /// <summary>
        /// Nine parameter flags passed to every search; only positions 0 and 3 are set.
        /// </summary>
        internal static readonly bool[] LluviaYTmax = { true, false, false, true, false, false, false, false, false };
        /// <summary>
        /// X is longitude and Y latitude, in geographic degrees.
        /// </summary>
        internal static readonly PointF Zocalo = new PointF(-99.1332f, 19.4326f);

        /// <summary>
        /// Incremented by the timer of every window Busca creates and never reset, so tests only
        /// compare values before and after an action.
        /// </summary>
        internal static int Avisos;

        /// <summary>
        /// The caller owns the returned window and must dispose it; the timer is disposed with it.
        /// </summary>
        internal static VentanaPrincipal Busca(PointF punto, SistemaReferencia sistema, BasesDatos b = BasesDatos.Primaria)
        {
            VentanaPrincipal v = new VentanaPrincipal();
            // Un aviso de error (MessageBox) no debe quedar esperando: se cierra y se cuenta
            Timer t = new Timer { Interval = 300 };
            // A Windows Forms timer ticks on the UI thread only while messages are pumped, that is
            // during DoEvents or a modal message loop.
            t.Tick += (s, e) =>
            {
                // ToList takes a copy because closing a form changes Application.OpenForms during
                // the loop.
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(x => !(x is VentanaPrincipal)).ToList()) { Avisos++; f.Close(); }
            };
            // Disposing the timer with the window stops it from closing forms opened by later
            // tests.
            v.Disposed += (s, e) => t.Dispose();
            t.Start();
            // Sin la cascada de Mono (cada ventana nueva más abajo): las de otras pruebas no salen de la pantalla
            v.StartPosition = FormStartPosition.Manual;
            v.Location = Point.Empty;
            v.Show();
            // Lets pending window messages, timer ticks included, run before the search starts.
            Application.DoEvents();
            // 14 is the UTM zone and 20 the radius in km, matching the distances checked in the
            // tests below.
            v.BuscaEstaciones(punto, sistema, 14, 20, LluviaYTmax, b);
            // Pumps messages again so grids and the map refresh and any message raised by the
            // search is closed before the asserts.
            Application.DoEvents();
            return v;
        }

        static string[] Codigos(DataGridView g)
        {
            // Reads the first column of the grid's DataTable as text; the cast fails if the grid
            // is bound to anything else.
            return ((DataTable)g.DataSource).Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray();
        }

        /// <summary>
        /// Each path step takes the first drop-down item whose text starts with it, and First
        /// throws if none does. "Inversos de distancia" also matches "Inversos de distancia
        /// euclidiana", so menu order decides which item is clicked.
        /// </summary>
        static void Clic(VentanaPrincipal v, params string[] ruta)
        {
            ToolStripMenuItem m = v.menuEstaciones;
            foreach (string t in ruta)
                m = m.DropDownItems.OfType<ToolStripMenuItem>().First(i => i.Text.StartsWith(t));
            m.PerformClick();
        }

        /// <summary>
        /// Makes the row with the given code current, then selects the series by its listed text.
        /// IndexOf gives -1 for text not in the list, which clears the selection.
        /// </summary>
        static void Elige(VentanaPrincipal v, string codigo, string serie)
        {
            v.tablaCatalogo.CurrentCell = v.tablaCatalogo.Rows.Cast<DataGridViewRow>().First(r => r.Cells[0].Value.ToString() == codigo).Cells[0];
            int avisos = Avisos;
            v.listaSeries.SelectedIndex = v.listaSeries.Items.IndexOf(serie);
            Application.DoEvents();
            // Avisos only grows from timer ticks during DoEvents, so equality means selecting the
            // series raised no message.
            Assert.Equal(avisos, Avisos);
        }

        [Fact]
        public void BuscarEstacionesDaCatalogoErroresYTemaDePuntos()
        {
            using (VentanaPrincipal v = Busca(Zocalo, SistemaReferencia.Geograficas))
            {
                Assert.Contains(v.menuPrincipal.Items.Cast<ToolStripItem>(), i => i.Text == "Estaciones");
                // Toluca queda a unos 55 km: fuera del radio de 20 km
                Assert.Equal(new[] { "9001", "9002", "9003" }, Codigos(v.tablaCatalogo));
                // The error text must name 9003 and Temp_max, since a maximum temperature series
                // is requested for a rain-only station.
                Assert.Contains("9003", v.textoErrores.Text);
                Assert.Contains("Temp_max", v.textoErrores.Text);
                // El tema de puntos se abre en el mapa con el catálogo como tabla de atributos
                selroria.MapaF.MapLayer capa = v.mapa.SelectedMap.Layers.Single();
                // One point shape per catalog row.
                Assert.Equal(3, capa.ShapeFile.Layers.Length);
                Assert.Equal(3, capa.AtribTable.Rows.Count);
                // Reopens the shapefile written at temaEstaciones to check what was saved on disk.
                using (ShapeRW.Shapefile tema = new ShapeRW.Shapefile(v.temaEstaciones))
                {
                    Assert.Equal(3, tema.Layers.Length);
                    // The shapefile stores west longitude as negative X, while Estacion.CoorGeo.X
                    // holds 99.1967 (see the saving test).
                    Assert.Equal(-99.1967, tema.Layers[0].punto.X, 3);
                    Assert.Equal(19.4033, tema.Layers[0].punto.Y, 3);
                }
            }
            // El mismo punto en UTM zona 14 y la base secundaria
            using (VentanaPrincipal v = Busca(new PointF(486017.3f, 2148700.2f), SistemaReferencia.UTMWGS84))
                Assert.Equal(new[] { "9001", "9002", "9003" }, Codigos(v.tablaCatalogo));
            // Only 9101 of the secondary base lies within the radius.
            using (VentanaPrincipal v = Busca(Zocalo, SistemaReferencia.Geograficas, BasesDatos.Secundaria))
                Assert.Equal(new[] { "9101" }, Codigos(v.tablaCatalogo));
        }

        [Fact]
        public void GuardarYAbrirElConjuntoDeEstaciones()
        {
            // GetTempFileName creates an empty file, which GuardaEstaciones writes over.
            string archivo = Path.GetTempFileName();
            using (VentanaPrincipal v = Busca(Zocalo, SistemaReferencia.Geograficas))
            {
                // The series total is taken before saving so the reloaded set can be compared with
                // it.
                int series = v.estaciones.EstacionesT.Sum(e => e.Series.Count);
                v.GuardaEstaciones(archivo);
                // Reopening replaces the stations and catalog in the same window.
                v.AbreEstaciones(archivo);
                Assert.Equal(new[] { "9001", "9002", "9003" }, Codigos(v.tablaCatalogo));
                Assert.Equal(series, v.estaciones.EstacionesT.Sum(e => e.Series.Count));
                Estacion e1 = v.estaciones.EstacionesT[0];
                Assert.Equal("Tacubaya", e1.Name);
                Assert.Equal(99.1967, e1.CoorGeo.X, 4);
                Serie s = e1.Series.First(x => x.temporalidad == Temporalidad.Mensual && x.TipoS == Tipo.Totales && x.parametro == Parametro.Precipitacion);
                // 1990.01 is January 1990 in the year + month/100 encoding.
                Assert.Equal(1990.01, s.Fechas[0], 6);
                Assert.Equal(12.5, s.Datos[0], 6);
            }
            File.Delete(archivo);
        }

        [Fact]
        public void MatricesDeDistanciaInversosCorrelacionYMedias()
        {
            using (VentanaPrincipal v = Busca(Zocalo, SistemaReferencia.Geograficas))
            {
                Clic(v, "Matrices", "Distancias 2D");
                // Row 0 holds distances from the search point, so station rows start at 1: Rows[1]
                // is 9001 and Rows[2] is 9002. Symmetry and a zero diagonal are checked next.
                DataTable d = (DataTable)v.tablaMatriz.DataSource;
                // 9001-9002: 0.0350° de longitud (3.676 km a 19.38° N) y 0.0533° de latitud (5.897 km): 6.95 km
                Assert.InRange((double)d.Rows[1]["9002"], 6.90, 7.00);
                Assert.Equal((double)d.Rows[1]["9002"], (double)d.Rows[2]["9001"], 9);
                Assert.Equal(0, (double)d.Rows[1]["9001"]);
                Clic(v, "Matrices", "Distancias euclidianas");
                DataTable e = (DataTable)v.tablaMatriz.DataSource;
                // La altitud cuenta: 2309 - 2240 = 69 m, e² - d² = 0.069² km²
                Assert.Equal(0.004761, Math.Pow((double)e.Rows[1]["9002"], 2) - Math.Pow((double)d.Rows[1]["9002"], 2), 6);
                Clic(v, "Matrices", "Inversos de distancia euclidiana");
                // Distances are converted from km to m and inverted squared: 6.95 km gives 6950 m
                // and 1/6950² ≈ 2.07e-8.
                Assert.Equal(1 / Math.Pow(1000 * (double)e.Rows[1]["9002"], 2), (double)((DataTable)v.tablaMatriz.DataSource).Rows[1]["9002"], 12);
                Clic(v, "Matrices", "Inversos de distancia");
                // Rows[0] is the search-point row, here against 9003.
                Assert.Equal(1 / Math.Pow(1000 * (double)d.Rows[0]["9003"], 2), (double)((DataTable)v.tablaMatriz.DataSource).Rows[0]["9003"], 12);
                // De estación a estación: 9001-9002 a 6.95 km, no el valor del centroide
                Assert.Equal(1 / Math.Pow(1000 * (double)d.Rows[1]["9002"], 2), (double)((DataTable)v.tablaMatriz.DataSource).Rows[1]["9002"], 12);

                // Correlation and the mean ratio use the series type picked by Elige; the type
                // changes between the two matrices.
                Elige(v, "9001", "Precipitacion Mensual Totales");
                Clic(v, "Matrices", "Correlación");
                DataTable c = (DataTable)v.tablaMatriz.DataSource;
                // 35 meses comunes de lluvia mensual 9001 y 9002: r de Pearson 0.7329
                Assert.Equal(0.73, (double)c.Rows[0]["9002"], 6);
                Assert.Equal(1, (double)c.Rows[1]["9002"], 6);
                Elige(v, "9001", "Precipitacion Anual Totales");
                Clic(v, "Matrices", "Razón de medias");
                DataTable m = (DataTable)v.tablaMatriz.DataSource;
                // medias anuales 1177.23 (9001) y 1039.13 (9002)
                Assert.Equal(113.29, (double)m.Rows[0][2], 6);
                Assert.Equal(88.27, (double)m.Rows[1][1], 6);
                // Cada fila lleva el código de su serie
                Assert.Equal(m.Columns.Cast<DataColumn>().Skip(1).Select(c => (object)c.ColumnName), m.Rows.Cast<DataRow>().Select(r => r[0]));
            }
        }

        [Fact]
        public void SerieDeLaEstacionElegidaTablaEstadisticosLlenadoYGrafica()
        {
            using (VentanaPrincipal v = Busca(Zocalo, SistemaReferencia.Geograficas))
            {
                Elige(v, "9001", "Precipitacion Mensual Totales");
                // One row per year and one column per month, named by its initial letter: "E"
                // January, "O" October, "N" November, "M" March.
                DataTable t = (DataTable)v.tablaSerie.DataSource;
                Assert.Equal("1990", t.Rows[0][0]);
                Assert.Equal(12.5, (double)t.Rows[0]["E"]);
                // 1990.1 is October because the month is the fraction × 100 (10), not 1.
                Assert.Equal(87.0, (double)t.Rows[0]["O"], 6);   // octubre: 1990.1
                Assert.Equal(13.6, (double)t.Rows[0]["N"], 6);
                // A month with too few days is left as DBNull instead of a total.
                Assert.Equal(DBNull.Value, t.Rows[1]["M"]);      // marzo de 1991: 10 días de 31
                // 35 de 36 meses; media de los 35 totales 100.65
                Assert.Contains("Llenado 97.22 %", v.textoEstadisticos.Text);
                Assert.Contains("Media 100.65", v.textoEstadisticos.Text);
                // The graph has 35 points because the empty month is skipped.
                SerieGrafAssert(v.grafica.SeriesGrafica.Single());

                // 27 missing days of 365 is 7.397 %, shown as 7.40.
                Elige(v, "9001", "Precipitacion Anual Vacios");
                // 1991: 338 días de 365 -> 7.40 % vacío
                Assert.Equal(7.4, (double)((DataTable)v.tablaSerie.DataSource).Rows[1][1], 6);
                Elige(v, "9001", "Precipitacion Diaria Totales");
                // With year and month first, day k sits in column k + 1, so column 6 is day 5.
                Assert.Equal(2.5, (double)((DataTable)v.tablaSerie.DataSource).Rows[0][6]);   // 5 de enero de 1990
            }
        }

        /// <summary>
        /// X values are fractional years, day of year / 365.25. March 1990 starts at day 59 (31 +
        /// 28), and it is Xval[2] because February is Xval[1].
        /// </summary>
        static void SerieGrafAssert(EvbeTia.SerieGraf g)
        {
            Assert.Equal(35, g.Yval.Length);
            Assert.Equal(1990, g.Xval[0], 6);
            Assert.Equal(1990 + 59 / 365.25, g.Xval[2], 6);   // 1 de marzo de 1990
        }

        [Fact]
        public void ControlFechaDaLaFechaDecimalQueRecibe()
        {
            using (ControlFecha c = new ControlFecha())
            {
                // 1991.0315 decodes as year 1991, month 03 and day 15, and comes back unchanged.
                c.SetFecha(1991.0315);
                Assert.Equal(1991.0315, c.GetFecha(), 6);
                c.SetFecha(1990.1);
                // 1990.1 has no day part, so it comes back with day 01 added: 1990.1001.
                Assert.Equal(1990.1001, c.GetFecha(), 6);
            }
        }
    }

    [Collection("Estaciones")]
    public class EstacionesErroresTests
    {
        [Fact]
        public void AreaVaciaFuenteEnLineaYCarpetaInexistente()
        {
            // No station lies within 20 km of (-90, 20), so the list is empty and no shapefile is
            // written.
            using (VentanaPrincipal v = EstacionesTests.Busca(new PointF(-90, 20), SistemaReferencia.Geograficas))
            {
                Assert.Empty(v.estaciones.EstacionesT);
                Assert.Null(v.temaEstaciones);
            }
            // The radius is given as 20000 in metres; the online source throws
            // NotSupportedException.
            Assert.Throws<NotSupportedException>(() => new Estaciones(EstacionesTests.Zocalo, 20000, EstacionesTests.LluviaYTmax, SistemaReferencia.Geograficas, 14,
                BasesDatos.Primaria, FuenteDatos.Online, 0, Unidades.Metros, new[] { 20, 80 }, 2, ""));
            string antes = buscar.Carpeta;
            // The field is read by reflection and may be absent, hence the null-conditional reads
            // and writes; its value is restored in finally.
            System.Reflection.FieldInfo cascada = typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd")?.GetField("previous_main_startup_location", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            object cascadaAntes = cascada?.GetValue(null);
            bool aviso = false;
            Timer t = new Timer { Interval = 200 };
            t.Tick += (s, e) =>
            {
                Form f = Application.OpenForms.Cast<Form>().FirstOrDefault(x => !(x is VentanaPrincipal));
                // The timer stops at the first extra form and closes it so the constructor can go
                // on and throw.
                if (f != null) { t.Stop(); aviso = true; f.Close(); }
            };
            try
            {
                // A random folder name that does not exist.
                buscar.Carpeta = Path.Combine(Path.GetTempPath(), "no-existe-" + Guid.NewGuid());
                t.Start();
                // With the data folder missing, the constructor is expected to show a message and
                // then throw ArgumentException.
                Assert.Throws<ArgumentException>(() => new Estaciones(EstacionesTests.Zocalo, 20000, EstacionesTests.LluviaYTmax, SistemaReferencia.Geograficas, 14,
                    BasesDatos.Primaria, FuenteDatos.Local, 0, Unidades.Metros, new[] { 20, 80 }, 2, ""));
                Assert.True(aviso);
            }
            finally
            {
                // Stops the timer even when no form appeared.
                t.Stop();
                buscar.Carpeta = antes;
                cascada?.SetValue(null, cascadaAntes);
            }
        }
    }

    // Series, fechas decimales (año + mes/100 + día/10000) y funciones de FuncionesMultiples, con datos armados aquí
    [Collection("Estaciones")]
    public class SeriesYFuncionesTests
    {
        [Fact]
        public void CatalogoEstacionesYUbicacionesEnUnOrdenYCentroideEnUTM()
        {
            Estaciones e = new Estaciones(EstacionesTests.Zocalo, 60000, EstacionesTests.LluviaYTmax, SistemaReferencia.Geograficas, 14,
                BasesDatos.Primaria, FuenteDatos.Local, 0, Unidades.Metros, new[] { 20, 80 }, 2, "");
            // Toluca (a 55 km) entra; por código (texto) va antes que 9001, en la lista y en el catálogo
            Assert.Equal(new[] { "15001", "9001", "9002", "9003" }, e.EstacionesT.Select(x => x.Codigo));
            Assert.Equal(e.EstacionesT.Select(x => x.Codigo), e.Catalogo.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            string tema = Path.Combine(Path.GetTempPath(), "estaciones_" + Guid.NewGuid().ToString("N").Substring(0, 8));
            // Removes the first station and writes a new point shapefile at the given path.
            e.RemoveEstacion(0, tema + ".shp");
            // Deletes every file sharing the temporary base name, the .shp and its companion
            // files.
            foreach (string f in Directory.GetFiles(Path.GetTempPath(), Path.GetFileName(tema) + ".*")) File.Delete(f);
            Assert.Equal(new[] { "9001", "9002", "9003" }, e.Catalogo.Rows.Cast<DataRow>().Select(r => r[0].ToString()));
            // Ubicaciones follows the EstacionesT order; latitudes are compared rounded to three
            // decimals.
            Assert.Equal(e.EstacionesT.Select(x => Math.Round(x.CoorGeo.Y, 3)), e.Ubicaciones.Select(u => Math.Round(u.Y, 3)));
            // Centroide en UTM en los dos constructores: Zócalo-9001 a 7.41 km
            Estaciones vacia = new Estaciones(EstacionesTests.LluviaYTmax, 2, EstacionesTests.Zocalo, SistemaReferencia.Geograficas, 14, 0, "");
            vacia.EstacionesT.AddRange(e.EstacionesT);
            // Column 2 is 9001, since 15001 was removed.
            Assert.Equal(7.413, (double)e.CalculaMatDist2D(Unidades.Metros).Rows[0][2], 3);
            Assert.Equal(7.413, (double)vacia.CalculaMatDist2D(Unidades.Metros).Rows[0][2], 3);
        }

        static Serie Mensual(params double[] fechas)
        {
            // Values are 1, 2, 3… in date order, so each assertion shows which dates were picked.
            return new Serie("9001", null, fechas, fechas.Select((f, i) => i + 1.0).ToArray(), Parametro.Precipitacion, Tipo.Totales, Temporalidad.Mensual);
        }

        [Fact]
        public void MesesYDiasDeLasFechasDecimales()
        {
            Serie s = Mensual(1990.07, 1990.1, 1991.07);
            // July gives values 1 and 3: July 1990 and July 1991.
            Assert.Equal(new[] { 1.0, 3.0 }, s.GetSerieMes(7).Datos);
            Assert.Equal(new[] { 1.0, 3.0 }, s.GetMes(7).Item2);
            Assert.Equal(new[] { 2.0 }, FuncionesMultiples.GetMes(s, 10));   // octubre: "1990.1"
            Assert.Equal(new[] { 2.0 }, FuncionesMultiples.GetMes(s.Datos, s.Fechas, 10));
            Assert.Equal(new[] { new DateTime(1990, 7, 1), new DateTime(1990, 10, 1), new DateTime(1991, 7, 1) }, s.GetFechasDT());
            // 1990.0105 decodes as 5 January 1990, with the day taken from the last two decimals.
            Serie d = new Serie(new[] { 1990.0105, 1990.1231 }, new[] { 1.0, 2.0 }, Temporalidad.Diaria);
            Assert.Equal(new[] { new DateTime(1990, 1, 5), new DateTime(1990, 12, 31) }, d.GetFechasDT());
            // Datos, fechas y fechas en texto de la serie
            Assert.Equal(s.Datos, s.SerieDataToDouble());
            Assert.Equal(s.Fechas, s.SerieDateToDouble());
            Assert.Equal(new[] { "07/1990", "10/1990", "07/1991" }, s.SerieDateToString());
            // La media previa se guarda invertida y así se lee
            s.NMediaPre = 30;
            // GetByte(true) writes the series, and the byte constructor reads it back.
            Assert.Equal(30, new Serie(s.GetByte(true), null, true).NMediaPre);
        }

        [Fact]
        public void VaciosDeSeriesMensualesYDiarias()
        {
            // 1990-1991 sin mayo de 1990 ni agosto de 1991: 2 vacíos de 24 meses
            double[] meses = Enumerable.Range(0, 24).Select(i => Math.Round(1990 + i / 12 + (i % 12 + 1) / 100.0, 2)).Where(f => f != 1990.05 && f != 1991.08).ToArray();
            // 22 dates remain; 2 of 24 months gives 8.33 %.
            Assert.Equal(2, FuncionesMultiples.GetVacNum(meses, meses, Temporalidad.Mensual));
            Assert.Equal(100 * 2 / 24.0, FuncionesMultiples.GetVacPorcentaje(meses, meses, Temporalidad.Mensual), 6);
            // 1990-1991 sin junio de 1990: 30 vacíos; las cuentas diarias toman meses de 30 días (725 días)
            DataTable tabla = new DataTable();
            tabla.Columns.Add("Año", typeof(int));
            tabla.Columns.Add("Mes", typeof(int));
            for (int k = 1; k <= 31; k++) tabla.Columns.Add("D" + k, typeof(double));
            for (int a = 1990; a <= 1991; a++)
                for (int m = 1; m <= 12; m++)
                {
                    DataRow r = tabla.Rows.Add(a, m);
                    // The tuple comparison leaves every cell of June 1990 empty; day k goes in
                    // column k + 1 after Año and Mes.
                    for (int k = 1; k <= DateTime.DaysInMonth(a, m) && (a, m) != (1990, 6); k++) r[k + 1] = 1.0;
                }
            Serie d = new Serie("9001", null, tabla, Parametro.Precipitacion, Tipo.Totales, Temporalidad.Diaria);
            // 730 days minus the 30 of June 1990.
            Assert.Equal(700, d.Datos.Length);
            Assert.Equal(25, d.NumVac);
            Assert.Equal(25, d.GetVacNum());
            // Built from dates and values, the series must count the same 25 gaps as when built
            // from the table.
            Assert.Equal(25, new Serie("9001", null, d.Fechas, d.Datos, Parametro.Precipitacion, Tipo.Totales, Temporalidad.Diaria).NumVac);
            Assert.Equal(25, FuncionesMultiples.GetVacNum(d.Fechas, d.Datos, Temporalidad.Diaria));
            // 100 × 25 / 725 = 3.448 %.
            Assert.Equal(100 * 25 / 725.0, FuncionesMultiples.GetVacPorcentaje(d.Fechas, d.Datos, Temporalidad.Diaria), 6);
        }

        [Fact]
        public void MatrizMensualYAnualConSusEstadisticos()
        {
            // Mensual: tres años, cada mes m vale m, m + 2 y m + 4
            DataTable t = new DataTable();
            t.Columns.Add("Fecha");
            t.Columns.Add("Dato");
            t.Columns.Add("Otro");
            for (int a = 0; a < 3; a++)
                for (int m = 1; m <= 12; m++)
                    t.Rows.Add((1990 + a) + m.ToString("00"), (m + 2 * a).ToString());
            DataTable r = FuncionesMultiples.SerieToColumMatriz(t, Temporalidad.Mensual);
            Assert.Equal(new[] { "Promedio", "Maximo", "Minimo", "Desv", "Sesgo" }, r.Rows.Cast<DataRow>().Skip(3).Select(x => x[0].ToString()));
            // The first three rows are the years. January holds 1, 3 and 5: mean 3, maximum 5,
            // minimum 1, sample deviation sqrt((4 + 0 + 4)/2) = 2, skew 0.
            Assert.Equal(new[] { 3.0, 5, 1, 2, 0 }, r.Rows.Cast<DataRow>().Skip(3).Select(x => Math.Round((double)x["Ene"], 6)));
            // Anual, con un año sin dato
            t.Rows.Clear();
            t.Rows.Add("1990", "10");
            // A year with empty text is dropped from the rows.
            t.Rows.Add("1991", "");
            t.Rows.Add("1992", "20");
            t.Rows.Add("1993", "30");
            r = FuncionesMultiples.SerieToColumMatriz(t, Temporalidad.Anual);
            Assert.Equal(new[] { "1990", "1992", "1993", "Promedio", "Maximo", "Minimo", "Desv", "Sesgo" }, r.Rows.Cast<DataRow>().Select(x => x[0].ToString()));
            // 10, 20 and 30 give mean 20, maximum 30, minimum 10, sample deviation 10 and skew 0.
            Assert.Equal(new[] { 20.0, 30, 10, 10, 0 }, r.Rows.Cast<DataRow>().Skip(3).Select(x => Math.Round((double)x[1], 6)));
        }

        [Fact]
        public void CoeficienteEntre12Y17Grados()
        {
            // Banda de 12.5 a 17.5: -0.0009 * 10² + 0.43225 * 10 - 0.229 = 4.0035
            Assert.Equal(4.0035, FuncionesMultiples.GetP602(10, 15), 6);
            // The test expects GetR with first argument 2 to equal half of GetP602 for the same
            // temperatures.
            Assert.Equal(4.0035 / 2, FuncionesMultiples.GetR(2, 10, 15), 6);
        }
    }
}
