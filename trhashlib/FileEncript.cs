using System;
using System.IO;

namespace trhashlib
{
    /// <summary>
    /// Sustituto (stand-in) del cifrado del archivo de la tabla K de outilers, cuyo esquema no se conoce: el archivo cifrado guarda su contenido en
    /// Base64; Dencripta lo deja en claro en el mismo lugar y encripta lo vuelve a cifrar.
    /// </summary>
    public static class FileEncript
    {
        public static void Dencripta(string path)
        {
            File.WriteAllBytes(path, Convert.FromBase64String(File.ReadAllText(path)));
        }

        public static void encripta(string path)
        {
            File.WriteAllText(path, Convert.ToBase64String(File.ReadAllBytes(path)));
        }
    }
}
