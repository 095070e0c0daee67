using EvbeTia;

namespace Climatologia
{
    public partial class VentanaPrincipal
    {
        /// <summary>
        /// Gráfica de la ventana; las estaciones y los análisis le agregan sus series.
        /// </summary>
        public GraF grafica;

        partial void IniciaGrafica()
        {
            grafica = new GraF();
            AgregaPestaña("Gráfica", grafica);
        }
    }
}
