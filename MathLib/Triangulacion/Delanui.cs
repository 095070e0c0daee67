/*
 * Builds a Delaunay triangulation of a list of points by incremental insertion in the
 * Bowyer–Watson manner. Triangular first wraps every input point in one enclosing triangle. For
 * each point in turn, it removes the triangles whose circumcircle FuncionesBasic.IsInCircle
 * reports as containing that point, and fills the hole with triangles fanned from the point. Each
 * triangle is kept twice, in two lists that share indexes at every step: Triangulo holds
 * coordinates and derived geometry (sides, angles, circumcentre, radius), and TrianguloVertice
 * holds indexes into the working vertex list. Edge compares index pairs without regard to
 * direction, so edges shared by removed triangles cancel. Triangles touching the enclosing
 * vertices are dropped at the end, and both lists are returned together.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Windows;
using MathLib;
using MathLib.Geometria;
using MathLib.Triangulacion;

namespace MathLib.Triangulacion
{
    public static class Delanui
    {
        /// <summary>
        /// Input points take indexes 0..numPoints-1 in the working vertex list, and the three
        /// enclosing vertices are appended after them, so any index of numPoints or more marks an
        /// enclosing vertex. The result pairs the coordinate triangles with the index triangles in
        /// matching order. An empty input makes the Min calls throw InvalidOperationException.
        /// </summary>
        public static Tuple<List<Delanui.Triangulo>, List<TrianguloVertice>> Triangular(List<System.Drawing.PointF> PuntosPG)
        {
            int numPoints = PuntosPG.Count;
            double xmin = 0;
            double ymin = 0;
            double xmax = 0;
            double ymax = 0;

            List<System.Drawing.PointF> vertices = PuntosPG.ToList();
            // Caps the triangle count at four per input point; reaching the cap while adding
            // triangles raises ApplicationException.
            int trimax = 4 * numPoints;

            int i = 0;
            List<double> x_point = new List<double>();
            List<double> y_point = new List<double>();
            for (; i < PuntosPG.Count; ++i)
            {
                x_point.Add(PuntosPG[i].X);
                y_point.Add(PuntosPG[i].Y);
            }

            // Creación del primer triángulo equilátero
            xmin = x_point.Min();
            xmax = x_point.Max();
            ymin = y_point.Min();
            ymax = y_point.Max();

            // Cálculo de las coordenadas del triángulo
            double dx = xmax - xmin;
            double dy = ymax - ymin;

            #region PuntoInicial
            // The larger of the two extents sizes the first triangle so it spans both axes.
            if (dx < dy)
            {
                dx = dy;
            }
            // Un solo punto o todos iguales: sin extensión el triángulo inicial no tendría tamaño
            if (dx == 0)
            {
                dx = 1;
            }
            double xmid = (xmax + xmin) * 0.5;
            double ymid = (ymax + ymin) * 0.5;
            List<System.Drawing.PointF> p = new List<System.Drawing.PointF>();
            List<Delanui.Triangulo> tris = new List<Delanui.Triangulo>();
            List<TrianguloVertice> trisv = new List<TrianguloVertice>();
            double ex = 0.2;
            // Example: points spanning x 0..10 and y 0..4 give dx 10 and midpoint (5,2), so the
            // vertices are (-15,-8), (5,22) and (25,-8).
            p.Add(new System.Drawing.PointF((float)(xmid - 2 * dx), (float)(ymid - dx)));
            p.Add(new System.Drawing.PointF((float)xmid, (float)(ymid + 2 * dx)));
            p.Add(new System.Drawing.PointF((float)(xmid + 2 * dx), (float)(ymid - dx)));
            #endregion
            // CheckPointsTriangle returns true while some point lies outside, so the loop rebuilds
            // the triangle around the bounding box, grown by ex on each side. ex is 0.3 on the
            // first pass and rises by 0.1 per pass until every point is inside.
            while (CheckPointsTriangle(PuntosPG, p) == true)
            {
                ex += 0.1;
                p = new List<System.Drawing.PointF>();
                p.Add(new System.Drawing.PointF((float)(xmin - (xmax - xmin) * ex), (float)(ymin - (ymax - ymin) * ex)));
                p.Add(new System.Drawing.PointF((float)(xmax + (xmax - xmin) * ex), (float)(ymin - (ymax - ymin) * 1.25 * ex)));
                p.Add(new System.Drawing.PointF((float)(((xmax + xmin) * 0.50)), (float)(ymax + (ymax - ymin) * ex)));
            }
            // At this point the enclosing triangle is the only triangle; its vertices land at
            // indexes numPoints, numPoints+1 and numPoints+2, which the matching TrianguloVertice
            // records.
            tris.Add(new Delanui.Triangulo(p));
            vertices.AddRange(p);

            trisv.Add(new TrianguloVertice(vertices.Count - 3, vertices.Count - 2, vertices.Count - 1));

            // Inclusión de los puntos uno a uno
            for (int j = 0; j < numPoints; ++j)
            {
                // Construción del conjunto de triángulos inválidos

                // Y estos triángulos se eliminan:
                List<Edge> EliminatedEdges = new List<Edge>(); ;

                // Each triangle whose circumcircle holds point j is removed from both lists at the
                // same index, and its three edges are saved. The --i makes the loop re-examine the
                // slot that the removal shifted into.
                for (i = 0; i < tris.Count; ++i)
                {
                    Circulo circulo = new Circulo(tris[i]);

                    if (FuncionesBasic.IsInCircle(vertices[j], tris[i].Pa, tris[i].Pb, tris[i].Pc) == true)
                    {
                        EliminatedEdges.Add(new Edge(trisv[i].p1, trisv[i].p2));
                        EliminatedEdges.Add(new Edge(trisv[i].p2, trisv[i].p3));
                        EliminatedEdges.Add(new Edge(trisv[i].p3, trisv[i].p1));
                        tris.RemoveAt(i);
                        trisv.RemoveAt(i);
                        --i;
                    }
                }

                // An edge that appears twice was shared by two removed triangles and lies inside
                // the hole, so both copies are dropped. Because Edge.Equals ignores direction,
                // (3,5) and (5,3) cancel. The edges left over outline the hole.
                i = EliminatedEdges.Count - 2;
                while (i >= 0)
                {
                    int eId = EliminatedEdges.Count - 1;
                    while (eId >= i + 1)
                    {
                        if (EliminatedEdges[i].Equals(EliminatedEdges[eId]))
                        {
                            EliminatedEdges.RemoveAt(eId);
                            EliminatedEdges.RemoveAt(i);
                            --eId;
                        }
                        --eId;
                    }

                    --i;
                }


                // Agregación de los nuevos triángulos basados en los edges eliminados y el punto añadido
                i = 0;
                while (i < EliminatedEdges.Count)
                {
                    // Se comprueba que no se exceda el número máximo de triángulos
                    if (trisv.Count >= trimax)
                    {
                        throw new ApplicationException("Triangle limit exceeded");
                    }
                    // Joining each outline edge to point j makes one new triangle. It is added to
                    // both lists together so that their indexes stay aligned.
                    trisv.Add(new TrianguloVertice(EliminatedEdges[i].p1, EliminatedEdges[i].p2, j));
                    tris.Add(new Delanui.Triangulo(vertices[EliminatedEdges[i].p1], vertices[EliminatedEdges[i].p2], vertices[j]));

                    ++i;
                }
            }

            // Eliminación de los vértices y aristas externas
            for (i = trisv.Count - 1; i >= 0; --i)
            {
                if (trisv[i].p1 >= numPoints || trisv[i].p2 >= numPoints || trisv[i].p3 >= numPoints)
                {
                    trisv.RemoveAt(i);
                    tris.RemoveAt(i);
                }
            }
            Tuple<List<Delanui.Triangulo>, List<TrianguloVertice>> Result = new Tuple<List<Delanui.Triangulo>, List<TrianguloVertice>>(tris, trisv);
            return Result;
        }
        /// <summary>
        /// Returns true as soon as one point is not inside Triangle according to
        /// FuncionesBasic.IsInside, and false when all points are inside or the list is empty.
        /// </summary>
        static bool CheckPointsTriangle(List<System.Drawing.PointF> PuntosPG, List<System.Drawing.PointF> Triangle)
        {
            foreach (System.Drawing.PointF PG in PuntosPG)
            {
                if (FuncionesBasic.IsInside(Triangle, PG) == false)
                {
                    return true;
                }

            }
            return false;
        }

        /// <summary>
        /// Standan class to handle pseudo-edges generated on the Delaunay phase
        /// </summary>
        public class Edge : IEquatable<Edge>
        {
            /// <summary>
            /// p1 and p2 are indexes into the working vertex list of Triangular.
            /// </summary>
            public int p1;

            public int p2;

            public Edge(int p1, int p2)
            {
                this.p1 = p1;
                this.p2 = p2;
            }

            /// <summary>
            /// Default edge joining index 0 to itself.
            /// </summary>
            public Edge() : this(0, 0)
            {
            }

            /// <summary>
            /// Undirected comparison: (1,2) equals both (1,2) and (2,1).
            /// </summary>
            public bool Equals(Edge e)
            {
                return (p1 == e.p2 && e.p1 == p2) || (p1 == e.p1 && p2 == e.p2);
            }
        }
        /// <summary>
        /// Holds a triangle's circumcentre and radius, copied from it at construction.
        /// </summary>
        public class Circulo
        {
            public double radio = 0f;
            public System.Drawing.PointF Centro;
            public Triangulo Triang;
            public Circulo(Triangulo Triang)
            {
                this.Triang = Triang;
                Centro = Triang.Circucentro;
                radio = Triang.R;
            }
            /// <summary>
            /// Returns false for a triangle whose three vertices share the same Y within 1e-6,
            /// because its circumcentre is not meaningful. Otherwise it returns true when the
            /// distance from point to the centre is at most the radius, so the boundary counts as
            /// inside.
            /// </summary>
            public bool IsInside(System.Drawing.PointF point)
            {
                bool inside = false;
                double EPSILON = 0.000001;
                double yp = this.Triang.Pa.Y;
                double yq = this.Triang.Pb.Y;
                double yr = this.Triang.Pc.Y;
                if (Math.Abs(yp - yq) < EPSILON && Math.Abs(yq - yr) < EPSILON)
                {
                    return inside;
                }

                if (FuncionesBasic.GetDist(point, Centro) <= radio)
                {
                    inside = true;
                }
                return inside;
            }
        }
        /// <summary>
        /// Both constructors compute the same derived data from three vertices: side lengths,
        /// angles, side midpoints, side slopes, circumcentre and circumradius.
        /// </summary>
        public class Triangulo
        {
            public System.Drawing.PointF Pa;
            public System.Drawing.PointF Pb;
            public System.Drawing.PointF Pc;

            public System.Drawing.PointF AM;
            public System.Drawing.PointF BM;
            public System.Drawing.PointF CM;
            /// <summary>
            /// Slopes of sides PaPb, PbPc and PcPa; a vertical side yields an infinite value,
            /// because floating-point division by zero does not throw.
            /// </summary>
            public double mPaPb=0;
            public double mPbPc = 0;
            public double mPcPa = 0;

            public System.Drawing.PointF Circucentro;

            public List<System.Drawing.PointF> puntos;
            public double MinAngule = 0;

            /// <summary>
            /// Longitud de los lados del triangulo
            /// </summary>
            public double A = 0;
            public double B = 0;
            public double C = 0;
            /// <summary>
            /// El valor de los Angulos
            /// </summary>
            public double a = 0;
            public double b = 0;
            public double c = 0;
            public double R = 0;

            public Triangulo(System.Drawing.PointF Pa, System.Drawing.PointF Pb, System.Drawing.PointF Pc)//http://www.mathopenref.com/trianglecircumcentercalc.html
            {
                this.Pa = Pa;
                this.Pb = Pb;
                this.Pc = Pc;
                this.puntos = new List<System.Drawing.PointF>();
                this.puntos.Add(this.Pa);
                this.puntos.Add(this.Pb);
                this.puntos.Add(this.Pc);

                #region Datos del Triangulo
                // A, B and C are the sides PaPb, PbPc and PcPa. Angle a is formed by A and B, so
                // it sits at Pb; b sits at Pc and c at Pa.
                A = FuncionesBasic.GetDist(Pa, Pb);
                B = FuncionesBasic.GetDist(Pb, Pc);
                C = FuncionesBasic.GetDist(Pc, Pa);
                this.a = CalculaAngulo(A, B, C);
                this.b = CalculaAngulo(B, C, A);
                this.c = CalculaAngulo(C, A, B);
                List<double> lst = new List<double>();
                lst.Add(this.a);
                lst.Add(this.b);
                lst.Add(this.c);
                // MinAngule is the smallest of the three angles, in degrees.
                MinAngule = lst.Min();
                #endregion


                double xp = 0;
                double yp = 0;
                xp = 0.5 * (this.Pa.X + this.Pb.X);
                yp = 0.5 * (this.Pa.Y + Pb.Y);
                this.AM = new System.Drawing.PointF((float)xp, (float)yp);
                xp = 0.5 * (this.Pb.X + this.Pc.X);
                yp = 0.5 * (this.Pb.Y + Pc.Y);
                this.BM = new System.Drawing.PointF((float)xp, (float)yp);
                xp = 0.5 * (this.Pc.X + this.Pa.X);
                yp = 0.5 * (this.Pc.Y + Pa.Y);
                this.CM = new System.Drawing.PointF((float)xp, (float)yp);

                // The slopes must be set before CalculaCircucentro, which builds the perpendicular
                // bisectors from them and from the midpoints above.
                this.mPaPb = (this.Pb.Y - this.Pa.Y) / (this.Pb.X - this.Pa.X);
                this.mPbPc = (this.Pc.Y - this.Pb.Y) / (this.Pc.X - this.Pb.X);
                this.mPcPa = (this.Pa.Y - this.Pc.Y) / (this.Pa.X - this.Pc.X);
                CalculaCircucentro();
            }
            /// <summary>
            /// Law of cosines: returns the angle between sides A and B, opposite side C, converted
            /// with RadianToDegreeConvert. Example: sides 3, 4, 5 give acos(0), a right angle.
            /// </summary>
            private double CalculaAngulo(double A, double B, double C)
            {
                double Ang = Math.Acos((Math.Pow(C, 2) - (Math.Pow(A, 2) + Math.Pow(B, 2))) / (-2 * A * B));
                double m = MathLib.Geometria.FuncionesBasic.RadianToDegreeConvert((float)Ang);
                return m;

            }
            /// <summary>
            /// Intersects the perpendicular bisectors of PaPb and PbPc. Each bisector has slope
            /// -1/m and passes through its side's midpoint, with intercept M.Y - slope*M.X. Their
            /// crossing has x equal to the difference of the intercepts divided by the difference
            /// of the slopes. R is then the distance from Pa to that centre.
            /// </summary>
            public void CalculaCircucentro()
            {
                // A vertical side has an infinite slope, which gives a bisector slope of zero (a
                // horizontal line), so the general formula still works for it.
                double Mpendiente = 1 / -this.mPaPb;
                double Mpendiente2 = 1 / -this.mPbPc;
                double Coeficiente = AM.Y - Mpendiente * AM.X;
                double Coeficiente2 = BM.Y - Mpendiente2 * BM.X;
                double xp = (Coeficiente2 - Coeficiente) / (Mpendiente - Mpendiente2);
                double yp = Mpendiente * xp + Coeficiente;
                // Un lado horizontal tiene la mediatriz vertical (pendiente infinita): x es la del punto medio de ese lado
                if (double.IsInfinity(Mpendiente))
                {
                    // Example: Pa(0,0), Pb(2,0), Pc(0,2). PaPb is horizontal, so xp is 1. PbPc has
                    // slope -1, so its bisector has slope 1 through (1,1) with intercept 0, giving
                    // yp 1. The centre is (1,1) and R is √2.
                    xp = AM.X;
                    yp = Mpendiente2 * xp + Coeficiente2;
                }
                else if (double.IsInfinity(Mpendiente2))
                {
                    xp = BM.X;
                    yp = Mpendiente * xp + Coeficiente;
                }
                this.Circucentro = new System.Drawing.PointF((float)xp, (float)yp);
                this.R = Math.Pow((Math.Pow((Pa.X - this.Circucentro.X), 2) + Math.Pow((Pa.Y - this.Circucentro.Y), 2)), 0.5);
                Mpendiente = 1 / -this.mPbPc;//(Pc.Y-Pb.Y)/(Pc.X-Pb.X);
                Mpendiente2 = 1 / -this.mPcPa;// (Pa.Y-Pc.Y)/(Pa.X-Pc.X);
                Coeficiente = BM.Y - Mpendiente * BM.X;
                Coeficiente2 = CM.Y - Mpendiente2 * CM.X;
                xp = (Coeficiente2 - Coeficiente) / (Mpendiente - Mpendiente2);
                yp = Mpendiente * xp + Coeficiente;
            }
            /// <summary>
            /// Takes the first three points of the list as Pa, Pb and Pc; Triangular builds the
            /// enclosing triangle this way.
            /// </summary>
            public Triangulo(List<System.Drawing.PointF> points)
            {
                this.Pa = points[0];
                this.Pb = points[1];
                this.Pc = points[2];
                puntos = new List<System.Drawing.PointF>();
                puntos.Add(Pa);
                puntos.Add(Pb);
                puntos.Add(Pc);
                #region Datos del Triangulo
                A = FuncionesBasic.GetDist(Pa, Pb);
                B = FuncionesBasic.GetDist(Pb, Pc);
                C = FuncionesBasic.GetDist(Pc, Pa);
                a = CalculaAngulo(A, B, C);
                b = CalculaAngulo(B, C, A);
                c = CalculaAngulo(C, A, B);
                List<double> lst = new List<double>();
                lst.Add(a);
                lst.Add(b);
                lst.Add(c);
                MinAngule = lst.Min();
                #endregion
                double xp = 0;
                double yp = 0;
                xp = 0.5 * (this.Pa.X + this.Pb.X);
                yp = 0.5 * (this.Pa.Y + Pb.Y);
                this.AM = new System.Drawing.PointF((float)xp, (float)yp);
                xp = 0.5 * (this.Pb.X + this.Pc.X);
                yp = 0.5 * (this.Pb.Y + Pc.Y);
                this.BM = new System.Drawing.PointF((float)xp, (float)yp);
                xp = 0.5 * (this.Pc.X + this.Pa.X);
                yp = 0.5 * (this.Pc.Y + Pa.Y);
                this.CM = new System.Drawing.PointF((float)xp, (float)yp);

                this.mPaPb = (this.Pb.Y - this.Pa.Y) / (this.Pb.X - this.Pa.X);
                this.mPbPc = (this.Pc.Y - this.Pb.Y) / (this.Pc.X - this.Pb.X);
                this.mPcPa = (this.Pa.Y - this.Pc.Y) / (this.Pa.X - this.Pc.X);
                CalculaCircucentro();
            }

            /// <summary>
            /// Delegates the containment test to FuncionesBasic.IsInside, applied to the three
            /// vertices.
            /// </summary>
            public bool Inside(System.Drawing.PointF punto)
            {
                bool inside= FuncionesBasic.IsInside(this.puntos, punto);
                return inside;
            }

            /// <summary>
            /// Busca los triangulos adyacentes a través de una "región"
            /// </summary>
            /// <param name="grupotriangulos"></param>
            public List<MathLib.Triangulacion.Delanui.Triangulo> GetAdyacentes(List<MathLib.Triangulacion.Delanui.Triangulo> grupotriangulos)
            {
                if (grupotriangulos.Count >= 2)
                {

                    List<MathLib.Triangulacion.Delanui.Triangulo> triangulosResultado = new List<Triangulo>();
                    foreach (MathLib.Triangulacion.Delanui.Triangulo triangulo in grupotriangulos)
                    {
                        if (IsAdyacente(triangulo) == true)
                        {
                            triangulosResultado.Add(triangulo);
                        }

                    }
                    return triangulosResultado;
                }
                return new List<Triangulo>();
            }
            /// <summary>
            /// Comprueba la adyacencia entre dos triangulos
            /// buscando qie al menos 2 vertices en comun
            /// </summary>
            /// <param name="triangulo"></param>
            /// <returns></returns>
            public bool IsAdyacente(MathLib.Triangulacion.Delanui.Triangulo triangulo)
            {

                if (Equals(triangulo) == true)
                {
                    return false;
                }


                if (triangulo.Pa == Pa)
                {
                    if (triangulo.Pb == Pb || triangulo.Pb == Pc)
                    {
                        return true;
                    }
                    if (triangulo.Pc == Pb || triangulo.Pc == Pc)
                    {
                        return true;
                    }
                    return false;
                }
                if (triangulo.Pa == Pb)
                {
                    if (triangulo.Pb == Pa || triangulo.Pb == Pc)
                    {
                        return true;
                    }
                    if (triangulo.Pc == Pa || triangulo.Pc == Pc)
                    {
                        return true;
                    }
                    return false;
                }

                if (triangulo.Pa == Pc)
                {
                    if (triangulo.Pb == Pb || triangulo.Pb == Pa)
                    {
                        return true;
                    }
                    if (triangulo.Pc == Pb || triangulo.Pc == Pa)
                    {
                        return true;
                    }
                }

                // El lado común puede ser el Pb-Pc del otro triángulo, con su Pa fuera de este
                if ((triangulo.Pb == Pa || triangulo.Pb == Pb || triangulo.Pb == Pc) && (triangulo.Pc == Pa || triangulo.Pc == Pb || triangulo.Pc == Pc))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Comprueba que los vertices sea los mismos que el otro
            /// </summary>
            /// <param name="triangulo"></param>
            /// <returns></returns>
            public bool Igual(Triangulo triangulo)
            {
                bool res = false;
                if (this.Pa == triangulo.Pa && this.Pb == triangulo.Pb && this.Pc == triangulo.Pc)
                {
                    res = true;
                }
                return res;

            }


        }
        /// <summary>
        /// Triangle vertex indexes
        /// </summary>
        public class TrianguloVertice
        {
            public int p1 = 0;
            public int p2 = 0;
            public int p3 = 0;
            public TrianguloVertice(int p1, int p2, int p3)
            {
                this.p1 = p1;
                this.p2 = p2;
                this.p3 = p3;
            }
        }

    }
}
