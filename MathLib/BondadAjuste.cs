using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;

namespace MathLib
{

	/// <summary>
	/// Bondad ajuste.
	/// </summary>
	public static class BondadAjuste
	{

		/// <summary>
		/// Arma la tabla del algoritmo de Anderson Darling a partir de la serie histórica,
		/// calculando su media y desviación estándar
		/// </summary>
		/// <returns>La tabla armada, sin renglones si no hay datos.</returns>
		/// <param name="dataDist"> The Data Distribution.</param>
		public static DataTable AndersonDarling (DataTable dataDist)
		{
			var bondad = new DataTable ();
			bondad.Columns.Add ("h", typeof(int));
			bondad.Columns.Add ("Wi ordenadas", typeof(double));
			bondad.Columns.Add ("", typeof(double));
			bondad.Columns.Add ("Wden ordenadas", typeof(double));

			bondad.Columns.Add ("", typeof(double));
			bondad.Columns.Add ("", typeof(double));
			bondad.Columns.Add ("", typeof(double));
			bondad.Columns.Add ("", typeof(double));
			bondad.Columns.Add ("ADJ", typeof(double));


			var fdatos = Estadistica.ColumToDouble (dataDist);
			int n = fdatos.Count ();
			if (n > 0) {
				double media;
				double desvEst;
				media = Estadistica.GetMedia (fdatos);
				desvEst = Estadistica.GetDesvEst (fdatos);
				var Wi = fdatos.OrderBy ((i) => i);
				var listWi = Wi.ToList ();
				var Wden = fdatos.OrderByDescending ((i) => i);
				var ListWden = Wden.ToList ();
				var listiWi = Estadistica.DoubleDistNormal (listWi.ToArray (), media, desvEst);
				var ldataWi = Estadistica.DoubleDistNormal (ListWden.ToArray (), media, desvEst);
				var lWden = Estadistica.GetOneMinus (ldataWi.ToArray ());

				var lIFi = Estadistica.GetLogNat (listiWi.ToArray ());
				var lIFden = Estadistica.GetLogNat (lWden.ToArray ());
				var adi = GetADi (lIFi.ToArray (), lIFden.ToArray ());

				for (int i = 0; i < adi.Count; i++) {
					bondad.Rows.Add (i + 1, Math.Round (listWi [i], 5), Math.Round (ListWden [i], 5), Math.Round (listiWi [i], 5), Math.Round (ldataWi [i], 5), Math.Round (lWden [i], 5), Math.Round (lIFi [i], 5), Math.Round (lIFden [i], 5), Math.Round (adi [i], 5));
				}
			}
			return bondad;
		}

		/// <summary>
		/// Calcula el estadístico de Anderson Darling a partir de un arreglo de datos
		/// </summary>
		/// <returns>El estadístico calculado, o 0 si no hay datos.</returns>
		/// <param name="datos"> Los datos de la serie.</param>
		public static double AndersonDarling (double[] datos)
		{
			var count = datos.Count ();
			double adjust;
			double res;
			if (count > 0) {
				double media;
				double desvEst;
				media = Estadistica.GetMedia (datos);
				desvEst = Estadistica.GetDesvEst (datos);
				var Wi = datos.OrderBy ((i) => i);
				var listWi = Wi.ToList ();
				var Wden = datos.OrderByDescending ((i) => i);
				var ListWden = Wden.ToList ();
				var ldataWi = Estadistica.DoubleDistNormal (listWi.ToArray (), media, desvEst);
				var ldataWden = Estadistica.DoubleDistNormal (ListWden.ToArray (), media, desvEst);
				var lWden = Estadistica.GetOneMinus (ldataWden.ToArray ());

				var lIFi = Estadistica.GetLogNat (ldataWi.ToArray ());
				var lIFden = Estadistica.GetLogNat (lWden.ToArray ());
				var adi = GetADi (lIFi.ToArray (), lIFden.ToArray ());
				double sum = 0;
				for (int i = 0; i < adi.Count; i++)
					sum += adi [i];
				adjust = 1d / count * sum;
				res = -count - adjust;
			} else {
				res = 0;
			}
			return res;
		}

		static List<double> GetADi (double[] listnormDataWi, double[] listnormDataN_W)
		{
			var aD = new List<double> ();
			for (int i = 0; i < listnormDataWi.Count (); i++) {
				aD.Add ((2 * (i + 1) - 1) * (listnormDataWi [i] + listnormDataN_W [i]));
			}
			return aD;
		}
	}
}
