/*
 * Flags values of a series that lie more than SigmaFactor standard deviations from the mean and
 * returns the series without them. Annual series are tested directly. Monthly series are split
 * into twelve month series, each tested by its own nested instance. CalculateK takes SigmaFactor
 * from a two-column table file, interpolated at the series length. GetSerieDepurada then keeps the
 * unflagged points, so it depends on the constructor's results.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using trhashlib;
using System.IO;
using System.Windows.Forms;
using MathLib;

namespace Brisato
{
    /// <summary>
    /// Resultado holds one "Y" or "N" per datum in series order; for monthly series SeriesMes and
    /// ResultadosMes hold the same per month, index 0 being month 1.
    /// </summary>
    public class outilers
    {
        public Serie Seriet;
        public double SigmaFactor;
        public double media;
        public double desvest;
        public List<string> Resultado;
        public List<string>[] ResultadosMes;
        public Serie[] SeriesMes;
        public outilers(Serie s)
        {
            Seriet = s;
            // With no data every result field stays null.
            if (s.Datos.Length == 0) return;
            if (s.temporalidad == Temporalidad.Anual)
            {   
                CalculateK();
                media = s.Datos.Average();
                desvest = Estadistica.GetDesvEst(s.Datos);
                Resultado = new List<string>();
                foreach (var v in s.Datos)
                {
                    // Example: media 100, desvest 10, SigmaFactor 2 flags values above 120 or
                    // below 80 as "Y".
                    if (v > media + SigmaFactor * desvest) Resultado.Add("Y");
                    else if (v < media - SigmaFactor * desvest) Resultado.Add("Y");
                    else Resultado.Add("N");
                }
            }
            else if (s.temporalidad == Temporalidad.Mensual)
            {   
                SeriesMes = new Serie[12];
                ResultadosMes = new List<string>[12];
                for (int i = 0; i < 12; i++)
                {
                    SeriesMes[i] = s.GetSerieMes(i + 1);
                    // Each nested instance calls CalculateK again. Its Resultado is null unless
                    // that month series is non-empty and annual.
                    outilers depuraMes = new outilers(SeriesMes[i]);
                    ResultadosMes[i] = depuraMes.Resultado;
                }
            }
        }

        /// <summary>
        /// Returns dates and values of the unflagged points. A Diaria series falls through to two
        /// empty arrays.
        /// </summary>
        public Tuple<double[], double[]> GetSerieDepurada()
        {
            List<double> FDepura = new List<double>();
            List<double> DatosDepura = new List<double>();
            if (Seriet.temporalidad == Temporalidad.Anual)
            {
                for (int i = 0; i < Resultado.Count;i++ )
                {
                    string sR = Resultado[i];
                    if (sR != "Y")
                    {
                        FDepura.Add(Seriet.Fechas[i]);
                        DatosDepura.Add(Seriet.Datos[i]);
                    }
                }
            }
            else if (Seriet.temporalidad == Temporalidad.Mensual)
            {
                List<FechaDato> TS = new List<FechaDato>();
                for (int i = 0; i < Seriet.Datos.Length; i++)
                {
                    double sF=Seriet.Fechas[i];
                    // Dates are year plus month/100. For example, 1985.07 gives year 1985 and
                    // month round(0.07·100) = 7; rounding absorbs floating error.
                    int year = (int)Math.Truncate(sF);
                    int month=(int)Math.Round((sF-year)*100);
                    // The point's position inside its month series is looked up by date, because
                    // month series indices differ from the full series.
                    int indice=Estadistica.GetIndex(SeriesMes[month - 1].Fechas,sF);
                    string sR = ResultadosMes[month - 1][indice];
                    if (sR != "Y")
                    {
                        TS.Add(new FechaDato(Seriet.Fechas[i], Seriet.Datos[i]));
                    }
                }
                // The kept points are sorted by date so the output is chronological whatever order
                // the months were visited in.
                var fechas = TS.OrderBy(x => x.Fecha).Select(x => x.Fecha).ToArray();
                var datos = TS.OrderBy(x => x.Fecha).Select(x => x.Dato).ToArray();
                return new Tuple<double[], double[]>(fechas, datos);
            }
            return new Tuple<double[], double[]>(FDepura.ToArray(), DatosDepura.ToArray());
        }

        /// <summary>
        /// If the table file is missing or anything throws, a message is shown and SigmaFactor
        /// keeps its default of 0.
        /// </summary>
        private void CalculateK()
        {
            try
            {
                int count = Seriet.Datos.Count();
                List<double> Column0 = new List<double>();
                List<double> Column1 = new List<double>();
                // The path is decoded from 40 bytes with the default encoding. The file is passed
                // to FileEncript.Dencripta before reading and to FileEncript.encripta afterwards.
                string Url = Encoding.Default.GetString(CA.JqaCBa,0,40);
                FileInfo file = new FileInfo(Url);
                if (!file.Exists)
                {
                    MessageBox.Show(Encoding.Default.GetString(CA.BoajqaCB,0,20));
                    return;
                }
                else FileEncript.Dencripta(Url);
                string[] lines = File.ReadAllLines(Url);
                foreach (string l in lines)
                {
                    string[] campos = l.Split(',');
                    // Each line needs two comma-separated numbers in invariant format (dot
                    // decimals). Column0 is a length and Column1 its factor.
                    Column0.Add(Convert.ToDouble(campos[0], System.Globalization.CultureInfo.InvariantCulture));
                    Column1.Add(Convert.ToDouble(campos[1], System.Globalization.CultureInfo.InvariantCulture));
                }
                FileEncript.encripta(Url);
                // GetIndexMax picks a table row from the series length; minus one selects the
                // lower row of the pair to interpolate between.
                int index = Estadistica.GetIndexMax(Column0.ToArray(), count)-1;
                // Linear interpolation at count. For example, rows (10, 2.0) and (20, 2.2) with
                // count 15 give 2.0 + 5·(0.2/10) = 2.1.
                SigmaFactor = Column1[index] + (count - Column0[index]) *
                     ((Column1[index + 1] - Column1[index]) /
                      (Column0[index + 1] - Column0[index]));
                // Beyond 150 values the last row's factor is used instead.
                if (count > 150) SigmaFactor = Column1[Column1.Count - 1];
            }
            catch
            {
                MessageBox.Show(Encoding.Default.GetString(CA.CJbQajk,0,28));
            }

        }
    }
}
