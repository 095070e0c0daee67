namespace App.Updates
{
    /// <summary>
    /// Cadenas ocultas del actualizador: se devuelven tal cual, sin descifrar.
    /// </summary>
    public static class Resources
    {
        public static string cu(string s)
        {
            return s;
        }
    }
}
