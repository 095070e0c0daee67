/*
 * Holds the rest of the control's state: the title backing field, the series list and the two axis
 * fields that the GraF properties wrap, and the plot and legend rectangles. The size conversion
 * simply defers to the base class.
 */
using System.Collections.Generic;

using System.Windows.Forms;
using System.Drawing;

namespace EvbeTia
{
    public partial class GraF : UserControl
    {
        private GraF.Titulo tituloGraf;

        protected override Size SizeFromClientSize(Size cSize)
        {
            return base.SizeFromClientSize(cSize);
        }

        private Rectangle AreaGrafico;

        private Rectangle AreaLeyenda;

        /// <summary>
        /// Series Grafica
        /// </summary>
        public List<SerieGraf> SeriesGrafica;
        /// <summary>
        /// Eje X 
        /// </summary>
        public Eje Ejex;
        /// <summary>
        /// Eje Y
        /// </summary>
        public Eje Ejey;

    }
}
