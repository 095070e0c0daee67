/*
 * Loads an ESRI shapefile into memory from its three sibling files: geometry from .shp, the record
 * count from the .shx index header and attributes from .dbf. Each constructor reads the 100-byte
 * headers for shape type and bounding box, builds one Layer per record in file order, then derives
 * a centroid for the whole layer. The .dbf table is read by DBF on a separate thread while
 * geometry is parsed, and the constructor waits for that thread before it returns. BitWorker
 * converts between bytes and numbers, reversing bytes on little-endian hosts when big-endian order
 * is requested, because shapefile headers mix both orders. Save passes the loaded table, type, box
 * and layers to crear.shapefile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Threading;
using System.Threading.Tasks;
using System.Drawing;
using Lectura;


namespace ShapeRW
{
    /// <summary>
    /// Holds one loaded shapefile: its records as Layers, its attribute Table, its bounding box and
    /// an overall centroid. Construction is the only loading path, and both path constructors close
    /// their streams before returning.
    /// </summary>
    public class Shapefile : IDisposable
    {
        public string name;//nombre
        /// <summary>
        /// Replaced by DBF's BData once the reader thread finishes, or by an empty table if reading
        /// the .dbf throws.
        /// </summary>
        public DataTable Table = new DataTable();//table
        public int order;//orden de la capa
        public string direccion;//direccion
        /// <summary>
        /// Filled from the .shp main header, not computed from the records.
        /// </summary>
        public bounding Box = new bounding();
        /// <summary>
        /// One entry per record, indexed in file order; Centroides uses the same indexes.
        /// </summary>
        public Layer[] Layers = new Layer[0];
        public int puntozise;
        public int plinezise;
        /// <summary>
        /// Area-weighted mean for Polygon and PolygonZ, arithmetic mean of the points for Point,
        /// and the bounding-box centre for PolyLine and PolyLineZ.
        /// </summary>
        public Point_ centroide = new Point_(0, 0);//centroide en mapa original
        public DBF dbf;//base de datos
        bool disposed = false;//dispose
        public Shape_Tipo Tipo;//tipo de capa
        /// <summary>
        /// Derived from the .shx header length, not from counting records in the .shp.
        /// </summary>
        public int layerscount;//cantidad de capas
        public List<int> selecclayer = new List<int>();//para selecciones vario

        /// <summary>
        /// Always throws, so a Shapefile can only be built from a path.
        /// </summary>
        public Shapefile()
        {
            throw new ArgumentNullException("No se puede crear un archivo Shape vacio");
        }

        /// <summary>
        /// Reads records one after another from the open .shp stream. Any failure shows a message
        /// box and is rethrown as ArgumentException, so a partly loaded instance is never returned.
        /// </summary>
        public Shapefile(string Path)
        {
            try
            {
                plinezise = 1;
                double totx = 0, toty = 0, Areas = 0;
                puntozise = 5;
                direccion = Path;
                // ChangeExtension lets the caller pass the path of any of the three files, or one
                // with no extension.
                string nombrearchivo = System.IO.Path.ChangeExtension(direccion, ".shp");
                string nombrearchivoidx = System.IO.Path.ChangeExtension(Path, ".shx");
                string _db = System.IO.Path.ChangeExtension(Path, ".dbf");
                // FileShare.ReadWrite lets other handles keep these files open while they are read
                // here.
                rshp = File.Open(nombrearchivo, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                ridx = File.Open(nombrearchivoidx, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);

                name = System.IO.Path.GetFileNameWithoutExtension(direccion);
                // Only this thread assigns dbf and Table. An exception here is swallowed and
                // leaves an empty table, so a missing or unreadable .dbf does not stop the
                // geometry from loading.
                Thread thread = new Thread(() =>
                {
                    try
                    {
                        dbf = new DBF(_db, Encoding.Default);
                        Table = dbf.BData;
                    }
                    catch
                    {
                        Table = new DataTable();
                    }
                });

                thread.Priority = ThreadPriority.Highest;
                thread.Start();



                //Recuperar Layer Cantidad  y BoundingBox
                byte[] b = new byte[ridx.Length];
                ridx.Read(b, 0, (int)ridx.Length - 1); //leer datos del index

                // Rewinds the index after the bulk read so the header read below starts at offset
                // 0.
                ridx.Position = 0;
                
                byte[] entero = new byte[100];
                // The .shp main header is 100 bytes; Encabezado parses the shape type and the
                // bounding box from it.
                rshp.Read(entero, 0, 100);
                Encabezado file = new Encabezado(entero);
                Tipo = file.tipo;
                Centroides = new List<PointF>();
                Box.Xmin = file.BBxMin;
                Box.Xmax = file.BBxMax;
                Box.Ymin = file.BByMin;
                Box.Ymax = file.BByMax;
                // Only Point, Polygon, PolyLine, PolygonZ and PolyLineZ pass. Any other type
                // throws, and the outer catch turns that into the generic load error.
                if (Tipo != Shape_Tipo.Point && Tipo != Shape_Tipo.Polygon && Tipo != Shape_Tipo.PolyLine)
                {
                    if (Tipo != Shape_Tipo.PolyLineZ && Tipo != Shape_Tipo.PolygonZ)
                        throw new ArgumentException("Archivo inválido");
                }

                // The .shx header has the same 100-byte layout; only its file length is used here.
                ridx.Read(entero, 0, 100);
                file = new Encabezado(entero);
                // The file length is counted in 16-bit words: the header is 50 words and each
                // index entry is 4 words (8 bytes). For example, a fileLength of 90 gives (90 -
                // 50) / 4 = 10 records.
                layerscount = (file.fileLength - 50) / 4;
                // Each .shp record needs at least 12 bytes (an 8-byte header plus a 4-byte type),
                // so a count above (length - 100) / 12 cannot fit in the file.
                if (layerscount < 0 || layerscount > (rshp.Length - 100) / 12)
                    throw new ArgumentException("Archivo inválido");
                int a = 0;
                Layers = new Layer[layerscount];
                for (int i = 0; i < layerscount; i++)
                {
                    // Reads the 8-byte record header. The record number and length are read but
                    // not used further in this loop.
                    rshp.Read(entero, 0, 8);

                    int ncapa = BitWorker.ToInt32(entero, 0, orden.Big);

                    int longitud = BitWorker.ToInt32(entero, 4, orden.Little);

                    // Reads the little-endian shape type that starts the record content.
                    rshp.Read(entero, 0, 4);

                    int tipo = BitWorker.ToInt32(entero, 0, orden.Little);

                    // Layer reads the rest of the record from rshp itself, so the stream must sit
                    // just after the type; each iteration leaves it at the next record header.
                    Layers[a] = new Layer(a, tipo, rshp, a);
                    Centroides.Add(Layers[a].Centroide);

                    // Sums each polygon's centroid weighted by its area, to be divided by the
                    // total area after the loop.
                    if (Layers[a].tipo == Shape_Tipo.Polygon)
                    {
                        totx += Layers[a].poligono.centroide.X * Layers[a].poligono.area;
                        toty += Layers[a].poligono.centroide.Y * Layers[a].poligono.area;
                        Areas += Layers[a].poligono.area;
                    }

                    // For line layers the result is just the box centre, so it is recomputed on
                    // each record.
                    if (Layers[a].tipo == Shape_Tipo.PolyLine)
                    {
                        centroide.X = (Box.Xmax + Box.Xmin) / 2;
                        centroide.Y = (Box.Ymax + Box.Ymin) / 2;
                    }
                    if (Layers[a].tipo == Shape_Tipo.PolygonZ)
                    {
                        totx += Layers[a].poligonoZ.centroide.X * Layers[a].poligonoZ.area;
                        toty += Layers[a].poligonoZ.centroide.Y * Layers[a].poligonoZ.area;
                        Areas += Layers[a].poligonoZ.area;
                    }
                    if (Layers[a].tipo == Shape_Tipo.PolyLineZ)
                    {
                        centroide.X = (Box.Xmax + Box.Xmin) / 2;
                        centroide.Y = (Box.Ymax + Box.Ymin) / 2;
                    }
                    // Point coordinates are summed here and divided by the record count after the
                    // loop.
                    if (Layers[a].tipo == Shape_Tipo.Point)
                    {
                        centroide.X += Layers[a].punto.X;
                        centroide.Y += Layers[a].punto.Y;
                    }
                    a++;

                }
                // Example: centroids (0,0) with area 1 and (3,0) with area 2 give totx = 6 and
                // Areas = 3, so X = 2. A total area of zero makes this double division give NaN or
                // infinity instead of throwing.
                if (Tipo == Shape_Tipo.Polygon)
                {
                    centroide.X = totx / Areas;
                    centroide.Y = toty / Areas;
                    Area = Areas;
                }
                if (Tipo == Shape_Tipo.PolygonZ)
                {
                    centroide.X = totx / Areas;
                    centroide.Y = toty / Areas;
                    Area = Areas;
                }
                if (Tipo == Shape_Tipo.Point)
                {
                    // With zero records this is 0 / 0 in double arithmetic, giving NaN.
                    centroide.X = centroide.X / layerscount;
                    centroide.Y = centroide.Y / layerscount;
                }
                if (Tipo == Shape_Tipo.PolyLine)
                {
                    centroide.X = (Box.Xmax + Box.Xmin) / 2;
                    centroide.Y = (Box.Ymax + Box.Ymin) / 2;
                }





                // Spins until the DBF thread ends, so Table and dbf are set when the constructor
                // returns. Both streams are closed only after that.
                while (true)//se recupera la información de la base de datos independiente
                {
                    if (!thread.IsAlive)
                    {
                        ridx.Close();
                        ridx.Dispose();
                        rshp.Close();
                        rshp.Dispose();

                        break;

                    }
                }

            }
            catch
            {
                // The message box is shown before rethrowing, so this constructor needs a UI
                // context to report errors.
                MessageBox.Show("Error al cargar el archivo,posiblemente no es valido el original.");
                throw new ArgumentException("No se puede leer el archivo");
            }


        }
        /// <summary>
        /// Reads every record's full content into memory first, then builds the Layers in parallel
        /// from those buffers. It is not wrapped in a catch, so errors reach the caller unchanged,
        /// and the files are opened with ReadWrite access.
        /// </summary>
        public Shapefile(string Path, bool point)
        {
            // Resets fields that the declarations already initialise, so this constructor starts
            // from the same empty state.
            Table = new DataTable();
            Box = new bounding();
            Layers = new Layer[0];
            centroide = new Point_(0, 0);
            selecclayer = new List<int>();
            double totx = 0;
            plinezise = 1;
            double toty = 0;
            double Areas = 0;
            puntozise = 5;
            direccion = Path;
            string nombrearchivo = System.IO.Path.ChangeExtension(direccion, ".shp");
            string nombrearchivoidx = System.IO.Path.ChangeExtension(Path, ".shx");
            string _db = System.IO.Path.ChangeExtension(Path, ".dbf");
            rshp = File.Open(nombrearchivo, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);
            ridx = File.Open(nombrearchivoidx, FileMode.Open, FileAccess.ReadWrite, FileShare.ReadWrite);


            //Recuperar Layer Cantidad  y BoundingBox

            name = System.IO.Path.GetFileNameWithoutExtension(direccion);

            // Same reader as the other constructor, except that the thread keeps the default
            // priority.
            Thread thread = new Thread(() =>
            {
                try
                {
                    dbf = new DBF(_db, Encoding.Default);
                    Table = dbf.BData;
                }
                catch
                {
                    Table = new DataTable();
                }
            });
            thread.Start();

            byte[] b = new byte[ridx.Length];
            ridx.Read(b, 0, (int)ridx.Length - 1); //leer datos del index

            ridx.Position = 0;

            byte[] entero = new byte[100];
            rshp.Read(entero, 0, 100);
            Encabezado file = new Encabezado(entero);
            Tipo = file.tipo;
            Centroides = new List<PointF>();
            Box.Xmin = file.BBxMin;
            Box.Xmax = file.BBxMax;
            Box.Ymin = file.BByMin;
            Box.Ymax = file.BByMax;
            if (Tipo != Shape_Tipo.Point && Tipo != Shape_Tipo.Polygon && Tipo != Shape_Tipo.PolyLine)
            {
                if (Tipo != Shape_Tipo.PolyLineZ && Tipo != Shape_Tipo.PolygonZ)
                    throw new ArgumentException("Archivo inválido");
            }

            ridx.Read(entero, 0, 100);
            file = new Encabezado(entero);
            // Same word-count formula as the other constructor: (fileLength - 50) / 4 records.
            layerscount = (file.fileLength - 50) / 4;
            if (layerscount < 0 || layerscount > (rshp.Length - 100) / 12)
                throw new ArgumentException("Archivo inválido");
            int a = 0;
            Layers = new Layer[layerscount];
            //Ciclo Grande optimizado

            List<byte[]> Capas = new List<byte[]>();
            List<int> ShapeT = new List<int>();
            for (int i = 0; i < layerscount; i++)
            {
                byte[] cabecera = new byte[8];
                rshp.Read(cabecera, 0, 8);

                int ncapa = BitWorker.ToInt32(cabecera, 0, orden.Big);

                // The content length is big-endian and counted in 16-bit words. For example, 10
                // words means 20 bytes follow.
                int longitud = BitWorker.ToInt32(cabecera, 4, orden.Big);
                // At least 2 words are needed to hold the 4-byte shape type, and the content must
                // fit in what remains of the stream, so a corrupt length cannot over-read or
                // allocate a huge buffer.
                if (longitud < 2 || (long)longitud * 2 > rshp.Length - rshp.Position)
                    throw new ArgumentException("Archivo inválido");
                // A fresh buffer is made for each record because Capas keeps every one for the
                // parallel pass.
                entero = new byte[longitud * 2];
                rshp.Read(entero, 0, longitud * 2);

                // The shape type is the first little-endian int of the content; the whole buffer,
                // type included, goes to Layer.
                int tipo = BitWorker.ToInt32(entero, 0, orden.Little);
                ShapeT.Add(tipo);
                Capas.Add(entero);
            }
            //Ciclo Grande Creando capas optimizado
            PointF[] centroidtemp = new PointF[Layers.Length];
            // Each iteration writes only its own index in Layers and centroidtemp and only reads
            // Capas and ShapeT, so no two iterations write the same slot.
            Parallel.For(0, Capas.Count, e =>
            {
                Layers[e] = new Layer(e, ShapeT[e], Capas[e].ToList());
                centroidtemp[e] = Layers[e].Centroide;
            });

            a = 0;
            // Copying from the indexed array keeps Centroides in record order, whatever order the
            // parallel iterations finish in.
            Centroides = centroidtemp.ToList();
            // The centroid sums run sequentially after the parallel pass because they accumulate
            // into shared totals.
            for (int i = 0; i < layerscount; i++)
            {
                if (Layers[a].tipo == Shape_Tipo.Polygon)
                {
                    totx += Layers[a].poligono.centroide.X * Layers[a].poligono.area;
                    toty += Layers[a].poligono.centroide.Y * Layers[a].poligono.area;
                    Areas += Layers[a].poligono.area;
                }

                if (Layers[a].tipo == Shape_Tipo.PolyLine)
                {
                    centroide.X = (Box.Xmax + Box.Xmin) / 2;
                    centroide.Y = (Box.Ymax + Box.Ymin) / 2;
                }
                if (Layers[a].tipo == Shape_Tipo.PolygonZ)
                {
                    totx += Layers[a].poligonoZ.centroide.X * Layers[a].poligonoZ.area;
                    toty += Layers[a].poligonoZ.centroide.Y * Layers[a].poligonoZ.area;
                    Areas += Layers[a].poligonoZ.area;
                }
                if (Layers[a].tipo == Shape_Tipo.PolyLineZ)
                {
                    centroide.X = (Box.Xmax + Box.Xmin) / 2;
                    centroide.Y = (Box.Ymax + Box.Ymin) / 2;
                }
                if (Layers[a].tipo == Shape_Tipo.Point)
                {
                    centroide.X += Layers[a].punto.X;
                    centroide.Y += Layers[a].punto.Y;
                }
                a++;

            }

            // cálculo de centroides según corresponda
            if (Tipo == Shape_Tipo.Polygon)
            {
                centroide.X = totx / Areas;
                centroide.Y = toty / Areas;
                Area = Areas;
            }
            if (Tipo == Shape_Tipo.PolygonZ)
            {
                centroide.X = totx / Areas;
                centroide.Y = toty / Areas;
                Area = Areas;
            }
            if (Tipo == Shape_Tipo.Point)
            {
                centroide.X = centroide.X / layerscount;
                centroide.Y = centroide.Y / layerscount;
            }
            if (Tipo == Shape_Tipo.PolyLine)
            {
                centroide.X = (Box.Xmax + Box.Xmin) / 2;
                centroide.Y = (Box.Ymax + Box.Ymin) / 2;
            }

            // The .shp is no longer needed once every record is buffered, so it is closed before
            // waiting on the DBF thread.
            rshp.Close();
            rshp.Dispose();

            while (true)//se recupera la información de la base de datos independiente
            {
                if (!thread.IsAlive)
                {
                    ridx.Close();
                    break;
                }
            }

            ridx.Dispose();
        }

        /// <summary>
        /// Writes the current Table, Tipo, Box and Layers through crear.shapefile. The name,
        /// centroids and Area are not passed, so they are recomputed only when the file is loaded
        /// again.
        /// </summary>
        public void Save(string path)
        {
            ShapeRW.crear.shapefile(path, Table, Tipo, Box, Layers);
        }


        #region Dispose
        /// <summary>
        /// Both constructors have already closed the streams, so they are disposed again here; a
        /// repeated Dispose on a FileStream has no effect.
        /// </summary>
        public void Dispose()
        {

            Dispose(true);
            rshp.Dispose();
            ridx.Dispose();


        }
        /// <summary>
        /// Only records that disposal happened; no resources are released in this method.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {

            if (!this.disposed)
            {
                if (disposing)
                {
                }

            }
            disposed = true;

        }
        #endregion
        FileStream rshp;
        FileStream ridx;
        public bool visible;
        /// <summary>
        /// Parallel to Layers: entry i is Layers[i].Centroide.
        /// </summary>
        public List<PointF> Centroides;
        public double Area;
    }


    /// <summary>
    /// Static helpers that convert between byte arrays and numbers, booleans and UTF-16 strings.
    /// The ordered methods reverse bytes only when the host is little-endian and big-endian order
    /// is requested.
    /// </summary>
    public static class BitWorker
    {
        /// <summary>
        /// Uses the host byte order and widens the short result to int.
        /// </summary>
        public static int ToInt16(byte[] b, int StartIndex)
        {
            return BitConverter.ToInt16(b, StartIndex);
        }

        /// <summary>
        /// Example: bytes 00 00 00 0A at StartIndex with orden.Big give 10 on a little-endian host.
        /// The copy keeps the caller's array from being reversed in place.
        /// </summary>
        public static int ToInt32(this byte[] b, int StartIndex, orden order)
        {
            int numero;
            if (BitConverter.IsLittleEndian && order == orden.Big)
            {
                byte[] vector = new byte[4];
                System.Array.Copy(b, StartIndex, vector, 0, 4);
                System.Array.Reverse(vector);
                numero = BitConverter.ToInt32(vector, 0);


            }
            else
            {
                numero = BitConverter.ToInt32(b, StartIndex);
            }
            return numero;

        }


        /// <summary>
        /// Decodes consecutive 4-byte ints, so 8 bytes give 2 values. Any exception, including a
        /// trailing partial group, is rethrown as FileNotFoundException.
        /// </summary>
        public static int[] ToInt32(byte[] b, orden order)
        {
            try
            {
                List<int> numeros = new List<int>();

                if (BitConverter.IsLittleEndian && order == orden.Big)
                {
                    int i = 0;
                    byte[] vector = new byte[4];
                    System.Array.Copy(b, i, vector, 0, 4);
                    System.Array.Reverse(vector);
                    while (i < b.Length)
                    {
                        numeros.Add(ToInt32(b, i, orden.Big));
                        i += 4;
                    }

                    return numeros.ToArray();


                }
                else
                {
                    int i = 0;

                    while (i < b.Length)
                    {
                        numeros.Add(ToInt32(b, i, orden.Little));
                        i += 4;
                    }
                    return numeros.ToArray();

                }


            }
            catch
            {
                throw new System.IO.FileNotFoundException("No se pudo identificar el archivo");
            }

        }

        /// <summary>
        /// Produces one bool per byte, true for any nonzero byte.
        /// </summary>
        public static bool[] ToBoolean(byte[] b, orden order)
        {
            List<bool> ints = new List<bool>();
            int i = 0;
            while (i < b.Length)
            {
                ints.Add(System.BitConverter.ToBoolean(b, i));
                i += 1;
            }
            return ints.ToArray();

        }

        /// <summary>
        /// Writes each UTF-16 char as 2 bytes in host order, so "AB" becomes 4 bytes; the ToString
        /// overloads below read that layout back.
        /// </summary>
        public static byte[] GetBytes(string s)
        {
            List<byte> bytes = new List<byte>();
            foreach (char c in s)
            {
                bytes.AddRange(BitConverter.GetBytes(c));
            }

            return bytes.ToArray();
        }

        /// <summary>
        /// Reads chars from consecutive 2-byte pairs starting at 0.
        /// </summary>
        public static string ToString(byte[] b)
        {
            string todo = "";
            int j = 0;
            while (j < b.Length)
            {
                todo += BitConverter.ToChar(b, j).ToString();
                j += 2;
            }
            return todo;
        }

        /// <summary>
        /// Reads 2-byte chars from inicio up to, but not including, termino; for example, 0 to 6
        /// yields 3 chars.
        /// </summary>
        public static string ToString(byte[] b, int inicio, int termino)
        {
            string todo = "";
            int j = inicio;
            while (j < termino)
            {
                todo += BitConverter.ToChar(b, j).ToString();
                j += 2;
            }
            return todo;
        }

        /// <summary>
        /// Each bool becomes one byte, 1 or 0.
        /// </summary>
        public static byte[] GetBytes(bool[] b)
        {
            List<byte> lista = new List<byte>();
            foreach (bool a in b)
            {
                lista.AddRange(BitConverter.GetBytes(a));
            }
            return lista.ToArray();
        }

        /// <summary>
        /// Each int becomes 4 bytes in the requested order, so the output length is 4 times the
        /// input length.
        /// </summary>
        public static byte[] GetBytes(int[] b, orden order)
        {//Verificado
            List<byte> lista = new List<byte>();
            foreach (int a in b)
            {
                lista.AddRange(GetByte(a, order));

            }
            return lista.ToArray();
        }

        /// <summary>
        /// Each double becomes 8 bytes in the requested order.
        /// </summary>
        public static byte[] GetBytes(double[] b, orden order)
        {//Verificado
            List<byte> lista = new List<byte>();
            foreach (double a in b)
            {
                lista.AddRange(DoubletoByte(a, order));

            }
            return lista.ToArray();
        }

        /// <summary>
        /// Example: 10 with orden.Big on a little-endian host gives 00 00 00 0A; orden.Little gives
        /// 0A 00 00 00.
        /// </summary>
        public static byte[] GetByte(int b, orden order)
        {//Verificado
            byte[] data = BitConverter.GetBytes(b);

            if (BitConverter.IsLittleEndian && order == orden.Big)
            {
                byte[] vector = new byte[4];
                System.Array.Copy(data, 0, vector, 0, 4);
                System.Array.Reverse(vector);
                return vector;


            }
            else
            {


                return data;
            }
        }

        /// <summary>
        /// Same rule as GetByte, but for 2-byte shorts.
        /// </summary>
        public static byte[] Int16toByte(short data, orden order)//verificado
        {
            byte[] numero = System.BitConverter.GetBytes(data);

            if (BitConverter.IsLittleEndian && order == orden.Big)
            {
                byte[] vector = new byte[2];
                System.Array.Copy(numero, 0, vector, 0, 2);
                System.Array.Reverse(vector);
                return vector;


            }
            else
            {


                return numero;
            }
        }

        /// <summary>
        /// Same reversal rule as the 4-byte ToInt32, applied to 8 bytes copied from StartIndex.
        /// </summary>
        public static double ToDouble(this byte[] b, int StartIndex, orden order)
        {//Verificado
            double numero;
            if (BitConverter.IsLittleEndian && order == orden.Big)
            {
                byte[] vector = new byte[8];
                System.Array.Copy(b, StartIndex, vector, 0, 8);
                System.Array.Reverse(vector);
                numero = BitConverter.ToDouble(vector, 0);


            }
            else
            {
                numero = BitConverter.ToDouble(b, StartIndex);
            }
            return numero;


        }

        /// <summary>
        /// Decodes consecutive 8-byte doubles, so 16 bytes give 2 values.
        /// </summary>
        public static double[] ToDouble(byte[] b, orden order)
        {//Verificado
            List<double> numeros = new List<double>();
            int i = 0;

            if (BitConverter.IsLittleEndian && order == orden.Big)
            {
                while (i < b.Length)
                {
                    numeros.Add(ToDouble(b, i, orden.Big));
                    i += 8;
                }
                return numeros.ToArray();



            }
            else
            {

                while (i < b.Length)
                {
                    numeros.Add(ToDouble(b, i, orden.Little));
                    i += 8;
                }

                return numeros.ToArray();
            }
        }

        public static byte[] DoubletoByte(double data, orden order)//verificado
        {//Verificado
            byte[] numero = BitConverter.GetBytes(data);

            if (BitConverter.IsLittleEndian && order == orden.Big)
            {
                byte[] vector = new byte[8];
                System.Array.Copy(numero, 0, vector, 0, 8);
                System.Array.Reverse(vector);
                return vector;


            }
            else
            {


                return numero;
            }


        }

    }


}
