/*
 * Defines map layers and the helpers used to draw them. A MapLayer loads a shapefile through the
 * Shapefile reader and copies its attribute table, extent, centroids and part count into its own
 * fields. MapLayers reorders the drawing order and finds the parts of one layer whose boxes
 * overlap a part of another. DoubleBufferedGraphics keeps an off-screen bitmap and a Graphics
 * bound to it, which callers draw into and then copy to a target with Render. TagLayer holds one
 * text label, and TagLayerType holds a label style that round-trips through a byte array via
 * ToBits and its byte-array constructor.
 */
#region using

using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ShapeRW;

#endregion using

namespace selroria
{
    public partial class MapaF : Control
    {
        #region Var


        /// <summary>
        /// Only Shapefile makes the MapLayer constructors load data; a GridASCII layer keeps just
        /// its path, an empty box and an empty selection.
        /// </summary>
        public enum MapLayerType
        {
            Shapefile,
            GridASCII,
        }

        public partial class MapLayers
        {

            /// <summary>
            /// Moves the entry at the position getorder returns for orig to position fin in
            /// OrderLayers, shifting the entries between them by one place. OrderLayers must hold
            /// Layers.Count entries, and both positions must lie in 0..Layers.Count-1. For example,
            /// [a,b,c,d] with from-position 1 and fin 3 gives [a,c,d,b], and with from-position 3
            /// and fin 1 gives [a,d,b,c]; equal positions leave the order unchanged.
            /// </summary>
            public void setorder(int orig, int fin)
            {
                int desde = getorder(orig);
                int i = 0;
                int total = Layers.Count;
                List<int> anterior = new List<int>();
                // anterior keeps the old list because OrderLayers is then pointed at a fresh one,
                // so the loop reads from one list and writes to another.
                anterior = OrderLayers;
                OrderLayers = new List<int>();
                while (i < total)
                {
                    if (desde < fin)
                    {
                        if (i < desde) OrderLayers.Add(anterior[i]);
                        else
                        {
                            // Moving down: positions desde..fin-1 take their right neighbour, and
                            // fin receives the moved entry.
                            if (i < fin) OrderLayers.Add(anterior[i + 1]);
                            if (i == fin) OrderLayers.Add(anterior[desde]);
                            if (i > fin) OrderLayers.Add(anterior[i]);
                        }
                    }
                    if (desde >= fin)
                    {
                        if (i < fin) OrderLayers.Add(anterior[i]);
                        else if (i == fin) OrderLayers.Add(anterior[desde]);
                        else
                        {
                            // Moving up: fin has already received the moved entry, and positions
                            // fin+1..desde take their left neighbour.
                            if (i <= desde) OrderLayers.Add(anterior[i - 1]);
                            if (i > desde) OrderLayers.Add(anterior[i]);
                        }
                    }
                    i++;
                }
            }

            /// <summary>
            /// Partes de la capa a que selecciona la parte k de la capa de: las que tocan su rectángulo envolvente
            /// </summary>
            public List<int> SelTemToTem(MapLayer de, MapLayer a, int k)
            {
                bounding caja = de.ShapeFile.Layers[k].BoudingBox;
                List<int> partes = new List<int>();
                for (int j = 0; j < a.ShapeFile.Layers.Length; j++)
                {
                    bounding b = a.ShapeFile.Layers[j].BoudingBox;
                    // The overlap test is inclusive on both axes, so boxes that only share an edge
                    // or corner count; for example, caja X 0..10 and b X 10..20 match at X=10.
                    // Parts whose boxes overlap but whose shapes do not are still returned.
                    if (b.Xmin <= caja.Xmax && b.Xmax >= caja.Xmin && b.Ymin <= caja.Ymax && b.Ymax >= caja.Ymin)
                        partes.Add(j);
                }
                // Empty when no part of a overlaps.
                return partes;
            }
        }
        /// <summary>
        /// Wraps one loaded layer. Every field is public and is set by the constructors or by
        /// Reload, and most of them stay null unless the type is Shapefile.
        /// </summary>
        public class MapLayer
        {
            public MapLayerType LayType;

            public Shapefile ShapeFile;


            public DataTable AtribTable;


            public string Name;

            public List<TagLayer> tags;

            public string Path;

            public bounding BoudingBox;


            public int LayerCount;

            public MapLayerType Type { get { return LayType; } set { LayType = value; } }

            public Shape_Tipo SubType;


            /// <summary>
            /// Line width for line layers or point size for point layers, taken from the shapefile;
            /// it is 0 for polygons and for any shape type not listed.
            /// </summary>
            public int SiezeLay;


            public SolidBrush ColorLayer;

            public Point_ Center;
            public List<PointF> Centroides;

            public List<int> SelectedParts;

            public bool Visible = true;

