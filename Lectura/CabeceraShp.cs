/*
 * Decodes the 100-byte header of a shapefile into fields, and all of the work happens inside the
 * constructor. Input is rejected, in this order, when it is null, when it is not exactly 100
 * bytes, when the file code is wrong or when the version is wrong. Each check throws before any
 * later bytes are read. The file code and file length are read big-endian, while the version,
 * shape type and the eight bounding doubles are read little-endian.
 */
using System;
using ShapeRW;


namespace Lectura
{
    /// <summary>
    /// Lee y comprueba la cabecera de 100 bytes de un archivo shp
    /// </summary>
    internal class Encabezado
    {
        private const int LongitudCabecera = 100;
        private const int CodigoFichero = 9994;
        private const int VersionFichero = 1000;

        private int codigo;
        /// <summary>
        /// Kept exactly as read; the shapefile standard counts this length in 16-bit words, so a
        /// value of 50 here means 100 bytes.
        /// </summary>
        public int fileLength;
        private int version;
        /// <summary>
        /// The cast does not check the value, so an unknown code yields an enum value with no name.
        /// </summary>
        public Shape_Tipo tipo;
        public double BBxMin;
        public double BByMin;
        public double BBxMax;
        public double BByMax;
        private double BBzMin;
        private double BBzMax;
        private double BBmMin;
        private double BBmMax;

        public Encabezado(byte[] cabecera)
        {
            if (cabecera == null)
                throw new ArgumentNullException("cabecera");

            // la cabecera siempre ocupa 100 bytes
            if (cabecera.Length != LongitudCabecera)
                throw new ArgumentNullException("cabecera");

            // bytes 0-3 código del fichero
            codigo = BitWorker.ToInt32(cabecera, 0, orden.Big);
            if (codigo != CodigoFichero)
                throw new ArgumentNullException("cabecera");

            // bytes 28-31 versión
            version = BitWorker.ToInt32(cabecera, 28, orden.Little);
            if (version != VersionFichero)
                throw new ArgumentNullException("cabecera");

            // bytes 24-27 longitud del fichero
            fileLength = BitWorker.ToInt32(cabecera, 24, orden.Big);

            // bytes 32-35 tipo de forma
            tipo = (Shape_Tipo)BitWorker.ToInt32(cabecera, 32, orden.Little);

            // bytes 36-99 limites
            BBxMin = BitWorker.ToDouble(cabecera, 36, orden.Little);
            // The bounds are consecutive 8-byte doubles starting at offset 36, so the last one,
            // read at offset 92, ends at byte 99.
            BByMin = BitWorker.ToDouble(cabecera, 44, orden.Little);
            BBxMax = BitWorker.ToDouble(cabecera, 52, orden.Little);
            BByMax = BitWorker.ToDouble(cabecera, 60, orden.Little);
            BBzMin = BitWorker.ToDouble(cabecera, 68, orden.Little);
            BBzMax = BitWorker.ToDouble(cabecera, 76, orden.Little);
            BBmMin = BitWorker.ToDouble(cabecera, 84, orden.Little);
            BBmMax = BitWorker.ToDouble(cabecera, 92, orden.Little);
        }
    }
}
