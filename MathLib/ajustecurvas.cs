/*
 * Finds quantiles of two-component probability mixtures and fits simple curves, all as nested
 * types of AjusteCurvas. Three static searcher classes look for the X at which a weighted mixture
 * of two distributions reaches non-exceedance probability 1 - 1/T. The Gumbel mixture is evaluated
 * in closed form, and the Fréchet and log-normal mixtures through FuncionesDeDistribucion. Each
 * search starts from a quantile guess, takes secant-style steps, and is bounded by a Stopwatch
 * time budget; most failures return 0 rather than throwing. Probablidad_Aproximation supplies the
 * rational normal-deviate approximation that seeds the log-normal searches. The instance classes
 * either fit power, exponential or linear curves in their constructors and store the coefficients
 * in public fields for their GetValue-style methods, or evaluate fixed empirical formulas from
 * stored parameters.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace MathLib
{
    public static class AjusteCurvas
    {
        /// <summary>
        /// Converts a return period T into an approximate standard normal deviate and back;
        /// Newton_RapsonLogNormal calls GetAprox1 here for its starting point.
        /// </summary>
        public static class Probablidad_Aproximation
        {
            /// <summary>
            /// b0 to b3 are the coefficients of the two-term rational form used by GetAprox1 and
            /// GetProb; a to f are the coefficients of the three-term form used only by GetAprox2.
            /// </summary>
            private const double b0 = 2.30753;
            private const double b1 = 0.27061;
            private const double b2 = 0.99229;
            private const double b3 = 0.04481;
            private const double a = 2.515517;
            private const double b = 0.802853;
            private const double c = 0.010328;
            private const double d = 1.432788;
            private const double e = 0.189269;
            private const double f = 0.001308;
            /// <summary>
            /// Returns the approximate standard normal deviate exceeded with probability 1/T, where
            /// w = sqrt(ln(1/p²)) and Z is w minus a rational correction in w. T = 100 gives p =
            /// 0.01, w ≈ 3.035 and Z ≈ 2.328; T = 2 gives p = 0.5 and Z ≈ 0.
            /// </summary>
            public static double GetAprox1(double T)
            {                
                double w, Z;
                double _ReturnValue;
                // The formula is only applied on the upper tail, so when 1/T is above 0.5 (T below
                // 2) it is evaluated at 1 - 1/T and the sign is flipped. T = 1.25 gives p = 0.2
                // and Z ≈ 0.839, so the result is -0.839.
                if ((1.0 / T <= 0.5))
                {                   
                    double p = 1.0 / T;
                    w = Math.Pow(Math.Log(1 / (Math.Pow(p, 2))), 0.5);
                    Z = w - (b0 + b1 * w) / (1 + b2 * w + b3 * Math.Pow(w,
                        2));
                }
                else
                {
                    double p = 1 - 1.0 / T;
                    w = Math.Pow(Math.Log(1 / (Math.Pow(p, 2))), 0.5);
                    Z = w - (b0 + b1 * w) / (1 + b2 * w + b3 * Math.Pow(w,
                        2));
                    Z = -Z;
                }

    _ReturnValue =  Z;

                return _ReturnValue;
            }
            /// <summary>
            /// Same branch split as GetAprox1, but with the three-term rational form built from a
            /// to f. T = 100 gives w ≈ 3.035 and Z ≈ 2.327, close to GetAprox1's 2.328.
            /// </summary>
            public static double GetAprox2(double T)
            {
                
                double w, Z; double _ReturnValue;
                if ((1 / T <= 0.5))
                {
                    double p  = 1 / T;
                    w = Math.Pow(Math.Log(1 / (Math.Pow(p, 2))), 0.5);
                    Z = w - (a + b * w + c * w * w) / (1 + d * w
                        + e * w * w + f * w * w * w);
                }
                else
                {
                    double p = 1 - 1 / T;
                    w = Math.Pow(Math.Log(1 / (Math.Pow(p, 2))), 0.5);
                    Z = w - (a + b * w + c * w * w) / (1 + d * w
                        + e * w * w + f * w * w * w);
                    Z = -Z;
                }

    _ReturnValue =  Z;
                return _ReturnValue;
            }
            /// <summary>
            /// Inverts the deviate approximation numerically and returns the non-exceedance
            /// probability of Y. It starts from the p implied by T and moves p until the
            /// approximated deviate matches Y; T only chooses the branch and the starting point.
            /// </summary>
            public static double GetProb(double Y, double T)
            {
                double z; double w, Z;
                double p;

                if ((1 / T <= 0.5))
                {
                    p = 1 / T;
                    w = Math.Pow(Math.Log(1 / (Math.Pow(p, 2))), 0.5);
                    Z = w - (b0 + b1 * w) / (1 + b2 * w + b3 * Math.Pow(w,
                        2));
                    // z is the residual Y - Z; only its sign sets the direction of the next step.
                    z = Y - Z;
                    var sw = new System.Diagnostics.Stopwatch();
                    sw.Start();
                    while (System.Math.Abs(z) > 4E-05)
                    {
                        // Each pass multiplies p by 0.75 when Y is above Z, because a larger
                        // deviate needs a smaller tail probability, and by 1.25 when Y is below Z.
                        // The loop has no iteration cap and ends only when the residual is within
                        // 4E-05.
                        p -= z / Math.Abs(z) * (0.25 * p);
                        w = Math.Pow(Math.Log(1 / (Math.Pow(p, 2))), 0.5);
                        Z = w - (b0 + b1 * w) / (1 + b2 * w + b3 * Math.Pow(w,
                            2));
                        z = Y - Z;
                    }

                    // In this branch p is the upper-tail probability of Y, so 1 - p turns it into
                    // non-exceedance. If Y equals GetAprox1(100), the loop is skipped and 0.99 is
                    // returned.
                    p = 1 - p;
                }
                else
                {
                    // For T below 2 the deviate is negated, so p already measures non-exceedance.
                    // It therefore grows when Y is above Z and is returned unchanged; the
                    // tolerance in this branch is 1E-04.
                    p = 1 - 1.0 / T;
                    w = Math.Pow(Math.Log(1 / (Math.Pow(p, 2))), 0.5);
                    Z = w - (b0 + b1 * w) / (1 + b2 * w + b3 * Math.Pow(w,
                        2));
                    Z = -Z;

                    z = Y - Z;

                    
                    while ((Math.Abs(z) > 0.0001))
                    {
                        p += z / Math.Abs(z) * (0.25 * p);
                        w = Math.Pow(Math.Log(1 / (Math.Pow(p, 2))), 0.5);
                        Z = w - (b0 + b1 * w) / (1 + b2 * w + b3 * Math.Pow(w,
                            2));
                        Z = -Z;
                        z = Y - Z;
                    }
                }

                return p;
            }
        }

        /// <summary>
        /// Finds the value with return period T under a weighted mixture of two Gumbel
        /// distributions, each with CDF exp(-exp(-(x - location)/scale)).
        /// </summary>
        public static class Newton_RapsonDGumbel
        {
            private const double b0 = 2.30753;
            private const double b1 = 0.27061;
            private const double b2 = 0.99229;
            private const double b3 = 0.04481;
            private const double a = 2.515517;
            private const double b = 0.802853;
            private const double c = 0.010328;
            private const double d = 1.432788;
            private const double e = 0.189269;
            private const double f = 0.001308;
            /// <summary>
            /// ubicacion1, escala1 and ubicacion2, escala2 are the two component pairs, peso is the weight of the first component, T
            /// the return period and tiempo the time budget. A result of 0 means no root was found.
            /// </summary>
            public static double Newton_RapsonDGumbe(double ubicacion1, double escala1, double ubicacion2, double escala2, double peso, double T, double tiempo)
            {
                double epsilon = tiempo;


                // The starting guess is the weighted average of each component's own Gumbel
                // quantile, location - scale·ln(ln(T/(T-1))). T = 100 gives ln(100/99) ≈ 0.01005,
                // whose log is ≈ -4.600, so each term is location + 4.600·scale. The Abs calls
                // keep the log arguments positive when T/(T-1) or its log is negative.
                double X = peso * (ubicacion1 - escala1 * Math.Log((Math.Abs(Math.Log(Math.Abs(T / (T - 1)))))))
                    + (1 - peso) * (ubicacion2 - escala2 * Math.Log((Math.Abs(Math.Log(Math.Abs(T / (T - 1)))))));
                double w1 = FReal(X, ubicacion1, escala1, ubicacion2, escala2, peso, T);
                double cambio = GetDerivada(X, ubicacion1, escala1, ubicacion2, escala2, peso);
                // The first step uses the residual itself as its size, because a secant step needs
                // two points.
                double y = w1;

                // dob and to hold the previous X and its residual, which form the second point of
                // each secant step.
                double dob = X;
                double to = w1;
                var TF = new System.Diagnostics.Stopwatch();
                TF.Start();
                // last_X and last_w record the point with the lowest residual seen so far; the
                // comparison is on the signed value, not on the absolute value.
                double last_X = X;
                double last_w = w1;

                // Iterates until |F(X) - (1 - 1/T)| drops below 9E-06, or until a timeout or a NaN
                // or infinity exit fires.
                while (System.Math.Abs(w1) >= 9E-06)
                {
                    X -= y;
                    
                    if (X < 0)
                        while ((X < 0))
                        {
                            var pos = last_X;
                            // A step that lands below zero is replaced by last_X times
                            // RandomNumbers.RandomInt(80, 120)/100, a random factor near 1.
                            // Math.Abs makes the result non-negative, so the inner loop runs only
                            // once.
                            X = System.Math.Abs(pos * (RandomNumbers.RandomInt(80, 120) / 100.0));

                        }

                    w1 = FReal(X, ubicacion1, escala1, ubicacion2, escala2, peso, T);
                    // This is a secant step scaled by 1.05: y = 1.05·w1·(Xprev - X)/(wprev - w1).
                    // With Xprev = 10, wprev = 0.02, X = 9 and w1 = 0.01, the step is
                    // 1.05·0.01·1/0.01 = 1.05, so the next X is 7.95. Equal residuals make the
                    // denominator zero, which gives NaN or infinity.
                    y = 1.05 * (w1 * ((dob - X) / (to - w1)));
                    dob = X;
                    to = w1;
                    if (w1 < last_w)
                    {
                        last_w = w1;
                        last_X = X;
                    }

                    // The time budget is 2·tiempo milliseconds. On timeout the best point is returned
                    // only if its residual is within 4e-5, otherwise 0. The NaN and infinity exits
                    // below also return 0.
                    if (TF.ElapsedMilliseconds > 2 * epsilon)
                    {
                        if (System.Math.Abs(last_w) <= 4E-05)
                        {

                            return last_X;
                        }
                        else
                        {
                            return 0;
                        }
                    }

                    // A NaN or infinite step falls back to three times the current residual, so
                    // the search keeps moving instead of carrying NaN into X.
                    if (Double.IsNaN(y))
                    {
                        y = 3.0 * w1;
                    }

                    if (Double.IsInfinity(y))
                    {
                        y = 3.0 * w1;
                    }

                    // If X itself becomes NaN or infinite, the search ends with 0, the same
                    // failure value as a timeout whose best point is poor.
                    if (Double.IsNaN(X))
                    {
                        return 0;
                    }

                    if (Double.IsInfinity(X))
                    {
                        return 0;
                    }
                }

                return X;
            }
            /// <summary>
            /// This is the same search, but precision is the residual tolerance and tiempo the time budget in
            /// milliseconds. A negative X is reset to 1.005 times the best X, and a timeout always
            /// returns 0.
            /// </summary>
            public static double Newton_RapsonDGumbe(double ubicacion1, double escala1, double ubicacion2, double escala2, double peso, double T, double tiempo, double precision)
            {
                double epsilon = tiempo;
                double epsilon2 = precision;
                double X = peso * (ubicacion1 - escala1 * Math.Log((Math.Abs(Math.Log(Math.Abs(T / (T - 1)))))))
                   + (1 - peso) * (ubicacion2 - escala2 * Math.Log((Math.Abs(Math.Log(Math.Abs(T / (T - 1)))))));

                double w1 = FReal(X, ubicacion1, escala1, ubicacion2, escala2, peso, T);
                double cambio = GetDerivada(X, ubicacion1, escala1, ubicacion2, escala2, peso);

                double y = w1;
                double dob = X;
                double to = w1;
                var T1 = new System.Diagnostics.Stopwatch();
                T1.Start();
                // to1 is the elapsed time read right after starting, so the budget check measures
                // time from this point.
                double to1 = T1.Elapsed.TotalMilliseconds;
                double last_X = X;
                double last_w = w1;

                while (Math.Abs(w1) >= epsilon2)
                {
                    X -= y;
                    if (X < 0)
                    {
                        var pose = last_X;
                        // This reset is deterministic and applied once; it gives a non-negative X
                        // only when last_X is non-negative.
                        X = pose * 1.005;
                    }
                    w1 = FReal(X, ubicacion1, escala1, ubicacion2, escala2, peso, T);
                    y = 1.05 * (w1 * ((dob - X) / (to - w1)));
                    dob = X;
                    to = w1;
                    if (w1 < last_w)
                    {
                        last_w = w1;
                        last_X = X;
                    }

                    if (T1.Elapsed.TotalMilliseconds - to1 > epsilon)
                    {
                        return 0;
                    }

                    if (Double.IsNaN(y))
                    {
                        y = 3 * w1;
                    }

                    if (Double.IsInfinity(y))
                    {
                        y = 3 * w1;
                    }

                    if (Double.IsNaN(X))
                    {
                        return 0;
                    }

                    if (Double.IsInfinity(X))
                    {
                        return 0;
                    }
                }

                return X;
            }
            /// <summary>
            /// Same approximate normal deviate as Probablidad_Aproximation.GetAprox1. The extra
            /// Math.Abs changes nothing for 1/T in (0, 0.5], where ln(1/p²) is already
            /// non-negative.
            /// </summary>
            public static double GetAprox1(double T)
            {
                double _ReturnValue;
                if ((1 / T <= 0.5))
                {
                    double p = 1 / T;
                    double w = Math.Pow(Math.Abs(Math.Log(1 / (Math.Pow(p, 2)))), 0.5);
                    double Z = w - (b0 + b1 * w) / (1 + b2 * w + b3 *
                        Math.Pow(w, 2));
                    _ReturnValue = Z;
                }
                else
                {
                    double p = 1 - 1 / T;
                    double w = Math.Pow(Math.Log(1 / (Math.Pow(p, 2))), 0.5);
                    double Z = w - (b0 + b1 * w) / (1 + b2 * w + b3 *
                        Math.Pow(w, 2));
                    Z = -Z;
                    _ReturnValue = Z;
                }

                return _ReturnValue;
            }
            /// <summary>
            /// Weighted mixture of two Gumbel CDFs, with weight a on (La, Lo) and 1 - a on (Lb,
            /// Mo). With a = 1, La = 0, Lo = 1 and X1 = 4.6 it returns exp(-exp(-4.6)) ≈ 0.990.
            /// </summary>
            public static double GumbelProb(double X1, double La, double Lo, double Lb, double Mo, double a)
            {
                double w1 = Math.Exp(-Math.Exp(-(X1 - La) / Lo));
                double w2 = Math.Exp(-Math.Exp(-(X1 - Lb) / Mo));


                return a * w1 + (1 - a) * w2;
            }
            /// <summary>
            /// Root function for the searches: the mixture CDF minus the target non-exceedance 1 -
            /// 1/T. Here T is a return period, unlike the FReal methods of the Fréchet and
            /// log-normal classes, which subtract T as given. The GumbelProb example with T = 100
            /// gives ≈ 0.
            /// </summary>
            public static double FReal(double X1, double La, double Lo, double Lb, double Mo, double a, double T)
            {
                double PRG = 1 - 1.0 / T;
                double w1 = Math.Exp(-Math.Exp(-(X1 - La) / Lo));
                double w2 = Math.Exp(-Math.Exp(-(X1 - Lb) / Mo));
                return a * w1 + (1 - a) * w2 - PRG;

            }
            /// <summary>
            /// Analytic slope of the mixture CDF. Each term is exp(-exp(-u))·exp(-u)/scale with u =
            /// (x - location)/scale, written as a product of three factors whose two minus signs
            /// cancel.
            /// </summary>
            public static double GetDerivada(double X1, double La, double Lo, double Lb, double Mo, double a)
            {
                double w1 = Math.Exp(-Math.Exp(((X1 - La) / -Lo)));
                double w2 = Math.Exp(-Math.Exp(((X1 - Lb) / -Mo)));
                double w1a = -Math.Exp(((X1 - La) / -Lo));
                double w2a = -Math.Exp(((X1 - Lb) / -Mo));
                double w1b = 1 / -Lo;
                double w2b = 1 / -Mo;
                return a * w1 * w1a * w1b + (1 - a) * (w2 * w2a * w2b);

            }
            /// <summary>
            /// Single-Gumbel quantile for return period X1, the same per-component expression the
            /// searches use to start; X1 = 100 gives La + 4.600·Lo.
            /// </summary>
            public static double GetExtrapol(double X1, double La, double Lo)
            {
                double _ReturnValue;
                double w = La - Lo * Math.Log((Math.Abs(Math.Log(X1 / (X1 - 1)))));
                _ReturnValue = w;
                return _ReturnValue;
            }
        }

        /// <summary>
        /// Secant searches for the value with return period T under a two-component Fréchet
        /// mixture, with peso the weight of the first component and tiempo the time budget.
        /// </summary>
        public static class Secante_Frechet_D
        {
            private const double b0 = 2.30753;
            private const double b1 = 0.27061;
            private const double b2 = 0.99229;
            private const double b3 = 0.04481;
            private const double a = 2.515517;
            private const double b = 0.802853;
            private const double c = 0.010328;
            private const double d = 1.432788;
            private const double e = 0.189269;
            private const double f = 0.001308;
            public static double Secante_Frechet(double ubicacion1, double escala1, double ubicacion2, double escala2, double peso, double T, double tiempo)
            {
                double epsilon = tiempo;
                // PRG is the target non-exceedance probability. It is passed in the T slot of
                // FReal, which subtracts it directly.
                double PRG = 1 - 1.0 / T;
                // Each component starts at the exponential of a Gumbel-form quantile, so ubicacion1 and ubicacion2
                // enter on a log scale. T = 100 gives exp(location + 4.600·scale) per term.
                double X = peso * (Math.Exp(ubicacion1 - escala1 * Math.Log(Math.Log(Math.Abs(T / (T - 1)))))) + (1 - peso) *
                    (Math.Exp(ubicacion2 - escala2 * Math.Log(Math.Log(Math.Abs(T / (T - 1))))));



                double last_X = X;

                double new_X = X;

                double w1 = FReal(X, ubicacion1, escala1, ubicacion2, escala2, peso, PRG);
                double w = w1 / Math.Abs(w1) * Math.Pow(Math.Abs(w1), 0.25);
                w = w1;
                // y and to hold the previous residual and X for the secant step; the first step
                // moves X by the raw residual w1.
                double y = w1;
                double to = X;
                var TF = new System.Diagnostics.Stopwatch();
                TF.Start();

                double last_X1 = X;
                double last_w1 = w1;

                while (Math.Abs(w1) >= 9E-06)
                {

                    X -= w;

                    if (X < 0)
                        while ((X < 0))
                        {
                            // pos is last_X, which is never reassigned after the start, so a
                            // negative step restarts at the initial guess times a random factor of
                            // roughly 0.8 to 1.2. Math.Abs ends the inner loop after one pass.
                            var pos = last_X;
                            double randonNumb = RandomNumbers.RandomInt(80, 120);
                            X = Math.Abs(pos * (randonNumb / 100d));

                        }

                    w1 = FReal(X, ubicacion1, escala1, ubicacion2, escala2, peso, PRG);
                    // A plain secant step, without the 1.05 factor used in the Gumbel search.
                    w = w1 * ((to - X) / (y - w1));

                    if (Double.IsNaN(w))
                    {
                        // A NaN or infinite step, for example from two equal residuals, is
                        // replaced by the fixed step 0.005.
                        w = 0.005;
                    }

                    if (Double.IsInfinity(w))
                    {
                        w = 0.005;
                    }

                    if (Double.IsNaN(X))
                    {
                        return 0;
                    }

                    if (Double.IsInfinity(X))
                    {
                        return 0;
                    }

                    // The previous point is updated only after the NaN and infinity checks, so the
                    // next step always starts from the latest X.
                    to = X;
                    y = w1;

                    // The best point is tracked by signed residual, as in the Gumbel search; a
                    // timeout returns it when its residual is within 4E-05.
                    if (w1 < last_w1)
                    {
                        last_w1 = w1;
                        last_X1 = X;
                    }

                    // The time budget is 50·tiempo milliseconds. On timeout the best point is returned
                    // only if its residual is within 4e-5, otherwise 0.
                    if (TF.ElapsedMilliseconds > 50 * epsilon)
                    {
                        if (System.Math.Abs(last_w1) <= 4E-05)
                        {
                            return last_X1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                }

                return X;
            }
            /// <summary>
            /// Same search with tolerance precision. A negative X restarts near the best X so far, and a
            /// timeout returns 0.
            /// </summary>
            public static double Secante_Frechet(double ubicacion1, double escala1, double ubicacion2, double escala2, double peso, double T, double tiempo, double precision)
            {
                double epsilon2 = precision;
                double epsilon = tiempo;
                double PRG = 1 - 1.0 / T;

                double X = peso * (Math.Exp(ubicacion1 - escala1 * Math.Log(Math.Log(Math.Abs(T / (T - 1)))))) + (1 - peso) *
                    (Math.Exp(ubicacion2 - escala2 * Math.Log(Math.Log(Math.Abs(T / (T - 1))))));

                double last_X = X;
                double w1 = FReal(X, ubicacion1, escala1, ubicacion2, escala2, peso, PRG);

                double new_X = X;

                double Y = w1 / Math.Abs(w1) * Math.Pow(Math.Abs(w1), 0.25);
                Y = w1;
                double dob = w1;
                double to = X;
                var TF = new System.Diagnostics.Stopwatch();
                TF.Start();

                double last_X1 = X;
                double last_w1 = w1;

                while (Math.Abs(w1) >= epsilon2)
                {

                    X -= Y;

                    if (X < 0)
                        while ((X < 0))
                        {
                            // A negative X here restarts from last_X1, the best X so far, rather
                            // than from the initial guess used by the seven-argument overload.
                            var pos = last_X1;
                            X = System.Math.Abs(pos * (RandomNumbers.RandomInt(80, 120) / 100.0));

                        }

                    w1 = FReal(X, ubicacion1, escala1, ubicacion2, escala2, peso, PRG);
                    Y = w1 * ((to - X) / (dob - w1));
                    if (Double.IsNaN(Y))
                    {
                        Y = 0.005;
                    }

                    if (Double.IsInfinity(Y))
                    {
                        Y = 0.005;
                    }

                    if (Double.IsNaN(X))
                    {
                        return 0;
                    }

                    if (Double.IsInfinity(X))
                    {
                        return 0;
                    }

                    to = X;
                    dob = w1;

                    if (w1 < last_w1)
                    {
                        last_w1 = w1;
                        last_X1 = X;
                    }

                    // The budget here is tiempo milliseconds, fifty times shorter than in the
                    // seven-argument overload.
                    if (TF.Elapsed.TotalMilliseconds > epsilon)
                    {
                        return 0;
                    }
                }

                return X;
            }
            /// <summary>
            /// Same deviate approximation as Probablidad_Aproximation.GetAprox1.
            /// </summary>
            public static double GetAprox1(double T)
            {
                double _ReturnValue;
                if ((1 / T <= 0.5))
                {
                    double p = 1.0 / T;
                    double w = Math.Pow(Math.Abs(Math.Log(1 / (Math.Pow(p, 2)))), 0.5);
                    double Z = w - (b0 + b1 * w) / (1 + b2 * w + b3 *
                        Math.Pow(w, 2));
                    _ReturnValue = Z;
                }
                else
                {
                    double p = 1 - 1.0 / T;
                    double w = Math.Pow(Math.Log(1 / (Math.Pow(p, 2))), 0.5);
                    double Z = w - (b0 + b1 * w) / (1 + b2 * w + b3 *
                        Math.Pow(w, 2));
                    Z = -Z;
                    _ReturnValue = Z;
                }

                return _ReturnValue;
            }
            /// <summary>
            /// Weighted mixture of two FuncionesDeDistribucion.DistFrechet values, with weight a on
            /// (pa, PaX) and 1 - a on (PaR, RR).
            /// </summary>
            public static double GetProb(double xX, double pa, double PaX, double PaR, double RR, double a)
            {
                double w1 = FuncionesDeDistribucion.DistFrechet(xX, pa, PaX);
                double w2 = FuncionesDeDistribucion.DistFrechet(xX, PaR, RR);
                return a * w1 + (1 - a) * w2;
            }

            /// <summary>
            /// Residual for the searches: the mixture value minus T, where T is already the target
            /// probability because the searches pass 1 - 1/T.
            /// </summary>
            public static double FReal(double xX, double pa, double PaX, double PaR, double RR, double a, double T)
            {
                double w1 = FuncionesDeDistribucion.DistFrechet(xX, pa, PaX);
                double w2 = FuncionesDeDistribucion.DistFrechet(xX, PaR, RR);

                return (a * w1 + (1 - a) * w2) - T;
            }
            public static double GetDerivada(double xX, double pa, double PaX, double PaR, double RR, double a)
            {
                double w1 = Math.Exp(Math.Exp((xX - pa) / -PaX));
                double w2 = Math.Exp(Math.Exp((xX - PaR) / -RR));
                double w1a = Math.Exp((xX - pa) / -PaX);
                double w2a = Math.Exp((xX - PaR) / -RR);
                return w1 * (((a / PaX) * (w1a)) + (((1 - a) / (PaX * RR)) * w2 * (RR * w1a + PaX * xX)));

            }
            /// <summary>
            /// Gumbel-form quantile for return period X1, with no exponential applied, unlike the
            /// starting guess of Secante_Frechet; X1 = 100 gives La + 4.600·Lo.
            /// </summary>
            public static double GetExtrapol(double X1, double La, double Lo)
            {
                double p3 = La - Lo * Math.Log((Math.Abs(Math.Log(X1 / (X1 - 1)))));
                return p3;
            }
        }

        /// <summary>
        /// Finds the value with return period T under a weighted mixture of two log-normal
        /// distributions, each evaluated by FuncionesDeDistribucion.DistLogNAcum.
        /// </summary>
        public static class Newton_RapsonLogNormal
        {
            private const double b0 = 2.30753;
            private const double b1 = 0.27061;
            private const double b2 = 0.99229;
            private const double b3 = 0.04481;
            private const double a = 2.515517;
            private const double b = 0.802853;
            private const double c = 0.010328;
            private const double d = 1.432788;
            private const double e = 0.189269;
            private const double f = 0.001308;
            /// <summary>
            /// Secant search for the value whose mixed log-normal non-exceedance probability equals
            /// 1 - 1/T. The time budget is 50·tiempo milliseconds, and 0 means failure.
            /// </summary>
            public static double Newton_RapsonLN(double ubicacion1, double escala1, double ubicacion2, double escala2, double peso, double T, double tiempo)
            {
                double epsilonmsec = tiempo;

                double PRG = 1 - 1.0 / T;

                // Each component starts at exp(location + z·scale), with z taken from
                // Probablidad_Aproximation.GetAprox1(T). T = 100 gives z ≈ 2.328.
                double X = peso * (Math.Exp(ubicacion1 + (Probablidad_Aproximation.GetAprox1(T) * escala1))) + (1 - peso) * (Math.Exp(ubicacion2 + (Probablidad_Aproximation.GetAprox1(T) * escala2)));

                   
                double last_X = X;

                double w1 = FReal(X, ubicacion1, escala1, ubicacion2, escala2, peso, PRG);
                double last_w = w1;
                
                // The first step is the residual's sign times its fourth root, a larger move than
                // the residual itself: w1 = 0.0016 gives a step of 0.2. If w1 is exactly 0 this is
                // NaN, but the loop condition then fails and X is returned unchanged.
                double  w = w1 / Math.Abs(w1) * Math.Pow(Math.Abs(w1), 0.25);
                double y = w1;

                double to = X;

                var TF = new System.Diagnostics.Stopwatch();
                TF.Start();

                double last_X1 = X;

                

                // Stops at |w1| below 4E-05, which is looser than the 9E-06 of the Gumbel and
                // Fréchet searches.
                while (System.Math.Abs(w1) >= 4E-05)
                {

                X -= w;
                    w1 = FReal(X, ubicacion1, escala1, ubicacion2, escala2, peso, PRG);
                    // Secant step from the previous point (to, y). A NaN or infinite result, such
                    // as from equal residuals, becomes the fixed step 0.0005.
                    w = w1 * ((to - X) / (y - w1));

                    if (Double.IsNaN(w))
                    {
                        w = 0.0005;
                    }

                    if (Double.IsInfinity(w))
                    {
                        w = 0.0005;
                    }

                    if (Double.IsNaN(w))
                    {
                        w = 0.0005;
                    }

                    if (Double.IsInfinity(w))
                    {
                        w = 0.0005;
                    }

                    if (Double.IsNaN(w))
                    {
                        w = 0.0005;
                    }

                    if (Double.IsInfinity(w))
                    {
                        w = 0.0005;
                    }

                    if (Double.IsNaN(X))
                    {
                        return 0;
                    }

                    if (Double.IsInfinity(X))
                    {
                        return 0;
                    }

                    // The previous point moves only when the residual has changed. A repeated
                    // residual therefore keeps the older point, so the next secant denominator is
                    // not zero from the same pair.
                    if (y != w1)
                    {
                        to = X;
                        y = w1;
                    }

                    // The best point is chosen by absolute residual, unlike the Gumbel and Fréchet
                    // searches.
                    if (Math.Abs(w1) < Math.Abs(last_w))
                    {
                        last_w = w1;
                        last_X1 = X;
                    }

                    if (TF.ElapsedMilliseconds > 50 * epsilonmsec)
                    {

                        // On timeout the best X is accepted with a residual of up to 9E-05.
                        if (Math.Abs(last_w) <= 9E-05)
                        {
                            return last_X1;
                        }
                        else
                        {
                            return 0;
                        }
                    }
                }

                return X;
            }
            /// <summary>
            /// Same search with tolerance precision and a budget of tiempo milliseconds. A negative X is reset
            /// to 1.005 times the best X.
            /// </summary>
            public static double Newton_RapsonLN(double ubicacion1, double escala1, double ubicacion2, double escala2, double peso, double T, double tiempo, double precision)
            {
                double epsilonn = tiempo;
                double epslon = precision;

                double PRG = 1 - 1.0 / T;


                double X = peso * (Math.Exp(ubicacion1 + (Probablidad_Aproximation.GetAprox1(T) * escala1))) + (1 - peso) * (Math.Exp(ubicacion2 + (Probablidad_Aproximation.GetAprox1(T) * escala2)));
                double last_X = X;

                double w1 = FReal(X, ubicacion1, escala1, ubicacion2, escala2, peso, PRG);
                double last_w = w1;


                double w = w1 / Math.Abs(w1) * Math.Pow(Math.Abs(w1), 0.25);
                double y = w1;
                double to = X;
                var TF = new System.Diagnostics.Stopwatch();
                TF.Start();

                double last_X1 = X;



                while (System.Math.Abs(w1) >= epslon)
                {

                    X -= w;

                    if (X < 0)
                    {
                        var pos = last_X1;
                        X = pos * 1.005;
                    }

                    w1 = FReal(X, ubicacion1, escala1, ubicacion2, escala2, peso, PRG);
                    w = w1 * ((to - X) / (y - w1));

                    if (Double.IsNaN(w))
                    {
                        w = 0.0005;
                    }

                    if (Double.IsInfinity(w))
                    {
                        w = 0.0005;
                    }

                    if (Double.IsNaN(w))
                    {
                        w = 0.0005;
                    }

                    if (Double.IsInfinity(w))
                    {
                        w = 0.0005;
                    }

                    if (Double.IsNaN(X))
                    {
                        return 0;
                    }

                    if (Double.IsInfinity(X))
                    {
                        return 0;
                    }

                    if (y != w1)
                    {
                        y = w1;
                        to = X;
                    }

                    if (Math.Abs(w1) < Math.Abs(last_w))
                    {
                        last_w = w1;
                        last_X1 = X;
                    }

                    // A timeout returns 1.1111111111111, not 0, so callers must test for this
                    // value as well as for the 0 returned by the NaN and infinity exits.
                    if (TF.Elapsed.TotalMilliseconds > epsilonn)
                    {
                        return 1.1111111111111;
                    }
                }

                return X;
            }
            /// <summary>
            /// Another copy of the deviate approximation; the searches in this class call
            /// Probablidad_Aproximation.GetAprox1 instead.
            /// </summary>
            public static double GetAprox1(double T)
            {
                double _ReturnValue;
                if ((1 / T <= 0.5))
                {
                    double p =  1.0 / T;
                    double w = Math.Pow(Math.Abs(Math.Log(1 / (Math.Pow(p, 2)))), 0.5);
                    double Z = w - (b0 + b1 * w) / (1 + b2 * w + b3 *
                        Math.Pow(w, 2));
                    _ReturnValue = Z;
                }
                else
                {
                    double p = 1 - 1.0/ T;
                    double w = Math.Pow(Math.Log(1 / (Math.Pow(p, 2))), 0.5);
                    double Z = w - (b0 + b1 * w) / (1 + b2 * w + b3 *
                        Math.Pow(w, 2));
                    Z = -Z;
                    _ReturnValue = Z;
                }

                return _ReturnValue;
            }
            /// <summary>
            /// Weighted mixture of two FuncionesDeDistribucion.DistLogNAcum values, with weight a
            /// on (pa, PaX) and 1 - a on (PaR, RR).
            /// </summary>
            public static double GetProb(double xX, double pa, double PaX, double PaR, double RR, double a)
            {
                double w1 = FuncionesDeDistribucion.DistLogNAcum(xX, pa, PaX);

                double w2 = FuncionesDeDistribucion.DistLogNAcum(xX, PaR, RR);

                return a * w1 + (1 - a) * w2;
            }
            /// <summary>
            /// Residual for the searches: T is subtracted as given, so callers pass the target
            /// probability 1 - 1/T.
            /// </summary>
            public static double FReal(double xX, double pa, double PaX, double PaR, double RR, double a, double T)
            {
                double w1 = FuncionesDeDistribucion.DistLogNAcum(xX, pa, PaX);

                double w2 = FuncionesDeDistribucion.DistLogNAcum(xX, PaR, RR);

                return a * w1 + (1 - a) * w2 - T;
            }
            public static double GetDerivada(double xX, double pa, double PaX, double PaR, double RR, double a)
            {
                return 0;
            }
            /// <summary>
            /// Gumbel-form quantile for return period X1, the same form as the Gumbel and Fréchet
            /// GetExtrapol.
            /// </summary>
            public static double GetExtrapol(double X1, double La, double Lo)
            {
                double _ReturnValue;
                double w = La - Lo * Math.Log((Math.Abs(Math.Log(X1 / (X1 - 1)))));
                _ReturnValue = w;
                return _ReturnValue;
            }
        }

        /// <summary>
        /// Fits y = a·x^b with a straight-line least-squares fit of ln y against ln x; b is the
        /// slope and a is the intercept back-transformed with exp.
        /// </summary>
        public class AjustePotencial
        {
            public double a;
            public double b;
            /// <summary>
            /// Every X and Y must be positive: Math.Log returns NaN for negative input and negative
            /// infinity for 0, and either spreads into a and b.
            /// </summary>
            public AjustePotencial(PointF[] pts)
            {
                List<double> x = new List<double>();
                List<double> y = new List<double>();
                foreach (PointF pt in pts)
                {
                    x.Add((Math.Log(pt.X)));
                    y.Add((Math.Log(pt.Y)));
                }

                double Sx = (x.Sum());
                double Sx2 = (Estadistica.GetSumCuad(x.ToArray()));
                double Sxy = (Estadistica.GetSumMult(x.ToArray(), y.ToArray()));
                double M = pts.Count();
                double Sy = y.Sum();
                // SumoaB and SumoaA are the centred cross and square sums, so b = SumoaB/SumoaA
                // and the log-space intercept is (Sy - b·Sx)/M. With Sx2 and Sxy as the sums of
                // squares and products, points (1, 2) and (2, 8) give b = 2 and a = exp(ln 2) = 2.
                // Equal X values make SumoaA zero.
                double SumoaB = (Sxy - Sy * Sx / M);
                double SumoaA = (Sx2 - Math.Pow(Sx, 2) / M);
                double _b = SumoaB/ SumoaA;
                double __a = (Sy - Sx * _b) / M;
                a = Math.Exp(__a);
                b = _b;
            }
            /// <summary>
            /// Same fit from parallel lists. pts2 is indexed by pts1's positions, so it needs at
            /// least pts1.Count items.
            /// </summary>
            public AjustePotencial(List<double> pts1, List<double> pts2)
            {
                List<double> x = new List<double>();
                List<double> y = new List<double>();
                for (var i = 0; i <= (pts1.Count - 1); i++)
                {
                    x.Add(Math.Log(pts1[i]));
                    y.Add(Math.Log(pts2[i]));
                }

                double Sx = x.Sum();
                double Sx2 = Estadistica.GetSumCuad(x.ToArray());
                double Sxy = Estadistica.GetSumMult(x.ToArray(), y.ToArray());
                double M = pts1.Count;
                double Sy = y.Sum();
                double SumoaB = (Sxy - Sy * Sx / M);
                double SumoaA = (Sx2 - Math.Pow(Sx, 2) / M);

                double _b = SumoaB / SumoaA;
                double __a = (Sy - Sx * _b) / M;
                a = Math.Exp(__a);
                b = _b;
            }
            /// <summary>
            /// Evaluates a·a1^b; with a = b = 2, a1 = 3 gives 18.
            /// </summary>
            public double GetValue(double a1)
            {
                double _ReturnValue;
                _ReturnValue = a * Math.Pow(a1, b);
                return _ReturnValue;
            }
        }

        /// <summary>
        /// Fits y = C·e^(Ax·x) by fitting ln y against x with Funciones.GetCoefAlfaBeta. Item1
        /// becomes C after exponentiation and Item2 is used as the rate Ax.
        /// </summary>
        public class AjusteExponencial
        {
            public double C;
            public double Ax;
            /// <summary>
            /// Y values must be positive for Math.Log. GetCoefAlfaBeta runs twice, once for each
            /// coefficient.
            /// </summary>
            public AjusteExponencial(PointF[] a)
            {
                var xi = new List<double>();
                var yi = new List<double>();
                foreach (PointF pt in a)
                {
                    xi.Add(pt.X);
                    yi.Add((Math.Log(pt.Y)));
                }

                Ax = Funciones.GetCoefAlfaBeta(xi.ToArray(), yi.ToArray()).Item2;
                C = Math.Pow(Math.E, Funciones.GetCoefAlfaBeta(xi.ToArray(), yi.ToArray()).Item1);
            }
            public double GetValue(double a)
            {
                double _ReturnValue;
                _ReturnValue = C * Math.Exp(Ax * a);
                return _ReturnValue;
            }
        }

        /// <summary>
        /// Straight line y = alfa + beta·x fitted by Funciones.GetCoefAlfaBeta, with methods to
        /// invert it and to intersect two lines.
        /// </summary>
        public class AjusteLineal
        {
            public double alfa;
            public double beta;
            public AjusteLineal(PointF[] a)
            {
                var x = new List<double>();
                var y = new List<double>();
                foreach (PointF pt in a)
                {
                    x.Add(pt.X);
                    y.Add(pt.Y);
                }

                alfa = Funciones.GetCoefAlfaBeta(x.ToArray(), y.ToArray()).Item1;
                beta = Funciones.GetCoefAlfaBeta(x.ToArray(), y.ToArray()).Item2;
                // With exactly two points of equal Y, the line is forced horizontal at that Y,
                // replacing whatever GetCoefAlfaBeta returned.
                if (a.Count() == 2)
                {
                    double x1 = (a[0].X);
                    double Y1 = (a[0].Y);
                    if (a[1].Y == Y1)
                    {
                        beta = 0;
                        this.alfa = Y1;
                    }
                }
            }

            /// <summary>
            /// Same fit from parallel lists of x and y, with the same handling of the two-point
            /// horizontal case.
            /// </summary>
            public AjusteLineal(List<double> a, List<double> y)
            {
                alfa = Funciones.GetCoefAlfaBeta(a.ToArray(), y.ToArray()).Item1;
                beta = Funciones.GetCoefAlfaBeta(a.ToArray(), y.ToArray()).Item2;
                if (a.Count() == 2)
                {
                    double x1 = a[0];
                    double Y1 = y[0];

                    if (y[1] == Y1)
                    {
                        beta = 0;
                        this.alfa = Y1;
                    }
                }
            }

            public double GetValue(double x)
            {
                return alfa + beta * x;
            }
            /// <summary>
            /// Inverts the line to get x. When beta is 0 the double division gives infinity or NaN
            /// instead of throwing.
            /// </summary>
            public double GetValueY(double y)
            {
                return (y - alfa) / beta;
            }
            /// <summary>
            /// Solves alfa + beta·x = C.alfa + C.beta·x. For y = 1 + 2x and y = 4 - x it gives x =
            /// 3/3 = 1 and y = 3. Parallel lines give infinity or NaN, and the result is narrowed
            /// to float.
            /// </summary>
            public PointF GetIntersec(AjusteLineal C)
            {
                double x = (C.alfa - alfa) / (beta - C.beta);
                double y = alfa + beta * x;
                return new PointF((float)x, (float)y);
            }
        }

        public class Bell
        {
            public double P602;
            public Bell(double P2)
            {
                P602 = P2;
            }
            /// <summary>
            /// Multiplies a factor in ln D by a factor in T^0.25 and by P602. D = 60 and T = 10
            /// give about 2.193·0.460 ≈ 1.01·P602. The F suffixes make the coefficients float
            /// values promoted to double, so they differ slightly from the decimal constants.
            /// </summary>
            public double GetValue(double D, double T)
            {
                return (0.35F * Math.Log(D)+ 0.76F) * (0.54F * Math.Pow(T, 0.25) - 0.5) * P602;
            }
        }

        /// <summary>
        /// Evaluates a formula whose coefficients a, b and c are quartic polynomials in the ratio
        /// R.
        /// </summary>
        public class Cheng
        {
            public double R, F, a, b, c, P60T10;
            /// <summary>
            /// R is P60/D and F is stored as F/D, so D = 0 gives infinity or NaN in both.
            /// </summary>
            public Cheng(double P60, double D, double F)
            {
                this.P60T10 = P60;
                R = P60T10 / D;
                this.F = F / D;
                a = 21.03453 - 186.4683 * R + 825.4915 * Math.Pow(R, 2) - 1084.846 * Math.Pow(R, 3) + 524.06 * Math.Pow(R, 4);
                b = 3.467775 -68.1376 * R + 389.4625 * Math.Pow(R, 2) - 612.4041 * Math.Pow(R, 3) + 315.8721 * Math.Pow(R, 4);
                c = 0.267753 + 0.9481759 * R + 2.109415 * Math.Pow(R, 2) - 4.827012 * Math.Pow(R, 3) + 2.459584 * Math.Pow(R, 4);
            }
            /// <summary>
            /// Takes R and F directly, without dividing by D; this.a is still computed from R by
            /// the same polynomial as in the other constructor.
            /// </summary>
            public Cheng(double R, double F, double P60, double a)
            {
                this.R = R;
                this.F = F;
                this.P60T10 = P60;
                this.a = 21.03453 - 186.4683 * R + 825.4915 * Math.Pow(R, 2) - 1084.846 * Math.Pow(R, 3) + 524.06 * Math.Pow(R, 4);
                b = 3.467775 -68.1376 * R + 389.4625 * Math.Pow(R, 2) - 612.4041 * Math.Pow(R, 3) + 315.8721 * Math.Pow(R, 4);
                c = 0.267753 + 0.9481759 * R + 2.109415 * Math.Pow(R, 2) - 4.827012 * Math.Pow(R, 3) + 2.459584 * Math.Pow(R, 4);

            }
            /// <summary>
            /// Returns a·P60T10·log10(10^(2-F)·D^(F-1)) / (T + b)^c / 60. The log term equals (2 -
            /// F) + (F - 1)·log10 D, so F = 1 makes it 1 whatever D is.
            /// </summary>
            public double GetValue(double D, double T)
            {
                return a * P60T10 * Math.Log10(Math.Pow(10, 2 - F) * Math.Pow(D, F - 1)) / Math.Pow(T + b, c) * (1.0 / 60);
            }
        }

        public class ModeloEK
        {
            public double P24H;
            public double e;
            public double K;
            /// <summary>
            /// The constructor's T argument is stored as P24H, and K is chosen so that GetValue(24)
            /// equals P24H.
            /// </summary>
            public ModeloEK(double T, double e)
            {
                P24H = T;
                this.e = e;
                K = P24H * (1 - e) / Math.Pow(24, (1 - e));
            }
            /// <summary>
            /// Equals P24H·(t/24)^(1-e): t = 6 and e = 0.5 give P24H·0.5. With e = 1, K becomes 0
            /// and the result is 0/0, which is NaN.
            /// </summary>
            public double GetValue(double t)
            {
                return K* Math.Pow(t, (1 - e)) / (1 - e);
            }
        }

        /// <summary>
        /// Ordinary least-squares line y = A·x + B from the normal equations, with df as the dot
        /// product of two arrays.
        /// </summary>
        public class MinimosCuadrados
        {
            public double A;
            public double B;

            public MinimosCuadrados(double[] x, double[] y)
            {
                // Arrays of different lengths or empty arrays leave A and B at 0.
                if (!(x.Length == y.Length))
                {
                    return;
                }

                if (x.Length == 0)
                {
                    return;
                }

                // For x = {1, 2, 3} and y = {2, 4, 6}: A = (3·28 - 6·12)/(3·14 - 36) = 12/6 = 2
                // and B = (12 - 2·6)/3 = 0. All-equal x values make the denominator zero.
                A = (x.Length * df(x, y) - x.Sum() * y.Sum()) / (x.Length * df(x, x) - Math.Pow(x.Sum(), 2));
                B = (y.Sum() - A * x.Sum()) / x.Length;
            }

            public double GetExtrap(double x)
            {
                return (A * x + B);
            }

            /// <summary>
            /// Sums a[i]·b[i] over a's length, so b must be at least as long as a.
            /// </summary>
            private static double df(double[] a, double[] b)
            {
                double dd = 0;
                for (int i = 0; i <= a.Length - 1; i++)
                {
                    dd = dd + a[i] * b[i];
                }

                return dd;
            }
        }

        /// <summary>
        /// Least-squares line whose A and B are shifted several times after the ordinary fit by
        /// amounts SA and SB built from the residual sum. X and Y keep references to the input
        /// arrays.
        /// </summary>
        public class MinimosCuadradosOP
        {
            public double[] X;
            public double[] Y;
            public double A;
            public double B;

            public MinimosCuadradosOP(double[] x, double[] y)
            {
                X = x;
                Y = y;
                // Mismatched or empty arrays return after X and Y are stored, with A and B left at
                // 0.
                if (!(x.Length == y.Length))
                {
                    return;
                }

                if (x.Length == 0)
                {
                    return;
                }

                A = (x.Length * dg(x, y) - x.Sum() * y.Sum()) / (x.Length * dg(x, x) - Math.Pow(x.Sum(), 2));

                // B comes from the means, which gives the same intercept as MinimosCuadrados.
                B = Y.Average() - A * X.Average();
                // The residuals are summed with their signs (the power of 1 leaves them
                // unchanged). For the plain least-squares line this sum is zero up to rounding, so
                // the first SA and SB come out near zero.
                double sumRes = 0;
                for (int g = 0; g <= y.Length - 1; g++)
                {
                    sumRes += Math.Pow(((A * x[g] + B) - y[g]), 1);
                }

                double SumaResidual = Math.Abs(sumRes);
                double SumRelaSR = SumaResidual / Math.Pow((x.Length - 5), 1);
                double n = x.Length;
                // SA is the root of the residual sum over n - 2, divided by the root of the
                // centred square sum of x; SB scales SA by the root mean square of x. n below 3,
                // or equal x values, make these NaN or infinite.
                double SA = Math.Sqrt(SumaResidual / (n - 2)) / Math.Sqrt(GetCuadSum(x) - x.Sum() * x.Sum() / n);

                double SB = Math.Sqrt(GetCuadSum(x) / n) * SA;
                // A and B are each shifted upward once here.
                A = A + SA;
                B = B + SB;
                // FIN DE LA PASADA CON SUMA RESIDUAL POSITIVA INICIO   DE LA PASADA CON SUMA RESIDUAL NEGATIVA
                for (int w = 0; w <= 4; w++)
                {
                    // Five passes recompute the residual sum for the shifted line; each adds SA to
                    // A and subtracts SB from B. Counting the steps before and after, A receives
                    // seven shifts in all, while B gets one upward and five downward.
                    sumRes = 0;
                    for (int i = 0; i <= y.Length - 1; i++)
                    {
                        sumRes += Math.Pow(((A * x[i] + B) - y[i]), 1);
                    }

                    double SumaResidua = Math.Abs(sumRes);
                    double SumRelSR = Math.Pow(SumaResidua / (x.Length - 5), 2);
                    n = x.Length;
                    SA = Math.Sqrt(SumaResidua / (x.Length - 2)) / Math.Sqrt(GetCuadSum(x) - x.Sum() * x.Sum() / n);
                    SB = Math.Sqrt(GetCuadSum(x) / n) * SA;
                    A = A + SA;
                    B = B - SB;
                }
                A = A + SA;
            }

            /// <summary>
            /// Sum of squares of a; an empty array gives 0.
            /// </summary>
            public double GetCuadSum(double[] a)
            {
                double Suma = 0d;
                foreach (double Val in a)
                {
                    Suma =  Suma + Math.Pow(Val, 2);
                }

                return Suma;
            }

            /// <summary>
            /// Same dot product as df in MinimosCuadrados, taken over a's length.
            /// </summary>
            private static double dg(double[] a, double[] b)
            {
                double dd = 0;
                for (int i = 0; i <= a.Length - 1; i++)
                {
                    dd = dd + a[i] * b[i];
                }

                return dd;
            }
        }
    }
}
