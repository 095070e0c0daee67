/*
 * Draws and changes the part selection of a map control's layers. OnSelectPartChange paints every
 * shape of one layer into the double buffer, then paints the selected parts again in SelectedColor
 * on top. SelectedPartsByPartsTheme builds a selection from parts of other layers through
 * SelTemToTem, stores it on SelectedLayer and calls ZoomToSelect. ZoomToSelect fits BoudingBox and
 * Center around the bounding boxes of the selected parts and calls Reload, and
 * ClearSelectPartsSelectedTheme empties the selection. All four work on SelectedMap and the
 * SelectedParts lists of its layers, and after changing state they update Tabla and TablaSeleccion
 * when these exist, or call Reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Data;
using selroria;
using System.Threading;
using System.Threading.Tasks;

using ShapeRW;
using Layer = ShapeRW.Layer;

namespace selroria
{
    public partial class MapaF : Control
    {
        /// <summary>
        /// Paints the shapes of layer capa straight onto doubleBuffer.Graphics: first every shape in the layer
        /// colour, then the selected parts again in SelectedColor, so the highlight always lands on
        /// top. The Graphics is disposed at the end, and the linked tables are refreshed even when
        /// the layer is hidden.
        /// </summary>
        public void OnSelectPartChange(int capa)
        {
            //si el mapa no esta visible no tiene sentido pintar.
            g = doubleBuffer.Graphics;
            MapaF.MapLayer selected = SelectedMap.Layers[capa];

            // sportsize stays 0 when the layer is hidden. It is read only inside the visible
            // branch, where it is the diameter of every point symbol in both passes.
            float sportsize = 0;
            
            // Geometry and the selection list are read from layer I, the index GetOrderLayer
            // returns for capa. Visibility, colour, point size and line width come from layer capa.
            int I = GetOrderLayer(capa);
            // Only the Visible flag of layer capa is tested here. The visibility of layer I, whose
            // geometry is drawn, is not checked.
            if (selected.Visible == true)
            {
                sportsize = selected.ShapeFile.puntozise;
                
                // Layers of any other Type draw nothing in this method, neither the base shapes
                // nor the selection highlight.
                if (SelectedMap.Layers[I].Type == MapaF.MapLayerType.Shapefile)
                {
                    int LayerCount = 0;
                    
                    foreach (ShapeRW.Layer TecnLayer in SelectedMap.Layers[I].ShapeFile.Layers)
			        {
                        //caso especifico del poligono.
                        PointF[] PointArray = new PointF[0];
                        PointF[] VertexArray = new PointF[0];
                        // The shape tests are separate ifs rather than else-ifs. A shape still
                        // takes one branch at most, because tipo holds a single value.
                        if (TecnLayer.tipo == Shape_Tipo.Polygon)
                        {
                            // PointArray is sized for all points of the shape, but each part below
                            // fills and reads only its own index range.
                            PointArray = new PointF[TecnLayer.poligono.puntos.Count()];
			                int NPts = PointArray.Count();
                            int NPrts = TecnLayer.poligono.partes;
                            int Prt = 0;
                            int LimInf = NPts;
		            	    // limites holds the first point index of each part. LimSup is the
		            	    // start of a part and LimInf, despite its name, is its exclusive end.
		            	    // limites[0] is read before the loop, so limites needs at least one
		            	    // entry even when partes is 0.
		            	    int LimSup = TecnLayer.poligono.limites[Prt];
                            while (Prt < NPrts)
                            {
                                // A part ends where the next part starts, and the last part ends
                                // at NPts. With 10 points and limites {0, 6}, part 0 covers
                                // indices 0 to 5 and part 1 covers 6 to 9.
                                if (Prt < NPrts - 1)
                                {
                                    LimInf = TecnLayer.poligono.limites[Prt + 1];
                                }
                                else
                                {
                                    LimInf = NPts;
                                }
                                LimSup = TecnLayer.poligono.limites[Prt];
		            	        // One screen vertex per point of the part, so the first ring in
		            	        // the example gets a 6-entry array. limites must ascend, because
		            	        // LimInf - LimSup is used as the array length.
		            	        VertexArray = new PointF[LimInf - LimSup];
                                // Copies only this part's range into PointArray, narrowing each
                                // coordinate to float.
                                for (int I1 = LimSup; I1 < NPts && I1 < LimInf; I1++)
                                {
                                    PointArray[I1].X = (float)TecnLayer.poligono.puntos[I1].X;
                                    PointArray[I1].Y = (float)TecnLayer.poligono.puntos[I1].Y;
                                }
                                //estos son los vertices del anillo correspondiente.
                            
		                        int J;
		                        // LimSup is reset because it becomes the loop variable, while J
		                        // restarts at 0 so VertexArray is filled from its first entry.
		                        LimSup = TecnLayer.poligono.limites[Prt];
                                for (J = 0; LimSup < NPts && LimSup < LimInf; LimSup++)
                                {
                                    // Map to screen: subtract the centre, scale by viewScale, then shift
                                    // by half of viewWidth and viewHeight. With Center (100, 50), viewScale 2, viewWidth 800
                                    // and viewHeight 600, the point (110, 40) lands at (10*2+400,
                                    // -10*2+300) = (420, 280).
                                    VertexArray[J].X = (float)(((double)PointArray[LimSup].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                    // X uses the absolute value of viewScale, while Y uses viewScale as it is.
                                    // So the sign of viewScale alone decides whether Y is mirrored: with
                                    // viewScale -2 the point above goes to (420, 320).
                                    VertexArray[J].Y = (float)(((double)PointArray[LimSup].Y - Center.Y) * viewScale + (viewHeight / 2));
                                    J++;
                                }
                                // Each part is filled and outlined as its own polygon. An inner
                                // ring is therefore painted over in the layer colour rather than
                                // cut out, and every ring gets its own black outline.
                                g.FillPolygon(selected.ColorLayer, VertexArray);
                                g.DrawPolygon(System.Drawing.Pens.Black, VertexArray);
                                Prt++;
                            }
			            }//poligon
                        // PolygonZ repeats the polygon steps on poligonoZ. Only X and Y of each
                        // point are read, so the shape is drawn flat.
                        if (TecnLayer.tipo == Shape_Tipo.PolygonZ)
                        {
                            PointArray = new PointF[TecnLayer.poligonoZ.puntos.Count()];
                            int NPts = PointArray.Count();
                            int NPrts = TecnLayer.poligonoZ.partes;
                            int Prt = 0;
                            int LimInf = NPts;
                            int LimSup = TecnLayer.poligonoZ.limites[Prt];
                            while (Prt < NPrts)
                            {
                                if (Prt < NPrts - 1)
                                {
                                    LimInf = TecnLayer.poligonoZ.limites[Prt + 1];
                                }
                                else
                                {
                                    LimInf = NPts;
                                }
                                LimSup = TecnLayer.poligonoZ.limites[Prt];
                                VertexArray = new PointF[LimInf - LimSup];
                                for (int I1 = LimSup; I1 < NPts && I1 < LimInf; I1++)
                                {
                                    PointArray[I1].X = (float)TecnLayer.poligonoZ.puntos[I1].X;
                                    PointArray[I1].Y = (float)TecnLayer.poligonoZ.puntos[I1].Y;
                                }
                                int J;
                                LimSup = TecnLayer.poligonoZ.limites[Prt];
                                for (J = 0; LimSup < NPts && LimSup < LimInf; LimSup++)
                                {
                                    VertexArray[J].X = (float)(((double)PointArray[LimSup].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                    VertexArray[J].Y = (float)(((double)PointArray[LimSup].Y - Center.Y) * viewScale + (viewHeight / 2));
		            		        J++;
                                }
                                g.FillPolygon(selected.ColorLayer, VertexArray);
                                g.DrawPolygon(System.Drawing.Pens.Black, VertexArray);
                                Prt++;
                            }
                        }//poligon z

			            //Linea en pantalla
                        if (TecnLayer.tipo == Shape_Tipo.Polyline)
                        {
                            // Polylines split into parts exactly as polygons do, using the same
                            // limites rule on plinea.
                            PointArray = new PointF[TecnLayer.plinea.puntos.Count()];
			                int NPts = PointArray.Count();
			                int NPrts = TecnLayer.plinea.partes;
			                int Prt = 0;
			                int LimInf = NPts;
			                Point[] Puntos = new Point[0];
			                int LimSup = TecnLayer.plinea.limites[Prt];
			                while (Prt < NPrts)
			                {
			                    if (Prt < NPrts - 1)
			                    {
				                    LimInf = TecnLayer.plinea.limites[Prt + 1];
			                    }
			                    else
			                    {
				                    LimInf = NPts;
			                    }
			                    LimSup = TecnLayer.plinea.limites[Prt];
			                    VertexArray = new PointF[LimInf - LimSup];
			                    // Puntos mirrors VertexArray as integer points, and the integer
			                    // array is the one handed to DrawLines.
			                    Puntos = new Point[LimInf - LimSup];

                                for (int I1 = LimSup; I1 < NPts && I1 < LimInf; I1++)
                                {
                                    PointArray[I1].X = (float)TecnLayer.plinea.puntos[I1].X;
                                    PointArray[I1].Y = (float)TecnLayer.plinea.puntos[I1].Y;
                                }

			                    int J;
			                    for (J = 0, LimSup = TecnLayer.plinea.limites[Prt]; LimSup < NPts && LimSup < LimInf; LimSup++)
			                    {
				                    VertexArray[J].X = (float)(((double)PointArray[LimSup].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
				                    VertexArray[J].Y = (float)(((double)PointArray[LimSup].Y - Center.Y) * viewScale + (viewHeight / 2));
				                    // Convert.ToInt32 rounds to the nearest integer and sends
				                    // halves to the even neighbour: 420.5 gives 420 and 421.5
				                    // gives 422.
				                    Puntos[J].X = System.Convert.ToInt32(VertexArray[J].X);
				                    Puntos[J].Y = System.Convert.ToInt32(VertexArray[J].Y);
				                    J++;
			                    }
			                    //colocar el grosor de la linea
                                Pen LinePen = new Pen(selected.ColorLayer, (float)selected.ShapeFile.plinezise);
			                    // The pen takes its colour from the ColorLayer brush of layer capa
			                    // and its width from plinezise of that layer's shapefile.
			                    g.DrawLines(LinePen, Puntos);
			                    Prt++;
			                }
                        }//lineas
                        // PolylineZ repeats the polyline steps on plineaZ, again reading only X
                        // and Y.
                        if (TecnLayer.tipo == Shape_Tipo.PolylineZ)
                        {
                            PointArray = new PointF[TecnLayer.plineaZ.puntos.Count()];
                            int NPts = PointArray.Count();
                            int NPrts = TecnLayer.plineaZ.partes;
                            int Prt = 0;
                            int LimInf = NPts;
                            Point[] Puntos = new Point[0];
                            int LimSup = TecnLayer.plineaZ.limites[Prt];
                            while (Prt < NPrts)
                            {
                                if (Prt < NPrts - 1)
                                {
                                    LimInf = TecnLayer.plineaZ.limites[Prt + 1];
                                }
                                else
                                {
                                    LimInf = NPts;
                                }
                                LimSup = TecnLayer.plineaZ.limites[Prt];
                                VertexArray = new PointF[LimInf - LimSup];
                                Puntos = new Point[LimInf - LimSup];
                                for (int I1 = LimSup; I1 < NPts && I1 < LimInf; I1++)
                                {
                                    PointArray[I1].X = (float)TecnLayer.plineaZ.puntos[I1].X;
                                    PointArray[I1].Y = (float)TecnLayer.plineaZ.puntos[I1].Y;
                                }
                                int J;
                                LimSup = TecnLayer.plineaZ.limites[Prt];
                                for (J = 0; LimSup < NPts && LimSup < LimInf; LimSup++)
                                {
                                    VertexArray[J].X = (float)(((double)PointArray[LimSup].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                    VertexArray[J].Y = (float)(((double)PointArray[LimSup].Y - Center.Y) * viewScale + (viewHeight / 2));
                                    Puntos[J].X = System.Convert.ToInt32(VertexArray[J].X);
                                    Puntos[J].Y = System.Convert.ToInt32(VertexArray[J].Y);
                                    J++;
                                }
                                Pen LinePen = new Pen(selected.ColorLayer, (float)selected.ShapeFile.plinezise);
                                g.DrawLines(LinePen, Puntos);
                                Prt++;
                            }
                        }//linea z

                        // A point shape is a single location and has no parts or limites.
                        if (TecnLayer.tipo == Shape_Tipo.Point)
                        {

                            PointF vertex = new PointF();

                            // Points go through GetCX and GetCY, not through the inline formula used for
                            // the other shapes.
                            vertex.X = (float)GetCX(TecnLayer.punto.X);
                            vertex.Y = (float)GetCY(TecnLayer.punto.Y);
                            // The circle is centred on the point. With sportsize 6 and vertex
                            // (420, 280), its bounding box starts at (417, 277) and is 6 by 6.
                            g.FillEllipse(selected.ColorLayer, vertex.X - (sportsize / 2), vertex.Y - (sportsize / 2), sportsize, sportsize);
                        }

                        LayerCount++;
                    }//recorrido de TecnLayers

                    // Second pass: only the indices in SelectedParts of layer I. Because it runs
                    // after the first pass, the highlight covers the base colour. Each index
                    // points into ShapeFile.Layers, and a duplicate index just draws the same
                    // shape twice.
                    foreach (int SelPart in SelectedMap.Layers[I].SelectedParts)
                    {
                        PointF[] PointArray = new PointF[0];
                        PointF[] VertexArray = new PointF[0];
                        // SelPart is used directly as a position in ShapeFile.Layers, so an index
                        // outside that list throws here.
                        ShapeRW.Layer TecnLayer = SelectedMap.Layers[I].ShapeFile.Layers[SelPart];
                        //caso especifico del poligono.
                        if (TecnLayer.tipo == Shape_Tipo.Polygon)
                        {
                            PointArray = new PointF[TecnLayer.poligono.puntos.Count()];
                            int NPts = PointArray.Count();
                            int NPrts = TecnLayer.poligono.partes;
                            int Prt = 0;
                            int LimInf = NPts;
                            int LimSup = TecnLayer.poligono.limites[Prt];
                            while (Prt < NPrts)
                            {
                                if (Prt < NPrts - 1)
                                {
                                    LimInf = TecnLayer.poligono.limites[Prt + 1];
                                }
                                else
                                {
                                    LimInf = NPts;
                                }
                                LimSup = TecnLayer.poligono.limites[Prt];
                                VertexArray = new PointF[LimInf - LimSup];
                                for (int I1 = LimSup; I1 < NPts && I1 < LimInf; I1++)
                                {
                                    PointArray[I1].X = (float)TecnLayer.poligono.puntos[I1].X;
                                    PointArray[I1].Y = (float)TecnLayer.poligono.puntos[I1].Y;
                                }
                                //estos son los vertices del anillo correspondiente.
                        
                                int J;
                                LimSup = TecnLayer.poligono.limites[Prt];
                                for (J = 0; LimSup < NPts && LimSup < LimInf; LimSup++)
                                {
                                    VertexArray[J].X = (float)(((double)PointArray[LimSup].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                    VertexArray[J].Y = (float)(((double)PointArray[LimSup].Y - Center.Y) * viewScale + (viewHeight / 2));
                                    J++;
                                }

                                // Same vertex steps as the first pass. Only the fill brush changes
                                // to SelectedColor, and the outline stays black.
                                g.FillPolygon(SelectedColor, VertexArray);
                                g.DrawPolygon(System.Drawing.Pens.Black, VertexArray);
                                Prt++;
                            }
                        }//poligon
                        if (TecnLayer.tipo == Shape_Tipo.PolygonZ)
                        {
                            PointArray = new PointF[TecnLayer.poligonoZ.puntos.Count()];
                            int NPts = PointArray.Count();
                            int NPrts = TecnLayer.poligonoZ.partes;
                            int Prt = 0;
                            int LimInf = NPts;
                            int LimSup = TecnLayer.poligonoZ.limites[Prt];
                            while (Prt < NPrts)
                            {
                                if (Prt < NPrts - 1)
                                {
                                    LimInf = TecnLayer.poligonoZ.limites[Prt + 1];
                                }
                                else
                                {
                                    LimInf = NPts;
                                }
                                LimSup = TecnLayer.poligonoZ.limites[Prt];
                                VertexArray = new PointF[LimInf - LimSup];
                                for (int I1 = LimSup; I1 < NPts && I1 < LimInf; I1++)
                                {
                                    PointArray[I1].X = (float)TecnLayer.poligonoZ.puntos[I1].X;
                                    PointArray[I1].Y = (float)TecnLayer.poligonoZ.puntos[I1].Y;
                                }
                                //estos son los vertices del anillo correspondiente.

                                int J;
                                LimSup = TecnLayer.poligonoZ.limites[Prt];
                                for (J = 0; LimSup < NPts && LimSup < LimInf; LimSup++)
                                {
                                    VertexArray[J].X = (float)(((double)PointArray[LimSup].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                    VertexArray[J].Y = (float)(((double)PointArray[LimSup].Y - Center.Y) * viewScale + (viewHeight / 2));
                                    J++;
                                }

                                // Selected PolygonZ parts get the same SelectedColor fill and
                                // black outline as plain polygons.
                                g.FillPolygon(SelectedColor, VertexArray);
                                g.DrawPolygon(System.Drawing.Pens.Black, VertexArray);
                                Prt++;
                            }
                        }//polygon z


                        //Linea en pantalla
                        if (TecnLayer.tipo == Shape_Tipo.Polyline)
                        {
                            PointArray = new PointF[TecnLayer.plinea.puntos.Count()];
                            int NPts = PointArray.Count();
                            int NPrts = TecnLayer.plinea.partes;
                            int Prt = 0;
                            int LimInf = NPts;
                            Point[] Puntos = new Point[0];
                            int LimSup = TecnLayer.plinea.limites[Prt];
                            while (Prt < NPrts)
                            {
                                if (Prt < NPrts - 1)
                                {
                                    LimInf = TecnLayer.plinea.limites[Prt + 1];
                                }
                                else
                                {
                                    LimInf = NPts;
                                }
                                LimSup = TecnLayer.plinea.limites[Prt];
                                VertexArray = new PointF[LimInf - LimSup];
                                Puntos = new Point[LimInf - LimSup];
                                for (int I1 = LimSup; I1 < NPts && I1 < LimInf; I1++)
                                {
                                    PointArray[I1].X = (float)TecnLayer.plinea.puntos[I1].X;
                                    PointArray[I1].Y = (float)TecnLayer.plinea.puntos[I1].Y;
                                }
                                int J;
                                for (J = 0, LimSup = TecnLayer.plinea.limites[Prt]; LimSup < NPts && LimSup < LimInf; LimSup++)
                                {
                                    VertexArray[J].X = (float)(((double)PointArray[LimSup].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                    VertexArray[J].Y = (float)(((double)PointArray[LimSup].Y - Center.Y) * viewScale + (viewHeight / 2));
                                    Puntos[J].X = System.Convert.ToInt32(VertexArray[J].X);
                                    Puntos[J].Y = System.Convert.ToInt32(VertexArray[J].Y);
                                    J++;
                                }
                                //colocar el grosor de la linea
                                Pen LinePen = new Pen(SelectedColor, (float)selected.ShapeFile.plinezise);
                                // Selected lines keep the width plinezise of layer capa and change
                                // only their colour, so they cover the base line exactly.
                                g.DrawLines(LinePen, Puntos);
                                Prt++;
                            }
                        }//lineas
                        if (TecnLayer.tipo == Shape_Tipo.PolylineZ)
                        {
                            PointArray = new PointF[TecnLayer.plineaZ.puntos.Count()];
                            int NPts = PointArray.Count();
                            int NPrts = TecnLayer.plineaZ.partes;
                            int Prt = 0;
                            int LimInf = NPts;
                            Point[] Puntos = new Point[0];
                            int LimSup = TecnLayer.plineaZ.limites[Prt];
                            while (Prt < NPrts)
                            {
                                if (Prt < NPrts - 1)
                                {
                                    LimInf = TecnLayer.plineaZ.limites[Prt + 1];
                                }
                                else
                                {
                                    LimInf = NPts;
                                }
                                LimSup = TecnLayer.plineaZ.limites[Prt];
                                VertexArray = new PointF[LimInf - LimSup];
                                Puntos = new Point[LimInf - LimSup];
                                for (int I1 = LimSup; I1 < NPts && I1 < LimInf; I1++)
                                {
                                    PointArray[I1].X = (float)TecnLayer.plineaZ.puntos[I1].X;
                                    PointArray[I1].Y = (float)TecnLayer.plineaZ.puntos[I1].Y;
                                }
                                int J;
                                for (J = 0, LimSup = TecnLayer.plineaZ.limites[Prt]; LimSup < NPts && LimSup < LimInf; LimSup++)
                                {
                                    VertexArray[J].X = (float)(((double)PointArray[LimSup].X - Center.X) * Math.Abs(viewScale) + (viewWidth / 2));
                                    VertexArray[J].Y = (float)(((double)PointArray[LimSup].Y - Center.Y) * viewScale + (viewHeight / 2));
                                    Puntos[J].X = System.Convert.ToInt32(VertexArray[J].X);
                                    Puntos[J].Y = System.Convert.ToInt32(VertexArray[J].Y);
                                    J++;
                                }
                                //colocar el grosor de la linea
                                Pen LinePen = new Pen(SelectedColor, (float)selected.ShapeFile.plinezise);
                                // Selected PolylineZ parts are drawn the same way as selected
                                // polylines.
                                g.DrawLines(LinePen, Puntos);
                                Prt++;
                            }
                        }//linea z

                        // Selected points use the same sportsize and the same GetCX and GetCY
                        // mapping as in the first pass, so the highlight circle lies exactly over
                        // the base circle.
                        if (TecnLayer.tipo == Shape_Tipo.Point)
                        {

                            PointF vertex = new PointF();

                            vertex.X = (float)GetCX(TecnLayer.punto.X);
                            vertex.Y = (float)GetCY(TecnLayer.punto.Y);
                            g.FillEllipse(SelectedColor, vertex.X - (sportsize / 2), vertex.Y - (sportsize / 2), sportsize, sportsize);
                        }

                    }
                }
            }

            //requisitos para acabar
            g.Dispose();

            // Either table may be unset, and each one is refreshed only when it exists.
            if (Tabla != null)
                Tabla.Refresh();

            if (TablaSeleccion != null)
                TablaSeleccion.Refresh();
        }


        /// <summary>
        /// Selects parts of layer objetivo. Each tuple in selectoras is (layer index, part index in that layer).
        /// SelTemToTem gives the parts of objetivo that this part selects, and the final selection is
        /// the intersection of all these lists.
        /// </summary>
        public void SelectedPartsByPartsTheme(List<Tuple<int,int>> selectoras,int objetivo)
        {
            // One slot per selecting tuple. Every slot gets filled, because the counter below
            // hands out positions 0 through Count - 1.
            List<int>[] Selecciones = new List<int>[selectoras.Count];
            // The target layer is looked up once and shared by all the parallel calls.
            MapaF.MapLayer TemaObjetivo = SelectedMap.Layers[objetivo];

            int i=0;
            // Each tuple runs on its own pool task, so SelTemToTem runs concurrently with itself
            // for different tuples. ForEach returns only after every tuple is done, so Selecciones
            // is complete below.
            Parallel.ForEach(selectoras, t  =>
            {
                MapaF.MapLayer TemaQueSeleccioa = SelectedMap.Layers[t.Item1];
                // Item1 picks the selecting layer and Item2 the part within it. The result is the
                // list of objetivo parts that this part selects.
                List<int> PartesAQueSoySelecionado = SelectedMap.SelTemToTem(TemaQueSeleccioa, TemaObjetivo, t.Item2);

                // Interlocked gives each task its own slot, but the slots follow finish order, not
                // the order of selectoras. That is harmless, because only the intersection is kept and it
                // does not depend on order.
                int Posicion = Interlocked.Increment(ref i) - 1;
                Selecciones[Posicion] = PartesAQueSoySelecionado;
            }
            );

                // An empty selectoras leaves Selections empty. The selection is then cleared, and
                // ZoomToSelect returns without zooming.
                List<int> Selections =new List<int>();
            //el tema actual
            if (selectoras.Count ==1)
                Selections = Selecciones[0];
            else if (selectoras.Count == 2)
                Selections = Selecciones[0].Where(x => Selecciones[1].Contains(x)).ToList();
            else if (selectoras.Count>2)//en el caso de 3 temas hacemos las comprobaciones. Al igual que si hubiera mas
            {
                // The intersection keeps the items of Selecciones[0] that appear in every later
                // list, in the order of Selecciones[0] and with any duplicates it holds. With [3,
                // 5, 7], [5, 7, 9] and [7, 5] the result is [5, 7]. Slot 0 belongs to whichever
                // task finished first, so the order of the result can change between runs.
                Selections = Selecciones[0].Where(x => Selecciones[1].Contains(x)).ToList();
                // ToList runs each filter at once, so the lambda reads inl before the loop moves
                // it on.
                for (int inl = 2; inl < Selecciones.Length; inl++)
                    Selections = Selections.Where(x => Selecciones[inl].Contains(x)).ToList();
            }

            // The result is stored on SelectedLayer, which is the layer ZoomToSelect reads next.
            // objetivo is used only as the target passed to SelTemToTem. With a single tuple, this
            // list is the same object SelTemToTem returned.
            SelectedMap.SelectedLayer.SelectedParts = Selections;
            // ZoomToSelect ends in Reload when the selection is not empty, and the tables are
            // refreshed only after it returns.
            ZoomToSelect();

            if (Tabla != null)
                Tabla.Refresh();

            if (TablaSeleccion != null)
                TablaSeleccion.Refresh();
        }



        /// <summary>
        /// Hace zoom sobre los elementos seleccionados.
        /// </summary>
        public void ZoomToSelect()
        {
            // An empty selection leaves the view unchanged, skips Reload and leaves look
            // untouched.
            if (SelectedMap.SelectedLayer.SelectedParts.Count < 1)
                return;

            look = true;//pra que no repinte en la resolucion
            List<double> Xs = new List<double>();
            List<double> Ys = new List<double>();
            // i counts the selected parts. Its only use is to detect that exactly one part is
            // selected.
            int i = 0;
            
            foreach (int SelPart in SelectedMap.SelectedLayer.SelectedParts)
            {
                i++;
                // Each part adds its Xmax then its Xmin, and its Ymax then its Ymin. For a single
                // part, Xs[0] is therefore Xmax and Xs[1] is Xmin.
                Xs.Add(SelectedMap.SelectedLayer.ShapeFile.Layers[SelPart].BoudingBox.Xmax);
                Xs.Add(SelectedMap.SelectedLayer.ShapeFile.Layers[SelPart].BoudingBox.Xmin);
                Ys.Add(SelectedMap.SelectedLayer.ShapeFile.Layers[SelPart].BoudingBox.Ymax);
                Ys.Add(SelectedMap.SelectedLayer.ShapeFile.Layers[SelPart].BoudingBox.Ymin);
            }//foreach que halla el add de las selecciones

            //caso donde el elemento seleccionado es solo uno.
            if (i == 1)
            {
                // A single part with no width, such as a point, would give a box of zero size. Its
                // two ends are pulled apart by 0.01% of the coordinate, so X = 1000 becomes 999.9
                // and 1000.1. A coordinate of 0 stays 0, and several selected parts on the same
                // spot are not widened.
                if (Xs[0] == Xs[1])
                {
                    // For a positive coordinate, Xs[0] ends up the smaller value after scaling.
                    // Max and Min below still pick the correct ends.
                    Xs[0] = Xs[0] * 0.9999;
                    Xs[1] = Xs[1] * 1.0001;
                }
                if (Ys[0] == Ys[1])
                {
                    Ys[0] = Ys[0] * 0.9999;
                    Ys[1] = Ys[1] * 1.0001;
                }
            }

            double Xmaxl, Xminl, Ymaxl, Yminl;
            // The new box spans the extremes of all the part boxes. Boxes [0,10]×[0,4] and
            // [20,30]×[2,8] give X from 0 to 30 and Y from 0 to 8.
            Xmaxl = Xs.Max();
            Xminl = Xs.Min();
            Ymaxl = Ys.Max();
            Yminl = Ys.Min();

            //nuevo bounding box
            zoomFactor = 1;
            // zoomFactor goes back to 1, and the constructor receives Xmin, Xmax, Ymin, Ymax in
            // that order.
            BoudingBox = new ShapeRW.bounding(Xminl, Xmaxl, Yminl, Ymaxl);//bounding min y bounding max.

            // Center is the midpoint of the box, (15, 4) in the example above. It is the point the
            // screen formula in OnSelectPartChange maps to the middle of the view.
            Center = new System.Drawing.PointF((float)(Xmaxl + Xminl) / 2, (float)(Ymaxl + Yminl) / 2);

            // look is cleared before Reload, so the flag is off again when the new view is loaded.
            look = false;
            Reload();

        }//ZoomToSelect

        /// <summary>
        /// Does nothing when there is no selected layer. The cleanup it does next depends on
        /// whether Tabla exists.
        /// </summary>
        public void ClearSelectPartsSelectedTheme()
        {
            if (SelectedMap.SelectedLayer != null)
            {
                if (Tabla != null)
                {
                    // Clear empties the SelectedParts list in place, so any other holder of the
                    // same list, such as the caller of SelTemToTem after a single-tuple selection,
                    // sees it empty too.
                    SelectedMap.SelectedLayer.SelectedParts.Clear();
                    // With Tabla set, its row selection is cleared and TablaSeleccion is
                    // refreshed, but Reload is not called on this path.
                    Tabla.ClearSelection();
                    if (TablaSeleccion != null)
                        TablaSeleccion.Refresh();
                }
                else
                {
                    SelectedMap.SelectedLayer.SelectedParts.Clear();
                    // Without Tabla, the map is reloaded instead, so the highlight disappears from
                    // the drawing.
                    Reload();
                }
            }
        }
    }
}
