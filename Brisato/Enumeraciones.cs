/*
 * Declares the fixed sets of choices used across the program: database, fit criterion,
 * distribution, data layout, measured parameter, origin, time step and statistic type. Every
 * member has an explicit number, so stored or converted values keep their meaning even if members
 * are reordered.
 */
namespace Brisato
{
    public enum BasesDatos
    {
        Primaria = 0,
        Secundaria = 1,
    }

    /// <summary>
    /// The numbers 0 to 6 identify the criterion when the value is stored or cast from an int.
    /// </summary>
    public enum CriterioBAj
    {
        ErrorCuadratico = 0,
        Kolmogorov = 1,
        JiCuadrado = 2,
        Alfabetico = 3,
        CoefCalibracion = 4,
        Nash_Sutcliffe = 5,
        Anderson_Darling = 6,
    }

    /// <summary>
    /// Numbering does not follow family grouping: Gamma_3p_ML is 31, placed after the Log_Person
    /// members, and GVE and Goodrich come last, so code must match on these values rather than on
    /// position.
    /// </summary>
    public enum Distribuciones
    {
        Normal = 0,
        Normal_ML = 1,
        LogNormal_2p = 2,
        LogNormal_2p_MV = 3,
        LogNormal_2p_Stigth = 4,
        LogNormal_3p = 5,
        LogNormal_3p_MV = 6,
        LogNormal_2p_Doble = 7,
        LogNormal_2p_MV_Doble = 8,
        LogNormal_2p_Stigth_Doble = 9,
        Gumbel = 10,
        Gumbel_MC = 11,
        Gumbel_MV = 12,
        Gumbel_ML = 13,
        Gumbel_ME = 14,
        Gumbel_Doble_Momentos = 15,
        Gumbel_Doble_MC = 16,
        Gumbel_Doble_MV = 17,
        Gumbel_Doble_ML = 18,
        Gamma_2p = 19,
        Gamma_2p_MV = 20,
        Gamma_2p_ML = 21,
        Gamma_3p = 22,
        Gamma_3p_MV = 23,
        Exponencial_1p = 24,
        Exponencial_2p = 25,
        Exponencial_2p_MV = 26,
        Frechet = 27,
        Frechet_Doble = 28,
        Log_Person_TipoIII = 29,
        Log_Person_TipoIII_MV = 30,
        Gamma_3p_ML = 31,
        GVE = 32,
        Goodrich = 33,
    }

    public enum Forma
    {
        unacolunma = 0,
        multiple = 1,
    }

    /// <summary>
    /// Values 0 to 16; cast integers outside this range still compile but match no member.
    /// </summary>
    public enum Parametro
    {
        Precipitacion = 0,
        Evaporacion = 1,
        Tem_obs = 2,
        Temp_max = 3,
        Temp_min = 4,
        Granizo = 5,
        Neblina = 6,
        Cobertura_Cielo = 7,
        Tormentas_Electricas = 8,
        Evapotranspiracion = 9,
        Vol_Esc = 10,
        PMax24H = 11,
        ExtrapoladoPMax24H = 12,
        ExtrapoladoPMax1H = 13,
        Intensidad = 14,
        Gasto = 15,
        Area_Elevacion = 16,
    }

    public enum Procedencia
    {
        Original = 0,
        Calculada = 1,
        Importada = 2,
    }

    /// <summary>
    /// Temporalidad decides the branch taken in outilers, where Diaria has no branch of its own.
    /// </summary>
    public enum Temporalidad
    {
        Diaria = 0,
        Mensual = 1,
        Anual = 2,
    }

    public enum Tipo
    {
        Totales = 0,
        Maximos = 1,
        Media = 2,
        Minima = 3,
        Diasclluvia = 4,
        Vacios = 5,
        CantidadDatos = 6,
        TormentaConvectiva = 7,
        Max24H = 8,
        Max1H = 9,
    }
}
