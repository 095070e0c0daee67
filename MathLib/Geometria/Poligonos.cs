/*
 * Plane-polygon helpers. They compute a signed shoelace area from parallel X and Y coordinate
 * lists, an area built from a fan of triangles around vertex 0, a point-in-polygon test that
 * counts crossings of a horizontal ray, and degree/radian conversions. GetArea2 passes
 * three-vertex lists to GetArea and adds the signed results, so triangles of opposite winding
 * subtract before the final absolute value is taken. Calcular_Direccion classifies the turn at the
 * second vertex from the headings of the first two segments. In the list-based methods, vertex i
 * is the pair (axis_X[i], axis_Y[i]). All members are static and there are no fields, so calls can
 * come in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MathLib.Geometria
{
    public static class Poligonos
    {
        /// <summary>
        /// Heading of the segment from vertex i to vertex i+1, as set in Calcular_Direccion. Arriba
        /// means Y grows and Derecha means X grows; the compound names are for diagonal segments.
        /// </summary>
        private enum Direccion { Arriba, Abajo, Izquierda, Derecha, Arriba_Izq, Arriba_Der, Abajo_Izq, Abajo_Der };
        /// <summary>
        /// Turn or winding sense. None stands for collinear points, a zero-area ring or a pair of
        /// headings with no case.
        /// </summary>
        private enum Direccion_Rotacion { horario, antihorario, None };

        /// <summary>
        /// Multiplies by 180/π rounded to float, so π/2 gives about 90. The float result keeps only
        /// about seven significant digits.
        /// </summary>
        public static float RadianToDegreeConvert(float a)
        {
            return 57.29578f * a;
        }

        /// <summary>
        /// The float literal is widened to double, so the division is done in double. For example,
        /// 180 gives π and 90 gives π/2.
        /// </summary>
        public static double DegreeToRadianConvert(double a)
        {
            return (a * System.Math.PI) / 180f;
        }

        /// <summary>
        /// Shoelace area of the closed ring, with the sign taken from its winding. Example:
        /// the square (0,0),(1,0),(1,1),(0,1) gives Acumulador1 = 2 and Acumulador2 = 0, so the
        /// magnitude is 0.5 * 2 = 1.
        /// </summary>
        public static double GetArea(List<double> axis_X, List<double> axis_Y)
        {
            //   AreaVector = (1/2)*( (Y1+Y0)*(X1-X0) + (Y2+Y1)*(X2-X1) + ... + (Y[Count-1]+Y[Count])*(X[Count]-X[Count-1]) + (Y0+Y[Count])*(X0-X[Count]) )

            if (axis_X.Count <= 2)
            {
                // Fewer than three vertices cannot enclose an area. A null axis_X throws here,
                // because this test sits outside the try.
                return 0f;
            }


            // Any exception inside ends in the catch below. One example is axis_Y having fewer
            // entries than axis_X.
            try
            {
                // The first vertex is appended to copies, so the caller's lists stay as they were.
                // The loop pairs each vertex with the next one, closing the ring.
                axis_X = new List<double>(axis_X);
                axis_Y = new List<double>(axis_Y);
                axis_X.Insert(axis_X.Count, axis_X[0]);
                axis_Y.Insert(axis_Y.Count, axis_Y[0]);

                int i = 0;
                double Acumulador1 = 0, Acumulador2 = 0;
                // Acumulador1 sums x[i]*y[i+1] and Acumulador2 sums y[i]*x[i+1]. Their difference
                // is twice the signed area.
                for (i = 0; i < axis_X.Count - 1; i++)
                {
                    Acumulador1 = Acumulador1 + axis_X[i] * axis_Y[i + 1];
                    Acumulador2 = Acumulador2 + axis_Y[i] * axis_X[i + 1];
                }

                // The winding is the sign of the whole sum, positive counterclockwise. The turn at
                // one vertex (Calcular_Direccion) gives it only when that vertex is convex.
                Direccion_Rotacion Direccion = Acumulador1 > Acumulador2 ? Direccion_Rotacion.antihorario
                    : Acumulador1 < Acumulador2 ? Direccion_Rotacion.horario : Direccion_Rotacion.None;

                // Counterclockwise input comes back negative and clockwise input positive. The
                // square in the summary gives -1, and the same square listed as
                // (0,0),(0,1),(1,1),(1,0) gives +1.
                if (Direccion == Direccion_Rotacion.antihorario)
                {
                    return -1f * System.Math.Abs(0.5 * (Acumulador1 - Acumulador2));
                }
                if (Direccion == Direccion_Rotacion.horario)
                {
                    return System.Math.Abs(0.5 * (Acumulador1 - Acumulador2));
                }
                // None means the ring encloses no area.
                if (Direccion == Direccion_Rotacion.None)
                {
                    return 0f;
                }
                else
                {
                    return 0f;
                }
            }
            catch
            {
                // A failure returns the same 0 as a degenerate ring, so the caller cannot tell the
                // two apart.
                return 0f;
            }




        }

        /// <summary>
        /// Splits the polygon into a fan of triangles from vertex 0, gets each triangle's signed
        /// area from GetArea, and returns the absolute value of the total. Example: the square
        /// (0,0),(1,0),(1,1),(0,1) gives triangles (0,1,2) and (0,2,3), each -0.5, so the result is
        /// 1.
        /// </summary>
        public static double GetArea2(List<double> axis_X, List<double> axis_Y)
        {

            if (axis_X.Count <= 2)
            {
                // With fewer than three vertices no triangle can be formed.
                return 0f;
            }
            try
            {
                List<double> Axis_X_Tri = new List<double>();
                List<double> Axis_Y_Tri = new List<double>();
                int P = 0;
                double Res = 0;

                // The first triangle takes vertices 0, 1 and 2 directly, without the
                // coincident-point test used in the loop.
                Axis_X_Tri.Add(axis_X[0]);
                Axis_Y_Tri.Add(axis_Y[0]);

                Axis_X_Tri.Add(axis_X[1]);
                Axis_Y_Tri.Add(axis_Y[1]);

                Axis_X_Tri.Add(axis_X[2]);
                Axis_Y_Tri.Add(axis_Y[2]);

                Res = Res + GetArea(Axis_X_Tri, Axis_Y_Tri);

                Axis_X_Tri = new List<double>();
                Axis_Y_Tri = new List<double>();
                P = 2;
                // For n vertices, P runs from 2 to n - 2, so the triangles after (0,1,2) are
                // (0,P,P+1). With n = 6 this gives (0,2,3), (0,3,4) and (0,4,5). A closed ring
                // (last vertex equal to the first) only adds a flat last triangle.
                while (P < (axis_X.Count - 1))
                {
                    int i = 0;
                    Axis_X_Tri.Add(axis_X[0]);
                    Axis_Y_Tri.Add(axis_Y[0]);
                    // Vertex P is added only if it differs from vertex 0, and vertex P+1 only if
                    // it differs from vertex P. The first coincidence stops the loop. The
                    // shortened list then has at most two points, so GetArea returns 0 and that
                    // triangle adds nothing.
                    while (i < 2 && Puntos_No_Colineales(Axis_X_Tri[i], axis_X[i + P], Axis_Y_Tri[i], axis_Y[i + P]))
                    {
                        Axis_X_Tri.Add(axis_X[i + P]);
                        Axis_Y_Tri.Add(axis_Y[i + P]);
                        i++;
                    }

                    // The lists are replaced right after, so nothing accumulates between triangles.
                    Res = Res + GetArea(Axis_X_Tri, Axis_Y_Tri);
                    Axis_X_Tri = new List<double>();
                    Axis_Y_Tri = new List<double>();

                    P++;
                }

                // The sign of the total follows the winding of the input, so taking the absolute
                // value makes both orders give the same area.
                return System.Math.Abs(Res);
            }
            catch
            {
                // Index failures end here with 0, for example when there are fewer Y values than X
                // values.
                return 0f;
            }

        }

        /// <summary>
        /// The arguments come in the order x1, x2, y1, y2. It returns false only when the two
        /// points match exactly in both X and Y. The comparison is exact on doubles, so points that
        /// differ only by rounding count as distinct.
        /// </summary>
        private static bool Puntos_No_Colineales(double x1, double x2, double y1, double y2)
        {
            if (x1 == x2)
            {
                if (y1 == y2)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Classifies the turn at vertex 1 from the headings of segments 0→1 and 1→2. Each list
        /// needs at least four entries, because the lengths and headings read index 3. With fewer
        /// entries, indexing throws an ArgumentOutOfRangeException, which this method does not
        /// catch.
        /// </summary>
        private static Direccion_Rotacion Calcular_Direccion(List<double> axis_X, List<double> axis_Y)
        {
            //Aspecto
            List<double> axis_d = new List<double>();
            List<double> axis_Ang = new List<double>();
            List<double> axis_m = new List<double>();
            List<Direccion> axis_Dir = new List<Direccion>();

            // These three placeholder entries give the heading loop slots to assign by index.
            axis_Dir.Add(Direccion.Arriba);
            axis_Dir.Add(Direccion.Arriba);
            axis_Dir.Add(Direccion.Arriba);


            //Calculo

            axis_d.Add(System.Math.Sqrt(System.Math.Pow(axis_Y[0] - axis_Y[1], 2) + System.Math.Pow(axis_X[0] - axis_X[1], 2)));
            axis_d.Add(System.Math.Sqrt(System.Math.Pow(axis_Y[2] - axis_Y[1], 2) + System.Math.Pow(axis_X[2] - axis_X[1], 2)));
            axis_d.Add(System.Math.Sqrt(System.Math.Pow(axis_Y[3] - axis_Y[2], 2) + System.Math.Pow(axis_X[3] - axis_X[2], 2)));

            axis_m.Add((axis_Y[0] - axis_Y[1]) / (axis_X[0] - axis_X[1]));
            axis_m.Add((axis_Y[1] - axis_Y[2]) / (axis_X[1] - axis_X[2]));
            axis_m.Add((axis_Y[2] - axis_Y[0]) / (axis_X[2] - axis_X[0]));




            // Entries 0 to 2 apply the law of cosines to the lengths. Entries 3 to 5 are angles in
            // degrees between pairs of slope lines, from tan θ = (m_b - m_a)/(1 + m_a·m_b).
            // Entries 6 to 8 are each line's inclination. The checks below use entries 3 to 5.
            axis_Ang.Add(57.29577951308232 * System.Math.Acos((System.Math.Pow(axis_d[2], 2) - System.Math.Pow(axis_d[0], 2) - System.Math.Pow(axis_d[1], 2)) / (-2 * axis_d[0] * axis_d[1])));
            axis_Ang.Add(57.29577951308232 * System.Math.Acos((System.Math.Pow(axis_d[0], 2) - System.Math.Pow(axis_d[2], 2) - System.Math.Pow(axis_d[1], 2)) / (-2 * axis_d[2] * axis_d[1])));
            axis_Ang.Add(57.29577951308232 * System.Math.Acos((System.Math.Pow(axis_d[1], 2) - System.Math.Pow(axis_d[2], 2) - System.Math.Pow(axis_d[0], 2)) / (-2 * axis_d[2] * axis_d[0])));
            axis_Ang.Add(57.29577951308232 * System.Math.Atan((axis_m[1] - axis_m[0]) / (1 + (axis_m[0] * axis_m[1]))));
            axis_Ang.Add(57.29577951308232 * System.Math.Atan((axis_m[2] - axis_m[1]) / (1 + (axis_m[2] * axis_m[1]))));
            axis_Ang.Add(57.29577951308232 * System.Math.Atan((axis_m[0] - axis_m[2]) / (1 + (axis_m[2] * axis_m[0]))));
            axis_Ang.Add(57.29577951308232 * System.Math.Atan(axis_m[0]));
            axis_Ang.Add(57.29577951308232 * System.Math.Atan(axis_m[1]));
            axis_Ang.Add(57.29577951308232 * System.Math.Atan(axis_m[2]));

            // A zero angle between any two sides of the first triangle means its vertices lie on
            // one line. There is then no turn direction.
            if (axis_Ang[3] == 0)
            {
                return Direccion_Rotacion.None;
            }
            if (axis_Ang[4] == 0)
            {
                return Direccion_Rotacion.None;
            }
            if (axis_Ang[5] == 0)
            {
                return Direccion_Rotacion.None;
            }

            // Sets the heading of each segment from vertex i to vertex i+1, with Y increasing
            // upward. The equal-Y test comes first, so coinciding points get Derecha.
            for (int i = 0; i < 3; i++)
            {
                if (axis_Y[i] == axis_Y[i + 1])
                {
                    if (axis_X[i] > axis_X[i + 1])
                    {
                        axis_Dir[i] = Direccion.Izquierda;
                    }
                    else
                    {
                        axis_Dir[i] = Direccion.Derecha;
                    }
                }
                else
                {
                    if (axis_X[i] == axis_X[i + 1])
                    {
                        if (axis_Y[i] > axis_Y[i + 1])
                        {
                            axis_Dir[i] = Direccion.Abajo;
                        }
                        else
                        {
                            axis_Dir[i] = Direccion.Arriba;
                        }
                    }
                    else
                    {
                        if (axis_Y[i] > axis_Y[i + 1])
                        {
                            if (axis_X[i] > axis_X[i + 1])
                            {
                                axis_Dir[i] = Direccion.Abajo_Izq;
                            }
                            else
                            {
                                axis_Dir[i] = Direccion.Abajo_Der;
                            }
                        }
                        else if (axis_Y[i] < axis_Y[i + 1])
                        {
                            if (axis_X[i] > axis_X[i + 1])
                            {
                                axis_Dir[i] = Direccion.Arriba_Izq;
                            }
                            else
                            {
                                axis_Dir[i] = Direccion.Arriba_Der;
                            }
                        }
                    }
                }
            }





            // Reads the turn at vertex 1 off the first two headings. Example: Abajo then Derecha
            // goes down and then right, which is a left turn, so it gives antihorario.
            switch (axis_Dir[0])
            {
                case Direccion.Abajo:

                    switch (axis_Dir[1])
                    {
                        case Direccion.Derecha:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Izquierda:
                            return Direccion_Rotacion.horario;

                        case Direccion.Abajo_Der:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Abajo_Izq:
                            return Direccion_Rotacion.horario;

                        case Direccion.Arriba_Der:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Arriba_Izq:
                            return Direccion_Rotacion.horario;

                    }
                    // Abajo followed by Abajo or Arriba is collinear and has no case. It leaves
                    // the switch and returns None at the end.
                    break;

                case Direccion.Arriba:


                    switch (axis_Dir[1])
                    {
                        case Direccion.Derecha:
                            return Direccion_Rotacion.horario;

                        case Direccion.Izquierda:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Abajo_Der:
                            return Direccion_Rotacion.horario;

                        case Direccion.Abajo_Izq:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Arriba_Der:
                            return Direccion_Rotacion.horario;

                        case Direccion.Arriba_Izq:
                            return Direccion_Rotacion.antihorario;

                    }
                    break;

                case Direccion.Derecha:
                    switch (axis_Dir[1])
                    {

                        // Izquierda falls through to Derecha. Two horizontal segments in a row are
                        // collinear, so there is no turn.
                        case Direccion.Izquierda:

                        case Direccion.Derecha:
                            return Direccion_Rotacion.None;

                        case Direccion.Abajo:
                            return Direccion_Rotacion.horario;

                        case Direccion.Arriba:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Abajo_Der:
                            return Direccion_Rotacion.horario;

                        case Direccion.Abajo_Izq:
                            return Direccion_Rotacion.horario;

                        case Direccion.Arriba_Der:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Arriba_Izq:
                            return Direccion_Rotacion.antihorario;
                    }
                    break;

                case Direccion.Izquierda:

                    switch (axis_Dir[1])
                    {

                        case Direccion.Izquierda:

                        case Direccion.Derecha:
                            return Direccion_Rotacion.None;

                        case Direccion.Abajo:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Abajo_Der:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Abajo_Izq:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Arriba:
                            return Direccion_Rotacion.horario;

                        case Direccion.Arriba_Der:
                            return Direccion_Rotacion.horario;

                        case Direccion.Arriba_Izq:
                            return Direccion_Rotacion.horario;
                    }
                    break;

                case Direccion.Abajo_Der:

                    switch (axis_Dir[1])
                    {

                        // Abajo_Der followed by Arriba_Izq doubles back along a diagonal, and the
                        // sign of axis_Ang[3] decides which way it turns.
                        case Direccion.Arriba_Izq:
                            if (axis_Ang[3] > 0)
                            {
                                return Direccion_Rotacion.horario;
                            }
                            else
                            {
                                return Direccion_Rotacion.antihorario;
                            }

                        case Direccion.Arriba_Der:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Abajo:
                            return Direccion_Rotacion.horario;

                        case Direccion.Arriba:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Derecha:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Izquierda:
                            return Direccion_Rotacion.horario;

                        case Direccion.Abajo_Izq:
                            return Direccion_Rotacion.horario;

                        // Both segments go down and to the right. A positive axis_Ang[3] means the
                        // second segment is less steep, so the path bends counterclockwise, as in
                        // the (0,2),(1,0),(2,-1) example.
                        case Direccion.Abajo_Der:
                            if (axis_Ang[3] > 0)
                            {
                                return Direccion_Rotacion.antihorario;
                            }
                            else
                            {
                                return Direccion_Rotacion.horario;
                            }
                    }
                    break;

                case Direccion.Abajo_Izq:

                    switch (axis_Dir[1])
                    {
                        case Direccion.Arriba_Izq:
                            return Direccion_Rotacion.horario;

                        case Direccion.Arriba_Der:
                            if (axis_Ang[3] > 0)
                            {
                                return Direccion_Rotacion.horario;
                            }
                            else
                            {
                                return Direccion_Rotacion.antihorario;
                            }

                        case Direccion.Abajo:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Arriba:
                            return Direccion_Rotacion.horario;

                        case Direccion.Derecha:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Izquierda:
                            return Direccion_Rotacion.horario;

                        case Direccion.Abajo_Der:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Abajo_Izq:
                            if (axis_Ang[3] > 0)
                            {
                                return Direccion_Rotacion.antihorario;
                            }
                            else
                            {
                                return Direccion_Rotacion.horario;
                            }
                    }
                    break;

                case Direccion.Arriba_Der:

                    switch (axis_Dir[1])
                    {
                        // Both segments rise to the right. A positive axis_Ang[3] means the second
                        // segment is steeper, which bends the path counterclockwise.
                        case Direccion.Arriba_Der:
                            if (axis_Ang[3] > 0)
                            {
                                return Direccion_Rotacion.antihorario;
                            }
                            else
                            {
                                return Direccion_Rotacion.horario;
                            }

                        case Direccion.Abajo:
                            return Direccion_Rotacion.horario;

                        case Direccion.Arriba:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Derecha:
                            return Direccion_Rotacion.horario;

                        case Direccion.Izquierda:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Arriba_Izq:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Abajo_Der:
                            return Direccion_Rotacion.horario;

                        case Direccion.Abajo_Izq:
                            if (axis_Ang[3] > 0)
                            {
                                return Direccion_Rotacion.horario;
                            }
                            else
                            {
                                return Direccion_Rotacion.antihorario;
                            }
                    }
                    break;

                case Direccion.Arriba_Izq:

                    switch (axis_Dir[1])
                    {
                        case Direccion.Arriba_Izq:
                            if (axis_Ang[3] > 0)
                            {
                                return Direccion_Rotacion.antihorario;
                            }
                            else
                            {
                                return Direccion_Rotacion.horario;
                            }

                        case Direccion.Arriba_Der:
                            return Direccion_Rotacion.horario;

                        case Direccion.Abajo_Izq:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Abajo:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Arriba:
                            return Direccion_Rotacion.horario;

                        case Direccion.Derecha:
                            return Direccion_Rotacion.horario;

                        case Direccion.Izquierda:
                            return Direccion_Rotacion.antihorario;

                        case Direccion.Abajo_Der:
                            if (axis_Ang[3] > 0)
                            {
                                return Direccion_Rotacion.horario;
                            }
                            else
                            {
                                return Direccion_Rotacion.antihorario;
                            }
                    }
                    break;



            }

            // Reached for any unlisted pair of headings.
            return Direccion_Rotacion.None;

        }

        /// <summary>
        /// IsInside uses this to bound an edge's span. On a tie it returns b, which has the same
        /// value as a.
        /// </summary>
        private static float GetMin(float a, float b)
        {
            if (a < b)
            {
                return a;
            }

            return b;
        }

        private static float GetMax(float a, float b)
        {
            if (a < b)
            {
                return b;
            }

            return a;
        }

        /// <summary>
        /// Casts a ray from point toward +X and counts the polygon edges it crosses. The list needs
        /// at least one vertex, because polygon[0] is read before the loop; an empty list throws.
        /// </summary>
        public static bool IsInside(List<System.Drawing.PointF> polygon, System.Drawing.PointF point)
        {
            int cruces = 0;
            int n;
            double x_inter;
            var p0 = polygon[0];
            System.Drawing.PointF p1;
            int len = polygon.Count;
            // n runs up to Count so that n % len wraps to 0. That way the last edge, from the
            // final vertex back to the first, is also tested, and the ring need not repeat its
            // first vertex.
            for (n = 1; n <= polygon.Count; n++)
            {
                p1 = polygon[n % len];

                // The Y test is open below and closed above. Where the boundary passes through the
                // ray's height at a vertex, only one of the two edges meeting there counts.
                // Horizontal edges fail the test.
                if (point.Y > GetMin(p0.Y, p1.Y))
                {
                    if (point.Y <= GetMax(p0.Y, p1.Y))
                    {
                        // An edge lying wholly to the left of the point cannot meet a rightward
                        // ray, so it is skipped.
                        if (point.X <= GetMax(p0.X, p1.X))
                        {
                            if (p0.Y != p1.Y)
                            {
                                // X where the edge reaches point.Y, found by linear interpolation.
                                // Example: the edge (0,0)-(2,2) at Y = 1 gives 1·2/2 + 0 = 1, so
                                // the point (0.5, 1) counts a crossing and (1.5, 1) does not.
                                x_inter = (point.Y - p0.Y) * (p1.X - p0.X) / (p1.Y - p0.Y) + p0.X;
                                // For a vertical edge, x_inter equals p0.X anyway. The equality
                                // check counts the crossing once the X bound above has passed.
                                if (p0.X == p1.X || point.X <= x_inter)
                                {
                                    cruces += 1;
                                }
                            }
                        }
                    }
                }
                // The current end point becomes the start of the next edge.
                p0 = p1;
            }

            // cruces counts crossings. An odd count means inside. Example: for the unit
            // square and the point (0.5, 0.5), only the edge at x = 1 is crossed, so the count is
            // 1 and the result is true.
            if (cruces % 2 == 0)
            {
                return false;
            }



            return true;
        }


    }
}
