/*
 * Holds an integer fraction and evaluates it as a float.
 */
namespace Superficie
{
    public class Racional
    {
        public int numerador ;
        public int denominador;

        public Racional(int numerador, int denominador)
        {
            this.numerador = numerador;
            this.denominador = denominador;
        }

        /// <summary>
        /// A zero denominator gives 0; otherwise the float cast before dividing makes 1/2 give 0.5
        /// instead of 0.
        /// </summary>
        public float Evaluar()
        {
            if (this.denominador == 0)
                return 0;
            else
                return (float)this.numerador / this.denominador;
        }
        


    }
}
