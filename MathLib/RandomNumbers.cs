/*
 * Each method builds a new Random on every call, seeded with the first seven decimal digits of a
 * fresh Guid's text, and returns one value from it; seven digits stay below 10,000,000, so
 * Int32.Parse cannot overflow.
 */
using System;
using System.Linq;

/// <summary>
/// Clase para generar números aleatorios
/// </summary>
namespace MathLib
{
	public static class RandomNumbers
	{
		public static double RandomDouble ()
		{
			var numero = Guid.NewGuid ();
			var onlyDigit = new string (numero.ToString ().Where (c => Char.IsDigit (c)).ToArray ());
			var semilla = Int32.Parse (onlyDigit.Substring (0, 7));
			var generador = new Random (semilla);
			return generador.NextDouble ();
		}

		public static int RandomInt ()
		{
			var numero = Guid.NewGuid ();
			var onlyDigit = new string (numero.ToString ().Where (c => Char.IsDigit (c)).ToArray ());
			var semilla = Int32.Parse (onlyDigit.Substring (0, 7));
			var generador = new Random (semilla);
			return generador.Next ();
		}

		public static int RandomInt (int a, int b)
		{
			var numero = Guid.NewGuid ();
			var onlyDigit = new string (numero.ToString ().Where (c => Char.IsDigit (c)).ToArray ());
			var semilla = Int32.Parse (onlyDigit.Substring (0, 7));
			var generador = new Random (semilla);
			// Next(a, b) returns a value from a up to but not including b.
			return generador.Next (a, b);
		}
	}
}
