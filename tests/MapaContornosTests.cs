using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;
using Climatologia;
using MathLib;
using selroria;
using ShapeRW;
using Xunit;

namespace Climatologia.Tests
{
    /// <summary>
    /// Trabajos del mapa desde la ventana principal: tema de puntos desde un CSV, curvas de nivel
    /// de puntos tomados de un plano conocido, etiquetas y su estilo, estilo de capa desde la
    /// leyenda y área en UTM.
    /// </summary>
    public class MapaContornosTests : VentanaMapaPrueba
    {
        public MapaContornosTests() : base("mapa2") { }

        /// <summary>Hace accion sobre el primer formulario T visible que cumpla cual, cuando se abra.</summary>
        static void AlAbrir<T>(Action<T> accion, Func<T, bool> cual = null) where T : Form
        {
            Timer t = new Timer { Interval = 50 };
            t.Tick += (s, e) =>
            {
                T f = Application.OpenForms.OfType<T>().FirstOrDefault(x => x.Visible && (cual == null || cual(x)));
                if (f == null) return;
                t.Stop();
                t.Dispose();
                accion(f);
            };
            t.Start();
        }

        void Menu(string texto)
        {
            v.menuMapa.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == texto).PerformClick();
        }

        /// <summary>Capa de puntos abierta desde un CSV con el trabajo "tema de puntos".</summary>
        MapaF.MapLayer Puntos(string nombre, string csv)
        {
            string ruta = Path.Combine(dir, nombre + ".csv"), shp = Path.Combine(dir, nombre + ".shp");
            File.WriteAllText(ruta, csv);
            v.TemaDePuntos(ruta, shp);
            return m.SelectedMap.Layers.First(l => l.Path == shp);
        }

        /// <summary>Rejilla de 6 x 6 puntos (x0 + paso·i, y0 + paso·j) con Z = i + 2j.</summary>
        static string Rejilla(double x0, double y0, double paso)
        {
            StringBuilder sb = new StringBuilder("X,Y,Z\n");
            for (int i = 0; i <= 5; i++)
                for (int j = 0; j <= 5; j++)
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", x0 + paso * i, y0 + paso * j, i + 2 * j));
            return sb.ToString();
        }

        [Fact]
        public void TemaDePuntosDesdeUnaTablaConXY()
        {
            MapaF.MapLayer capa = Puntos("pozos", "X;Y;NOMBRE\n10;20;a\n30.5;40;b\n-5;60;c\n");
            Assert.Equal(Shape_Tipo.Point, capa.ShapeFile.Tipo);
            Assert.Equal(new[] { new PointF(10, 20), new PointF(30.5f, 40), new PointF(-5, 60) }, capa.Centroides);
            Assert.Equal(new[] { "a", "b", "c" }, capa.AtribTable.Rows.Cast<System.Data.DataRow>().Select(r => r["NOMBRE"].ToString()));
        }

