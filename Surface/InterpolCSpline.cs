/*
 * Turns scattered 3D survey points into contour splines. Each builder triangulates the points with
 * TriangulacionDelaunay and walks levels from GetNextZ, from the lowest height up to the highest.
 * At each level it cuts every triangle with GetInterpolPoint and stores the pieces as LineZ
 * objects tagged with that z. A second pass over the same levels drops repeated pieces with
 * IsEqualLine, then grows chains through GetFirstLine, GetNextLine and ConcatLine until no single
 * neighbour remains, and wraps each long enough chain in a CSpline. Pieces join only when their
 * points are exactly equal, which is why points are rounded to 2 decimals before they are stored.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Surface
{
   public static partial class InterpolCSpline
    {
        /// <summary>
        /// Builds contour splines for every level that is a multiple of intervalo strictly above the lowest
        /// surveyed z and not above the highest. Points are triangulated, each triangle is cut at
        /// each level, segments are joined into chains per level, and each chain of 2 or more
        /// points becomes a CSpline built with C and puntosInterpolar.
        /// </summary>
        public static List<CSpline> GetSplinesHermit(Punto3D[] puntos, double intervalo, double C, int puntosInterpolar)
        {
            List<CSpline> splines = new List<CSpline>();
            List<LineZ> linequeryall = new List<LineZ>();
            List<LineZ> linequeryall_border = new List<LineZ>();
            // The full input array is triangulated as given, repeated points included. GetSplines
            // is the builder that runs Distinct first.
            TriangulacionDelaunay vd = new TriangulacionDelaunay(puntos.ToList());
            List<Triangulacion> triangles = vd.Triangular();
            List<double> z = new List<double>();
            foreach (Punto3D x in puntos)
            {
                z.Add(x.z);
            }

            // The level range comes from the input heights. An empty array makes Min throw
            // InvalidOperationException before any level is tried.
            var zmin = z.Min();
            var zmax = z.Max();
            double zwork = 0;
            // GetNextZ never returns its own argument, so the lowest height itself is never a
            // level. Example: zmin = 3.2 and intervalo = 5 give a first level of 5, and zmin = 10
            // gives 15.
            zwork = GetNextZ(zmin, intervalo);
            // In the first pass every level is cut against every triangle, and the pieces go into
            // linequeryall. Chaining waits for the second pass so that repeats within a level can
            // be removed first.
            while (zwork <= zmax)
            {
                List<PointF> points_aux = new List<PointF>();
                PointF point_Aux = new PointF();
                int festh = 0;

                foreach (Triangulacion triangle in triangles)
                {
                    // Each triangle starts with an empty list, so no point carries over from the
                    // previous triangle.
                    points_aux = new List<PointF>();

                    // A triangle is used only when the level lies within its z range, with one
                    // vertex at or below it and one at or above it. Example: heights 10, 20 and 30
                    // pass at level 15, while heights 20, 30 and 40 are skipped.
                    if ((triangle.a.z <= zwork || triangle.b.z <= zwork || triangle.c.z <= zwork)
                        && (triangle.a.z >= zwork || triangle.b.z >= zwork || triangle.c.z >= zwork))
                    {
                        point_Aux = new PointF();

                        // Each vertex at or below the level is paired with each other vertex at or
                        // above it, so an edge that crosses the level yields one point, reached
                        // from its lower end. Example: heights a = 10, b = 20, c = 30 at level 15
                        // give the points on a–b and a–c, and nothing from b or c.
                        if (triangle.a.z <= zwork)
                        {
                            if (triangle.b.z >= zwork)
                            {
                                // Both tests hold with equal heights only when both ends sit
                                // exactly on the level. The whole edge then lies on the level, and
                                // both vertices are added unrounded until the rounding step below.
                                if (triangle.a.z == triangle.b.z)
                                {
                                    points_aux.Add(new PointF(triangle.a.x, triangle.a.y));
                                    points_aux.Add(new PointF(triangle.b.x, triangle.b.y));
                                }
                                else
                                {
                                    // GetInterpolPoint already rounds its result to 2 decimals.
                                    point_Aux = GetInterpolPoint(triangle.a, triangle.b, zwork);

                                    points_aux.Add(point_Aux);
                                }
                            }

                            if (triangle.c.z >= zwork)
                            {
                                if (triangle.a.z == triangle.c.z)
                                {
                                    points_aux.Add(new PointF(triangle.a.x, triangle.a.y));
                                    points_aux.Add(new PointF(triangle.c.x, triangle.c.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.a, triangle.c, zwork);

                                    points_aux.Add(point_Aux);
                                }
                            }
                        }


                        // An edge whose end touches the level can be reached from both ends, and a
                        // vertex on the level then yields itself more than once. Example: heights
                        // 10, 20 and 30 at level 20 give b, the point on a–c, and b again.
                        if (triangle.b.z <= zwork)
                        {
                            if (triangle.a.z >= zwork)
                            {
                                if (triangle.b.z == triangle.a.z)
                                {
                                    points_aux.Add(new PointF(triangle.b.x, triangle.b.y));
                                    points_aux.Add(new PointF(triangle.a.x, triangle.a.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.b, triangle.a, zwork);
                                    points_aux.Add(point_Aux);
                                }

                            }

                            if (triangle.c.z >= zwork)
                            {
                                if (triangle.b.z == triangle.c.z)
                                {
                                    points_aux.Add(new PointF(triangle.b.x, triangle.b.y));
                                    points_aux.Add(new PointF(triangle.c.x, triangle.c.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.b, triangle.c, zwork);

                                    points_aux.Add(point_Aux);
                                }

                            }

                        }

                        // Vertex c is handled last, so the points in points_aux follow the vertex
                        // order a, b, c rather than their position along the contour.
                        if (triangle.c.z <= zwork)
                        {

                            if (triangle.a.z >= zwork)
                            {
                                if (triangle.c.z == triangle.a.z)
                                {
                                    points_aux.Add(new PointF(triangle.c.x, triangle.c.y));
                                    points_aux.Add(new PointF(triangle.a.x, triangle.a.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.c, triangle.a, zwork);

                                    points_aux.Add(point_Aux);
                                }
                            }


                            if (triangle.b.z >= zwork)
                            {
                                if (triangle.c.z == triangle.b.z)
                                {
                                    points_aux.Add(new PointF(triangle.c.x, triangle.c.y));
                                    points_aux.Add(new PointF(triangle.b.x, triangle.b.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.c, triangle.b, zwork);

                                    points_aux.Add(point_Aux);
                                }
                            }
                        }



                    }

                    // A single point cannot form a segment. The count is checked again after
                    // ordering because the stored line is built from the list OrderPointsDist
                    // returns. Points are rounded to 2 decimals as GetInterpolPoint rounds them, so
                    // a vertex added from an edge flat on the level joins the same vertex found by
                    // a neighbouring triangle.
                    if (points_aux.Count >= 2)
                    {
                        // A vertex exactly on the level with both other vertices above it gives
                        // two copies of itself. Example: heights 20, 30 and 40 at level 20 give a
                        // twice, and that list passes the count test.
                        points_aux = OrderPointsDist(points_aux.Select(p => new PointF((float)Math.Round(p.X, 2), (float)Math.Round(p.Y, 2))).ToArray());

                        if (points_aux.Count >= 2)
                            linequeryall.Add(new LineZ(points_aux.ToArray(), zwork));
                    }

                    points_aux = new List<PointF>();
                    festh++;
                }

                // The loop ends once a level passes zmax. A level equal to zmax is still cut.
                zwork = GetNextZ(zwork, intervalo);

            }
            linequeryall_border = new List<LineZ>();
            // The second pass restarts from zmin and repeats the same GetNextZ steps. Each zwork
            // therefore equals, bit for bit, the z stored in the first pass, and the exact ==
            // filter below depends on that.
            zwork = GetNextZ(zmin, intervalo);

            List<LineZ> linequeryaux = new List<LineZ>();

            while (zwork <= zmax)
            {
                // Only this level's pieces are chained, so a chain never mixes heights.
                linequeryaux = linequeryall.Where(x => x.z == zwork).ToList();

                int reff = 0;
                int igual = 0;
                // Drops the piece at reff when IsEqualLine matches every point of the piece at
                // igual inside it. An edge lying on the level is produced by both triangles that
                // share it, for example [P, Q] and [Q, P], and only the first of the two stays.
                for (igual = 0; igual < linequeryaux.Count; igual++)
                {
                    for (reff = 0; reff < linequeryaux.Count; reff++)
                    {
                        if (reff != igual)
                        {
                            if (IsEqualLine(linequeryaux[igual], linequeryaux[reff]))
                            {
                                linequeryaux.RemoveAt(reff);

                                // Removing an item before igual moves the current piece down one
                                // place, so igual is moved with it.
                                if (igual > reff)
                                    igual--;

                                // Stepping reff back makes the loop also test the piece that slid
                                // into the freed index.
                                reff--;
                            }
                        }
                    }
                }

                // Each pass builds one chain. It starts from a segment with an open end when there
                // is one, and keeps adding neighbours until GetNextLine reports no single
                // continuation.
                while (linequeryaux.Count > 0)
                {
                    bool f = true;

                    List<PointF> aux_points = new List<PointF>();

                    // When every point is held by two or more pieces, as on a closed loop,
                    // GetFirstLine falls back to index 0.
                    int r = GetFirstLine(linequeryaux);

                    LineZ last = linequeryaux[r];

                    // The start piece leaves the list before the search, so GetNextLine cannot
                    // return the chain itself as its own neighbour.
                    linequeryaux.RemoveAt(r);

                    while (f)
                    {
                        // GetNextLine checks the chain's first point, and checks the last point
                        // only when no piece holds the first. A point held by two or more
                        // remaining pieces ends the chain there.
                        r = GetNextLine(linequeryaux, last);

                        // GetNextLine returns a.Count to mean no continuation, so any index within
                        // range is a valid neighbour.
                        if (r <= linequeryaux.Count - 1)
                        {
                            // ConcatLine joins the two at their shared end and keeps that point
                            // once. Example: chain [Q, P] and piece [P, R] give [Q, P, R].
                            last = ConcatLine(last, linequeryaux[r]);
                            linequeryaux.RemoveAt(r);
                        }
                        else
                        {
                            // A chain with a single point cannot be splined, so it is dropped and
                            // the outer loop picks a new start.
                            if (last.Points.Count > 1)
                                splines.Add(new CSpline(last.Points.ToArray(), last.z, C, puntosInterpolar));

                            f = false;
                        }
                    }
                }

                zwork = GetNextZ(zwork, intervalo);
            }

            // The splines come grouped by level, lowest level first. Within a level they follow
            // the order in which their chains were built.
            return splines;
        }

        /// <summary>
        /// Same pipeline as GetSplinesHermit, with puntosInterpolar before C in the parameters.
        /// </summary>
        public static List<CSpline> GetSplinesO(Punto3D[] puntos, double intervalo, int puntosInterpolar, double C)
        {
            List<CSpline> splines = new List<CSpline>();

            List<LineZ> linequeryall = new List<LineZ>();

            List<LineZ> linequeryall_border = new List<LineZ>();

            // As in GetSplinesHermit, no duplicate removal happens before triangulation.
            TriangulacionDelaunay vd = new TriangulacionDelaunay(puntos.ToList());

            List<Triangulacion> triangles = vd.Triangular();

            List<double> z = new List<double>();

            foreach (Punto3D x in puntos)
            {
                z.Add(x.z);
            }

            var zmin = z.Min();

            var zmax = z.Max();


            double zwork = 0;

            zwork = GetNextZ(zmin, intervalo);

            // With heights from 0 to 12 and intervalo 5, the levels are 5 and 10. GetNextZ(0, 5)
            // steps past 0 because 0 is already a multiple, and GetNextZ(10, 5) gives 15, which
            // ends the loop.
            while (zwork <= zmax)
            {
                List<PointF> points_aux = new List<PointF>();

                PointF point_Aux = new PointF();

                int festh = 0;

                foreach (Triangulacion triangle in triangles)
                {
                    points_aux = new List<PointF>();

                    // A flat triangle with all three heights equal to zwork also passes this test.
                    // Every branch below then adds vertex pairs, so each edge appears twice.
                    if ((triangle.a.z <= zwork || triangle.b.z <= zwork || triangle.c.z <= zwork)
                        && (triangle.a.z >= zwork || triangle.b.z >= zwork || triangle.c.z >= zwork))
                    {

                        point_Aux = new PointF();

                        if (triangle.a.z <= zwork)
                        {
                            if (triangle.b.z >= zwork)
                            {
                                if (triangle.a.z == triangle.b.z)
                                {
                                    points_aux.Add(new PointF(triangle.a.x, triangle.a.y));
                                    points_aux.Add(new PointF(triangle.b.x, triangle.b.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.a, triangle.b, zwork);

                                    points_aux.Add(point_Aux);
                                }
                            }

                            if (triangle.c.z >= zwork)
                            {
                                if (triangle.a.z == triangle.c.z)
                                {
                                    points_aux.Add(new PointF(triangle.a.x, triangle.a.y));
                                    points_aux.Add(new PointF(triangle.c.x, triangle.c.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.a, triangle.c, zwork);

                                    points_aux.Add(point_Aux);
                                }
                            }
                        }


                        if (triangle.b.z <= zwork)
                        {


                            if (triangle.a.z >= zwork)
                            {
                                if (triangle.b.z == triangle.a.z)
                                {
                                    points_aux.Add(new PointF(triangle.b.x, triangle.b.y));
                                    points_aux.Add(new PointF(triangle.a.x, triangle.a.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.b, triangle.a, zwork);
                                    points_aux.Add(point_Aux);
                                }

                            }

                            if (triangle.c.z >= zwork)
                            {
                                if (triangle.b.z == triangle.c.z)
                                {
                                    points_aux.Add(new PointF(triangle.b.x, triangle.b.y));
                                    points_aux.Add(new PointF(triangle.c.x, triangle.c.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.b, triangle.c, zwork);

                                    points_aux.Add(point_Aux);
                                }

                            }


                        }

                        if (triangle.c.z <= zwork)
                        {

                            if (triangle.a.z >= zwork)
                            {
                                if (triangle.c.z == triangle.a.z)
                                {
                                    points_aux.Add(new PointF(triangle.c.x, triangle.c.y));
                                    points_aux.Add(new PointF(triangle.a.x, triangle.a.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.c, triangle.a, zwork);

                                    points_aux.Add(point_Aux);
                                }
                            }

                            if (triangle.b.z >= zwork)
                            {
                                if (triangle.c.z == triangle.b.z)
                                {
                                    points_aux.Add(new PointF(triangle.c.x, triangle.c.y));
                                    points_aux.Add(new PointF(triangle.b.x, triangle.b.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.c, triangle.b, zwork);

                                    points_aux.Add(point_Aux);
                                }
                            }


                        }



                    }


                    // Only this triangle's points are handled here. Joining with neighbours
                    // happens later through exact point matches.
                    if (points_aux.Count >= 2)
                    {
                        points_aux = OrderPointsDist(points_aux.Select(p => new PointF((float)Math.Round(p.X, 2), (float)Math.Round(p.Y, 2))).ToArray());

                        if (points_aux.Count >= 2)
                            linequeryall.Add(new LineZ(points_aux.ToArray(), zwork));
                    }

                    points_aux = new List<PointF>();

                    festh++;
                }

                zwork = GetNextZ(zwork, intervalo);

            }


            linequeryall_border = new List<LineZ>();

            zwork = GetNextZ(zmin, intervalo);

            List<LineZ> linequeryaux = new List<LineZ>();

            while (zwork <= zmax)
            {
                linequeryaux = linequeryall.Where(x => x.z == zwork).ToList();

                int reff = 0;
                int igual = 0;
                // Every ordered pair is compared, so the check runs both ways. IsEqualLine(a, b)
                // counts a's points against b's and is not symmetric.
                for (igual = 0; igual < linequeryaux.Count; igual++)
                {
                    for (reff = 0; reff < linequeryaux.Count; reff++)
                    {
                        if (reff != igual)
                        {
                            if (IsEqualLine(linequeryaux[igual], linequeryaux[reff]))
                            {
                                linequeryaux.RemoveAt(reff);

                                if (igual > reff)
                                    igual--;

                                reff--;
                            }
                        }
                    }
                }

                while (linequeryaux.Count > 0)
                {
                    bool f = true;

                    List<PointF> aux_points = new List<PointF>();

                    int r = GetFirstLine(linequeryaux);

                    LineZ last = linequeryaux[r];

                    linequeryaux.RemoveAt(r);

                    while (f)
                    {
                        r = GetNextLine(linequeryaux, last);

                        if (r <= linequeryaux.Count - 1)
                        {
                            last = ConcatLine(last, linequeryaux[r]);
                            linequeryaux.RemoveAt(r);
                        }
                        else
                        {
                            // The spline receives the chain's level as its z, together with C and
                            // puntosInterpolar exactly as the caller passed them.
                            if (last.Points.Count > 1)
                                splines.Add(new CSpline(last.Points.ToArray(), last.z, C, puntosInterpolar));

                            f = false;
                        }
                    }
                }

                zwork = GetNextZ(zwork, intervalo);
            }


            return splines;
        }

        /// <summary>
        /// Same pipeline over the de-duplicated points. Only chains with more than 4 points become
        /// splines.
        /// </summary>
        public static List<CSpline> GetSplines(Punto3D[] puntos, double intervalo, int puntosInterpolar, double C)
        {
            List<CSpline> splines = new List<CSpline>();

            List<LineZ> linequeryall = new List<LineZ>();

            List<LineZ> linequeryall_border = new List<LineZ>();

            List<Punto3D> a3d = puntos.ToList();

            // Distinct drops repeated points by Punto3D's own equality before the triangulation.
            a3d = a3d.Distinct().ToList();

            TriangulacionDelaunay vd = new TriangulacionDelaunay(a3d);

            List<Triangulacion> triangles = vd.Triangular();

            List<double> z = new List<double>();

            // The height range is still read from the full puntos array, not from a3d.
            foreach (Punto3D x in puntos)
            {
                z.Add(x.z);
            }

            var zmin = z.Min();

            var zmax = z.Max();


            double zwork = 0;

            zwork = GetNextZ(zmin, intervalo);

            while (zwork <= zmax)
            {
                List<PointF> points_aux = new List<PointF>();

                PointF point_Aux = new PointF();

                int festh = 0;

                foreach (Triangulacion triangle in triangles)
                {
                    points_aux = new List<PointF>();

                    if ((triangle.a.z <= zwork || triangle.b.z <= zwork || triangle.c.z <= zwork)
                        && (triangle.a.z >= zwork || triangle.b.z >= zwork || triangle.c.z >= zwork))
                    {

                        point_Aux = new PointF();

                        if (triangle.a.z <= zwork)
                        {
                            if (triangle.b.z >= zwork)
                            {
                                if (triangle.a.z == triangle.b.z)
                                {
                                    points_aux.Add(new PointF(triangle.a.x, triangle.a.y));
                                    points_aux.Add(new PointF(triangle.b.x, triangle.b.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.a, triangle.b, zwork);

                                    points_aux.Add(point_Aux);
                                }
                            }

                            if (triangle.c.z >= zwork)
                            {
                                if (triangle.a.z == triangle.c.z)
                                {
                                    points_aux.Add(new PointF(triangle.a.x, triangle.a.y));
                                    points_aux.Add(new PointF(triangle.c.x, triangle.c.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.a, triangle.c, zwork);

                                    points_aux.Add(point_Aux);
                                }
                            }
                        }


                        if (triangle.b.z <= zwork)
                        {


                            if (triangle.a.z >= zwork)
                            {
                                if (triangle.b.z == triangle.a.z)
                                {
                                    points_aux.Add(new PointF(triangle.b.x, triangle.b.y));
                                    points_aux.Add(new PointF(triangle.a.x, triangle.a.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.b, triangle.a, zwork);
                                    points_aux.Add(point_Aux);
                                }

                            }


                            if (triangle.c.z >= zwork)
                            {
                                if (triangle.b.z == triangle.c.z)
                                {
                                    points_aux.Add(new PointF(triangle.b.x, triangle.b.y));
                                    points_aux.Add(new PointF(triangle.c.x, triangle.c.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.b, triangle.c, zwork);

                                    points_aux.Add(point_Aux);
                                }

                            }

                        }

                        if (triangle.c.z <= zwork)
                        {

                            if (triangle.a.z >= zwork)
                            {
                                if (triangle.c.z == triangle.a.z)
                                {
                                    points_aux.Add(new PointF(triangle.c.x, triangle.c.y));
                                    points_aux.Add(new PointF(triangle.a.x, triangle.a.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.c, triangle.a, zwork);

                                    points_aux.Add(point_Aux);
                                }
                            }



                            if (triangle.b.z >= zwork)
                            {
                                if (triangle.c.z == triangle.b.z)
                                {
                                    points_aux.Add(new PointF(triangle.c.x, triangle.c.y));
                                    points_aux.Add(new PointF(triangle.b.x, triangle.b.y));
                                }
                                else
                                {
                                    point_Aux = GetInterpolPoint(triangle.c, triangle.b, zwork);

                                    points_aux.Add(point_Aux);
                                }
                            }
                        }



                    }


                    if (points_aux.Count >= 2)
                    {
                        points_aux = OrderPointsDist(points_aux.Select(p => new PointF((float)Math.Round(p.X, 2), (float)Math.Round(p.Y, 2))).ToArray());

                        if (points_aux.Count >= 2)
                            linequeryall.Add(new LineZ(points_aux.ToArray(), zwork));
                    }

                    points_aux = new List<PointF>();

                    festh++;
                }

                zwork = GetNextZ(zwork, intervalo);

            }


            linequeryall_border = new List<LineZ>();

            zwork = GetNextZ(zmin, intervalo);


            List<LineZ> linequeryaux = new List<LineZ>();

            while (zwork <= zmax)
            {
                linequeryaux = linequeryall.Where(x => x.z == zwork).ToList();

                int reff = 0;
                int igual = 0;
                for (igual = 0; igual < linequeryaux.Count; igual++)
                {
                    for (reff = 0; reff < linequeryaux.Count; reff++)
                    {
                        if (reff != igual)
                        {
                            if (IsEqualLine(linequeryaux[igual], linequeryaux[reff]))
                            {
                                linequeryaux.RemoveAt(reff);

                                if (igual > reff)
                                    igual--;

                                reff--;
                            }
                        }
                    }
                }

                while (linequeryaux.Count > 0)
                {
                    List<PointF> aux_points = new List<PointF>();

                    int r = GetFirstLine(linequeryaux);

                    LineZ last = linequeryaux[r];

                    linequeryaux.RemoveAt(r);


                    while (true)
                    {
                        r = GetNextLine(linequeryaux, last);

                        if (r <= linequeryaux.Count - 1)
                        {
                            last = ConcatLine(last, linequeryaux[r]);
                            linequeryaux.RemoveAt(r);
                        }
                        else
                        {
                            // A chain needs at least 5 points to become a spline here, and shorter
                            // chains are discarded. Example: three two-point pieces joined in a
                            // row give [A, B, C, D], which has 4 points and is dropped.
                            if (last.Points.Count > 4)
                                splines.Add(new CSpline(last.Points.ToArray(), last.z, C, puntosInterpolar));

                            break;
                        }
                    }

                }

                zwork = GetNextZ(zwork, intervalo);
            }



            return splines;
        }


        /// <summary>
        /// Returns the next level strictly above a. c starts at ceil(a), and when c/b has a
        /// fractional part rez, c moves up by b * (1 - rez). Example: a = 3.2 and b = 5 give c = 4,
        /// c/b = 0.8, rez = 0.8 and c = 4 + 5 * 0.2 = 5. When c ends up equal to a, a is already a
        /// level and one full step is added, so a = 10 and b = 5 give 15.
        /// </summary>
        public static double GetNextZ(double a, double b)
        {
            double c = Math.Ceiling(a);

            double rez = c / b - Math.Floor(c / b);

            if (rez > 0)
            {
                c = c + b * (1 - rez);
            }

            if (a == c)
            {
                c = c + b;
            }

            return c;
        }


        /// <summary>
        /// True when either coordinate is NaN.
        /// </summary>
        public static bool IsNan(PointF a)
        {
            if (Double.IsNaN(a.X))
                return true;
            else if (Double.IsNaN(a.Y))
                return true;

            return false;
        }

        /// <summary>
        /// Joins two pieces that share an end point into one list, keeping the shared point once
        /// and putting a's far end first. The four end pairings are tried in order, and j or m is
        /// reversed so that the shared point sits at the seam. When no end pairing matches, the
        /// result has no points. The level always comes from a.
        /// </summary>
        public static LineZ ConcatLine(LineZ a, LineZ b)
        {
            List<PointF> fp = new List<PointF>();

            var j = a.Points;

            var m = b.Points;

            if (IsEqualPoint(j[0], m[0]))
            {
                j.Reverse();
                fp = fp.Concat(j).ToList();
                // Dropping the last point of the reversed a removes the shared point, so that
                // point comes only from m. Example: a = [P, Q] and b = [P, R] give [Q] plus [P,
                // R], which is [Q, P, R].
                fp.RemoveAt(fp.Count - 1);

                fp = fp.Concat(m).ToList();

                return new LineZ(fp.ToArray(), a.z);
            }
            else if (IsEqualPoint(j[0], m[m.Count - 1]))
            {
                j.Reverse();

                // Both lists are reversed. Example: a = [P, Q] and b = [R, P] give [Q] plus [P,
                // R].
                m.Reverse();
                fp = fp.Concat(j).ToList();
                fp.RemoveAt(fp.Count - 1);

                fp = fp.Concat(m).ToList();

                return new LineZ(fp.ToArray(), a.z);
            }
            else if (IsEqualPoint(j[j.Count - 1], m[0]))
            {
                // Here a already ends at the shared point, so it is taken in its own order.
                var pnew = fp.Concat(j).ToList();

                fp = pnew;

                fp.RemoveAt(fp.Count - 1);

                fp = fp.Concat(m).ToList();

                return new LineZ(fp.ToArray(), a.z);
            }
            else if (IsEqualPoint(j[j.Count - 1], m[m.Count - 1]))
            {
                // Last to last: a = [Q, P] and b = [R, P] give [Q] plus the reversed m, [P, R].
                fp = fp.Concat(j).ToList();
                fp.RemoveAt(fp.Count - 1);

                m.Reverse();
                fp = fp.Concat(m).ToList();

                return new LineZ(fp.ToArray(), a.z);
            }

            return new LineZ(fp.ToArray(), a.z);
        }

        /// <summary>
        /// Counts the pieces of a that IsLinePartner pairs with b.
        /// </summary>
        public static int GetPartnerCount(List<LineZ> a, LineZ b)
        {
            int cont = 0;
            foreach (LineZ x in a)
            {
                if (IsLinePartner(x, b))
                    cont++;
            }
            return cont;
        }

        /// <summary>
        /// Checks three end pairings (first with first, first with last, last with last) and
        /// answers true only when exactly one of them matches. Example: a = [P, Q] and b = [Q, P]
        /// match only first with last, so the result is true. a = [P, Q] and b = [P, Q] match twice
        /// and give false.
        /// </summary>
        public static bool IsLinePartner(LineZ a, LineZ b)
        {
            int cont = 0;

            if (IsEqualPoint(a.Points[0], b.Points[0]))
            {
                cont++;
            }

            if (IsEqualPoint(a.Points[0], b.Points[b.Points.Count - 1]))
                cont = cont + 1;

            if (IsEqualPoint(a.Points[a.Points.Count - 1], b.Points[b.Points.Count - 1]))
            {
                cont++;
            }

            if (cont == 1)
                return true;

            return false;

        }

        /// <summary>
        /// Counts every matching pair of points, repeats included, and reports the lines equal when
        /// the count reaches a's point count. Example: a = [P, Q] against b = [P, Q, R] gives 2 ≥ 2
        /// and true, while b against a gives 2 &lt; 3 and false.
        /// </summary>
        public static bool IsEqualLine(LineZ a, LineZ b)
        {
            int cont = 0;

            foreach (PointF j in a.Points)
            {
                foreach (PointF m in b.Points)
                {
                    if (IsEqualPoint(j, m))
                        cont++;
                }
            }

            if (cont >= a.Points.Count)
                return true;
            else
                return false;

        }

        public static bool IsCrossLine(LineZ a, List<CSpline> b)
        {
            bool rez = false;

            // Sorting by X and then by Y gives the smallest and largest coordinates of a. An empty
            // point list makes the [0] index throw.
            double
                xmin = a.Points.OrderBy(x => x.X).ToList()[0].X,
                xmax = a.Points.OrderBy(x => x.X).ToList()[a.Points.OrderBy(x => x.X).ToList().Count - 1].X,
                ymin = a.Points.OrderBy(x => x.Y).ToList()[0].Y,
                ymax = a.Points.OrderBy(x => x.Y).ToList()[a.Points.OrderBy(x => x.Y).ToList().Count - 1].Y;

            // Keeps each spline's points that lie strictly inside a's x span and above ymin, and
            // returns true at the first one that exactly equals a point of a. When b is empty or
            // nothing matches, the result is false.
            foreach (CSpline z in b)
            {
                List<PointF> points = z.Points.Where(x => x.X > xmin && x.X < xmax
                    && x.Y > ymin).OrderBy(x => x.X).ToList();

                foreach (PointF x in points)
                {
                    bool y = Exist(a.Points.ToArray(), x);

                    if (y)
                        return true;
                }
            }

            return rez;
        }

        /// <summary>
        /// Returns the first piece index holding b, in list order, whether one piece or several
        /// hold it. With none it returns a.Count + 1, which is past the last valid index.
        /// </summary>
        public static int GetNextLine(List<LineZ> a, PointF b)
        {
            List<int> lr = getlinesinvertex(a, b);

            if (lr.Count == 0)
            {
                return (a.Count + 1);
            }
            else if (lr.Count == 1)
            {
                return lr[0];
            }
            else
            {
                return lr[0];
            }

        }

        /// <summary>
        /// Returns the index of the single remaining piece holding b's first point. If no piece
        /// holds that point, it returns the single piece holding b's last point. Every other case
        /// gives a.Count, which the chain loops treat as the end of the chain.
        /// </summary>
        public static int GetNextLine(List<LineZ> a, LineZ b)
        {
            List<int> lr = getlinesinvertex(a, b.Points[0]);

            if (lr.Count == 0)
            {
                lr = getlinesinvertex(a, b.Points[b.Points.Count - 1]);

                if (lr.Count == 0)
                {
                    return (a.Count);
                }
                else if (lr.Count == 1)
                {
                    return lr[0];
                }
                else
                {
                    return (a.Count);
                }
            }
            else if (lr.Count == 1)
            {
                return lr[0];
            }

            // Reached when two or more pieces hold b's first point, even when b's last point has
            // exactly one neighbour.
            return a.Count;
        }


        /// <summary>
        /// Only the index part of GetFirstVertex is used.
        /// </summary>
        public static int GetFirstLine(List<LineZ> a)
        {
            var fv = GetFirstVertex(a);

            int r = fv.Item2;

            return r;
        }

        /// <summary>
        /// Scans pieces in order for the first one with a point that at most one piece holds. It
        /// returns that piece's index paired with the first point of a[0], not the point it found.
        /// With no such point the index is 0. An empty list throws when a[0] is read.
        /// </summary>
        public static Tuple<PointF, int> GetFirstVertex(List<LineZ> a)
        {
            Tuple<PointF, int> ds;

            PointF p_ = a[0].Points[0];

            int c = 0;

            foreach (LineZ x in a)
            {
                foreach (PointF y in x.Points)
                {
                    // A point always lies in its own piece, so a count of at most one means no
                    // other piece shares it.
                    bool j = IsBorderVertex(a, y);

                    if (j)
                    {
                        ds = new Tuple<PointF, int>(p_, c);
                        return ds;

                    }
                }

                c++;
            }

            ds = new Tuple<PointF, int>(p_, 0);
            return ds;
        }

        /// <summary>
        /// True when every piece has IsUsed set. An empty list also gives true.
        /// </summary>
        public static bool IsFinish(List<LineZ> a)
        {
            bool rez = true;

            foreach (LineZ x in a)
            {
                if (!x.IsUsed)
                    rez = false;
            }

            return rez;
        }

        /// <summary>
        /// BuscaInicial returns a.Count as the piece index only when no point is a border vertex,
        /// that is, when every point is held by two or more pieces. That case counts as circular,
        /// and so does an empty list.
        /// </summary>
        public static bool IsCircular(List<LineZ> a)
        {
            Tuple<int, int> rr = BuscaInicial(a);

            int i = rr.Item1;

            if (i >= a.Count)
                return true;

            return false;
        }

        /// <summary>
        /// True when the first and last points are exactly equal, so a one-point list is circular.
        /// An empty list throws on a[0].
        /// </summary>
        public static bool IsCircular(List<PointF> a)
        {
            if (IsEqualPoint(a[0], a[a.Count - 1]))
                return true;

            return false;
        }

        /// <summary>
        /// Returns the piece index and point index of the first border vertex, scanning pieces and
        /// then points in order. With none, the loop has already run j up to a.Count, and that
        /// value is returned with point index 0.
        /// </summary>
        public static Tuple<int, int> BuscaInicial(List<LineZ> a)
        {
            int j = 0, g = 0; ;

            for (j = 0; j < a.Count; j++)
            {
                for (g = 0; g < a[j].Points.Count; g++)
                {
                    if (IsBorderVertex(a, a[j].Points[g]))
                    {

                        return new Tuple<int, int>(j, g);
                    }
                }

            }

            return new Tuple<int, int>(j, 0);
        }

        /// <summary>
        /// A point held by no piece or by one piece is a border vertex. A point shared by two or
        /// more pieces is not.
        /// </summary>
        public static bool IsBorderVertex(List<LineZ> a, PointF b)
        {
            List<int> ds = getlinesinvertex(a, b);

            if (ds.Count <= 1)
                return true;

            return false;
        }

        /// <summary>
        /// Uses exact PointF equality with no tolerance, so 1.0 and 1.0000001 count as different
        /// points.
        /// </summary>
        public static bool Exist(PointF[] a, PointF b)
        {
            foreach (PointF x in a)
            {
                if (b == x)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the triangles of a that InsidePolygon reports as containing b, in a's order. The
        /// list is empty when no triangle does.
        /// </summary>
        public static List<Triangulacion> GetTriangule(List<Triangulacion> a, PointF b)
        {
            List<Triangulacion> tris = new List<Triangulacion>();

            foreach (Triangulacion x in a)
            {
                if (InsidePolygon(b, (x.ToPointsF().ToArray())))
                    tris.Add(x);
            }

            return tris;
        }

        /// <summary>
        /// Returns the plan point on the edge from a to b where the height reaches nivel. dx is the
        /// horizontal edge length, and dx_ is the horizontal distance from a to that point.
        /// Example: a.z = 10, b.z = 20, dx = 100, nivel = 15 gives slope -0.1 and dx_ = 5 / 0.1 = 50.
        /// Callers only reach here when a.z != b.z.
        /// </summary>
        public static PointF GetInterpolPoint(Punto3D a, Punto3D b, double nivel)
        {
            double dz = a.z - b.z;

            // dx_ equals dx * |a.z - nivel| / |dz|, the share of the horizontal edge length
            // covered while the height goes from a.z to nivel.
            double dx = Math.Pow(Math.Pow(a.x - b.x, 2) + Math.Pow(a.y - b.y, 2), 0.5),
                dx_ = Math.Abs(((a.z - nivel)) / (dz / dx));

            PointF p = new PointF();

            // An exact hit on an end returns that end, rounded to 2 decimals like every other
            // result.
            if (nivel == a.z)
            {
                p = new PointF((float)Math.Round(a.x, 2), (float)Math.Round(a.y, 2));

                return p;

            }

            if (nivel == b.z)
            {
                p = new PointF((float)Math.Round(b.x, 2), (float)Math.Round(b.y, 2));

                return p;
            }

            // A vertical edge has no fitted line y = f(x): the point is taken along y.
            if (a.x == b.x)
                return new PointF((float)Math.Round(a.x, 2), (float)Math.Round(a.y + (b.y - a.y) * dx_ / dx, 2));

            List<PointF> pfs = new List<PointF>();

            pfs.Add(new PointF(a.x, a.y));
            pfs.Add(new PointF(b.x, b.y));

            // The line fitted through the two plan points is where the result is placed.
            MathLib.AjusteCurvas.AjusteLineal al = new MathLib.AjusteCurvas.AjusteLineal(pfs.ToArray());

            double
                xa = 0,
                ya = 0;

            // xa moves from a toward b: down when b lies to the left, up otherwise. Example: a =
            // (0, 0), b = (100, 0), dx_ = 50 and al.beta = 0 give cos(atan 0) = 1, so xa = 0 + 50
            // = 50.
            if (a.x > b.x)
                xa = Math.Round((a.x - dx_ * Math.Cos(Math.Atan(al.beta))), 2);
            else
                xa = Math.Round((a.x + dx_ * Math.Cos(Math.Atan(al.beta))), 2);

            // ya is read from the fitted line at the already rounded xa, and then rounded itself.
            ya = Math.Round(al.GetValue(xa), 2);

            p = new PointF((float)xa, (float)ya);

            return p;
        }


        /// <summary>
        /// Lists, in ascending order, the index of every piece that holds b at any position, not
        /// only at its ends. Matching is exact, through Exist.
        /// </summary>
        public static List<int> getlinesinvertex(List<LineZ> a, PointF b)
        {
            List<int> glv = new List<int>();

            int a1 = 0;

            foreach (LineZ j in a)
            {
                if (Exist(j.Points.ToArray(), b))
                {
                    glv.Add(a1);
                }
                a1++;
            }

            return glv;
        }


        /// <summary>
        /// Compares both coordinates exactly. No tolerance is applied.
        /// </summary>
        public static bool IsEqualPoint(PointF a, PointF b)
        {
            if (a.X == b.X)
            {
                if (a.Y == b.Y)
                    return true;
            }

            return false;
        }

        public static bool InsidePolygon(PointF a, PointF[] b)
        {
            double xmin = b[0].X, xmax = b[0].X, ymin = b[0].Y, ymax = b[0].Y;

            foreach (PointF j in b)
            {
                if (xmin < j.X)
                    xmin = j.X;

                if (xmax > j.X)
                    xmax = j.X;

                if (ymin < j.Y)
                    ymin = j.Y;

                if (ymax > j.Y)
                    ymax = j.Y;
            }

            int crossNumber = 0;

            int i = 0;

            var pr = new List<PointF>();

            pr.Add(new PointF(a.X, a.Y));
            pr.Add(new PointF(a.X, a.Y));

            MathLib.AjusteCurvas.AjusteLineal al = new MathLib.AjusteCurvas.AjusteLineal(pr.ToArray());

            // The ray runs from a to the right along its horizontal line. Each edge, the closing one
            // included, counts when the ray crosses it: to the right of a and within the edge's y
            // span, taken open below and closed above so a vertex on the ray counts once.
            while (i < b.Count())
            {
                List<PointF> pr1 = new List<PointF>();
                pr1.Add(b[i]);
                pr1.Add(b[(i + 1) % b.Count()]);

                MathLib.AjusteCurvas.AjusteLineal al1 = new MathLib.AjusteCurvas.AjusteLineal(pr1.ToArray());

                // A vertical edge has no fitted line y = f(x): the ray meets it at its own x.
                double xCruce = pr1[0].X == pr1[1].X ? pr1[0].X : al.GetIntersec(al1).X;

                // Only crossings strictly to the right of a count, so an edge whose crossing x
                // equals a.X is left out.
                if (xCruce > a.X)
                {
                    // A horizontal edge has equal end heights, so this test can never hold and
                    // such an edge is never counted.
                    if (a.Y > Math.Min(pr1[0].Y, pr1[1].Y) && a.Y <= Math.Max(pr1[0].Y, pr1[1].Y))
                    {
                        crossNumber++;
                    }
                }

                i++;
            }

            bool fdr = false;

            // Zero crossings always give false. Any other count is decided by IsImpar.
            if (crossNumber == 0)
                fdr = false;
            else if (MathLib.Basicas.Fun.IsImpar(crossNumber))
                fdr = true;
            else
                fdr = false;

            return fdr;
        }

        /// <summary>
        /// Returns the signed angle from the direction (x1, y1) to the direction (x2, y2), wrapped into
        /// (-pi, pi]. pi2 is 2 * pi, since atan(1) = pi/4. Example: going from 170 degrees to -170
        /// degrees gives -340 degrees, which is wrapped to +20 degrees.
        /// </summary>
        static double DiferenciaAngulo(double x1, double y1, double x2, double y2)
        {
            var pi2 = 8 * Math.Atan(1d);

            double th1, th2, dth;

            th1 = Math.Atan2(y1, x1);

            th2 = Math.Atan2(y2, x2);

            dth = th2 - th1;

            // Each Atan2 result lies in [-pi, pi], so dth lies in [-2pi, 2pi] and each loop runs
            // at most once.
            while (dth > Math.PI)
                dth -= pi2;

            while (dth < -Math.PI)
                dth += pi2;

            return dth;
        }

        /// <summary>
        /// Returns a + b with no rounding and no alignment to a multiple, unlike GetNextZ.
        /// </summary>
        public static double NextValue(double a, double b)
        {
            var c = a + b;

            return c;
        }
    }
}
