/*
 * Works out the axis limits and tick divisions for the chart from its series, then paints the
 * whole chart onto the control in one pass: title, legend, axis titles, Y and X scales, plot frame
 * and finally the series. When series exist and the view is not zoomed, the X and Y values of all
 * series are pooled to set the Ejex and Ejey limits and Divisiones; otherwise the axes keep the
 * limits they already hold. The legend's height decides where the plot rectangle AreaGrafico
 * starts, and the scales and series are all mapped into that rectangle, so the steps must run in
 * this order. All drawing goes through the gr field, which is created from the control and cleared
 * to BackColor before anything is painted.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using MathLib;

namespace EvbeTia
{
    public partial class GraF : UserControl
    {
        /// <summary>
        /// Reads SeriesGrafica, IsZoom, the axis objects and the title settings, and writes back
        /// axis limits, Divisiones, AreaLeyenda and AreaGrafico while it draws; it returns nothing.
        /// </summary>
        public void Load()
        {
            //Obtener rangos

            //Calcular Ejes
            double Xmin = 0;
            // These defaults of 0 and 10 stay in place when there are no series or the chart is
            // zoomed, and in that case they are what the log-axis limits below are built from.
            double Xmax = 10;
            double Ymin = 0;
            double Ymax = 10;
            float StringWidh;
            float Fonth;
            int posx, posy, margen, margenInferior;
            double auxval, delta;

            if (SeriesGrafica.Count > 0)
            {
                // When zoomed, the limits already stored in Ejex and Ejey are kept and none of the
                // range search below runs.
                if (!IsZoom)
                {
                    List<double> valx = new List<double>();
                    bool isx = false;
                    bool isy = false;
                    List<double> valy = new List<double>();
                    bool barras = false;
                    foreach (SerieGraf ser in SeriesGrafica)
                    {
                        //En funcion de tipo de escala de la seccion correspondiente de valores de cada serie 
                        //Encontrar el valor minimo (Para comparar con el donde se comienza a mostrar la grafica y encontrar el inicio de la escala)

                        if (Ejex.Escala == escala.Aritmetica)
                        {
                            // Each pass appends this series' values, so after the loop valx and
                            // valy hold every series' values and Min/Max give the overall range
                            // across all of them.
                            valx = valx.Concat(ser.Xval.ToArray()).ToList();
                            isx = Funciones.IsInt(valx);
                            Xmin = valx.Min() - 1;
                        }
                        if (Ejey.Escala == escala.Aritmetica)
                        {
                            valy = valy.Concat(ser.Yval.ToArray()).ToList();
                            isy = Funciones.IsInt(valy);
                            Ymin = valy.Min() - 1;
                        }
                        // Log values are pooled the same way, so the log range covers every series.
                        if (Ejex.Escala == escala.Logaritmica)
                            valx = valx.Concat(GetLog(ser, 10).Item1).ToList();
                        if (Ejey.Escala == escala.Logaritmica)
                            valy = valy.Concat(GetLog(ser, 10).Item2).ToList();
                        // Any bar-type series sets barras, which later pulls the Y axis minimum
                        // down to zero so bars grow from a zero baseline.
                        if (ser.tipo == SerieGraf.Tipo.Barras || ser.tipo == SerieGraf.Tipo.BarrasPoint)
                            barras = true;
                        if (ser.tipo == SerieGraf.Tipo.BarraOpaca)
                            barras = true;
                    }
                    // Values that are all equal (a constant series or a single point) have no range,
                    // so one unit is opened on each side; else the step and the axis span are zero.
                    if (valx.Max() == valx.Min()) valx.AddRange(new[] { valx.Min() - 1, valx.Max() + 1 });
                    if (valy.Max() == valy.Min()) valy.AddRange(new[] { valy.Min() - 1, valy.Max() + 1 });
                    //Verificar que los valores de los ejes tengan proporciones validas (maximo 10):
                    double rango = roundToPlass(valx.Max() - valx.Min(), 2);
                    // The step search starts at 10000 and divides by ten until the step is no more
                    // than 0.3 of the X range. Example: rango 47 gives 10000, 1000, 100 (ratios
                    // above 0.3), then 10 (ratio 0.213), so the step is 10. A range above about
                    // 33334 leaves the step at 10000.
                    auxval = 10000;

                    delta = auxval / rango;
                    while (delta > 0.3)
                    {
                        auxval /= 10;
                        delta = auxval / rango;
                    }
                    Xmin = valx.Min(); Xmax = valx.Max(); Ymax = valy.Max(); Ymin = valy.Min();
                    if (barras)
                        Ejex.VMenor = 0;
                    // roundToMin and roundToPlass receive the step as their second argument; the
                    // 0.98 and 1.02 factors widen the X range by about 2% on each side before
                    // rounding.
                    Ejex.VMenor = roundToMin(0.98 * valx.Min(), auxval);
                    Ejex.VMayor = roundToPlass(valx.Max() * 1.02, auxval);
                    // From here auxval no longer holds the step but the number of steps that fit
                    // in the rounded X span.
                    auxval = (Ejex.VMayor - Ejex.VMenor) / auxval;
                    //Verificar que los valores del intervalo sean al menos de 10 para que se vean bien las divisiones
                    if (auxval >= 10)
                    {
                        // The division count is read from the leading digits of the step count's
                        // text. Example: 23.5 becomes "23.5", whose first two characters give 23,
                        // and the cap below then lowers it to 14; 7.2 gives 7.
                        string num = auxval.ToString();
                        Ejex.Divisiones = Convert.ToInt32(num.Substring(0, 2));
                    }
                    else
                        Ejex.Divisiones = Convert.ToInt32(auxval.ToString().Substring(0, 1));
                    // Short spans get four divisions per step instead. Example: 3 steps give 12
                    // divisions.
                    if (auxval < 5)
                        Ejex.Divisiones = 4 * (int)auxval;
                    if (Ejex.Divisiones > 14)
                    {
                        Ejex.Divisiones = 14;
                    }
                    // The rounded limits computed above were used only to count Divisiones; the X
                    // axis itself now gets the raw data extremes.
                    Xmin = valx.Min();
                    Xmax = valx.Max();
                    Ymax = valy.Max();
                    Ymin = valy.Min();
                    Ejex.VMenor = Xmin;
                    Ejex.VMayor = Xmax;
                    Ejey.VMenor = Ymin;
                    Ejey.VMayor = Ymax;

                    //Verificar que los valores de los ejes tengan proporciones validas (maximo 10):
                    rango = valy.Max() - valy.Min();
                    // The Y step search stops at the first power of ten not larger than the range.
                    // Example: a range of 5 passes 10000 down to 10 (ratio 2) and stops at 1
                    // (ratio 0.2).
                    auxval = 10000;

                    delta = auxval / rango;
                    while (delta > 1)
                    {
                        auxval /= 10;
                        delta = auxval / rango;
                    }
                    // With bars the minimum is replaced by 0 before the final rounding, so the Y
                    // division count covers the span from zero up to 5% above the largest value.
                    Ejey.VMenor = roundToMin(valy.Min() * .99, 2);
                    if (barras)
                        Ejey.VMenor = 0;
                    Ejey.VMenor = roundToMin(0.98 * Ejey.VMenor, auxval);
                    Ejey.VMayor = roundToPlass(valy.Max() * 1.05, auxval);
                    // As on X, auxval becomes the number of steps in the rounded Y span.
                    auxval = (Ejey.VMayor - Ejey.VMenor) / auxval;
                    //Verificar que los valores del intervalo sean al menos de 10 para que se vean bien las divisiones
                    if (auxval >= 10)
                    {
                        string num = auxval.ToString();
                        Ejey.Divisiones = Convert.ToInt32(num.Substring(0, 2));
                    }
                    else
                        Ejey.Divisiones = Convert.ToInt32(auxval.ToString().Substring(0, 1));
                    // The Y axis uses two divisions per step for short spans, where the X axis
                    // uses four.
                    if (auxval < 5)
                        Ejey.Divisiones = 2 * (int)auxval;
                    if (Ejey.Divisiones > 14)
                    {
                        Ejey.Divisiones = 14;
                    }
                    Xmin = valx.Min();
                    Xmax = valx.Max();
                    Ymax = valy.Max();
                    Ymin = valy.Min();
                    // Repeats the reset done after the X block. The same raw limits are set again,
                    // so the axes span exactly the data when not zoomed, except that bars start the
                    // Y axis at 0 (or lower), so the smallest bar keeps its height.
                    Ejex.VMenor = Xmin;
                    Ejex.VMayor = Xmax;
                    Ejey.VMenor = barras ? Math.Min(0, Ymin) : Ymin;
                    Ejey.VMayor = Ymax;
                }
            }

            // A log axis stores its limits as exponents. GetMinLog and GetMaxLog get the extremes
            // widened by 3%. Example: MinLog 1 and MaxLog 1000 give VMenor 0 and VMayor 3, and the
            // scale and mapping code below then works in those exponent units.
            if (Ejex.Escala == escala.Logaritmica)
            {
                Ejex.MinLog = GetMinLog(0.97 * Xmin, 10);
                Ejex.MaxLog = GetMaxLog(1.03 * Xmax, 10);
                Ejex.VMayor = Math.Log10(Ejex.MaxLog);
                Ejex.VMenor = Math.Log10(Ejex.MinLog);
            }
            if (Ejey.Escala == escala.Logaritmica)
            {
                Ejey.MinLog = GetMinLog(0.97 * Ymin, 10);
                Ejey.MaxLog = GetMaxLog(1.03 * Ymax, 10);
                Ejey.VMayor = Math.Log10(Ejey.MaxLog);
                Ejey.VMenor = Math.Log10(Ejey.MinLog);
            }

            // The drawing surface is taken from the control itself and cleared first, so each call
            // replaces whatever the previous call drew.
            gr = this.CreateGraphics();
            gr.Clear(this.BackColor);

            //Crear titulo a la grafica 
            StringWidh = gr.MeasureString(TituloGraf.Text, TituloGraf.fuente).Width;
            Fonth = TituloGraf.fuente.Size;
            // Centers the title horizontally by subtracting half its measured width from the
            // control's midpoint.
            posx = Width / 2 - (int)StringWidh / 2;
            posy = 5;
            gr.DrawString(TituloGraf.Text, TituloGraf.fuente, TituloGraf.brush, new Point(posx, posy));
            // These two fixed lines go at the bottom-left corner, 21 and 12 pixels above the
            // control's lower edge, in a 7 point italic face of the title font.
            gr.DrawString("Sistema de Informacion Hidrologico", new Font(TituloGraf.fuente.FontFamily, 7, FontStyle.Italic), TituloGraf.brush, new Point(0, Height - 21));
            gr.DrawString("para Intensidades Maximas", new Font(TituloGraf.fuente.FontFamily, 7, FontStyle.Italic), TituloGraf.brush, new Point(0, Height - 12));
            // posy moves below the title, and the legend box starts there.
            posy += TituloGraf.fuente.Height;

            //Crear leyenda a la izq
            int posyLey = 0;
            margen = 21;
            // The left margin leaves room for the rotated Y title and for the Y scale labels,
            // which are drawn to the left of the plot.
            posx = margen + (int)TituloY.fuente.Size + 30;

            //Determinar medidas del recuadro de la leyenda
            if (SeriesGrafica.Count > 0) 
            {
                // Legend entries are placed left to right starting 5 pixels inside the box, with
                // the first row 8 pixels below its top.
                int posx2 = posx + 5;
                int posy2 = posy + 8;
                foreach (SerieGraf ser in SeriesGrafica)
                {
                    // The name is measured first so the wrap test can check whether the entry
                    // fits. AreaGrafico still holds the plot area from the previous call at this
                    // point, because it is reassigned only after the legend is done.
                    StringWidh = gr.MeasureString(ser.Name, LeyendFont).Width;
                    //Si el nombre del graf rebasa el cuadro borde
                    if (posx2 + StringWidh + 5 > AreaGrafico.X + AreaGrafico.Width)
                    {
                        // Wrapping returns to the box's left side and moves down one 10 pixel row.
                        posx2 = posx + 5;
                        posy2 += 10;
                    }
                    if (ser.tipo == SerieGraf.Tipo.LineaPoint)
                    {
                        // Line entries show a 15 pixel sample line in the series colour and width;
                        // the name starts 17 pixels from the entry's start.
                        gr.DrawLine(new Pen(ser._Color, ser.Whidt), posx2, posy2, posx2 + 15, posy2);
                        gr.FillEllipse(new SolidBrush(ser._Color), posx2 + 4, posy2 - 4, 6, 7);
                        StringWidh = gr.MeasureString(ser.Name, LeyendFont).Width;
                        // Fonth still holds the title font size set above, and half of it is used
                        // to raise the name text level with the sample line.
                        gr.DrawString(ser.Name, LeyendFont, TituloY.brush, new Point(posx2 + 17, posy2 - (int)(Fonth / 2)));

                        // The next entry starts 4 pixels after this entry's name.
                        posx2 = posx2 + 17 + (int)StringWidh + 4;

                    }else
                    if (ser.tipo == SerieGraf.Tipo.Linea)
                    {
                        gr.DrawLine(new Pen(ser._Color, ser.Whidt), posx2, posy2, posx2 + 15, posy2);
                        StringWidh = gr.MeasureString(ser.Name, LeyendFont).Width;
                        gr.DrawString(ser.Name, LeyendFont, TituloY.brush, new Point(posx2 + 17, posy2 - (int)(Fonth / 2)));

                        posx2 = posx2 + 17 + (int)StringWidh + 4;

                    }
                    else if (ser.tipo == SerieGraf.Tipo.CurvaPoint)
                    {
                        gr.DrawLine(new Pen(ser._Color, ser.Whidt), posx2, posy2, posx2 + 15, posy2);
                        // The dot's size grows with the series line width, so it stays visible on
                        // top of a thick sample line.
                        gr.FillEllipse(new SolidBrush(ser._Color),posx2+8-ser.Whidt-2,posy2-2,ser.Whidt+4,ser.Whidt+4);
                        StringWidh = gr.MeasureString(ser.Name, LeyendFont).Width;
                        gr.DrawString(ser.Name, LeyendFont, TituloY.brush, new Point(posx2 + 17, posy2 - (int)(Fonth / 2)));

                        posx2 = posx2 + 17 + (int)StringWidh + 4;

                    }else 
                    if (ser.tipo == SerieGraf.Tipo.Curva)
                    {
                        gr.DrawLine(new Pen(ser._Color, ser.Whidt), posx2, posy2, posx2 + 15, posy2);
                        StringWidh = gr.MeasureString(ser.Name, LeyendFont).Width;
                        gr.DrawString(ser.Name, LeyendFont, TituloY.brush, new Point(posx2 + 17, posy2 - (int)(Fonth / 2)));

                        posx2 = posx2 + 17 + (int)StringWidh + 4;

                    }
                    else if (ser.tipo == SerieGraf.Tipo.Barras || ser.tipo == SerieGraf.Tipo.BarrasPoint)
                    {
                        // Bar entries show a 5 pixel wide colour swatch instead of a line, and
                        // their names start 8 pixels from the entry's start.
                        gr.FillRectangle(new SolidBrush(ser._Color), posx2, posy2-5, 5, LeyendFont.Height - 3);
                        StringWidh = gr.MeasureString(ser.Name, LeyendFont).Width;
                        gr.DrawString(ser.Name, LeyendFont, TituloY.brush, new Point(posx2 + 8, posy2 - (int)(Fonth / 2)));

                        posx2 = posx2 + 8 + (int)StringWidh + 4;
                    }
                    else if (ser.tipo == SerieGraf.Tipo.BarraOpaca)
                    {
                        gr.FillRectangle(new SolidBrush(ser._Color), posx2, posy2-5, 5, LeyendFont.Height - 3);
                        StringWidh = gr.MeasureString(ser.Name, LeyendFont).Width;
                        gr.DrawString(ser.Name, LeyendFont, TituloY.brush, new Point(posx2 + 8, posy2 - (int)(Fonth / 2)));

                        posx2 = posx2 + 8 + (int)StringWidh + 4;
                    }


                }
                // The legend height runs from the box top to half a font height below the last
                // row, so the wrapped rows set how far down the plot starts.
                posyLey = posy2 + LeyendFont.Height/2 - posy;//Antes de aqui se dibuja la leyenda
                // The legend box has the same left edge and width as the plot area built below.
                AreaLeyenda = new Rectangle(posx, posy, this.Width - (int)(1.4 * posx), posyLey);
                gr.DrawRectangle(Pens.Black, AreaLeyenda);

            }//if de leyenda

            //Crear Titulo a la izquierda de la grafica
            margenInferior = margen + (int)TituloX.fuente.Size + 10;
            // The plot starts 5 pixels below the legend; with no series posyLey stays 0 and the
            // plot starts right under the title.
            posy = posy + posyLey + 5;

            // The bottom margin, margenInferior, leaves room for the X scale labels and the X title.
            AreaGrafico = new Rectangle(posx, posy, this.Width - (int)(1.4 * posx), this.Height - margenInferior - posy);


            StringWidh = gr.MeasureString(TituloY.Text, TituloY.fuente).Width;
            Fonth = TituloY.fuente.Size;
            
            // Drawing is rotated 180 degrees, so the negative coordinates below land at positive
            // screen positions. Together with the vertical text direction, this makes the Y title
            // read from bottom to top.
            gr.RotateTransform(180);
            // Adding half the string width to the plot's vertical midpoint centers the rotated
            // title along the plot's height.
            posy = AreaGrafico.Y + AreaGrafico.Height/2 + (int)StringWidh/2;
            gr.DrawString(TituloY.Text, TituloY.fuente, TituloY.brush, new Point(-10-(int)TituloY.fuente.Size, -1 * posy), new StringFormat(StringFormatFlags.DirectionVertical));

            //Crear Titulo en la parte de inferior
            StringWidh = gr.MeasureString(TituloX.Text, TituloX.fuente).Width;
            Fonth = TituloX.fuente.Size;
            
            // The second 180 degree turn brings the total to 360, which restores normal
            // orientation before the X title and everything after it are drawn.
            gr.RotateTransform(180);
            // The X title is centered under the plot, 20 pixels below its bottom edge, clear of
            // the scale labels.
            posx = AreaGrafico.X + AreaGrafico.Width/ 2 - (int)StringWidh/2;
            posy = AreaGrafico.Y + AreaGrafico.Height+20;
            gr.DrawString(TituloX.Text, TituloX.fuente, TituloX.brush, new Point(posx, posy));


            //Crear Escala del eje Y
            auxval = Ejey.VMenor;
            // Major Y ticks are one division apart, starting at VMenor; posx sits 5 pixels left of
            // the plot so ticks can reach across its edge.
            delta = Math.Abs((Ejey.VMayor - Ejey.VMenor) / Ejey.Divisiones);
            posx = AreaGrafico.X - 5;
            posy = AreaGrafico.Y + AreaGrafico.Height;
            if (Ejey.Escala == escala.Aritmetica)
            {
                // Rounding both sides to 5 decimals lets the last tick be drawn even when repeated
                // additions leave auxval a tiny bit above VMayor. The delta check stops an endless
                // loop when the span is zero.
                while (delta != 0 && Math.Round(auxval, 5) <= Math.Round(Ejey.VMayor, 5))
                {
                    // Maps a value to pixels measured up from the plot's bottom. Example: VMenor
                    // 0, VMayor 100, height 300 and value 25 give posrelat 75, so the tick sits 75
                    // pixels above the bottom.
                    int posrelat = (int)((auxval - Ejey.VMenor) * ((AreaGrafico.Height + AreaGrafico.Y - AreaGrafico.Y) / (Ejey.VMayor - Ejey.VMenor)));
                    posy = AreaGrafico.Height + AreaGrafico.Y - posrelat;
                    //Si deben existir lineas que recorran la grafica
                    if (Ejey.ShowLinesPrincipales)
                    {
                        //Si Esta en la linea 0 entonces dibuja una diferente
                        if (auxval == 0)
                        {

                            // A value of exactly zero gets a thicker black line, to stand out as
                            // the baseline.
                            gr.DrawLine(new Pen(new SolidBrush(Color.Black), 1.8f), new Point(posx+5, posy), new Point(posx + 5 + AreaGrafico.Width, posy));

                        }
                        else
                            gr.DrawLine(new Pen(new SolidBrush(Ejey.PrincipalColor)), new Point(posx+5, posy), new Point(posx + 5 + AreaGrafico.Width, posy));
                    }
                    // Major ticks run from 5 pixels outside the plot edge to 3 pixels inside it;
                    // the label is right aligned against the tick and raised by the font size.
                    gr.DrawLine(Pens.Black, new Point(posx, posy), new Point(posx + 8, posy));
                    StringWidh = gr.MeasureString(Math.Round(auxval,2).ToString(), fuenteejes).Width;
                    gr.DrawString(Math.Round(auxval, 2).ToString(), fuenteejes, TituloX.brush, new Point(Convert.ToInt32(posx - StringWidh), posy - (int)fuenteejes.Size));
                    // Four minor ticks follow, each a fifth of a division apart, so together with
                    // this step auxval advances one whole division per pass.
                    auxval += delta/5;
                    if (auxval < Ejey.VMayor)
                    {
                        for (int ii = 0; ii < 4; ii++)
                        {
                            //Obtener posy en base al auxval
                            posrelat = (int)((auxval - Ejey.VMenor) * ((AreaGrafico.Height + AreaGrafico.Y - AreaGrafico.Y) / (Ejey.VMayor - Ejey.VMenor)));
                            posy = AreaGrafico.Height + AreaGrafico.Y - posrelat;
                            gr.DrawLine(Pens.Black, new Point(posx + 2, posy), new Point(posx + 7, posy));
                            auxval += delta / 5;
                        }
                    }
                }

            }
            // On a log axis auxval is an exponent. Ticks follow GetNextLogVal in real values and
            // are mapped back with Log10; aux carries the real value, since 10^Log10(0.3) is not exactly 0.3.
            if (Ejey.Escala == escala.Logaritmica)
            {
                // aux is the real value and auxval is its exponent. Each tick gets a short mark
                // and an optional grid line, and only values that IsCloseLogVal accepts get a
                // label, a longer tick and a principal line.
                double aux = Antilog(auxval, 10);
                while (Math.Round(auxval, 5) <= Math.Round(Ejey.VMayor, 5))
                {
                    int posrelat = (int)((auxval - Ejey.VMenor) * ((AreaGrafico.Height + AreaGrafico.Y - AreaGrafico.Y) / (Ejey.VMayor - Ejey.VMenor)));
                    posy = AreaGrafico.Height + AreaGrafico.Y - posrelat;
                    //Si deben existir lineas que recorran la grafica
                    if (Ejey.ShowLinesSecundarias)
                    {
                        //Si Esta en la linea 0 entonces dibuja una diferente
                        if (auxval == 0)
                        {
                            
                            gr.DrawLine(new Pen(new SolidBrush(Color.Black), 1.8f), new Point(posx + 5, posy), new Point(posx + 5 + AreaGrafico.Width, posy));

                        }
                        else
                            gr.DrawLine(new Pen(new SolidBrush(Ejey.PrincipalColor)), new Point(posx + 5, posy), new Point(posx + 5 + AreaGrafico.Width, posy));
                    }
                    gr.DrawLine(Pens.Black, new Point(posx + 2, posy), new Point(posx + 7, posy));
                    if (IsCloseLogVal(aux))
                    {
                        if (Ejey.ShowLinesPrincipales)
                        {
                            //Si Esta en la linea 0 entonces dibuja una diferente
                            if (auxval == 0)
                            {
                                gr.DrawLine(new Pen(new SolidBrush(Color.Black), 1.8f), new Point(posx + 5, posy), new Point(posx + 5 + AreaGrafico.Width, posy));
                            }
                            else
                                gr.DrawLine(new Pen(new SolidBrush(Ejey.PrincipalColor)), new Point(posx + 5, posy), new Point(posx + 5 + AreaGrafico.Width, posy));
                        }
                        // Log labels show the real value, not the exponent, rounded to 4 decimals.
                        StringWidh = gr.MeasureString(Math.Round(aux, 4).ToString(), fuenteejes).Width;
                        gr.DrawString(Math.Round(aux, 4).ToString(), fuenteejes, TituloX.brush, new Point(Convert.ToInt32(posx - StringWidh), posy - (int)fuenteejes.Size));
                        gr.DrawLine(Pens.Black, new Point(posx, posy), new Point(posx + 9, posy));
                    }

                    // The next tick comes from GetNextLogVal on the real value, and its exponent
                    // is recomputed for the loop test and the mapping.
                    aux = GetNextLogVal(aux);
                    auxval = Math.Log10(aux);
                }

            }//If del eje y logaritmico

            //Crear escala del eje horizontal
            auxval = Ejex.VMenor;
            // The X scale follows the same pattern as Y. Ticks start at the plot's left edge, and
            // labels hang 5 pixels below the plot.
            delta = Math.Abs((Ejex.VMayor - Ejex.VMenor) / Ejex.Divisiones);
            posx = AreaGrafico.X;
            posy = AreaGrafico.Y + AreaGrafico.Height + 5;

            if (Ejex.Escala == escala.Aritmetica)
            {
                // The same 5 decimal rounding and zero-delta guard apply as on the Y scale.
                while (delta != 0 && Math.Round(auxval, 5) <= Math.Round(Ejex.VMayor, 5))
                {
                    // Maps a value to pixels measured right from the plot's left edge. Example:
                    // VMenor 0, VMayor 10, width 400 and value 2.5 give 100 pixels.
                    int posrelat = (int)((auxval - Ejex.VMenor) * ((AreaGrafico.Width + AreaGrafico.X - AreaGrafico.X) / (Ejex.VMayor - Ejex.VMenor)));
                    posx = AreaGrafico.X + posrelat;
                    //Si deben existir lineas que recorran la grafica
                    if (Ejex.ShowLinesPrincipales)
                    {
                        gr.DrawLine(new Pen(new SolidBrush(Ejex.PrincipalColor)), new Point(posx, posy - 5), new Point(posx, posy - 5 - AreaGrafico.Height));
                    }
                    StringWidh = gr.MeasureString(Math.Round(auxval, 2).ToString(), fuenteejes).Width;
                    // X labels are centered on their tick by shifting them left by half their
                    // measured width.
                    gr.DrawString(Math.Round(auxval, 2).ToString(), fuenteejes, TituloX.brush, new Point(posx - (int)StringWidh / 2, posy + 1));
                    auxval += delta / 5;
                    gr.DrawLine(Pens.Black, new Point(posx, posy), new Point(posx, posy - 8));
                    if (auxval < Ejex.VMayor)
                    {
                        // Four minor ticks at fifths of a division fill the gap up to the next
                        // major tick.
                        for (int ii = 0; ii < 4; ii++)
                        {
                            //Obtener posx en base al auxval
                            posrelat = (int)((auxval - Ejex.VMenor) * ((AreaGrafico.Width + AreaGrafico.X - AreaGrafico.X) / (Ejex.VMayor - Ejex.VMenor)));
                            posx = AreaGrafico.X + posrelat;
                            gr.DrawLine(Pens.Black, new Point(posx, posy - 3), new Point(posx, posy - 7));
                            auxval += delta / 5;
                        }
                    }

                }

            }
            if (Ejex.Escala == escala.Logaritmica)
            {
                // As on the log Y axis, aux holds the real value and auxval the exponent. Only
                // values that IsCloseLogVal accepts are labelled, and every value gets a short
                // tick.
                double aux = Antilog(auxval, 10);
                while (Math.Round(auxval, 5) <= Math.Round(Ejex.VMayor, 5))
                {
                    int posrelat = (int)((auxval - Ejex.VMenor) * ((AreaGrafico.Width + AreaGrafico.X - AreaGrafico.X) / (Ejex.VMayor - Ejex.VMenor)));
                    posx = AreaGrafico.X + posrelat;
                    //Si deben existir lineas que recorran la grafica
                    if (Ejex.ShowLinesSecundarias)
                    {
                        gr.DrawLine(new Pen(new SolidBrush(Ejex.PrincipalColor)), new Point(posx, posy - 5), new Point(posx, posy - 5 - AreaGrafico.Height));
                    }
                    if (IsCloseLogVal(aux))
                    {
                        StringWidh = gr.MeasureString(Math.Round(aux, 2).ToString(), fuenteejes).Width;
                        gr.DrawString(Math.Round(aux, 3).ToString(), fuenteejes, TituloX.brush, new Point(posx - (int)StringWidh / 2, posy + 1));
                        if (Ejex.ShowLinesSecundarias)
                        {
                            gr.DrawLine(new Pen(new SolidBrush(Ejex.PrincipalColor)), new Point(posx, posy - 5), new Point(posx, posy - 5 - AreaGrafico.Height));
                        }
                        gr.DrawLine(Pens.Black, new Point(posx, posy+1), new Point(posx, posy - 8));
                    }
                    // Every log value gets this short tick, labelled or not.
                    gr.DrawLine(Pens.Black, new Point(posx, posy-2), new Point(posx, posy - 7));


                    // Advances to the next real value and recomputes its exponent, which the loop
                    // test compares with VMayor.
                    aux = GetNextLogVal(aux);
                    auxval = Math.Log10(aux);
                }
            }
            // The frame is drawn after the grid lines and before the series, so the series are
            // painted over both.
            gr.DrawRectangle(Pens.Black, AreaGrafico);

            // Each series is drawn according to its tipo, in list order, so later series cover
            // earlier ones. A series whose tipo matches none of the branches is not drawn.
            foreach (SerieGraf ser in SeriesGrafica)
            {
                //Crear graficas
                if (ser.tipo == SerieGraf.Tipo.Linea)
                {
                    // If building the points or drawing throws, the exception is swallowed: the
                    // rest of that series is skipped and the remaining series still draw.
                    try
                    {//Por si quitan la serie
                        gr.DrawLines(new Pen(new SolidBrush(ser._Color), ser.Whidt), GetSerPgrafLimpia(ser));
                    }
                    catch { }
                }

                if (ser.tipo == SerieGraf.Tipo.LineaPoint)
                {
                        //Graficar linea
                        try
                        {
                            Point[] puntos = GetSerPgrafLimpia(ser);
                            gr.DrawLines(new Pen(new SolidBrush(ser._Color), ser.Whidt),puntos);
                            // A dot 8 pixels across is centered on each point, drawn after the
                            // line so it sits on top.
                            foreach (Point pto in puntos)
                            {
                                gr.FillEllipse(new SolidBrush(ser._Color),pto.X-4,pto.Y-4,8,8);
                            }
                        }
                        catch { }//Por si se borra la serie
                 
                }

                if (ser.tipo == SerieGraf.Tipo.Curva)
                {
                    try
                    {//Por si se quitan las series
                        // The low tension keeps the curve close to straight segments between
                        // points; CurvaPoint uses a slightly higher 0.25.
                        gr.DrawCurve(new Pen(new SolidBrush(ser._Color), ser.Whidt), GetSerPgrafLimpia(ser),0.2f);
                    }
                    catch { }
                }
                //Si es tipo curvapoint
                if (ser.tipo == SerieGraf.Tipo.CurvaPoint)
                {
                        //Graficar Curva
                        try
                        {
                            Point[] puntos = GetSerPgrafLimpia(ser);
                            gr.DrawCurve(new Pen(new SolidBrush(ser._Color), ser.Whidt), puntos, 0.25f);
                            foreach (Point pto in puntos)
                            {
                                gr.FillEllipse(new SolidBrush(ser._Color), pto.X - 4, pto.Y - 4, 8, 8);
                            }
                        }
                        catch { }
                   
                }
                //serie tipo barras
                if (ser.tipo == SerieGraf.Tipo.Barras)
                {
                    //Graficar barras
                    try
                    {
                        Point[] puntos = GetSerPgrafLimpia(ser);
                        foreach (Point pto in puntos)
                        {
                            // Each bar is 8 pixels wide, centered on the point, and runs from the
                            // point down to the plot's bottom. Example: a plot top of 50, height
                            // 300 and point Y 200 give a bar 150 pixels tall ending at pixel 350.
                            gr.FillRectangle(new SolidBrush(ser._Color),pto.X-4,pto.Y,8,AreaGrafico.Height-(pto.Y-AreaGrafico.Y));
                        }
                    }
                    catch { }//Por si se se sopleta

                }
                //Serie tipo barraspoint
                if (ser.tipo == SerieGraf.Tipo.BarrasPoint)
                {
                    //Graficar barras
                    try
                    {
                        Point[] puntos = GetSerPgrafLimpia(ser);
                        foreach (Point pto in puntos)
                        {
                            gr.FillRectangle(new SolidBrush(ser._Color), pto.X-4, pto.Y, 8, AreaGrafico.Height - (pto.Y-AreaGrafico.Y));
                            // BarrasPoint adds a dot of the same colour at the top of each bar.
                            gr.FillEllipse(new SolidBrush(ser._Color),pto.X-4,pto.Y-4,8,8);
                        }
                    }
                    catch { }//Por si se se sopleta
                }
                //Serie tipo barras opaca
                if (ser.tipo == SerieGraf.Tipo.BarraOpaca)
                {
                    //Graficar barras
                    try
                    {
                        Point[] puntos = GetSerPgrafLimpia(ser);
                        // Each bar in turn is 25 alpha units more transparent than the one before,
                        // and the alpha is clamped at 0.
                        int opac = 0;
                        foreach (Point pto in puntos)
                        {
                            // Example: with alpha 255 the bars get 255, 230, 205 and so on; the
                            // 11th bar gets 5, and the 12th and later bars get 0, which makes them
                            // fully transparent. The dot keeps the series' full colour.
                            gr.FillRectangle(new SolidBrush(Color.FromArgb(Math.Max(0, ser._Color.A - opac), ser._Color.R, ser._Color.G, ser._Color.B)), pto.X - 4, pto.Y, 8, AreaGrafico.Height - (pto.Y-AreaGrafico.Y));
                            gr.FillEllipse(new SolidBrush(ser._Color), pto.X - 4, pto.Y - 4, 8, 8);
                            opac += 25;

                        }
                    }
                    catch { }//Por si se se sopleta

                }
                


            }
        }
    }
}