            /// <summary>
            /// Loads the shapefile at path and gives the layer a random brush. There is no try
            /// block here, so any exception from the Shapefile constructor reaches the caller.
            /// </summary>
            public MapLayer(string path, MapLayerType Type)
            {
                Path = path;
                BoudingBox = new bounding();
                SelectedParts = new List<int>();
                LayType = Type;
                if (LayType == MapLayerType.Shapefile)
                {
                    ShapeFile = new Shapefile(path);
                    AtribTable = ShapeFile.Table;
                    BoudingBox = ShapeFile.Box;
                    ColorLayer = RandColorBrush();
                    LayerCount = ShapeFile.layerscount;
                    Center = ShapeFile.centroide;
                    Name = ShapeFile.name;
                    Centroides = ShapeFile.Centroides;
                    tags = new List<TagLayer>();
                    switch (ShapeFile.Tipo)
                    {
                        case Shape_Tipo.Line:
                            SiezeLay = ShapeFile.plinezise;
                            break;
                        case Shape_Tipo.LineZ:
                            SiezeLay = ShapeFile.plinezise;
                            break;
                        case Shape_Tipo.Point:
                            SiezeLay = ShapeFile.puntozise;
                            break;
                        case Shape_Tipo.Poligon:
                            SiezeLay = 0;
                            break;
                        default:
                            break;
                    }
                }
            }
            /// <summary>
            /// Loads the same way as the two-argument constructor, but uses a brush of the given
            /// color instead of a random one.
            /// </summary>
            public MapLayer(string path, MapLayerType Type, Color color)
            {
                Path = path;
                BoudingBox = new bounding();
                SelectedParts = new List<int>();
                LayType = Type;
                if (LayType == MapLayerType.Shapefile)
                {
                    ShapeFile = new Shapefile(path);
                    AtribTable = ShapeFile.Table;
                    BoudingBox = ShapeFile.Box;
                    ColorLayer = new SolidBrush(color);
                    LayerCount = ShapeFile.layerscount;
                    Center = ShapeFile.centroide;
                    Name = ShapeFile.name;
                    Centroides = ShapeFile.Centroides;
                    tags = new List<TagLayer>();
                    switch (ShapeFile.Tipo)
                    {
                        case Shape_Tipo.Line:
                            SiezeLay = ShapeFile.plinezise;
                            break;
                        case Shape_Tipo.LineZ:
                            SiezeLay = ShapeFile.plinezise;
                            break;
                        case Shape_Tipo.Point:
                            SiezeLay = ShapeFile.puntozise;
                            break;
                        case Shape_Tipo.Poligon:
                            SiezeLay = 0;
                            break;
                        default:
                            break;
                    }
                }
            }

            /// <summary>
            /// Points the layer at another file and rebuilds its data in place, so existing
            /// references to this MapLayer stay valid.
            /// </summary>
            public void SwithcTheme(string Path)
            {
                this.Path = Path;
                Reload();
            }

            public void Reload()
            {
                // Loads the file afresh as a shapefile, whatever LayType was, and copies the
                // result over this object's fields. ColorLayer, SiezeLay and Visible are not
                // copied, so the layer keeps its earlier values for them, and the temporary
                // layer's random brush is discarded.
                MapLayer nueva = new MapLayer(Path, MapLayerType.Shapefile);

                SelectedParts.Clear();
                AtribTable = nueva.AtribTable;
                BoudingBox = nueva.BoudingBox;
                Center = nueva.Center;
                Centroides = nueva.Centroides;
                LayerCount = nueva.LayerCount;
                LayType = nueva.LayType;
                Name = nueva.Name;
                Path = nueva.Path;
                // The cleared list is replaced by the new layer's empty one, so an outside
                // reference to the old list no longer follows the layer.
                SelectedParts = nueva.SelectedParts;
                ShapeFile = nueva.ShapeFile;
                SubType = nueva.SubType;
                Type = nueva.Type;
                // Labels are emptied as well, so the reloaded layer starts with none.
                tags.Clear();
            }

        }

        #endregion Var
    }



