/*
 * Draws the selected map into an off-screen buffer, copies it to the control, and moves the view
 * in response to the mouse wheel, zoom calls and recentring. Screen positions come from world
 * positions as (world - Center) * viewScale plus half the control size. Center, viewScale and
 * zoomFactor are shared by every method here, and the zoom methods keep viewScale and zoomFactor
 * changing together. LoadMap needs SelectedMap and BoudingBox to be set, because it rebuilds
 * viewScale from the extent times zoomFactor before it draws. The buffer is then painted layer by
 * layer, shapes first and their labels after, and copied to the screen once for each drawn
 * shapefile layer.
 */
using System;
using System.Linq;
using System.Drawing;
using MathLib;
using System.Windows.Forms;

namespace selroria
{
    public partial class MapaF:Control
    {
        /// <summary>
        /// Tells whether a shape touches the rectangle whose opposite corners are en.Item1 and
        /// en.Item2, given in either order. A point is first placed on one side of Item1 and then
        /// checked against Item2 on the far side. With corners (0,0) and (10,10), the point (5,5)
        /// has X &gt;= 0 and Y &gt; 0, so it needs 5 &lt;= 10 and 5 &lt;= 10, which is true. The
        /// point (5,-1) needs -1 &gt;= 10 and fails. Any shape type without a case here, PoligonoZ
        /// and LineaZ included, gives false.
        /// </summary>
        bool EstaEnRectangulo(Tuple<PointF, PointF> en,ShapeRW.Layer Ln){
            switch (Ln.tipo)
            {
                case ShapeRW.Shape_Tipo.Punto:
                    if (Ln.punto.X >= en.Item1.X)
                    {
                        if (Ln.punto.Y <= en.Item1.Y)
                            return Ln.punto.X <= en.Item2.X && Ln.punto.Y >= en.Item2.Y;
                        return Ln.punto.X <= en.Item2.X && Ln.punto.Y <= en.Item2.Y;
                    }
                    if (Ln.punto.Y >= en.Item1.Y)
                        return Ln.punto.X >= en.Item2.X && Ln.punto.Y <= en.Item2.Y;
                    return Ln.punto.X >= en.Item2.X && Ln.punto.Y >= en.Item2.Y;
                    
                case ShapeRW.Shape_Tipo.Poligono:
                    // A polygon counts when it contains either corner or when
                    // IsPartialIntoRectangle reports overlap, so the corner tests still catch a
                    // rectangle that lies wholly inside the polygon.
                    return Ln.poligono.IsInside(en.Item1) || Ln.poligono.IsInside(en.Item2) || Ln.poligono.IsPartialIntoRectangle(en.Item1, en.Item2);
                case ShapeRW.Shape_Tipo.Linea:
                    // A line counts when IsPartialIntoRectangle or IsCorsing reports a hit for the
                    // two corners.
                    return Ln.plinea.IsPartialIntoRectangle(en.Item1, en.Item2) || Ln.plinea.IsCorsing(en.Item1, en.Item2);
            }
            return false;
        }
        protected override void OnClick(EventArgs a)
        {
            base.OnClick(a);
            // Taking focus on click lets later wheel messages, which WinForms sends to the focused
            // control, reach OnMouseWheel.
            Focus();

        }
       
        protected override void OnMouseWheel(MouseEventArgs a)
        {
            base.OnMouseWheel(a);
            // A positive Delta zooms in. Any other Delta, zero included, zooms out.
            if (a.Delta > 0)
            {
                // Both branches first move Center to the values GetX and GetY return for the
                // cursor, so the zoom happens around the spot under the mouse.
                Center.X = (float)GetX(a.X);
                Center.Y = (float)GetY(a.Y);
                zoommas();
            }

            else
            {
                Center.X = (float)GetX(a.X);
                Center.Y = (float)GetY(a.Y);
                zoomenos();
            }

        }
         
        
        public void zoommas()
        {
            // zoomFactor and viewScale grow by 1.11 each step. From zoomFactor = 1 and viewScale = 2:
            // zoomFactor = 1.11, viewScale = 2.22. On the next step: zoomFactor = 1.2321, viewScale = 2.4642.
            zoomFactor *= 1.11;
            viewScale *= 1.11;
            Reload();
        }
       
