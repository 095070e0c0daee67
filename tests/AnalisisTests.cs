using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Brisato;
using Climatologia;
using MathLib;
using Xunit;

namespace Climatologia.Tests
{
    [CollectionDefinition("Analisis", DisableParallelization = true)]
    public class ColeccionAnalisis { }

    [Collection("Analisis")]
    public class AnalisisTests : IDisposable
    {
        // Las ventanas nuevas de Mono salen en cascada (cada una más abajo): se deja la cascada como estaba
        // para que las ventanas de otras pruebas no salgan de la pantalla.
        static readonly System.Reflection.FieldInfo Cascada = typeof(Form).Assembly.GetType("System.Windows.Forms.Hwnd")?.GetField("previous_main_startup_location", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
        readonly object cascadaAntes = Cascada?.GetValue(null);

        public void Dispose()
        {
            Cascada?.SetValue(null, cascadaAntes);
        }

        static VentanaPrincipal Ventana()
        {
            return new VentanaPrincipal { StartPosition = FormStartPosition.Manual, Location = Point.Empty };
        }

        static Serie Anual(double[] datos)
        {
            return new Serie(datos.Select((d, i) => 1951.0 + i).ToArray(), datos, Temporalidad.Anual);
        }

        /// <summary>
        /// Muestra de 100 valores de una Gumbel (u = 100, alfa = 20) o de una normal (50, 10).
        /// </summary>
        static double[] Muestra(string familia)
        {
            Random r = new Random(8);
            return Enumerable.Range(0, 100).Select(i =>
            {
                double u1 = 1 - r.NextDouble(), u2 = r.NextDouble();
                return familia == "Gumbel" ? 100 - 20 * Math.Log(-Math.Log(u1))
                    : 50 + 10 * Math.Sqrt(-2 * Math.Log(u1)) * Math.Cos(2 * Math.PI * u2);
            }).ToArray();
        }

        /// <summary>
        /// Ejecuta la acción cerrando los mensajes modales que abra (CalculateK avisa que no halla la tabla K) y
        /// devuelve cuántos cerró.
        /// </summary>
        internal static int CierraMensajes(Action accion)
        {
            HashSet<Form> mensajes = new HashSet<Form>();
            Timer t = new Timer { Interval = 100 };
            t.Tick += (s, e) =>
            {
                foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    mensajes.Add(f);
                    f.Close();
                }
            };
            t.Start();
            try { accion(); }
            finally { t.Stop(); t.Dispose(); }
            return mensajes.Count;
        }

        static void CierraErrores()
        {
            foreach (Form f in Application.OpenForms.OfType<ErroresF>().ToList())
                f.Close();
        }

        // Cuantil de T = 100 años: Gumbel u - alfa ln(-ln 0.99) = 100 + 20(4.6002) = 192.0;
        // normal 50 + 10 z(0.99) = 50 + 10(2.3263) = 73.3. Compiten seis distribuciones de dos parámetros.
        [Theory]
        [InlineData("Gumbel", Distribuciones.Gumbel, 192.0)]
        [InlineData("Normal", Distribuciones.Normal, 73.3)]
        public void AjusteDeUnaMuestraConocidaEnLaVentana(string familia, Distribuciones tipo, double t100)
        {
            using (VentanaPrincipal v = Ventana())
            {
                v.Show();
                bool[] sel = new bool[34];
                foreach (Distribuciones d in new[] { Distribuciones.Normal, Distribuciones.LogNormal_2p, Distribuciones.Gumbel, Distribuciones.Gamma_2p, Distribuciones.Exponencial_2p, Distribuciones.Frechet })
                    sel[(int)d] = true;
                v.AjustaDistribuciones(Anual(Muestra(familia)), sel, CriterioBAj.ErrorCuadratico, 0.8, false);
                DataTable resumen = (DataTable)v.tablaResumen.DataSource;
                Assert.Equal(6, resumen.Rows.Count);
                string[] nombres = resumen.Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray();
                Assert.InRange(Array.IndexOf(nombres, AplicaDistribucionF.GetNameDi(tipo)), 0, 1);
                // D crítica (5 %) para N - 2 = 98: 1.36 / raíz(98) = 0.137.
                Assert.EndsWith("0.137", v.textoKolmogorov.Text);
                double[] errores = resumen.Rows.Cast<DataRow>().Select(r => (double)r[1]).ToArray();
                Assert.Equal(errores.OrderBy(e => e), errores);

                DataTable periodos = (DataTable)v.tablaPeriodos.DataSource;
                Assert.Equal(new[] { 2, 5, 10, 25, 50, 100 }, periodos.Rows.Cast<DataRow>().Select(r => (int)r[0]));
                Assert.InRange((double)periodos.Rows[5][AplicaDistribucionF.GetNameDi(tipo)], 0.95 * t100, 1.05 * t100);
                Assert.Equal(4, v.grafica.SeriesGrafica.Count);
                CierraErrores();
            }
        }

