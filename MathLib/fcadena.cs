/*
 * Two static string helpers: one returns the index just after a character's last occurrence, and
 * the other counts how often a separator repeats at a string's start.
 */
using System;

namespace MathLib
{
    public class fcadena
    {
        #region Posición siguiente a la última aparición de un carácter
        public static int ContarCaracteres(string texto, char caracter)
        {
            // LastIndexOf gives -1 when the character is absent, so the result is then 0; for
            // "a/b/c" and '/' it is 4.
            int posicion = texto.LastIndexOf(caracter) + 1;
            int resultado = posicion;

            return resultado;
        }
        #endregion

        #region Contar cuantas veces se repite un carácter al inicio de un texto
        public static int ContarCaracteresAtInicio(string x, char separador)
        {
            int contador_segmentos = 0;

            foreach (char caracter in x)
            {

                if (caracter == separador)
                {
                    contador_segmentos = contador_segmentos + 1;

                }
                else
                {
                    // Stops at the first other character, so "--a-" with '-' gives 2, and an empty
                    // string gives 0.
                    return contador_segmentos;
                }

            }

            return contador_segmentos;
        }
        #endregion
    }
}
