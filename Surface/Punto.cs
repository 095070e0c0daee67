using System;

namespace Surface
{
    /// <summary>
    /// Punto con altura z, usado por la triangulación y la interpolación de contornos
    /// </summary>
    public class Punto3D : ICloneable
    {
        public float x;
        public float y;
        public float z;

        public Punto3D(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public object Clone()
        {
            return new Punto3D(x, y, z);
        }

        public override bool Equals(object obj)
        {
            Punto3D p = obj as Punto3D;
            return p != null && p.x == x && p.y == y && p.z == z;
        }

        public override int GetHashCode()
        {
            return x.GetHashCode() ^ (y.GetHashCode() * 397) ^ (z.GetHashCode() * 7919);
        }
    }

    /// <summary>
    /// Punto en el plano
    /// </summary>
    public class Punto2D
    {
        public float x;
        public float y;

        public Punto2D(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }
}
