namespace ShapeRW
{
    /// <summary>
    /// Tipo de forma con los códigos del archivo shp; los otros nombres son alias del mismo código
    /// </summary>
    public enum Shape_Tipo
    {
        Null = 0,
        Point = 1,
        PolyLine = 3,
        Polygon = 5,
        MultiPoint = 8,
        PolyLineZ = 13,
        PolygonZ = 15,

        Punto = Point,
        MultiPunto = MultiPoint,
        Linea = PolyLine,
        Polilinea = PolyLine,
        Line = PolyLine,
        Polyline = PolyLine,
        Arc = PolyLine,
        LineaZ = PolyLineZ,
        Linea_Z = PolyLineZ,
        PolilineaZ = PolyLineZ,
        LineZ = PolyLineZ,
        PolylineZ = PolyLineZ,
        ArcZ = PolyLineZ,
        Poligono = Polygon,
        Poligon = Polygon,
        PoligonoZ = PolygonZ,
        Poligono_Z = PolygonZ,
    }

    /// <summary>
    /// Orden de los bytes; BitWorker sólo invierte para Big
    /// </summary>
    public enum orden
    {
        Little = 0,
        Big = 1,

        normal = Little,
        BigEndian = Big,
        Alreves = Big,
        Inverso = Big,
    }
}
