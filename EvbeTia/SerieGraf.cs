using System.Drawing;

namespace EvbeTia
{
    /// <summary>
    /// Una serie de la grafica: nombre, tipo de dibujo, color, ancho y valores.
    /// </summary>
    public class SerieGraf
    {
        public enum Tipo
        {
            Linea,
            LineaPoint,
            Curva,
            CurvaPoint,
            Barras,
            BarrasPoint,
            BarraOpaca
        }

        public string Name;
        public Tipo tipo;
        public Color _Color = Color.Black;
        public float Whidt = 1;
        public double[] Xval;
        public double[] Yval;
    }
}
