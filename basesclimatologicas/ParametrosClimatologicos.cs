/*
 * Nine climate parameters, from precipitation and temperatures to hail, fog, sky cover and
 * thunderstorms, numbered 0 to 8 in declared order.
 */
namespace basesclimatologicas
{
    public enum parametrosclimatologicos
    {
        Precipitacion,
        Evaporacion,
        Temperatura_Observada,
        Temperatura_Maxima,
        Temperatura_Minima,
        Granizo,
        Neblin,
        Cobertura_de_Cielo,
        Tormentas_Electricas
    }
}
