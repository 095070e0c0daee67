namespace MathLib
{
    /// <summary>
    /// Tipos de sistemas de referencia
    /// </summary>
    public enum SistemaReferencia
    {
        /// <summary>
        /// Geograficas is 0, so it is the default value.
        /// </summary>
        Geograficas,
        UTMWGS84
    }

}
