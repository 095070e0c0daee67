/*
 * Builds shapefiles from point data and attaches text labels to map layers. CreateContourTheme
 * pairs each XY point with its z value by position and hands the 3D points to
 * InterpolCSpline.GetSplines with h, m and s. Each spline it returns is written as one polyline
 * record with a numbered attribute row holding the spline's z; the second overload can first
 * convert spline points with togeo. CreateEventThemPoint turns two columns of a DataTable into
 * point records with an overall bounding box. AppTagsForm and AppTagsFormII rebuild a layer's tag
 * list from one attribute field, relying on AtribTable rows lining up by index with Centroides and
 * ShapeFile.Layers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using rw = ShapeRW;
using System.Data;
using s1 = Surface;
using System.Threading;
using System.Drawing;
using Datos;




namespace selroria
{
    public partial class MapaF
    {
        /// <summary>
        /// Returns true only when GetSplines yields at least one spline and the shapefile is
        /// written; otherwise shapefile is not called and false comes back. zp needs at least as
        /// many entries as PointsXY, or zp[es] throws ArgumentOutOfRangeException; each z is
        /// narrowed to float.
        /// </summary>
        public bool CreateContourTheme(List<PointF> PointsXY, List<double> zp, double h, int m, double s, string out_path)
        {
            List<s1.Punto3D> ppp = new List<s1.Punto3D>();
            // es first indexes zp in the loop below, then is reset to 0 and reused as the 1-based
            // record number.
            int es = 0;

            DataTable tablecontour = new DataTable();
            // Two-column attribute schema: an Int32 record number and a Double holding each
            // spline's z; the column names come from ac.jd.
            tablecontour.Columns.Add(ac.jd("LŪɧͧѹ"), typeof(System.Int32));
            tablecontour.Columns.Add(ac.jd("GŬɶ͠"), typeof(Double));

            foreach (PointF myPoint in PointsXY)
            {
                // Pairing is by position, so PointsXY[i] takes zp[i]; any extra zp entries are
                // ignored.
                ppp.Add(new s1.Punto3D(myPoint.X, myPoint.Y, (float)zp[es]));
                es += 1;
            }
            es = 0;
            s1.TriangulacionDelaunay _TriangulacionDelaunay = new s1.TriangulacionDelaunay(ppp);
            List<s1.Triangulacion> trians = _TriangulacionDelaunay.Triangular();

            List<PointF> points = new List<PointF>();
            List<rw.Layer> layerstri = new List<rw.Layer>();
            DataTable dtr = new DataTable();
            dtr.Columns.Add(ac.jd("Lŕ"));
            int e = 0;
            foreach (s1.Triangulacion tri in trians)
            {
                dtr.Rows.Add(e);
                layerstri.Add(new rw.Layer(rw.Shape_Tipo.Poligono, tri.ToPointsF().ToArray()));
                points = points.Concat(tri.ToPointsF().ToArray()).ToList();
                e++;
            }

            List<double> lx = new List<double>();
            List<double> ly = new List<double>();

            foreach (PointF p in points)
            {
                lx.Add(p.X);
                ly.Add(p.Y);
            }


           
            // All 3D points go in with h, m and s passed through unchanged; each CSpline supplies
            // Points for the geometry and z for the attribute row.
            List<s1.CSpline> cx = s1.InterpolCSpline.GetSplines(ppp.ToArray(), h, m, s);
            List<rw.Layer> lr = new List<rw.Layer>();
            List<double> lxx = new List<double>();
            List<double> lyy = new List<double>();

            foreach (s1.CSpline c in cx)
            {
                List<double> lxc = new List<double>();
                List<double> lyc = new List<double>();

                foreach (PointF ps in c.Points)
                {
                    lxc.Add(ps.X);
                    lyc.Add(ps.Y);
                }
                // A single part starting at vertex 0, so each contour is written as a one-part
                // polyline.
                List<int> partsss = new List<int>(); partsss.Add(0);

                // The record's bounding box comes from this spline's own vertices; Min and Max
                // throw InvalidOperationException if a spline has no points.
                lr.Add(new rw.Layer(rw.Shape_Tipo.Linea, c.Points.ToArray(),
                                            new rw.bounding(lxc.Min(), lxc.Max(), lyc.Min(), lyc.Max()), partsss.ToArray()));//creating the shape

                // These running lists give the file-wide extent passed to shapefile below.
                lxx = lxx.Concat(lxc).ToList();//x collection
                lyy = lyy.Concat(lyc).ToList();//y collection
                // Incremented before the row is added, so numbers run 1, 2, 3: the third spline
                // gets 3 and matches the third Layer in lr.
                es += 1;

                tablecontour.Rows.Add(es, c.z);//filling the table
            }

            bool r = false;
            // With no splines lxx is empty and lxx.Min() would throw, so the write is skipped and
            // false returned.
            if (lr.Count() > 0)
            {
                rw.crear.shapefile(out_path, tablecontour,
                                                    rw.Shape_Tipo.Linea, 
                                                    new rw.bounding(lxx.Min(), lxx.Max(), lyy.Min(), lyy.Max()), lr.ToArray());
            
          r = true;
            }
            return r;





        }
        /// <summary>
        /// Same as the overload above. When grados is true, it also passes spline points through
        /// togeo using UTM zone zona.
        /// </summary>
        public bool CreateContourTheme(List<PointF> PointsXY, List<double> zp, double h, int m, double s, string out_path,
                                        bool grados, int zona)
        {
            // Same steps as the first overload up to GetSplines; only the grados block differs.
            List<s1.Punto3D> ppp = new List<s1.Punto3D>();
            int es = 0;

            DataTable tablecontour = new DataTable();
            tablecontour.Columns.Add(ac.jd("LŪɧͧѹ"), typeof(System.Int32));
            tablecontour.Columns.Add(ac.jd("GŬɶ͠"), typeof(Double));

            foreach (PointF myPoint in PointsXY)
            {
                ppp.Add(new s1.Punto3D(myPoint.X, myPoint.Y, (float)zp[es]));
                es += 1;
            }
            es = 0;
            s1.TriangulacionDelaunay _TriangulacionDelaunay = new s1.TriangulacionDelaunay(ppp);
            List<s1.Triangulacion> trians = _TriangulacionDelaunay.Triangular();

            List<PointF> points = new List<PointF>();
            List<rw.Layer> layerstri = new List<rw.Layer>();
            DataTable dtr = new DataTable();
            dtr.Columns.Add(ac.jd("Lŕ"));
            int e = 0;
            foreach (s1.Triangulacion tri in trians)
            {
                dtr.Rows.Add(e);
                layerstri.Add(new rw.Layer(rw.Shape_Tipo.Poligono, tri.ToPointsF().ToArray()));
                points = points.Concat(tri.ToPointsF().ToArray()).ToList();
                e++;
            }

            List<double> lx = new List<double>();
            List<double> ly = new List<double>();

            foreach (PointF p in points)
            {
                lx.Add(p.X);
                ly.Add(p.Y);
            }



            List<s1.CSpline> cx = s1.InterpolCSpline.GetSplines(ppp.ToArray(), h, m, s);
            List<rw.Layer> lr = new List<rw.Layer>();
            List<double> lxx = new List<double>();
            List<double> lyy = new List<double>();

            // Runs before any shape is built; with grados false the coordinates go through
            // unchanged.
            if (grados)
            {
                foreach (var u in cx)
                {
                    for (int i = 0; i < u.Interpoint.Count; i++)
                    {
                        PointF p0 = u.Interpoint[i];
                        // Each Interpoint element is replaced in place by the result of togeo with
                        // UTMWGS84 and the given zona.
                        u.Interpoint[i] = MathLib.proyeccion.togeo(MathLib.SistemaReferencia.UTMWGS84, new PointF(p0.X, p0.Y), zona);
                    }
                }
            }


            foreach (s1.CSpline c in cx)
            {
                List<double> lxc = new List<double>();
                List<double> lyc = new List<double>();

                foreach (PointF ps in c.Points)
                {
                    lxc.Add(ps.X);
                    lyc.Add(ps.Y);
                }
                List<int> partsss = new List<int>(); partsss.Add(0);

                lr.Add(new rw.Layer(rw.Shape_Tipo.Linea, c.Points.ToArray(),
                                            new rw.bounding(lxc.Min(), lxc.Max(), lyc.Min(), lyc.Max()), partsss.ToArray()));//creating the shape

                lxx = lxx.Concat(lxc).ToList();//x collection
                lyy = lyy.Concat(lyc).ToList();//y collection
                es += 1;

                // Same 1-based numbering as the first overload, so row n describes the nth Layer
                // in lr.
                tablecontour.Rows.Add(es, c.z);//filling the table
            }

            bool r = false;
            if (lr.Count() > 0)
            {
                rw.crear.shapefile(out_path, tablecontour,
                                                    rw.Shape_Tipo.Linea,
                                                    new rw.bounding(lxx.Min(), lxx.Max(), lyy.Min(), lyy.Max()), lr.ToArray());

                r = true;
            }
            return r;





        }
        public void CreateEventThemPoint(string outershp, System.Data.DataTable dtr, int xnum, int ynum)
        {
            rw.bounding bb = new rw.bounding();
            PointF[] p = new PointF[dtr.Rows.Count];
            rw.Layer[] l = new rw.Layer[dtr.Rows.Count];

            int c = dtr.Rows.Count;
            int i = 0;
            // The box is seeded from the first row so the comparisons below start from a real
            // coordinate, not the default zero.
            bb.Xmin = Convert.ToDouble(dtr.Rows[i][xnum].ToString());
            bb.Xmax = Convert.ToDouble(dtr.Rows[i][xnum].ToString());
            bb.Ymin = Convert.ToDouble(dtr.Rows[i][ynum].ToString());
            bb.Ymax = Convert.ToDouble(dtr.Rows[i][ynum].ToString());


            while (i < c)
            {
                // Coordinates are narrowed to float for PointF, while the bounding box keeps
                // double precision.
                p[i] = new PointF((float)Convert.ToDouble(dtr.Rows[i][xnum].ToString()), (float)Convert.ToDouble(dtr.Rows[i][ynum].ToString()));
                l[i] = new rw.Layer(rw.Shape_Tipo.Punto, p[i]);

                // Example: x values 5, 2, 9 take Xmin 5 to 2 and Xmax 5 to 9, giving a box from 2
                // to 9.
                if (bb.Xmin > Convert.ToDouble(dtr.Rows[i][xnum].ToString()))
                    bb.Xmin = Convert.ToDouble(dtr.Rows[i][xnum].ToString());


                if (bb.Xmax < Convert.ToDouble(dtr.Rows[i][xnum].ToString()))
                    bb.Xmax = Convert.ToDouble(dtr.Rows[i][xnum].ToString());

                if (bb.Ymin > Convert.ToDouble(dtr.Rows[i][ynum].ToString()))
                    bb.Ymin = Convert.ToDouble(dtr.Rows[i][ynum].ToString());

                if (bb.Ymax < Convert.ToDouble(dtr.Rows[i][ynum].ToString()))
                    bb.Ymax = Convert.ToDouble(dtr.Rows[i][ynum].ToString());



                i = i + 1;

            }

            // Record i in l matches row i in dtr.
            rw.crear.shapefile(outershp, dtr, rw.Shape_Tipo.Punto, bb, l);
        }
        /// <summary>
        /// Shows Ftag modally with this map attached; if the dialog does not end with OK nothing
        /// changes. Its resultado tuple supplies layer index, field index, typename, color, size
        /// and alignment in that order.
        /// </summary>
        public void AppTagsForm()
        {
            tagForm = new Ftag();
            tagForm.mapa = this;
            tagForm.ShowDialog();
            if (tagForm.DialogResult != DialogResult.OK)
                return;
            int MapIndex = tagForm.resultado.Item1;
            int FieldIndex = tagForm.resultado.Item2;
            string typename = tagForm.resultado.Item3;
            Color color = tagForm.resultado.Item4;
            int size = tagForm.resultado.Item5;
            TagAling TagalingL = tagForm.resultado.Item6;

            MapLayer cl = SelectedMap.Layers[MapIndex];
            // Clearing first means a new labelling replaces the layer's old tags instead of adding
            // to them.
            cl.tags.Clear();//we clear the first, thanks!
            int ie = 0;
            // ie advances once per row, so row i is labelled at Centroides[i] or from
            // ShapeFile.Layers[i]; fewer centroids or layers than rows throws.
            foreach (DataRow dr in cl.AtribTable.Rows)
            {
                // Points, polygons and multipoints are all placed at the feature's centroid.
                if (cl.ShapeFile.Tipo == rw.Shape_Tipo.Punto)
                    cl.tags.Add(new TagLayer(dr.ItemArray[FieldIndex].ToString(),
                                                new PointF(cl.Centroides[ie].X, cl.Centroides[ie].Y), typename, size, color, TagalingL));
                if (cl.ShapeFile.Tipo == rw.Shape_Tipo.Poligono)
                    cl.tags.Add(new TagLayer(dr.ItemArray[FieldIndex].ToString(),
                                             new PointF(cl.Centroides[ie].X, cl.Centroides[ie].Y), typename, size, color, TagalingL));
                if (cl.ShapeFile.Tipo == rw.Shape_Tipo.MultiPunto)
                    cl.tags.Add(new TagLayer(dr.ItemArray[FieldIndex].ToString(),
                                                new PointF(cl.Centroides[ie].X, cl.Centroides[ie].Y), typename, size, color, TagalingL));
                // A shape type outside these four gets no tag, yet ie still advances, so later
                // rows stay aligned.
                if (cl.ShapeFile.Tipo == rw.Shape_Tipo.Linea)
                {
                    // Integer division picks the middle vertex: 5 vertices give index 2, 4
                    // vertices give index 2 (the upper of the middle two), 1 vertex gives 0; a
                    // line with no vertices throws.
                    int c = cl.ShapeFile.Layers[ie].plinea.puntos.Count() / 2;
                    cl.tags.Add(new TagLayer(dr.ItemArray[FieldIndex].ToString(),
                                            new PointF((float)cl.ShapeFile.Layers[ie].plinea.puntos[c].X,
                                                            (float)cl.ShapeFile.Layers[ie].plinea.puntos[c].Y), typename, size, color, TagalingL));

                }
                ie += 1;
            }
            Thread.Sleep(50);
            Reload();
        }
        /// <summary>
        /// Labels a layer without the dialog, using the same rules as AppTagsForm. Existing tags of
        /// the layer are replaced.
        /// </summary>
        public void AppTagsFormII(int MapIndex, int FieldIndex, string typename, Color color, int size, TagAling TagalingL)
        {
            // MapIndex indexes SelectedMap.Layers directly and FieldIndex indexes each row's
            // ItemArray; out-of-range values throw.
            MapLayer cl = SelectedMap.Layers[MapIndex];
            cl.tags.Clear();

            int ie = 0;
            foreach (DataRow dr in cl.AtribTable.Rows)
            {
                if (cl.ShapeFile.Tipo == rw.Shape_Tipo.Punto)
                    cl.tags.Add(new TagLayer(dr.ItemArray[FieldIndex].ToString(),
                                                new PointF(cl.Centroides[ie].X, cl.Centroides[ie].Y), typename, size, color, TagalingL));
                if (cl.ShapeFile.Tipo == rw.Shape_Tipo.Poligono)
                    cl.tags.Add(new TagLayer(dr.ItemArray[FieldIndex].ToString(),
                                             new PointF(cl.Centroides[ie].X, cl.Centroides[ie].Y), typename, size, color, TagalingL));
                if (cl.ShapeFile.Tipo == rw.Shape_Tipo.MultiPunto)
                    cl.tags.Add(new TagLayer(dr.ItemArray[FieldIndex].ToString(),
                                                new PointF(cl.Centroides[ie].X, cl.Centroides[ie].Y), typename, size, color, TagalingL));
                if (cl.ShapeFile.Tipo == rw.Shape_Tipo.Linea)
                {
                    int c = cl.ShapeFile.Layers[ie].plinea.puntos.Count() / 2;
                    cl.tags.Add(new TagLayer(dr.ItemArray[FieldIndex].ToString(),
                                            new PointF((float)cl.ShapeFile.Layers[ie].plinea.puntos[c].X,
                                                            (float)cl.ShapeFile.Layers[ie].plinea.puntos[c].Y), typename, size, color, TagalingL));

                }
                ie += 1;
            }
            // Unlike AppTagsForm, Reload follows the loop at once with no pause.
            Reload();
        }


    }
}
