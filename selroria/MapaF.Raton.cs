/*
 * Handles the map control's redraws, the conversion between pixels and map units, and mouse input,
 * which turns clicks and drags into pans, zooms and selections. Pixels and map units are converted
 * through the shared Center, viewScale and zoomFactor. The zoom and pan handlers change these and
 * then call Reload to redraw. A drag runs from OnMouseDown through OnMouseMove to OnMouseUp in
 * dragStart and dragEnd, where dragEnd.X == -1 means no frame has been drawn yet, and DibujaMarco
 * draws the dashed frame in the meantime. Selections test the parts of the selected layer against
 * a rectangle in map units, store the indices of the hits, refresh the tables and redraw.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ShapeRW;
using exartimata;
using System.Data;
using System.Drawing.Drawing2D;
using System.Threading;

namespace selroria
{
    public partial class MapaF : Control
    {
        /// <summary>
        /// Draws into a new off-screen buffer. It clears the map, gives g the buffer's Graphics,
        /// clears that to BackColor and runs LoadMap on another thread. It then spins while that
        /// thread's state is Running, and then while it is Background. If look or IsInUse is set
        /// the call does nothing, and IsInUse is set before any work, so a call made during the
        /// load returns at once.
        /// </summary>
        public void Reload1()
        {
            if (look) return; if (IsInUse) return;
            IsInUse = true; ClearMap();
            doubleBuffer = new DoubleBufferedGraphics(Width, Height); doubleBuffer.Initialize(Width, Height);
            doubleBuffer.Reset();
            g = doubleBuffer.Graphics;
            g.Clear(BackColor);
            Thread thread = new Thread(LoadMap); thread.Start();
            while (thread.ThreadState == ThreadState.Running) ;
            while (thread.ThreadState == ThreadState.Background) ;
        }
        /// <summary>
        /// Uses the same guard and wait as Reload1, but draws straight onto the control through
        /// CreateGraphics and runs _Escale on the worker thread. It clears IsInUse after the wait,
        /// so later reloads are not blocked by this one.
        /// </summary>
        public void ReloadV0()
        {
            if (look) return; if (IsInUse) return;
            IsInUse = true;
            g = CreateGraphics();
            g.Clear(base.BackColor);
            Thread thread = new Thread(_Escale); thread.Start();
            while (thread.ThreadState == ThreadState.Running) ;
            while (thread.ThreadState == ThreadState.Background) ;
            IsInUse = false;
        }
        /// <summary>
        /// Example: viewWidth 400, viewScale 2, Center.X 10 and pixel 300 give (300 - 200) / 2 + 10
        /// = 60.
        /// </summary>
        public double GetX(double pixel)
        {
            // Converts a screen pixel X to a map X: offset from the control centre (viewWidth / 2),
            // divided by the scale, plus the map centre. x / x is not 1 for NaN, for infinity and
            // for exactly zero, so all three come back as 0. The result is rounded to 4 decimals.
            double x = ((pixel - viewWidth / 2) / Math.Abs(viewScale)) + Center.X;
            if (x / x != 1) { x = 0; }
            return Math.Round(x, 4);
        }
        /// <summary>
        /// Example: viewHeight 300, viewScale -2, Center.Y 5 and pixel 100 give (100 - 150) / -2 +
        /// 5 = 30, so with a negative scale, moving up the screen raises map Y.
        /// </summary>
        public double GetY(double pixel)
        {
            // Uses the signed viewScale, unlike GetX, so the sign of viewScale decides whether screen Y and map
            // Y run the same way or opposite ways.
            double y = ((pixel - viewHeight / 2) / viewScale) + Center.Y;
            if (y / y != 1) { y = 0; }
            return Math.Round(y, 4);
        }
        /// <summary>
        /// Inverse of GetX, turning a map X into a pixel, so GetCX(GetX(p)) gives p back apart from
        /// rounding. The value passes through float before the NaN check, so it keeps only float
        /// precision.
        /// </summary>
        private double GetCX(double x)
        {
            double pixel = (float)((x - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
            if (pixel / pixel != 1) { pixel = 0; }
            return Math.Round(pixel, 4);
        }
        private double GetCY(double y)
        {
            // Inverse of GetY, with the same signed viewScale, so a round trip through GetY and GetCY
            // returns the pixel.
            double pixel = (float)((y - Center.Y) * viewScale + (viewHeight / 2));
            if (pixel / pixel != 1) { pixel = 0; }
            return Math.Round(pixel, 4);
        }
        /// <summary>
        /// Sets muestretex before clearing and reloading, so the redraw that follows runs with it
        /// on.
        /// </summary>
        private void switchruser(object sender, System.EventArgs e)
        {
            muestretex = true;
            ClearMap();
            Reload();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
        }
        protected override void OnPaint(PaintEventArgs pe)
        {
            base.OnPaint(pe);
            // While a reload has IsInUse set, a paint does nothing, so painting cannot start a
            // second load on top of the running one.
            if (IsInUse) return;
            // A pending load is done by the next paint. Every other paint only redraws the map.
            if (loadPending)
            {
                LoadMap();
                loadPending = false;
            }
            else Reload();
        }
        public override void Refresh()
        {
            base.Refresh();
            // While a load is pending there is nothing to redraw, so only the base refresh runs.
            if (loadPending) return;
            // Tab is refreshed before the map is redrawn.
            if (Tab != null) Tab.Refresh();
            Reload();
        }

        /// <summary>
        /// While a drag is under way in SelectC, ZoomMas or ZoomMenos mode, each move redraws the
        /// dashed frame from dragStart to the pointer. DrawReversibleFrame inverts what it draws,
        /// so drawing the previous frame again erases it. When dragEnd.X is -1 nothing has been
        /// drawn yet and nothing is erased. The three branches do the same work.
        /// </summary>
        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point p = new Point(e.X, e.Y);
            if (_zoomTipo.SelectC == zoomtipo && isDrawing == true)
            {
                if (dragEnd.X != -1)
                {
                    DibujaMarco(dragStart, dragEnd);
                }
                dragEnd = p;
                DibujaMarco(dragStart, p);
            }
            if (_zoomTipo.ZoomMas == zoomtipo && isDrawing == true)
            {
                if (dragEnd.X != -1)
                {
                    DibujaMarco(dragStart, dragEnd);
                }
                dragEnd = p;
                DibujaMarco(dragStart, p);
            }
            if (_zoomTipo.ZoomMenos == zoomtipo && isDrawing == true)
            {
                if (dragEnd.X != -1)
                {
                    DibujaMarco(dragStart, dragEnd);
                }
                dragEnd = p;
                DibujaMarco(dragStart, p);
            }
        }
        public void ZoomToLayer(int capa)
        {
            // The view takes the layer's bounding box and centre, and zoomFactor returns to 1 so Reload fits the layer.
            zoomFactor = 1;
            // The box is copied into a new bounding, so later changes to BoudingBox, such as those
            // in ZoomInRec, go to the copy and not to the layer's own box.
            bounding caja = SelectedMap.Layers[capa].BoudingBox;
            BoudingBox = new bounding(caja.Xmin, caja.Xmax, caja.Ymin, caja.Ymax);
            Center.X = (float)SelectedMap.Layers[capa].Center.X;
            Center.Y = (float)SelectedMap.Layers[capa].Center.Y;
            Reload();


        }
        public void ZoomToLayer(int capa,int parte,double factor)
        {
            Center.X = (float)SelectedMap.Layers[capa].ShapeFile.Layers[parte].Centroide.X;
            Center.Y = (float)SelectedMap.Layers[capa].ShapeFile.Layers[parte].Centroide.Y;
            // Only zoomFactor is multiplied by factor here. viewScale is left as it is, and the map is recentred on
            // the part's centroid.
            zoomFactor *= factor;
            Reload();
        }
        /// <summary>
        /// Plain clicks zoom about the clicked point or select near it. In ZoomMas the left button
        /// zooms in by 1.6 and the right button zooms out by 0.8, and in ZoomMenos the two buttons
        /// swap. Pan mode does nothing here. Any exception is caught and shown in a message box, so
        /// a failure ends only this click.
        /// </summary>
        protected override void OnMouseClick(System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                base.OnMouseClick(e);
                base.OnClick(e);
                mouseX = e.X;
                mouseY = e.Y;
                if (e.Button == System.Windows.Forms.MouseButtons.Left && zoomMode == _zoomTipo.ZoomMas)
                {
                    // dragEnd.X stays -1 from OnMouseDown unless the mouse moved with the button held,
                    // so a plain click zooms here and a drag is left to OnMouseUp as a rectangle
                    // zoom.
                    if (dragEnd.X == -1)
                    {

                        // Recentre on the clicked point first, using the old scale, so the zoom is
                        // centred where the user clicked. Then dividing viewScale by the old zoomFactor and
                        // multiplying by the new one swaps the zoom factor in place. Example: viewScale =
                        // 2 and zoomFactor = 1 give zoomFactor = 1.6 and viewScale = 3.2.
                        Center.X = (float)(((e.X - viewWidth / 2) / Math.Abs(viewScale)) + Center.X);
                        Center.Y = (float)(((e.Y - viewHeight / 2) / (viewScale)) + Center.Y);
                        viewScale = viewScale / zoomFactor;
                        zoomFactor = zoomFactor * (1.6);
                        viewScale = viewScale * zoomFactor;
                        Reload();
                    }
                }
                if (e.Button == System.Windows.Forms.MouseButtons.Left && zoomMode == _zoomTipo.ZoomMenos)
                {
                    if (dragEnd.X == -1)
                    {
                        Center.X = (float)(((e.X - viewWidth / 2) / Math.Abs(viewScale)) + Center.X);
                        Center.Y = (float)(((e.Y - viewHeight / 2) / (viewScale)) + Center.Y);
                        viewScale = viewScale / zoomFactor;
                        zoomFactor = zoomFactor * (0.8);
                        viewScale = viewScale * zoomFactor;
                        Reload();
                    }
                }
                // Right-clicking in ZoomMenos mode zooms in by 1.6, the opposite of the left
                // button, with the same click-centred steps and no dragEnd check.
                if (e.Button == System.Windows.Forms.MouseButtons.Right && zoomMode == _zoomTipo.ZoomMenos)
                {
                    Center.X = (float)(((e.X - viewWidth / 2) / Math.Abs(viewScale)) + Center.X);
                    Center.Y = (float)(((e.Y - viewHeight / 2) / (viewScale)) + Center.Y);
                    viewScale = viewScale / zoomFactor;
                    zoomFactor = zoomFactor * (1.6);
                    viewScale = viewScale * zoomFactor;
                    Reload();
                }
                // Example of a zoom out: zoomFactor 1.6 and viewScale 3.2 give viewScale 2, then
                // zoomFactor 1.28 and viewScale 2.56.
                if (e.Button == System.Windows.Forms.MouseButtons.Right && zoomMode == _zoomTipo.ZoomMas)
                {
                    Center.X = (float)(((e.X - viewWidth / 2) / Math.Abs(viewScale)) + Center.X);
                    Center.Y = (float)(((e.Y - viewHeight / 2) / (viewScale)) + Center.Y);
                    viewScale = viewScale / zoomFactor;
                    zoomFactor = zoomFactor * (.8);
                    viewScale = viewScale * zoomFactor;
                    Reload();
                }
                if (e.Button == System.Windows.Forms.MouseButtons.Right && zoomtipo == _zoomTipo.None)
                {

                    System.Drawing.Point pr2 = PointToClient(Cursor.Position);
                }
                // Select mode picks the parts under a small square around the click;
                // seleccionaecerca builds that square.
                if (e.Button == System.Windows.Forms.MouseButtons.Left && zoomMode == _zoomTipo.Select)
                {
                    seleccionaecerca(e.Location);

                }
            }
            catch (Exception)
            {
                MessageBox.Show("error viewHeight selección");
            }
        }
        /// <summary>
        /// startPoint is kept in every mode because OnMouseUp measures the pan from it. In SelectC,
        /// ZoomMas and ZoomMenos modes a drag begins, and isDrawing lets OnMouseMove draw the
        /// frame.
        /// </summary>
        protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseDown(e);
            startPoint = e.Location;
            if (zoomtipo == _zoomTipo.SelectC)
            {
                isDrawing = true;
                // The anchor sits 5 px from the press point, and dragEnd = -1 marks that no frame has
                // been drawn yet.
                dragStart.X = e.X + 5;
                dragStart.Y = e.Y + 5;
                dragEnd.X = -1;
                dragEnd.Y = -1;
            }
            if (zoomtipo == _zoomTipo.ZoomMas)
            {
                isDrawing = true;
                dragStart.X = e.X + 5;
                dragStart.Y = e.Y + 5;
                dragEnd.X = -1;
                dragEnd.Y = -1;
            }
            if (zoomtipo == _zoomTipo.ZoomMenos)
            {
                isDrawing = true;
                dragStart.X = e.X + 5;
                dragStart.Y = e.Y + 5;
                dragEnd.X = -1;
                dragEnd.Y = -1;
            }
        }
        /// <summary>
        /// DrawReversibleFrame works in screen coordinates, so both client points are first
        /// converted with PointToScreen. The corners are then ordered so the width and height are
        /// never negative, whichever way the drag went. Example: inicio (50, 20) and fin (30, 60)
        /// on screen give X 30, Width 20, Y 20 and Height 40.
        /// </summary>
        private void DibujaMarco(Point inicio, Point fin)
        {
            selectionRect = new Rectangle();
            inicio = this.PointToScreen(inicio);

            fin = this.PointToScreen(fin);
            if (inicio.X < fin.X)
            {
                selectionRect.X = inicio.X;
                selectionRect.Width = fin.X - inicio.X;
            }
            else
            {
                selectionRect.X = fin.X;
                selectionRect.Width = inicio.X - fin.X;
            }
            if (inicio.Y < fin.Y)
            {
                selectionRect.Y = inicio.Y;
                selectionRect.Height = fin.Y - inicio.Y;
            }
            else
            {
                selectionRect.Y = fin.Y;
                selectionRect.Height = inicio.Y - fin.Y;
            }
            System.Windows.Forms.ControlPaint.DrawReversibleFrame(selectionRect, Color.Black, System.Windows.Forms.FrameStyle.Dashed);

        }

        /// <summary>
        /// lx and ly are the map distance from the release point back to the press point. In Pan
        /// mode, adding them to Center makes the map follow the pointer. Example: with viewScale 2,
        /// a drag 10 px to the right gives lx = -5, so Center.X drops by 5 and the map content
        /// moves right. The rest of the method ends the drag according to zoomtipo and resets
        /// dragStart and dragEnd to -1.
        /// </summary>
        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {

            base.OnMouseUp(e);
            endPoint = e.Location;
            double lx = ((startPoint.X - viewWidth / 2) / Math.Abs(viewScale)) + Center.X - (((endPoint.X - viewWidth / 2) / Math.Abs(viewScale)) + Center.X);
            float ly = (float)((startPoint.Y - viewHeight / 2) / viewScale + Center.Y) - (float)((endPoint.Y - viewHeight / 2) / viewScale + Center.Y);
            if (zoomMode == _zoomTipo.Pan)
            {
                Center.X = Center.X + (float)lx;
                Center.Y = Center.Y + (float)ly;

                Reload();

            }
            isDrawing = false;
            // Drawing the frame once more to the release point erases the last frame that
            // OnMouseMove drew there, and then the parts inside the rectangle are selected.
            if (zoomtipo == _zoomTipo.SelectC && dragEnd.X != -1)
            {
                System.Drawing.Point pp = new Point(e.X, e.Y);
                DibujaMarco(dragStart, pp);
                SeleccionaEnRectangulo(dragStart, pp);
                dragEnd.X = -1; dragEnd.Y = -1;
                dragStart.X = -1; dragStart.Y = -1;
            }
            else if (zoomtipo == _zoomTipo.SelectC)
            {
                // A press and release in SelectC with no movement selects near the point instead
                // of in a rectangle.
                Point pr = new Point(e.X, e.Y);
                seleccionaecerca(e.Location);


            }

            // Select mode treats a recorded drag as a selection near the release point, not as a
            // rectangle.
            if (zoomtipo == _zoomTipo.Select && dragEnd.X != -1)
            {
                Point pr = new Point(e.X, e.Y);
                seleccionaecerca(e.Location);
                dragEnd.X = -1; dragEnd.Y = -1;
                dragStart.X = -1; dragStart.Y = -1;

            }
            // The rectangle zooms take dragStart, which carries OnMouseDown's 5 px offset,
            // together with the release point.
            if (zoomtipo == _zoomTipo.ZoomMas && dragEnd.X != -1)
            {
                Point pr1 = new Point(e.X, e.Y);
                ZoomInRec(dragStart, pr1);
                dragEnd.X = -1; dragEnd.Y = -1;
                dragStart.X = -1; dragStart.Y = -1;

            }

            if (zoomtipo == _zoomTipo.ZoomMenos && dragEnd.X != -1)
            {
                Point pr2 = new Point(e.X, e.Y);
                ZoomOutRec(dragStart, pr2);
                dragEnd.X = -1; dragEnd.Y = -1;
                dragStart.X = -1; dragStart.Y = -1;

            }

        }
        /// <summary>
        /// Zooms out by the ratio between the view and the dragged rectangle. The centre moves
        /// first to the rectangle's midpoint in map units. The corners are then converted with the
        /// new centre, which shifts both by the same amount and leaves their spans unchanged.
        /// Example: a 400 px view at viewScale 2 covers 200 map units, and a 100 px wide rectangle
        /// covers 50, so pray1 is 4 and, if it is the larger ratio, viewScale becomes 0.5.
        /// </summary>
        public void ZoomOutRec(System.Drawing.Point s, System.Drawing.Point d)
        {
            double ayx = GetX(0.5 * (s.X + d.X)), ayy = GetY(0.5 * (s.Y + d.Y));
            Center.X = (float)ayx;
            Center.Y = (float)ayy;
            PointF inicio = new PointF((float)GetX(s.X), (float)GetY(s.Y)), fin = new PointF((float)GetX(d.X), (float)GetY(d.Y));
            double x, y, z, t; x = 0; y = 0; z = 0; t = 0;
            // x and y become the smaller and larger map X, and z and t the smaller and larger map
            // Y, whichever corner was pressed first.
            if (inicio.X > fin.X)
            {
                x = fin.X;
                y = inicio.X;
            }
            else
            {
                x = inicio.X;
                y = fin.X;
            }
            if (inicio.Y > fin.Y)
            {
                z = fin.Y;
                t = inicio.Y;
            }
            else
            {
                z = inicio.Y;
                t = fin.Y;
            }
            // Ratio of the current view size to the dragged rectangle size, in map units. The
            // larger ratio is chosen and zoomFactor and viewScale are divided by it, so a smaller
            // rectangle zooms out further.
            double pray1 = (GetX(Width) - GetX(0)) / (y - x);
            double pray2 = (GetY(0) - GetY(Height)) / (t - z);
            double pray3 = 0;

            if (pray1 > pray2)
                pray3 = pray1;
            else
                pray3 = pray2;


            zoomFactor /= pray3;
            viewScale = viewScale / pray3;
            Reload();
        }
        /// <summary>
        /// Fits the dragged rectangle to the view with a 10% margin. After centring on the midpoint
        /// as ZoomOutRec does, it resets zoomFactor to 1 and works out a scale for each axis. It
        /// keeps the one with the smaller magnitude, so the rectangle fits on both axes. x - y and
        /// z - t are minimum minus maximum, so with positive view sizes both candidates, and
        /// viewScale, come out negative. Example: viewWidth 500 over 100 map units gives -4.5 and
        /// viewHeight 300 over 50 gives -5.4, so viewScale is -4.5.
        /// </summary>
        public void ZoomInRec(System.Drawing.Point s, System.Drawing.Point d)
        {
            double ayx = GetX(0.5 * (s.X + d.X)), ayy = GetY(0.5 * (s.Y + d.Y));
            Center.X = (float)ayx;
            Center.Y = (float)ayy;
            PointF inicio = new PointF((float)GetX(s.X), (float)GetY(s.Y)), fin = new PointF((float)GetX(d.X), (float)GetY(d.Y));
            double x, y, z, t; x = 0; y = 0; z = 0; t = 0;
            if (inicio.X > fin.X)
            {
                x = fin.X;
                y = inicio.X;
            }
            else
            {
                x = inicio.X;
                y = fin.X;
            }
            if (inicio.Y > fin.Y)
            {
                z =fin .Y ;
                t = inicio.Y;
            }
            else
            {
                z = inicio.Y;
                t = fin.Y;
            }
            zoomFactor = 1;
            offsetX = (viewWidth * 0.9 / (x - y) * zoomFactor * 1);
            offsetY = (viewHeight * 0.9 / (z - t) * zoomFactor * 1);
            viewScale = 0;
            // On a tie the second test, which uses >=, picks offsetY.
            if (Math.Abs(offsetX) < Math.Abs(offsetY)) viewScale = offsetX;
            if (Math.Abs(offsetX) >= Math.Abs(offsetY)) viewScale = offsetY;
            // BoudingBox is set to the rectangle in map units before Reload, so it describes the
            // new view.
            BoudingBox.Xmin = x; BoudingBox.Xmax = y;
            BoudingBox.Ymin = z; BoudingBox.Ymax = t;
            Reload();
        }
        /// <summary>
        /// Builds a small square around a pixel and passes it to SeleccionaEnRectangulo, which
        /// turns it into map units. The half-side is 0.3% of BoudingBox's width in pixels, found
        /// through GetCX, so the square grows as the view zooms in. Example: a box 1000 px wide
        /// gives corners 3 px left and below and 3 px right and above the point.
        /// </summary>
        public void seleccionaecerca(System.Drawing.Point p)
        {
            System.Drawing.PointF p1 = new PointF((float)(p.X - p.X * 0),
                                                                (float)(p.Y + p.Y * 0)),
                                                    p2 = new PointF((float)(p.X + p.X * 0.01),
                                                                (float)(p.Y - p.Y * 0.01));
            double dista = Math.Abs(GetCX(BoudingBox.Xmax) - GetCX(BoudingBox.Xmin));
            p1 = new PointF((float)(p.X - dista * 0.003), (float)(p.Y + dista * 0.003));
            p2 = new PointF((float)(p.X + dista * 0.003), (float)(p.Y - dista * 0.003));

            SeleccionaEnRectangulo(p1, p2);

        }
        /// <summary>
        /// Selects the parts whose point lies within radio of a. a and radio are used as map units,
        /// with no conversion from pixels. A square of half-side radio is tested first with
        /// EstaEnRectangulo, and only the parts inside it have their distance checked. c counts
        /// every part, so the index stored is the part's position in Layers.
        /// </summary>
        public void BuscarEnRadius(System.Drawing.PointF a, double radio)
        {
            System.Drawing.PointF p1 = new PointF();
            System.Drawing.PointF p2 = new PointF();

            p1 = new PointF((float)(a.X - radio), (float)(a.Y - radio)); p2 = new PointF((float)(a.X + radio), (float)(a.Y + radio));
            Tuple<PointF, PointF> ppp2 = new Tuple<PointF, PointF>(p1, p2);

            int c = 0;
            // When shiftPressed is false a new selection replaces the old one; when it is true the hits are
            // added to the current selection.
            if (shiftPressed == false)
            {
                SelectedMap.SelectedLayer.ShapeFile.selecclayer.Clear();
                SelectedMap.SelectedLayer.SelectedParts.Clear();
            }



            Layer[] l = SelectedMap.SelectedLayer.ShapeFile.Layers;
            for (int i = 0; i < l.Length; i++)
            {
                if (EstaEnRectangulo(ppp2, l[i]))
                    if (l[i].punto.DistanciaA((double)(a.X), (double)(a.Y)) <= radio)
                    {
                        SelectedMap.SelectedLayer.SelectedParts.Add(c);
                        SelectedMap.SelectedLayer.ShapeFile.selecclayer.Add(c);


                    }
                c++;
            }



            g.Dispose();
            if (Tabla != null) Tabla.Refresh();
            if (TablaSeleccion != null) TablaSeleccion.Refresh();
            Reload();

        }
        /// <summary>
        /// Rectangle selection whose corners are already in map units, unlike
        /// SeleccionaEnRectangulo, which converts from pixels. Each part that EstaEnRectangulo
        /// accepts is selected by its index in Layers.
        /// </summary>
        public void BuscarEnMapa(System.Drawing.PointF a, System.Drawing.PointF bb)
        {
            System.Drawing.PointF p1 = new PointF();
            System.Drawing.PointF p2 = new PointF();
            p1 = new System.Drawing.PointF(a.X, a.Y); p2 = new System.Drawing.PointF(bb.X, bb.Y);
            Tuple<PointF, PointF> ppp2 = new Tuple<PointF, PointF>(p1, p2);

            int c = 0;
            if (shiftPressed == false)
            {
                SelectedMap.SelectedLayer.ShapeFile.selecclayer.Clear();
                SelectedMap.SelectedLayer.SelectedParts.Clear();
            }



            Layer[] l = SelectedMap.SelectedLayer.ShapeFile.Layers;
            for (int i = 0; i < l.Length; i++)
            {
                if (EstaEnRectangulo(ppp2, l[i]))
                {
                    SelectedMap.SelectedLayer.SelectedParts.Add(c);
                    SelectedMap.SelectedLayer.ShapeFile.selecclayer.Add(c);
                }

                c++;
            }

            g.Dispose();
            if (Tabla != null) Tabla.Refresh();
            if (TablaSeleccion != null) TablaSeleccion.Refresh();



            Reload();

        }
        /// <summary>
        /// Pixel-rectangle selection used by the mouse handlers and by seleccionaecerca. After the
        /// conversion it works as BuscarEnMapa does. The old selection is cleared unless
        /// shiftPressed is set, and each hit goes into both SelectedParts and selecclayer, so the
        /// two lists are cleared and filled together.
        /// </summary>
        private void SeleccionaEnRectangulo(System.Drawing.PointF a, System.Drawing.PointF bb)
        {
            System.Drawing.PointF p1 = new PointF();
            System.Drawing.PointF p2 = new PointF();

            // Both corners are converted from pixels to map units before the test, because
            // EstaEnRectangulo is given map coordinates.
            p1 = new System.Drawing.PointF((float)GetX(a.X), (float)GetY(a.Y)); p2 = new System.Drawing.PointF((float)(GetX(bb.X)), (float)GetY(bb.Y));

            Tuple<PointF, PointF> ppp2 = new Tuple<PointF, PointF>(p1, p2);

            int c = 0;
            if (shiftPressed == false)
            {
                SelectedMap.SelectedLayer.ShapeFile.selecclayer.Clear();
                SelectedMap.SelectedLayer.SelectedParts.Clear();
            }



            Layer[] l = SelectedMap.SelectedLayer.ShapeFile.Layers;
            for (int i = 0; i < l.Length; i++)
            {
                if (EstaEnRectangulo(ppp2, l[i]))
                {
                    SelectedMap.SelectedLayer.SelectedParts.Add(c);
                    SelectedMap.SelectedLayer.ShapeFile.selecclayer.Add(c);


                }
                c++;
            }

            // Tabla and TablaSeleccion are refreshed only when set, and then Reload redraws the
            // map with the new selection.
            g.Dispose();
            if (Tabla != null) Tabla.Refresh();
            if(TablaSeleccion != null) TablaSeleccion.Refresh();

            Reload();

        }
    }
}
