namespace MathLib
{
    namespace Basicas
    {
        /// <summary>
        /// Funciones basicas como parsear, convertir, y otras...
        /// </summary>
        public static class Fun
        {
            public static bool IsImpar(int x)
            {
                if (x % 2 == 0)
                    return false;
                else
                    return true;
            }
        }
    }
}