        [Fact]
        public void CurvasDeNivelDeUnPlano()
        {
            // Z = i + 2j entre 0 y 15 sobre (0..50, 0..50): con intervalo 2.5 las curvas son 2.5 .. 12.5
            // (15 sólo toca la esquina) y cada vértice cumple x/10 + 2y/10 = nivel.
            MapaF.MapLayer puntos = Puntos("plano", Rejilla(0, 0, 10));
            string shp = Path.Combine(dir, "curvas.shp");
            Assert.True(v.CurvasDeNivel(puntos, 2, 2.5, 0, shp));
            MapaF.MapLayer curvas = m.SelectedMap.Layers.First(l => l.Path == shp);
            Assert.Equal(Shape_Tipo.PolyLine, curvas.ShapeFile.Tipo);
            List<double> niveles = curvas.AtribTable.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToDouble(r[1])).ToList();
            Assert.Equal(new[] { 2.5, 5, 7.5, 10, 12.5 }, niveles.Distinct().OrderBy(z => z));
            for (int k = 0; k < niveles.Count; k++)
                foreach (Point_ p in curvas.ShapeFile.Layers[k].plinea.puntos)
                    Assert.InRange(p.X / 10 + 2 * p.Y / 10 - niveles[k], -0.01, 0.01);
        }

        [Fact]
        public void CurvasDeNivelEnGeograficasDesdeUTM()
        {
            // Los mismos niveles sobre puntos UTM de la zona 14 cada 1000 m: las curvas salen en
            // grados y, vueltas a UTM, están sobre el plano.
            MapaF.MapLayer puntos = Puntos("planoutm", Rejilla(500000, 2000000, 1000));
            string shp = Path.Combine(dir, "curvasgeo.shp");
            Assert.True(v.CurvasDeNivel(puntos, 2, 2.5, 14, shp));
            MapaF.MapLayer curvas = m.SelectedMap.Layers.First(l => l.Path == shp);
            List<double> niveles = curvas.AtribTable.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToDouble(r[1])).ToList();
            Assert.Equal(new[] { 2.5, 5, 7.5, 10, 12.5 }, niveles.Distinct().OrderBy(z => z));
            for (int k = 0; k < niveles.Count; k++)
                foreach (Point_ p in curvas.ShapeFile.Layers[k].plinea.puntos)
                {
                    Assert.InRange(p.X, -99.01, -98.95);
                    Assert.InRange(p.Y, 18.08, 18.14);
                    PointF u = proyeccion.ToUTM(SistemaReferencia.Geograficas, new PointF((float)p.X, (float)p.Y), 14);
                    Assert.InRange((u.X - 500000) / 1000 + 2 * (u.Y - 2000000) / 1000 - niveles[k], -0.02, 0.02);
                }
        }

        [Fact]
        public void CurvasDeNivelSobreLasAristasDeLaRejilla()
        {
            // Z = j en puntos (0.125 + 10i, 0.125 + 10j): cada nivel 1 .. 5 corre sobre una fila de la
            // rejilla (aristas planas en el nivel, compartidas por dos triángulos) y sale como una sola
            // línea de punta a punta de la fila.
            StringBuilder sb = new StringBuilder("X,Y,Z\n");
            List<Surface.Punto3D> p3 = new List<Surface.Punto3D>();
            for (int i = 0; i <= 5; i++)
                for (int j = 0; j <= 5; j++)
                {
                    sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0},{1},{2}", 0.125 + 10 * i, 0.125 + 10 * j, j));
                    p3.Add(new Surface.Punto3D(0.125f + 10 * i, 0.125f + 10 * j, j));
                }
            MapaF.MapLayer puntos = Puntos("filas", sb.ToString());
            string shp = Path.Combine(dir, "curvasfilas.shp");
            Assert.True(v.CurvasDeNivel(puntos, 2, 1, 0, shp));
            MapaF.MapLayer curvas = m.SelectedMap.Layers.First(l => l.Path == shp);
            List<double> niveles = curvas.AtribTable.Rows.Cast<System.Data.DataRow>().Select(r => Convert.ToDouble(r[1])).ToList();
            Assert.Equal(new double[] { 1, 2, 3, 4, 5 }, niveles);
            for (int k = 0; k < niveles.Count; k++)
            {
                List<Point_> p = curvas.ShapeFile.Layers[k].plinea.puntos.ToList();
                Assert.All(p, q => Assert.InRange(q.Y - (0.125 + 10 * niveles[k]), -0.01, 0.01));
                Assert.InRange(p.Min(q => q.X), 0.11, 0.13);
                Assert.InRange(p.Max(q => q.X), 50.11, 50.13);
            }
            // Las curvas en geográficas salen de GetSplinesHermit: también una línea por nivel, de punta a punta.
            List<Surface.CSpline> h = Surface.InterpolCSpline.GetSplinesHermit(p3.ToArray(), 1, 0, 3);
            Assert.Equal(new double[] { 1, 2, 3, 4, 5 }, h.Select(s => s.z));
            Assert.All(h, s => Assert.InRange(s.Points.Max(q => q.X) - s.Points.Min(q => q.X), 49.99, 50.01));
        }

        [Fact]
        public void CurvasDeNivelDeUnSoloPuntoTerminan()
        {
            // Un punto no da triángulos ni curvas; la triangulación no debe quedarse en un ciclo.
            string shp = Path.Combine(dir, "uno.shp");
            Task<bool> t = Task.Run(() => m.CreateContourTheme(new List<PointF> { new PointF(10, 20) }, new List<double> { 5 }, 2.5, 3, 0, shp));
            Assert.True(t.Wait(10000));
            Assert.False(t.Result);
        }

        [Fact]
        public void CircuncentroDeTriangulosConLadosHorizontalesOVerticales()
        {
            // Rectángulos en (0,0): el circuncentro es el punto medio de la hipotenusa, (1, 1), radio √2.
            PointF[][] casos = { new[] { new PointF(0, 0), new PointF(2, 0), new PointF(0, 2) }, new[] { new PointF(0, 2), new PointF(0, 0), new PointF(2, 0) } };
            foreach (PointF[] c in casos)
            {
                MathLib.Triangulacion.Delanui.Triangulo t = new MathLib.Triangulacion.Delanui.Triangulo(c[0], c[1], c[2]);
                Assert.Equal(new PointF(1, 1), t.Circucentro);
                Assert.Equal(Math.Sqrt(2), t.R, 6);
            }
        }

        [Fact]
        public void TriangulosAdyacentesPorCualquierLado()
        {
            // Comparten el lado (2,0)-(0,2), que en el segundo es Pb-Pc.
            MathLib.Triangulacion.Delanui.Triangulo a = new MathLib.Triangulacion.Delanui.Triangulo(new PointF(0, 0), new PointF(2, 0), new PointF(0, 2));
            MathLib.Triangulacion.Delanui.Triangulo b = new MathLib.Triangulacion.Delanui.Triangulo(new PointF(2, 2), new PointF(2, 0), new PointF(0, 2));
            Assert.True(a.IsAdyacente(b));
            Assert.True(b.IsAdyacente(a));
            Assert.Equal(new[] { b }, a.GetAdyacentes(new List<MathLib.Triangulacion.Delanui.Triangulo> { a, b }));
        }

        [Fact]
        public void SplineLlegaAlUltimoPunto()
        {
            PointF[] s = Surface._CSpline.Genera(new[] { new PointF(0, 0), new PointF(1, 1), new PointF(2, 0) }, 4, 0.5);
            Assert.Equal(9, s.Length);
            Assert.Equal(new PointF(0, 0), s[0]);
            Assert.Equal(new PointF(1, 1), s[4]);
            Assert.Equal(new PointF(2, 0), s[8]);
        }

        [Fact]
        public void LineaQueCruzaUnaSpline()
        {
            // La spline pasa por (10, 8), vértice interior de la línea; sus otros puntos quedan fuera.
            Surface.LineZ l = new Surface.LineZ(new[] { new PointF(0, 5), new PointF(10, 8), new PointF(20, 0) }, 1);
            Surface.CSpline s = new Surface.CSpline(new[] { new PointF(-5, 0), new PointF(10, 8), new PointF(30, 1) }, 1, 0, 3);
            Assert.True(Surface.InterpolCSpline.IsCrossLine(l, new List<Surface.CSpline> { s }));
            Surface.CSpline otra = new Surface.CSpline(new[] { new PointF(-5, 0), new PointF(10, 7), new PointF(30, 1) }, 1, 0, 3);
            Assert.False(Surface.InterpolCSpline.IsCrossLine(l, new List<Surface.CSpline> { otra }));
        }

        [Fact]
        public void TrianguloQueContieneUnPunto()
        {
            // El cuadro de 4 x 4 partido por su diagonal (4,0)-(0,4), también desplazado a x negativas.
            foreach (float x0 in new[] { 0f, -10f })
            {
                Surface.Triangulacion abajo = new Surface.Triangulacion(new Surface.Punto3D(x0, 0, 0), new Surface.Punto3D(x0 + 4, 0, 0), new Surface.Punto3D(x0, 4, 0));
                Surface.Triangulacion arriba = new Surface.Triangulacion(new Surface.Punto3D(x0 + 4, 0, 0), new Surface.Punto3D(x0 + 4, 4, 0), new Surface.Punto3D(x0, 4, 0));
                List<Surface.Triangulacion> t = new List<Surface.Triangulacion> { abajo, arriba };
                Assert.Equal(new[] { abajo }, Surface.InterpolCSpline.GetTriangule(t, new PointF(x0 + 1, 1)));
                Assert.Equal(new[] { arriba }, Surface.InterpolCSpline.GetTriangule(t, new PointF(x0 + 3, 3)));
                Assert.Empty(Surface.InterpolCSpline.GetTriangule(t, new PointF(x0 + 5, 1)));
            }
        }

        [Fact]
        public void PuntoALaDistanciaDadaSobreUnaLinea()
        {
            // y = 2x + 2 con punto medio en x = 0: el punto a distancia 1 del origen más cercano es (-0.6, 0.8).
            Surface.Line l = new Surface.Line(new Surface.Punto2D(-1, 0), new Surface.Punto2D(1, 4));
            Task<PointF> t = Task.Run(() => l.GetXYDist(1));
            Assert.True(t.Wait(10000));
            Assert.Equal(-0.6, t.Result.X, 4);
            Assert.Equal(0.8, t.Result.Y, 4);
        }

        [Fact]
        public void EtiquetasConElEstiloPredeterminado()
        {
            MapaF.MapLayer capa = Puntos("nombres", "X,Y,NOMBRE\n10,20,a\n30,40,b\n");
            AlAbrir<GenericFormTags>(f => { f.sizetext.Value = 14; f.top.Checked = true; ((Button)f.AcceptButton).PerformClick(); });
            Menu("Estilo de etiquetas...");
            Assert.Equal(14, Ftag.Estilo.tamaño);
            Assert.Equal(TagAling.Arriba, Ftag.Estilo.Aling);
            for (int vez = 0; vez < 2; vez++)
            {
                AlAbrir<Ftag>(f => { f.campos.SelectedItem = "NOMBRE"; f.aceptar.PerformClick(); });
                Menu("Etiquetar capa...");
            }
            // Etiquetar otra vez reemplaza las etiquetas de la capa.
            Assert.Equal(new[] { "a", "b" }, capa.tags.Select(t => t.Text));
            Assert.Equal(new[] { new PointF(10, 20), new PointF(30, 40) }, capa.tags.Select(t => t.Location));
            Assert.All(capa.tags, t => { Assert.Equal(14, t.Size); Assert.Equal(TagAling.Arriba, t.Aling); });
        }

        [Fact]
        public void ColorYTamañoDeLaCapaDesdeLaLeyenda()
        {
            MapaF.MapLayer capa = Puntos("estilo", "X,Y\n1,2\n3,4\n");
            TreeMap arbol = v.leyenda.TreeLayers;
            arbol.SelectedNode = arbol.Nodes[0].Nodes[0];
            AlAbrir<Fpersonaliza>(f => { f.nombre.Text = "pozos"; f.tamaño.Value = 9; f.color.SetColor(Color.Red); f.aceptar.PerformClick(); });
            arbol.FormPersonalizaShow();
            Assert.Equal(Color.Red.ToArgb(), capa.ColorLayer.Color.ToArgb());
            Assert.Equal(9, capa.ShapeFile.puntozise);
            Assert.Equal("pozos", capa.Name);
        }

        [Fact]
        public void AreaDeUnPoligonoEnUTM()
        {
            // Cuadro de 0.01° en el ecuador junto al meridiano central de la zona 30 (-3°):
            // 0.01° de latitud = 1105.744 m, de longitud = 1113.195 m (WGS84), por k0² = 0.9996²
            // da 1 229 932 m².
            string shp = Path.Combine(dir, "cuadro.shp");
            PointF[] p = { new PointF(-3, 0), new PointF(-3, 0.01f), new PointF(-2.99f, 0.01f), new PointF(-2.99f, 0), new PointF(-3, 0) };
            System.Data.DataTable t = new System.Data.DataTable();
            t.Columns.Add("ID", typeof(int));
            t.Rows.Add(1);
            crear.shapefile(shp, t, Shape_Tipo.Polygon, new bounding(-3, -2.99, 0, 0.01), new[] { new Layer(Shape_Tipo.Polygon, p, new bounding(-3, -2.99, 0, 0.01), new[] { 0 }) });
            v.AbreCapaMapa(shp);
            string texto = null;
            AlAbrir<Form>(f => { texto = f.Controls["texto"].Text; f.Close(); }, f => f.Text.StartsWith("Área en UTM"));
            Menu("Área en UTM de la capa...");
            Assert.InRange(double.Parse(Regex.Match(texto, @"Área \(m²\): ([\d.]+)").Groups[1].Value, CultureInfo.InvariantCulture), 1229832, 1230032);
            Assert.Contains("Zona UTM: 30", texto);
            // El vértice (-2.99, 0.01) va a E 500000 + 0.9996 · 1113.195 = 501112.7, N 1105.3.
            Match q = Regex.Match(texto, @"-2\.99, 0\.01 -> ([\d.]+), ([\d.]+) -> (-?[\d.]+), ([\d.]+)");
            Assert.InRange(double.Parse(q.Groups[1].Value, CultureInfo.InvariantCulture), 501112.2, 501113.2);
            Assert.InRange(double.Parse(q.Groups[2].Value, CultureInfo.InvariantCulture), 1104.8, 1105.8);
            Assert.Equal(-2.99, double.Parse(q.Groups[3].Value, CultureInfo.InvariantCulture), 4);
        }
    }
}
