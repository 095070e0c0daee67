namespace selroria
{
    /// <summary>
    /// Textos ocultos del árbol de capas: devuelve su argumento sin cambios
    /// </summary>
    public static class ma
    {
        public static string _(string s)
        {
            return s;
        }
    }
}
