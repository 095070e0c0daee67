using System;
using System.Collections.Generic;
using System.Linq;

namespace MathLib.Geometria
{
    /// <summary>
    /// Representa un poligono por los puntos que conforman sus vertices
    /// </summary>
    public class Poligono
    {
        /// <summary>
        /// Puntos del poligono ordenados de forma anti horaria
        /// </summary>
        public List<DPunto> Puntos;

        /// <summary>
        /// Etapa de la triangulacion del plano
        /// </summary>
        List<Triangulacion> Etapa = new List<Triangulacion>();
        /// <summary>
        /// Area ocupada por el poligono
        /// </summary>
        public double Area;

        public List<DPunto> Ptriang;

        /// <summary>
        /// Crea un objeto tipo poligono
        /// </summary>
        /// <param name="puntos">Puntos que conforman el poligono ordenados en sentido anti horario</param>
        public Poligono(List<DPunto> puntos)
        {
            // Puntos is assigned when at least three points are given; fewer leave it null. The
            // caller's list is stored, not copied, so the caller's later changes show here.
            if (puntos.Count >= 3)
                this.Puntos = puntos;
            // Area is the sum of the triangle areas in Etapa. Etapa is still empty here, so Area
            // starts at 0.
            CalcularArea();
        }

        /// <summary>
        /// Rutina que calcula el area del poligono
        /// </summary>
        private void CalcularArea()
        {
            double suma = 0;

            foreach (var item in Etapa)
            {
                suma += item.GetArea();
            }
            Area = suma;
        }

        /// <summary>
        /// Funcion que retorna verdadero si es posible crear una triangulacion
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        bool Add(DPunto p)
        {
            var puntos = Puntos.ToArray();
            int lugar = GetPlugar(p);
            // GetPlugar returns Puntos.Count when p is not an element of Puntos, so only a point
            // already in the list gets past this check.
            if (lugar < Puntos.Count)//Si el punto no existe en el poligono
            {
                if (EsConvexo(p))//si el punto es convexo
                {
                    // Neighbours wrap around the ring, so the first and last vertices have them too.
                    var v1 = puntos[(lugar + puntos.Length - 1) % puntos.Length];// punto vecino n-1
                    var v2 = puntos[(lugar + 1) % puntos.Length];//punto vecino n+1
                    var trg = new Triangulacion(v1, p, v2);//se crea el triangulo con el punto y sus dos vecinos


                    for (int index = puntos.GetLowerBound(0); index <= puntos.GetUpperBound(0); index++)
                    {
                        if (puntos[index].Equals(p) || puntos[index].Equals(v1) || puntos[index].Equals(v2))
                            //Si el punto existe en la triangulacion
                            continue;
                        else
                        {
                            if (LaLineaVaPorPunto(trg, puntos[index]))
                                //si se cruza el triangulo con los demareciones del poligono entonces return Falso
                                return false;
                        }
                    }
                    return true;
                }
            }
            return false;

        }

