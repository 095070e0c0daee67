/*
 * Nested helper types of GraF. A title carries its own text, font and brush. An axis holds its
 * range, log bounds, division count, scale and grid-line options. Two enums give the axis scale
 * and the orientation.
 */
using System.Drawing;
using System.Windows.Forms;

namespace EvbeTia
{
    public partial class GraF : UserControl
    {
        /// <summary>
        /// Texto de un titulo con su fuente y su brocha.
        /// </summary>
        public class Titulo
        {
            public string Text;
            public Font fuente;
            public Brush brush;

            /// <summary>
            /// Creates a new 14-point bold font and a black brush for each instance; Text stays
            /// null.
            /// </summary>
            public Titulo()
            {
                fuente = new Font("Times New Roman", 14, FontStyle.Bold);
                brush = new SolidBrush(Color.Black);
            }

            public Titulo(string text, Font fuente, Brush brush)
            {
                this.Text = text;
                this.fuente = fuente;
                this.brush = brush;
            }
        }

        /// <summary>
        /// Rango, divisiones, escala y lineas de un eje.
        /// </summary>
        public class Eje
        {
            /// <summary>
            /// Defaults give an axis from 0 to 10, split into 5 divisions on an arithmetic scale,
            /// with both grid-line flags off.
            /// </summary>
            public double VMenor = 0;
            public double VMayor = 10;
            public double MinLog;
            public double MaxLog;
            public int Divisiones = 5;
            public escala Escala = escala.Aritmetica;
            public bool ShowLinesPrincipales;
            public bool ShowLinesSecundarias;
            public Color PrincipalColor = Color.LightGray;
        }

        public enum escala
        {
            Aritmetica,
            Logaritmica
        }

        public enum G_Orientacion
        {
            Horizontal
        }
    }
}
