using System;

namespace MathLib
{
    // Esta clase contiene las funciones de distribución que pueden
    // ser ocupadas en múltiples algoritmos y en diferentes rutinas
    // del programa.

    public static class FuncionesDeDistribucion
    {
        #region Distribución T-STUDENT con b largo y una cola a la Izq

        //Función de distribución de la T St. 
        //Propiedades:
        //b:   Degrees of freedom
        public static double TStudentUnaColaIzq(double t, double b, bool acumulada)
        {

            double pix = 0;
            if (acumulada == true)
            {
                double n = 100000.0; //Número de segmentos
                // Regla del punto medio de 0 a |t|; la mitad izquierda (0.5) se suma por simetría
                double long_x = Math.Abs(t) / n;
                double x = long_x / 2;
                while (long_x > 0 && x < Math.Abs(t))
                {
                    pix += DensidadTStudent(x, b) * long_x;
                    x = x + long_x;
                }
                pix = 0.5 + Math.Sign(t) * pix;
            }
            else
            {
                pix = DensidadTStudent(t, b);
            }

            return pix;
        }


        public static double TStudentUnaColaDer(double t, double b)
        {

            double Probtcola_der = 1 - TStudentUnaColaIzq(t, b, true);

            return Probtcola_der;
        }


        public static double TStudentDobleCola(double t, double b)
        {

            double Probtdobcola = 2 * TStudentUnaColaDer(t, b);

            return Probtdobcola;
        }

        //Valor crítico: t cuya cola derecha tiene probabilidad alfa (Newton sobre la acumulada)
        public static double TStudentCritico(double alfa, double b)
        {
            double t = 2, dif = TStudentUnaColaDer(t, b) - alfa;
            for (int i = 0; i < 50 && Math.Abs(dif) > 1e-7; i++)
            {
                t += dif / DensidadTStudent(t, b);
                dif = TStudentUnaColaDer(t, b) - alfa;
            }
            return t;
        }

        //Densidad de la T de Student
        private static double DensidadTStudent(double t, double b)
        {
            double densidad = FGamma((b + 1) / 2) / (Math.Pow(b * Math.PI, 0.5) * FGamma(b / 2)) * Math.Pow(1 + Math.Pow(t, 2) / b, -(b + 1) / 2);
            return densidad;
        }

        #endregion Distribución T-STUDENT con b largo y una cola a la Izq

        #region Distribución Normal
        //Operaciones para obtener Distribución Normal de Probabilidad
        public static double DistNormal(double x, double media, double desv)
        {

            // Returns the unnormalised Gaussian kernel; the 1/(desv*sqrt(2*pi)) factor is applied
            // in DistNormalAcumulada instead.
            double d = Math.Pow(((x - media) / desv), 2);
            double xpel2 = Math.Exp(-0.5 * d);
            double dnorm = xpel2;
            return dnorm;
        }


        #endregion Distribución Normal

        #region Distribución Exponencial de 1 Parámetro

        public static double DistExpo1p(double t, double l)
        {

            double expo1p = 1 - Math.Exp(t * -l);

            return expo1p;
        }


        public static double DistExpAcumulada(double x, double lambda, double mu)
        {

            double d_expo = 0;
            // The loop only advances d_expo past x in steps of x/100 and sums nothing; the
            // distribution is taken at x itself.
            double ddes = x / 100;
            d_expo = ddes;
            while (ddes > 0 && d_expo <= x)
            {
                d_expo = d_expo + ddes;
            }
            double d_acexpo = 0;
            d_acexpo = 1 - DistExpo2p(x, lambda, mu);

            return d_acexpo;
        }

        #endregion Distribución Exponencial de 1 Parámetro

        #region Distribución Normal de 2 Parámetros


        public static double DistExpo2p(double x, double a, double b)
        {

            double expo2p = Math.Exp(-1 * (x - a) / b);

            return expo2p;
        }
        public static double DistNormalAcumulada(double x, double media, double desv)
        {
            double dfdnornum = 0;
            // Regla del punto medio en 5000 pasos desde media - 10 desv (la cola inferior es despreciable)
            double z = media - 10 * desv;
            double x1 = (x - z) / 5000;
            z = z + x1 / 2;
            while (x1 > 0 && z < x)
            {
                dfdnornum = dfdnornum + DistNormal(z, media, desv) * x1;
                z = z + x1;
            }
            // Normalisation is applied once after the sum because DistNormal omits it.
            double dnormaldem = 1 / (desv * Math.Sqrt(2 * Math.PI));
            double dacnormal = (dnormaldem * dfdnornum);

            return dacnormal;
        }

