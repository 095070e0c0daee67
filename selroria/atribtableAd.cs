using System.Data;

namespace selroria
{
    /// <summary>
    /// Tabla de atributos de la capa seleccionada del mapa
    /// </summary>
    public class atribtableAd : exartimata.BasicTable
    {
        public DataTable Tabla;
        public bool cargado;
    }
}