        [Fact]
        public void SerieCortaMuestraLosErroresDelAjuste()
        {
            using (VentanaPrincipal v = Ventana())
            {
                bool[] sel = new bool[34];
                sel[(int)Distribuciones.Normal] = sel[(int)Distribuciones.Gumbel] = sel[(int)Distribuciones.GVE] = true;
                v.AjustaDistribuciones(Anual(new[] { 10.0, 12.0 }), sel, CriterioBAj.ErrorCuadratico, 0.8, false);
                ErroresF errores = Application.OpenForms.OfType<ErroresF>().Single();
                Assert.True(errores.Visible);
                string[] lineas = errores.textBox1.Text.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                Assert.Equal("Total # de Errores: 3", lineas[0]);
                Assert.Equal(new[] { "GVE", "Gumbel", "Normal" }, lineas.Skip(1).Select(l => l.Split(':')[0]).OrderBy(n => n, StringComparer.Ordinal));
                Assert.Equal(3, ((DataTable)v.tablaResumen.DataSource).Rows.Count);
                CierraErrores();
                // 30 máximos con logaritmos de sesgo 0.159: la Log-Pearson III de momentos tiene forma 158, su gamma se
                // desborda y da K-S = 1, A-D = 798.9 y Ji² NaN. Va a los errores como ajuste fallido y no encabeza el resumen por Ji².
                sel = new bool[34];
                sel[(int)Distribuciones.Normal] = sel[(int)Distribuciones.Log_Person_TipoIII] = true;
                v.AjustaDistribuciones(Anual(Enumerable.Range(0, 30).Select(i => Math.Exp(4 + 0.02 * (i - 14.5) + 0.033 * Math.Pow((i - 14.5) / 15, 2))).ToArray()), sel, CriterioBAj.JiCuadrado, 0.8, false);
                Assert.StartsWith("Total # de Errores: 1", Application.OpenForms.OfType<ErroresF>().Single().textBox1.Text);
                DataTable resumen = (DataTable)v.tablaResumen.DataSource;
                Assert.Equal(AplicaDistribucionF.GetNameDi(Distribuciones.Normal), resumen.Rows[0][0]);
                Assert.DoesNotContain(resumen.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray), x => x is double && double.IsNaN((double)x));
                CierraErrores();
            }
        }

        [Fact]
        public void ElResumenSeOrdenaPorCadaCriterio()
        {
            bool[] sel = new bool[34];
            foreach (Distribuciones d in new[] { Distribuciones.Normal, Distribuciones.Gumbel, Distribuciones.LogNormal_2p, Distribuciones.Exponencial_1p, Distribuciones.Gamma_2p })
                sel[(int)d] = true;
            AplicaDistribucionF af = new AplicaDistribucionF(Muestra("Gumbel"), 4, 0.8, CriterioBAj.ErrorCuadratico, sel);
            Func<Distribucion, double>[] estadistico = { d => d.Error, d => d.KolmogorovD, d => d.JiCuadrado, null, d => -d.CoefCalib, d => -d.NS, d => d.AndersonD };
            foreach (CriterioBAj c in Enum.GetValues(typeof(CriterioBAj)))
            {
                if (c == CriterioBAj.Alfabetico) continue;
                af.Ordena(c);
                Assert.Equal(af.FDistribuciones.Min(estadistico[(int)c]), estadistico[(int)c](af.FDistribuciones[0]));
            }
        }

