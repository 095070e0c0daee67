/*
 * English-named set of the same nine parameters in matching order, so each member shares its
 * position with its counterpart.
 */
namespace basesclimatologicas
{
    public enum ParametrosSS
    {
        Precipitation,
        Evaporation,
        ObservedTemperature,
        MaxTemperature,
        MinTemperature,
        Hail,
        Fog,
        SkyCover,
        Thunderstorms
    }
}
