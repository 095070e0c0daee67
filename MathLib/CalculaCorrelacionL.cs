/*
 * Computes a line-fit slope as (n·GetSumMult(alfa, beta) − Σalfa·Σbeta) / (n·GetSumCuad(alfa) −
 * (Σalfa)²). CalculaCorrelacionAp scales that slope by the ratio of the two GetDesvEst results,
 * GetAutocorrelacionUna applies it to a series paired with its own shifted copy, and
 * GetCoefAlfaBeta returns it together with an intercept.
 */
using System;
using System.Linq;

namespace MathLib
{
	public static class CalculaCorrelacionL
	{
		public static double CalculaCorrelacionAp (double[] alfa, double[] beta)
		{
		var desv = Estadistica.GetDesvEst(alfa);
		var desv_1 = Estadistica.GetDesvEst(beta);
		  var n = alfa.Count();
		  var x = alfa.Sum();
		  var y = beta.Sum();
		  var xy = Estadistica.GetSumMult(alfa, beta);
		  var x2 = n * Estadistica.GetSumCuad(alfa);
		  var  pendiente = n * xy - x * y;
		  pendiente = (pendiente/(x2 - Math.Pow(x,2)));
		  var datosA = pendiente*(desv/desv_1);
		  // A zero denominator or a zero GetDesvEst(beta) makes the result NaN or infinite, and
		  // each of those cases is returned as 0.
		  if(double.IsNaN(datosA))
			datosA = 0;
		  if(double.IsInfinity(datosA))
			datosA = 0;
		  if(double.IsNegativeInfinity(datosA))
			datosA = 0;
		  if(double.IsPositiveInfinity(datosA))
			datosA = 0;
		  return datosA; 
		}

		public static double GetAutocorrelacionUna(double[] valores, int rezago)
		{
		    var newl = valores.ToList();
		    var newl2 = valores.ToList();
		    // With rezago 1, [a,b,c,d] gives [b,c,d] and [a,b,c], so each value is paired with the
		    // one before it; a rezago above the length makes RemoveAt throw.
		    for (int i = 0; i < rezago; i++)
		    {
		      newl.RemoveAt(0);
		      newl2.RemoveAt(newl2.Count - 1);
		    }
		    return CalculaCorrelacionAp(newl.ToArray(), newl2.ToArray());
		}

		public static Tuple<double,double>
		      GetCoefAlfaBeta(double[] alfa, double[] beta)
		{
		  var n = alfa.Count();
		  var x = alfa.Sum();
		  var y = beta.Sum();
		  var xy = Estadistica.GetSumMult(alfa, beta);
		  var x2 = n * Estadistica.GetSumCuad(alfa);
		  var  pendiente = n * xy - x * y;
		  pendiente = (pendiente/(x2 - Math.Pow(x,2)));
		  var datosB = ( y * Estadistica.GetSumCuad(alfa) - xy * x)/(x2 - Math.Pow(x, 2));
		  var datosA = pendiente;
		  // Item1 holds the intercept and Item2 the slope; unlike CalculaCorrelacionAp, a zero
		  // denominator is returned here as NaN or infinity.
		  Tuple<double, double> coeficientes = new Tuple<double, double> (datosB, datosA);
		  return coeficientes;
		}
	}
}
