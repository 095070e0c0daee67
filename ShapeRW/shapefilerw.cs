using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using System.IO;
using System;

namespace ShapeRW
{

   
    


   


    public static partial class crear
    {
        

        /// <summary>
        /// Output buffer, rebuilt for the .shp and then for the .shx before each write.
        /// </summary>
        private static List<byte> _file;
        /// <summary>
        /// File-length value that cabeza writes. It starts at 100, the header size in bytes, and is
        /// then replaced by a length counted in 16-bit words.
        /// </summary>
        static int _tam = 100;

        /// <summary>
        /// File code that opens every shapefile header.
        /// </summary>
        const int _Fcod = 9994;

        /// <summary>
        /// Zero written into the five unused header integers.
        /// </summary>
        const int _codigos = 0;
        const int _versión = 1000;
        static Shape_Tipo tipo;
        static bounding _ex = new bounding();
        /// <summary>
        /// Content length of each record in 16-bit words, indexed by record. The .shp loop fills it
        /// and the .shx loop reads it back.
        /// </summary>
        static int[] _Rtam = new int[0];
        /// <summary>
        /// Offset of each record from the start of the .shp in 16-bit words, in the same indexing
        /// as _Rtam.
        /// </summary>
        static int[] _Rpos = new int[0];

        /// <summary>
        /// The .shx and .dbf paths come from replacing the extension of path. The header type is
        /// tipoCapa, while each record writes its own layer's tipo.
        /// </summary>
        public static void shapefile(string path, System.Data.DataTable datos, Shape_Tipo tipoCapa, bounding extension, Layer[] capas)
        {
            _tam = 100;
            tipo = tipoCapa;
            _ex = extension;


            int cuenta = capas.Count();
            _Rtam = new int[cuenta];
            _Rpos = new int[cuenta];
            int i = 0;
            int n = 0;

            List<byte> shape = new List<byte>();

            for (; i < cuenta; i++)
            {
                // The offset counts the 100-byte header (50 words) plus the bytes already built.
                // For example, after one 28-byte point record the next offset is 50 + 14 = 64.
                _Rpos[i] = 50 + shape.Count / 2;
                n = shape.Count();
                shape.AddRange(todo_listado(capas[i], i + 1).ToList());
                // The 8-byte record header is left out of the content length, so a 28-byte point
                // record gives (28 - 8) / 2 = 10.
                _Rtam[i] = ((shape.Count - n) - 8) / 2;
            }
            int mitad = _tam;
            int total = shape.Count();
            // Total .shp length in words, header included. A single point record gives (100 + 28)
            // / 2 = 64.
            _tam = (mitad + total) / 2;

            _file = new List<byte>();
            // cabeza reads _tam, tipo and _ex, so they must be set before this call.
            _file.AddRange(cabeza());

            _file.AddRange(shape);

            File.WriteAllBytes(path, _file.ToArray());

            path = Path.ChangeExtension(path, ".shx");

            _file = new List<byte>();
            // The .shx is a 50-word header plus 4 words (8 bytes) per index entry. For example,
            // three records give 62.
            _tam = 50 + (4 * capas.Count());
            _file.AddRange(cabeza());
            for (i = 0; i < cuenta; i++)
            {
                // Each index entry is the record's offset followed by its content length, both
                // big-endian.
                _file.AddRange(BitWorker.GetByte(_Rpos[i], orden.Big));
                _file.AddRange(BitWorker.GetByte(_Rtam[i], orden.Big));
            }
            File.WriteAllBytes(path, _file.ToArray());

            // path already ends in .shx here, so changing the extension again keeps the same base
            // name.
            string path2 = Path.ChangeExtension(path, ".dbf");

            DBF.WriteDBF(path2, datos, Encoding.Default);



        }