        #endregion Distribución Normal de 2 Parámetros

        #region Distribución Gumbel

        public static double DistGumbel(double t, double u, double alf)
        {

            double pgum = Math.Exp(-Math.Exp((-(t - u) / alf)));

            return pgum;
        }

        #endregion Distribución Gumbel

        #region Distribución Gamma



        //Distribución de Probabilidades Acumuladas
        //De Probabilidad de Gamma
        public static double DistGammaAcumulada(double x, double alfa, double beta)
        {

            double d_gammau = 0;
            double d_gammaa = 0;
            // Rectangle rule from x/750 up to x in 750 steps; the segment from 0 to the first step
            // is left out.
            double ddes = x / 750;
            d_gammau = ddes;
            while (ddes > 0 && d_gammau <= x)
            {
                d_gammaa += DistGamma(d_gammau, alfa, beta) * ddes;
                d_gammau = d_gammau + ddes;
            }
            double d_acgamma = d_gammaa;

            return d_acgamma;





        }


        //Distribución de Probabilidades de Gamma

        public static double DistGamma(double x, double b, double n)
        {

            // Here b is the scale and n the shape; Estadistica.gamma supplies Γ(n).
            double fx = Math.Pow(x, n - 1) * Math.Exp((-x / b)) / (Math.Pow(b, (n)) * Estadistica.gamma(n));

            return fx;
        }
        public static double DistGamma(double x, double b, double n, double r)
        {

            // Abs keeps the base of the power non-negative, so non-whole shapes n give a finite
            // value.
            double fx = Math.Pow(Math.Abs(x - r), n - 1) * Math.Exp(-Math.Abs(x - r) / b) / (Math.Pow(b, n) * Estadistica.gamma(n));

            return fx;
        }

        #endregion Distribución Gamma

        #region Distribución Gumbel Acumulada

        //Distribución de Probabilidad acumuladas de Gumbel

        public static double DistGumbAcumulada(double x, double u, double alfa)
        {

            double d_gumbelu = 0;
            double d_gumbela = 0;
            // Rectangle rule on the density (derivative of DistGumbel) from 0 to x; the tail below
            // 0 is left out.
            double ddes = x / 200;
            d_gumbelu = ddes;
            while (ddes > 0 && d_gumbelu <= x)
            {
                d_gumbela += DistGumbel(d_gumbelu, u, alfa) * Math.Exp(-(d_gumbelu - u) / alfa) / alfa * ddes;
                d_gumbelu = d_gumbelu + ddes;
            }

            return d_gumbela;
        }

        #endregion Distribución Gumbel Acumulada

        #region Distribución GAMMA Acumulada

        public static double DistGammaAcumulada(double x, double b, double n, double r)
        {
            double d_gammau;
            double d_gammaa;
            if (x >= r)
            {
                d_gammau = 0;
                d_gammaa = 0;
                // Integrates from r to x in 4000 steps, starting one step past r so the density is
                // not evaluated at its origin.
                double ddes = (x - r) / 4000;
                d_gammau = r + ddes;
                while (ddes > 0 && d_gammau <= x)
                {
                    d_gammaa += DistGamma2(d_gammau, b, n, r) * ddes;
                    d_gammau = d_gammau + ddes;
                }

            }
            else
            {
                // Below the origin a tiny positive value is returned rather than 0, keeping the
                // result strictly positive for callers.
                d_gammaa = 0.00000000000001;
            }

            return d_gammaa;
        }
        #endregion Distribución GAMMA Acumulada

        #region Distribución GAMMA 2

        public static double DistGamma2(double x, double b, double n, double r)
        {

            double fx;

            // Shape n goes through Abs before Γ, so a negative n is treated as its magnitude in
            // the normalising factor.
            fx = (1 / (b * Estadistica.gamma(System.Math.Abs(n)))) * Math.Pow((x - r) / b, n - 1);

            fx = fx * Math.Exp(-(x - r) / b);

            return fx;
        }

        #endregion Distribución GAMMA 2

        #region Distribución Exponencial Acumulada