        public void zoomenos()
        {
            // zoomFactor and viewScale shrink by 1.11 each step, so viewScale is scaled by 0.9009.
            zoomFactor /= 1.11;
            viewScale /= 1.11;
            Reload();

        }
        public void FullScrean()
        {
            // The bounding box becomes the extent of every layer, centred, and resetting zoomFactor
            // to 1 lets LoadMap recompute viewScale from it, which shows the full extent.
            zoomFactor = 1;
            // Min and Max over SelectedMap.Layers need at least one layer. The arguments go to
            // bounding in the order Xmin, Xmax, Ymin, Ymax.
            BoudingBox = new ShapeRW.bounding(SelectedMap.Layers.Min(l => l.BoudingBox.Xmin), SelectedMap.Layers.Max(l => l.BoudingBox.Xmax), SelectedMap.Layers.Min(l => l.BoudingBox.Ymin), SelectedMap.Layers.Max(l => l.BoudingBox.Ymax));
            Center = new PointF((float)((BoudingBox.Xmin + BoudingBox.Xmax) / 2), (float)((BoudingBox.Ymin + BoudingBox.Ymax) / 2));
            LoadMap();

        }
       
        void ocultatexto(object sender, EventArgs e)
        {

            // Has the EventHandler signature so it can be attached to an event. It only clears
            // muestretex.
            muestretex = false;
        }
        /// <summary>
        /// Makes the world point under screen position (x, y) the new Center by inverting the
        /// drawing transform, world = (screen - half size) / scale + Center. With viewWidth = 500,
        /// x = 300 and viewScale = -2, Center.X grows by (300 - 250) / 2 = 25, because X uses the
        /// magnitude. With viewHeight = 400 and y = 100, Center.Y grows by (100 - 200) / -2 = 50.
        /// </summary>
        public void cambiacentroide(double x, double y)
        {
            Center.X = (float)(((x - (viewWidth / 2)) / Math.Abs(viewScale)) + Center.X);
            Center.Y = (float)(((y - (viewHeight / 2)) / viewScale) + Center.Y);
            // The current zoom factor is divided out of viewScale before the fixed factor of 7 is
            // applied. With viewScale = 2 and zoomFactor = 1.11, viewScale becomes 1.8018 and then 12.61.
            viewScale /= zoomFactor;
            zoomFactor = 7;
            viewScale *= zoomFactor;
            Reload();
        }
        
        public void OpenAtribTable()
        {
            // A new dialog replaces attributeForm on each call. ShowDialog blocks until the user
            // closes it.
            attributeForm = new atribform2();
            attributeForm.map = this;
            attributeForm.ShowDialog();
        }
       
