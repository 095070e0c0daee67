/*
 * Redraws the whole chart straight onto the control each time ZoomApp is called. It clears the
 * surface, draws the centred title and the banner, lays out the legend and boxes it, and then
 * sizes the plot area from the space that is left. It then draws the two axis titles, the Y and X
 * scales with major ticks, labels, optional grid lines and minor ticks, and finally each series in
 * its own style from the points GetSerPgrafLimpia returns. The drawing surface, the legend box and
 * the plot area are kept in the fields gr, AreaLeyenda and AreaGrafico. AreaGrafico is rebuilt
 * partway through, so the steps that come before that line still see the rectangle left by the
 * previous draw.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace EvbeTia
{
    public partial class GraF : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Dibuja el gráfico completo sobre el control
        /// </summary>
        public void ZoomApp()
        {
            #region Dibujar Titulo //..............................................>
            // A new title is built on every call from the text, font and brush set by the caller,
            // so the configured title is kept.
            TituloGraf = new Titulo(TituloGraf.Text, TituloGraf.fuente, TituloGraf.brush);
            // The drawing surface is kept in the gr field and cleared to the control's back
            // colour, so nothing from the last draw is left showing under the new one.
            gr = this.CreateGraphics();
            gr.Clear(this.BackColor);

            float ancho;
            float alt;
            int pos = 0;
            int margenInferior;

            //Titulo
            ancho = gr.MeasureString(TituloGraf.Text, TituloGraf.fuente).Width;
            // alt keeps the title font size here, and the legend text below uses half of it as its
            // vertical offset.
            alt = TituloGraf.fuente.Size;
            // Centres the title horizontally. For example, a control 400 wide and a title 120 wide
            // give pos = 200 - 60 = 140.
            pos = (this.Width / 2) - ((int)ancho / 2);
            int posy = 5;
            gr.DrawString(TituloGraf.Text, TituloGraf.fuente, TituloGraf.brush, new Point(pos, posy));
            // The banner goes to the lower left corner, as in Load, so it does not cover the title.
            gr.DrawString("Gráfico generado por SIHIMax V 0.5", new Font(TituloGraf.fuente.FontFamily, 7, FontStyle.Italic), TituloGraf.brush, new Point(0, Height - 21));
            #endregion
            // posy now points just under the title, where the legend box starts.
            posy += TituloGraf.fuente.Height;

            #region Dibujar Leyenda //..............................................>
            int AltoTotalLey = 0;
            int margen = 21;

            // pos is the left edge that the legend and the plot area share. It leaves 21 px of
            // margin, the Y title's font size and 30 px for the Y labels, so a size 10 Y title
            // gives pos = 61.
            pos = margen + (int)TituloY.fuente.Size + 30;

            if (this.SeriesGrafica.Count > 0)
            {
                int colx = pos + 5;
                // coly is the vertical centre of the current legend row, 8 px below the top of the
                // legend box.
                int coly = posy + 5 + 3;

                foreach (SerieGraf ser in this.SeriesGrafica)
                {
                    //Calcular Poscion Horizantal
                    ancho = gr.MeasureString(ser.Name, LeyendFont).Width;

                    // Wrapping is checked against AreaGrafico, which at this point still holds the
                    // plot area from the previous draw. When the next entry would pass its right
                    // edge, the entry moves to a new row 10 px lower.
                    if ((colx + ancho + 5) > AreaGrafico.X + AreaGrafico.Width)
                    {
                        colx = pos + 5;
                        coly += 10;
                    }

                    if (ser.tipo == SerieGraf.Tipo.LineaPoint)//Dibujar Simbolo de Lina con punto en medio
                    {
                        // Line symbols are a 15 px stroke in the series colour and width, and the
                        // name starts 2 px after it at colx + 17.
                        gr.DrawLine(new Pen(new SolidBrush(ser._Color), ser.Whidt), colx, coly, colx + 15, coly);
                        gr.FillEllipse(new SolidBrush(ser._Color), colx + 4, coly - 2, 1, 1);

                        ancho = gr.MeasureString(ser.Name, LeyendFont).Width;
                        gr.DrawString(ser.Name, LeyendFont, TituloY.brush, new Point(colx + 17, coly - (int)(alt / 2)));
                        // Advances past the symbol, the measured name and a 4 px gap, so the next
                        // entry starts there on the same row.
                        colx = colx + 17 + (int)ancho + 4;
                    }
                    else if (ser.tipo == SerieGraf.Tipo.Linea)//Dibujar Simbolo de Lina Simple
                    {
                        gr.DrawLine(new Pen(new SolidBrush(ser._Color), ser.Whidt), colx, coly, colx + 15, coly);

                        ancho = gr.MeasureString(ser.Name, LeyendFont).Width;
                        gr.DrawString(ser.Name, LeyendFont, TituloY.brush, new Point(colx + 17, coly - (int)(alt / 2)));
                        colx = colx + 17 + (int)ancho + 4;
                    }
                    else if (ser.tipo == SerieGraf.Tipo.CurvaPoint)//Dibujar Simbolo de Curva con punto en medio
                    {
                        gr.DrawLine(new Pen(new SolidBrush(ser._Color), ser.Whidt), colx, coly, colx + 15, coly);
                        gr.FillEllipse(new SolidBrush(ser._Color), colx + 4, coly - 2, 2, 2);

                        ancho = gr.MeasureString(ser.Name, LeyendFont).Width;
                        gr.DrawString(ser.Name, LeyendFont, TituloY.brush, new Point(colx + 17, coly - (int)(alt / 2)));
                        colx = colx + 17 + (int)ancho + 4;
                    }
                    else if (ser.tipo == SerieGraf.Tipo.Curva)//Dibujar Simbolo de Curva
                    {
                        gr.DrawLine(new Pen(new SolidBrush(ser._Color), ser.Whidt), colx, coly, colx + 15, coly);

                        ancho = gr.MeasureString(ser.Name, LeyendFont).Width;
                        gr.DrawString(ser.Name, LeyendFont, TituloY.brush, new Point(colx + 17, coly - (int)(alt / 2)));
                        colx = colx + 17 + (int)ancho + 4;
                    }
                    else if (ser.tipo == SerieGraf.Tipo.Barras || ser.tipo == SerieGraf.Tipo.BarrasPoint)// dibujar simbolo de barras traslucido
                    {
                        // Bar symbols are a 5 px wide filled block instead of a line, so the name
                        // starts closer, at colx + 8.
                        gr.FillRectangle(new SolidBrush(ser._Color), colx, coly-5, 5, LeyendFont.Height-3);

                        ancho = gr.MeasureString(ser.Name, LeyendFont).Width;
                        gr.DrawString(ser.Name, LeyendFont, TituloY.brush, new Point(colx + 8, coly - (int)(alt / 2)));
                        colx = colx + 8 + (int)ancho + 4;
                    }
                    else if (ser.tipo == SerieGraf.Tipo.BarraOpaca)// dibujar simbolo de barras opaca
                    {
                        gr.FillRectangle(new SolidBrush(ser._Color), colx, coly - 5, 5, LeyendFont.Height - 3);

                        ancho = gr.MeasureString(ser.Name, LeyendFont).Width;
                        gr.DrawString(ser.Name, LeyendFont, TituloY.brush, new Point(colx + 8, coly - (int)(alt / 2)));
                        colx = colx + 8 + (int)ancho + 4;
                    }
                }
                #region calcular area de representacion
                // The legend height runs from the top of the box to half a legend line below the
                // last row's centre. With one row and a 12 px legend font, that is 8 + 6 = 14 px.
                AltoTotalLey = coly + (LeyendFont.Height / 2) - posy;
                // The box width leaves a right margin of 0.4 × pos. With pos 61 on a control 500
                // wide, the width is 500 - 85 = 415.
                AreaLeyenda = new Rectangle(pos, posy, this.Width - (int)(1.4 * pos), AltoTotalLey);

                gr.DrawRectangle(Pens.Black, AreaLeyenda);
                #endregion
            }
            #endregion
            // Bottom margin for the X labels and X title: 21 px plus the X title's font size plus
            // 10.
            margenInferior = margen + ((int)TituloX.fuente.Size + 10);
            // With no series AltoTotalLey stays 0, so the plot starts 5 px under the title instead
            // of under a legend.
            posy = posy + AltoTotalLey + 5;

            #region Dibujar Titulo de Ejes //..............................................>
            // The plot area fills the space below the legend and keeps margenInferior pixels at the
            // bottom for the X labels and X title.
            AreaGrafico = new Rectangle(pos, posy, this.Width - (int)(1.4 * pos), this.Height - margenInferior - posy);

            // The Y title is measured so it can be centred on the plot area's height.
            ancho = gr.MeasureString(TituloY.Text, TituloY.fuente).Width;
            alt = TituloY.fuente.Size;
            // After a 180° rotation a point (x, y) lands on screen at (-x, -y). The negative
            // coordinates below therefore put the vertical text at x = 10 + font size, left of the
            // Y labels, with the text turned to read upward.
            gr.RotateTransform(180);
            // Adding half the text length to the area's vertical middle centres the rotated title
            // on the plot height.
            posy = AreaGrafico.Y + (AreaGrafico.Height / 2) + ((int)ancho / 2);
            gr.DrawString(TituloY.Text, TituloY.fuente, TituloY.brush, new Point(-10 - ((int)TituloY.fuente.Size), -1 * posy), new StringFormat(StringFormatFlags.DirectionVertical));

            ancho = gr.MeasureString(TituloX.Text, TituloX.fuente).Width;
            alt = TituloX.fuente.Size;
            // A second 180° rotation brings the transform back to its starting orientation before
            // the X title is drawn.
            gr.RotateTransform(180);
            pos = AreaGrafico.X + (AreaGrafico.Width / 2) - ((int)ancho / 2);
            posy = AreaGrafico.Y + AreaGrafico.Height + 20;
            gr.DrawString(TituloX.Text, TituloX.fuente, TituloX.brush, new Point(pos, posy));
            #endregion

            #region Dibujar Leyenda Eje Y //.......................................>

            double val = Ejey.VMenor;
            // divi is the value step between major ticks. Math.Abs keeps the step positive.
            double divi = Math.Abs((Ejey.VMayor - Ejey.VMenor) / Ejey.Divisiones);
            pos = AreaGrafico.X - 5;
            posy = AreaGrafico.Y + AreaGrafico.Height;

            // Both sides are rounded to 5 decimals because val grows by repeated divi/5 additions,
            // and float drift could otherwise drop the last major tick. For example, with range
            // 0..10 and Divisiones 5, majors fall at 0, 2 … 10 with minors every 0.4. A divi of 0
            // (VMenor equal to VMayor) would leave val unchanged, so it is excluded, as in Load.
            while (divi != 0 && Math.Round(val, 5) <= Math.Round(Ejey.VMayor, 5))
            {
                // Maps a value to pixels above the plot bottom as (val - VMenor) × Height / range.
                // The integer height is divided by a double, so no integer truncation occurs
                // before the multiply. With height 200 and range 0..10, val 2 gives 40, so posy
                // sits 40 px above the bottom.
                int posrelat = (int)((val - Ejey.VMenor) * ((AreaGrafico.Height + AreaGrafico.Y - AreaGrafico.Y) / (Ejey.VMayor - Ejey.VMenor)));
                posy = AreaGrafico.Height + AreaGrafico.Y - posrelat;

                gr.DrawLine(Pens.Black, new Point(pos, posy), new Point(pos + 8, posy));

                if (Ejey.ShowLinesPrincipales)
                {
                    // The grid line at value 0 is drawn black and thicker than the others so the
                    // zero level stands out.
                    if (val != 0)
                        gr.DrawLine(new Pen(new SolidBrush(Ejey.PrincipalColor)), new Point(pos + 5, posy), new Point(pos + 5 + AreaGrafico.Width, posy));
                    else
                    {
                        gr.DrawLine(new Pen(new SolidBrush(Color.Black), 1.8F), new Point(pos + 5, posy), new Point(pos + 5 + AreaGrafico.Width, posy));
                    }
                }

                ancho = gr.MeasureString(Math.Round(val, 2).ToString(), fuenteejes).Width;
                // The label is rounded to 2 decimals and right-aligned so it ends at the major
                // tick's left end.
                gr.DrawString(Math.Round(val, 2).ToString(), fuenteejes, TituloX.brush, new Point(Convert.ToInt32(pos - ancho), posy - ((int)fuenteejes.Size)));

                // Moves one minor step forward. The inner block then adds four more minor steps,
                // so the next outer pass lands exactly one divi further on.
                val += divi / 5;

                // This while runs at most once because of the break, so it acts as an if. After
                // the last major, val is already past VMayor, so no minor ticks are drawn beyond
                // the top.
                while (val < Ejey.VMayor)
                {
                    int i = 0;
                    while (i < 4)
                    {
                        posrelat = (int)((val - Ejey.VMenor) * ((AreaGrafico.Height + AreaGrafico.Y - AreaGrafico.Y) / (Ejey.VMayor - Ejey.VMenor)));
                        posy = AreaGrafico.Height + AreaGrafico.Y - posrelat;
                        gr.DrawLine(Pens.Black, new Point(pos + 2, posy), new Point(pos + 5, posy));
                        val += divi / 5;
                        i++;
                    }
                    break;
                }
            }
            #endregion

            #region Dibujar Leyenda Eje x //........................................>

            val = Ejex.VMenor;
            // The X scale follows the same steps as the Y scale, with positions measured rightward
            // from the left edge of the plot.
            divi = Math.Abs((Ejex.VMayor - Ejex.VMenor) / Ejex.Divisiones);
            pos = AreaGrafico.X;
            posy = AreaGrafico.Y + AreaGrafico.Height + 5;

            while (divi != 0 && Math.Round(val, 5) <= Math.Round(Ejex.VMayor, 5))
            {
                // With width 400 and range 0..100, val 25 gives posrelat 100, so the tick sits 100
                // px right of AreaGrafico.X.
                int posrelat = (int)((val - Ejex.VMenor) * ((AreaGrafico.Width + AreaGrafico.X - AreaGrafico.X) / (Ejex.VMayor - Ejex.VMenor)));
                pos = AreaGrafico.X + posrelat;

                // posy is 5 px below the plot bottom, so an 8 px major tick reaches 3 px into the
                // plot. The grid line starts at the bottom edge and runs the full height.
                gr.DrawLine(Pens.Black, new Point(pos, posy), new Point(pos, posy - 8));

                if (Ejex.ShowLinesPrincipales)
                    gr.DrawLine(new Pen(new SolidBrush(Ejex.PrincipalColor)), new Point(pos, posy - 5), new Point(pos, posy - 5 - AreaGrafico.Height));

                ancho = gr.MeasureString(Math.Round(val, 2).ToString(), fuenteejes).Width;
                // X labels are centred under their tick, 1 px below the tick's base.
                gr.DrawString(Math.Round(val, 2).ToString(), fuenteejes, TituloX.brush, new Point(pos - ((int)ancho / 2), posy + 1));

                val += divi / 5;

                while (val < Ejex.VMayor)
                {
                    int i = 0;
                    while (i < 4)
                    {
                        posrelat = (int)((val - Ejex.VMenor) * ((AreaGrafico.Width + AreaGrafico.X - AreaGrafico.X) / (Ejex.VMayor - Ejex.VMenor)));
                        pos = AreaGrafico.X + posrelat;
                        gr.DrawLine(Pens.Black, new Point(pos, posy - 2), new Point(pos, posy - 5));
                        val += divi / 5;
                        i++;
                    }
                    break;
                }
            }
            gr.DrawRectangle(Pens.Black, AreaGrafico);
            #endregion

            #region Dibujar Graficos//......................................>
            
            // Series are drawn in list order, so a later series paints over an earlier one.
            foreach (SerieGraf ser in this.SeriesGrafica)
            {
                if (ser.tipo == SerieGraf.Tipo.Linea)
                {
                    // Each series has its own empty catch. An exception while building or drawing
                    // one series stops only that series, and the loop goes on to the next one.
                    try
                    {
                        //Dibujar Poligono
                        gr.DrawLines(new Pen(new SolidBrush(ser._Color), ser.Whidt), GetSerPgrafLimpia(ser));

                    }
                    catch { }
                }
                else if (ser.tipo == SerieGraf.Tipo.LineaPoint)
                {
                    try
                    {

                        //generar puntos
                        Point[] puntos = GetSerPgrafLimpia(ser);

                        gr.DrawLines(new Pen(new SolidBrush(ser._Color), ser.Whidt), puntos);
                        foreach (Point pto in puntos)
                        {
                            // Each point gets an 8 px dot centred on it.
                            gr.FillEllipse(new SolidBrush(ser._Color), pto.X - 4, pto.Y - 4, 8, 8);
                        }
                    }
                    catch { }


                }
                else if (ser.tipo == SerieGraf.Tipo.Curva)
                {
                    try
                    {

                        //generar puntos
                        Point[] puntos = GetSerPgrafLimpia(ser);

                        // A tension of 0.2 gives a curve that bends only slightly between points;
                        // 0 would give straight segments.
                        gr.DrawCurve(new Pen(new SolidBrush(ser._Color), ser.Whidt), puntos, 0.2f);
                    }
                    catch { }


                }
                else if (ser.tipo == SerieGraf.Tipo.CurvaPoint)
                {
                    try
                    {

                        //generar puntos
                        Point[] puntos = GetSerPgrafLimpia(ser);

                        gr.DrawCurve(new Pen(new SolidBrush(ser._Color), ser.Whidt), puntos, 0.25f);

                        foreach (Point pto in puntos)
                        {
                            // The marker is a 2 px dot whose box starts 1 px left of and 4 px
                            // above the point.
                            gr.FillEllipse(new SolidBrush(ser._Color), pto.X-1, pto.Y - 4, 2, 2);
                        }
                    }
                    catch { }


                }
                else if (ser.tipo == SerieGraf.Tipo.Barras)
                {
                    //Dibujar barras
                    try
                    {

                        Point[] puntos = GetSerPgrafLimpia(ser);

                        foreach (Point pto in puntos)
                        {
                            // Each bar is 8 px wide, centred on the point, and runs from the point
                            // down to the plot bottom. With AreaGrafico.Y 50, height 200 and pto.Y
                            // 150, the bar is 200 - 100 = 100 px tall and ends at 250.
                            gr.FillRectangle(new SolidBrush(ser._Color), pto.X - 4, pto.Y, 8, AreaGrafico.Height - (pto.Y - AreaGrafico.Y));
                        }

                    }
                    catch { }
                }
                else if (ser.tipo == SerieGraf.Tipo.BarrasPoint)//Dibujar barras+Traslucido+punto en medio
                {
                    //Dibujar barras
                    try
                    {
                        Point[] puntos = GetSerPgrafLimpia(ser);

                        foreach (Point pto in puntos)
                        {
                            gr.FillRectangle(new SolidBrush(ser._Color), pto.X - 4, pto.Y, 8, AreaGrafico.Height - (pto.Y - AreaGrafico.Y));
                            // BarrasPoint also caps each bar with an 8 px dot centred on its top
                            // point.
                            gr.FillEllipse(new SolidBrush(ser._Color), pto.X - 4, pto.Y - 4, 8, 8);
                        }

                    }
                    catch { }
                }
                else if (ser.tipo == SerieGraf.Tipo.BarraOpaca)//Dibujar barras+Opaco
                {
                    //Dibujar barras
                    try
                    {
                        //generar puntos
                        Point[] puntos = GetSerPgrafLimpia(ser);

                        // opac counts how much alpha to take away from the current bar. It starts
                        // at 0, so the first bar keeps the series alpha.
                        int opac = 0;

                        foreach (Point pto in puntos)
                        {
                            // Each later bar loses 25 from the series alpha, floored at 0, so the
                            // bars fade left to right. For example, an alpha of 255 gives 255, 230,
                            // 205 and so on.
                            gr.FillRectangle(new SolidBrush(Color.FromArgb(Math.Max(0, ser._Color.A-opac),ser._Color.R,ser._Color.G,ser._Color.B)), pto.X - 4, pto.Y, 8, AreaGrafico.Height - (pto.Y - AreaGrafico.Y));
                            // The dot on top of each bar uses the full series colour, so it does
                            // not fade with its bar.
                            gr.FillEllipse(new SolidBrush(ser._Color), pto.X - 4, pto.Y - 4, 8, 8);
                            opac += 25;
                        }
                    }
                    catch { }
                }

            }
            #endregion
        }
    }
}
