using System.Drawing;

namespace selroria
{
    /// <summary>
    /// Cursores de las herramientas del mapa (íconos en blanco incrustados en el programa)
    /// </summary>
    internal static class Resource1
    {
        static Icon Carga(string nombre)
        {
            return new Icon(typeof(Resource1).Assembly.GetManifestResourceStream("selroria." + nombre + ".ico"));
        }

        internal static Icon pan { get { return Carga("pan"); } }
        internal static Icon selectc { get { return Carga("selectc"); } }
        internal static Icon mas { get { return Carga("mas"); } }
        internal static Icon menos { get { return Carga("menos"); } }
    }
}