        /// <summary>
        /// Seeds Random with the first seven decimal digits found in the text of a new GUID, so
        /// each call gets a different seed. Seven digits are at most 9,999,999, which fits in an
        /// int. If the GUID text holds fewer than seven digits, Substring throws. Next(0, 255)
        /// excludes its upper bound, so each channel falls in 0 to 254, and the colour is fully
        /// opaque.
        /// </summary>
        static SolidBrush RandColorBrush()
        {
            var eny = Guid.NewGuid();
            var myString = new string(eny.ToString().Where(char.IsDigit).ToArray());
            int number = int.Parse(myString.Substring(0, 7));
            var eno = new System.Random(number);
            return new SolidBrush(Color.FromArgb(eno.Next(0, 255), eno.Next(0, 255), eno.Next(0, 255)));
        }
        /// <summary>
        /// Uses the same GUID-digit seeding as RandColorBrush but returns the Color itself instead
        /// of a brush.
        /// </summary>
        Color RandColor()
        {
            var eny = Guid.NewGuid();
            var myString = new string(eny.ToString().Where(char.IsDigit).ToArray());
            int number = int.Parse(myString.Substring(0, 7));
            var eno = new System.Random(number);
            return Color.FromArgb(eno.Next(0, 255), eno.Next(0, 255), eno.Next(0, 255));
        }
        /// <summary>
        /// Fits BoudingBox into the control and then redraws every visible layer. SelectedMap and
        /// BoudingBox must be set first. Any viewScale already set is discarded, and only
        /// zoomFactor carries the zoom into the new scale.
        /// </summary>
        private void LoadMap()
        {
            // The scale is 90% of the control width over the extent width, which leaves a margin.
            // Xmin - Xmax is negative, so offsetX is negative: with viewWidth = 500 and an extent of 1000
            // units, offsetX = 450 / -1000 * 1 = -0.45. zoomFactor is the zoom factor and is 1 after
            // FullScrean.
            offsetX = (viewWidth * 0.9) / (BoudingBox.Xmin - BoudingBox.Xmax) * zoomFactor * 1;
            offsetY = (viewHeight * 0.9) / (BoudingBox.Ymin - BoudingBox.Ymax) * zoomFactor * 1;
            viewScale = 0;


            // viewScale takes whichever axis scale has the smaller magnitude, so the whole extent fits on
            // both axes.
            if (Math.Abs(offsetX) < Math.Abs(offsetY))
                viewScale = offsetX;
            // The two tests are complementary, so exactly one of them assigns viewScale. When the
            // magnitudes are equal, the Y scale wins.
            if (Math.Abs(offsetX) >= Math.Abs(offsetY))
                viewScale = offsetY;

            ///////normal draw
            doubleBuffer = new DoubleBufferedGraphics(Width, Height); doubleBuffer.Initialize(Width, Height);
            // A buffer sized to the control is built on every call and cleared to BackColor, so
            // nothing from an earlier draw survives.
            g = doubleBuffer.Graphics;
            g.Clear(BackColor);
            int layerCount = SelectedMap.Layers.Count;
            int layerIndex = 0;
            float puntozise = 0;
            // Order positions are visited from layerCount - 1 down to 0. Whatever layer
            // GetLayer_byOrder returns for position 0 is therefore painted last and ends up on
            // top.
            for (int i = layerCount; i > 0; i--)
            {
                layerIndex = GetLayer_byOrder(i - 1);
                var Ln = SelectedMap.Layers[layerIndex];
                // Taken from each layer's shapefile before the visibility test. It sets the point
                // diameter and is also used in the label offsets below.
                puntozise = Ln.ShapeFile.puntozise;
                // Hidden layers are skipped entirely. Visible layers of any type other than
                // Shapefile draw nothing in this method.
                if (SelectedMap.Layers[layerIndex].Visible)
                {
                    //// Shape Layer
                    if (SelectedMap.Layers[layerIndex].Type == MapLayerType.Shapefile)
                    {
                        var shapeIndex = 0;
                        Graphics buffer = doubleBuffer.Graphics;
                        // SourceCopy makes each fill replace the pixels beneath it instead of
                        // blending with them. The low interpolation and high-speed smoothing
                        // settings favour speed over antialiasing.
                        buffer.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceCopy;
                        buffer.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.Low;
                        buffer.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
                        bool muestrepola = false;
                        var selectedParts = SelectedMap.Layers[layerIndex].SelectedParts.ToArray();
                        for (shapeIndex = 0; shapeIndex < SelectedMap.Layers[layerIndex].ShapeFile.Layers.Length; shapeIndex++)
                        {
                            // When Estadistica.Exist reports this shape index among the layer's
                            // selected parts, the shape is painted with SelectedColor instead of
                            // the layer colour.
                            muestrepola = Estadistica.Exist(selectedParts, shapeIndex);
                            var py = SelectedMap.Layers[layerIndex].ShapeFile.Layers[shapeIndex];
                            PointF[] ponrra = new PointF[0];
                            PointF[] ponrra2 = new PointF[0];
                            if (py.tipo == ShapeRW.Shape_Tipo.Poligono)
                            {
                                // limites holds the index in puntos where each part starts, and
                                // the last part runs to the end of puntos. With 10 points, partes
                                // = 2 and limites = [0, 6], part 0 covers points 0 to 5 and part 1
                                // covers points 6 to 9. ponrra2 is sized aw - fff to hold exactly
                                // one part.
                                ponrra = new PointF[py.poligono.puntos.Count()];
                                int pyry = ponrra.Count();
                                int psq = py.poligono.partes;
                                int ppp = 0;
                                int aw = pyry;
                                int fff = py.poligono.limites[ppp];
                                while (ppp < psq)
                                {
                                    if (ppp < psq - 1)
                                    {
                                        aw = py.poligono.limites[ppp + 1];
                                    }
                                    else
                                    {
                                        aw = pyry;
                                    }
                                    fff = py.poligono.limites[ppp];
                                    ponrra2 = new PointF[aw - fff];
                                    int dd;
                                    // Both loops stop at the end of the current part and at the
                                    // end of the point array, so a limit past the array cannot
                                    // carry the index beyond the points.
                                    while (fff < pyry && fff < aw)
                                    {
                                        ponrra[fff].X = (float)py.poligono.puntos[fff].X;
                                        ponrra[fff].Y = (float)py.poligono.puntos[fff].Y;
                                        fff++;
                                    }
                                    fff = py.poligono.limites[ppp];
                                    dd = 0;
                                    while (fff < pyry && fff < aw)
                                    {
                                        // This maps world to screen as (world - Center) * scale +
                                        // half the control size. X uses Math.Abs(viewScale) so it keeps
                                        // its direction. Y uses the signed viewScale, which is normally
                                        // negative, so north ends up upward on screen where y
                                        // grows downward.
                                        ponrra2[dd].X = (float)(((double)ponrra[fff].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                        ponrra2[dd].Y = (float)(((double)ponrra[fff].Y - Center.Y) * viewScale + (viewHeight / 2));
                                        dd++;
                                        fff++;
                                    }

                                    // Each part is filled on its own and then outlined in black.
                                    // The outline comes after the fill so the fill does not cover
                                    // it.
                                    if (muestrepola == true)
                                    {
                                        buffer.FillPolygon(SelectedColor, ponrra2);
                                    }
                                    else
                                    {
                                        buffer.FillPolygon(Ln.ColorLayer, ponrra2);
                                    }

                                    buffer.DrawPolygon(Pens.Black, ponrra2);
                                    ppp++;
                                }
                            }
                            //poligono Z
                            if (py.tipo == ShapeRW.Shape_Tipo.PoligonoZ)
                            {
                                // Same part splitting and transform as the plain polygon case.
                                // Only X and Y are read, so the third coordinate has no effect on
                                // the drawing.
                                ponrra = new PointF[py.poligonoZ.puntos.Count()];
                                int pyry = ponrra.Count();
                                int psq = py.poligonoZ.partes;
                                int ppp = 0;
                                int aw = pyry;
                                int fff = py.poligonoZ.limites[ppp];
                                while (ppp < psq)
                                {
                                    if (ppp < psq - 1)
                                    {
                                        aw = py.poligonoZ.limites[ppp + 1];
                                    }
                                    else
                                    {
                                        aw = pyry;
                                    }
                                    fff = py.poligonoZ.limites[ppp];
                                    ponrra2 = new PointF[aw - fff];
                                    int dd;
                                    while (fff < pyry && fff < aw)
                                    {
                                        ponrra[fff].X = (float)py.poligonoZ.puntos[fff].X;
                                        ponrra[fff].Y = (float)py.poligonoZ.puntos[fff].Y;
                                        fff++;
                                    }
                                    fff = py.poligonoZ.limites[ppp];
                                    dd = 0;
                                    while (fff < pyry && fff < aw)
                                    {
                                        ponrra2[dd].X = (float)(((double)ponrra[fff].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                        ponrra2[dd].Y = (float)(((double)ponrra[fff].Y - Center.Y) * viewScale + (viewHeight / 2));
                                        dd++;
                                        fff++;
                                    }

                                    if (muestrepola == true)
                                    {
                                        buffer.FillPolygon(SelectedColor, ponrra2);
                                    }
                                    else
                                    {
                                        buffer.FillPolygon(Ln.ColorLayer, ponrra2);
                                    }

                                    buffer.DrawPolygon(Pens.Black, ponrra2);
                                    ppp++;
                                }
                            }
                            //linea
                            if (py.tipo == ShapeRW.Shape_Tipo.Linea)
                            {
                                ponrra = new PointF[py.plinea.puntos.Count()];
                                int pyry = ponrra.Count();
                                int psq = py.plinea.partes;
                                int ppp = 0;
                                int aw = pyry;
                                System.Drawing.Point[] df = new System.Drawing.Point[0];
                                int fff = py.plinea.limites[ppp];
                                while (ppp < psq)
                                {
                                    if (ppp < psq - 1)
                                    {
                                        aw = py.plinea.limites[ppp + 1];
                                    }
                                    else
                                    {
                                        aw = pyry;
                                    }
                                    fff = py.plinea.limites[ppp];
                                    ponrra2 = new PointF[aw - fff];
                                    // df holds the same screen points rounded to integers, and
                                    // DrawLines is given those instead of the float points.
                                    df = new System.Drawing.Point[aw - fff];
                                    while (fff < pyry && fff < aw)
                                    {
                                        ponrra[fff].X = (float)py.plinea.puntos[fff].X;
                                        ponrra[fff].Y = (float)py.plinea.puntos[fff].Y;
                                        fff++;
                                    }
                                    fff = py.plinea.limites[ppp];
                                    int cf;
                                    for (cf = 0; fff < pyry && fff < aw; cf++)
                                    {
                                        ponrra2[cf].X = (float)(((double)ponrra[fff].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                        ponrra2[cf].Y = (float)(((double)ponrra[fff].Y - Center.Y) * viewScale + (viewHeight / 2));
                                        // Convert.ToInt32 rounds to the nearest integer and sends
                                        // halves to the even neighbour, so 12.5 becomes 12 and
                                        // 13.5 becomes 14.
                                        df[cf].X = Convert.ToInt32(ponrra2[cf].X);
                                        df[cf].Y = Convert.ToInt32(ponrra2[cf].Y);
                                        fff++;
                                    }
                                    // The line width is the shapefile's plinezise. A selected
                                    // shape gets a second pen with the same width in
                                    // SelectedColor.
                                    Pen pen = new Pen(Ln.ColorLayer, Ln.ShapeFile.plinezise);
                                    if (muestrepola == true)
                                        pen = new Pen(SelectedColor, Ln.ShapeFile.plinezise);
                                    buffer.DrawLines(pen, df);
                                    ppp++;
                                }
                            }
                            //linea Z
                            if (py.tipo == ShapeRW.Shape_Tipo.LineaZ)
                            {
                                // Same as the line case, for plineaZ. Only X and Y are read, so
                                // the third coordinate is not drawn.
                                ponrra = new PointF[py.plineaZ.puntos.Count()];
                                int pyry = ponrra.Count();
                                int psq = py.plineaZ.partes;
                                int ppp = 0;
                                int aw = pyry;
                                System.Drawing.Point[] df = new System.Drawing.Point[0];
                                int fff = py.plineaZ.limites[ppp];
                                while (ppp < psq)
                                {
                                    if (ppp < psq - 1)
                                    {
                                        aw = py.plineaZ.limites[ppp + 1];
                                    }
                                    else
                                    {
                                        aw = pyry;
                                    }
                                    fff = py.plineaZ.limites[ppp];
                                    ponrra2 = new PointF[aw - fff];
                                    df = new System.Drawing.Point[aw - fff];
                                    while (fff < pyry && fff < aw)
                                    {
                                        ponrra[fff].X = (float)py.plineaZ.puntos[fff].X;
                                        ponrra[fff].Y = (float)py.plineaZ.puntos[fff].Y;
                                        fff++;
                                    }
                                    fff = py.plineaZ.limites[ppp];
                                    int cf;
                                    for (cf = 0; fff < pyry && fff < aw; cf++)
                                    {
                                        ponrra2[cf].X = (float)(((double)ponrra[fff].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                        ponrra2[cf].Y = (float)(((double)ponrra[fff].Y - Center.Y) * viewScale + (viewHeight / 2));
                                        df[cf].X = Convert.ToInt32(ponrra2[cf].X);
                                        df[cf].Y = Convert.ToInt32(ponrra2[cf].Y);
                                        fff++;
                                    }
                                    Pen pen = new Pen(Ln.ColorLayer, Ln.ShapeFile.plinezise);
                                    if (muestrepola == true)
                                        pen = new Pen(SelectedColor, Ln.ShapeFile.plinezise);
                                    buffer.DrawLines(pen, df);
                                    ppp++;
                                }
                            }
                            if (py.tipo == ShapeRW.Shape_Tipo.Punto)
                            {
                                PointF ponpunto = new PointF();
                                // Points go through GetCX/GetCY and are drawn as a circle of
                                // diameter puntozise, centred on the point.
                                ponpunto.X = (float)GetCX(py.punto.X);
                                ponpunto.Y = (float)GetCY(py.punto.Y);
                                if (muestrepola == true)
                                {
                                    g.FillEllipse(SelectedColor, ponpunto.X - puntozise / 2, ponpunto.Y - puntozise / 2, puntozise, puntozise);
                                }
                                else
                                {
                                    g.FillEllipse(Ln.ColorLayer, ponpunto.X - puntozise / 2, ponpunto.Y - puntozise / 2, puntozise, puntozise);
                                }
                            }
                        }

                        // Labels are drawn only for layers that have tags, and only after all of
                        // that layer's shapes, so they sit above the layer's shapes.
                        if (Ln.tags.Count > 0)
                        {
                            // The labels are drawn into the buffer too, blended over the shapes, so
                            // the copy of a later layer to the screen keeps them.
                            g = doubleBuffer.Graphics;
                            g.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
                            int j = 0;
                            // j advances in step with the tags, pairing the tag at position j with
                            // shape j of the same shapefile.
                            foreach (TagLayer t in Ln.tags)
                            {
                                var LnS = SelectedMap.Layers[layerIndex].ShapeFile.Layers[j];
                                // The measured width and height set the offsets that place each
                                // alignment around the anchor.
                                float SzStrw = g.MeasureString(t.Text, t.font).Width;
                                float SzStrH = g.MeasureString(t.Text, t.font).Height;

                                // A random alignment name is chosen and written back into the tag,
                                // so later redraws keep the same choice. If the pick is Aleatorio
                                // again, no branch below matches and ptt stays (0,0). The bounds
                                // check then skips the label, and the next redraw picks again.
                                if (t.Aling == TagAling.Aleatorio)
                                {
                                    string[] tags = Enum.GetNames(typeof(TagAling));
                                    string ctag = tags[RandomNumbers.RandomInt(0, tags.Length - 1)];
                                    t.Aling = (TagAling)Enum.Parse(typeof(TagAling), ctag, true);
                                }
                                PointF ptt = new PointF();
                                // Take an anchor at screen (100,100), text 40 by 10, puntozise 6
                                // and a "!" width of 4. Abajo gives (84, 102). Arriba gives (84,
                                // 100 - 8 - 3) = (84, 89). Izquierda gives (57, 95). Derecha gives
                                // (107, 95).
                                if (t.Aling == TagAling.Abajo)
                                {

                                    ptt = new PointF((float)(GetCX(t.Location.X) - (SzStrw / 2f) + g.MeasureString("!", t.font).Width), (float)(GetCY(t.Location.Y) + (0.2f * SzStrH)));
                                }
                                if (t.Aling == TagAling.Arriba)
                                {

                                    ptt = new PointF((float)(GetCX(t.Location.X) - (SzStrw / 2f) + g.MeasureString("!", t.font).Width), (float)(GetCY(t.Location.Y) - ((0.8f) * SzStrH) - puntozise / 2f));
                                }
                                if (t.Aling == TagAling.Izquierda)
                                {

                                    // For the left-side alignments the text ends half a point
                                    // diameter to the left of the anchor. Plain Izquierda centres
                                    // the text vertically on the anchor.
                                    ptt = new PointF((float)(GetCX(t.Location.X) - SzStrw - puntozise / 2f), (float)(GetCY(t.Location.Y) - (SzStrH / 2f)));
                                }
                                if (t.Aling == TagAling.Derecha)
                                {

                                    ptt = new PointF((float)(GetCX(t.Location.X) + g.MeasureString("!", t.font).Width + puntozise / 2f), (float)(GetCY(t.Location.Y) - (SzStrH / 2f)));
                                }
                                if (t.Aling == TagAling.Izquierda_Arriba)
                                {

                                    ptt = new PointF((float)(GetCX(t.Location.X) - SzStrw - puntozise / 2f), (float)(GetCY(t.Location.Y) - ((0.8f) * SzStrH) - puntozise / 2f));
                                }
                                if (t.Aling == TagAling.Derecha_Arriba)
                                {

                                    ptt = new PointF((float)(GetCX(t.Location.X) + g.MeasureString("!", t.font).Width + puntozise / 2f), (float)(GetCY(t.Location.Y) - ((0.8f) * SzStrH) - puntozise / 2f));
                                }
                                if (t.Aling == TagAling.Izquierda_Abajo)
                                {

                                    ptt = new PointF((float)(GetCX(t.Location.X) - SzStrw - puntozise / 2f), (float)(GetCY(t.Location.Y) + (0.1f * SzStrH)));
                                }
                                if (t.Aling == TagAling.Derecha_Abajo)
                                {

                                    ptt = new PointF((float)(GetCX(t.Location.X) + g.MeasureString("!", t.font).Width + puntozise / 2f), (float)(GetCY(t.Location.Y) + (0.1f * SzStrH)));
                                }
                                // Only the label's top-left corner is tested, and strictly. A
                                // label starting at x = 0 is skipped, while one that only runs
                                // past the right or bottom edge is still drawn.
                                if (ptt.X > 0 && ptt.Y > 0 && Width > ptt.X && Height > ptt.Y)
                                    g.DrawString(t.Text, t.font, t.brush, ptt.X, ptt.Y, StringFormat.GenericDefault);




                                j++;
                            }
                        }
                        // The buffered map, with this layer's labels, is copied to the screen.
                        using (Graphics screen = CreateGraphics())
                            doubleBuffer.Render(screen);
                    }

                }
            }
            // This disposes the buffer's Graphics, held in g.
            g.Dispose();
            // IsInUse is cleared only when the redraw reaches its end.
            IsInUse = false;

        }


    }
}
