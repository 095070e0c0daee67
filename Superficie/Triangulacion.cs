/*
 * Represents a triangle of three Punto3D values whose constructor fixes a canonical vertex order,
 * which lets Equals compare the vertices pair by pair. GetArea applies the shoelace formula to x
 * and y only. The ToPoints methods project the vertices into other point types, and Clone rebuilds
 * the triangle through the constructor. Pair bundles a list of triangles with a flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Surface;

namespace Superficie
{
    /// <summary>
    /// Triangle whose constructor fixes a vertex order: a gets the smallest x, then b and c by
    /// increasing x, with ties broken by larger y, so equal triangles compare equal.
    /// </summary>
    public class Triangulacion: ICloneable
    {
        public Punto3D a;
        public Punto3D b;
        public Punto3D c;

        /// <summary>
        /// Returns false without setting any field when x does not hold the minimum x, so the
        /// constructor can try the next point; when two points share that minimum, the one with the
        /// larger y becomes a.
        /// </summary>
        private bool Ordenar(Punto3D x, Punto3D y, Punto3D z, double mi) {
            if (x.x == mi)
            {
                if(y.x==mi){
                    if(x.y>y.y){
                        a = x;
                        b = y;
                        c = z;
                        return true;
                    }else{
                        a = y;
                        b = x;
                        c = z;
                        return true;
                    }
                }else if(z.x==mi){
                    if(x.y>z.y){
                        a = x;
                        b = z;
                        c = y;
                        return true;
                    }else{
                        a = z;
                        b = x;
                        c = y;
                        return true;
                    }
                }else if(y.x>z.x || (y.x==z.x && y.y<z.y)){
                    a = x;
                    b = z;
                    c = y;
                    return true;
                }else{
                    a = x;
                    b = y;
                    c = z;
                    return true;
                }
            }
            return false;
        }


        public Triangulacion(Punto3D x, Punto3D y,Punto3D z) {
            // Points that are equal by Punto3D.Equals are rejected before any ordering.
            if (x.Equals(y) || x.Equals(z) || y.Equals(z))
                throw new Exception("2 puntos son iguales");
            double mi=Math.Min(x.x, y.x);
            mi = Math.Min(mi, z.x);
            // The first call whose first point holds the minimum x sets a, b and c and stops the
            // chain.
            if (!Ordenar(x, y, z, mi))
                if (!Ordenar(y, x, z, mi))
                    Ordenar(z, x, y, mi);         
        }

       /// <summary>
       /// The area is signed, not made absolute: a=(0,1), b=(0,0), c=(1,0) gives A1=1 and A2=0, so
       /// 0.5, while a clockwise vertex order would give a negative value.
       /// </summary>
       public  double GetArea()
       {
           List<Punto3D> points = new List<Punto3D>();
           points.Add(this.a);
           points.Add(this.b);
           points.Add(this.c);
           double res;
           try
           {
               // Appending a copy of a closes the loop, so the sum includes the edge from c back
               // to a.
               points.Insert(points.Count, points[0]);
               int i = 0;
               double A1 = 0;
               double A2 = 0;
               while (i < points.Count - 1)
               {
                   A1 += points[i].x * points[i + 1].y;
                   A2 += points[i].y * points[i + 1].x;
                   ++i;
               }
               points.RemoveAt(points.Count - 1);
               res = 0.5 * (A1 - A2);
           }
           catch
           {
               // Any exception while summing yields an area of 0.
               return 0;
           }
           return res;
       }

       public override bool Equals(object obj)
       {
           Triangulacion x = obj as Triangulacion;
           // Compares vertex by vertex, relying on the order fixed by the constructor rather than
           // testing permutations.
           return x != null && x.a.Equals(this.a) && x.b.Equals(this.b) && x.c.Equals(this.c);
       }


       public List<Punto3D> ToPoints()
       {
       	List<Punto3D> res = new List<Punto3D>();
       	res.Add(this.a);
       	res.Add(this.b);
       	res.Add(this.c);
       	return res;
       }
       
       public List<Punto2D> ToPoints2D()
       {
       	List<Punto2D> res = new List<Punto2D>();
       	res.Add(new Punto2D(this.a.x,this.a.y));        
       	res.Add(new Punto2D(this.b.x,this.b.y));        
       	res.Add(new Punto2D(this.c.x,this.c.y));
       	return res;
       }
       
       /// <summary>
       /// Casting to float can lose precision for large coordinates.
       /// </summary>
       public List<PointF> ToPointsF()
       {
       	List<PointF> res = new List<PointF>();
       	res.Add(new PointF((float)this.a.x,(float)this.a.y));        
       	res.Add(new PointF((float)this.b.x,(float)this.b.y));        
       	res.Add(new PointF((float)this.c.x,(float)this.c.y));
       	return res;
       }

        public object Clone()
        {
            // Building through the constructor reapplies the ordering and the duplicate check to
            // the cloned points.
            return new Triangulacion((Punto3D)this.a.Clone(), (Punto3D)this.b.Clone(), (Punto3D)this.c.Clone());
        }
    }


    public class Pair
    {
        public List<Triangulacion> res;
        public bool ok = false;
        public Pair(List<Triangulacion> res, bool ok)
        {
            this.res = res;
            this.ok = ok;
        }
    }

}
