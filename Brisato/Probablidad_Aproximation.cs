/*
 * Converts return periods to standard normal variates with two rational approximations, and
 * inverts the first by search. Each method takes 1/i as an exceedance probability and folds values
 * above 0.5 onto the other tail. It then forms t = sqrt(ln(1/p²)), subtracts a rational function
 * of t, and flips the sign in the folded case.
 */
using System;

namespace Brisato
{
    public static class Probablidad_Aproximation
    {
        /// <summary>
        /// b0 to b3 feed GetAprox1 and GetProb; a to f feed the longer rational form in GetAprox2.
        /// </summary>
        const double b0 = 2.30753; 
        const double b1 = 0.27061; 
        const double b2 = 0.99229; 
        const double b3 = 0.04481; 
        const double a = 2.515517; 
        const double b = 0.802853; 
        const double c= 0.010328; 
        const double d = 1.432788; 
        const double e = 0.189269; 
        const double f = 0.001308;

        public static double GetAprox1(double i)
        {
            double p = 1 / i;

            if (1 / i > 0.5)
            {
                p = 1 - 1 / i;
            }
            else
            {
                p = 1.0 * 1 / i;
            }

            // Example: i = 10 gives p = 0.1 and t = sqrt(ln 100) ≈ 2.146, and the correction then
            // returns about 1.280; i = 2 gives a result near 0.
            p = Math.Pow(Math.Log(1 / Math.Pow(p, 2), Math.E), .5);

            p = p - ((b0 + b1 * p) / (1 + b2 * p + b3 * Math.Pow(p, 2)));

            if (1 / i > 0.5)
            {
                p = -p;
            }
            return p;
        }

        public static double GetAprox2(double i)
        {
            double p = 1 / i;

            if (1 / i > 0.5)
            {
                p = 1 - 1 / i;
            }
            else
            {
                p = 1.0 * 1 / i;
            }

            p = Math.Pow(Math.Log(1 / Math.Pow(p, 2), Math.E), .5);

            p = p - ((a + b * p + c * p * p) / (1 + d * p + e * p * p + f * p * p * p));

            if (1 / i > 0.5)
            {
                p = -p;
            }

            return p;
        }

        public static double GetProb(double i, double res)
        {
            double P = 1 / res;
            double _c1;
            double _x1;
            double E1;

            // Starts from the probability tied to res, then rescales P by 25% of itself on each
            // pass, toward the side that narrows the gap between i and the approximated variate,
            // and stops once that gap is within 0.0001.
            if (1 / res > 0.5)
            {
                P = 1 - 1 / res;
                _c1 = Math.Pow(Math.Log(1 / Math.Pow(P, 2), Math.E), .5);
                _x1 = _c1 - ((b0 + b1 * _c1) / (1 + b2 * _c1 + b3 * Math.Pow(_c1, 2)));
                _x1 = -_x1;
                E1 = i - _x1;
                while (Math.Abs(E1) > 0.0001)
                {
                    P = P + ((E1 / Math.Abs(E1)) * 0.25 * P);
                    _c1 = Math.Pow(Math.Log(1 / Math.Pow(P, 2), Math.E), .5);
                    _x1 = _c1 - ((b0 + b1 * _c1) / (1 + b2 * _c1 + b3 * Math.Pow(_c1, 2)));
                    _x1 = -_x1;
                    E1 = i - _x1;
                }
            }
            else
            {
                P = 1.0 * 1 / res;
                _c1 = Math.Pow(Math.Log(1 / Math.Pow(P, 2), Math.E), .5);
                _x1 = _c1 - ((b0 + b1 * _c1) / (1 + b2 * _c1 + b3 * Math.Pow(_c1, 2)));
                E1 = i - _x1;
                while (Math.Abs(E1) > 0.0001)
                {
                    P = P - ((E1 / Math.Abs(E1)) * 0.25 * P);
                    _c1 = Math.Pow(Math.Log(1 / Math.Pow(P, 2), Math.E), .5);
                    _x1 = _c1 - ((b0 + b1 * _c1) / (1 + b2 * _c1 + b3 * Math.Pow(_c1, 2)));
                    E1 = i - _x1;
                }

                // Both branches end holding the probability below i: the folded branch already
                // works on that lower tail, and this one converts the upper tail.
                P = 1 - P;
            }

            return P;
        }

    }
}
