using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MathLib;
using System.Linq;
using System.Globalization;

namespace EvbeTia
{
    public partial class GraF : UserControl
    {
        public double Antilog(double value, double logBase)
        {
            // Returns logBase raised to value, undoing a logarithm in that base.
            return Math.Pow(logBase, value);
        }
        /// <summary>
        /// Largest power of ten not above 10^val, capped at 1e6. E.g. val 2.5 gives 10^2.5 ≈ 316,
        /// which returns 100.
        /// </summary>
        public double GetMinLog(double val)
        {
            double potencia = Antilog(val, 10);
            double result = 1000000;
            double diff = result / potencia;
            while (diff > 1)
            {
                result /= 10;
                diff = result / potencia;
            }
            return result;
        }
       
        /// <summary>
        /// Smallest power of ten not below 10^val, starting from 1e-8. E.g. val 2.5 returns 1000,
        /// and val 2 returns 100.
        /// </summary>
        public double GetMaxLog(double val)
        {
            double potencia = Antilog(val, 10);
            double result = 0.00000001;
            double diff = result / potencia;
            while (diff < 1)
            {
                result *= 10;
                diff = result / potencia;
            }
            return result;
        }


        /// <summary>
        /// Points with zero X are dropped together with their Y, so both arrays stay paired. Yval
        /// needs at least as many items as Xval.
        /// </summary>
        public Tuple<double[], double[]> GetLog(SerieGraf SG, double logBase)
        {
            List<double> _xval = new List<double>();
            List<double> _yval = new List<double>();

            for (int i = 0; i < SG.Xval.Count(); i++)
            {
                if (SG.Xval[i] != 0)
                {
                    _xval.Add(Math.Log(SG.Xval[i], logBase));
                    _yval.Add(Math.Log(SG.Yval[i], logBase));
                }
            }
            return new Tuple<double[], double[]>(_xval.ToArray(), _yval.ToArray());
        }
        /// <summary>
        /// Unlike the one-argument overload, an exact power gives the next lower decade. E.g. 100
        /// returns 10.
        /// </summary>
        public double GetMinLog(double val,double logBase)
        {
            double potencia = Antilog(val, logBase);

            double result = 1000000;
            double diff = potencia / result;
            while (diff <= 1)
            {
                result /= 10;
                diff = potencia / result;
            }
            return result;
        }
        /// <summary>
        /// An exact power gives the next higher decade. E.g. 100 returns 1000.
        /// </summary>
        public double GetMaxLog(double val, double logBase)
        {
            double potencia = Antilog(val, logBase);

            double result = 0.0000001;
            double diff = potencia / result;
            while (diff >= 1)
            {
                result *=10;
                diff = potencia / result;
            }

            return result;
        }
        public double GetNextLogVal(double val)
        {
            double expo = 1;//for calculating accuracy
            double valToAdd;
            double lugar = 1;//place of the leading decimal digit, for the step
            // The text is taken in the invariant culture, so the decimal point is always '.'.
            string texto = Convert.ToString(val, CultureInfo.InvariantCulture);
            if (val < 1)
            {
                
                try
                {
                  // The number of decimal digits sets the rounding precision, and the place of the
                  // first non-zero one the step, so the leading digit steps by one. E.g. 0.02 plus
                  // 0.01 gives 0.03, and 0.25 plus 0.1 gives 0.35. Without a '.', both stay 1.
                  texto = texto.Split('.')[1];
                    expo = texto.Length;
                    lugar = expo - texto.TrimStart('0').Length + 1;
                }
                catch { }

                valToAdd = Antilog(-lugar, 10);
            }
            else
            {
                // Only the integer digits build the step, and the decimals are kept when rounding.
                // E.g. 2.5 plus 1 gives 3.5.
                string[] partes = texto.Split('.');
                expo = partes.Length > 1 ? partes[1].Length : 0;
                // Builds 10^(digits-1), so the leading digit steps by one. E.g. 250 plus 100 gives
                // 350.
                string _add = 1.ToString();
                for (int i = 1; i < partes[0].Length; i++)
                {
                    _add += 0;
                }
                valToAdd = Convert.ToDouble(_add);
            }
            return Math.Round(val + valToAdd, (int)expo);
        }


        /// <summary>
        /// True when the only digit left after removing zeros and the point is a 1. E.g. 1000
        /// becomes "1   ", which parses to 1. Inner blanks (105 gives "1 5") or none but blanks
        /// (0) do not parse, and give false.
        /// </summary>
        public bool IsCloseLogVal(double val)
        {
            bool result = false;
            string texto = Convert.ToString(val, CultureInfo.InvariantCulture);
            texto = texto.Replace('0', ' ');
            texto = texto.Replace('.', ' ');

            double numero;
            double.TryParse(texto, out numero);

            if (numero==1)
            {
                result = true;
            }
                return result;
        }
    }
}
