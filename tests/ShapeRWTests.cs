/*
 * Builds shapefiles (.shp with its .shx index) and dBASE III tables byte by byte in a fresh
 * temporary directory, opens them with Shapefile, and checks the type, points, part limits, Z
 * values, boxes, areas, centroids, inside tests and attribute rows it reads back. I, D and Cat
 * produce raw bytes; Partes builds the content of a multi-part record; Shp wraps records in
 * headers and writes the matching index; Dbf writes the table beside the .shp path. A second group
 * writes files through crear.shapefile and rereads them, and the last tests check PolyLine_
 * crossings and the vertex order of a triangulation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using ShapeRW;
using Xunit;

namespace Climatologia.Tests
{
    public class ShapeRWTests : IDisposable
    {
        /// <summary>
        /// The Guid keeps each test instance in its own directory, so tests running in parallel
        /// never share files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "shaperw_" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets an empty directory that
        /// Dispose removes with all its files.
        /// </summary>
        public ShapeRWTests() { Directory.CreateDirectory(dir); }
        public void Dispose() { Directory.Delete(dir, true); }

        // ---- archivos escritos byte a byte (formato ESRI y dBASE III) ----
        static byte[] I(int v, bool big = false)
        {
            // Bytes come in the machine's order (little-endian on x86 and ARM); reversing them
            // gives the big-endian order used for the file code, the file length and the record
            // headers.
            byte[] b = BitConverter.GetBytes(v);
            if (big) Array.Reverse(b);
            return b;
        }
        /// <summary>
        /// Each double becomes 8 bytes, one after another, so four values make a 32-byte bounding
        /// box.
        /// </summary>
        static byte[] D(params double[] v) { return v.SelectMany(BitConverter.GetBytes).ToArray(); }
        static byte[] Cat(params byte[][] partes) { return partes.SelectMany(p => p).ToArray(); }

        // Contenido de un registro de partes: tipo, caja, nº de partes y puntos, partes, X/Y [, Z y M]
        static byte[] Partes(int tipo, int[] partes, double[] xy, double[] z = null)
        {
            // xy holds interleaved pairs: for { 0, 0, 1, 1, 2, 0, 3, 2 } the X values are 0, 1, 2,
            // 3 and the Y values 0, 1, 0, 2, giving the box 0, 0, 3, 2.
            var xs = xy.Where((v, i) => i % 2 == 0).ToArray();
            var ys = xy.Where((v, i) => i % 2 == 1).ToArray();
            var c = new List<byte>(Cat(I(tipo), D(xs.Min(), ys.Min(), xs.Max(), ys.Max()), I(partes.Length), I(xs.Length)));
            // Each part is written as the index of its first point in the point array.
            foreach (int p in partes) c.AddRange(I(p));
            c.AddRange(D(xy));
            // After the Z range and Z values come a zero M range and one zero M per point; for a
            // single point with Z 9 the Z range is 9, 9.
            if (z != null) c.AddRange(Cat(D(z.Min(), z.Max()), D(z), D(0, 0), D(new double[xs.Length])));
            return c.ToArray();
        }

        /// <summary>
        /// Lengths and offsets are counted in 16-bit words, so byte counts are halved; the 100-byte
        /// header is 50 words.
        /// </summary>
        string Shp(string nombre, int tipo, byte[] caja, params byte[][] registros)
        {
            string ruta = Path.Combine(dir, nombre + ".shp");
            // The header totals 100 bytes: file code 9994 and file length big-endian, version and
            // shape type little-endian, the 32-byte XY box given by the caller and 32 zero bytes
            // for the Z and M ranges.
            Func<int, byte[]> cabeza = largo => Cat(I(9994, true), new byte[20], I(largo, true), I(1000), I(tipo), caja, new byte[32]);
            var shp = new List<byte>();
            var shx = new List<byte>();
            int n = 1;
            foreach (byte[] r in registros)
            {
                // The offset is taken before the record is appended: the first record starts at
                // byte 100, word 50; a point record has 20 bytes of content (10 words), so the
                // next starts at word 50 + 4 + 10 = 64.
                shx.AddRange(Cat(I((100 + shp.Count) / 2, true), I(r.Length / 2, true)));
                // Record numbers start at 1, followed by the content length in words; the 8-byte
                // record header itself is not counted.
                shp.AddRange(Cat(I(n++, true), I(r.Length / 2, true), r));
            }
            File.WriteAllBytes(ruta, Cat(cabeza((100 + shp.Count) / 2), shp.ToArray()));
            // The index has one 8-byte entry (4 words) per record after its 50-word header.
            File.WriteAllBytes(Path.ChangeExtension(ruta, ".shx"), Cat(cabeza(50 + 4 * registros.Length), shx.ToArray()));
            return ruta;
        }

        // campos "NOMBRE C 8 0"; filas con los valores ya en texto
        void Dbf(string ruta, string[] campos, params string[][] filas)
        {
            // Each spec splits on spaces into name, type letter, width and decimal count.
            var f = campos.Select(c => c.Split(' ')).ToArray();
            // One byte for the deletion flag plus the field widths: "NOMBRE C 8 0" and "ALTURA N 6
            // 1" give 1 + 8 + 6 = 15.
            int largo = 1 + f.Sum(c => int.Parse(c[2]));
            // Version 3, three date bytes, the record count, the header length (32 bytes plus 32
            // per field plus the terminator, hence 33 + 32n), the record length and 20 reserved
            // bytes.
            var b = new List<byte>(Cat(new byte[] { 3, 126, 1, 1 }, I(filas.Length),
                BitConverter.GetBytes((short)(33 + 32 * f.Length)), BitConverter.GetBytes((short)largo), new byte[20]));
            // Each field descriptor is 32 bytes: the name padded with NUL to 11, the type letter,
            // 4 reserved, width, decimals and 14 reserved.
            foreach (var c in f)
                b.AddRange(Cat(Encoding.ASCII.GetBytes(c[0].PadRight(11, '\0')), new[] { (byte)c[1][0] }, new byte[4],
                    new[] { byte.Parse(c[2]), byte.Parse(c[3]) }, new byte[14]));
            // This terminator is the extra byte counted in the header length.
            b.Add(0x0D);
            foreach (var fila in filas)
            {
                // A leading space marks the record as not deleted.
                b.Add((byte)' ');
                for (int i = 0; i < f.Length; i++)
                {
                    int n = int.Parse(f[i][2]);
                    // Numeric values are right-aligned in their width, character values
                    // left-aligned; the values are not cut to the width.
                    b.AddRange(Encoding.ASCII.GetBytes(f[i][1] == "N" ? fila[i].PadLeft(n) : fila[i].PadRight(n)));
                }
            }
            b.Add(0x1A);
            File.WriteAllBytes(Path.ChangeExtension(ruta, ".dbf"), b.ToArray());
        }

        /// <summary>
        /// All four edges are compared in a single assertion, in the order Xmin, Ymin, Xmax, Ymax.
        /// </summary>
        static void Caja(bounding b, double xmin, double ymin, double xmax, double ymax)
        {
            Assert.Equal(new[] { xmin, ymin, xmax, ymax }, new[] { b.Xmin, b.Ymin, b.Xmax, b.Ymax });
        }

        // ---- lectura ----
        [Fact]
        public void LeePuntosConSuTabla()
        {
            // Each point record is the type 1 followed by X and Y, 20 bytes; the header box covers
            // both points.
            string ruta = Shp("estaciones", 1, D(-99.5, 19, -98, 20.25), Cat(I(1), D(-99.5, 19)), Cat(I(1), D(-98, 20.25)));
            Dbf(ruta, new[] { "NOMBRE C 8 0", "ALTURA N 6 1" }, new[] { "Tacuba", "2240.5" }, new[] { "Chalco", "2250" });

            var s = new Shapefile(ruta);
            Assert.Equal(Shape_Tipo.Point, s.Tipo);
            Assert.Equal(2, s.layerscount);
            Caja(s.Box, -99.5, 19, -98, 20.25);
            Assert.Equal(new[] { -99.5, 19, -98, 20.25 }, s.Layers.SelectMany(l => new[] { l.punto.X, l.punto.Y }));
            // -98.75 is the midpoint of the two X values.
            Assert.Equal(-98.75, s.centroide.X, 9);
            // ALTURA is a numeric field, so both "2240.5" and "2250" come back as double.
            Assert.Equal(new object[] { "Tacuba", 2240.5, "Chalco", 2250.0 }, s.Table.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));
        }

        [Fact]
        public void LeePolilineasDeVariasPartes()
        {
            // The first record has two parts, points 0–1 and 2–3; the second has one part with two
            // points.
            string ruta = Shp("rios", 3, D(0, 0, 6, 7),
                Partes(3, new[] { 0, 2 }, new double[] { 0, 0, 1, 1, 2, 0, 3, 2 }),
                Partes(3, new[] { 0 }, new double[] { 5, 5, 6, 7 }));
            Dbf(ruta, new[] { "ID N 2 0" }, new[] { "1" }, new[] { "2" });

            // Both constructors are opened on the same file and must yield the same layers and
            // table.
            foreach (var s in new[] { new Shapefile(ruta), new Shapefile(ruta, true) })
            {
                Assert.Equal(Shape_Tipo.PolyLine, s.Tipo);
                PolyLine_ a = s.Layers[0].plinea, b = s.Layers[1].plinea;
                Assert.Equal(new[] { 0, 2 }, a.limites);
                Assert.Equal(new double[] { 0, 0, 1, 1, 2, 0, 3, 2 }, a.puntos.SelectMany(p => new[] { p.X, p.Y }));
                Caja(a.full, 0, 0, 3, 2);
                Assert.Equal(new double[] { 5, 5, 6, 7 }, b.puntos.SelectMany(p => new[] { p.X, p.Y }));
                // The numeric ID column comes back as double, not int.
                Assert.Equal(new object[] { 1.0, 2.0 }, s.Table.Rows.Cast<DataRow>().Select(r => r[0]));
            }
        }

        // Anillo exterior 4x4 en sentido horario con un hueco 1x1 en (1,1)-(2,2):
        // área 16 - 1 = 15; centroide (16*2 - 1*1.5) / 15 = 2.0333...
        static readonly double[] ConHueco = { 0, 0, 0, 4, 4, 4, 4, 0, 0, 0, 1, 1, 2, 1, 2, 2, 1, 2, 1, 1 };

        [Fact]
        public void LeePoligonoConHuecoAreaCentroideYDentro()
        {
            // Parts start at 0 and 5: five points for the outer ring and five for the hole, each
            // ring closed on its first point.
            string ruta = Shp("lago", 5, D(0, 0, 4, 4), Partes(5, new[] { 0, 5 }, ConHueco));
            Dbf(ruta, new[] { "NOMBRE C 4 0" }, new[] { "Lago" });

            var s = new Shapefile(ruta);
            Polygon_ p = s.Layers[0].poligono;
            Assert.Equal(new[] { 0, 5 }, p.limites);
            Assert.Equal(10, p.puntos.Length);
            Assert.Equal(15, p.area, 9);
            // The figure is symmetric about y = x, so the centroid Y equals its X.
            Assert.Equal(30.5 / 15, p.centroide.X, 9);
            Assert.Equal(30.5 / 15, p.centroide.Y, 9);
            Assert.Equal(30.5 / 15, s.centroide.X, 9);
            // (3, 3) lies in the outer ring only, (1.5, 1.5) falls in the hole and (5, 1) lies
            // outside the box.
            Assert.True(p.IsInside(new PointF(3, 3)));
            Assert.False(p.IsInside(new PointF(1.5f, 1.5f)));
            Assert.False(p.IsInside(new PointF(5, 1)));
            Assert.Equal("Lago", s.Table.Rows[0][0]);
        }

        [Fact]
        public void LeePolilineaZyPoligonoZ()
        {
            // Type 13 records carry Z values after the points; Partes fills the M values with
            // zeros.
            string rutaL = Shp("curvas", 13, D(0, 0, 3, 4),
                Partes(13, new[] { 0 }, new double[] { 0, 0, 3, 4 }, new double[] { 100, 200 }),
                Partes(13, new[] { 0 }, new double[] { 1, 1, 2, 1 }, new double[] { 150, 150 }));
            Dbf(rutaL, new[] { "Z N 3 0" }, new[] { "100" }, new[] { "150" });
            var l = new Shapefile(rutaL);
            Assert.Equal(Shape_Tipo.PolyLineZ, l.Tipo);
            // The part box comes from X and Y only; Z 100 to 200 does not enter it.
            Caja(l.Layers[0].plineaZ.full, 0, 0, 3, 4);
            Assert.Equal(new double[] { 100, 200 }, l.Layers[0].plineaZ.Zarray);
            Assert.Equal(new double[] { 1, 1, 2, 1 }, l.Layers[1].plineaZ.puntos.SelectMany(p => new[] { p.X, p.Y }));

            // Type 15 rings: a closed 4x4 square and a closed 2x2 square, with areas 16 and 4 and
            // the second centroid at (1, 1).
            string rutaP = Shp("cerro", 15, D(0, 0, 4, 4),
                Partes(15, new[] { 0 }, new double[] { 0, 0, 0, 4, 4, 4, 4, 0, 0, 0 }, new double[] { 1, 2, 3, 4, 1 }),
                Partes(15, new[] { 0 }, new double[] { 0, 0, 0, 2, 2, 2, 2, 0, 0, 0 }, new double[] { 5, 5, 5, 5, 5 }));
            Dbf(rutaP, new[] { "ID N 1 0" }, new[] { "1" }, new[] { "2" });
            var p = new Shapefile(rutaP);
            Assert.Equal(Shape_Tipo.PolygonZ, p.Tipo);
            Assert.Equal(new double[] { 1, 2, 3, 4, 1 }, p.Layers[0].poligonoZ.Zarray);
            Assert.Equal(16, p.Layers[0].poligonoZ.area, 9);
            Assert.Equal(4, p.Layers[1].poligonoZ.area, 9);
            Assert.Equal(1, p.Layers[1].poligonoZ.centroide.X, 9);
            Assert.Equal(2, p.Table.Rows.Count);
        }

        // Un registro de un solo punto, uno nulo (solo el tipo) y un anillo 2x2, con ambos constructores
        [Fact]
        public void LeePolilineaDeUnPuntoRegistroNuloYArea()
        {
            // I(0) is a null record: only the shape type 0, 4 bytes of content. The first record
            // is a single point at (5, 5).
            string ruta = Shp("caminos", 3, D(0, 0, 5, 5), Partes(3, new[] { 0 }, new double[] { 5, 5 }), I(0),
                Partes(3, new[] { 0 }, new double[] { 0, 0, 0, 2, 2, 2, 2, 0, 0, 0 }));
            // The table keeps one row for every record, the null one included.
            Dbf(ruta, new[] { "ID N 1 0" }, new[] { "1" }, new[] { "2" }, new[] { "3" });

            foreach (var s in new[] { new Shapefile(ruta, true), new Shapefile(ruta) })
            {
                PolyLine_ a = s.Layers[0].plinea;
                // A single point gives area 0 and a centroid on the point itself.
                Assert.Equal(new double[] { 5, 5, 5, 0 }, new[] { a.puntos[0].X, a.puntos[0].Y, a.centroide.Y, a.area });
                Assert.Equal(Shape_Tipo.Null, s.Layers[1].tipo);
                // The closed 2x2 ring read as a polyline still yields area 4.
                Assert.Equal(4, s.Layers[2].plinea.area, 9);
                Assert.Equal(3, s.Table.Rows.Count);
            }
        }

        [Fact]
        public void LeePolilineaZDeVariasPartesYDeUnPunto()
        {
            // The third record is a single point (7, 7) with Z 9.
            string ruta = Shp("perfiles", 13, D(0, 0, 7, 7),
                Partes(13, new[] { 0, 2 }, new double[] { 0, 0, 1, 1, 2, 0, 3, 2 }, new double[] { 1, 2, 3, 4 }),
                Partes(13, new[] { 0 }, new double[] { 0, 0, 0, 2, 2, 2, 2, 0, 0, 0 }, new double[] { 5, 5, 5, 5, 5 }),
                Partes(13, new[] { 0 }, new double[] { 7, 7 }, new double[] { 9 }));
            Dbf(ruta, new[] { "ID N 1 0" }, new[] { "1" }, new[] { "2" }, new[] { "3" });

            foreach (var s in new[] { new Shapefile(ruta, true), new Shapefile(ruta) })
            {
                PolyLineZ_ a = s.Layers[0].plineaZ, b = s.Layers[1].plineaZ, c = s.Layers[2].plineaZ;
                Assert.Equal(new[] { 0, 2 }, a.limites);
                Assert.Equal(new double[] { 0, 0, 1, 1, 2, 0, 3, 2 }, a.puntos.SelectMany(p => new[] { p.X, p.Y }));
                Assert.Equal(new double[] { 1, 2, 3, 4 }, a.Zarray);
                Caja(a.full, 0, 0, 3, 2);
                Assert.Equal(new double[] { 5, 5, 5, 5, 5 }, b.Zarray);
                Assert.Equal(4, b.area, 9);
                Assert.Equal(new double[] { 7, 9, 0 }, new[] { c.puntos[0].Y, c.Zarray[0], c.area });
            }
        }

        // ---- escritura y relectura (como la llaman MapaF y Estaciones) ----
        [Fact]
        public void EscribeYReleePuntosLineasYPoligonos()
        {
            // NOMBRE_ESTACION is longer than a dBASE field name can hold.
            DataTable t = new DataTable();
            t.Columns.Add("NOMBRE_ESTACION", typeof(string));
            t.Columns.Add("VALOR", typeof(double));
            t.Rows.Add("Uno", 12.25);
            t.Rows.Add("Dos", -3.5);

            string pts = Path.Combine(dir, "p.shp");
            // Each bounding is given as Xmin, Xmax, Ymin, Ymax, the order that the Caja checks
            // expect back as Xmin, Ymin, Xmax, Ymax.
            crear.shapefile(pts, t, Shape_Tipo.Punto, new bounding(1, 3, 2, 4),
                new[] { new Layer(Shape_Tipo.Punto, new PointF(1, 2)), new Layer(Shape_Tipo.Punto, new PointF(3, 4)) });
            string lin = Path.Combine(dir, "l.shp");
            crear.shapefile(lin, t, Shape_Tipo.Linea, new bounding(0, 5, 0, 5), new[] {
                new Layer(Shape_Tipo.Linea, new[] { new PointF(0, 0), new PointF(1, 2) }, new bounding(0, 1, 0, 2), new[] { 0 }),
                new Layer(Shape_Tipo.Linea, new[] { new PointF(4, 4), new PointF(5, 5) }, new bounding(4, 5, 4, 5), new[] { 0 }) });
            string pol = Path.Combine(dir, "g.shp");
            // The ring goes clockwise and closes on its first point: a 2x2 square of area 4.
            PointF[] cuadro = { new PointF(0, 0), new PointF(0, 2), new PointF(2, 2), new PointF(2, 0), new PointF(0, 0) };
            crear.shapefile(pol, t, Shape_Tipo.Poligono, new bounding(-3, 2, -3, 2), new[] {
                new Layer(Shape_Tipo.Poligono, cuadro), new Layer(Shape_Tipo.Poligono, cuadro.Select(q => new PointF(q.X - 3, q.Y - 3)).ToArray()) });

            var p = new Shapefile(pts);
            // Written as Punto, Linea and Poligono, the files read back as Point, PolyLine and
            // Polygon.
            Assert.Equal(Shape_Tipo.Point, p.Tipo);
            Assert.Equal(new double[] { 1, 2, 3, 4 }, p.Layers.SelectMany(l => new[] { l.punto.X, l.punto.Y }));
            Caja(p.Box, 1, 2, 3, 4);
            var l2 = new Shapefile(lin);
            Assert.Equal(Shape_Tipo.PolyLine, l2.Tipo);
            Assert.Equal(new double[] { 4, 4, 5, 5 }, l2.Layers[1].plinea.puntos.SelectMany(q => new[] { q.X, q.Y }));
            Caja(l2.Layers[0].plinea.full, 0, 0, 1, 2);
            var g = new Shapefile(pol);
            Assert.Equal(Shape_Tipo.Polygon, g.Tipo);
            Assert.Equal(4, g.Layers[1].poligono.area, 9);
            Assert.Equal(new[] { -2.0, -2.0 }, new[] { g.Layers[1].poligono.centroide.X, g.Layers[1].poligono.centroide.Y });
            Caja(g.Layers[1].poligono.full, -3, -3, -1, -1);

            foreach (var s in new[] { p, l2, g })
            {
                Assert.Equal(new object[] { "Uno", 12.25, "Dos", -3.5 }, s.Table.Rows.Cast<DataRow>().SelectMany(r => r.ItemArray));
                // The column name comes back cut to 10 characters; the string and double types
                // come back unchanged.
                Assert.Equal(new[] { "NOMBRE_EST:System.String", "VALOR:System.Double" }, s.Table.Columns.Cast<DataColumn>().Select(c => c.ColumnName + ":" + c.DataType));
            }
            byte[] dbf = File.ReadAllBytes(Path.ChangeExtension(pol, ".dbf"));
            // With two fields the descriptors end at byte 32 + 2 * 32 = 96, where the 0x0D
            // terminator sits; the version byte leads and 0x1A closes the file.
            Assert.Equal(new byte[] { 3, 0x0D, 0x1A }, new[] { dbf[0], dbf[32 + 2 * 32], dbf[dbf.Length - 1] });
            // The type letter sits 11 bytes into each descriptor: bytes 43 and 75 for the two
            // fields.
            Assert.Equal(new[] { 'C', 'N' }, new[] { (char)dbf[32 + 11], (char)dbf[64 + 11] });
        }

        // ---- geometría ----
        [Fact]
        public void CruceRectanguloYDistancia()
        {
            // The segment (0,0)–(4,2) lies on y = x/2.
            var linea = new PolyLine_(new List<PointF> { new PointF(0, 0), new PointF(4, 2) });
            // y = x/2 corta la diagonal (0,4)-(4,0) en (8/3, 4/3)
            Assert.True(linea.IsCorsing(new PointF(0, 4), new PointF(4, 0)));
            // The second diagonal lies at x >= 5, past the segment's end at x = 4.
            Assert.False(linea.IsCorsing(new PointF(5, 4), new PointF(9, 0)));
            // The first rectangle holds both ends; the second stops at x = 3 and leaves out (4,
            // 2).
            Assert.True(linea.IsIntoRectangle(new PointF(-1, -1), new PointF(5, 3)));
            Assert.False(linea.IsIntoRectangle(new PointF(-1, -1), new PointF(3, 3)));
            // The offsets 3 and 4 give a distance of 5.
            Assert.Equal(5, new Point_(1, 1).DistanciaA(4, 5), 12);
        }

        // a lleva la x menor; b y c siguen por x creciente y, con x igual, la y mayor va primero
        [Fact]
        public void TriangulacionOrdenaSusVertices()
        {
            // Z is 0 throughout; only X and Y decide the order.
            Func<float, float, Surface.Punto3D> P = (x, y) => new Surface.Punto3D(x, y, 0);
            // All six orders in which three vertices can be passed.
            int[][] ordenes = { new[] { 0, 1, 2 }, new[] { 0, 2, 1 }, new[] { 1, 0, 2 }, new[] { 1, 2, 0 }, new[] { 2, 0, 1 }, new[] { 2, 1, 0 } };
            // Each triangle is already listed in the expected order; the second has two vertices
            // at x = 1, so (1, 1) must come before (1, 0).
            foreach (var t in new[] { new[] { P(0, 0), P(1, 5), P(2, 1) }, new[] { P(0, 0), P(1, 1), P(1, 0) } })
                foreach (int[] o in ordenes)
                    Assert.Equal(t, new Superficie.Triangulacion(t[o[0]], t[o[1]], t[o[2]]).ToPoints());
        }
    }
}
