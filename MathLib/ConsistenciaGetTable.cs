/*
 * Builds DataTables for several consistency tests on a series: Helmert, runs (Secuencias), two
 * Mann-Kendall variants, Anderson autocorrelation, Cramer and Student t. Each public method takes
 * parallel arrays, x for row labels and y for values, and reads both by the same index. Each
 * method lists the data rows, adds per-row marks or derived columns, then appends summary rows
 * with the test statistics and the bounds they were compared against. The methods share no state.
 * Private helpers split a series into a leading and a trailing part, lay out the Mann-Kendall
 * tables, and give the mean and deviation used by Cramer.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System;
using MathLib;

namespace MathLib
{

    /// <summary>
    /// Stateless: every method builds and returns a new DataTable from its arguments and leaves the
    /// input arrays unchanged.
    /// </summary>
    public static class ConsistenciaGetTable
    {
        // INCONSISTENCIA          
        /* Helmert      */
        public static DataTable Helmert(double[] x, double[] y)
        {
            // Four columns: label (string, at most 10 characters), value, an above/below mark, and
            // a mark comparing each row with the previous one.
            DataTable dataTable = new DataTable();

            // The 10-character limit is enforced by the DataTable, so a label whose text is longer
            // makes the row add throw.
            dataTable.Columns.Add(FORMAT.NORMALIZE("CšɠͪѠ"), typeof(string)).MaxLength = 10;
            dataTable.Columns.Add(FORMAT.NORMALIZE("@Ţɶͮ"), typeof(double));
            dataTable.Columns.Add(FORMAT.NORMALIZE("VŭɤͬѮ"), typeof(string));
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(string));

            string literal;
            int numeroDeValoresSobreLaMedia, cantidadDeCambios;
            double media_y, media_x;
            int i;

            // The loop is bounded by x, so y must hold at least as many values as x.
            for (i = 0; i < x.Count(); i++)
            {
                dataTable.Rows.Add(new object[] { x[i].ToString(), y[i] });
            }

            // Each value's side is taken against the arithmetic mean of y.
            media_y = Estadistica.GetMedia(y);
            media_x = Estadistica.GetMedia(y);

            i = 0;
            cantidadDeCambios = 0;
            numeroDeValoresSobreLaMedia = 0;
            int cantidadDeDatos = y.Count();
            bool breakEach = true;
            bool breakFirstEach = true;

            // With no data the table keeps only its column definitions and gets no summary rows.
            if (cantidadDeDatos > 0)
            {
                // The comparison is strict, so a value equal to the mean is marked as below it.
                if (y[0] - media_y > 0)
                {
                    breakFirstEach = true;
                    dataTable.Rows[i][2] = FORMAT.NORMALIZE("*");
                }
                else
                {
                    breakFirstEach = false;
                    dataTable.Rows[i][2] = FORMAT.NORMALIZE(",");
                }

                // The first row gets no entry in column 3 because it has no predecessor to compare
                // with.
                i++;

                while (i < cantidadDeDatos)
                {
                    if (y[i] - media_y > 0 == true)
                    {
                        breakEach = true;
                        dataTable.Rows[i][2] = FORMAT.NORMALIZE("*");
                    }
                    else
                    {
                        breakEach = false;
                        dataTable.Rows[i][2] = FORMAT.NORMALIZE(",");
                    }

                    // The first counter grows when a value stays on the same side as the previous
                    // one (mark "R"), and the second when it switches sides (mark "B"). Example y
                    // = {1,5,2,6}: the mean is 3.5, the sides are below, above, below, above, so
                    // the counts end at 0 and 3.
                    if (breakEach == breakFirstEach)
                    {
                        cantidadDeCambios += 1;
                        dataTable.Rows[i][3] = FORMAT.NORMALIZE("R");
                    }
                    else
                    {
                        numeroDeValoresSobreLaMedia += 1;
                        dataTable.Rows[i][3] = FORMAT.NORMALIZE("B");
                    }
                    // The current side becomes the reference for the next row, so each comparison
                    // uses adjacent values only.
                    breakFirstEach = breakEach;
                    i++;
                }

                // Compares the difference between the two counts with the square root of n-1. In
                // the example, |0-3| = 3 exceeds sqrt(3) ≈ 1.73.
                if (Math.Abs(cantidadDeCambios - numeroDeValoresSobreLaMedia) > Math.Pow(cantidadDeDatos - 1, 0.5))
                {
                    // The two count rows use column 0 for the label and column 1 for the number;
                    // the int counts are stored as double.
                    dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("R"), cantidadDeCambios });
                    dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("B"), numeroDeValoresSobreLaMedia, FORMAT.NORMALIZE(""), FORMAT.NORMALIZE("") });
                    literal = FORMAT.NORMALIZE("");
                }
                else
                {
                    dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("R"), cantidadDeCambios });
                    dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("B"), numeroDeValoresSobreLaMedia, FORMAT.NORMALIZE(""), FORMAT.NORMALIZE("") });
                    literal = FORMAT.NORMALIZE("");
                }
            }
            else
            {
                literal = FORMAT.NORMALIZE("");
            }
            return dataTable;
        }

        /* Secuencias    */
        public static DataTable Secuencias(double[] x, double[] y)
        {
            // Starts with two columns (label, value); the mark columns are added only after the
            // data rows exist.
            DataTable dataTable = new DataTable();

            dataTable.Columns.Add(FORMAT.NORMALIZE("CšɠͪѠ"), typeof(string));
            dataTable.Columns.Add(FORMAT.NORMALIZE("@Ţɶͮ"), typeof(double));

            string literal;
            int cantidadDeNumerosDeLaSecuencia, maximaLongitudDeSecuenciaAdmisible, minimaLongitudDeSecuenciaAdmisible;
            double media_y, mediana_y;
            int i;
            int cantidadDeCambios;

            for (i = 0; i < y.Count(); i++)
            {
                // The loop is bounded by y, so x must be at least as long as y.
                dataTable.Rows.Add(new object[] { x[i].ToString(), y[i] });
            }

            // These columns are added after the rows, so every data row starts with them empty
            // until the loop below fills them.
            dataTable.Columns.Add(FORMAT.NORMALIZE("VŭɤͬѮ"), typeof(string));
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(string));
            i = 0;
            cantidadDeCambios = 0;
            media_y = Estadistica.GetMedia(y);
            // This test classifies values against the median of y, not the mean.
            mediana_y = Estadistica.GetMedian(y);

            cantidadDeNumerosDeLaSecuencia = y.Count();
            // Both bounds are power functions of n, rounded to whole numbers. For n = 10 the first
            // gives 0.3039·10^1.0846 + 0.1 ≈ 3.79, which rounds to 4, and the second gives
            // 0.8721·10^0.90066 + 0.1 ≈ 7.04, which rounds to 7.
            maximaLongitudDeSecuenciaAdmisible = Convert.ToInt32(Math.Round(0.3039 * Math.Pow(cantidadDeNumerosDeLaSecuencia, 1.0846) + 0.1, 0));
            minimaLongitudDeSecuenciaAdmisible = Convert.ToInt32(Math.Round(0.8721 * Math.Pow(cantidadDeNumerosDeLaSecuencia, 0.90066) + 0.1, 0));

            bool first = true;
            bool breakEach = true;

            // An empty series leaves the table with only its four columns and no summary rows.
            if (cantidadDeNumerosDeLaSecuencia > 0)
            {
                // The comparison is strict, so values equal to the median count as below.
                if (y[0] - mediana_y > 0)
                {
                    first = true;
                    dataTable.Rows[i][2] = FORMAT.NORMALIZE("*");
                }
                else
                {
                    first = false;
                    dataTable.Rows[i][2] = FORMAT.NORMALIZE(",");
                }

                i++;

                while (i < cantidadDeNumerosDeLaSecuencia)
                {
                    if (y[i] - mediana_y > 0 == true)
                    {
                        breakEach = true;
                        dataTable.Rows[i][2] = FORMAT.NORMALIZE("*");
                    }
                    else
                    {
                        breakEach = false;
                        dataTable.Rows[i][2] = FORMAT.NORMALIZE(",");
                    }

                    // Counts only the positions where the side flips and marks those rows with
                    // "0"; rows continuing the same side keep column 3 empty.
                    if (breakEach != first)
                    {
                        cantidadDeCambios += 1;
                        dataTable.Rows[i][3] = FORMAT.NORMALIZE("0");
                    }

                    first = breakEach;
                    i++;
                }

                // Bound row: the upper bound goes in the double column 1 and the lower bound in
                // column 3, which is a string column, so it is stored as text.
                dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE(""), (double)maximaLongitudDeSecuenciaAdmisible, FORMAT.NORMALIZE(""), minimaLongitudDeSecuenciaAdmisible });

                // The count is checked against both bounds, but every branch appends the same row
                // holding the number of side changes.
                if (cantidadDeCambios > maximaLongitudDeSecuenciaAdmisible)
                {
                    if (cantidadDeCambios < minimaLongitudDeSecuenciaAdmisible)
                    {
                        dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("VĢȼ"), (double)cantidadDeCambios, FORMAT.NORMALIZE(""), FORMAT.NORMALIZE("") });
                        literal = FORMAT.NORMALIZE("");
                    }
                    else
                    {
                        dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("VĢȼ"), (double)cantidadDeCambios, FORMAT.NORMALIZE(""), FORMAT.NORMALIZE("") });
                        literal = FORMAT.NORMALIZE("");
                    }
                }
                else
                {
                    literal = FORMAT.NORMALIZE("");
                    dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("VĢȼ"), (double)cantidadDeCambios, FORMAT.NORMALIZE(""), FORMAT.NORMALIZE("") });
                }
            }
            else
            {
                literal = FORMAT.NORMALIZE("");
            }
            return dataTable;
        }

        /* Mann Kendall II     */
        public static DataTable ManKendallII(double[] x, double[] y, int numRedondeo)
        {
            // Running total of the per-row sign counts over all pairs where the row's value comes
            // first.
            double sumaDeParesLuegoDeConsiderarSignos = 0;
            // The table holds a header row 0 with one column per value, followed by one data row
            // per value. It gains a final column here for each row's sign count.
            DataTable tablaRangosYPares = RangosYPares(x, y);
            tablaRangosYPares.Columns.Add(FORMAT.NORMALIZE("WŶɯ͠"), typeof(double));
            // The header row is excluded, so this is the number of values n.
            int parcialCantidadDePares = tablaRangosYPares.Rows.Count - 1;
            // The variance is n(n-1)(2n+5)/18. For n = 10 that is 10·9·25/18 = 125.
            double varianza_S = parcialCantidadDePares * (parcialCantidadDePares - 1d) * (2d * parcialCantidadDePares + 5d) / 18d;

            double yIesimo, yJesimo, U;
            int i = 1;
            double statisticU = 0;
            double termValRaizVarianza_S = 0;
            string literal;

            // Column 2 holds the value of index 0. Starting at 3 makes data row 1 (index 0)
            // compare only with later values.
            int secondColumn = 3;

            // Needs the header plus at least one data row.
            if (tablaRangosYPares.Rows.Count > 1)
            {
                while (i < tablaRangosYPares.Rows.Count)
                {
                    double parSegunSigno;
                    parSegunSigno = 0;
                    yIesimo = Convert.ToDouble(tablaRangosYPares.Rows[i][1].ToString());

                    // Stops before the last column, which receives the row's sign count instead of
                    // a difference.
                    while (secondColumn < tablaRangosYPares.Columns.Count - 1)
                    {
                        // The compared value is read from header row 0, so each cell in the
                        // triangle to the right of the diagonal gets y_i - y_j for j after i.
                        yJesimo = Convert.ToDouble(tablaRangosYPares.Rows[0][secondColumn].ToString());

                        // An earlier value larger than a later one adds +1 and a smaller one adds
                        // -1; ties add nothing. Example y = {3,1,2}: the row sums are +2, -1 and
                        // 0, so the total is 1.
                        if (yIesimo - yJesimo > 0)
                        {
                            parSegunSigno = parSegunSigno + 1;
                        }
                        else if (yIesimo - yJesimo < 0)
                        {
                            parSegunSigno--;
                        }

                        tablaRangosYPares.Rows[i][secondColumn] = Math.Round((yIesimo - yJesimo), numRedondeo);
                        secondColumn++;
                    }

                    tablaRangosYPares.Rows[i][secondColumn] = Math.Round(parSegunSigno, numRedondeo);

                    sumaDeParesLuegoDeConsiderarSignos += parSegunSigno;
                    i++;

                    // After i is incremented, i+2 is the column of the next value after the new
                    // row's own, which keeps only the pairs with j > i.
                    secondColumn = i + 2;
                }

                // The total is moved one unit toward zero before dividing by the square root of
                // the variance, and a zero total gives U = 0.
                if (sumaDeParesLuegoDeConsiderarSignos > 0)
                {
                    U = (sumaDeParesLuegoDeConsiderarSignos - 1) / Math.Pow(varianza_S, 0.5);
                }
                else if (sumaDeParesLuegoDeConsiderarSignos == 0)
                {
                    U = 0;
                }
                else
                {
                    U = (sumaDeParesLuegoDeConsiderarSignos + 1) / Math.Pow(varianza_S, 0.5);
                }
                // A fifth-degree polynomial in n. Its result goes through the same ±1 shift and
                // scaling to give the bound that U is compared against.
                statisticU = 2e-05 * Math.Pow(parcialCantidadDePares, 5) - 0.0018 * Math.Pow(parcialCantidadDePares, 4) + 0.0813 * Math.Pow(parcialCantidadDePares, 3) - 1.562 * Math.Pow(parcialCantidadDePares, 2) + 15.934 * parcialCantidadDePares - 38.5;

                if (statisticU == 0)
                {
                    termValRaizVarianza_S = 0;
                }
                else if (statisticU > 0)
                {
                    termValRaizVarianza_S = (statisticU - 1) / Math.Pow(varianza_S, 0.5);
                }
                else if (statisticU < 0)
                {
                    termValRaizVarianza_S = (statisticU + 1) / Math.Pow(varianza_S, 0.5);
                }

                // U above the bound, below its negative, or between them picks the three outcomes.
                // Only the table is returned.
                if (U > termValRaizVarianza_S)
                {
                    literal = FORMAT.NORMALIZE("");
                }
                else if (U < -termValRaizVarianza_S)
                {
                    literal = FORMAT.NORMALIZE("");
                }
                else
                {
                    literal = FORMAT.NORMALIZE("");
                }
            }
            else
            {
                literal = FORMAT.NORMALIZE("");
            }
            return tablaRangosYPares;
        }

        /* Mann Kendall        */
        public static DataTable ManKendall(double[] x, double[] y)
        {
            DataTable resultado;
            string literal;
            double sumaDeParesLuegoDeConsiderarSignos = 0, statisticU = 0, termValRaizVarianza_S = 0;

            // Unlike the variant above, this table has no header row and only two columns, so row
            // k matches y[k] directly.
            resultado = RangosYParesSinEncabezado(x, y);
            resultado.Columns.Add(FORMAT.NORMALIZE("WŶɯ͠"), typeof(double));
            double varianzaDeEstadisticaDeMannKendall, U;
            // With no header row, the row count is n itself.
            int parcialCantidadDePares = resultado.Rows.Count;
            varianzaDeEstadisticaDeMannKendall = parcialCantidadDePares * (parcialCantidadDePares - 1d) * (2d * parcialCantidadDePares + 5d) / 18d;

            double xIesimaComparadaConxJ, xJ;
            int k = 0;
            int jB = 1;

            if (resultado.Rows.Count > 1)
            {
                // Pairs are taken straight from the y array, with jB always starting just after k,
                // so each unordered pair is counted once.
                while (k < y.Count())
                {
                    double parSegunSigno;
                    parSegunSigno = 0;
                    xIesimaComparadaConxJ = y[k];
                    while (jB < y.Count())
                    {
                        xJ = y[jB];

                        if (xIesimaComparadaConxJ - xJ > 0)
                        {
                            parSegunSigno = parSegunSigno + 1;
                        }
                        else if (xIesimaComparadaConxJ - xJ < 0)
                        {
                            parSegunSigno -= 1;
                        }
                        jB++;
                    }
                    // Column 2 stores each value's sign count: +1 for each later value that is
                    // smaller and -1 for each later value that is larger.
                    resultado.Rows[k][2] = parSegunSigno;
                    sumaDeParesLuegoDeConsiderarSignos += parSegunSigno;
                    k++;
                    // Reset so the inner loop for the next k starts one position after it.
                    jB = k + 1;
                }

                if (sumaDeParesLuegoDeConsiderarSignos > 0)
                {
                    U = (sumaDeParesLuegoDeConsiderarSignos - 1) / Math.Pow(varianzaDeEstadisticaDeMannKendall, 0.5);
                }
                else if (sumaDeParesLuegoDeConsiderarSignos == 0)
                {
                    U = 0;
                }
                else
                {
                    U = (sumaDeParesLuegoDeConsiderarSignos + 1) / Math.Pow(varianzaDeEstadisticaDeMannKendall, 0.5);
                }
                // The same polynomial in n as the variant above, giving the bound for U.
                statisticU = 2e-05 * Math.Pow(parcialCantidadDePares, 5) - 0.0018 * Math.Pow(parcialCantidadDePares, 4) + 0.0813 * Math.Pow(parcialCantidadDePares, 3) - 1.562 * Math.Pow(parcialCantidadDePares, 2) + 15.934 * parcialCantidadDePares - 38.5;
                if (statisticU == 0)
                {
                    termValRaizVarianza_S = 0;
                }
                else if (statisticU > 0)
                {
                    termValRaizVarianza_S = (statisticU - 1) / Math.Pow(varianzaDeEstadisticaDeMannKendall, 0.5);
                }
                else if (statisticU < 0)
                {
                    termValRaizVarianza_S = (statisticU + 1) / Math.Pow(varianzaDeEstadisticaDeMannKendall, 0.5);
                }

                if (U > termValRaizVarianza_S)
                {
                    literal = FORMAT.NORMALIZE("");
                }
                else if (U < -termValRaizVarianza_S)
                {
                    literal = FORMAT.NORMALIZE("");
                }
                else
                {
                    literal = FORMAT.NORMALIZE("");
                }
            }
            else
            {
                literal = FORMAT.NORMALIZE("");
            }
            return resultado;
        }
        //////////////////////////////////////////////////
        ///Funciones Auxiliares para Mann Kendall/////////
        ////////////////////////////////////////////////// 
        private static DataTable RangosYPares(double[] x, double[] y)
        {
            // Row 0 is left empty here and then filled cell by cell as a header row holding each
            // value.
            int cantidadDePares = y.Count();
            DataTable valoresYDiferenciasXD = new DataTable();
            valoresYDiferenciasXD.Columns.Add(FORMAT.NORMALIZE("CšɠͪѠ"), typeof(double));
            valoresYDiferenciasXD.Columns.Add(FORMAT.NORMALIZE("AťɷͭѲ"), typeof(double));
            valoresYDiferenciasXD.Rows.Add();
            int secondColumn;
            for (int i = 0; i < y.Count(); i++)
            {
                // One column per value, named by its x label. Repeated labels therefore clash on
                // column name and make the column add throw.
                valoresYDiferenciasXD.Columns.Add(x[i].ToString(), typeof(double));
                secondColumn = valoresYDiferenciasXD.Columns.Count - 1;
                // Values are rounded to two decimals both in the header row and in the data rows,
                // so the differences use the rounded values.
                valoresYDiferenciasXD.Rows[0][secondColumn] = Math.Round(y[i], 2);
                valoresYDiferenciasXD.Rows.Add(new object[] { x[i], Math.Round(y[i], 2) });
            }
            return valoresYDiferenciasXD;
        }

        private static DataTable RangosYParesSinEncabezado(double[] x, double[] y)
        {
            int cantidadDePares = y.Count();
            DataTable valoresYDiferenciasXD = new DataTable();
            valoresYDiferenciasXD.Columns.Add(FORMAT.NORMALIZE("CšɠͪѠ"), typeof(double));
            valoresYDiferenciasXD.Columns.Add(FORMAT.NORMALIZE("AťɷͭѲ"), typeof(double));
            int secondColumn;
            for (int i = 0; i < y.Count(); i++)
            {
                secondColumn = valoresYDiferenciasXD.Columns.Count - 1;
                // One plain row per value; no per-value columns are created.
                valoresYDiferenciasXD.Rows.Add(new object[] { x[i], y[i] });
            }
            return valoresYDiferenciasXD;
        }

        /// <summary>
        /// Builds a two-column table from the first column of each row of the given table, filling
        /// only the first column of each new row.
        /// </summary>
        private static DataTable RangosYPares(DataTable tabla)
        {
            int cantidadDePares = tabla.Rows.Count;
            DataTable valoresYDiferenciasXD = new DataTable();
            valoresYDiferenciasXD.Columns.Add(FORMAT.NORMALIZE("CšɠͪѠ"), typeof(double));
            valoresYDiferenciasXD.Columns.Add(FORMAT.NORMALIZE("Valor0"), typeof(double));

            foreach (DataRow datarow in tabla.Rows)
            {
                // The first cell is converted through its text form, so it must parse as a number.
                var yi = Convert.ToDouble(datarow.ItemArray[0].ToString());
                int secondColumn = valoresYDiferenciasXD.Columns.Count - 1;
                valoresYDiferenciasXD.Rows.Add(new object[] { yi });
            }
            return valoresYDiferenciasXD;

        }

        /* Anderson            */
        public static DataTable Anderson(double[] x, double[] y)
        {
            DataTable dataTable = new DataTable();

            // One row per lag: lag number, autocorrelation, upper bound and lower bound.
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(int));
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(double));
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(double));
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(double));
            string literal;
            int cantidadDeDatos = y.Count();
            int h = 1;
            double autocorrelacionesEntrexyx1N = 0;
            int cantidadFueraDeLimites = 0;
            double limiteSuperior = 0, limiteInferior = 0;
            // Needs more than three values, so at least one lag is tested.
            if (cantidadDeDatos > 3)
            {
                // Integer division: for n = 10, n/3 = 3, so lags 1 and 2 are tested.
                while (h < cantidadDeDatos / 3)
                {
                    // The lag-h value comes from CalculaCorrelacionL.GetAutocorrelacionUna.
                    autocorrelacionesEntrexyx1N = CalculaCorrelacionL.GetAutocorrelacionUna(y, h);
                    // Bounds are (-1 ± 1.96·sqrt(n-h-1))/(n-h). For n = 10 and h = 1: sqrt(8) ≈
                    // 2.83, giving an upper bound ≈ 4.54/9 ≈ 0.505 and a lower bound ≈ -6.54/9 ≈
                    // -0.727.
                    limiteSuperior = (-1 + 1.96 * Math.Pow(cantidadDeDatos - h - 1, 0.5)) / (cantidadDeDatos - h);
                    limiteInferior = (-1 - 1.96 * Math.Pow(cantidadDeDatos - h - 1, 0.5)) / (cantidadDeDatos - h);
                    dataTable.Rows.Add(new object[] { h, Math.Round(autocorrelacionesEntrexyx1N, 3), Math.Round(limiteSuperior, 3), Math.Round(limiteInferior, 3) });
                    // A positive coefficient is checked against the upper bound. Zero or negative
                    // coefficients are checked by magnitude against the lower bound.
                    if (autocorrelacionesEntrexyx1N > 0)
                    {
                        if (autocorrelacionesEntrexyx1N > limiteSuperior)
                        {
                            cantidadFueraDeLimites = cantidadFueraDeLimites + 1;

                        }
                    }
                    else if (Math.Abs(autocorrelacionesEntrexyx1N) > Math.Abs(limiteInferior))
                    {
                        cantidadFueraDeLimites = cantidadFueraDeLimites + 1;

                    }
                    h += 1;
                }

                // n/3 is an integer quotient taken before the factor 0.1. For n = 10 the limit is
                // 0.3, so a single lag outside its bounds is enough.
                if (cantidadFueraDeLimites > cantidadDeDatos / 3 * 0.1)
                {
                    literal = FORMAT.NORMALIZE("");
                }
                else
                {
                    literal = FORMAT.NORMALIZE("");
                }
            }
            else
            {
                literal = FORMAT.NORMALIZE("");
            }
            return dataTable;
        }

        /* Cramer              */
        public static DataTable Cramer(double[] x, double[] y)
        {
            DataTable dataTable = new DataTable();
            DataTable rTable = new DataTable();
            // Six columns in three label/value pairs: the whole series, the trailing part with the
            // first split, and the trailing part with the second split.
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(string));
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(double));
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(string));
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(double));
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(string));
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(double));
            string literal;

            // An empty series returns the table with only its columns.
            if (y.Count() > 0)
            {
                double[] datosNormalizados;
                int longitudDatos, cantParejaDeSerieACorregir, cantSerieYaCorregida, i, j;
                double media, desvEst, mediaParejaDeSerieACorregir, mediaSeriesCorregida;
                double qT, qTT, q, qh, FC, FCUnaCola;
                datosNormalizados = y;
                longitudDatos = datosNormalizados.Count();
                // Item2 holds the values after the first floor(n·70/100). For n = 10 that is the
                // last 3.
                Tuple<double[], double[]> tupleCorregirCorregida_De_30 = DatafilteredOp(datosNormalizados, 70);
                double[] parejaDeSerieACorregir = tupleCorregirCorregida_De_30.Item2;
                // Item2 here holds the values after the first floor(n·40/100). For n = 10 that is
                // the last 6.
                Tuple<double[], double[]> tupleCorregirCorregida_De_60 = DatafilteredOp(datosNormalizados, 40);
                double[] serieYaCorregida = tupleCorregirCorregida_De_60.Item2;

                cantParejaDeSerieACorregir = parejaDeSerieACorregir.Count();
                cantSerieYaCorregida = serieYaCorregida.Count();

                for (i = 0; i < longitudDatos; i += 1)
                {
                    // Label columns are string typed, so the x values are stored as text.
                    dataTable.Rows.Add(new object[] { x[i], y[i] });
                }

                // Starting at n minus the part length aligns each label with its value's original
                // position. Both parts are written from the top row down.
                j = longitudDatos - cantParejaDeSerieACorregir;
                for (i = 0; i < cantParejaDeSerieACorregir; i += 1)
                {
                    dataTable.Rows[i][2] = x[j];
                    dataTable.Rows[i][3] = parejaDeSerieACorregir[i];
                    j += 1;
                }

                j = longitudDatos - cantSerieYaCorregida;
                for (i = 0; i < cantSerieYaCorregida; i += 1)
                {
                    dataTable.Rows[i][4] = x[j];
                    dataTable.Rows[i][5] = serieYaCorregida[i];
                    j += 1;
                }

                // The mean and deviation are taken over the whole series, and each part mean is
                // standardized by them.
                media = GetMedia(datosNormalizados);
                desvEst = GetDesvEst(datosNormalizados);
                mediaParejaDeSerieACorregir = GetMedia(parejaDeSerieACorregir);
                mediaSeriesCorregida = GetMedia(serieYaCorregida);
                qT = (mediaParejaDeSerieACorregir - media) / desvEst;
                qTT = (mediaSeriesCorregida - media) / desvEst;
                // The part statistic is sqrt(n1(n-2)/((n-n1)(1+qT²)))·qT. n1(n-2) is an integer
                // product divided by a double, so the division is in floating point. For n = 10
                // and n1 = 3 the root is sqrt(24/(7(1+qT²))).
                q = Math.Pow(cantParejaDeSerieACorregir * (longitudDatos - 2) / ((longitudDatos - cantParejaDeSerieACorregir) * (1 + Math.Pow(qT, 2))), 0.5) * qT;
                qh = Math.Pow(cantSerieYaCorregida * (longitudDatos - 2) / ((longitudDatos - cantSerieYaCorregida) * (1 + Math.Pow(qTT, 2))), 0.5) * qTT;
                // Both parts share one bound, TStudentCritico at 0.05/2 with n1+n2-2 degrees of
                // freedom. For n = 10 that is 3+6-2 = 7.
                FC = FuncionesDeDistribucion.TStudentCritico(0.05 / 2, cantParejaDeSerieACorregir + cantSerieYaCorregida - 2);
                FCUnaCola = FuncionesDeDistribucion.TStudentCritico(0.05, cantParejaDeSerieACorregir + cantSerieYaCorregida - 2);
                rTable.Columns.Add(FORMAT.NORMALIZE("wŵȰ"), typeof(double));
                rTable.Columns.Add(FORMAT.NORMALIZE("wŵȳ"), typeof(double));
                rTable.Rows.Add(new object[] { q, qh });
                // Summary row with the whole-series mean followed by the two part means.
                dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("Sū"), media, FORMAT.NORMALIZE("Uũȴ̱"), mediaParejaDeSerieACorregir, FORMAT.NORMALIZE("Uũȱ̱"), mediaSeriesCorregida });
                // Every branch appends the same statistics row. Its five values leave the sixth
                // column empty.
                if (Math.Abs(q) < FC)
                {
                    if (Math.Abs(qh) < FC)
                    {
                        dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("wŵȰ"), q, FORMAT.NORMALIZE("wŵȳ"), qh, FORMAT.NORMALIZE("") });
                        literal = FORMAT.NORMALIZE("");
                    }
                    else
                    {
                        dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("wŵȰ"), q, FORMAT.NORMALIZE("wŵȳ"), qh, FORMAT.NORMALIZE("") });
                        literal = FORMAT.NORMALIZE("");
                    }
                }

                else
                {
                    dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("wŵȰ"), q, FORMAT.NORMALIZE("wŵȳ"), qh, FORMAT.NORMALIZE("") });
                    literal = FORMAT.NORMALIZE("");
                }
            }

            else
            {
                literal = FORMAT.NORMALIZE("");
            }

            return dataTable;

        }

        //////////////////////////////////////////////////
        /////Funciones Auxiliares para Cramer/////////////
        //////////////////////////////////////////////////
        internal static double GetMedia(double[] x)
        {
            // Each term is divided by the count before it is added. An empty array gives 0 because
            // the loop never runs.
            var i = 0;
            double media = 0;

            while (i < x.Count())
            {
                media += x[i] / x.Count();
                i += 1;
            }

            return media;
        }

        internal static double GetDesvEst(double[] x)
        {
            var media = GetMedia(x);
            var l = 0;
            double sigma = 0;

            while (l < x.Count())
            {
                sigma += Math.Pow(x[l] - media, 2);
                l += 1;
            }

            // Sample deviation with divisor n-1. A single value gives 1/0 times 0, which is NaN.
            sigma = Math.Pow(1d / (l - 1d) * sigma, 0.5);
            return sigma;
        }

        private static Tuple<double[], double[]> DataFiltrada(double[] x, int porcentajeDeDatosDesead)
        {
            var longitudOriginal = x.Count();
            // Integer arithmetic: q is floor(n·p/100), and temp holds the remaining count.
            var q = longitudOriginal * porcentajeDeDatosDesead / 100;
            var temp = longitudOriginal - q;

            // The larger count goes to the first part. With p = 50 and n = 11 the counts 5 and 6
            // are swapped, so the first part takes 6 values and the second 5. With n = 10 both
            // parts take 5.
            if (q < temp)
            {
                var intercambio = q;
                q = temp;
                temp = intercambio;
            }

            var parejaDeSerieACorregir = new List<double>();
            var serieYaCorregida = new List<double>();
            var i = 0;

            // The first part takes the leading q values in order, and the second takes everything
            // after them.
            while (i < q)
            {
                parejaDeSerieACorregir.Add(x[i]);
                i += 1;
            }

            while (i < longitudOriginal)
            {
                serieYaCorregida.Add(x[i]);
                i += 1;
            }

            var tupla = new Tuple<double[], double[]>(parejaDeSerieACorregir.ToArray(), serieYaCorregida.ToArray());
            return tupla;
        }

        private static Tuple<double[], double[]> DatafilteredOp(double[] x, int porcentajeDeDatosDesead)
        {
            var longitudOriginal = x.Count();
            // No swap here: the leading part always has floor(n·p/100) values and the trailing
            // part the rest, even when the trailing part is larger.
            var q = longitudOriginal * porcentajeDeDatosDesead / 100;
            var q2 = longitudOriginal - q;
            var parejaDeSerieACorregir = new List<double>();
            var serieYaCorregida = new List<double>();
            var i = 0;

            while (i < q)
            {
                parejaDeSerieACorregir.Add(x[i]);
                i += 1;
            }

            while (i < longitudOriginal)
            {
                serieYaCorregida.Add(x[i]);
                i += 1;
            }

            var tupla = new Tuple<double[], double[]>(parejaDeSerieACorregir.ToArray(), serieYaCorregida.ToArray());
            return tupla;
        }

        /* T-Student           */
        public static DataTable TStudent(double[] x, double[] y)
        {
            DataTable dataTable = new DataTable();
            DataTable ot = new DataTable();

            // Two label/value pairs: the first half and the second half side by side, followed by
            // summary rows.
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(string));
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(double));
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(string));
            dataTable.Columns.Add(FORMAT.NORMALIZE(""), typeof(double));
            string FC;
            double ftUnaCola, ft, t, mediaDelaSerieACorregir, mediaDelaSerieCorregida, desviacionEstandar, desviacionEstandarDelaSerieCorregida;
            int nex, ny;

            if (y.Count() > 0)
            {
                // With p = 50 the split puts the extra value of an odd-length series in the first
                // half, so nex is never less than ny.
                Tuple<double[], double[]> tupla = DataFiltrada(y, 50);
                double[] parejaDeSerieACorregir = tupla.Item1;
                double[] serieYaCorregida = tupla.Item2;
                nex = parejaDeSerieACorregir.Count();
                ny = serieYaCorregida.Count();
                int mayor = nex;
                int menor = ny;
                int i;

                if (mayor < ny)
                {
                    mayor = ny;
                    menor = nex;
                }

                // ny is always the smaller count here. Second-half labels start at index ny when
                // the halves are equal and at ny+1 when the first half has the extra value, which
                // matches where that half begins in x.
                for (i = 0; i < menor; i += 1)
                {
                    if (nex == ny)
                    {
                        dataTable.Rows.Add(new object[] { x[i], parejaDeSerieACorregir[i], x[i + ny], serieYaCorregida[i] });
                    }
                    else
                    {
                        dataTable.Rows.Add(new object[] { x[i], parejaDeSerieACorregir[i], x[i + ny + 1], serieYaCorregida[i] });
                    }
                }

                // Adds the single leftover first-half value when n is odd. When the halves are
                // equal the loop does not run.
                for (; i < parejaDeSerieACorregir.Length; i += 1)
                {
                    dataTable.Rows.Add(new object[] { x[i], parejaDeSerieACorregir[i] });
                }

                // Degrees of freedom n1+n2-2, which equals n-2. For n = 10 that is 8.
                var gl = nex + ny - 2;
                mediaDelaSerieACorregir = Estadistica.GetMedia(parejaDeSerieACorregir);
                mediaDelaSerieCorregida = Estadistica.GetMedia(serieYaCorregida);
                desviacionEstandar = Estadistica.GetDesvEst(parejaDeSerieACorregir);
                desviacionEstandarDelaSerieCorregida = Estadistica.GetDesvEst(serieYaCorregida);

                ft = FuncionesDeDistribucion.TStudentCritico(0.05 / 2, gl);
                ftUnaCola = FuncionesDeDistribucion.TStudentCritico(0.05, gl);

                // The pooled estimate weights each squared deviation by its count: t =
                // (m1-m2)/sqrt((n1·s1² + n2·s2²)/(n1+n2-2)·(1/n1 + 1/n2)).
                t = (mediaDelaSerieACorregir - mediaDelaSerieCorregida) / Math.Pow((nex * Math.Pow(desviacionEstandar, 2) + ny * Math.Pow(desviacionEstandarDelaSerieCorregida, 2)) / (nex + ny - 2d) * (1d / nex + 1d / ny), 0.5);

                ot.Columns.Add(FORMAT.NORMALIZE(""), typeof(double));
                ot.Columns.Add(FORMAT.NORMALIZE(""), typeof(double));
                ot.Columns.Add(FORMAT.NORMALIZE(""), typeof(double));
                ot.Columns.Add(FORMAT.NORMALIZE(""), typeof(double));
                ot.Rows.Add(new object[] { Math.Round(mediaDelaSerieACorregir, 3), Math.Round(mediaDelaSerieCorregida, 3), Math.Round(desviacionEstandar, 3), Math.Round(desviacionEstandarDelaSerieCorregida, 3) });
                // Three summary rows, each with one value per half: the means, the deviations,
                // then t beside the bound ft.
                dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("HšɧͫѠ"), mediaDelaSerieACorregir, FORMAT.NORMALIZE("HšɧͫѠ"), mediaDelaSerieCorregida });
                dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE(""), desviacionEstandar, FORMAT.NORMALIZE(""), desviacionEstandarDelaSerieCorregida });
                dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("Vť"), t, FORMAT.NORMALIZE("Pů˯ͬ"), ft });
                // Magnitudes are compared, so the sign of t does not affect the outcome. Both
                // branches append a one-cell row.
                if (Math.Abs(t) < Math.Abs(ft))
                {
                    dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("") });
                    FC = FORMAT.NORMALIZE("");
                }
                else
                {
                    dataTable.Rows.Add(new object[] { FORMAT.NORMALIZE("") });
                    FC = FORMAT.NORMALIZE("");
                }
            }
            else
            {
                FC = FORMAT.NORMALIZE("");
            }

            return dataTable;
        }
    }
}
