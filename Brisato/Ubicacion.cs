/*
 * Holds a point as three doubles and converts it to and from PointF and a byte array. The byte
 * form is 24 bytes, X then Y then Z, each written and read with BitWorker in orden.normal order,
 * so GetBytes and the byte constructor round-trip.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using ShapeRW;

namespace Brisato
{
    public class Ubicacion
    {
        public double X;
        public double Y;
        public double Z;

        public Ubicacion(double x, double y, double z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        /// <summary>
        /// A 2D point gets Z = 0.
        /// </summary>
        public Ubicacion(PointF p)
        {
            X = p.X;
            Y = p.Y;
            Z = 0;
        }

        public Ubicacion(PointF p, double z)
        {
            X = p.X;
            Y = p.Y;
            Z = z;
        }

        /// <summary>
        /// Z is dropped and X and Y are narrowed to float, so precision beyond float is lost.
        /// </summary>
        public PointF ToPointF()
        {
            return new PointF((float)X, (float)Y);
        }

        /// <summary>
        /// Reads eight bytes each at offsets 0, 8 and 16; the array must hold at least 24 bytes in
        /// the layout GetBytes writes.
        /// </summary>
        public Ubicacion(byte[] bytes)
        {
            X = BitWorker.ToDouble(bytes, 0, orden.normal);
            Y = BitWorker.ToDouble(bytes, 8, orden.normal);
            Z = BitWorker.ToDouble(bytes, 16, orden.normal);
        }

        public byte[] GetBytes()
        {
            List<byte> bytes = new List<byte>();
            bytes.AddRange(BitWorker.DoubletoByte(X, orden.normal));
            bytes.AddRange(BitWorker.DoubletoByte(Y, orden.normal));
            bytes.AddRange(BitWorker.DoubletoByte(Z, orden.normal));
            return bytes.ToArray();
        }
    }
}
