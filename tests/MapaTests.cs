using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Climatologia;
using selroria;
using ShapeRW;
using Xunit;

// WinForms en Mono no admite dos hilos con ventanas a la vez: las pruebas de todas las partes corren una tras otra.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Climatologia.Tests
{
    /// <summary>
    /// El mapa de la ventana principal sobre shapefiles escritos por la prueba. Todas las capas caben en
    /// el cuadro (0,0)-(100,100): dos cuadrados "zonas" (0..50 y 50..100 en X, 0..50 en Y), una línea
    /// "rios" en Y = 75 y tres "estaciones" en (25,25), (75,25) y (25,100).
    /// </summary>
    public class MapaTests : VentanaMapaPrueba
    {
        void Cerca(double esperado, double real, double tolerancia = 0.5) { Assert.InRange(real, esperado - tolerancia, esperado + tolerancia); }

        public MapaTests() : base("mapa") { }

        static DataTable Tabla(params object[] ids)
        {
            DataTable t = new DataTable();
            t.Columns.Add("ID", typeof(int));
            t.Columns.Add("NOMBRE", typeof(string));
            foreach (int i in ids) t.Rows.Add(i, "n" + i);
            return t;
        }

        static Layer Cuadro(float x0, float x1, float y0, float y1, Shape_Tipo tipo)
        {
            PointF[] p = { new PointF(x0, y0), new PointF(x0, y1), new PointF(x1, y1), new PointF(x1, y0), new PointF(x0, y0) };
            return new Layer(tipo, p, new bounding(x0, x1, y0, y1), new[] { 0 });
        }

        string Zonas()
        {
            string r = Path.Combine(dir, "zonas.shp");
            crear.shapefile(r, Tabla(1, 2), Shape_Tipo.Polygon, new bounding(0, 100, 0, 50),
                new[] { Cuadro(0, 50, 0, 50, Shape_Tipo.Polygon), Cuadro(50, 100, 0, 50, Shape_Tipo.Polygon) });
            return r;
        }

        string Rios()
        {
            string r = Path.Combine(dir, "rios.shp");
            crear.shapefile(r, Tabla(1), Shape_Tipo.PolyLine, new bounding(0, 100, 75, 75),
                new[] { new Layer(Shape_Tipo.PolyLine, new[] { new PointF(0, 75), new PointF(100, 75) }, new bounding(0, 100, 75, 75), new[] { 0 }) });
            return r;
        }

        string Estaciones()
        {
            string r = Path.Combine(dir, "estaciones.shp");
            crear.shapefile(r, Tabla(1, 2, 3), Shape_Tipo.Point, new bounding(25, 75, 25, 100),
                new[] { new Layer(Shape_Tipo.Point, new PointF(25, 25)), new Layer(Shape_Tipo.Point, new PointF(75, 25)), new Layer(Shape_Tipo.Point, new PointF(25, 100)) });
            return r;
        }

        /// <summary>
        /// Shapefile Z (13 PolyLineZ, 15 PolygonZ) de una sola forma con Z = 7 y M = 0, escrito byte a byte.
        /// </summary>
        string FormaZ(string nombre, int tipo, PointF[] p)
        {
            string r = Path.Combine(dir, nombre + ".shp");
            int n = p.Length, palabras = (44 + 4 + n * 16 + 16 + n * 8 + 16 + n * 8) / 2;
            double x0 = p.Min(q => q.X), x1 = p.Max(q => q.X), y0 = p.Min(q => q.Y), y1 = p.Max(q => q.Y);
            Action<BinaryWriter, int> big = (w, i) => w.Write(Enumerable.Reverse(BitConverter.GetBytes(i)).ToArray());
            Action<BinaryWriter, int> cabeza = (w, largo) =>
            {
                big(w, 9994); for (int i = 0; i < 5; i++) w.Write(0); big(w, largo); w.Write(1000); w.Write(tipo);
                foreach (double d in new[] { x0, y0, x1, y1, 7, 7, 0, 0 }) w.Write(d);
            };
            using (BinaryWriter w = new BinaryWriter(File.Create(r)))
            {
                cabeza(w, 50 + 4 + palabras); big(w, 1); big(w, palabras); w.Write(tipo);
                foreach (double d in new[] { x0, y0, x1, y1 }) w.Write(d);
                w.Write(1); w.Write(n); w.Write(0);
                foreach (PointF q in p) { w.Write((double)q.X); w.Write((double)q.Y); }
                foreach (double d in new double[] { 7, 7 }.Concat(Enumerable.Repeat(7.0, n)).Concat(new double[n + 2])) w.Write(d);
            }
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.ChangeExtension(r, ".shx"))))
            { cabeza(w, 54); big(w, 50); big(w, palabras); }
            DBF.WriteDBF(Path.ChangeExtension(r, ".dbf"), Tabla(1), System.Text.Encoding.Default);
            return r;
        }

        /// <summary>Píxel de pantalla del punto (x, y) del mapa cuando se ve el cuadro (x0..x1, y0..y1) completo:
        /// escala = 0.9 * min(ancho / dx, alto / dy), centrado, con Y hacia arriba.</summary>
        Point Pixel(double x, double y, double x0 = 0, double x1 = 100, double y0 = 0, double y1 = 100)
        {
            double e = 0.9 * Math.Min(m.Width / (x1 - x0), m.Height / (y1 - y0));
            return new Point((int)Math.Round((x - (x0 + x1) / 2) * e + m.Width / 2.0), (int)Math.Round(m.Height / 2.0 - (y - (y0 + y1) / 2) * e));
        }

        Color En(Point p) { using (Bitmap b = m.DrawImg()) return b.GetPixel(p.X, p.Y); }

        void Ve(Color c, Point p) { Color h = En(p); Assert.True(Igual(c, h), c + " en " + p + ": " + h); }

        static bool Igual(Color a, Color b) { return a.R == b.R && a.G == b.G && a.B == b.B; }

        Color ColorDe(string nombre) { return m.SelectedMap.Layers.First(l => l.Name == nombre).ColorLayer.Color; }

        void Raton(string metodo, MouseButtons b, int x, int y, int delta = 0)
        {
            typeof(MapaF).GetMethod(metodo, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(m, new object[] { new MouseEventArgs(b, 1, x, y, delta) });
        }

        void Arrastra(Point a, Point b)
        {
            Raton("OnMouseDown", MouseButtons.Left, a.X - 5, a.Y - 5);
            Raton("OnMouseMove", MouseButtons.Left, b.X, b.Y);
            Raton("OnMouseUp", MouseButtons.Left, b.X, b.Y);
        }

        void Clic(Point a, MouseButtons b = MouseButtons.Left)
        {
            Raton("OnMouseDown", b, a.X, a.Y);
            Raton("OnMouseClick", b, a.X, a.Y);
            Raton("OnMouseUp", b, a.X, a.Y);
        }

        void Menu(string texto) { v.menuMapa.DropDownItems.Cast<ToolStripItem>().First(i => i.Text == texto).PerformClick(); Application.DoEvents(); }

        void AbreTodas()
        {
            v.AbreCapaMapa(Zonas());
            v.AbreCapaMapa(Rios());
            v.AbreCapaMapa(Estaciones());
            Menu("Extensión total");
        }

        TreeNodeCollection Capas { get { return v.leyenda.TreeLayers.Nodes[0].Nodes; } }

        /// <summary>Abre un archivo .shp que no es un shapefile y cuenta los avisos que cierra.</summary>
        int AbreMalo()
        {
            string r = Path.Combine(dir, "malo.shp");
            File.WriteAllText(r, "no es un shapefile");
            return AnalisisTests.CierraMensajes(() => v.AbreCapaMapa(r));
        }

        [Fact]
        public void AbreCapasLasDibujaYLasListaEnLaLeyenda()
        {
            // Un archivo que no es shapefile da sólo los dos avisos de la lectura (ShapeRW y la capa) y no agrega capa
            // ni entrada en la leyenda.
            Assert.Equal(2, AbreMalo());
            Assert.Empty(m.SelectedMap.Layers);
            AbreTodas();
            v.AbreCapaMapa(FormaZ("lineaz", 13, new[] { new PointF(0, 60), new PointF(100, 60) }));
            v.AbreCapaMapa(FormaZ("poligonoz", 15, new[] { new PointF(60, 80), new PointF(60, 100), new PointF(80, 100), new PointF(80, 80), new PointF(60, 80) }));
            AbreMalo();
            Assert.Equal(5, m.SelectedMap.Layers.Count);
            // La última abierta queda arriba en la leyenda y se pinta encima.
            Assert.Equal(new[] { "poligonoz", "lineaz", "estaciones", "rios", "zonas" }, Capas.Cast<TreeNode>().Select(n => n.Text));
            Ve(ColorDe("zonas"), Pixel(10, 10));
            Ve(ColorDe("zonas"), Pixel(90, 40));
            Ve(ColorDe("estaciones"), Pixel(25, 25));
            Ve(ColorDe("rios"), Pixel(40, 75));
            Ve(ColorDe("lineaz"), Pixel(40, 60));
            Ve(ColorDe("poligonoz"), Pixel(70, 90));
            Ve(m.BackColor, Pixel(40, 90));
            // Lo que "Extensión total" dibuja en la pantalla es lo mismo.
            Menu("Extensión total");
            foreach (var c in new[] { Tuple.Create("poligonoz", Pixel(70, 90)), Tuple.Create("estaciones", Pixel(75, 25)) })
                using (Bitmap b = new Bitmap(1, 1))
                {
                    using (Graphics g = Graphics.FromImage(b)) g.CopyFromScreen(m.PointToScreen(c.Item2), Point.Empty, new Size(1, 1));
                    Assert.True(Igual(ColorDe(c.Item1), b.GetPixel(0, 0)), c.Item1);
                }
        }

        [Fact]
        public void LaLeyendaOcultaReordenaRenombraYQuitaCapas()
        {
            AbreTodas();
            // Oculta las zonas: en (10,10) queda el fondo.
            Capas[2].Checked = false;
            Application.DoEvents();
            Ve(m.BackColor, Pixel(10, 10));
            Capas[2].Checked = true;
            Application.DoEvents();
            // Arrastra las zonas (abajo) sobre las estaciones (arriba): las zonas tapan los puntos.
            TreeView t = v.leyenda.TreeLayers;
            Point destino = t.PointToScreen(new Point(Capas[0].Bounds.X + 5, Capas[0].Bounds.Y + 3));
            DataObject datos = new DataObject(Capas[2]);
            typeof(TreeView).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(t, new object[] { new DragEventArgs(datos, 0, destino.X, destino.Y, DragDropEffects.Move, DragDropEffects.Move) });
            Application.DoEvents();
            Assert.Equal(new[] { "zonas", "estaciones", "rios" }, Capas.Cast<TreeNode>().Select(n => n.Text));
            Ve(ColorDe("zonas"), Pixel(25, 25));
            // Doble clic en la capa: el cuadro de personalizar le cambia el nombre.
            Timer reloj = new Timer { Interval = 200 };
            reloj.Tick += (s, e) =>
            {
                Fpersonaliza f = Application.OpenForms.OfType<Fpersonaliza>().FirstOrDefault();
                if (f == null) return;
                reloj.Stop();
                f.nombre.Text = "cuencas";
                f.aceptar.PerformClick();
            };
            reloj.Start();
            typeof(TreeView).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(t, new object[] { EventArgs.Empty });
            Assert.Equal(new[] { "cuencas", "estaciones", "rios" }, Capas.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal("cuencas", m.SelectedMap.SelectedLayer.Name);
            // Quita la capa seleccionada (las zonas, recién movidas); las otras se siguen dibujando.
            Menu("Quitar capa");
            Application.DoEvents();
            Assert.Equal(new[] { "estaciones", "rios" }, Capas.Cast<TreeNode>().Select(n => n.Text));
            Ve(ColorDe("estaciones"), Pixel(25, 25));
            Ve(ColorDe("rios"), Pixel(40, 75));
            Ve(m.BackColor, Pixel(10, 10));
        }

        [Fact]
        public void AcercaAlejaDesplazaYVuelveALaExtension()
        {
            AbreTodas();
            Point centro = new Point(m.Width / 2, m.Height / 2);
            // Clic con "Acercar": el punto pulsado pasa al centro y la escala crece 1.6 veces.
            Menu("Acercar");
            Clic(Pixel(25, 25));
            Cerca(25, m.GetX(centro.X));
            Cerca(25, m.GetY(centro.Y));
            double e = 0.9 * Math.Min(m.Width, m.Height) / 100 * 1.6;
            Cerca(25 + 100 / e, m.GetX(centro.X + 100));
            // Rectángulo con "Acercar" sobre el cuadro (0,0)-(50,50), desde 5 px antes, en la vista del clic (caja
            // -6.25..56.25): queda ajustado a la vista, sin volver a multiplicar el acercamiento del clic.
            Arrastra(Pixel(0, 50, -6.25, 56.25, -6.25, 56.25), Pixel(50, 0, -6.25, 56.25, -6.25, 56.25));
            Ve(ColorDe("estaciones"), Pixel(25, 25, 0, 50, 0, 50));
            Cerca(25, m.GetX(centro.X));
            Cerca(100 * (50 + 5 / e) / (0.9 * Math.Min(m.Width, m.Height)), m.GetX(centro.X + 100) - m.GetX(centro.X), 0.2);
            // Extensión total.
            Menu("Extensión total");
            Cerca(50, m.GetX(centro.X));
            Cerca(50, m.GetY(centro.Y));
            // "Zoom a la capa" sobre las estaciones: su caja (25..75, 25..100) centrada en el promedio de sus
            // puntos (125/3, 50). Un rectángulo y un clic después no cambian la caja ni la escala: la segunda vez es igual.
            v.leyenda.TreeLayers.SelectedNode = Capas[0];
            for (int vez = 0; vez < 2; vez++)
            {
                Menu("Zoom a la capa");
                Cerca(125 / 3.0, m.GetX(centro.X));
                Cerca(50, m.GetY(centro.Y));
                Cerca(100 / (0.9 * Math.Min(m.Width / 50.0, m.Height / 75.0)), m.GetX(centro.X + 100) - m.GetX(centro.X), 0.05);
                Arrastra(centro, new Point(centro.X + 50, centro.Y + 50));
                Clic(centro);
            }
            // Rectángulo con "Alejar", ancho y bajo (mitad del ancho, un octavo del alto): se aleja 8 veces.
            Menu("Extensión total");
            double antes = m.GetX(centro.X + 100) - m.GetX(centro.X);
            Menu("Alejar");
            Arrastra(new Point(centro.X - m.Width / 4, centro.Y - m.Height / 16), new Point(centro.X + m.Width / 4, centro.Y + m.Height / 16));
            Cerca(8, (m.GetX(centro.X + 100) - m.GetX(centro.X)) / antes);
            // Rueda: acerca 1.11 veces sobre el punto bajo el ratón.
            Menu("Extensión total");
            Raton("OnMouseWheel", MouseButtons.None, Pixel(75, 25).X, Pixel(75, 25).Y, 120);
            Cerca(75, m.GetX(centro.X));
            Assert.Equal(1 / 1.11, (m.GetX(centro.X + 100) - m.GetX(centro.X)) / antes, 2);
            // Desplazar: arrastrar de (75,25) a (25,25) mueve el mapa 50 unidades.
            Menu("Extensión total");
            Menu("Desplazar");
            Raton("OnMouseDown", MouseButtons.Left, Pixel(75, 25).X, Pixel(75, 25).Y);
            Raton("OnMouseUp", MouseButtons.Left, Pixel(25, 25).X, Pixel(25, 25).Y);
            Cerca(100, m.GetX(centro.X));
            Ve(ColorDe("estaciones"), Pixel(25, 25, 50, 150, 0, 100));
            // "Zoom a la capa" de un solo punto (caja sin tamaño) no se puede dibujar; el de las estaciones después sí.
            string uno = Path.Combine(dir, "uno.shp");
            crear.shapefile(uno, Tabla(1), Shape_Tipo.Point, new bounding(25, 25, 25, 25), new[] { new Layer(Shape_Tipo.Point, new PointF(25, 25)) });
            v.AbreCapaMapa(uno);
            Menu("Zoom a la capa");
            v.leyenda.TreeLayers.SelectedNode = Capas[1];
            Menu("Zoom a la capa");
            Cerca(100 / (0.9 * Math.Min(m.Width / 50.0, m.Height / 75.0)), m.GetX(centro.X + 100) - m.GetX(centro.X), 0.05);
        }

        [Fact]
        public void SeleccionaPorClicYRectanguloYMuestraLasTablas()
        {
            AbreTodas();
            // Capa seleccionada: las zonas. Clic en la segunda zona.
            v.leyenda.TreeLayers.SelectedNode = Capas[2];
            Assert.Equal(2, v.tablaAtributos.Rows.Count);
            Menu("Seleccionar");
            v.mapa.SelectedColor = new SolidBrush(Color.Yellow);
            Clic(Pixel(90, 10));
            Assert.Equal(new[] { 1 }, m.SelectedMap.SelectedLayer.SelectedParts);
            Assert.Equal(1, v.tablaSeleccion.Rows.Count);
            Assert.Equal(2, Convert.ToInt32(v.tablaSeleccion.Rows[0].Cells[0].Value));
            Ve(Color.Yellow, Pixel(90, 10));
            Ve(ColorDe("zonas"), Pixel(10, 10));
            // Rectángulo sobre las estaciones: (20..80, 20..30) toma las dos de abajo.
            v.leyenda.TreeLayers.SelectedNode = Capas[0];
            Menu("Seleccionar en rectángulo");
            Arrastra(Pixel(20, 30), Pixel(80, 20));
            Assert.Equal(new[] { 0, 1 }, m.SelectedMap.SelectedLayer.SelectedParts);
            Assert.Equal(new[] { 1, 2 }, v.tablaSeleccion.Rows.Cast<DataGridViewRow>().Select(r => Convert.ToInt32(r.Cells[0].Value)));
            Ve(Color.Yellow, Pixel(75, 25));
            // Zoom a la selección: centro en (50,25).
            Menu("Zoom a la selección");
            Cerca(50, m.GetX(m.Width / 2));
            Cerca(25, m.GetY(m.Height / 2));
            // La tabla de atributos abre con la tabla de la capa seleccionada.
            int filas = -1;
            Timer reloj = new Timer { Interval = 200 };
            reloj.Tick += (s, e) =>
            {
                atribform2 f = Application.OpenForms.OfType<atribform2>().FirstOrDefault();
                if (f == null) return;
                reloj.Stop();
                filas = f.tabla.Rows.Count;
                f.Close();
            };
            reloj.Start();
            Menu("Tabla de atributos");
            Assert.Equal(3, filas);
        }

        Bitmap Pantalla(Rectangle r)
        {
            Bitmap b = new Bitmap(r.Width, r.Height);
            using (Graphics g = Graphics.FromImage(b)) g.CopyFromScreen(m.PointToScreen(r.Location), Point.Empty, r.Size);
            return b;
        }

        Color Pantalla(Point p) { using (Bitmap b = Pantalla(new Rectangle(p, new Size(1, 1)))) return b.GetPixel(0, 0); }

        void Suelta(TreeView t, TreeNode nodo, TreeNode sobre)
        {
            Point destino = t.PointToScreen(new Point(sobre.Bounds.X + 5, sobre.Bounds.Y + 3));
            typeof(TreeView).GetMethod("OnDragDrop", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(t, new object[] { new DragEventArgs(new DataObject(nodo), 0, destino.X, destino.Y, DragDropEffects.Move, DragDropEffects.Move) });
            Application.DoEvents();
        }

        /// <summary>Abre el cuadro de personalizar de la capa elegida en la leyenda, le aplica cambia y lo acepta.</summary>
        void Personaliza(Action<Fpersonaliza> cambia)
        {
            Timer reloj = new Timer { Interval = 100 };
            reloj.Tick += (s, e) =>
            {
                Fpersonaliza f = Application.OpenForms.OfType<Fpersonaliza>().FirstOrDefault();
                if (f == null) return;
                reloj.Stop();
                cambia(f);
                f.aceptar.PerformClick();
            };
            reloj.Start();
            v.leyenda.TreeLayers.FormPersonalizaShow();
        }

        [Fact]
        public void QuitarCapasPorOrdenYSoltarUnaCapaSobreSiMismaConservanElOrden()
        {
            AbreTodas();
            // Capas por índice: estaciones 0, ríos 1, zonas 2. Soltar los ríos sobre sí mismos no cambia nada.
            Suelta(v.leyenda.TreeLayers, Capas[1], Capas[1]);
            Assert.Equal(new[] { 0, 1, 2 }, m.SelectedMap.OrderLayers);
            Ve(ColorDe("rios"), Pixel(40, 75));
            // Las zonas arriba: orden 2, 0, 1. Quitar las estaciones (orden 1) deja ríos 0 y zonas 1 en orden 1, 0.
            Suelta(v.leyenda.TreeLayers, Capas[2], Capas[0]);
            m.RemoveLayerByOreder(1);
            Assert.Equal(new[] { 1, 0 }, m.SelectedMap.OrderLayers);
            Assert.Equal(new[] { "zonas", "rios" }, Capas.Cast<TreeNode>().Select(n => n.Text));
            Ve(ColorDe("zonas"), Pixel(10, 10));
            Ve(ColorDe("rios"), Pixel(40, 75));
            // Las estaciones otra vez, con su color, van al índice y al orden 0: orden 0, 2, 1. Quitarlas deja 1, 0.
            m.SelectedMap.AddLayer(Estaciones(), Color.Red);
            Assert.Equal(Color.Red.ToArgb(), ColorDe("estaciones").ToArgb());
            m.SelectedMap.RemoveLayerByOrden(0);
            Assert.Equal(new[] { 1, 0 }, m.SelectedMap.OrderLayers);
            // Quitar todas vacía el mapa y la leyenda.
            m.RemoveAllLayers();
            Assert.Empty(m.SelectedMap.Layers);
            Assert.Empty(Capas);
        }

        [Fact]
        public void LaLeyendaTrataCadaCapaEnSuMapa()
        {
            // Doble clic en una leyenda sin nodos: no hace nada.
            TreeMap vacia = new TreeMap();
            v.Controls.Add(vacia);
            typeof(TreeMap).GetMethod("OnDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(vacia, new object[] { EventArgs.Empty });
            // Mapa 1: zonas. Mapa 2: estaciones (orden 0) y ríos (orden 1).
            v.AbreCapaMapa(Zonas());
            m.MapasSS.AddMap();
            m.AddLayer(Rios(), 1);
            m.AddLayer(Estaciones(), 1);
            MapaF.MapLayers mapa2 = m.MapasSS[1];
            TreeMap t = v.leyenda.TreeLayers;
            v.leyenda.SelectedIndex = 1;
            v.leyenda.SelectedIndex = 0;
            t.Nodes[1].Expand();
            // Ocultar, elegir y reordenar en el mapa 2 no toca el mapa 1.
            t.Nodes[1].Nodes[0].Checked = false;
            Assert.False(mapa2.Layers[0].Visible);
            Assert.True(m.SelectedMap.Layers[0].Visible);
            t.SelectedNode = t.Nodes[1].Nodes[1];
            Assert.Equal("rios", mapa2.SelectedLayer.Name);
            Assert.Equal(1, v.tablaAtributos.Rows.Count);
            Suelta(t, t.Nodes[1].Nodes[1], t.Nodes[1].Nodes[0]);
            Assert.Equal(new[] { 1, 0 }, mapa2.OrderLayers);
            Assert.Equal(new[] { "rios", "estaciones" }, t.Nodes[1].Nodes.Cast<TreeNode>().Select(n => n.Text));
            Assert.Equal(new[] { "zonas" }, t.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Una capa soltada sobre otro mapa no se mueve.
            Suelta(t, t.Nodes[0].Nodes[0], t.Nodes[1].Nodes[0]);
            Assert.Equal(new[] { 1, 0 }, mapa2.OrderLayers);
            Assert.Equal(new[] { "zonas" }, t.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            // MoverNodo pasa los ríos, elegidos, al lugar 1, y siguen elegidos.
            t.SelectedNode = t.Nodes[1].Nodes[0];
            t.MoverNodo(0, 1);
            Assert.Equal(new[] { 0, 1 }, mapa2.OrderLayers);
            Assert.Equal("rios", mapa2.SelectedLayer.Name);
            Assert.Equal(new[] { "zonas" }, t.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            // Personalizar los ríos les cambia el nombre a ellos.
            Personaliza(f => f.nombre.Text = "arroyos");
            Assert.Equal("arroyos", mapa2.Layers[1].Name);
            Assert.Equal("zonas", m.SelectedMap.Layers[0].Name);
        }

        [Fact]
        public void LaPantallaMuestraEtiquetasYColoresNuevos()
        {
            AbreTodas();
            // "Extensión total" con etiquetas en las zonas, que se pintan primero: siguen en la pantalla con los
            // ríos y las estaciones pintados después.
            m.SelectedMap.Layers[2].tags.Add(new TagLayer("MMMM", new PointF(55, 40), "DejaVu Sans", 20, Color.Blue, TagAling.Derecha));
            Menu("Extensión total");
            using (Bitmap b = Pantalla(new Rectangle(Pixel(55, 40).X, Pixel(55, 40).Y - 20, 120, 40)))
                Assert.Contains(Enumerable.Range(0, b.Width * b.Height), i => Igual(Color.Blue, b.GetPixel(i % b.Width, i / b.Width)));
            Assert.True(Igual(ColorDe("estaciones"), Pantalla(Pixel(25, 25))));
            // El color nuevo de una capa está en la pantalla al cerrar el cuadro de personalizar.
            v.leyenda.TreeLayers.SelectedNode = Capas[2];
            Personaliza(f => f.color.SetColor(Color.Red));
            Assert.True(Igual(Color.Red, Pantalla(Pixel(10, 10))));
        }

        [Fact]
        public void GuardaYCopiaLaImagenDelMapa()
        {
            AbreTodas();
            string jpg = Path.Combine(dir, "mapa.jpg");
            m.SaveImagen(jpg);
            using (Bitmap b = new Bitmap(jpg))
            {
                Assert.Equal(m.Size, b.Size);
                Color c = b.GetPixel(Pixel(10, 10).X, Pixel(10, 10).Y), z = ColorDe("zonas");
                Assert.InRange(Math.Abs(c.R - z.R) + Math.Abs(c.G - z.G) + Math.Abs(c.B - z.B), 0, 30);
            }
            // Mono guarda la imagen en el portapapeles pero no la devuelve (GetImage da null): sólo se ve que la hay.
            Clipboard.SetText("texto");
            Assert.False(Clipboard.ContainsImage());
            Menu("Copiar imagen");
            Assert.True(Clipboard.ContainsImage());
        }
    }
}
