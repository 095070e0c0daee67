namespace MathLib
{
    /// <summary>
    /// Unidads disponibles - conversion
    /// </summary>
    public enum Unidades
    {
        /// <summary>
        /// Each value is the unit size in metres: 3 Kilometros = 3000.
        /// </summary>
        Metros = 1,
        Kilometros = 1000
    }

}