    /// <summary>
    /// Graphics is null until Initialize is called with a positive size or SetBackgroundImage
    /// succeeds.
    /// </summary>
    public class DoubleBufferedGraphics : IDisposable
    {
        private Image _image;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private Graphics _graphics;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _height;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private int _width;
        public DoubleBufferedGraphics()
            : this(0, 0)
        {
        }
        /// <summary>
        /// Records the size only; no bitmap exists until Initialize or Reset runs.
        /// </summary>
        public DoubleBufferedGraphics(int width, int height)
        {
            Height = height;
            Width = width;
        }
        public Graphics Graphics
        {
            get { return _graphics; }
            private set { _graphics = value; }
        }
        public int Height
        {
            get { return _height; }
            private set { _height = value; }
        }
        public bool Initialized
        {
            get { return _image != null; }
        }
        public int Width
        {
            get { return _width; }
            private set { _width = value; }
        }
        /// <summary>
        /// Releases both objects and sets them to null, so a second call does nothing.
        /// </summary>
        public void Dispose()
        {
            if (_image != null)
            {
                _image.Dispose();
                _image = null;
            }
            if (Graphics != null)
            {
                Graphics.Dispose();
                Graphics = null;
            }
        }
        /// <summary>
        /// Non-positive sizes are ignored and keep the current buffer. Every accepted call ends in
        /// Reset, so the bitmap is recreated and earlier drawing is lost even when the size is
        /// unchanged; a size change resets twice.
        /// </summary>
        public void Initialize(int width, int height)
        {
            if (height <= 0 || width <= 0) return;
            if (height != Height || width != Width)
            {
                Height = height;
                Width = width;
                Reset();
            }
            Reset();
        }
        /// <summary>
        /// Copies the top-left Width x Height region of the bitmap onto a rectangle of the bitmap's
        /// own size at the target's origin. After Initialize the two sizes match; after
        /// SetBackgroundImage, an image whose size differs from Width and Height has that region
        /// scaled.
        /// </summary>
        public void Render(Graphics targetGraphics)
        {
            if (_image != null)
            {
                Graphics g = targetGraphics;
                g.DrawImage(_image, new Rectangle(0, 0, _image.Width, _image.Height), 0, 0, Width, Height, GraphicsUnit.Pixel);
            }
        }
        /// <summary>
        /// Disposes the old bitmap and Graphics before allocating new ones at the stored size. The
        /// Bitmap constructor throws when Width or Height is 0, so call this only after a positive
        /// size is set.
        /// </summary>
        public void Reset()
        {
            if (_image != null)
            {
                _image.Dispose();
                _image = null;
            }
            if (Graphics != null)
            {
                Graphics.Dispose();
                Graphics = null;
            }
            _image = new Bitmap(Width, Height);
            Graphics = Graphics.FromImage(_image);
        }
        /// <summary>
        /// Replaces the buffer with a clone of img, so the caller keeps ownership of img; Width and
        /// Height are not updated to match it. A null img throws after the old buffer has already
        /// been released.
        /// </summary>
        public void SetBackgroundImage(Image img)
        {
            if (_image != null)
            {
                _image.Dispose();
                _image = null;
            }
            if (Graphics != null)
            {
                Graphics.Dispose();
                Graphics = null;
            }
            _image = img.Clone() as Image;
            if (_image != null)
                Graphics = Graphics.FromImage(_image);
        }
    }

    /// <summary>
    /// The constructor creates its own Font, measured in points, from the family name and size,
    /// plus a brush in the text colour; both are kept for drawing.
    /// </summary>
    public class TagLayer
    {
        public string Text;
        public PointF Location;
        public int Size;
        public Font font;
        public TagAling Aling;
        public SolidBrush brush;

        public TagLayer(string Text, PointF Location, string font, int size, Color Text_color, TagAling aling)
        {
            this.Text = Text;
            this.Location = Location;
            this.Size = size;
            this.Aling = aling;
            this.font = new Font(font, size, FontStyle.Regular);
            this.brush = new SolidBrush(Text_color);
        }

    }
    public class TagLayerType
    {
        public int tamaño;
        public Font font;
        public TagAling Aling;
        public SolidBrush brush;

        public TagLayerType(Font font, int tamaño, Color color, TagAling aling)
        {

            this.tamaño = tamaño;
            this.Aling = aling;
            this.font = font;
            this.brush = new SolidBrush(color);

        }

        /// <summary>
        /// The first 12 bytes are read as three integers in orden.Inverso order: size, alignment
        /// and ARGB colour; the remaining bytes are the font family name. An array shorter than 12
        /// bytes, a null array, or any exception while parsing falls back to newDefault, which
        /// overwrites every field. The font is rebuilt at the stored size, since the bytes hold
        /// only its name.
        /// </summary>
        public TagLayerType(byte[] array)
        {
            try
            {
                List<byte> datas = array.ToList();

                if (datas.Count >= 12)
                {
                    int[] ints = BitWorker.ToInt32(datas.GetRange(0, 12).ToArray(), orden.Inverso);

                    tamaño = ints[0];
                    Aling = (TagAling)ints[1];
                    brush = new SolidBrush(Color.FromArgb(ints[2]));
                    string nombre = BitWorker.ToString(datas.GetRange(12, datas.Count - 12).ToArray());
                    font = new Font(nombre, tamaño);
                }
                else
                    newDefault();
            }
            catch { newDefault(); }

        }

        /// <summary>
        /// Defaults: size 8, TagAling.Aleatorio alignment and black text.
        /// </summary>
        void newDefault()
        {
            tamaño = 8;
            Aling = TagAling.Aleatorio;
            font = new Font("Consola", 8);
            brush = new SolidBrush(Color.Black);
        }

        /// <summary>
        /// Writes size, alignment and ARGB colour in the same order and byte order that the
        /// byte-array constructor reads, followed by the font name. Font style and the Font
        /// object's own size are not stored.
        /// </summary>
        public byte[] ToBits()
        {
            List<byte> datos = new List<byte>();
            datos.AddRange(BitWorker.GetByte(tamaño, orden.Inverso));
            datos.AddRange(BitWorker.GetByte((int)Aling, orden.Inverso));
            datos.AddRange(BitWorker.GetByte(brush.Color.ToArgb(), orden.Inverso));
            datos.AddRange(BitWorker.GetBytes(font.Name));

            return datos.ToArray();
        }

    }
}
