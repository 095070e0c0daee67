/*
 * Numbers the twelve months from zero, Ene as 0 through Dic as 11, for zero-based month indexing.
 */
namespace MathLib
{
    /// <summary>
    /// Numeracion de meses
    /// </summary>
    public enum Meses
    {
        Ene = 0,
        Feb = 1,
        Mar = 2,
        Abr = 3,
        May = 4,
        Jun = 5,
        Jul = 6,
        Ago = 7,
        Sep = 8,
        Oct = 9,
        Nov = 10,
        Dic = 11
    }

}
