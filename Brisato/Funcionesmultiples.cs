/*
 * Computes summary statistics, gap counts, tables and coefficients for climatological series held
 * as parallel arrays of decimal dates and values, where a date reads as year + month/100 +
 * day/10000 (2001.0305 is 5 March 2001). ProcesaSeriesDiarias and ProcesaSeriesMens split a series
 * into year and month chunks with buscar, keep the periods whose share of data reaches a
 * percentage, and set the rest aside. Several methods get the month by reading the characters
 * after "yyyy." in the date's default string form. Other methods reshape DataTables, pair two
 * series on shared dates, or evaluate piecewise quadratic formulas. The methods read only their
 * arguments and keep no state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MathLib;
using System.Data;
using basesclimatologicas;

namespace Brisato
{
    /// <summary>
    /// Funciones que permiten ejecutar operaciones relacionadas con precipotacion anual
    /// </summary>
    public static partial class FuncionesMultiples
    {

        #region Procesa las Series Diarias
        /// <summary>
        /// Determina los Parametros estadisticos para una Serie Diaria
        /// </summary>
        /// <param name="fechas"></param>
        /// <param name="datos"></param>
        /// <param name="nreg">Numero minimo de datos requeridos al mes</param>
        /// <param name="porc">Porcentaje minimo de datos</param>
        /// <param name="ndec">Numero de decimales</param>
        /// <returns></returns>
        public static List<double[]> ProcesaSeriesDiarias(double[] fechas, double[] datos, int nreg, int porc, int ndec)
        {

            // Returned list of twenty parallel-style arrays; consumers read them by position, so
            // the order of the Add calls at the end must not change.
            List<double[]> serie = new List<double[]>();
            // Working copies: RemoveRange below consumes these lists from the front, and copying
            // keeps the caller's arrays untouched.
            List<double> myfechas = fechas.ToList();
            List<double> mydatos = datos.ToList();
            List<double> DatosL;

            // Monthly accumulators; each accepted month appends one item to every list, except
            // that FechaMaxMes and MaxMes may later get extra items for incomplete months.
            List<double> FechaMes = new List<double>();
            List<double> SumMes = new List<double>();
            List<double> PVacios = new List<double>();
            List<double> FechaMaxMes = new List<double>();
            List<double> MaxMes = new List<double>();
            List<double> MinMes = new List<double>();
            List<double> AveMesP = new List<double>();
            List<double> DatOKMes = new List<double>();
            List<double> DatOK1Mes = new List<double>();
            List<double> NRegMes = new List<double>();

            // Annual accumulators, filled the same way per accepted year; FechaMaxYear and MaxYear
            // may later get extra items for incomplete years.
            List<double> FechaYear = new List<double>();
            List<double> SumYear = new List<double>();
            List<double> VacDatYear = new List<double>();
            List<double> FechaMaxYear = new List<double>();
            List<double> MaxYear = new List<double>();
            List<double> MinYear = new List<double>();
            List<double> AveYearP = new List<double>();
            List<double> DatOKAnual = new List<double>();
            List<double> DatOK1Anual = new List<double>();
            List<double> NRegAnual = new List<double>();

            // Incomplete months (PM) and years (PA) that failed the percentage test keep only
            // their date and maximum here, as candidates for the maxima series.
            List<double> MaxPM = new List<double>();
            List<double> MaxPA = new List<double>();
            List<double> FMaxPM = new List<double>();
            List<double> FMaxPA = new List<double>();

            float porcdatos;
            Tuple<List<double>, List<double>> limpia;
            // With no dates the loop is skipped and twenty empty arrays are returned.
            if (myfechas.Count >= 1)
            {
                double fechaPivote = myfechas[0];
                double fechaFin = myfechas[myfechas.Count - 1];
                int year_a = (int)Math.Truncate(fechaPivote);
                // Month is parsed from two characters at index 5 of the date string, e.g.
                // 2001.0305 gives "03"; this relies on a four-digit year and a dot separator.
                int month = (int)Convert.ToDouble(fechaPivote.ToString().Substring(5, 2));

                // GetDataQ is given copies of the lists and year_a; the number of dates it returns
                // is dropped from the front of both working lists, so the result is handled as a
                // leading block of the input.
                limpia = buscar.GetDataQ(myfechas.ToList(), mydatos.ToList(), year_a);
                List<double> limpiafecha = limpia.Item1;
                List<double> limpiadatos = limpia.Item2;
                myfechas.RemoveRange(0, limpiafecha.Count);
                mydatos.RemoveRange(0, limpiafecha.Count);

                #region Limpia por años
                if (limpiadatos.Count() > 0)
                {
                    // Share of the year's days that have data, rounded to ndec. For 300 values in
                    // a non-leap year with ndec 2: 100 * 300 / 365 = 82.19.
                    if (DateTime.IsLeapYear(year_a) == true)
                    { porcdatos = (float)Math.Round(100d * (limpiadatos.Count() / 366d), ndec); }
                    else
                    {
                        porcdatos = (float)Math.Round(100d * (limpiadatos.Count() / 365d), ndec);
                    }

                    // Years reaching porc get full statistics; others only become candidates for
                    // the annual maxima.
                    if (porcdatos >= porc)
                    {
                        FechaYear.Add(year_a);
                        FechaMaxYear.Add(year_a);
                        SumYear.Add(Math.Round(limpiadatos.Sum(), ndec));
                        MaxYear.Add(Math.Round(limpiadatos.Max(), ndec));
                        // Here the gap percentage is rounded to a whole number, whatever ndec is.
                        VacDatYear.Add(Math.Round(100 - porcdatos));
                        MinYear.Add(Math.Round(limpiadatos.Min(), ndec));
                        // The average is always rounded to two decimals, independent of ndec.
                        AveYearP.Add(Math.Round((limpiadatos.Average()), 2));
                        // DatOKAnual counts values above zero and DatOK1Anual values of at least
                        // one.
                        DatOKAnual.Add(limpiadatos.Where(i => i > 0).Count());
                        DatOK1Anual.Add(limpiadatos.Where(i => i >= 1).Count());
                        NRegAnual.Add(limpiadatos.Count);
                    }
                    else
                    {
                        // Incomplete year: its year and maximum wait for the merge after the loop.
                        FMaxPA.Add(year_a);
                        MaxPA.Add(Math.Round(limpiadatos.Max(), ndec));
                    }
                }
                #endregion

                // Each pass handles one month of the current year block, then moves fechaPivote to
                // the next date to process; the loop ends once the pivot passes the last input
                // date.
                while (fechaPivote <= fechaFin)
                {
                    #region Limpia por Meses
                    // The month's values are taken from the year block and the same count is
                    // removed from its front, so the block is expected in date order with the
                    // current month first.
                    DatosL = buscar.GetDataMensual(limpiafecha, limpiadatos, month);

                    limpiadatos.RemoveRange(0, DatosL.Count);
                    limpiafecha.RemoveRange(0, DatosL.Count);
                    if (DatosL.Count > 0)
                    {
                        // Share of the month's calendar days that have data, not rounded; e.g. 28
                        // values in a 31-day month give 90.32.
                        porcdatos = 100f * ((float)(DatosL.Count()) / (float)(System.DateTime.DaysInMonth(year_a, month)));
                        if (porcdatos >= porc)
                        {
                            // Monthly key is year + month/100: March 2001 gives 2001 + 3/100 =
                            // 2001.03.
                            FechaMes.Add(year_a + month / 100d);
                            FechaMaxMes.Add(year_a + month / 100d);
                            SumMes.Add(Math.Round(DatosL.Sum(), ndec));
                            PVacios.Add(Math.Round((100d - porcdatos), ndec));
                            MaxMes.Add(Math.Round(DatosL.Max(), ndec));
                            MinMes.Add(Math.Round(DatosL.Min(), ndec));
                            AveMesP.Add(Math.Round((DatosL.Average()), ndec));
                            DatOKMes.Add(DatosL.Where(i => i > 0).Count());
                            DatOK1Mes.Add(DatosL.Where(i => i >= 1).Count());
                            NRegMes.Add(DatosL.Count);
                        }
                        else
                        {
                            // Incomplete month: kept only as a candidate for the monthly maxima
                            // merge.
                            FMaxPM.Add(year_a + month / 100d);
                            MaxPM.Add(Math.Round(DatosL.Max(), ndec));
                        }
                    }
                    #endregion

                    // Choose the next pivot: from the remaining input when the year block is used
                    // up, otherwise from the next date still in the block.
                    if (myfechas.Count > 0)
                    {
                        // Year block exhausted: GetDataQ is called on the remaining lists, the
                        // returned count is removed from their front, and the same annual test as
                        // before the loop is applied to the new block.
                        if (limpiadatos.Count == 0)
                        {
                            fechaPivote = myfechas[0];
                            limpia = buscar.GetDataQ(myfechas, mydatos, year_a);
                            limpiafecha = limpia.Item1;
                            limpiadatos = limpia.Item2;
                            myfechas.RemoveRange(0, limpiafecha.Count);
                            mydatos.RemoveRange(0, limpiafecha.Count);
                            if (limpiadatos.Count > 0)
                            {
                                if (DateTime.IsLeapYear(year_a) == true)
                                { porcdatos = (float)Math.Round(100d * (limpiadatos.Count() / 366d), ndec); }
                                else
                                {
                                    porcdatos = (float)Math.Round(100d * (limpiadatos.Count() / 365d), ndec);
                                }

                                if (porcdatos >= porc)
                                {
                                    FechaYear.Add(year_a);
                                    FechaMaxYear.Add(year_a);
                                    SumYear.Add(Math.Round(limpiadatos.Sum(), ndec));
                                    MaxYear.Add(Math.Round(limpiadatos.Max(), ndec));
                                    int diasYear = 365;
                                    if (DateTime.IsLeapYear(year_a)) { diasYear = 366; }
                                    // This path computes the gap percentage from the day count and
                                    // rounds it to ndec; with 300 values in a non-leap year and
                                    // ndec 2: 100 - 100 * 300 / 365 = 17.81.
                                    VacDatYear.Add(Math.Round(100d - 100d * limpiadatos.Count / diasYear, ndec));
                                    MinYear.Add(Math.Round(limpiadatos.Min(), ndec));
                                    AveYearP.Add(Math.Round((limpiadatos.Average()), 2));
                                    DatOKAnual.Add(limpiadatos.Where(i => i > 0).Count());
                                    DatOK1Anual.Add(limpiadatos.Where(i => i >= 1).Count());
                                    NRegAnual.Add(limpiadatos.Count);
                                }
                                else
                                {
                                    FMaxPA.Add(year_a);
                                    MaxPA.Add(Math.Round(limpiadatos.Max(), ndec));
                                }
                            }
                        }
                        else
                        {
                            // Block still has data: the pivot becomes its first remaining date, so
                            // the next pass reads that date's month.
                            fechaPivote = limpiafecha[0];
                        }
                    }
                    else
                    {
                        // No input left beyond the current block.
                        if (limpiadatos.Count == 0)
                        {
                            // With both input and block empty, the pivot moves forward by one year
                            // unit, which lets the loop condition pass fechaFin.
                            fechaPivote++;
                        }
                        else
                        {
                            fechaPivote = limpiafecha[0];
                        }
                    }
                    // Year and month for the next pass are recomputed from the new pivot with the
                    // same string parsing as before the loop.
                    year_a = (int)Math.Truncate(fechaPivote);
                    month = (int)Convert.ToDouble(fechaPivote.ToString().Substring(5, 2));
                }
            }

            // Candidate months whose maximum exceeds the mean of the accepted monthly maxima are
            // merged into the maxima series.
            if (MaxMes.Count > 0)
            {
                // The threshold is computed once before any insertion, so merged candidates do not
                // shift it.
                double porMesPA = MaxMes.Average();
                for (int j = 0; j < FMaxPM.Count; j++)
                {
                    if (MaxPM[j] > porMesPA)
                    {
                        // Insertion point is the number of existing keys below the candidate,
                        // which keeps the keys ascending; e.g. keys [2001.01, 2001.03] and
                        // candidate 2001.02 give pos 1.
                        int pos = FechaMaxMes.Where(p => p < FMaxPM[j]).Count();
                        FechaMaxMes.Insert(pos, FMaxPM[j]);
                        MaxMes.Insert(pos, MaxPM[j]);
                    }
                }
            }
            // Same merge for incomplete years, against the mean of the accepted annual maxima.
            if (MaxYear.Count > 0)
            {
                double porcPA = MaxYear.Average();
                for (int j = 0; j < FMaxPA.Count; j++)
                {
                    if (MaxPA[j] > porcPA)
                    {
                        int pos = FechaMaxYear.Where(p => p < FMaxPA[j]).Count();
                        FechaMaxYear.Insert(pos, FMaxPA[j]);
                        MaxYear.Insert(pos, MaxPA[j]);
                    }
                }
            }
            // Indices 0 to 9 are monthly: dates, sums, gap %, maxima dates, maxima, minima,
            // averages, count >0, count >=1, record count; indices 3 and 4 can be longer than the
            // others.
            serie.Add(FechaMes.ToArray());
            serie.Add(SumMes.ToArray());
            serie.Add(PVacios.ToArray());
            serie.Add(FechaMaxMes.ToArray());
            serie.Add(MaxMes.ToArray());
            serie.Add(MinMes.ToArray());
            serie.Add(AveMesP.ToArray());
            serie.Add(DatOKMes.ToArray());
            serie.Add(DatOK1Mes.ToArray());
            serie.Add(NRegMes.ToArray());
            // Indices 10 to 19 hold the annual statistics in the same order as the monthly ones.
            serie.Add(FechaYear.ToArray());
            serie.Add(SumYear.ToArray());
            serie.Add(VacDatYear.ToArray());
            serie.Add(FechaMaxYear.ToArray());
            serie.Add(MaxYear.ToArray());
            serie.Add(MinYear.ToArray());
            serie.Add(AveYearP.ToArray());
            serie.Add(DatOKAnual.ToArray());
            serie.Add(DatOK1Anual.ToArray());
            serie.Add(NRegAnual.ToArray());

            return serie;
        }
        #endregion

        #region Procesa Series Mendsuales
        /// <summary>
        /// Determina los Parametros estadisticos para una Serie Mensual
        /// </summary>
        /// <param name="fechas"></param>
        /// <param name="datos"></param>
        /// <param name="porc">Porcentaje minimo de datos por año</param>
        /// <param name="ndec">Numero de decimales</param>
        /// <param name="tipoSerie"></param>
        public static List<double[]> ProcesaSeriesMens(double[] fechas, double[] datos, int porc, int ndec, Tipo tipoSerie)
        {

            // Ten arrays are returned for a monthly series, one entry per accepted year, in the
            // order added at the end.
            List<double[]> serie = new List<double[]>();
            // Copies consumed from the front by RemoveRange, leaving the caller's arrays
            // untouched.
            List<double> myfechas = fechas.ToList();
            List<double> mydatos = datos.ToList();

            List<double> SumMes = new List<double>();
            List<double> AveMesP = new List<double>();
            List<double> minMes = new List<double>();
            List<double> FechaMaxPA = new List<double>();
            List<double> maxMes = new List<double>();
            List<double> PVacios = new List<double>();
            List<double> FechaMensPA = new List<double>();
            List<double> NRegsMayor1 = new List<double>();
            List<double> NRegsSum = new List<double>();
            // MaxMesYear receives the record count per accepted year.
            List<double> MaxMesYear = new List<double>();
            // Incomplete years are kept here as candidates for the maxima series.
            List<double> MaxPA = new List<double>();
            List<double> FMaxPA = new List<double>();


            float porMes;
            // With no dates, ten empty arrays are returned.
            if (myfechas.Count >= 1)
            {
                double fecha = myfechas[0];
                double fechaFin = myfechas[myfechas.Count - 1];
                int year_a = (int)Math.Truncate(fecha);
                // fecha starts at the first date and grows by one per pass, so each pass handles
                // one year; years without data still advance the loop.
                while (fecha <= fechaFin)
                {
                    if (myfechas.Count > 0)
                    {
                        // The year's block from GetDataQ is removed from the front of the working
                        // lists by its date count.
                        Tuple<List<double>, List<double>> limpia = buscar.GetDataQ(myfechas.ToList(), mydatos.ToList(), year_a);
                        List<double> limpiafecha = limpia.Item1;
                        List<double> limpiadatos = limpia.Item2;
                        myfechas.RemoveRange(0, limpiafecha.Count);
                        mydatos.RemoveRange(0, limpiafecha.Count);

                        if (limpiadatos.Count() > 0)
                        {

                            // Share of the twelve months present, rounded to ndec; e.g. 9 monthly
                            // values give 100 * 9 / 12 = 75.
                            porMes = (float)Math.Round(100d * (limpiadatos.Count() / 12f), ndec);
                            // Years reaching porc get full statistics; others become candidates
                            // for the maxima.
                            if (porMes >= porc)
                            {
                                FechaMensPA.Add(year_a);
                                FechaMaxPA.Add(year_a);
                                SumMes.Add(Math.Round((limpiadatos.Sum()), ndec));
                                maxMes.Add(Math.Round((limpiadatos.Max()), ndec));
                                // Gap percentage rounded to a whole number; the average below is
                                // rounded to two decimals, whatever ndec is.
                                PVacios.Add(Math.Round(100 - porMes));
                                minMes.Add(Math.Round((limpiadatos.Min()), ndec));
                                AveMesP.Add(Math.Round((limpiadatos.Average()), 2));

                                // NRegsSum counts values above zero, NRegsMayor1 values of at
                                // least one.
                                NRegsSum.Add(limpiadatos.Where(r => r > 0).Count());
                                NRegsMayor1.Add(limpiadatos.Where(r => r >= 1).Count());
                                MaxMesYear.Add(limpiadatos.Count);
                            }
                            else
                            {
                                FMaxPA.Add(year_a);
                                MaxPA.Add(Math.Round((limpiadatos.Max()), ndec));

                            }

                        }
                    }
                    fecha++;
                    year_a = (int)Math.Truncate(fecha);
                }
            }


            // Candidates whose maximum exceeds the mean of accepted maxima are inserted in key
            // order; the mean is taken once before any insertion.
            if (maxMes.Count > 0)
            {
                double porMesPA = maxMes.Average();
                for (int j = 0; j < FMaxPA.Count; j++)
                {
                    if (MaxPA[j] > porMesPA)
                    {
                        // pos is the count of existing years below the candidate, so FechaMaxPA
                        // stays ascending and maxMes stays aligned with it.
                        int pos = FechaMaxPA.Where(p => p < FMaxPA[j]).Count();
                        FechaMaxPA.Insert(pos, FMaxPA[j]);
                        maxMes.Insert(pos, MaxPA[j]);
                    }
                }
            }
            // Output order: years, sums, gap %, maxima years, maxima, minima, averages, count >0,
            // count >=1, record count; indices 3 and 4 can be longer.
            serie.Add(FechaMensPA.ToArray());
            serie.Add(SumMes.ToArray());
            serie.Add(PVacios.ToArray());
            serie.Add(FechaMaxPA.ToArray());
            serie.Add(maxMes.ToArray());
            serie.Add(minMes.ToArray());
            serie.Add(AveMesP.ToArray());
            serie.Add(NRegsSum.ToArray());
            serie.Add(NRegsMayor1.ToArray());
            serie.Add(MaxMesYear.ToArray());
            return serie;
        }
        #endregion

        #region Determina los Vacios expresados en Numero
        /// <summary>
        /// Obtiene el numero de vacios entre el primer y ultimo año, y el maximo alcanzable en una serie
        /// </summary>
        /// <param name="fechas"></param>
        /// <param name="datos"> o cualquier variable </param>
        /// <param name="n"></param>
        /// <returns></returns>
        public static double GetVacNum(double[] fechas, double[] datos, Temporalidad n)
        {
            // Expected count minus datos.Count() gives the number of missing periods between the
            // first and last dates.
            int vnum = 0;
            // fechas must have at least one element; only its first and last dates are used.
            double fechaini = fechas[0];
            double fechafin = fechas[fechas.Count() - 1];

            // With no data the method returns 1 without counting.
            if (datos.Count() > 0)
            {
                switch (n)
                {
                    case Temporalidad.Anual:
                        // Annual: years spanned minus values; e.g. 1990 to 1999 with 8 values
                        // gives 10 - 8 = 2.
                        vnum = (int)fechafin - (int)fechaini + 1 - datos.Count();
                        break;
                    case Temporalidad.Mensual:
                        int yearini = (int)(Math.Truncate(fechaini));
                        int yearfin = (int)(Math.Truncate(fechafin));
                        int years = yearfin - yearini + 1;
                        int ini, fin;
                        // The month is read after "yyyy."; a one-digit string such as 2001.1 (a
                        // dropped trailing zero) is padded to "10", meaning October.
                        if (fechaini.ToString().Length < 7)
                        {
                            ini = Convert.ToInt32((fechaini.ToString().Substring(5, 1)) + "0");
                        }
                        else { ini = Convert.ToInt32(fechaini.ToString().Substring(5, 2)); }
                        if (fechafin.ToString().Length < 7)
                        {
                            fin = Convert.ToInt32((fechafin).ToString().Substring(5, 1) + "0");
                        }
                        else { fin = Convert.ToInt32(fechafin.ToString().Substring(5, 2)); }
                        // Full middle years count 12 months plus the partial first and last years;
                        // e.g. 1990.03 to 1992.10 gives 12 + 10 + 10 = 32 expected months.
                        vnum = (12 * (years - 2)) + (13 - ini) + fin - datos.Count(); ;
                        break;
                    case Temporalidad.Diaria:
                        int yearsd = System.Convert.ToInt32(Math.Truncate(fechaini));
                        int yearfind = System.Convert.ToInt32(Math.Truncate(fechafin));
                        int years1 = yearfind - yearsd + 1;
                        if (fechaini.ToString().Length < 7)
                        {
                            ini = Convert.ToInt32(fechaini.ToString().Substring(5, 1) + "0");
                        }
                        else { ini = Convert.ToInt32(fechaini.ToString().Substring(5, 2)); }
                        if (fechafin.ToString().Length < 7)
                        {
                            fin = Convert.ToInt32((fechafin).ToString().Substring(5, 1) + "0");
                        }
                        else { fin = Convert.ToInt32(fechafin.ToString().Substring(5, 2)); }
                        // Daily expected count approximates 365 days per middle year and 30 days
                        // per month at the ends, using only months; e.g. 1990.03xx to 1991.02xx
                        // gives 0 + (365 - 60) + 60 = 365.
                        vnum = 365 * (years1 - 2) + (365 - ((ini - 1) * 30)) + (fin * 30) - datos.Count();
                        break;
                }
                return vnum;
            }
            else { return 1; }
        }
        #endregion

        #region Determina el Numero de Vacios expresados en %

        /// <summary>
        /// Calcula el procentaje de vacios en una serie
        /// </summary>
        /// <param name="Years"></param>
        /// <param name="Datos"> o cualquier variable</param>
        /// <param name="n"></param>
        /// <returns></returns>
        public static double GetVacPorcentaje(double[] Years, double[] Datos, Temporalidad n)
        {
            // Gaps as a percentage of the expected count, using the same expected-count rules as
            // GetVacNum.
            double Pvacio = 0;
            int vacios = 0;
            int max = 0;

            // Years must have at least one element; only its first and last dates are read.
            double fechaini = Years[0];
            double fechafin = Years[Years.Count() - 1];

            if (Datos.Count() > 0)
            {
                switch (n)
                {
                    case Temporalidad.Anual:
                        // Annual example: 1990 to 1999 with 8 values gives vacios 2 and max 10.
                        vacios = 1 + (int)fechafin - (int)fechaini - Datos.Count();
                        max = 1 + (int)fechafin - (int)fechaini;
                        break;
                    case Temporalidad.Mensual:
                        int yearini = (int)(Math.Truncate(fechaini));
                        int yearfin = (int)(Math.Truncate(fechafin));
                        int years = yearfin - yearini + 1;
                        int ini, fin;
                        // Month parsing pads a one-digit string such as 2001.1 to month 10, as in
                        // GetVacNum.
                        if (fechaini.ToString().Length < 7)
                        {
                            ini = Convert.ToInt32((fechaini.ToString().Substring(5, 1)) + "0");
                        }
                        else { ini = Convert.ToInt32(fechaini.ToString().Substring(5, 2)); }
                        if (fechafin.ToString().Length < 7)
                        {
                            fin = Convert.ToInt32((fechafin).ToString().Substring(5, 1) + "0");
                        }
                        else { fin = Convert.ToInt32(fechafin.ToString().Substring(5, 2)); }
                        // max is the expected number of months and vacios that number minus the
                        // values present.
                        vacios = (12 * (years - 2)) + (13 - ini) + fin - Datos.Count(); ;
                        max = (12 * (years - 2)) + (13 - ini) + fin;
                        break;
                    case Temporalidad.Diaria:
                        int yearsd = System.Convert.ToInt32(Math.Truncate(fechaini));
                        int yearfind = System.Convert.ToInt32(Math.Truncate(fechafin));
                        int years1 = yearfind - yearsd + 1;
                        if (fechaini.ToString().Length < 7)
                        {
                            ini = Convert.ToInt32(fechaini.ToString().Substring(5, 1) + "0");
                        }
                        else { ini = Convert.ToInt32(fechaini.ToString().Substring(5, 2)); }
                        if (fechafin.ToString().Length < 7)
                        {
                            fin = Convert.ToInt32((fechafin).ToString().Substring(5, 1) + "0");
                        }
                        else { fin = Convert.ToInt32(fechafin.ToString().Substring(5, 2)); }
                        // Daily counts use 365 days per middle year and 30 days per month at the
                        // ends.
                        vacios = 365 * (years1 - 2) + (365 - ((ini - 1) * 30)) + (fin * 30) - Datos.Count(); ;
                        max = 365 * (years1 - 2) + (365 - ((ini - 1) * 30)) + (fin * 30);
                        break;
                }
                // 100d forces floating-point division of the two ints; the annual example gives
                // 100 * 2 / 10 = 20.
                Pvacio = 100d * vacios / max;
                // With no data the method returns 0 instead of a percentage.
                return Pvacio;
            }
            else { return 0; }
        }

        #endregion

        #region Genera Serie Limpia

        /// <summary>
        /// Genera  Serie Ordenada por año, mes, dia
        /// </summary>
        /// <param name="tabla"></param>
        /// <param name="tipo"></param>
        /// <returns></returns>
        public static DataTable SerieToColumLimpia(DataTable tabla, Temporalidad tipo)
        {
            // Unpivots a matrix table into two columns, date and value, one row per non-empty
            // cell; empty cells produce no row.
            DataTable table = new DataTable();
            int Dims = tabla.Columns.Count;
            int i = 0;
            // Daily input: column 0 year, column 1 month, columns 2 onward the days of that month.
            if (tipo == Temporalidad.Diaria)
            {
                {

                    table.Columns.Add("Dates", typeof(string));
                    table.Columns[0].MaxLength = 10;
                    table.Columns.Add("Datos", typeof(Double));
                }
                for (i = 0; i < tabla.Rows.Count; i++)
                {
                    int j = 2;

                    // The year is parsed as an integer and then stored as a double, so month/100
                    // and day/10000 add as decimals.
                    double year = Convert.ToInt32(tabla.Rows[i][0].ToString());
                    double month = Convert.ToInt32(tabla.Rows[i][1].ToString());

                    for (j = 2; j < Dims; j++)
                    {
                        string dato = tabla.Rows[i][j].ToString();
                        // A DBNull cell converts to an empty string, so missing values are skipped
                        // here.
                        if (dato != "" && dato != null)
                        {
                            // Column j holds day j - 1, so column 2 is day 1.
                            double day = j - 1;

                            // Example: year 2001, month 3, column 6 (day 5) gives 2001 + 0.03 +
                            // 0.0005 = 2001.0305 before conversion.
                            string fecha = ((year + month / 100) + (Math.Round((day) / 10000, 4))).ToString();
                            fecha = Funciones.FechaSistemToStandard(Convert.ToDouble(fecha));//we calculate  the decimal date on standar decimal date
                            table.Rows.Add(new object[] { fecha, Convert.ToDouble(dato) });
                        }
                    }
                }
            }
            // Monthly input: column 0 year, columns 1 to the last holding months, so column j is
            // month j.
            if (tipo == Temporalidad.Mensual)
            {

                table.Columns.Add("Dates", typeof(string));
                table.Columns[0].MaxLength = 8;
                table.Columns.Add("Datos", typeof(Double));
                for (i = 0; i < tabla.Rows.Count; i++)
                {
                    int j = 1;
                    double year = Convert.ToDouble(tabla.Rows[i][0].ToString());

                    for (j = 1; j < Dims; j++)
                    {
                        string dato = tabla.Rows[i][j].ToString();
                        if (dato != "" && dato != null)
                        {
                            // Column 3 of year 2001 gives 2001 + 3/100 = 2001.03 before
                            // FechaSistemToStandard.
                            string fecha = Funciones.FechaSistemToStandard(Convert.ToDouble((year + j / 100d).ToString()));
                            table.Rows.Add(new object[] { fecha, Convert.ToDouble(dato) });

                        }
                    }


                }
            }

            // Annual input: column 0 year and column 1 value; other columns are ignored.
            if (tipo == Temporalidad.Anual)
            {


                table.Columns.Add("Dates", typeof(double));
                table.Columns.Add("Datos", typeof(Double));
                int j;
                for (i = 0; i < tabla.Rows.Count; i++)
                {
                    j = 1;
                    double year = Convert.ToInt32(tabla.Rows[i][0].ToString());
                    string dato = tabla.Rows[i][j].ToString();
                    if (dato != "" && dato != null)
                        table.Rows.Add(new object[] { year, Convert.ToDouble(dato) });
                }
            }


            // For a tipo matching none of the three branches, the returned table has no columns.
            return table;
        }
        #endregion

        #region ProcesaComun
        /// <summary>
        /// True when indice divided by 1 + mportnl/100 leaves an IEEE remainder of exactly zero;
        /// e.g. indice 3 and mportnl 50 give divisor 1.5 and remainder 0.
        /// </summary>
        public static bool IsDiv(double indice, double mportnl)

        {
            //Determina si es divisor
            double divisor = Math.IEEERemainder(indice, 1 + (mportnl / 100));
            // Exact floating-point comparison: a remainder that is only close to zero returns
            // false.
            if (divisor == 0) { return true; }
            return false;
        }
        #endregion


        #region Correlacion

        /// <summary>
        /// Datos de las dos series en las fechas que ambas tienen
        /// </summary>
        public static Tuple<double[], double[]> GetCoincidencias(Serie serie1, Serie serie2)
        {
            // Pairs values whose dates match exactly as doubles, in serie1's order.
            List<double> d1 = new List<double>();
            List<double> d2 = new List<double>();
            for (int i = 0; i < serie1.Fechas.Length; i++)
            {
                // Array.IndexOf finds only the first equal date in serie2, so a repeated date
                // there always pairs with its first value.
                int j = Array.IndexOf(serie2.Fechas, serie1.Fechas[i]);
                if (j >= 0)
                {
                    d1.Add(serie1.Datos[i]);
                    d2.Add(serie2.Datos[j]);
                }
            }
            return new Tuple<double[], double[]>(d1.ToArray(), d2.ToArray());
        }


        /// <summary>
        /// Determina el coeficiente de correlacion entre dos series
        /// </summary>
        /// <param name="serie1"></param>
        /// <param name="serie2"></param>
        /// <returns></returns>
        public static double GetCorrApSerieXSerie(Serie serie1, Serie serie2)
        {

            // The coefficient is computed only with more than two common dates; otherwise 0 is
            // returned.
            Tuple<double[], double[]> coins = GetCoincidencias(serie1, serie2);

            double a = 0;
            if (coins.Item1.Count() > 2) { a = CalculaCorrelacionL.CalculaCorrelacionAp(coins.Item1, coins.Item2); }

            return a;

        }

        /// <summary>
        /// Determina los coeficientes de regresion lineal de la serie1 sobre la serie2
        /// </summary>
        /// <param name="serie1"></param>
        /// <param name="serie2"></param>
        public static Tuple<double, double> GetCoefCorr(Serie serie1, Serie serie2)
        {

            // With at least one common date the pair comes from GetCoefAlfaBeta, otherwise (0, 0)
            // is returned.
            Tuple<double[], double[]> coins = GetCoincidencias(serie1, serie2);

            Tuple<double, double> corr;
            if (coins.Item1.Count() > 0) { corr = CalculaCorrelacionL.GetCoefAlfaBeta(coins.Item1, coins.Item2); }
            else { corr = (new Tuple<double, double>(0, 0)); }

            return corr;

        }
        #endregion

        /// <summary>
        /// Obtine el mes de una serie mensual /diaria
        /// </summary>
        /// <param name="serie"></param>
        /// <param name="numMonth"></param>
        /// <returns></returns>
        public static double[] GetMes(Serie serie, int numMonth)
        {
            // Collects values whose date string shows month numMonth, keeping their order.
            List<double> datosmes = new List<double>();
            int i = 0, mes = 0;
            // Iterates over serie.Datos.Count() and indexes serie.Fechas with the same i, so
            // Fechas must be at least that long.
            for (i = 0; i < serie.Datos.Count(); i++)
            {
                // A one-digit month string such as 2001.1 is padded to 10, as in GetVacNum.
                if (serie.Fechas[i].ToString().Length < 7)
                {
                    mes = Convert.ToInt32((serie.Fechas[i].ToString().Substring(5, 1) + "0"));

                }
                else { mes = Convert.ToInt32(serie.Fechas[i].ToString().Substring(5, 2)); }
                if (mes == numMonth)
                {
                    datosmes.Add(serie.Datos[i]);
                }

            }
            return datosmes.ToArray();

        }

        /// <summary>
        /// Same filter for plain arrays; here the loop runs over fechas.Count(), so datos must be
        /// at least that long.
        /// </summary>
        public static double[] GetMes(double[] datos, double[] fechas, int mes)
        {
            List<double> datosmes = new List<double>();
            int i = 0, month = 0;
            for (i = 0; i < fechas.Count(); i++)
            {
                if (fechas[i].ToString().Length < 7)
                {
                    month = Convert.ToInt32(fechas[i].ToString().Substring(5, 1) + "0");

                }
                else { month = Convert.ToInt32(fechas[i].ToString().Substring(5, 2)); }
                if (month == mes)
                {
                    datosmes.Add(datos[i]);
                }

            }
            return datosmes.ToArray();

        }

        /// <summary>
        /// Genera SerieOrdenada por año y meses vacio en %
        /// </summary>
        /// <param name="tabla"></param>
        /// <param name="tipo"></param>
        /// <returns></returns>
        public static DataTable SerieToColumMatriz(DataTable tabla, Temporalidad tipo)
        {
            // Pivots a two-column date/value table into a matrix; input with two or fewer columns
            // is returned unchanged.
            DataTable table = new DataTable();
            int Dims = tabla.Columns.Count;
            int i = 0;
            if (Dims > 2)
            {
                if (tipo == Temporalidad.Diaria)
                {
                    {

                        // Daily layout: column 0 the year, column 1 the month number, and columns
                        // 2 to 32 the days, so day d goes to column d + 1.
                        table.Columns.Add("Fecha", typeof(string));
                        table.Columns[0].MaxLength = 20;
                        table.Columns.Add("Ene", typeof(Double));
                        table.Columns.Add("Dia_1", typeof(Double));
                        table.Columns.Add("Dia_2", typeof(Double));
                        table.Columns.Add("Dia_3", typeof(Double));
                        table.Columns.Add("Dia_4", typeof(Double));
                        table.Columns.Add("Dia_5", typeof(Double));
                        table.Columns.Add("Dia_6", typeof(Double));
                        table.Columns.Add("Dia_7", typeof(Double));
                        table.Columns.Add("Dia_8", typeof(Double));
                        table.Columns.Add("Dia_9", typeof(Double));
                        table.Columns.Add("Dia_10", typeof(Double));
                        table.Columns.Add("Dia_11", typeof(Double));
                        table.Columns.Add("Dia_12", typeof(Double));
                        table.Columns.Add("Dia_13", typeof(Double));
                        table.Columns.Add("Dia_14", typeof(Double));
                        table.Columns.Add("Dia_15", typeof(Double));
                        table.Columns.Add("Dia_16", typeof(Double));
                        table.Columns.Add("Dia_17", typeof(Double));
                        table.Columns.Add("Dia_18", typeof(Double));
                        table.Columns.Add("Dia_19", typeof(Double));
                        table.Columns.Add("Dia_20", typeof(Double));
                        table.Columns.Add("Dia_21", typeof(Double));
                        table.Columns.Add("Dia_22", typeof(Double));
                        table.Columns.Add("Dia_23", typeof(Double));
                        table.Columns.Add("Dia_24", typeof(Double));
                        table.Columns.Add("Dia_25", typeof(Double));
                        table.Columns.Add("Dia_26", typeof(Double));
                        table.Columns.Add("Dia_27", typeof(Double));
                        table.Columns.Add("Dia_28", typeof(Double));
                        table.Columns.Add("Dia_29", typeof(Double));
                        table.Columns.Add("Dia_30", typeof(Double));
                        table.Columns.Add("Dia_31", typeof(Double));
                    }
                    int year = 0, month = 0, day = 0;
                    int yearpivote = 0, monthpivote = 0;
                    double dato = 0;


                    for (i = 0; i < tabla.Rows.Count; i++)
                    {
                        // The date in column 0 is read as yyyyMMdd; e.g. "20010305" gives year
                        // 2001, month 3, day 5, stored in column 6.
                        year = Convert.ToInt32(tabla.Rows[i][0].ToString().Substring(0, 4));
                        month = Convert.ToInt32(tabla.Rows[i][0].ToString().Substring(4, 2));
                        day = Convert.ToInt32(tabla.Rows[i][0].ToString().Substring(6, 2));
                        dato = Convert.ToDouble(tabla.Rows[i][1]);
                        // A new row starts whenever year or month differs from the previous row,
                        // so each month's days must be contiguous in the input or that month is
                        // split over several rows.
                        if (year != yearpivote || month != monthpivote)
                        {
                            table.Rows.Add(new object[] { });
                            table.Rows[table.Rows.Count - 1][0] = year.ToString();
                            table.Rows[table.Rows.Count - 1][1] = (double)month;
                        }
                        yearpivote = year;
                        monthpivote = month;
                        // Cells for days absent from the input remain DBNull.
                        table.Rows[table.Rows.Count - 1][day + 1] = dato;

                    }
                }

                // Monthly layout: column 0 the year and columns 1 to 12 the months January to
                // December.
                if (tipo == Temporalidad.Mensual)
                {
                    {

                        table.Columns.Add("Fecha", typeof(string));
                        table.Columns[0].MaxLength = 20;
                        table.Columns.Add("Ene", typeof(Double));
                        table.Columns.Add("Feb", typeof(Double));
                        table.Columns.Add("Mar", typeof(Double));
                        table.Columns.Add("Abr", typeof(Double));
                        table.Columns.Add("May", typeof(Double));
                        table.Columns.Add("Jun", typeof(Double));
                        table.Columns.Add("Jul", typeof(Double));
                        table.Columns.Add("Ago", typeof(Double));
                        table.Columns.Add("Sep", typeof(Double));
                        table.Columns.Add("Oct", typeof(Double));
                        table.Columns.Add("Nov", typeof(Double));
                        table.Columns.Add("Dic", typeof(Double));
                    }
                    double year = 0;
                    double yearpivote = 0;
                    int months = 0;
                    double dato = 0;
                    double prom = 0, maximo = 0, minimo = 0, desv = 0, sesgo = 0;
                    for (i = 0; i < tabla.Rows.Count; i++)
                    {
                        // Year and month come from characters 0-3 and 4-5 of column 0; e.g.
                        // "200103" puts the value in column 3.
                        year = Convert.ToInt32(tabla.Rows[i][0].ToString().Substring(0, 4));
                        months = Convert.ToInt32(tabla.Rows[i][0].ToString().Substring(4, 2));
                        dato = Convert.ToDouble(tabla.Rows[i][1]);
                        // A new row starts when the year changes, so input must be grouped by
                        // year.
                        if (year != yearpivote)
                        {

                            table.Rows.Add(new object[] { year.ToString() });

                        }
                        table.Rows[table.Rows.Count - 1][months] = dato;
                        yearpivote = year;

                    }


                    //Otra vez recorro toda la tabla para sacar los estadisticos
                    table.Rows.Add(new object[] { });
                    table.Rows.Add(new object[] { });
                    table.Rows.Add(new object[] { });
                    table.Rows.Add(new object[] { });
                    table.Rows.Add(new object[] { });
                    // Five statistic rows are appended; after this, Count - 5 is the index of the
                    // "Promedio" row, the first row that is not data.
                    table.Rows[table.Rows.Count - 5][0] = ("Promedio");
                    table.Rows[table.Rows.Count - 4][0] = ("Maximo");
                    table.Rows[table.Rows.Count - 3][0] = ("Minimo");
                    table.Rows[table.Rows.Count - 2][0] = ("Desv");
                    table.Rows[table.Rows.Count - 1][0] = ("Sesgo");
                    for (months = 1; months < 13; months++)
                    {
                        // ColumToDouble is given the month column and row bounds 0 and Count - 5,
                        // so the statistics come from the data rows ahead of the five appended
                        // ones.
                        prom = Estadistica.ColumToDouble(table, months, 0, table.Rows.Count - 5).Average();
                        maximo = Estadistica.ColumToDouble(table, months, 0, table.Rows.Count - 5).Max();
                        minimo = Estadistica.ColumToDouble(table, months, 0, table.Rows.Count - 5).Min();
                        desv = Estadistica.GetDesvEst(Estadistica.ColumToDouble(table, months, 0, table.Rows.Count - 5));
                        sesgo = Estadistica.GetSesgo(Estadistica.ColumToDouble(table, months, 0, table.Rows.Count - 5));
                        table.Rows[table.Rows.Count - 5][months] = prom;
                        table.Rows[table.Rows.Count - 4][months] = maximo;
                        table.Rows[table.Rows.Count - 3][months] = minimo;
                        table.Rows[table.Rows.Count - 2][months] = desv;
                        table.Rows[table.Rows.Count - 1][months] = sesgo;
                    }
                }

                // Annual layout: one row per non-empty input value, holding the year and the
                // value.
                if (tipo == Temporalidad.Anual)
                {
                    {

                        table.Columns.Add("Fecha", typeof(string));
                        table.Columns[0].MaxLength = 20;
                        table.Columns.Add("Datos", typeof(Double));


                    }
                    double year = 0;
                    double dato = 0; double prom = 0, maximo = 0, minimo = 0, desv = 0, sesgo = 0;
                    for (i = 0; i < tabla.Rows.Count; i++)
                    {
                        // Rows with an empty value are skipped after the year is read.
                        year = Convert.ToDouble(tabla.Rows[i][0].ToString());
                        if (tabla.Rows[i][1].ToString() != "")
                        {
                            dato = Convert.ToDouble(tabla.Rows[i][1].ToString());
                            {

                                // A new row is added for every non-empty value, so years are
                                // neither merged nor deduplicated.
                                table.Rows.Add(new object[] { });

                            }
                            table.Rows[table.Rows.Count - 1][0] = year.ToString();
                            table.Rows[table.Rows.Count - 1][1] = dato;
                        }
                    }

                    //Otra vez recorro toda la tabla para sacar los estadisticos
                    table.Rows.Add(new object[] { });
                    table.Rows.Add(new object[] { });
                    table.Rows.Add(new object[] { });
                    table.Rows.Add(new object[] { });
                    table.Rows.Add(new object[] { });
                    table.Rows[table.Rows.Count - 5][0] = ("Promedio");
                    table.Rows[table.Rows.Count - 4][0] = ("Maximo");
                    table.Rows[table.Rows.Count - 3][0] = ("Minimo");
                    table.Rows[table.Rows.Count - 2][0] = ("Desv");
                    table.Rows[table.Rows.Count - 1][0] = ("Sesgo");
                    // The table has two columns here, so only column 1 receives statistics.
                    for (int months = 1; months < table.Columns.Count; months++)
                    {
                        prom = Estadistica.ColumToDouble(table, months, 0, table.Rows.Count - 5).Average();
                        maximo = Estadistica.ColumToDouble(table, months, 0, table.Rows.Count - 5).Max();
                        minimo = Estadistica.ColumToDouble(table, months, 0, table.Rows.Count - 5).Min();

                        desv = Estadistica.GetDesvEst(Estadistica.ColumToDouble(table, months, 0, table.Rows.Count - 5));
                        sesgo = Estadistica.GetSesgo(Estadistica.ColumToDouble(table, months, 0, table.Rows.Count - 5));
                        table.Rows[table.Rows.Count - 5][months] = prom;
                        table.Rows[table.Rows.Count - 4][months] = maximo;
                        table.Rows[table.Rows.Count - 3][months] = minimo;
                        table.Rows[table.Rows.Count - 2][months] = desv;
                        table.Rows[table.Rows.Count - 1][months] = sesgo;
                    }

                }
                return table;
            }

            // Input with two or fewer columns is returned unchanged.
            return tabla;
        }
        /// <summary>
        /// Determina los parametros estadisticos para un año
        /// </summary>
        /// <param name="serie"></param>
        /// <param name="nreg"></param>
        /// <returns></returns>
        public static Tuple<double[], double[], double[], double[]> GeneraSerieTemSupAnual(Serie serie, int[] nreg)
        {
            // Builds one value per year from a monthly series, keeping only years that pass the
            // month-coverage test on nreg.
            double[] datosSerie = serie.Datos;
            double[] fechaSerie = serie.Fechas;
            List<string> year = new List<string>();
            List<string> datostemss = new List<string>();

            List<double> FechaTemSup = new List<double>();
            List<double> dtemss = new List<double>();

            double iniS, endS;
            // promt, the mean of the whole series, is the threshold for classifying calendar
            // months below.
            double promt = datosSerie.Average(); ;
            iniS = fechaSerie[0];
            endS = fechaSerie[fechaSerie.Count() - 1];
            // First and last years come from the first four characters of the first and last
            // dates.
            int yeari = Convert.ToInt32(iniS.ToString().Substring(0, 4));
            int yearf = Convert.ToInt32(endS.ToString().Substring(0, 4));
            // One empty placeholder per year from yeari to yearf; a year whose placeholder stays
            // empty is left out of the output.
            for (int i = yeari; i <= yearf; i++)
            {
                year.Add(i.ToString());
                datostemss.Add("");

            }
            List<int> months = new List<int>();
            List<int> monthsno = new List<int>();
            int monthi = 0;
            double Prom = 0;
            // Calendar months whose mean exceeds the overall mean go to months, the rest to
            // monthsno.
            for (monthi = 0; monthi < 12; monthi++)
            {
                List<double> DatoMes = GetMes(serie, monthi + 1).ToList();
                // Average throws on an empty list, so every calendar month needs at least one
                // value in the series.
                Prom = DatoMes.Average();
                if (Prom > promt)
                {
                    months.Add(monthi + 1);
                }
                else { monthsno.Add(monthi + 1); }
            }
            double totalAnual = 0;
            double porcVerano = 0;
            double porcInvierno = 0; int cont1 = 0; int cont2 = 0;



            foreach (string yearstring in year)
            {

                int yearj = Convert.ToInt32(yearstring);
                // The year's values and dates are fetched as two separate calls to GetYear.
                List<double> datostemp = GetYear(serie.Fechas, serie.Datos, yearj).Item2.ToList();        //Datos DEL AÑO
                List<double> Fechastemp = GetYear(serie.Fechas, serie.Datos, yearj).Item1.ToList();        //Fechas DEL AÑO

                totalAnual = 0;
                cont1 = 0;
                cont2 = 0;
                porcVerano = 0;
                porcInvierno = 0;
                totalAnual = datostemp.Sum();                                                       //total anual
                // Each record is classified by whether its month is in months.
                for (int k = 0; k < datostemp.Count(); k++)                              //conteo de meses verano e invierno
                {
                    int month = 0;
                    if (Convert.ToString(Fechastemp[k]).Length < 7)
                    {
                        month = MathLib.Estadistica.GetIndex(months.ToArray(), Convert.ToInt32((Convert.ToString((Fechastemp[k])).Substring(5, 1) + "0")));
                    }
                    else { month = MathLib.Estadistica.GetIndex(months.ToArray(), Convert.ToInt32((Convert.ToString((Fechastemp[k])).Substring(5, 2)))); }

                    // A GetIndex result below months.Count counts the record in cont1, any other
                    // in cont2.
                    if (month < months.Count)
                    {
                        cont1++;
                    }
                    else
                    {
                        cont2++;
                    }
                }
                // Example: months holds June, July and August (3 items) and the year has June and
                // July, so porcVerano = 100 * 2 / 3 = 66.67.
                if (months.Count > 0) { porcVerano = 100d * cont1 / months.Count; } else { porcVerano = 0; }                           //porcentaje de veranos
                if (monthsno.Count > 0) { porcInvierno = 100d * cont2 / monthsno.Count; } else { porcInvierno = 0; }//porcentaje de inviernos

                // The year's value is stored only when both percentages are below the thresholds
                // nreg[0] and nreg[1].
                if ((porcVerano < nreg[0]) && (porcInvierno < nreg[1]))
                {

                    // Precipitacion stores the year's total and Temp_max its maximum; for any
                    // other parametro nothing is stored.
                    if (serie.parametro == Parametro.Precipitacion) { datostemss[yearj - yeari] = (totalAnual).ToString(); }
                    else if (serie.parametro == Parametro.Temp_max)
                    {
                        if (datostemp.Count > 0) { datostemss[yearj - yeari] = datostemp.Max().ToString(); }
                    }
                }

            }
            int j = 0;
            foreach (string datostem in datostemss)
            {

                // Years whose placeholder stayed empty are skipped; years and values are rounded
                // to two decimals.
                if (datostem != "")
                {
                    FechaTemSup.Add(Math.Round(Convert.ToDouble(year[j]), 2));
                    dtemss.Add(Math.Round(Convert.ToDouble(datostemss[j]), 2));

                }
                j++;
            }
            // The tuple repeats the same two arrays as its third and fourth items.
            Tuple<double[], double[], double[], double[]> data = new Tuple<double[], double[], double[], double[]>(FechaTemSup.ToArray(), dtemss.ToArray(), FechaTemSup.ToArray(), dtemss.ToArray());
            return data;
        }

        /// <summary>
        /// Devuelde los datos de fecha y datos para un año
        /// </summary>
        /// <param name="fechas"></param>
        /// <param name="datos"></param>
        /// <param name="year"></param>
        /// <returns></returns>
        public static Tuple<double[], double[]> GetYear(double[] fechas, double[] datos, int year)
        {
            // Selects the entries whose date string begins with the given four-digit year, keeping
            // input order.
            List<double> fechasTemsup = new List<double>();
            List<double> datosTemsup = new List<double>();
            int i = 0;
            int yearj = 0; for (i = 0; i < fechas.Count(); i++)
            {
                // The year is read from the first four characters of the date string, so dates
                // need a four-digit year.
                yearj = Convert.ToInt32((fechas[i].ToString()).Substring(0, 4));
                if (yearj == year)
                {
                    fechasTemsup.Add(fechas[i]);

                    datosTemsup.Add(datos[i]);
                }
            }
            Tuple<double[], double[]> data = new Tuple<double[], double[]>(fechasTemsup.ToArray(), datosTemsup.ToArray());

            return data;
        }

        /// <summary>
        /// Evaluates a quadratic in temmax603 whose coefficients depend on the altura band, then
        /// divides the result by estacion.
        /// </summary>
        public static double GetR(double estacion, double temmax603, double altura)
        {
            double tm = 0;
            double r = 0;
            // Bands are checked upward: below 2.5, 7.5, 12.5, 17.5, 22.5, 27.5, 35, 45, 55 and 80,
            // then above. E.g. altura 10 and temmax603 20 give -0.28 + 7.15 - 0.2297 = 6.6403.
            if (altura < 2.5) { tm = -0.0007 * Math.Pow(temmax603, 2) + 0.2471 * temmax603 - 0.1992; }
            else
            {
                if (altura < 7.5) { tm = -0.0007 * Math.Pow(temmax603, 2) + 0.3011 * temmax603 - 0.2648; }
                else
                {
                    if (altura < 12.5) { tm = -0.0007 * Math.Pow(temmax603, 2.0) + 0.3575 * temmax603 - 0.2297; }
                    else
                    {
                        if (altura < 17.5) { tm = -0.0009 * Math.Pow(temmax603, 2) + 0.43225 * temmax603 - 0.229; }
                        else
                        {
                            if (altura < 22.5) { tm = -0.0015 * Math.Pow(temmax603, 2) + 0.5365 * temmax603 - 0.4084; }
                            else
                            {
                                if (altura < 27.5) { tm = -0.0026 * Math.Pow(temmax603, 2) + 0.6672 * temmax603 - 0.8346; }
                                else
                                {
                                    if (altura < 35) { tm = -0.0021 * Math.Pow(temmax603, 2.0) + 0.6537 * temmax603 + 0.098; }
                                    else
                                    {
                                        if (altura < 45) { tm = -0.0019 * Math.Pow(temmax603, 2) + 0.6602 * temmax603 - 0.0053; }
                                        else
                                        {
                                            if (altura < 55) { tm = -0.0022 * Math.Pow(temmax603, 2.0) + 0.7198 * temmax603 - 1.1642; }
                                            else
                                            {
                                                if (altura < 80) { tm = -0.0024 * Math.Pow(temmax603, 2.0) + 0.7619 * temmax603 - 1.3003; }
                                                else { tm = -0.0023 * Math.Pow(temmax603, 2.0) + 0.7721 * temmax603 - 0.7906; }
                                            }

                                        }

                                    }

                                }

                            }

                        }

                    }

                }
            }
            // Double division: an estacion of zero gives infinity or NaN instead of throwing; with
            // estacion 2 the example gives 3.32015.
            r = tm / estacion;
            return r;
        }

        /// <summary>
        ///  Transforma un tipo de dato de serie EBAS a su indicador correspondiente
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string ParametroToIndic(Parametro param)
        {

            // Maps each listed Parametro value to its indicator code.
            switch (param)
            {
                case Parametro.Precipitacion:
                    {
                        return "PRESGPT";
                    }
                case Parametro.Evaporacion:
                    {
                        return "EVAP";
                    }
                case Parametro.Tem_obs:
                    {
                        return "TEMM";
                    }

                case Parametro.Temp_max:
                    {
                        return "TEMXABS";
                    }

                case Parametro.Temp_min:
                    {
                        return "TEMNABS";
                    }
                case Parametro.Granizo:
                    {
                        return "GRANIZO";
                    }
                case Parametro.Neblina:
                    {
                        return "NEBLINA";
                    }
                case Parametro.Cobertura_Cielo:
                    {
                        return "CTIPO";
                    }
                case Parametro.Tormentas_Electricas:
                    {
                        return "TOETIPO";
                    }
                // Any Parametro value not listed returns an empty string.
                default:
                    {
                        return "";
                    }
            }
        }
        /// <summary>
        /// Same quadratics and bands as GetR, but the band is chosen by Temmax, the quadratic is
        /// applied to Pt603, and the result is not divided.
        /// </summary>
        public static double GetP602(double Pt603, double Temmax)
        {
            double P602 = 0;
            double Tm = 0;
            // Example: Temmax 30 falls in the band below 35; Pt603 10 gives -0.21 + 6.537 + 0.098
            // = 6.425.
            if (Temmax < 2.5)
            {
                Tm = -0.0007 * Math.Pow(Pt603, 2) + 0.2471 * Pt603 - 0.1992;
            }
            else
            {
                if (Temmax < 7.5)
                {
                    Tm = -0.0007 * Math.Pow(Pt603, 2) + 0.3011 * Pt603 - 0.2648;
                }
                else
                {
                    if (Temmax < 12.5)
                    {
                        Tm = -0.0007 * Math.Pow(Pt603, 2) + 0.3575 * Pt603 - 0.2297;
                    }
                    else
                    {
                        if (Temmax < 17.5)
                        {
                            Tm = -0.0009 * Math.Pow(Pt603, 2) + 0.43225 * Pt603 - 0.229;
                        }
                        else
                        {
                            if (Temmax < 22.5)
                            {
                                Tm = -0.0015 * Math.Pow(Pt603, 2) + 0.5365 * Pt603 - 0.4084;
                            }
                            else
                            {
                                if (Temmax < 27.5)
                                {
                                    Tm = -0.0026 * Math.Pow(Pt603, 2) + 0.6672 * Pt603 - 0.8346;
                                }
                                else
                                {
                                    if (Temmax < 35)
                                    {
                                        Tm = -0.0021 * Math.Pow(Pt603, 2) + 0.6537 * Pt603 + 0.098;
                                    }
                                    else
                                    {
                                        if (Temmax < 45)
                                        {
                                            Tm = -0.0019 * Math.Pow(Pt603, 2) + 0.6602 * Pt603 - 0.0053;
                                        }
                                        else
                                        {
                                            if (Temmax < 55)
                                            {
                                                Tm = -0.0022 * Math.Pow(Pt603, 2) + 0.7198 * Pt603 - 1.1642;
                                            }
                                            else
                                            {
                                                if (Temmax < 80)
                                                {
                                                    Tm = -0.0024 * Math.Pow(Pt603, 2) + 0.7619 * Pt603 - 1.3003;
                                                }
                                                else
                                                {
                                                    Tm = -0.0023 * Math.Pow(Pt603, 2) + 0.7721 * Pt603 - 0.7906;
                                                }
                                            }

                                        }
                                    }
                                }

                            }
                        }
                    }
                }
            }
            // The band's quadratic value is returned unchanged.
            P602 = Tm;
            return P602;
        }
    }
}
