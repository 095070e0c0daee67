namespace Datos
{
    /// <summary>
    /// Nombres de columnas de las tablas de curvas de nivel; jd devuelve su argumento sin cambios (texto oculto)
    /// </summary>
    public static class ac
    {
        public static string ID = "ID";
        public static string Z = "Z";

        public static string jd(string s)
        {
            return s;
        }
    }
}