        // D crítica de Kolmogorov-Smirnov: con más de 50 datos c / raíz(n), c = 1.36 (5 %), 1.48 (2.5 %), 1.73 (0.5 %);
        // con 50 o menos, a 10 % el polinomio 9E-10 n^6 - 2E-7 n^5 + 1E-5 n^4 - ... da 0.454 para n = 10. El nivel se
        // reconoce también con coma decimal (es-ES).
        [Fact]
        public void ValorCriticoDeKolmogorov()
        {
            System.Globalization.CultureInfo antes = System.Threading.Thread.CurrentThread.CurrentCulture;
            try
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("es-ES");
                Assert.Equal(0.136, AplicaDistribucionF.KolmogorovConf(100, 0.05), 6);
                Assert.Equal(0.4025, AplicaDistribucionF.KolmogorovConf(10, 0.05), 4);
            }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = antes; }
            Assert.Equal(0.148, AplicaDistribucionF.KolmogorovConf(100, 0.025), 6);
            Assert.Equal(0.173, AplicaDistribucionF.KolmogorovConf(100, 0.005), 6);
            Assert.Equal(0.4544, AplicaDistribucionF.KolmogorovConf(10, 0.1), 4);
        }

        // Dos poblaciones: 32 valores alrededor de 20 y 8 alrededor de 80 (cuantiles de Gumbel), más un 0
        // que deja a la Frechet doble sin ajuste. Cada doble busca su propia P desde 0.5.
        [Fact]
        public void OptimizaDosPBuscaLaPDeCadaDistribucion()
        {
            double[] datos = Enumerable.Range(1, 31).Select(i => 20 - 5 * Math.Log(-Math.Log(i / 32.0)))
                .Concat(Enumerable.Range(1, 8).Select(i => 80 - 10 * Math.Log(-Math.Log(i / 9.0)))).Concat(new[] { 0.0 }).ToArray();
            bool[] sel = new bool[34];
            sel[(int)Distribuciones.Frechet_Doble] = sel[(int)Distribuciones.Gumbel_Doble_MC] = true;
            AplicaDistribucionF af = new AplicaDistribucionF(datos, 2, 0.5, CriterioBAj.Alfabetico, sel);
            Assert.Equal(Distribuciones.Frechet_Doble, af.FDistribuciones[0].Tipo);
            double inicial = af.FDistribuciones[1].Error;
            af.Tmaxt = 1000;
            Assert.True(af.OptimizaDosP(0.5, 0.9, true));
            Assert.InRange(af.FDistribuciones[1].Error, 0, 0.5 * inicial);
        }

        [Fact]
        public void PruebasDeHomogeneidadEnLaVentana()
        {
            using (VentanaPrincipal v = Ventana())
            {
                double[] datos = { 12, 15, 11, 14, 13, 16, 12, 15, 30, 33, 31, 34, 32, 35 };
                v.PruebasHomogeneidad(Anual(datos));
                Assert.Equal(new[] { "Helmert", "Secuencias", "Mann-Kendall", "Anderson", "t de Student", "Cramer" },
                    v.pestañasHomogeneidad.TabPages.Cast<TabPage>().Select(p => p.Text));
                foreach (TabPage p in v.pestañasHomogeneidad.TabPages)
                    Assert.True(((DataTable)((DataGridView)p.Controls[0]).DataSource).Rows.Count >= 1, p.Text);
            }
        }

        // Lluvia mensual de las estaciones a 20 km del Zócalo (9001, 9002, 9003 de los datos locales): en Helmert
        // cada par de datos consecutivos es secuencia o cambio, S + C = N - 1.
        [Fact]
        public void HomogeneidadDeLasEstaciones()
        {
            using (VentanaPrincipal v = Ventana())
            {
                v.Show();
                Application.DoEvents();
                v.BuscaEstaciones(new PointF(-99.1332f, 19.4326f), SistemaReferencia.Geograficas, 14, 20, new[] { true, false, false, true, false, false, false, false, false }, BasesDatos.Primaria);
                Serie[] series = v.estaciones.GetSeries(Parametro.Precipitacion, Tipo.Totales, Temporalidad.Mensual).ToArray();
                v.HomogeneidadEstaciones(series[0]);
                DataTable t = (DataTable)((DataGridView)v.pestañasHomogeneidad.TabPages[0].Controls[0]).DataSource;
                Assert.Equal(new[] { "Cod", "9001", "9002", "9003" }, t.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
                for (int i = 0; i < series.Length; i++)
                    Assert.Equal(series[i].Datos.Length - 1, (double)t.Rows[0][i + 1] + (double)t.Rows[1][i + 1]);
            }
        }

        // Sin la tabla K (su ruta está oculta) CalculateK avisa y el factor queda en 0: es atípico todo
        // dato distinto de la media de su serie (anual) o de su mes (mensual).
        [Fact]
        public void DatosAtipicosAnualesYMensuales()
        {
            using (VentanaPrincipal v = Ventana())
            {
                CierraMensajes(() => v.Atipicos(Anual(new[] { 10.0, 20.0, 30.0 })));
                Assert.Equal(new[] { "Y", "N", "Y" }, ((DataTable)v.tablaAtipicos.DataSource).Rows.Cast<DataRow>().Select(r => (string)r[2]));
                DataTable depurada = (DataTable)v.tablaDepurada.DataSource;
                Assert.Equal(1, depurada.Rows.Count);
                Assert.Equal(1952.0, depurada.Rows[0][0]);

                // Tres años de datos mensuales iguales cada mes salvo julio de 1991.
                double[] fechas = Enumerable.Range(0, 36).Select(i => Math.Round(1990 + i / 12 + (i % 12 + 1) / 100.0, 2)).ToArray();
                double[] datos = fechas.Select(f => f == 1991.07 ? 500 : Math.Round(100 * (f - Math.Truncate(f))) * 10).ToArray();
                CierraMensajes(() => v.Atipicos(new Serie(fechas, datos, Temporalidad.Mensual)));
                DataRow[] atipicos = ((DataTable)v.tablaAtipicos.DataSource).Rows.Cast<DataRow>().Where(r => (string)r[2] == "Y").ToArray();
                Assert.Equal(new[] { 1990.07, 1991.07, 1992.07 }, atipicos.Select(r => (double)r[0]));
                depurada = (DataTable)v.tablaDepurada.DataSource;
                Assert.Equal(33, depurada.Rows.Count);
                Assert.Equal(10.0, depurada.Rows[0][1]);
                Assert.Equal(80.0, depurada.Rows[6][1]);
            }
        }
    }
}
