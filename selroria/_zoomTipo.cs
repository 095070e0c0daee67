namespace selroria
{
    /// <summary>
    /// Herramienta activa del mapa: qué hacen el clic y el arrastre del ratón
    /// </summary>
    public enum _zoomTipo
    {
        None,
        Pan,
        Select,
        SelectC,
        ZoomMas,
        ZoomMenos,
    }
}
