/*
 * Holds one measured time series for a station: parallel arrays of decimal dates (year + month/100
 * + day/10000) and their values, tagged with parameter, type, temporality and origin enums. Four
 * of the six constructors fill the arrays and also derive the first and last date and a count of
 * missing periods (NumVac) according to the temporality. Each GetByte overload writes the byte
 * layout that one byte constructor reads back, so a buffer must be read with the constructor
 * matching the overload that wrote it. The remaining methods only read the arrays to build summary
 * tables, per-month or per-range subsets, DateTime lists and a fill percentage, except GetVacNum,
 * which rewrites finicial, ffinal and NumVac on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Windows.Forms;
using MathLib;
using ShapeRW;
namespace Brisato
{
    /// <summary>
    /// Series of dated values. Fechas and Datos are index-aligned: Datos[i] is the value measured
    /// at Fechas[i]. Range and month lookups also expect Fechas to be in ascending order.
    /// </summary>
    public class Serie
    {
        public string Name;
        public Parametro parametro;
        public Tipo TipoS;
        public Temporalidad temporalidad;
        public Procedencia procedencia;

        /// <summary>
        /// Decimal dates. An annual entry is a plain year such as 2001, a monthly one is like
        /// 2001.03 and a daily one is like 2001.0315; this is the form produced by
        /// FechaStandardToSistem.
        /// </summary>
        public double[] Fechas;
        /// <summary>
        /// Values parallel to Fechas. Every method indexes both arrays with the same i, so they
        /// must keep the same length.
        /// </summary>
        public double[] Datos;

        /// <summary>
        /// First and last entries of Fechas. Set by the dated constructors and by GetVacNum, and
        /// set to 0 when the series is empty.
        /// </summary>
        public double finicial;
        public double ffinal;

        public Estacion estacion;

        /// <summary>
        /// Number of missing periods between finicial and ffinal, computed from the span and
        /// Datos.Length. GetVacNum clamps it at 0; the constructors store the raw result.
        /// </summary>
        public int NumVac;
        /// <summary>
        /// Media, desv, asimetria and kurtosis are filled by SetParam from Datos; they stay 0 until
        /// it runs.
        /// </summary>
        public double Media;
        public double Maxima;
        public double Minima;
        public double desv;
        public double asimetria;
        public double kurtosis;

        /// <summary>
        /// Table built by SetParam, with a single row holding mean, deviation, skewness and
        /// kurtosis.
        /// </summary>
        DataTable Estadisticos;
        public List<double> Medias;

        /// <summary>
        /// Defaults to 50. It is written and read only by the byte layout of GetByte(bool) and
        /// Serie(byte[], Estacion, bool).
        /// </summary>
        public double NMediaPre = 50;
        /// <summary>
        /// Builds a series from ready-made arrays, keeping references to the caller's arrays, and
        /// marks its origin as Original before counting gaps.
        /// </summary>
        public Serie(string Nam, Estacion _estacion, double[] fechas, double[] datos, Parametro param, Tipo T, Temporalidad period)
        {
            estacion = _estacion;
            this.Name = Nam;
            parametro = param;
            temporalidad = period;
            procedencia = Procedencia.Original;
            TipoS = T;
            Fechas = fechas;
            Datos = datos;
            // With an empty Fechas the gap count is skipped and both bounds become 0. Datos is not
            // checked, so it is expected to match Fechas in length.
            if (Fechas.Length > 0)
            {
                // The first and last dates are passed through ToString and back to double, which
                // leaves their numeric value unchanged.
                finicial = Convert.ToDouble(Fechas[0].ToString());
                ffinal = Convert.ToDouble(Fechas[Fechas.Count() - 1].ToString());
                switch (temporalidad)
                {
                    case Temporalidad.Anual:
                        // For annual data the span of whole years minus the values present, e.g.
                        // 2000 to 2010 with 9 values gives 1 + 2010 - 2000 - 9 = 2 gaps.
                        NumVac = 1 + (int)ffinal - (int)finicial - Datos.Count();
                        break;
                    case Temporalidad.Mensual:
                        // The year is taken from the first four characters of the printed date and
                        // the month from characters 5 and 6. A printed length under 7 means the
                        // trailing zero of the month was dropped, e.g. 2001.10 prints as 2001.1,
                        // so "1" + "0" restores month 10.
                        int año0 = Convert.ToInt32(finicial.ToString().Substring(0, 4)); int año9 = Convert.ToInt32(ffinal.ToString().Substring(0, 4)); int s0; int s9;
                        if (finicial.ToString().Length < 7) { s0 = Convert.ToInt32((finicial.ToString().Substring(5, 1) + "0")); } else { s0 = Convert.ToInt32(finicial.ToString().Substring(5, 2)); }
                        if (ffinal.ToString().Length < 7) { s9 = Convert.ToInt32((ffinal.ToString().Substring(5, 1) + "0")); } else { s9 = Convert.ToInt32(ffinal.ToString().Substring(5, 2)); }
                        // Counts the months left in the first year, the full years between, and
                        // the months of the last year, then subtracts the values present, e.g.
                        // 2000.01 to 2001.12 with 24 values gives 12*0 + 12 + 12 - 24 = 0.
                        NumVac = 12 * (año9 - (año0 + 1)) + (13 - s0) + s9 - Datos.Count();
                        break;
                    case Temporalidad.Diaria:
                        int año = Convert.ToInt32(finicial.ToString().Substring(0, 4)); int año1 = Convert.ToInt32(ffinal.ToString().Substring(0, 4)); int mes0; int mes9;
                        if (finicial.ToString().Length < 7) { mes0 = Convert.ToInt32((finicial.ToString().Substring(5, 1) + "0")); } else { mes0 = Convert.ToInt32(finicial.ToString().Substring(5, 2)); }
                        if (ffinal.ToString().Length < 7) { mes9 = Convert.ToInt32((ffinal.ToString().Substring(5, 1) + "0")); } else { mes9 = Convert.ToInt32(ffinal.ToString().Substring(5, 2)); }
                        // Estimates the daily span with 365-day years and 30-day months, reading
                        // only the year and month parts of the dates, then subtracts the values
                        // present.
                        NumVac = 365 * (año1 - (año + 1)) + (365 - (mes0 - 1) * 30) + mes9 * 30 - Datos.Count();
                        break;
                }
            }
            else { finicial = 0; ffinal = 0; }
        }
        /// <summary>
        /// Builds a series from a DataTable. The table first goes through
        /// FuncionesMultiples.SerieToColumLimpia for the given temporality, then its column 0 is
        /// read as dd/mm/aaaa-style dates and its column 1 as values.
        /// </summary>
        public Serie(string Nam, Estacion _estacion, DataTable Datum, Parametro param, Tipo T, Temporalidad period)
        {
            estacion = _estacion;
            this.Name = Nam;
            parametro = param;
            temporalidad = period;
            DataTable Data = FuncionesMultiples.SerieToColumLimpia(Datum, period);
            procedencia = Procedencia.Original;
            TipoS = T;
            // Each date string in column 0 is turned into a decimal date, e.g. "15/03/2001"
            // becomes 2001.0315.
            Fechas = Data.Rows.Cast<DataRow>().Select(r => FechaStandardToSistem(r[0].ToString())).ToArray();
            Datos = Estadistica.ColumToDouble(Data, 1, 0, Data.Rows.Count);
            if (Fechas.Count() > 0)
            {
                finicial = Convert.ToDouble(Fechas[0].ToString());
                ffinal = Convert.ToDouble(Fechas[Fechas.Count() - 1].ToString());
                // Same gap estimate as in the array constructor, worked out from the dates parsed
                // above.
                switch (temporalidad)
                {
                    case Temporalidad.Anual:
                        NumVac = 1 + (int)ffinal - (int)finicial - Datos.Count();
                        break;
                    case Temporalidad.Mensual:
                        int año0 = Convert.ToInt32(finicial.ToString().Substring(0, 4)); int año9 = Convert.ToInt32(ffinal.ToString().Substring(0, 4)); int s0; int s9;
                        if (finicial.ToString().Length < 7) { s0 = Convert.ToInt32((finicial.ToString().Substring(5, 1) + "0")); } else { s0 = Convert.ToInt32(finicial.ToString().Substring(5, 2)); }
                        if (ffinal.ToString().Length < 7) { s9 = Convert.ToInt32((ffinal.ToString().Substring(5, 1) + "0")); } else { s9 = Convert.ToInt32(ffinal.ToString().Substring(5, 2)); }
                        NumVac = 12 * (año9 - (año0 + 1)) + (13 - s0) + s9 - Datos.Count();
                        break;
                    case Temporalidad.Diaria:
                        int año = Convert.ToInt32(finicial.ToString().Substring(0, 4)); int año1 = Convert.ToInt32(ffinal.ToString().Substring(0, 4)); int mes0; int mes9;
                        if (finicial.ToString().Length < 7) { mes0 = Convert.ToInt32((finicial.ToString().Substring(5, 1) + "0")); } else { mes0 = Convert.ToInt32(finicial.ToString().Substring(5, 2)); }
                        if (ffinal.ToString().Length < 7) { mes9 = Convert.ToInt32((ffinal.ToString().Substring(5, 1) + "0")); } else { mes9 = Convert.ToInt32(ffinal.ToString().Substring(5, 2)); }
                        NumVac = 365 * (año1 - (año + 1)) + (365 - (mes0 - 1) * 30) + mes9 * 30 - Datos.Count();
                        break;
                }
            }
            else { finicial = 0; ffinal = 0; }
        }

        /// <summary>
        /// Leaves every field at its default, so Fechas and Datos are null until assigned.
        /// </summary>
        public Serie()
        {
        }

        //Fecha dd/mm/aaaa, mm/aaaa o aaaa (FechaSistemToStandard) a fecha decimal año + mes/100 + día/10000
        static double FechaStandardToSistem(string fecha)
        {
            // Splits on '/'. The last piece is the year, the one before it the month and the first
            // the day, so "aaaa", "mm/aaaa" and "dd/mm/aaaa" are all accepted.
            string[] c = fecha.Split('/');
            double f = Convert.ToDouble(c[c.Length - 1]);
            // The month is added as hundredths, e.g. "03/2001" becomes 2001 + 3/100 = 2001.03.
            if (c.Length > 1) f += Convert.ToDouble(c[c.Length - 2]) / 100;
            // Only a three-part date adds a day, as ten-thousandths: "15/03/2001" becomes 2001.03
            // + 15/10000 = 2001.0315.
            if (c.Length > 2) f += Convert.ToDouble(c[0]) / 10000;
            // Rounding to four decimals removes the binary noise left by the divisions, so dates
            // compare exactly against other dates built the same way.
            return Math.Round(f, 4);
        }
        /// <summary>
        /// Minimal series with only dates, values and temporality. Name, estacion, the bounds and
        /// NumVac stay at their defaults until GetVacNum is called.
        /// </summary>
        public Serie(double[] fechas, double[] datos, Temporalidad period)
        {
            temporalidad = period;
            Fechas = fechas;
            Datos = datos;
        }
        /// <summary>
        /// Reads the layout written by GetByte(): a 4-byte name length, the name bytes, four 4-byte
        /// enum codes, then the dates followed by the values, all using orden.Alreves byte order.
        /// </summary>
        public Serie(Byte[] Bytum, Estacion e)
        {
            List<Byte> Bytes = Bytum.ToList();
            estacion = e;
            // Camp first holds the byte length of the name that follows the 4-byte prefix.
            int Camp = BitWorker.ToInt32(Bytum, 0, orden.Alreves);
            Name = BitWorker.ToString(Bytum, 4, Camp + 4);
            // The 16 bytes after the name are decoded as four ints: parameter, type, temporality
            // and origin, in the order GetByte writes them.
            Byte[] but = Bytes.GetRange(Camp + 4, 16).ToArray();
            int[] format = BitWorker.ToInt32(but, orden.Alreves);
            parametro = (Parametro)format[0];
            TipoS = (Tipo)format[1];
            temporalidad = (Temporalidad)format[2];
            procedencia = (Procedencia)format[3];
            int poslim = Camp + 4 + 16;
            // The remaining bytes are split into two equal halves, the first for Fechas and the
            // second for Datos, so both arrays come out the same length.
            Camp = (Bytum.Length - poslim) / 2;

            but = Bytes.GetRange(poslim, Camp).ToArray();
            Fechas = BitWorker.ToDouble(but, orden.Alreves);
            but = Bytes.GetRange(poslim + Camp, Camp).ToArray();
            Datos = BitWorker.ToDouble(but, orden.Alreves);
            // The bounds and gap count are set only for a non-empty series; otherwise they stay 0.
            if (Datos.Length > 0)
            {
                finicial = Fechas[0];
                ffinal = Fechas[Fechas.Length - 1];
                NumVac = (int)GetVacNum();
            }
        }
        /// <summary>
        /// Reads the layout written by GetByte(bool). It matches Serie(byte[], Estacion) except for
        /// an 8-byte NMediaPre double between the enum codes and the date block. The value of the
        /// bool is never read; the overload itself selects this layout.
        /// </summary>
        public Serie(Byte[] Bytum, Estacion e, bool medias)
        {
            List<Byte> Bytes = Bytum.ToList();
            estacion = e;
            int Camp = BitWorker.ToInt32(Bytum, 0, orden.Alreves);
            Name = BitWorker.ToString(Bytum, 4, Camp + 4);
            Byte[] but = Bytes.GetRange(Camp + 4, 16).ToArray();
            int[] format = BitWorker.ToInt32(but, orden.Alreves);
            parametro = (Parametro)format[0];
            TipoS = (Tipo)format[1];
            temporalidad = (Temporalidad)format[2];
            procedencia = (Procedencia)format[3];
            // NMediaPre occupies the 8 bytes after the 16 enum bytes, which is why the date block
            // starts 8 bytes later here.
            Byte[] butnmedium = Bytes.GetRange(Camp + 4 + 16, 8).ToArray();
            NMediaPre = BitWorker.ToDouble(butnmedium, 0, orden.Alreves);
            int poslim = Camp + 4 + 16 + 8;
            Camp = (Bytum.Length - poslim) / 2;

            but = Bytes.GetRange(poslim, Camp).ToArray();
            Fechas = BitWorker.ToDouble(but, orden.Alreves);
            but = Bytes.GetRange(poslim + Camp, Camp).ToArray();
            Datos = BitWorker.ToDouble(but, orden.Alreves);
            if (Datos.Length > 0)
            {
                finicial = Fechas[0];
                ffinal = Fechas[Fechas.Length - 1];
                NumVac = (int)GetVacNum();
            }
        }
        /// <summary>
        /// Serializes the series in the layout read by Serie(byte[], Estacion). There is no count
        /// field for the arrays, so the reader recovers it by halving the bytes left after the
        /// header.
        /// </summary>
        public Byte[] GetByte()
        {
            List<Byte> Bytes = new List<Byte>();
            Byte[] ByteName = BitWorker.GetBytes(Name);
            // The prefix stores the byte count of the encoded name, not its character count, so
            // the reader can skip exactly that many bytes.
            Byte[] ByteNameLength = BitWorker.GetByte(ByteName.Length, orden.Alreves);
            Bytes.AddRange(ByteNameLength);
            Bytes.AddRange(ByteName);
            Bytes.AddRange(BitWorker.GetByte((int)parametro, orden.Alreves));
            Bytes.AddRange(BitWorker.GetByte((int)TipoS, orden.Alreves));
            Bytes.AddRange(BitWorker.GetByte((int)temporalidad, orden.Alreves));
            Bytes.AddRange(BitWorker.GetByte((int)procedencia, orden.Alreves));
            // Dates are written before values; the readers depend on this order.
            Bytes.AddRange(BitWorker.GetBytes(Fechas, orden.Alreves));
            Bytes.AddRange(BitWorker.GetBytes(Datos, orden.Alreves));
            return Bytes.ToArray();
        }
        /// <summary>
        /// Same as GetByte() but inserts NMediaPre after the enum codes, for Serie(byte[],
        /// Estacion, bool). The bool only selects the overload.
        /// </summary>
        public Byte[] GetByte(bool j)
        {
            List<Byte> Bytes = new List<Byte>();
            Byte[] ByteName = BitWorker.GetBytes(Name);
            Byte[] ByteNameLength = BitWorker.GetByte(ByteName.Length, orden.Alreves);
            Bytes.AddRange(ByteNameLength);
            Bytes.AddRange(ByteName);
            Bytes.AddRange(BitWorker.GetByte((int)parametro, orden.Alreves));
            Bytes.AddRange(BitWorker.GetByte((int)TipoS, orden.Alreves));
            Bytes.AddRange(BitWorker.GetByte((int)temporalidad, orden.Alreves));
            Bytes.AddRange(BitWorker.GetByte((int)procedencia, orden.Alreves));
            Bytes.AddRange(BitWorker.DoubletoByte(NMediaPre, orden.Alreves));
            Bytes.AddRange(BitWorker.GetBytes(Fechas, orden.Alreves));
            Bytes.AddRange(BitWorker.GetBytes(Datos, orden.Alreves));
            return Bytes.ToArray();
        }
        /// <summary>
        /// Computes mean, unbiased standard deviation, skewness and kurtosis of Datos into the
        /// public fields and stores them as one row of Estadisticos. Each call replaces the
        /// previous table.
        /// </summary>
        public void SetParam()
        {
            Estadisticos = new DataTable();
            DataColumn Analisis = Estadisticos.Columns.Add("Analisis de Tendencias");
            Estadisticos.Columns.Add("temp1");
            Estadisticos.Columns.Add("temp2");
            Estadisticos.Columns.Add("temp3");
            int muestra = Datos.Count();
            // LINQ Average throws InvalidOperationException when Datos is empty, so this needs at
            // least one value.
            Media = Datos.Average();
            desv = Estadistica.DesviacionEstandarNoSesgada(Datos.ToArray());
            asimetria = Estadistica.AsimetriaAx(Datos.ToArray());
            kurtosis = Estadistica.KurtosisAx(Datos.ToArray());
            // The four values fill the four columns in order, so the column labels are not the
            // names of the statistics they hold.
            Estadisticos.Rows.Add(new object[] { Media, 
                                                    desv,
                                                     asimetria,
                                                      kurtosis
            });
        }
        public void depurafechas(double d1, double d2)
        {
        }
        /// <summary>
        /// Builds one text record: station code, name, parameter, temporality and type joined by
        /// '-', followed by every date and then every value, each followed by a comma.
        /// </summary>
        public string SerieToCSV()
        {
            string Caractetsticas = "" + estacion.Codigo + "-" + Name + "-" + parametro + "-" + temporalidad + "-" + TipoS + "-";
            // The two lists are concatenated with no separator of their own, so the trailing comma
            // of the last date is all that divides dates from values.
            Caractetsticas += ConvertStringArrayToString(Fechas) + ConvertStringArrayToString(Datos);

            return Caractetsticas;
        }
        /// <summary>
        /// Writes each value with its default formatting followed by a comma, e.g. {1.5, 2} becomes
        /// "1.5,2,". An empty array gives an empty string.
        /// </summary>
        public string ConvertStringArrayToString(double[] array)
        {
            // Concatenate all the elements into a StringBuilder.
            StringBuilder builder = new StringBuilder();
            foreach (double value in array)
            {
                builder.Append(value);
                builder.Append(',');
            }
            return builder.ToString();
        }
        /// <summary>
        /// Joins the parts with '/', e.g. {"15", "03", "2001"} becomes "15/03/2001", the form
        /// FechaStandardToSistem splits.
        /// </summary>
        public string ConvertStringArrayToStringJoin(string[] array)
        {
            return string.Join("/", array);
        }
        /// <summary>
        /// Recomputes finicial, ffinal and NumVac from the current arrays and returns NumVac.
        /// Unlike the constructors, the daily case also reads the day digits and adds leap days,
        /// and the result is never negative.
        /// </summary>
        public double GetVacNum()
        {
            if (Datos.Count() > 0)
            {
                // The bounds are re-read here, so they follow any change made to Fechas since
                // construction.
                finicial = Fechas[0];
                ffinal = Fechas[Fechas.Count() - 1];
                switch (temporalidad)
                {
                    case Temporalidad.Anual:
                        // Annual: years in the closed span minus the values present, e.g. 1990 to
                        // 1999 with 8 values gives 1 + 9 - 8 = 2.
                        NumVac = 1 + (((int)ffinal) - (int)finicial) - Datos.Count();
                        break;
                    case Temporalidad.Mensual:
                        int año0 = Convert.ToInt32(finicial.ToString().Substring(0, 4)); int año9 = Convert.ToInt32(ffinal.ToString().Substring(0, 4)); int s0; int s9;
                        if (finicial.ToString().Length < 7) { s0 = Convert.ToInt32((finicial.ToString().Substring(5, 1) + "0")); } else { s0 = Convert.ToInt32(finicial.ToString().Substring(5, 2)); }
                        if (ffinal.ToString().Length < 7) { s9 = Convert.ToInt32((ffinal.ToString().Substring(5, 1) + "0")); } else { s9 = Convert.ToInt32(ffinal.ToString().Substring(5, 2)); }
                        NumVac = 12 * (año9 - (año0 + 1)) + (13 - s0) + s9 - Datos.Count();
                        break;
                    case Temporalidad.Diaria:
                        int año = Convert.ToInt32(finicial.ToString().Substring(0, 4)); int año1 = Convert.ToInt32(ffinal.ToString().Substring(0, 4)); int mes0; int mes9; int dia0; int dia9;
                        if (finicial.ToString().Length < 7) { mes0 = Convert.ToInt32((finicial.ToString().Substring(5, 1) + "0")); } else { mes0 = Convert.ToInt32(finicial.ToString().Substring(5, 2)); }
                        if (ffinal.ToString().Length < 7) { mes9 = Convert.ToInt32((ffinal.ToString().Substring(5, 1) + "0")); } else { mes9 = Convert.ToInt32(ffinal.ToString().Substring(5, 2)); }
                        dia0 = 0; dia9 = 0;
                        // Day digits are characters 7 and 8 of the printed date. A length under 9
                        // means a dropped trailing zero, e.g. 2001.031 stands for day 10.
                        if (finicial.ToString().Length < 9) { dia0 = Convert.ToInt32((finicial.ToString().Substring(7, 1) + "0")); } else { dia0 = Convert.ToInt32(finicial.ToString().Substring(7, 2)); }
                        if (ffinal.ToString().Length < 9) { dia9 = Convert.ToInt32((ffinal.ToString().Substring(7, 1) + "0")); } else { dia9 = Convert.ToInt32(ffinal.ToString().Substring(7, 2)); }
                        // Daily estimate with 365-day years, 30-day months and one extra day per
                        // four years of span. As a trace, 2000.0101 to 2000.1231 gives -365 + 335
                        // + 330 + 0 + 29 + 31 = 360 before the values present are subtracted.
                        NumVac = 365 * (año1 - año - 1) + (365 - mes0 * 30) + (mes9 - 1) * 30 + (año1 - año) / 4 + (30 - dia0) + dia9 - Datos.Count();
                        break;
                }
                // A negative estimate, possible when there are more values than the approximate
                // span, is clamped to 0.
                if (NumVac < 0) { NumVac = 0; }
            }
            else { finicial = 0; ffinal = 0; NumVac = 0; }
            return NumVac;
        }
        /// <summary>
        /// Percentage of periods that hold data: 100 * values / (values + gaps), clamped to 0..100,
        /// e.g. 90 values and 10 gaps give 90.
        /// </summary>
        public double GetPorcLlenado()
        {
            // GetVacNum runs twice here. Each call refreshes finicial, ffinal and NumVac as a side
            // effect and returns the same count.
            double totales = Datos.Count() + GetVacNum();
            double porcLlenado = 100 - 100 * (GetVacNum() / totales);
            // With no values and no gaps the division is 0/0, giving NaN. NaN fails both clamp
            // tests, so NaN is returned.
            if (porcLlenado < 0)
            { porcLlenado = 0; }
            if (porcLlenado > 100)
            { porcLlenado = 100; }
            return porcLlenado;
        }
        /// <summary>
        /// Converts each decimal date into a DateTime according to the temporality. Annual dates
        /// become 1 January, monthly ones the first of their month, and daily ones their exact day.
        /// </summary>
        public List<DateTime> GetFechasDT()
        {
            List<DateTime> ListDT = new List<DateTime>();
            int año = 0;
            switch (temporalidad)
            {
                case Temporalidad.Anual:
                    foreach (double f in Fechas)
                    {
                        // The fractional part is dropped, so an annual date only needs its integer
                        // year.
                        ListDT.Add(new DateTime((int)Math.Truncate(f), 1, 1));
                    }
                    return ListDT;
                case Temporalidad.Mensual:
                    if (Fechas.Count() > 0)
                    {
                        int mes = 0;
                        foreach (double f in Fechas)
                        {
                            año = (int)Math.Truncate(f);
                            // The month is the rounded hundredths, e.g. 2001.03 gives round(100 *
                            // 0.03) = 3.
                            mes = (int)Math.Round(100 * (f - año));
                            ListDT.Add(new DateTime(año, mes, 1));
                        }
                    }
                    else { return ListDT; }
                    return ListDT;
                case Temporalidad.Diaria:
                    if (Fechas.Count() > 0)
                    {
                        int dia = 0, mes = 0;
                        foreach (double f in Fechas)
                        {
                            año = (int)Math.Truncate(f);
                            // The month is the truncated hundredths and the day the rounded
                            // remainder, e.g. 2001.0315 gives month (int)3.15 = 3 and day
                            // round(10000 * 0.0015) = 15.
                            mes = (int)(100 * (f - año));
                            dia = (int)Math.Round(10000 * (f - año - mes / 100.0));
                            ListDT.Add(new DateTime(año, mes, dia));
                        }
                    }
                    else { return ListDT; }
                    break;
            }
            return ListDT;
        }
        /// <summary>
        /// Returns how many years the series covers. Annual series count their dates; monthly and
        /// daily series count changes of the integer year while walking Fechas.
        /// </summary>
        public int GetAños()
        {
            double año9 = 0; int número = 0;
            switch (temporalidad)
            {
                case Temporalidad.Anual:
                    número = Fechas.Count();
                    break;
                case Temporalidad.Mensual:
                    if (Fechas.Count() > 0)
                    {
                        año9 = Math.Truncate(Fechas[0]);
                        número = 1;
                        foreach (double d in Fechas)
                        {
                            // Each change of integer year from the previous date starts a new
                            // year, so for ascending dates the result equals the number of
                            // distinct years present.
                            if (Math.Truncate(d) != año9)
                            {
                                año9 = Math.Truncate(d);
                                número++;
                            }
                        }
                    }
                    break;
                case Temporalidad.Diaria:
                    if (Fechas.Count() > 0)
                    {
                        año9 = Math.Truncate(Fechas[0]);
                        número = 1;
                        foreach (double d in Fechas)
                        {
                            if (Math.Truncate(d) != año9)
                            {
                                año9 = Math.Truncate(d);
                                número++;
                            }
                        }
                    }
                    break;
            }
            return número;
        }
        public void ParamRefresh()
        {

        }
        /// <summary>
        /// Returns the dates and values of one calendar month (1 to 12) of a monthly series, in
        /// series order. Any other temporality gives two empty lists.
        /// </summary>
        public Tuple<List<double>, List<double>> GetMes(int mes)
        {
            List<double> fechasMes = new List<Double>();
            List<double> datosMes = new List<Double>();
            if (temporalidad == Temporalidad.Mensual)
            {
                for (int i = 0; i < Datos.Length; i++)
                {
                    if (this.Datos.Length != 0)
                    {
                        // The month comes from the rounded fractional part, e.g. 1995.07 becomes
                        // 7, and it must equal mes exactly.
                        double mesFecha = Math.Round(100 * (Fechas[i] - Math.Truncate(Fechas[i])));

                        if (mesFecha == mes)
                        {

                            fechasMes.Add(this.Fechas[i]);
                            datosMes.Add(Datos[i]);

                        }
                    }
                }
            }
            Tuple<List<double>, List<double>> res = new Tuple<List<double>, List<double>>(fechasMes, datosMes);
            return res;
        }
        /// <summary>
        /// Like GetMes, but wraps the chosen values in a new Serie marked Anual, for example every
        /// March of the record. That Serie is built with the three-argument constructor, so only
        /// its dates, values and temporality are set.
        /// </summary>
        public Serie GetSerieMes(int mes)
        {
            List<double> fechasMes = new List<Double>();
            List<double> datosMes = new List<Double>();
            if (temporalidad == Temporalidad.Mensual)
            {
                for (int i = 0; i < Datos.Length; i++)
                {
                    if (this.Datos.Length != 0)
                    {
                        double mesFecha = Math.Round(100 * (Fechas[i] - Math.Truncate(Fechas[i])));

                        if (mesFecha == mes)
                        {

                            fechasMes.Add(this.Fechas[i]);
                            datosMes.Add(Datos[i]);

                        }
                    }
                }
            }
            // The dates keep their month fraction, e.g. 2001.03, while the Anual code elsewhere
            // reads only their integer year.
            Serie res = new Serie(fechasMes.ToArray(), datosMes.ToArray(), Temporalidad.Anual);
            return res;
        }
        /// <summary>
        /// Lays the series out as a display table whose shape depends on the temporality: a
        /// month-by-day grid for daily data, a year-by-month grid plus five summary rows for
        /// monthly data, and a date/value list with optional summary rows for annual data.
        /// </summary>
        public DataTable SerieToTable()
        {
            DataTable Data = new DataTable();
            switch (temporalidad)
            {
                // Daily: 33 columns in all. Column 0 holds the year, and a value for day d is
                // written into column d + 1, so days 1 to 31 fill columns 2 to 32 whatever their
                // headers say.
                case Temporalidad.Diaria:
                    Data.Columns.Add("Años", typeof(string));
                    Data.Columns[0].MaxLength = 20; Data.Columns.Add("N Datos", typeof(double));
                    Data.Columns.Add("P90", typeof(double));
                    Data.Columns.Add("P75", typeof(double));
                    Data.Columns.Add("P50", typeof(double));
                    Data.Columns.Add("P25", typeof(double));
                    Data.Columns.Add("P10", typeof(double));
                    Data.Columns.Add("SKEW", typeof(double));
                    Data.Columns.Add("KURT", typeof(double));
                    Data.Columns.Add("MEAN", typeof(double));
                    Data.Columns.Add("MED", typeof(double));
                    Data.Columns.Add("MIN", typeof(double));
                    Data.Columns.Add("MAX", typeof(double));
                    Data.Columns.Add("MAD", typeof(double));
                    Data.Columns.Add("CONT5", typeof(double));
                    Data.Columns.Add("CONT18", typeof(double));
                    Data.Columns.Add("CONT23", typeof(double));
                    Data.Columns.Add("CONT33", typeof(double));
                    Data.Columns.Add("CONT38", typeof(double));
                    Data.Columns.Add("CONT41", typeof(double));
                    Data.Columns.Add("CONT43", typeof(double));
                    Data.Columns.Add("CONT48", typeof(double));
                    Data.Columns.Add("CONT53", typeof(double));
                    Data.Columns.Add("VAC5", typeof(double));
                    Data.Columns.Add("VAC18", typeof(double));
                    Data.Columns.Add("VAC23", typeof(double));
                    Data.Columns.Add("VAC33", typeof(double));
                    Data.Columns.Add("VAC38", typeof(double));
                    Data.Columns.Add("VAC41", typeof(double));
                    Data.Columns.Add("VAC43", typeof(double));
                    Data.Columns.Add("VAC48", typeof(double));
                    Data.Columns.Add("VAC53", typeof(double));
                    Data.Columns.Add("PORC_LLEN", typeof(double));
                    // One row is added for every month from the first to the last month of the
                    // series. Each row carries the year in column 0 and the month number in column
                    // 1.
                    if (Datos.Count() > 0)
                    {
                        double año = Convert.ToInt32(finicial.ToString().Substring(0, 4));
                        double dia = 0;
                        double mes = Convert.ToInt32(finicial.ToString().Substring(5, 2));
                        double año9 = Convert.ToInt32(ffinal.ToString().Substring(0, 4));
                        double mes9 = Convert.ToInt32(ffinal.ToString().Substring(5, 2));
                        // Full years fill their months up to 12. Once the end year is reached, the
                        // last year is filled only up to its final month mes9.
                        while (año < año9)
                        {
                            while (mes <= 12)
                            {
                                Data.Rows.Add(new object[] { año, mes });
                                mes++;
                            }
                            mes = 1;
                            año++;
                        }
                        if (año == año9)
                        {
                            while (mes <= mes9)
                            {
                                Data.Rows.Add(new object[] { año, mes });
                                mes++;
                            }
                        }
                        // Second pass: every value is placed by working out which of the month
                        // rows its date falls in.
                        int pos = 0;
                        int fila = 0;
                        año = Convert.ToInt32(finicial.ToString().Substring(0, 4));
                        mes = Convert.ToInt32(finicial.ToString().Substring(5, 2));
                        while (pos < Datos.Count())
                        {
                            año9 = Convert.ToInt32(Fechas[pos].ToString().Substring(0, 4));
                            mes9 = Convert.ToInt32(Fechas[pos].ToString().Substring(5, 2));
                            // Row index is the months elapsed since the first month, e.g. start
                            // 2000.03 and date 2001.01 give 12*(-1) + 9 + 1 = 10, the eleventh row
                            // (March 2000 = row 0).
                            fila = 12 * ((int)año9 - ((int)año + 1)) + (12 - (int)mes) + (int)mes9;
                            // The day is read from characters 7 and 8. A shorter printed date had
                            // its trailing zero dropped and is padded back, e.g. "2000.031" means
                            // day 10.
                            if (Fechas[pos].ToString().Length < 9) { dia = Convert.ToInt32(Fechas[pos].ToString().Substring(7, 1) + "0"); } else { dia = Convert.ToInt32(Fechas[pos].ToString().Substring(7, 2)); }
                            Data.Rows[fila][(int)dia + 1] = Datos[pos];
                            pos++;
                        }
                    }
                    break;
                // Monthly: column 0 holds the year and columns 1 to 12 the months January to
                // December, so month m is written into column m.
                case Temporalidad.Mensual:
                    Data.Columns.Add("Años", typeof(string));
                    Data.Columns[0].MaxLength = 25; Data.Columns.Add("E", typeof(double));
                    Data.Columns.Add("F", typeof(double));
                    Data.Columns.Add("M", typeof(double));
                    Data.Columns.Add("A", typeof(double));
                    Data.Columns.Add("Y", typeof(double));
                    Data.Columns.Add("JN", typeof(double));
                    Data.Columns.Add("JL", typeof(double));
                    Data.Columns.Add("AG", typeof(double));
                    Data.Columns.Add("S", typeof(double));
                    Data.Columns.Add("O", typeof(double));
                    Data.Columns.Add("N", typeof(double));
                    Data.Columns.Add("D", typeof(double));
                    if (Datos.Count() > 0)
                    {
                        double años = Convert.ToInt32(finicial.ToString().Substring(0, 4));
                        double añoFin = Convert.ToInt32(ffinal.ToString().Substring(0, 4));
                        // One row is added for every year from the first to the last, including
                        // years without data, so row index equals year minus first year.
                        while (años <= añoFin)
                        {
                            Data.Rows.Add(new object[] { años });
                            años++;
                        }
                        años = Convert.ToInt32(finicial.ToString().Substring(0, 4));
                        for (int i = 0; i < Datos.Count(); i++)
                        {
                            double año = Convert.ToInt32(Fechas[i].ToString().Substring(0, 4));
                            double mes;
                            if (Fechas[i].ToString().Length < 7) { mes = Convert.ToInt32(Fechas[i].ToString().Substring(5, 1) + "0"); } else { mes = Convert.ToInt32(Fechas[i].ToString().Substring(5, 2)); }
                            // Row is the year offset from the first year, e.g. first year 1990 and
                            // a 1993 date go to row 3.
                            int fila = (int)año - (int)años;
                            Data.Rows[fila][(int)mes] = Datos[i];
                        }
                    }
                    //Medias
                    Data.Rows.Add(new object[] { "Analisis de Tendencias" });
                    Data.Rows.Add(new object[] { "temp1" });
                    Data.Rows.Add(new object[] { "temp2" });
                    Data.Rows.Add(new object[] { "temp3" });
                    Data.Rows.Add(new object[] { "" });
                    // Five summary rows were appended after the year rows. For each month column
                    // they receive, in row order, the mean, minimum, maximum, unbiased standard
                    // deviation and skewness, rounded to 2 decimals.
                    for (int i = 0; i < 12; i++)
                    {
                        // The row bound passed is Data.Rows.Count - 5, the number of year rows, so
                        // the summary rows are left out of the statistics.
                        double[] datos2 = Estadistica.ColumToDouble(Data, i + 1, 0, Data.Rows.Count - 5);
                        if (datos2.Count() > 0)
                        {
                            Data.Rows[Data.Rows.Count - 5][i + 1] = Math.Round(datos2.Average(), 2);
                            Data.Rows[Data.Rows.Count - 4][i + 1] = Math.Round(datos2.Min(), 2);
                            Data.Rows[Data.Rows.Count - 3][i + 1] = Math.Round(datos2.Max(), 2);
                            Data.Rows[Data.Rows.Count - 2][i + 1] = Math.Round(Estadistica.DesviacionEstandarNoSesgada(datos2), 2);
                            Data.Rows[Data.Rows.Count - 1][i + 1] = Math.Round(Estadistica.AsimetriaAx(datos2), 2);
                        }
                        else
                        {
                            // A month with no data gets 0 in all five summary rows.
                            Data.Rows[Data.Rows.Count - 5][i + 1] = 0;
                            Data.Rows[Data.Rows.Count - 4][i + 1] = 0;
                            Data.Rows[Data.Rows.Count - 3][i + 1] = 0;
                            Data.Rows[Data.Rows.Count - 2][i + 1] = 0;
                            Data.Rows[Data.Rows.Count - 1][i + 1] = 0;
                        }
                    }
                    break;
                // Annual: one row per date with the date printed as text and its value.
                case Temporalidad.Anual:
                    Data.Columns.Add("Años", typeof(string));
                    Data.Columns[0].MaxLength = 25;
                    Data.Columns.Add("Dato", typeof(double));
                    for (int i = 0; i < Datos.Count(); i++)
                    {
                        Data.Rows.Add(new object[] { Fechas[i].ToString(), Datos[i] });
                    }
                    // For Tipo.Max24H the list is returned without summary rows.
                    bool promsuma = TipoS == Tipo.Max24H;
                    if (promsuma)
                    {
                        return Data;
                    }
                    else
                    {
                        // Otherwise five summary rows are appended and filled, in order, with the
                        // mean, minimum, maximum, deviation and skewness. Only the mean, deviation
                        // and skewness are rounded to 2 decimals.
                        Data.Rows.Add(new object[] { "Analisis de Tendencias" });
                        Data.Rows.Add(new object[] { "temp1" });
                        Data.Rows.Add(new object[] { "temp2" });
                        Data.Rows.Add(new object[] { "temp3" });
                        Data.Rows.Add(new object[] { "" });
                        if (Datos.Count() > 0)
                        {
                            Data.Rows[Data.Rows.Count - 5][1] = Math.Round(Datos.Average(), 2);
                            Data.Rows[Data.Rows.Count - 4][1] = Datos.Min();
                            Data.Rows[Data.Rows.Count - 3][1] = Datos.Max();
                            Data.Rows[Data.Rows.Count - 2][1] = Math.Round(Estadistica.DesviacionEstandarNoSesgada(Datos), 2);
                            Data.Rows[Data.Rows.Count - 1][1] = Math.Round(Estadistica.AsimetriaAx(Datos), 2);
                        }
                        else
                        {
                            // An empty series gets 0 in all five summary rows.
                            Data.Rows[Data.Rows.Count - 5][1] = 0;
                            Data.Rows[Data.Rows.Count - 4][1] = 0;
                            Data.Rows[Data.Rows.Count - 3][1] = 0;
                            Data.Rows[Data.Rows.Count - 2][1] = 0;
                            Data.Rows[Data.Rows.Count - 1][1] = 0;
                        }

                    }
                    break;
            }
            return Data;
        }
        /// <summary>
        /// Linear search for a date equal to Fecha. It returns the value at the first match, or -1
        /// when the date is absent, so a stored value of -1 cannot be told apart from a missing
        /// date.
        /// </summary>
        public double GetValueData(double Fecha)
        {
            double res = -1;
            int i = 0;
            foreach (double d in Fechas)
            {
                // Exact double equality, so Fecha should be built the same way as the stored
                // dates, for example by FechaStandardToSistem, which rounds to 4 decimals.
                if (d == Fecha)
                {
                    res = Datos[i];
                    break;
                }
                i++;
            }
            return res;
        }
        /// <summary>
        /// Two-column table pairing each date, formatted by FechaSistemToStandard as text of up to
        /// 10 characters, with its value.
        /// </summary>
        public DataTable SerieToDataTableLimpia()
        {
            DataTable ReturDT = new DataTable();
            ReturDT.Columns.Add("Fecha", typeof(string));
            ReturDT.Columns[0].MaxLength = 10;
            ReturDT.Columns.Add("Dato", typeof(double));
            for (int i = 0; i < Fechas.Count(); i++)
            {
                ReturDT.Rows.Add(new object[] { MathLib.Funciones.FechaSistemToStandard(Fechas[i]), Datos[i] });
            }
            return ReturDT;
        }
        /// <summary>
        /// Returns the dates and values that fall between Finicial and FFinal inclusive, as two
        /// arrays of equal length.
        /// </summary>
        public Tuple<double[], double[]> GetSerieTempo(double Finicial, double FFinal)
        {
            // Monthly bounds are rounded to 2 decimals and annual bounds truncated to the year, so
            // they compare cleanly with stored dates; daily bounds are used unchanged.
            if (temporalidad == Temporalidad.Mensual)
            {
                Finicial = Math.Round(Finicial, 2);
                FFinal = Math.Round(FFinal, 2);
            }
            else
            {
                if (temporalidad == Temporalidad.Anual)
                {
                    Finicial = Math.Truncate(Finicial);
                    FFinal = Math.Truncate(FFinal);
                }
            }
            // Assuming ascending dates, the dates below Finicial form a prefix, and its length is
            // the offset of the first kept value in Datos.
            double[] fechasTramo = this.Fechas.Where(i => i >= Finicial).ToArray();
            // Example: annual dates 2000 to 2010 with bounds 2003.7 and 2005.2 become 2003 and
            // 2005, giving offset 3 and, after the upper filter, length 3.
            int offset = Fechas.Length - fechasTramo.Length;
            fechasTramo = fechasTramo.Where(i => i <= FFinal).ToArray();
            int longitud = fechasTramo.Length;
            // The values are taken as a contiguous block from the offset, so dates out of order
            // would pair values with the wrong dates. When FFinal is below Finicial the block is
            // empty.
            double[] datosTramo = this.Datos.ToList().GetRange(offset, longitud).ToArray();
            Tuple<double[], double[]> res = new Tuple<double[], double[]>(fechasTramo, datosTramo);
            return res;

        }
        /// <summary>
        /// Range version of SerieToDataTableLimpia. It normalizes the bounds and picks the block of
        /// dates and values exactly as GetSerieTempo does, then formats the dates as text.
        /// </summary>
        public DataTable SerieToDataTableLimpia(double Finicial, double FFinal)
        {
            if (temporalidad == Temporalidad.Mensual)
            {
                Finicial = Math.Round(Finicial, 2);
                FFinal = Math.Round(FFinal, 2);
            }
            else
            {
                if (temporalidad == Temporalidad.Anual)
                {
                    Finicial = Math.Truncate(Finicial);
                    FFinal = Math.Truncate(FFinal);
                }
            }
            double[] fechasTramo = this.Fechas.Where(i => i >= Finicial).ToArray();
            int offset = Fechas.Length - fechasTramo.Length;
            fechasTramo = fechasTramo.Where(i => i <= FFinal).ToArray();
            int longitud = fechasTramo.Length;
            double[] datosTramo = this.Datos.ToList().GetRange(offset, longitud).ToArray();
            DataTable ReturDT = new DataTable();
            ReturDT.Columns.Add("Fecha", typeof(string));
            ReturDT.Columns[0].MaxLength = 10;
            ReturDT.Columns.Add("Dato", typeof(double));
            for (int i = 0; i < fechasTramo.Count(); i++)
            {
                ReturDT.Rows.Add(new object[] { MathLib.Funciones.FechaSistemToStandard(fechasTramo[i]), datosTramo[i] });
            }
            return ReturDT;
        }
        /// <summary>
        /// Returns the values by passing them through SerieToDataTableLimpia, so the result is the
        /// contents of Datos in order.
        /// </summary>
        public double[] SerieDataToDouble()
        {
            List<double> R = new List<double>();
            DataTable Data = SerieToDataTableLimpia();
            foreach (DataRow Dr in Data.Rows)
            {

                R.Add(Convert.ToDouble(Dr.ItemArray[1]));

            }
            return R.ToArray();
        }
        /// <summary>
        /// Formats every date to text and parses it back with FechaStandardToSistem, giving decimal
        /// dates rounded to 4 decimals.
        /// </summary>
        public double[] SerieDateToDouble()
        {
            List<double> R = new List<double>();
            DataTable Data = SerieToDataTableLimpia();
            foreach (DataRow Dr in Data.Rows)
            {

                R.Add(FechaStandardToSistem(Dr.ItemArray[0].ToString()));

            }
            return R.ToArray();
        }
        /// <summary>
        /// Returns the dates as the text produced by FechaSistemToStandard, one for each entry of
        /// Fechas, in order.
        /// </summary>
        public string[] SerieDateToString()
        {
            List<string> R = new List<string>();
            DataTable Data = SerieToDataTableLimpia();
            foreach (DataRow Dr in Data.Rows)
            {
                R.Add(Dr.ItemArray[0].ToString());

            }
            return R.ToArray();
        }
    }
}
