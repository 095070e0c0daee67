using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EvbeTia
{
    /// <summary>
    /// A control for easy drawing series.
    /// </summary>
    public partial class GraF : UserControl
    {
        /// <summary>
        /// Converts a serie of values to points with Ejex.VMayor and ejey.VMayor limits.
        /// </summary>
        /// <param name="gSerie">The serie.</param>
        /// <returns>A point values array.</returns>
        public Point[] GetSerPgraf(SerieGraf gSerie)
        {
            List<Point> TheList = new List<Point>();
            double[] xValsGraf = GetXSerieGraf(gSerie);
            double[] yValsGraf = GetYSerieGraf(gSerie);
            int i = 0;
            // Xval and Yval are scaled separately, so a count mismatch shows up here; the user
            // gets a message and an empty array is returned.
            if (xValsGraf.Length != yValsGraf.Length)
            {
                MessageBox.Show("No se puede graficar la serie");
                return TheList.ToArray(); // There is a logical mistake.
            }
            while (xValsGraf.Length > i)
            {
                // The cast truncates toward zero, so 12.9 becomes 12 and -0.5 becomes 0.
                int x = (int)xValsGraf[i];
                int y = (int)yValsGraf[i];
                TheList.Add(new Point(x, y));
                i++;
            }
            return TheList.ToArray();
        }

        /// <summary>
        /// Converts a serie of values to points with Ejex.VMayor and ejey.VMayor limits. Only returns points inside borders.
        /// </summary>
        /// <param name="gSerie">The serie.</param>
        /// <returns>A point values array.</returns>
        public Point[] GetSerPgrafLimpia(SerieGraf gSerie)
        {
            List<Point> TheList = new List<Point>();
            double[] xValsGraf = GetXSerieGraf(gSerie);
            double[] yValsGraf = GetYSerieGraf(gSerie);
            int i = 0;
            if (xValsGraf.Length != yValsGraf.Length)
            {
                MessageBox.Show("No se puede graficar la serie");
                return TheList.ToArray(); // There is a logical mistake.
            }
            while (xValsGraf.Length > i)
            {
                // Values are truncated before the bounds test, so the test and the returned point
                // use the same integer coordinates; the Convert calls below do no further
                // rounding.
                double x1 = (int)xValsGraf[i];
                double y1 = (int)yValsGraf[i];
                // Edges are inclusive: a point exactly on AreaGrafico.X + AreaGrafico.Width or AreaGrafico.Y + AreaGrafico.Height is
                // kept.
                if (x1 >= AreaGrafico.X && x1 <= (AreaGrafico.X + AreaGrafico.Width) && y1 >= AreaGrafico.Y && y1 <= (AreaGrafico.Y + AreaGrafico.Height))
                {
                    int x = Convert.ToInt32(x1);
                    int y = Convert.ToInt32(y1);
                    TheList.Add(new Point(x, y));
                }
                i++;
            }
            return TheList.ToArray();
        }

        public double[] GetXSerieGraf(SerieGraf gSerie)
        {
            List<double> xvalsgraf = new List<double>();
            double[] xvals = gSerie.Xval;
            int i = 0;
            while (xvals.Length > i)
            {
                double xval = xvals[i];
                xvalsgraf.Add((GetX(xval)));
                i++;
            }
            return xvalsgraf.ToArray();
        }

        public double[] GetYSerieGraf(SerieGraf gSerie )
        {

            List<double> yvalsgraf = new List<double>();
            double[] yvals = gSerie.Yval;
            int i = 0;
            while (yvals.Length > i)
            {
                double yval = yvals[i];
                yvalsgraf.Add((GetY(yval)));
                i++;
            }
            return yvalsgraf.ToArray();
        }

        /// <summary>
        /// Converts an X value to the limits.
        /// </summary>
        public double GetX(double xVal)
        {
            // A log axis holds decade exponents in VMenor/VMayor, so the value is taken to its
            // exponent first.
            if (Ejex.Escala == escala.Logaritmica)
                xVal = Math.Log10(xVal);
            xVal -= Ejex.VMenor;
            // The result is measured from AreaGrafico.X; with X 60, VMenor 0, VMayor 100 and a
            // width of 400, 25 maps to 160.
            return AreaGrafico.X + xVal * (AreaGrafico.Width / (Ejex.VMayor - Ejex.VMenor));
        }

        /// <summary>
        /// Converts an Y value to the limits.
        /// </summary>
        public double GetY(double yVal)
        {
            if (Ejey.Escala == escala.Logaritmica)
                yVal = Math.Log10(yVal);
            yVal -= Ejey.VMenor;
            // Screen Y grows downward, so the offset is taken up from the bottom edge.
            return AreaGrafico.Y + AreaGrafico.Height - yVal * (AreaGrafico.Height / (Ejey.VMayor - Ejey.VMenor));
        }

        /// <summary>
        /// Rounds a number to the 'roundTo' multiple.
        /// </summary>
        /// <param name="num">The number to round.</param>
        /// <param name="roundTo">The multiple.</param>
        /// <returns>The number rounded.</returns>
        public double roundToMin(double num, double roundTo)
        {
            if (roundTo < 0)
                roundTo = roundTo * -1;

            // A roundTo of zero gives a NaN remainder, so the result is NaN.
            double remainder = num % roundTo;
            if (remainder < 0)
                remainder += roundTo; //Remainder should always be positive.

            // Every branch below returns this value, so the result is always the multiple at or
            // below num: with roundTo 5, 17 gives 15 and -3 gives -5.
            num -= remainder;

            // Ignore when the remainder is less than half of rounding offset.
            if (remainder * 2 < roundTo)
                return num;
            else if (num / roundTo % 2 == 0)
                return num;
            else
                return num;
        }

        /// <summary>
        /// Rounds a number to the 'roundTo' multiple.
        /// </summary>
        /// <param name="num">The number to round.</param>
        /// <param name="roundTo">The multiple.</param>
        /// <returns>The number rounded.</returns>
        public double roundToPlass(double num, double roundTo)
        {
            if (roundTo < 0)
                roundTo = roundTo * -1;

            double remainder = num % roundTo;
            if (remainder < 0)
                remainder += roundTo; //Remainder should always be positive.

            num -= remainder;

            // An exact multiple still goes up one step: with roundTo 5, both 15 and 17 give 20.
            return (num + roundTo);
        }
    }
}
