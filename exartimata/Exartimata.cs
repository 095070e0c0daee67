using System.Collections.Generic;

namespace exartimata
{
    /// <summary>
    /// Texts shown to the user, looked up by their plain-text key.
    /// </summary>
    public static class Exartimata
    {
        static readonly Dictionary<string, string> Textos = new Dictionary<string, string>
        {
            { "$selecionaopcion", "Seleccione una opción" },
        };

        public static string GetLanguageValue(string key)
        {
            string texto;
            return Textos.TryGetValue(key, out texto) ? texto : key;
        }
    }
}