        //Distribución de Probabilidad Acumulada de Exponencial de un solo Parámetro
        public static double DistExpAcumulada(double t, double l)
        {

            double d_exponencial = 0;
            double d_exponencia = 0;
            double ddes = t / 1000;
            d_exponencial = ddes;
            while (ddes > 0 && d_exponencial <= t)
            {

                d_exponencia += l * (1 - DistExpo1p(d_exponencial, l)) * ddes;
                d_exponencial = d_exponencial + ddes;
            }
            double d_acumulado = 0;
            d_acumulado = d_exponencia;

            return d_acumulado;
        }

        #endregion Distribución Exponencial Acumulada

        #region Distribución LogNormal

        //Descripción: Esta función calcula la distribución lognormal de una
        //Variable aleatoria x, de acuerdo a los parámetros dados.
        //No acepta valores negativos, puesto que los logaritmos negativos
        //No existen.
        public static double DistLogN(double x, double media, double des)
        {

            double d = Math.Pow(((Math.Log(x) - media) / des), 2);
            double xpel2 = Math.Exp((-0.5) * d);
            // The 1/x factor makes x = 0 divide by zero and negative x give NaN from Math.Log.
            double ddestandar = 1 / (x * des * Math.Pow(2 * Math.PI, 0.5));
            double dlognorm = xpel2 * ddestandar;

            return dlognorm;
        }
        #endregion Distribución LogNormal

        #region Distribución LogNormal Acumulada

        public static double DistLogNAcum(double x, double media, double desv)
        {
            // Starts just above zero because DistLogN is undefined at 0.
            double a_variable = 0.000000001;
            double af = 0;
            double dx = x / 4000;
            // The upper bound is widened by the same offset so the last step up to x is still
            // taken.
            while (dx > 0 && a_variable <= x + 0.000000001)
            {
                af = af + DistLogN(a_variable, media, desv) * dx;
                a_variable = a_variable + dx;
            }
            double dig = af;

            return dig;
        }

        #endregion Distribución LogNormal Acumulada

        #region Distribución LogNormal 3 Par Mtodo Veritner

        //Distribución de LogNormal de más de un parámetro
        public static double DistLogN3p(double x, double media, double des, double origen)
        {

            // Abs keeps the log defined for x below origin, yet the 1/(x - origin) factor below
            // then turns the density negative there.
            double d = Math.Pow((Math.Abs((Math.Log(Math.Abs(x - origen)) - media) / des)), 2);
            double xpel2 = Math.Exp((-0.5) * d);
            double ddestandar = 1 / ((x - origen) * des * Math.Pow(2 * Math.PI, 0.5));
            double dlognorm = xpel2 * ddestandar;

            return dlognorm;
        }

        //Distribución de LogNormal de más de un parámetro
        public static double DistLogNormalAcum3p(double dx, double media, double des, double origen)
        {
            // Starting just above origin avoids the singular point of DistLogN3p, while the step
            // is still dx/5000 measured from zero.
            double vardig = 0.000000001 + origen;// Nota: en este caso cambiamos el punto de partida para todo menos para dig
            double dig = 0;
            double papo = dx / 5000;
            // If dx is not above origin the loop body never runs and the result is 0.
            while (papo > 0 && vardig <= dx)
            {
                dig = dig + (DistLogN3p(vardig, media, des, origen)) * papo;
                vardig = vardig + papo;

            }

            return dig;
        }

        //Distribución de LogNormal de más de un parámetro
        public static double DistLogNormalAcum3pMV(double dx, double media, double des, double origen)
        {
            double vardig = 0.0001;
            double dig = 0;
            double papo = dx / 500;
            // The 0.0001 start is overwritten; integration begins one step past origin, where the
            // density is defined.
            vardig = origen + papo;
            while (papo > 0 && vardig <= dx)
            {
                dig = dig + (DistLogN3p(vardig, media, des, origen)) * papo;
                vardig = vardig + papo;

            }

            return dig;
        }

        #endregion Distribución LogNormal 3 Par Mtodo Veritner

        #region Distribución Gumbel Doble con Probalidad

        ///<summary>
        /// Purpose: To obtain the probability for a double gumbel distribution with a given probability.
        ///</summary>
        public static double DobleGumbelProb(double dx, double dm1, double dA1, double dm2, double dA2, double P)
        {

            double dg1 = Math.Exp((-1) * Math.Exp((-(dx - dm1) / (dA1))));
            double dg2 = Math.Exp((-1) * Math.Exp((-(dx - dm2) / (dA2))));
            // Mixture weight P goes to the first Gumbel and 1 - P to the second; P outside 0..1
            // gives a value that is not a probability.
            double dCDFdoblegumb = P * dg1 + (1 - P) * dg2;

            return dCDFdoblegumb;
        }