        /// <summary>
        /// Determina si la triangulacion generada pasa por el punto P, si el punto depende de 
        /// dos lienas del cuadrilatero entnces pasa
        /// S el punto está en una diagonal entonces debe pasar por dos puntos de la triang generada
        /// </summary>
        /// <param name="trg">Triangulo a analizar</param>
        /// <param name="p">Punto de la triangulacion</param>
        /// <returns>Verdadero o Falso</returns>
        bool LaLineaVaPorPunto(Triangulacion trg, DPunto p)
        {
            for (int ii = trg.Puntos.ToArray().GetLowerBound(0); ii < trg.Puntos.ToArray().GetUpperBound(0); ii++)
            {
                if (p.IsEqual(trg.Puntos[ii]))
                {
                    return true;
                }
            }

            // A point on any edge counts as a hit here. Such a point gives a zero sub-area, and
            // the sign test below would reject it.
            if (trg.Lineas[0].IsInLine(p) || trg.Lineas[1].IsInLine(p) || trg.Lineas[2].IsInLine(p))
                return true;
            else
            {
                // Worked example: for triangle (0,0),(1,0),(0,1) and p=(0.25,0.25), the sub-areas
                // are 0.125, 0.25 and 0.125. All are positive, so p is inside, and they add up to
                // the full area of 0.5.
                var t1 = new Triangulacion(trg.Puntos[0], trg.Puntos[1], p).GetArea();
                var t2 = new Triangulacion(trg.Puntos[1], trg.Puntos[2], p).GetArea();
                var t3 = new Triangulacion(trg.Puntos[2], trg.Puntos[0], p).GetArea();
                if (t1 > 0)
                {
                    if (t2 > 0 && t3 > 0)
                        return true;
                }
                else if (t1 < 0 && t2 < 0 && t3 < 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Calcula si el punto en el poligono es convexo
        /// </summary>
        /// <param name="p">Punto a evaluar</param>
        /// <returns>Verdadero o falso</returns>
        bool EsConvexo(DPunto p)
        {

            int lugar = GetPlugar(p);//Lugar en que esta el punto en el poligono
            var v1 = Puntos[(lugar + Puntos.Count - 1) % Puntos.Count];// punto vecino n-1
            var v2 = Puntos[(lugar + 1) % Puntos.Count];//punto vecino n+1
            var trg = new Triangulacion(v1, p, v2);//se crea el triangulo con el punto y sus dos vecinos
            // GetArea is positive when v1, p, v2 run counterclockwise. For example
            // (0,1),(0,0),(1,0) gives 0.5. So only a counterclockwise turn at p returns true.
            var t = trg.GetArea();//área del triangulo generado
            if (t > 0)//Si el área es positiva entonces el punto es convexo pues el poligono tiene la numeración de puntos antihorario
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Obtiene el lugar en el que está posicionado el punrto analizado
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        int GetPlugar(DPunto p)
        {
            int i = 0;
            foreach (var item in Puntos)
            {
                // DPunto defines no operator, so == compares references. A different object with
                // the same X and Y is not found.
                if (item == p)
                    return i;
                else
                    i += 1;
            }
            // When no element matches, the result is Puntos.Count, one past the last index.
            return i;
        }
    }

    /// <summary>
    /// Representa un triangulo por medio de sus tres vertices
    /// </summary>
    public class Triangulacion
    {

        /// <summary>
        /// Crea un triangulo a partir de los tres puntos pasados
        /// C[0]--C[1]
        ///  |    /
        /// C[2]C
        /// </summary>
        /// <param name="Corners"></param>
        public Triangulacion(List<DPunto> Corners)
        {
            // Exactly three corners are needed. With any other count Puntos stays null and the
            // next line throws. The caller's list is stored, not copied.
            if (Corners.Count == 3)
                this.Puntos = Corners;
            this.Lineas.Add(new DLinea(Puntos[0], Puntos[1]));
            this.Lineas.Add(new DLinea(Puntos[1], Puntos[2]));
            this.Lineas.Add(new DLinea(Puntos[2], Puntos[0]));
        }

        /// <summary>
        /// Crea un triangulo a partir de los tres puntos pasados
        /// A---B
        ///  \ /
        ///   C
        /// </summary>
        public Triangulacion(DPunto A, DPunto B, DPunto C)
        {
            Puntos = new List<DPunto>();
            Puntos.Add(A);
            Puntos.Add(B);
            Puntos.Add(C);
            // Edge k runs from Puntos[k] to the next corner, wrapping back to Puntos[0]. Contiene
            // and LaLineaVaPorPunto index Lineas 0 to 2 by this order.
            this.Lineas.Add(new DLinea(Puntos[0], Puntos[1]));
            this.Lineas.Add(new DLinea(Puntos[1], Puntos[2]));
            this.Lineas.Add(new DLinea(Puntos[2], Puntos[0]));
        }

        /// <summary>
        /// Puntos del triangulo 
        /// </summary>
        public List<DPunto> Puntos;

        /// <summary>
        /// Lineas del triangulo
        /// </summary>
        public List<DLinea> Lineas = new List<DLinea>();

        /// <summary>
        /// Calcula el area que ocupa un triangulo
        /// </summary>
        /// <returns></returns>
        public double GetArea()
        {
            if (Puntos.Count > 2)
            {
                try
                {
                    // The first vertex is repeated at the end so the shoelace sums close the ring.
                    // It is removed again before the normal return, so Puntos is one longer only
                    // during the call.
                    Puntos.Insert(Puntos.Count, Puntos[0]);

                    int i = 0;
                    double S1 = 0;
                    double S2 = 0;
                    for (; i < Puntos.Count - 1;)
                    {
                        S1 += Puntos[i].X * Puntos[i + 1].Y;
                        S2 += Puntos[i].Y * Puntos[i + 1].X;
                        i += 1;
                    }
                    Puntos.RemoveAt(Puntos.Count - 1);
                    // This is the signed area, positive for counterclockwise corners. Example:
                    // (0,0),(1,0),(0,1) gives S1=1, S2=0 and area 0.5, while the order
                    // (0,0),(0,1),(1,0) gives -0.5.
                    return .5 * (S1 - S2);
                }
                catch
                {
                    return 0;
                }
            }
            // Fewer than three points give an area of 0.
            return 0;
        }
        /// <summary>
        /// Retorna verdadero si el triangulo contiene al punto
        /// </summary>
        /// <param name="a"></param>
        /// <returns></returns>
        public bool Contiene(DPunto a)
        {
            if (Lineas[0].IsInLine(a) || Lineas[1].IsInLine(a) || Lineas[2].IsInLine(a))
                return true;
            else
            {
                List<Triangulacion> t = new List<Triangulacion>();
                t.Add(new Triangulacion(Puntos[0], Puntos[1], a));
                t.Add(new Triangulacion(Puntos[1], Puntos[2], a));
                t.Add(new Triangulacion(Puntos[2], Puntos[0], a));
                // a is strictly inside when all three sub-triangles share a sign, which works for
                // either corner order. A zero area fails both branches, so points on an edge rely
                // on the IsInLine check above.
                if (t[0].GetArea() > 0)
                {
                    if (t[1].GetArea() > 0 && t[2].GetArea() > 0)
                        return true;
                }
                else if (t[0].GetArea() < 0 && t[1].GetArea() < 0 && t[2].GetArea() < 0)
                    return true;
            }
            return false;
        }

    }

}
