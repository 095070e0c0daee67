/*
 * Abstract base whose subclasses turn the puntos array and parameter t into one Vector.
 */
namespace MathLib
{
    public abstract class Curve
    {
        public abstract Vector evaluate(Vector[] puntos, double t);
    }
}
