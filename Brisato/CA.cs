namespace Brisato
{
    /// <summary>
    /// Tablas de bytes de cadenas ocultas del código; no se descifran: ceros a la longitud que se lee.
    /// </summary>
    public static class CA
    {
        public static byte[] AQPCBjQA = new byte[8];
        public static byte[] BoajqaCB = new byte[20];
        public static byte[] CJbQajk = new byte[28];
        public static byte[] JqaCBa = new byte[40];
    }
}
