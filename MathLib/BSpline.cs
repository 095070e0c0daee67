using System;

namespace MathLib
{
/// <summary>
/// Esta clase implementa la curva de B_Splines y deriva de la clase Curve
/// </summary>
public class BSpline : Curve
{
	/// <summary>
	/// Métodos estático que implenta las polinomios B-Splines, asociados a la evaluatión
	/// </summary>
	/// <param name="i">Entero a evaluar</param>
	/// <param name="t">Coeficiente como double</param>
	public static double B(int i, double t)
	{
		double returnValue;
		if (i == 0)
			returnValue = 1d / 6d * Math.Pow (1 - t, 3);
		else if (i == 1)
			returnValue = 1d / 6d * (3 * t * t * t - 6 * t * t + 4);
		else if (i == 2)
			returnValue = 1d / 6d * (-3 * t * t * t + 3 * t * t + 3 * t + 1);
		else if (i == 3)
			returnValue = 1d / 6d * Math.Pow (t, 3);
		else
			returnValue = 0;
		return returnValue;
	}

	/// <summary>
	/// Función base del B-Spline cúbico uniforme asociada al punto de control i
	/// </summary>
	/// <returns>El valor de la función base en t.</returns>
	/// <param name="n">Cantidad de puntos de control.</param>
	/// <param name="i">Índice del punto de control.</param>
	/// <param name="t">Parámetro de la curva.</param>
	public static double N (int n, int i, double t)
	{
		double returnValue;
		double tParam = t * (n - 3);
		int j = -1;
		if (i - 3 <= tParam && tParam < i - 2)
			j = 3;
		if (i - 2 <= tParam && tParam < i - 1)
			j = 2;
		if (i - 1 <= tParam && tParam < i)
			j = 1;
		if (i <= tParam && tParam < i + 1)
			j = 0;
		if (j == -1)
			returnValue = 0;
		else
			returnValue = B (j, tParam - i + j);
		return returnValue;
	}

	/// <summary>
	/// Eval the specified b_spline.
	/// </summary>
	/// <param name="b_spline">Vector de B_Splines.</param>
	/// <param name="t">Double de la función a evaluar.</param>
	public override Vector evaluate (Vector[] b_spline, double t)
	{
		var returnValue = new Vector ();
		var length = b_spline.GetLength (0);
		if (length < 4)
			return returnValue;
		int index = (int)(t * (length - 3));
		if (index > length - 4)
			index = length - 4;
		for (int i = index; i <= index + 3; i++)
			returnValue += N (length, i, t) * b_spline [i];
		return returnValue;
	}
}
}
