namespace selroria
{
    /// <summary>
    /// Posición de la etiqueta respecto de su punto; el orden se guarda como entero (TagLayerType.ToBits)
    /// </summary>
    public enum TagAling
    {
        Abajo,
        Izquierda_Abajo,
        Izquierda,
        Izquierda_Arriba,
        Derecha_Abajo,
        Derecha,
        Derecha_Arriba,
        Arriba,
        Aleatorio,
    }
}