        public static void shapefile(string path, System.Data.DataTable datos, Shape_Tipo tipoCapa, bounding extension, Layer[] capas, bool includeZip)
        {
            _tam = 100;
            tipo = tipoCapa;
            _ex = extension;


            int cuenta = capas.Count();
            _Rtam = new int[cuenta];
            _Rpos = new int[cuenta];
            int i = 0;
            int n = 0;

            List<byte> shape = new List<byte>();

            for (; i < cuenta; i++)
            {
                // Record offset in words, found the same way as in the overload above.
                _Rpos[i] = 50 + shape.Count / 2;
                n = shape.Count();
                shape.AddRange(todo_listado(capas[i], i + 1).ToList());
                _Rtam[i] = ((shape.Count - n) - 8) / 2;
            }
            int mitad = _tam;
            int total = shape.Count();
            // Header byte count plus record bytes, halved to give the length in words.
            _tam = (mitad + total) / 2;

            _file = new List<byte>();
            _file.AddRange(cabeza());

            _file.AddRange(shape);

            File.WriteAllBytes(path, _file.ToArray());

            path = Path.ChangeExtension(path, ".shx");

            _file = new List<byte>();
            // Header words plus 4 words for each index entry.
            _tam = 50 + (4 * capas.Count());
            _file.AddRange(cabeza());
            for (i = 0; i < cuenta; i++)
            {
                _file.AddRange(BitWorker.GetByte(_Rpos[i], orden.Big));
                _file.AddRange(BitWorker.GetByte(_Rtam[i], orden.Big));
            }
            File.WriteAllBytes(path, _file.ToArray());

            string path2 = Path.ChangeExtension(path, ".dbf");

            DBF.WriteDBF(path2, datos, Encoding.Default);


        }

        private static string poradd(string v)
        {
            // Joining with empty strings returns v unchanged, and returns an empty string when v
            // is null.
            return "" + v + "";
        }

        private static string corregirTXT(string txt)
        {

            // Replaces every ampersand in txt. A null txt throws.
            return txt.Replace("&", "%Ħ");
        }

        /// <summary>
        /// Byte count: seven big-endian integers (28) plus version and type little-endian (8) plus
        /// eight doubles (64) makes 100. The box is written as Xmin, Ymin, Xmax, Ymax, then Z and M
        /// ranges.
        /// </summary>
        private static List<byte> cabeza()
        {
            List<byte> bytes = new List<byte>();

            bytes.AddRange(BitWorker.GetByte(_Fcod, orden.Big).ToList());
            bytes.AddRange(BitWorker.GetByte(_codigos, orden.Big).ToList());
            bytes.AddRange(BitWorker.GetByte(_codigos, orden.Big).ToList());
            bytes.AddRange(BitWorker.GetByte(_codigos, orden.Big).ToList());
            bytes.AddRange(BitWorker.GetByte(_codigos, orden.Big));
            bytes.AddRange(BitWorker.GetByte(_codigos, orden.Big));
            bytes.AddRange(BitWorker.GetByte(_tam, orden.Big));
            bytes.AddRange(BitWorker.GetByte(_versión, orden.Little));
            bytes.AddRange(BitWorker.GetByte((int)tipo, orden.Little));
            bytes.AddRange(BitWorker.DoubletoByte(_ex.Xmin, orden.Little));
            bytes.AddRange(BitWorker.DoubletoByte(_ex.Ymin, orden.Little));
            bytes.AddRange(BitWorker.DoubletoByte(_ex.Xmax, orden.Little));
            bytes.AddRange(BitWorker.DoubletoByte(_ex.Ymax, orden.Little));
            bytes.AddRange(BitWorker.DoubletoByte(_ex.Zmin, orden.Little));
            bytes.AddRange(BitWorker.DoubletoByte(_ex.Zmax, orden.Little));
            bytes.AddRange(BitWorker.DoubletoByte(_ex.Mmin, orden.Little));
            bytes.AddRange(BitWorker.DoubletoByte(_ex.Mmax, orden.Little));


            return bytes;
        }

