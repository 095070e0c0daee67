/*
 * Manages the layers of the maps shown by the MapaF control and draws the selected map onto it.
 * Adding or removing a layer goes through the map in MapasSS or SelectedMap, then updates the Tab
 * tree and the tables, and redraws through FullScrean, Reload or Refresh. Reload derives one
 * signed scale, viewScale, from BoudingBox, the view size and zoomFactor, then asks DrawImg for a
 * bitmap and paints it on the control. DrawImg walks the layers from the last draw-order position
 * to the first, drawing shapes, then selected parts in SelectedColor, then tags, using Center,
 * viewScale, viewWidth and viewHeight as shared view state. The look and IsInUse flags keep Reload
 * from drawing during a removal or while a draw is already running.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using ShapeRW;
using MathLib;
using System.Linq;
using System.Windows.Forms;

namespace selroria
{
    public partial class MapaF : Control
    {
        /// <summary>
        /// Adds the layer at path to the map at mapIndex and redraws. The layer count read before
        /// and after MapasSS[mapIndex].AddLayer is the only success test: if the count did not
        /// change, the method returns before any selection, tree or drawing change. Tabla.cargado
        /// is cleared before the add is tried, so it ends up false even when nothing is added.
        /// </summary>
        public void AddLayer(string path, int mapIndex)
        {
            if (Tabla != null)
            { Tabla.cargado = false; }
            int layerCount;
            layerCount = MapasSS[mapIndex].Layers.Count;
            MapasSS[mapIndex].AddLayer(path);
            if (MapasSS[mapIndex].Layers.Count == layerCount)
                return;
            // The selected layer index is reset on SelectedMap, which is the map at mapIndex only
            // when that map is the selected one.
            SelectedMap.SelectedLayerIndex = 0;
            // The first layer of a map goes through FullScrean, which handles the initial setup. Any
            // later layer only needs a Reload with the existing extent.
            if (MapasSS[mapIndex].Layers.Count == 1)
            {
                // The tree is only updated when a Tab is attached; the drawing step below runs
                // either way.
                if (Tab != null)
                {
                    Tab.AddThem(mapIndex);
                }
                FullScrean();
            }
            else
            {
                if (Tab != null)
                {
                    Tab.AddThem(mapIndex);
                }
                Reload();
            }
        }
        /// <summary>
        /// Adds a layer to the selected map with the same count test and redraw path as the
        /// overload with an index, but Tabla.cargado is not cleared. Tab is dereferenced without a
        /// null check, so once a layer is really added this overload needs Tab to be set.
        /// </summary>
        public void AddLayer(string path)
        {
            int layerCount;
            layerCount = SelectedMap.Layers.Count;
            // The index is captured once, so the count test, the AddLayer call and Tab.AddThem all
            // refer to the same map.
            int mapIndex = SelectedMapIndex;
            MapasSS[mapIndex].AddLayer(path);
            if (MapasSS[mapIndex].Layers.Count == layerCount)
                return;
            SelectedMap.SelectedLayerIndex = 0;
            if (MapasSS[mapIndex].Layers.Count == 1)
            {
                Tab.AddThem(mapIndex);
                FullScrean();
            }
            else
            {
                Tab.AddThem(mapIndex);
                Reload();
            }
        }
        /// <summary>
        /// Removes the layer at index from the selected map and repaints. look is true only between
        /// the first and last lines, and while it is true Reload returns without drawing, so any
        /// Reload reached during the removal or the Refresh draws nothing.
        /// </summary>
        public void RemoveLayer(int index)
        {
            look = true;
            SelectedMap.RemoveLayer(index);
            SelectedMap.SelectedLayerIndex = 0;
            if (Tab != null)
            {
                // Tab is told which map, by its Index, and which former layer index to drop from
                // its tree.
                Tab.RemoveThem(SelectedMap.Index, index);
            }
            this.Refresh();
            look = false;
        }
        /// <summary>
        /// The layer is found by its draw order and removed. The draw-order list OrderLayers is then rebuilt
        /// without the removed position, shifting later entries up by one and the layer indexes above
        /// the removed one down by one.
        /// </summary>
        public void RemoveLayerByOreder(int order)
        {
            // GetLayer_byOrder maps the draw-order position to an index in Layers; that index is
            // removed at once, so Layers is already shorter when the order list is rebuilt.
            int layerIndex = GetLayer_byOrder(order);
            SelectedMap.Layers.RemoveAt(layerIndex);
            SelectedMap.SelectedLayerIndex = 0;
            // GetOrderLayer is called after RemoveAt but before OrderLayers is replaced, so it
            // still searches the old order list, which still holds layerIndex.
            int position = GetOrderLayer(layerIndex);
            int i = 0;
            // Read after RemoveAt, layerCount is the new layer count, one less than the length of
            // the old order list, and it is the length the rebuilt list must reach.
            int layerCount = SelectedMap.Layers.Count;
            List<int> before = new List<int>();
            // before keeps the old list because OrderLayers is then given a new list instead of
            // being cleared; clearing it in place would also empty before and break the copy.
            before = SelectedMap.OrderLayers;
            SelectedMap.OrderLayers = new List<int>();
            // For example, with old order [2, 0, 1], layerIndex 0 and position 1, this loop adds 2
            // - 1 = 1; the next loop, with layerCount 2, reads before[2] = 1 and adds 0, giving
            // [1, 0].
            while (i < position)
            {
                SelectedMap.OrderLayers.Add(before[i] > layerIndex ? before[i] - 1 : before[i]);
                i = i + 1;
            }
            // The loop copies the entries after the removed position, skipping one slot, until OrderLayers
            // holds layerCount entries again.
            while (i < layerCount)
            {
                SelectedMap.OrderLayers.Add(before[i + 1] > layerIndex ? before[i + 1] - 1 : before[i + 1]);
                i = i + 1;
            }
            // Repainting comes after the rebuild, so any drawing it triggers sees Layers and
            // OrderLayers with matching lengths.
            Refresh();
            if (Tab != null)
            {
                Tab.Refresh();
            }
        }
        /// <summary>
        /// Empties the selected map by giving it new, empty layer and order lists, then wipes the
        /// control surface directly rather than redrawing it.
        /// </summary>
        public void RemoveAllLayers()
        {
            SelectedMap.Layers = new List<MapLayer>();
            SelectedMap.OrderLayers = new List<int>();
            ClearMap();
            if (Tab != null)
            {
                Tab.Refresh();
            }
        }
        /// <summary>
        /// Paints the control in its background color straight onto the screen surface through the
        /// field g. Any exception from creating, clearing or disposing the surface is swallowed, so
        /// the clear is best effort and no failure is reported.
        /// </summary>
        public void ClearMap()
        {
            try
            {
                g = CreateGraphics();
                g.Clear(this.BackColor);
                g.Dispose();
            }
            catch { }
        }
        /// <summary>
        /// Validation clears loadPending once the base validation handlers have run.
        /// </summary>
        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            loadPending = false;
        }
        /// <summary>
        /// Renames SelectedMap and mirrors the name into the top-level node at SelectedMap.Index in
        /// both TreeLayers and TrePath, so those trees must list maps in map-index order.
        /// </summary>
        public void SetMapName(int index, string name)
        {
            SelectedMap.ProyectName = name;
            if (Tab != null)
            {
                if (Tab.TreeLayers != null)
                {
                    Tab.TreeLayers.Nodes[SelectedMap.Index].Text = SelectedMap.ProyectName; 
                }
                if (Tab.TrePath != null)
                {
                    this.Tab.TrePath.Nodes[SelectedMap.Index].Text = SelectedMap.ProyectName;
                }
                Tab.Refresh();
            }
        }
        /// <summary>
        /// Recomputes the scale from the current extent and view size and paints a fresh DrawImg
        /// bitmap onto the control. It does nothing while look is set or while a previous Reload
        /// still holds IsInUse, and it draws at once through CreateGraphics rather than through a
        /// paint event.
        /// </summary>
        public void Reload()
        {
            // Any exception lands in the catch, which resets IsInUse so one failed draw does not
            // block every later Reload.
            try
            {

                if (look == false)
                {
                    // IsInUse stays set for the whole compute-and-draw step, so a nested call
                    // reached from inside it returns at once instead of drawing twice.
                    if (IsInUse == false)
                    {
                        IsInUse = true;
                        ClearMap();
                        // Both factors divide by (min - max), so offsetX and offsetY come out negative
                        // whenever the box has width and height. The 0.9 leaves a ten percent
                        // margin around the extent. A zero-width or zero-height box divides by
                        // zero and gives an infinite or NaN scale.
                        offsetX = viewWidth * 0.9 / (BoudingBox.Xmin - BoudingBox.Xmax) * zoomFactor;
                        offsetY = viewHeight * 0.9 / (BoudingBox.Ymin - BoudingBox.Ymax) * zoomFactor;
                        // viewScale starts at 0 and stays 0 if either factor is NaN, since both
                        // comparisons below are false for NaN; DrawImg then maps every shape point
                        // to the view centre. On a tie in magnitude the second test picks offsetY.
                        viewScale = 0d;
                        // The factor with the smaller magnitude is kept, so the whole extent fits
                        // on the tighter axis and both axes share one scale. For example, with a
                        // 500 by 300 view and a box 100 units wide and 20 high, offsetX ≈ -4.5 and offsetY ≈
                        // -13.5, so viewScale is -4.5.
                        if (Math.Abs(offsetX) < Math.Abs(offsetY))
                        {
                            viewScale = offsetX;
                        }
                        if (Math.Abs(offsetX) >= Math.Abs(offsetY))
                        {
                            viewScale = offsetY;
                        }
                        // DrawImg hands back a new bitmap that the caller owns; both it and the
                        // screen surface are disposed here once the bitmap is painted at the
                        // top-left corner at its own size.
                        using (Bitmap initFloor = DrawImg())
                        using (Graphics screen = CreateGraphics())
                            screen.DrawImage(initFloor, new Rectangle(0, 0, initFloor.Width, initFloor.Height));
                        IsInUse = false;
                    }
                }
            }
            catch { IsInUse = false; }
        }

        /// <summary>
        /// Renders the selected map into a new bitmap the size of the control, which the caller
        /// must dispose. It reads viewScale, Center, viewWidth and viewHeight as last set
        /// elsewhere, so it must follow Reload or another step that sets them. Only layers that are
        /// visible and of type Shapefile produce output, their tags and selections included.
        /// </summary>
        public Bitmap DrawImg()
        {
            Bitmap picMapa = new Bitmap(this.Width, this.Height);
            Graphics g = Graphics.FromImage(picMapa);
            Rectangle area = new Rectangle(0, 0, picMapa.Width, picMapa.Height);
            SolidBrush background = new SolidBrush(this.BackColor);
            g.FillRectangle(background, area);

            int layerCount = SelectedMap.Layers.Count;
            int layerIndex = 0;

            // The count runs down, so order position layerCount - 1 is drawn first and position 0
            // last, leaving position 0 on top; with three layers the positions are drawn 2, 1, 0.
            for (int i = layerCount; i > 0; i--) // dibujar las capas en orden
            {
                layerIndex = GetLayer_byOrder(i - 1);
                MapLayer mapLayer = SelectedMap.Layers[layerIndex];
                if (mapLayer.Visible)
                {
                    // pointSize is shared by the normal and the selected point drawing below.
                    float pointSize = mapLayer.ShapeFile.puntozise;
                    if (SelectedMap.Layers[layerIndex].Type == MapLayerType.Shapefile)
                    {
                        foreach (Layer layer in SelectedMap.Layers[layerIndex].ShapeFile.Layers)
                        {
                            PointF[] before;
                            PointF[] after;
                            #region poligono
                            // Plain and Z polygons share one path: poligono ?? poligonoZ takes
                            // whichever of the two is set, and only X and Y are used.
                            if (layer.tipo == Shape_Tipo.Poligono || layer.tipo == Shape_Tipo.PoligonoZ)
                            {
                                // before holds every point of the shape at the same index as in
                                // puntos, while after is rebuilt for each part; limites holds the
                                // starting point index of each part.
                                before = new PointF[(layer.poligono ?? layer.poligonoZ).puntos.Count()];
                                int pointCount = before.Count();
                                int partCount = (layer.poligono ?? layer.poligonoZ).partes;
                                for (int part = 0, outIdx, partEnd = pointCount, pointIdx = (layer.poligono ?? layer.poligonoZ).limites[part]; part < partCount; part++)
                                {
                                    // A part ends where the next one starts, and the last part
                                    // ends at the point count. For example, with 10 points, partes
                                    // 2 and limites [0, 4], part 0 covers points 0 to 3 and part 1
                                    // covers points 4 to 9.
                                    partEnd = part < partCount - 1 ? (layer.poligono ?? layer.poligonoZ).limites[part + 1] : pointCount;
                                    pointIdx = (layer.poligono ?? layer.poligonoZ).limites[part];
                                    after = new PointF[partEnd - pointIdx];
                                    // The first pass copies this part's points into before as
                                    // floats; pointIdx is then reset to the part start for the
                                    // second pass.
                                    for (; pointIdx < pointCount && pointIdx < partEnd; pointIdx++)
                                    {
                                        before[pointIdx].X = (float)(layer.poligono ?? layer.poligonoZ).puntos[pointIdx].X;
                                        before[pointIdx].Y = (float)(layer.poligono ?? layer.poligonoZ).puntos[pointIdx].Y;
                                    }
                                    pointIdx = (layer.poligono ?? layer.poligonoZ).limites[part];
                                    // The second pass writes the part's screen points from slot 0
                                    // of after. For example, with viewScale -4.5, Center (50, 10)
                                    // and a 500 by 300 view, the world point (60, 12) lands at X =
                                    // 10 × 4.5 + 250 = 295 and Y = 2 × -4.5 + 150 = 141.
                                    for (outIdx = 0; pointIdx < pointCount && pointIdx < partEnd; outIdx++, pointIdx++)
                                    {
                                        // X uses the magnitude of viewScale, while Y below uses signed
                                        // viewScale, which is negative. Map Y therefore grows upward
                                        // while screen Y grows downward. The world point at Center
                                        // lands at (viewWidth/2, viewHeight/2).
                                        after[outIdx].X = (float)(((double)before[pointIdx].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                        after[outIdx].Y = (float)(((double)before[pointIdx].Y - Center.Y) * viewScale + (viewHeight / 2));
                                    }
                                    // Each part is filled and outlined as its own polygon, so the
                                    // parts of one shape are never combined into one path.
                                    g.FillPolygon(mapLayer.ColorLayer, after);
                                    g.DrawPolygon(Pens.Black, after);
                                }
                            }
                            #endregion
                            #region polilinea
                            // Lines follow the same part split as polygons but also round each
                            // screen point to whole pixels, and each part is drawn as an open run
                            // of segments.
                            if (layer.tipo == Shape_Tipo.Polilinea)
                            {
                                before = new PointF[layer.plinea.puntos.Count()];
                                int pointCount = before.Count();
                                int partCount = layer.plinea.partes;
                                Point[] points = new Point[0];
                                for (int part = 0, outIdx, partEnd = pointCount, pointIdx = layer.plinea.limites[part]; part < partCount; part++)
                                {
                                    partEnd = part < partCount - 1 ? layer.plinea.limites[part + 1] : pointCount;
                                    pointIdx = layer.plinea.limites[part];
                                    after = new PointF[partEnd - pointIdx];
                                    points = new Point[partEnd - pointIdx];
                                    for (; pointIdx < pointCount && pointIdx < partEnd; pointIdx++)
                                    {
                                        before[pointIdx].X = (float)layer.plinea.puntos[pointIdx].X;
                                        before[pointIdx].Y = (float)layer.plinea.puntos[pointIdx].Y;
                                    }
                                    pointIdx = layer.plinea.limites[part];
                                    for (outIdx = 0; pointIdx < pointCount && pointIdx < partEnd; outIdx++, pointIdx++)
                                    {
                                        after[outIdx].X = (float)(((double)before[pointIdx].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                        after[outIdx].Y = (float)(((double)before[pointIdx].Y - Center.Y) * viewScale + (viewHeight / 2));
                                        // Convert.ToInt32 rounds to the nearest integer with
                                        // halves going to the even neighbour, so 2.5 becomes 2 and
                                        // 3.5 becomes 4.
                                        points[outIdx].X = Convert.ToInt32(after[outIdx].X);
                                        points[outIdx].Y = Convert.ToInt32(after[outIdx].Y);
                                    }
                                    // The pen width comes from the shape file's line size and the
                                    // color from the layer's brush; a new pen is made for each
                                    // part.
                                    Pen linea = new Pen(mapLayer.ColorLayer, (float)mapLayer.ShapeFile.plinezise);
                                    g.DrawLines(linea, points);
                                }
                            }
                            #endregion
                            #region polilineaZ
                            // Z polylines are drawn exactly like plain ones, from X and Y only.
                            if (layer.tipo == Shape_Tipo.PolilineaZ)
                            {
                                before = new PointF[layer.plineaZ.puntos.Count()];
                                int pointCount = before.Count();
                                int partCount = layer.plineaZ.partes;
                                Point[] points = new Point[0];
                                for (int part = 0, outIdx, partEnd = pointCount, pointIdx = layer.plineaZ.limites[part]; part < partCount; part++)
                                {
                                    partEnd = part < partCount - 1 ? layer.plineaZ.limites[part + 1] : pointCount;
                                    pointIdx = layer.plineaZ.limites[part];
                                    after = new PointF[partEnd - pointIdx];
                                    points = new Point[partEnd - pointIdx];
                                    for (; pointIdx < pointCount && pointIdx < partEnd; pointIdx++)
                                    {
                                        before[pointIdx].X = (float)layer.plineaZ.puntos[pointIdx].X;
                                        before[pointIdx].Y = (float)layer.plineaZ.puntos[pointIdx].Y;
                                    }
                                    pointIdx = layer.plineaZ.limites[part];
                                    for (outIdx = 0; pointIdx < pointCount && pointIdx < partEnd; outIdx++, pointIdx++)
                                    {
                                        after[outIdx].X = (float)(((double)before[pointIdx].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                        after[outIdx].Y = (float)(((double)before[pointIdx].Y - Center.Y) * viewScale + (viewHeight / 2));
                                        points[outIdx].X = Convert.ToInt32(after[outIdx].X);
                                        points[outIdx].Y = Convert.ToInt32(after[outIdx].Y);
                                    }
                                    Pen pen = new Pen(mapLayer.ColorLayer, (float)mapLayer.ShapeFile.plinezise);
                                    g.DrawLines(pen, points);
                                }

                            }

                            #endregion
                            #region puntos
                            if (layer.tipo == Shape_Tipo.Punto)
                            {
                                PointF screenPoint = new PointF();
                                // Points use the GetCX and GetCY helpers rather than the inline
                                // transform used for polygons and lines.
                                screenPoint.X = (float)GetCX(layer.punto.X);
                                screenPoint.Y = (float)GetCY(layer.punto.Y);
                                // The circle is centred on the point because its box starts half
                                // the point size up and to the left; with size 8 at (100, 50) it
                                // spans X 96 to 104 and Y 46 to 54.
                                g.FillEllipse(mapLayer.ColorLayer,
                                    screenPoint.X - pointSize / 2, screenPoint.Y - pointSize / 2, pointSize, pointSize);
                            }
                            #endregion
                        }
                        // SelectedParts holds indexes into ShapeFile.Layers. Those shapes are
                        // drawn again over the layer's own shapes in SelectedColor; layers drawn
                        // later, which come earlier in the order, can still cover them.
                        foreach (int selectedIndex in SelectedMap.Layers[layerIndex].SelectedParts)
                        {
                            PointF[] before = new PointF[0];
                            PointF[] after = new PointF[0];
                            // An index outside ShapeFile.Layers throws here and ends the whole
                            // render.
                            Layer selectedLayer = SelectedMap.Layers[layerIndex].ShapeFile.Layers[selectedIndex];
                            if (selectedLayer.tipo == Shape_Tipo.Poligono || selectedLayer.tipo == Shape_Tipo.PoligonoZ)
                            {
                                before = new PointF[(selectedLayer.poligono ?? selectedLayer.poligonoZ).puntos.Count()];
                                int pointCount = before.Count();
                                int partCount = (selectedLayer.poligono ?? selectedLayer.poligonoZ).partes;
                                for (int part = 0, outIdx, partEnd = pointCount, pointIdx = (selectedLayer.poligono ?? selectedLayer.poligonoZ).limites[part]; part < partCount; part++)
                                {
                                    partEnd = part < partCount - 1 ? (selectedLayer.poligono ?? selectedLayer.poligonoZ).limites[part + 1] : pointCount;
                                    pointIdx = (selectedLayer.poligono ?? selectedLayer.poligonoZ).limites[part];
                                    after = new PointF[partEnd - pointIdx];
                                    for (; pointIdx < pointCount && pointIdx < partEnd; pointIdx++)
                                    {
                                        before[pointIdx].X = (float)(selectedLayer.poligono ?? selectedLayer.poligonoZ).puntos[pointIdx].X;
                                        before[pointIdx].Y = (float)(selectedLayer.poligono ?? selectedLayer.poligonoZ).puntos[pointIdx].Y;
                                    }
                                    pointIdx = (selectedLayer.poligono ?? selectedLayer.poligonoZ).limites[part];
                                    for (outIdx = 0; pointIdx < pointCount && pointIdx < partEnd; outIdx++, pointIdx++)
                                    {
                                        after[outIdx].X = (float)(((double)before[pointIdx].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                        after[outIdx].Y = (float)(((double)before[pointIdx].Y - Center.Y) * viewScale + (viewHeight / 2));
                                    }
                                    // Selected polygon parts keep the black outline but are filled
                                    // with SelectedColor.
                                    g.FillPolygon(SelectedColor, after);
                                    g.DrawPolygon(Pens.Black, after);
                                }
                            }
                            if (selectedLayer.tipo == Shape_Tipo.Polilinea)
                            {
                                before = new PointF[selectedLayer.plinea.puntos.Count()];
                                int pointCount = before.Count();
                                int partCount = selectedLayer.plinea.partes;
                                Point[] points = new Point[0];
                                for (int part = 0, outIdx, partEnd = pointCount, pointIdx = selectedLayer.plinea.limites[part]; part < partCount; part++)
                                {
                                    partEnd = part < partCount - 1 ? selectedLayer.plinea.limites[part + 1] : pointCount;
                                    pointIdx = selectedLayer.plinea.limites[part];
                                    after = new PointF[partEnd - pointIdx];
                                    points = new Point[partEnd - pointIdx];
                                    for (; pointIdx < pointCount && pointIdx < partEnd; pointIdx++)
                                    {
                                        before[pointIdx].X = (float)selectedLayer.plinea.puntos[pointIdx].X;
                                        before[pointIdx].Y = (float)selectedLayer.plinea.puntos[pointIdx].Y;
                                    }
                                    pointIdx = selectedLayer.plinea.limites[part];
                                    for (outIdx = 0; pointIdx < pointCount && pointIdx < partEnd; outIdx++, pointIdx++)
                                    {
                                        after[outIdx].X = (float)(((double)before[pointIdx].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                        after[outIdx].Y = (float)(((double)before[pointIdx].Y - Center.Y) * viewScale + (viewHeight / 2));
                                        points[outIdx].X = Convert.ToInt32(after[outIdx].X);
                                        points[outIdx].Y = Convert.ToInt32(after[outIdx].Y);
                                    }
                                    // Selected plain polylines get a pen three times the layer's
                                    // line width, so a line of size 2 is highlighted 6 wide.
                                    Pen linea = new Pen(SelectedColor, (float)(3 * mapLayer.ShapeFile.plinezise));
                                    g.DrawLines(linea, points);
                                }
                            }

                            if (selectedLayer.tipo == Shape_Tipo.PolilineaZ)
                            {
                                before = new PointF[selectedLayer.plineaZ.puntos.Count()];
                                int pointCount = before.Count();
                                int partCount = selectedLayer.plineaZ.partes;
                                Point[] points = new Point[0];
                                for (int part = 0, outIdx, partEnd = pointCount, pointIdx = selectedLayer.plineaZ.limites[part]; part < partCount; part++)
                                {
                                    partEnd = part < partCount - 1 ? selectedLayer.plineaZ.limites[part + 1] : pointCount;
                                    pointIdx = selectedLayer.plineaZ.limites[part];
                                    after = new PointF[partEnd - pointIdx];
                                    points = new Point[partEnd - pointIdx];
                                    for (; pointIdx < pointCount && pointIdx < partEnd; pointIdx++)
                                    {
                                        before[pointIdx].X = (float)selectedLayer.plineaZ.puntos[pointIdx].X;
                                        before[pointIdx].Y = (float)selectedLayer.plineaZ.puntos[pointIdx].Y;
                                    }
                                    pointIdx = selectedLayer.plineaZ.limites[part];
                                    for (outIdx = 0; pointIdx < pointCount && pointIdx < partEnd; outIdx++, pointIdx++)
                                    {
                                        after[outIdx].X = (float)(((double)before[pointIdx].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                        after[outIdx].Y = (float)(((double)before[pointIdx].Y - Center.Y) * viewScale + (viewHeight / 2));
                                        points[outIdx].X = Convert.ToInt32(after[outIdx].X);
                                        points[outIdx].Y = Convert.ToInt32(after[outIdx].Y);
                                    }
                                    // Selected Z polylines keep the layer's own line width and
                                    // only change color.
                                    Pen pen = new Pen(SelectedColor, (float)mapLayer.ShapeFile.plinezise);
                                    g.DrawLines(pen, points);
                                }

                            }
                            #region puntos2
                            if (selectedLayer.tipo == Shape_Tipo.Punto)
                            {
                                PointF screenPoint = new PointF();
                                screenPoint.X = (float)GetCX(selectedLayer.punto.X);
                                screenPoint.Y = (float)GetCY(selectedLayer.punto.Y);
                                // Selected points are redrawn at the same size and position in
                                // SelectedColor.
                                g.FillEllipse(SelectedColor,
                                    screenPoint.X - pointSize / 2, screenPoint.Y - pointSize / 2, pointSize, pointSize);
                            }
                            #endregion
                        }
                        // Tags are drawn last for the layer, so they sit on top of its shapes and
                        // its selection.
                        if (mapLayer.tags.Count > 0)
                        {
                            int tagIndex = 0;
                            // tagIndex pairs each tag with the shape at the same position in
                            // ShapeFile.Layers, so a layer may not have more tags than shapes.
                            foreach (TagLayer tag in mapLayer.tags)
                            {
                                Layer tagShape = SelectedMap.Layers[layerIndex].ShapeFile.Layers[tagIndex];
                                float textWidth = g.MeasureString(tag.Text, tag.font).Width;
                                float textHeight = g.MeasureString(tag.Text, tag.font).Height;
                                // A random alignment is picked from all names of TagAling and
                                // written back into the tag, so later redraws keep that choice
                                // instead of picking again.
                                if (tag.Aling == TagAling.Aleatorio)
                                {
                                    string[] alignNames = Enum.GetNames(typeof(TagAling));
                                    string alignName = alignNames[RandomNumbers.RandomInt(0, alignNames.Length - 1)];
                                    tag.Aling = (TagAling)Enum.Parse(typeof(TagAling), alignName, true);
                                }
                                // loc stays at (0, 0) if no case below matches, and the bounds
                                // check then skips the tag.
                                PointF loc = new PointF();
                                // Each case places the top-left corner of the text relative to the
                                // anchor's screen point; the width of "!" serves as a small
                                // horizontal gap. For example, below an anchor at screen X 200
                                // with text 40 wide and "!" 4 wide, the text starts at X = 200 -
                                // 20 + 4 = 184.
                                if (tag.Aling == TagAling.Abajo)
                                {
                                    loc = new PointF((float)(GetCX(tag.Location.X) - textWidth / 2f + g.MeasureString("!", tag.font).Width),
                                                     (float)(GetCY(tag.Location.Y) + 0.2f * textHeight));
                                }
                                if (tag.Aling == TagAling.Arriba)
                                {
                                    loc = new PointF((float)(GetCX(tag.Location.X) - textWidth / 2f + g.MeasureString("!", tag.font).Width),
                                                     (float)(GetCY(tag.Location.Y) - 0.8f * textHeight - mapLayer.ShapeFile.puntozise / 2f));
                                }
                                // Left cases end the text half a point size before the anchor,
                                // right cases start it one "!" width plus half a point size after
                                // it, and upper cases lift it by 0.8 of the text height plus half
                                // a point size.
                                if (tag.Aling == TagAling.Izquierda)
                                {
                                    loc = new PointF((float)(GetCX(tag.Location.X) - textWidth - mapLayer.ShapeFile.puntozise / 2f),
                                                     (float)(GetCY(tag.Location.Y) - textHeight / 2f));
                                }
                                if (tag.Aling == TagAling.Derecha)
                                {
                                    loc = new PointF((float)(GetCX(tag.Location.X) + g.MeasureString("!", tag.font).Width + mapLayer.ShapeFile.puntozise / 2f),
                                                     (float)(GetCY(tag.Location.Y) - textHeight / 2f));
                                }
                                if (tag.Aling == TagAling.Izquierda_Arriba)
                                {
                                    loc = new PointF((float)(GetCX(tag.Location.X) - textWidth - mapLayer.ShapeFile.puntozise / 2f),
                                                     (float)(GetCY(tag.Location.Y) - 0.8f * textHeight - mapLayer.ShapeFile.puntozise / 2f));
                                }
                                if (tag.Aling == TagAling.Derecha_Arriba)
                                {
                                    loc = new PointF((float)(GetCX(tag.Location.X) + g.MeasureString("!", tag.font).Width + mapLayer.ShapeFile.puntozise / 2f),
                                                     (float)(GetCY(tag.Location.Y) - 0.8f * textHeight - mapLayer.ShapeFile.puntozise / 2f));
                                }
                                if (tag.Aling == TagAling.Izquierda_Abajo)
                                {
                                    loc = new PointF((float)(GetCX(tag.Location.X) - textWidth - mapLayer.ShapeFile.puntozise / 2f),
                                                     (float)(GetCY(tag.Location.Y) + 0.1f * textHeight));
                                }
                                if (tag.Aling == TagAling.Derecha_Abajo)
                                {
                                    loc = new PointF((float)(GetCX(tag.Location.X) + g.MeasureString("!", tag.font).Width + mapLayer.ShapeFile.puntozise / 2f),
                                                     (float)(GetCY(tag.Location.Y) + 0.1f * textHeight));
                                }
                                // A tag is drawn only if its top-left corner lies strictly inside
                                // the control; a label whose corner falls on or past an edge is
                                // dropped whole, while text running past the right or bottom edge
                                // from an inside corner is kept and clipped.
                                if (loc.X > 0)
                                {
                                    if (loc.Y > 0)
                                    {
                                        if (Width > loc.X)
                                        {
                                            if (Height > loc.Y)
                                            {
                                                g.DrawString(tag.Text, tag.font, tag.brush, loc.X, loc.Y, StringFormat.GenericDefault); 
                                            }
                                        }
                                    }
                                }
                                tagIndex++;
                            }
                        }
                    }
                }
            }
            picMapa.SetResolution(1E+09f, 1E+07f);
            // Only the drawing surface is disposed here; the bitmap goes to the caller.
            g.Dispose();
            return picMapa;
        }

        /// <summary>
        /// Reloads one layer of the selected map and refreshes whichever of the two tables are
        /// attached; the map itself is not redrawn here.
        /// </summary>
        public void ReloadLayer(int index)
        {
            SelectedMap.Layers[index].Reload();
            if (Tabla != null)
            {
                this.Tabla.Refresh();
            }
            if (TablaSeleccion != null)
            {
                this.TablaSeleccion.Refresh(); 
            }
        }

    }
}