        #endregion Distribución Gumbel Doble con Probalidad

        #region Distribución Gumbel

        //Distribución de Gumbel
        public static double DistGumb(double x, double m, double A)
        {// Gumbel
            double cdf;
            cdf = Math.Exp((-1) * Math.Exp(-(x - m) / A));
            return cdf;
        }

        //Distribución de Fréchet
        public static double DistFrechet(double x, double media, double A)
        {
            double cdf;
            double lnh;
            // Gumbel applied to ln x, so x must be positive.
            lnh = Math.Log(x);
            cdf = Math.Exp((-1) * Math.Exp(-(lnh - media) / (A)));
            return cdf;
        }

        //Distribución de Gumbel
        public static double DistGumbelAcumulada(double x, double media, double desviacion)
        {
            double acumulada = 0.0001;
            double dig = 0;
            double dydx = x / 100;
            // No step-sign guard here: for x <= 0 the start 0.0001 already exceeds x, but a NaN x
            // would also skip the loop and return 0.
            while (acumulada <= x)
            {
                dig = dig + DistGumb(acumulada, media, desviacion) * Math.Exp(-(acumulada - media) / desviacion) / desviacion * dydx;
                acumulada = acumulada + dydx;
            }
            return dig;
        }

        #endregion Distribución Gumbel

        #region Funciones Dobles

        //Función probabilidad normal para valores en un vector parámetro
        public static System.Collections.Generic.List<double> DoubleDistNormal(double[] v, double media, double desviacion)
        {
            System.Collections.Generic.List<double> ret = new System.Collections.Generic.List<double>();
            foreach (double num in v)
            {
                ret.Add(DistNormalAcumulada(num, media, desviacion));
            }
            return ret;
        }

        #endregion Funciones Dobles

        #region Funciones Auxiliares

        //Logaritmo natural de la función GAMMA
        public static double LnGamma(double x)
        {
            // Aproximación de Lanczos (g = 7, 9 términos).
            double[] c = { 0.99999999999980993, 676.5203681218851, -1259.1392167224028, 771.32342877765313, -176.61502916214059,
                12.507343278686905, -0.13857109526572012, 9.9843695780195716e-6, 1.5056327351493116e-7 };
            if (x < 0.5) return Math.Log(Math.PI / Math.Abs(Math.Sin(Math.PI * x))) - LnGamma(1 - x);
            x -= 1;
            double a = c[0], t = x + 7.5;
            for (int i = 1; i < 9; i++) a += c[i] / (x + i);
            return 0.5 * Math.Log(2 * Math.PI) + (x + 0.5) * Math.Log(t) - t + Math.Log(a);
        }

        //Función GAMMA de EULER
        public static double FGamma(double x)
        {
            double t = 0;
            double y = 0;
            // Non-whole values use the Lanczos approximation (LnGamma); whole values use the
            // factorial loop.
            if (Estadistica.IsDecimal(x))
            {
                t = Math.Exp(LnGamma(x));
            }
            else
            {

                // Computes (x-1)! by multiplying down from x - 1; for x = 5 this gives 4*3*2*1 =
                // 24; 0! = 1.
                t = Math.Max(x - 1, 1);
                x = x - 2;

                while (x > 0)
                {
                    t = t * x;
                    x = x - 1;
                }
            }

            return t;
        }

        //Distribución de probabilidad Gumbel con d.T.mom
        public static double Gumbel2p(double x, double media, double desviacion)
        {
            double ans = 0;
            // Method-of-moments parameters: u = mean - 0.45 sd and alpha = 0.78 sd, e.g. mean 10,
            // sd 2 give u = 9.1, alpha = 1.56.
            double u = media - 0.45 * desviacion;
            double alfa = 0.78 * desviacion;
            // The inner exponent is -(x - u)/alpha: the maximum-type form, as in DistGumb.
            ans = Math.Pow(Math.Exp(1), -Math.Pow(Math.Exp(1), -((x - u) / alfa)));
            return ans;
        }
        #endregion Funciones Auxiliares