        /// <summary>
        /// Builds one complete record, header included. pos is the 1-based record number. Any tipo
        /// other than Point, Polygon or PolyLine gives an empty list.
        /// </summary>
        private static List<byte> todo_listado(Layer capa, int pos)
        {
            List<byte> registro = new List<byte>();

            int longitud = 0;

            if (capa.tipo == Shape_Tipo.Point)
            {//point
                // Ten words is the 4-byte type plus two 8-byte coordinates.
                longitud = 10;
                registro.AddRange(BitWorker.GetByte(pos, orden.Big).ToList());
                registro.AddRange(BitWorker.GetByte(longitud, orden.Big).ToList());
                registro.AddRange(BitWorker.GetByte((int)capa.tipo, orden.Little).ToList());
                registro.AddRange(BitWorker.DoubletoByte(capa.punto.X, orden.Little).ToList());
                registro.AddRange(BitWorker.DoubletoByte(capa.punto.Y, orden.Little).ToList());
            }
            else if (capa.tipo == Shape_Tipo.Polygon)
            {



                // The 52 bytes are the 8-byte record header, 4-byte type, 32-byte box and two
                // 4-byte counts. For example, one part with 5 points gives 52 + 4 + 80 = 136
                // bytes, and (136 - 8) / 2 = 64 words.
                longitud = 52 + (capa.poligono.limites.Count() * 4) + (capa.poligono.puntos.Count() * 16);
                longitud = (longitud - 8) / 2;

                registro.AddRange(BitWorker.GetByte(pos, orden.Big).ToList());
                registro.AddRange(BitWorker.GetByte(longitud, orden.Big).ToList());
                registro.AddRange(BitWorker.GetByte((int)capa.tipo, orden.Little));


                registro.AddRange(BitWorker.DoubletoByte(capa.poligono.full.Xmin, orden.Little));
                registro.AddRange(BitWorker.DoubletoByte(capa.poligono.full.Ymin, orden.Little));
                registro.AddRange(BitWorker.DoubletoByte(capa.poligono.full.Xmax, orden.Little));
                registro.AddRange(BitWorker.DoubletoByte(capa.poligono.full.Ymax, orden.Little));

                // The loop below reads limites[n] for every n below partes, so limites must hold
                // at least partes entries.
                registro.AddRange(BitWorker.GetByte(capa.poligono.partes, orden.Little));
                registro.AddRange(BitWorker.GetByte(capa.poligono.puntos.Count(), orden.Little));

                for (int n = 0; n < capa.poligono.partes; n++)
                {
                    registro.AddRange(BitWorker.GetByte(capa.poligono.limites[n], orden.Little));
                }

                for (int n = 0; n < capa.poligono.puntos.Count(); n++)
                {
                    registro.AddRange(BitWorker.DoubletoByte(capa.poligono.puntos[n].X, orden.Little));
                    registro.AddRange(BitWorker.DoubletoByte(capa.poligono.puntos[n].Y, orden.Little));
                }


            }
            else if (capa.tipo == Shape_Tipo.PolyLine)
            {//polilinea
                // Same byte layout and length rule as the polygon branch, taken from plinea.
                longitud = 52 + (capa.plinea.limites.Count() * 4) + (capa.plinea.puntos.Count() * 16);
                longitud = (longitud - 8) / 2;

                registro.AddRange(BitWorker.GetByte(pos, orden.Big).ToList());
                registro.AddRange(BitWorker.GetByte(longitud, orden.Big).ToList());
                registro.AddRange(BitWorker.GetByte((int)capa.tipo, orden.Little));


                registro.AddRange(BitWorker.DoubletoByte(capa.plinea.full.Xmin, orden.Little));
                registro.AddRange(BitWorker.DoubletoByte(capa.plinea.full.Ymin, orden.Little));
                registro.AddRange(BitWorker.DoubletoByte(capa.plinea.full.Xmax, orden.Little));
                registro.AddRange(BitWorker.DoubletoByte(capa.plinea.full.Ymax, orden.Little));

                registro.AddRange(BitWorker.GetByte(capa.plinea.partes, orden.Little));
                registro.AddRange(BitWorker.GetByte(capa.plinea.puntos.Count(), orden.Little));

                for (int n = 0; n < capa.plinea.partes; n++)
                {
                    registro.AddRange(BitWorker.GetByte(capa.plinea.limites[n], orden.Little));
                }

                for (int n = 0; n < capa.plinea.puntos.Count(); n++)
                {
                    registro.AddRange(BitWorker.DoubletoByte(capa.plinea.puntos[n].X, orden.Little));
                    registro.AddRange(BitWorker.DoubletoByte(capa.plinea.puntos[n].Y, orden.Little));
                }
            }



            return registro;
        }



    }

    /// <summary>
    /// Extent written into the header: X and Y ranges plus Z and M ranges.
    /// </summary>
    public class bounding
    {
        public Double Xmin;
        public Double Xmax;
        public Double Ymin;
        public Double Ymax;
        public Double Zmin;
        public Double Zmax;
        public Double Mmin;
        public Double Mmax;




        /// <summary>
        /// Every range is left at 0.
        /// </summary>
        public bounding()
        {



        }

        /// <summary>
        /// Parameters come in min/max pairs per axis, unlike the header order Xmin, Ymin, Xmax,
        /// Ymax. Z and M stay 0.
        /// </summary>
        public bounding(double xmin, double xmax, double ymin, double ymax)
        {
            Xmin = xmin;
            Xmax = xmax;
            Ymin = ymin;
            Ymax = ymax;
        }
    }


}