        #region Interpolacion Z(1-p)
        public static class Probablidad_Aproximation
        {
            //Constantes para la función Aproximation
            public const double b0 = 2.30753;
            public const double b1 = 0.27061;
            public const double b2 = 0.99229;
            public const double b3 = 0.04481;

            //Constantes para la función Aproximation1
            public const double a = 2.515517;
            public const double b = 0.802853;
            public const double c = 0.010328;
            public const double d = 1.432788;
            public const double e = 0.189269;
            public const double f = 0.001308;

            //Calcula el valor de Z de acuerdo al Inverso de la probabilidad
            public static double GetAprox1(double m)
            {
                // m is a return period; 1/m is the exceedance probability, and m <= 1 takes the
                // upper branch, m = 0 gives infinity.
                double p = 1 / m;
                if (1 / m > 0.5)
                {
                    p = 1 - 1 / m;
                    // t = sqrt(ln(1/p²)), the usual variable for rational approximations of the
                    // standard-normal quantile.
                    double t = Math.Pow(Math.Log(1 / Math.Pow(p, 2), System.Math.E), 0.5);
                    double zp = t - (b0 + b1 * t) / (1 + b2 * t + b3 * Math.Pow(t, 2));
                    // Above 0.5 the complement is used and the sign flipped, keeping t defined and
                    // the quantile symmetric.
                    return -zp;
                }
                else
                {
                    p = 1 / m;
                    double t = Math.Pow(Math.Log(1 / Math.Pow(p, 2), System.Math.E), 0.5);
                    double zp = t - (b0 + b1 * t) / (1 + b2 * t + b3 * Math.Pow(t, 2));
                    return zp;
                }
            }

            public static double GetAprox2(double m)
            {
                double p = 1 / m;
                if (1 / m > 0.5)
                {
                    p = 1 - 1 / m;
                    double t = Math.Pow(Math.Log(1 / Math.Pow(p, 2), System.Math.E), 0.5);
                    // Same scheme as GetAprox1 with the longer rational form in a to f.
                    double zp = t - (a + b * t + c * t * t) / (1 + d * t + e * t * t + f * t * t * t);
                    return -zp;
                }
                else
                {
                    p = 1 / m;
                    double t = Math.Pow(Math.Log(1 / Math.Pow(p, 2), System.Math.E), 0.5);
                    double zp = t - (a + b * t + c * t * t) / (1 + d * t + e * t * t + f * t * t * t);
                    return zp;
                }
            }

            //Calcula la probabilidad de acuerdo a un determinado valor de Z
            public static double GetProb(double m, double s)
            {
                double resta;
                double p = 1 / s;
                if (1 / s <= 0.5)
                {
                    p = 1 / s;
                    double t = Math.Pow(Math.Log(1 / Math.Pow(p, 2), System.Math.E), 0.5);
                    double zp = t - (b0 + b1 * t) / (1 + b2 * t + b3 * Math.Pow(t, 2));
                    resta = m - zp;
                    // Adjusts p by 25% of itself toward the target z until within 0.0001; the
                    // fixed proportional step circles the target until it lands that close.
                    while (Math.Abs(resta) > 0.0001)
                    {
                        p = p - (resta / Math.Abs(resta) * (0.25 * p));
                        t = Math.Pow(Math.Log(1 / Math.Pow(p, 2), System.Math.E), 0.5);
                        zp = t - (b0 + b1 * t) / (1 + b2 * t + b3 * Math.Pow(t, 2));
                        resta = m - zp;
                    }
                    // The left branch returns the non-exceedance probability 1 - p, while the
                    // other branch returns p itself.
                    p = 1 - p;
                    return p;
                }
                else
                {
                    p = 1 - 1 / s;
                    double t = Math.Pow(Math.Log(1 / Math.Pow(p, 2), System.Math.E), 0.5);
                    double zp = t - (b0 + b1 * t) / (1 + b2 * t + b3 * Math.Pow(t, 2));
                    zp = -zp;
                    resta = m - zp;
                    while (Math.Abs(resta) > 0.0001)
                    {
                        p = p + (resta / Math.Abs(resta) * (0.25 * p));
                        t = Math.Pow(Math.Log(1 / Math.Pow(p, 2), System.Math.E), 0.5);
                        zp = t - (b0 + b1 * t) / (1 + b2 * t + b3 * Math.Pow(t, 2));
                        zp = -zp;
                        resta = m - zp;
                    }
                    return p;
                }
            }
        }
        #endregion Interpolacion Z(1-p)
    }
}
