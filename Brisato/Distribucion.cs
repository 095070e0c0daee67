/*
 * Fits one distribution, chosen by Tipo, to a SerieData sample inside the constructor. Estima
 * checks the sample and sets NumParametros and two closures: Acumulada gives the non-exceedance
 * probability of a value, and Cuantil gives the value for a return period T. Evalua then uses only
 * those closures to compute the fit error, efficiency, correlation and the Kolmogorov, Anderson
 * and chi-square statistics. Any exception or non-finite statistic is caught: ErroresSt gets the
 * message, the error measures are set to double.MaxValue and the efficiency measures to
 * double.MinValue, and GetExtrapol then returns NaN.
 */
using System;
using System.Linq;
using MathLib;

namespace Brisato
{
    /// <summary>
    /// Distribución ajustada a una muestra por el método que nombra su tipo: momentos (sin sufijo o
    /// PM), máxima verosimilitud (MV), momentos L (ML), mínimos cuadrados (MC), máxima entropía (ME);
    /// las "Doble" son mezclas de dos poblaciones con probabilidad P de la primera. Calcula el error
    /// estándar de ajuste y los estadísticos de bondad de ajuste sobre la muestra.
    /// </summary>
    public class Distribucion
    {
        #region Variables
        public Distribuciones Tipo;
        /// <summary>
        /// Standard error of fit, sqrt(sum of squared differences / (n − NumParametros)), set by
        /// Evalua.
        /// </summary>
        public double Error;
        public double KolmogorovD;
        public double AndersonD;
        public double JiCuadrado;
        /// <summary>
        /// Nash–Sutcliffe efficiency, 1 − SSE/SST.
        /// </summary>
        public double NS;
        /// <summary>
        /// Square of the correlation between the observed values and the quantiles computed for
        /// them.
        /// </summary>
        public double CoefCalib;
        /// <summary>
        /// Empty means the fit succeeded. GetExtrapol checks this before calling Cuantil, which may
        /// be unset after a failure.
        /// </summary>
        public string ErroresSt = "";
        /// <summary>
        /// Set by Estima: 1 to 3 for single distributions and 5 for the two-population mixtures.
        /// Evalua subtracts it from n.
        /// </summary>
        public int NumParametros;

        SerieData Serie;
        int Decimales;
        /// <summary>
        /// Iteration setting passed only to the solvers of the mixed distributions. The short
        /// constructor uses 5.
        /// </summary>
        int Tiempo = 5;
        /// <summary>
        /// Relative bisection tolerance for Gumbel fits, multiplied by the standard deviation. 0
        /// means 1e-9.
        /// </summary>
        double Precision1;
        /// <summary>
        /// When above 0, it is passed on to the mixture quantile solvers. Otherwise the overloads
        /// without it are used.
        /// </summary>
        double Precision2;
        /// <summary>
        /// Non-exceedance probability of a value, built by Estima and used by the goodness-of-fit
        /// tests.
        /// </summary>
        Func<double, double> Acumulada;
        /// <summary>
        /// Value for a return period T in years. Each closure keeps its own fitted parameters.
        /// </summary>
        Func<double, double> Cuantil;
        const double Euler = 0.5772156649;
        #endregion

        /// <summary>
        /// Both precisions 0 and iteration setting 5.
        /// </summary>
        public Distribucion(SerieData serie, Distribuciones tipo, int decimales)
            : this(serie, tipo, decimales, 0, 0, 5)
        {
        }

        public Distribucion(SerieData serie, Distribuciones tipo, int decimales, double precision1, double precision2, int tiempo)
        {
            Serie = serie;
            Tipo = tipo;
            Decimales = decimales;
            Precision1 = precision1;
            Precision2 = precision2;
            Tiempo = tiempo;
            try
            {
                // Estima must run first, because Evalua calls the closures it sets. Only Error is
                // tested for infinity, and the other three statistics only for NaN.
                Estima();
                Evalua();
                if (double.IsNaN(Error) || double.IsInfinity(Error) || double.IsNaN(KolmogorovD)
                    || double.IsNaN(JiCuadrado) || double.IsNaN(AndersonD))
                    throw new ArithmeticException("el ajuste no da valores finitos (N = " + serie.N + ")");
            }
            catch (Exception e)
            {
                // The message is prefixed with the name GetNameDi gives for the type.
                ErroresSt = AplicaDistribucionF.GetNameDi(tipo) + ": " + e.Message;
                Error = KolmogorovD = AndersonD = JiCuadrado = double.MaxValue;
                NS = CoefCalib = double.MinValue;
            }
        }

        /// <summary>
        /// Valor con periodo de retorno T (años).
        /// </summary>
        public double GetExtrapol(int periodoRetorno)
        {
            return GetExtrapol((double)periodoRetorno);
        }

        public double GetExtrapol(double periodoRetorno)
        {
            // After a failed fit, this returns NaN instead of calling Cuantil.
            return ErroresSt == "" ? Cuantil(periodoRetorno) : double.NaN;
        }

        #region Estimación de parámetros
        void Estima()
        {
            // Fewer than 3 data are rejected. Mean, deviation, skew and the logs y are computed
            // once for every type. y holds NaN or −Infinity for values ≤ 0, and types that use
            // logs check Positivos first.
            double[] x = Serie.Datos;
            if (Serie.N < 3) throw new ArgumentException("la serie tiene " + Serie.N + " datos; no alcanza para estimar los parámetros");
            double m = Estadistica.GetMedia(x);
            double s = Estadistica.GetDesvEst(x);
            double g = Estadistica.GetSesgo(x);
            double[] y = x.Select(v => Math.Log(v)).ToArray();
            bool positivos = x.All(v => v > 0);
            switch (Tipo)
            {
                case Distribuciones.Normal:
                    Normal(m, s);
                    break;
                case Distribuciones.Normal_ML:
                    {
                        MomentosL l = new MomentosL(Serie);
                        // Normal by L-moments: mean λ1 and σ = √π·λ2. For example, λ2 = 2 gives σ
                        // ≈ 3.545.
                        Normal(l.Landa1, Math.Sqrt(Math.PI) * l.Landa2);
                    }
                    break;
                case Distribuciones.LogNormal_2p:
                case Distribuciones.LogNormal_2p_MV:
                case Distribuciones.LogNormal_2p_Stigth:
                    {
                        Positivos(positivos);
                        double[] p = LogNormal2p(x, Tipo);
                        NumParametros = 2;
                        // The CDF is 0 for v ≤ 0, and the quantile is exp(μ + σ·z) with z from
                        // GetAprox2(T).
                        Acumulada = v => v <= 0 ? 0 : FuncionesDeDistribucion.DistLogNAcum(v, p[0], p[1]);
                        Cuantil = T => Math.Exp(p[0] + p[1] * Probablidad_Aproximation.GetAprox2(T));
                    }
                    break;
                case Distribuciones.LogNormal_3p:
                    {
                        // Three-parameter lognormal by moments; it needs positive skew. For
                        // example, g = 1 gives w = 0.618, z = 0.2745/0.8518 = 0.322, σy =
                        // √ln(1.104) = 0.314 and lower bound x0 = m − s/z ≈ m − 3.10·s.
                        if (g <= 0) throw new ArgumentException("el sesgo no es positivo (" + Math.Round(g, 3) + ")");
                        double w = (-g + Math.Sqrt(g * g + 4)) / 2;
                        double z = (1 - Math.Pow(w, 2.0 / 3)) / Math.Pow(w, 1.0 / 3);
                        double sy = Math.Sqrt(Math.Log(z * z + 1));
                        double my = Math.Log(s / z) - sy * sy / 2;
                        LogNormal3p(m - s / z, my, sy);
                    }
                    break;
                case Distribuciones.LogNormal_3p_MV:
                    {
                        // Límite inferior por cuantiles (mínimo, mediana, máximo); media y
                        // desviación de ln(x - x0) por máxima verosimilitud.
                        double min = x.Min(), max = x.Max(), med = Estadistica.GetMedian(x);
                        // For example, min 10, max 100 and median 30 give (1000 − 900)/(110 − 60)
                        // = 2, which is below the minimum. The negated test also rejects NaN.
                        double x0 = (min * max - med * med) / (min + max - 2 * med);
                        if (!(x0 < min)) throw new ArgumentException("no hay límite inferior menor que el mínimo");
                        double[] yl = x.Select(v => Math.Log(v - x0)).ToArray();
                        double my = yl.Average();
                        // The deviation of ln(x − x0) is divided by n, not n − 1.
                        LogNormal3p(x0, my, Math.Sqrt(yl.Sum(v => (v - my) * (v - my)) / yl.Length));
                    }
                    break;
                case Distribuciones.LogNormal_2p_Doble:
                case Distribuciones.LogNormal_2p_MV_Doble:
                case Distribuciones.LogNormal_2p_Stigth_Doble:
                    {
                        Positivos(positivos);
                        // The mixture splits the sample by Poblaciones, fits each part with the
                        // matching single-population method and weights them by Serie.P. It counts
                        // five parameters: two per population plus P.
                        double[][] pob = Poblaciones();
                        Distribuciones t = Tipo == Distribuciones.LogNormal_2p_Doble ? Distribuciones.LogNormal_2p
                            : Tipo == Distribuciones.LogNormal_2p_MV_Doble ? Distribuciones.LogNormal_2p_MV : Distribuciones.LogNormal_2p_Stigth;
                        double[] p1 = LogNormal2p(pob[0], t), p2 = LogNormal2p(pob[1], t);
                        double P = Serie.P;
                        NumParametros = 5;
                        Acumulada = v => v <= 0 ? 0 : AjusteCurvas.Newton_RapsonLogNormal.GetProb(v, p1[0], p1[1], p2[0], p2[1], P);
                        // Precision2 above 0 picks the solver overload that takes it.
                        if (Precision2 > 0)
                            Cuantil = T => AjusteCurvas.Newton_RapsonLogNormal.Newton_RapsonLN(p1[0], p1[1], p2[0], p2[1], P, T, Tiempo, Precision2);
                        else
                            Cuantil = T => AjusteCurvas.Newton_RapsonLogNormal.Newton_RapsonLN(p1[0], p1[1], p2[0], p2[1], P, T, Tiempo);
                    }
                    break;
                case Distribuciones.Gumbel:
                case Distribuciones.Gumbel_MC:
                case Distribuciones.Gumbel_MV:
                case Distribuciones.Gumbel_ML:
                case Distribuciones.Gumbel_ME:
                    {
                        // Gumbel returns location then scale, and the same two numbers feed both
                        // the CDF and the extrapolation.
                        double[] p = Gumbel(x, Tipo);
                        NumParametros = 2;
                        Acumulada = v => FuncionesDeDistribucion.DistGumb(v, p[0], p[1]);
                        Cuantil = T => AjusteCurvas.Newton_RapsonDGumbel.GetExtrapol(T, p[0], p[1]);
                    }
                    break;
                case Distribuciones.Gumbel_Doble_Momentos:
                case Distribuciones.Gumbel_Doble_MC:
                case Distribuciones.Gumbel_Doble_MV:
                case Distribuciones.Gumbel_Doble_ML:
                    {
                        double[][] pob = Poblaciones();
                        // Maps each Gumbel mixture type to the single method used on each
                        // population.
                        Distribuciones t = Tipo == Distribuciones.Gumbel_Doble_Momentos ? Distribuciones.Gumbel
                            : Tipo == Distribuciones.Gumbel_Doble_MC ? Distribuciones.Gumbel_MC
                            : Tipo == Distribuciones.Gumbel_Doble_MV ? Distribuciones.Gumbel_MV : Distribuciones.Gumbel_ML;
                        double[] p1 = Gumbel(pob[0], t), p2 = Gumbel(pob[1], t);
                        double P = Serie.P;
                        NumParametros = 5;
                        Acumulada = v => FuncionesDeDistribucion.DobleGumbelProb(v, p1[0], p1[1], p2[0], p2[1], P);
                        if (Precision2 > 0)
                            Cuantil = T => AjusteCurvas.Newton_RapsonDGumbel.Newton_RapsonDGumbe(p1[0], p1[1], p2[0], p2[1], P, T, Tiempo, Precision2);
                        else
                            Cuantil = T => AjusteCurvas.Newton_RapsonDGumbel.Newton_RapsonDGumbe(p1[0], p1[1], p2[0], p2[1], P, T, Tiempo);
                    }
                    break;
                case Distribuciones.Gamma_2p:
                    // Gamma by moments, passed as origin 0, scale s²/m and shape m²/s². For
                    // example, m = 50 and s = 20 give scale 8 and shape 6.25.
                    PearsonIII(0, s * s / m, m * m / (s * s), 2);
                    break;
                case Distribuciones.Gamma_2p_MV:
                    {
                        Positivos(positivos);
                        // Gamma2pMV returns shape then scale, so the order is swapped for
                        // PearsonIII.
                        double[] p = Gamma2pMV(x, 0);
                        PearsonIII(0, p[1], p[0], 2);
                    }
                    break;
                case Distribuciones.Gamma_2p_ML:
                    {
                        MomentosL l = new MomentosL(Serie);
                        // t is the L-CV, and the shape comes from a rational approximation in two
                        // ranges. For example, t = 0.3 gives z = 0.2827, a = 0.9129/0.2785 ≈ 3.28
                        // and scale λ1/a.
                        double t = l.Landa2 / l.Landa1, a;
                        if (t < 0.5)
                        {
                            double z = Math.PI * t * t;
                            a = (1 - 0.3080 * z) / (z - 0.05812 * z * z + 0.01765 * z * z * z);
                        }
                        else
                        {
                            double z = 1 - t;
                            a = (0.7213 * z - 0.5947 * z * z) / (1 - 2.1817 * z + 1.2113 * z * z);
                        }
                        PearsonIII(0, l.Landa1 / a, a, 2);
                    }
                    break;
                case Distribuciones.Gamma_3p:
                    {
                        // For example, g = 1, s = 10 and m = 50 give a = 4, b = 5 and origin 30.
                        // Negative skew gives negative b, and g = 0 makes a infinite, which
                        // PearsonIII rejects.
                        double a = 4 / (g * g), b = s * g / 2;
                        PearsonIII(m - a * b, b, a, 3);
                    }
                    break;
                case Distribuciones.Gamma_3p_MV:
                    {
                        double[] p = PearsonIIIMV(x, g);
                        PearsonIII(p[0], p[1], p[2], 3);
                    }
                    break;
                case Distribuciones.Gamma_3p_ML:
                    {
                        MomentosL l = new MomentosL(Serie);
                        // Shape from the absolute L-skewness t3 in two ranges. The standard
                        // deviation comes from λ2 and a gamma-function ratio, and the sign of t3
                        // carries into the scale.
                        double t3 = l.Landa3 / l.Landa2, at = Math.Abs(t3), a;
                        if (at < 1.0 / 3)
                        {
                            double z = 3 * Math.PI * t3 * t3;
                            a = (1 + 0.2906 * z) / (z + 0.1882 * z * z + 0.0442 * z * z * z);
                        }
                        else
                        {
                            double z = 1 - at;
                            a = (0.36067 * z - 0.59567 * z * z + 0.25361 * z * z * z) / (1 - 2.78861 * z + 2.56096 * z * z - 0.77045 * z * z * z);
                        }
                        double sd = l.Landa2 * Math.Sqrt(Math.PI * a) * Math.Exp(FuncionesDeDistribucion.LnGamma(a) - FuncionesDeDistribucion.LnGamma(a + 0.5));
                        double b = Math.Sign(t3) * sd / Math.Sqrt(a);
                        PearsonIII(l.Landa1 - a * b, b, a, 3);
                    }
                    break;
                case Distribuciones.Exponencial_1p:
                    NumParametros = 1;
                    // One-parameter exponential: mean m. For example, m = 20 and T = 100 give
                    // 20·ln 100 ≈ 92.1.
                    Acumulada = v => v <= 0 ? 0 : FuncionesDeDistribucion.DistExpo1p(v, 1 / m);
                    Cuantil = T => m * Math.Log(T);
                    break;
                case Distribuciones.Exponencial_2p:
                case Distribuciones.Exponencial_2p_MV:
                    {
                        // The origin is m − s by moments or the sample minimum by MV, the scale is
                        // m − x0, and the quantile is x0 + b·ln T. The CDF is taken as the
                        // complement of what DistExpo2p returns.
                        double x0 = Tipo == Distribuciones.Exponencial_2p ? m - s : x.Min();
                        double b = m - x0;
                        NumParametros = 2;
                        Acumulada = v => v <= x0 ? 0 : 1 - FuncionesDeDistribucion.DistExpo2p(v, x0, b);
                        Cuantil = T => x0 + b * Math.Log(T);
                    }
                    break;
                case Distribuciones.Frechet:
                    {
                        Positivos(positivos);
                        // Fréchet: Gumbel moment parameters of ln x. Its extrapolation is
                        // exponentiated back to the original scale.
                        double[] p = Gumbel(y, Distribuciones.Gumbel);
                        NumParametros = 2;
                        Acumulada = v => v <= 0 ? 0 : FuncionesDeDistribucion.DistFrechet(v, p[0], p[1]);
                        Cuantil = T => Math.Exp(AjusteCurvas.Secante_Frechet_D.GetExtrapol(T, p[0], p[1]));
                    }
                    break;
                case Distribuciones.Frechet_Doble:
                    {
                        Positivos(positivos);
                        double[][] pob = Poblaciones();
                        // Each population is log-transformed before its own Gumbel moment fit.
                        double[] p1 = Gumbel(pob[0].Select(v => Math.Log(v)).ToArray(), Distribuciones.Gumbel);
                        double[] p2 = Gumbel(pob[1].Select(v => Math.Log(v)).ToArray(), Distribuciones.Gumbel);
                        double P = Serie.P;
                        NumParametros = 5;
                        Acumulada = v => v <= 0 ? 0 : AjusteCurvas.Secante_Frechet_D.GetProb(v, p1[0], p1[1], p2[0], p2[1], P);
                        if (Precision2 > 0)
                            Cuantil = T => AjusteCurvas.Secante_Frechet_D.Secante_Frechet(p1[0], p1[1], p2[0], p2[1], P, T, Tiempo, Precision2);
                        else
                            Cuantil = T => AjusteCurvas.Secante_Frechet_D.Secante_Frechet(p1[0], p1[1], p2[0], p2[1], P, T, Tiempo);
                    }
                    break;
                case Distribuciones.Log_Person_TipoIII:
                case Distribuciones.Log_Person_TipoIII_MV:
                    {
                        Positivos(positivos);
                        // Log-Pearson III works on y = ln x, by moments or by PearsonIIIMV. The
                        // closures PearsonIII builds are kept in fy and qy before reassignment, so
                        // the new lambdas call the log-space versions instead of themselves.
                        double gy = Estadistica.GetSesgo(y), my = y.Average(), sy = Estadistica.GetDesvEst(y);
                        double[] p;
                        if (Tipo == Distribuciones.Log_Person_TipoIII)
                        {
                            double a = 4 / (gy * gy), b = sy * gy / 2;
                            p = new[] { my - a * b, b, a };
                        }
                        else p = PearsonIIIMV(y, gy);
                        PearsonIII(p[0], p[1], p[2], 3);
                        Func<double, double> fy = Acumulada, qy = Cuantil;
                        Acumulada = v => v <= 0 ? 0 : fy(Math.Log(v));
                        Cuantil = T => Math.Exp(qy(T));
                    }
                    break;
                case Distribuciones.GVE:
                    {
                        MomentosL l = new MomentosL(Serie);
                        // GEV by L-moments with a polynomial approximation of the shape k. For
                        // example, τ3 = 0.3 gives c = 0.6061 − 0.6309 = −0.0249 and k ≈ −0.194.
                        double c = 2 / (3 + l.Landa3 / l.Landa2) - Math.Log(2) / Math.Log(3);
                        double k = 7.8590 * c + 2.9554 * c * c;
                        double a = l.Landa2 * k / ((1 - Math.Pow(2, -k)) * Math.Exp(FuncionesDeDistribucion.LnGamma(1 + k)));
                        double u = l.Landa1 - a * (1 - Math.Exp(FuncionesDeDistribucion.LnGamma(1 + k))) / k;
                        NumParametros = 3;
                        Acumulada = v =>
                        {
                            double b = 1 - k * (v - u) / a;
                            // Outside the support, the result is 1 when k > 0, because there is an
                            // upper bound, and 0 otherwise.
                            if (b <= 0) return k > 0 ? 1 : 0;
                            return Math.Exp(-Math.Pow(b, 1 / k));
                        };
                        // The quantile uses the non-exceedance probability 1 − 1/T.
                        Cuantil = T => u + a / k * (1 - Math.Pow(-Math.Log(1 - 1.0 / T), k));
                    }
                    break;
                case Distribuciones.Goodrich:
                    {
                        // F(x) = 1 - exp(-a (x - x1)^(1/n)): la forma c = 1/n sale del sesgo, la
                        // escala y el origen de la media y la desviación.
                        Func<double, double> sesgo = c =>
                        {
                            // Skew of the shape parameter c from three gamma-function values.
                            double g1 = Math.Exp(FuncionesDeDistribucion.LnGamma(1 + 1 / c)), g2 = Math.Exp(FuncionesDeDistribucion.LnGamma(1 + 2 / c)), g3 = Math.Exp(FuncionesDeDistribucion.LnGamma(1 + 3 / c));
                            return (g3 - 3 * g1 * g2 + 2 * g1 * g1 * g1) / Math.Pow(g2 - g1 * g1, 1.5);
                        };
                        double lo = 0.3, hi = 50;
                        // The bisection sets lo = c while the skew is still above g, so it takes
                        // skew as decreasing in c over [0.3, 50]. Targets outside that range are
                        // rejected, and 100 halvings narrow the shape.
                        if (g > sesgo(lo) || g < sesgo(hi)) throw new ArgumentException("sesgo fuera del intervalo de la distribución (" + Math.Round(g, 3) + ")");
                        for (int i = 0; i < 100; i++)
                        {
                            double c = (lo + hi) / 2;
                            if (sesgo(c) > g) lo = c; else hi = c;
                        }
                        double cf = (lo + hi) / 2;
                        double G1 = Math.Exp(FuncionesDeDistribucion.LnGamma(1 + 1 / cf)), G2 = Math.Exp(FuncionesDeDistribucion.LnGamma(1 + 2 / cf));
                        // Scale and origin match the sample deviation and mean for the chosen
                        // shape cf.
                        double esc = s / Math.Sqrt(G2 - G1 * G1);
                        double x1 = m - esc * G1;
                        NumParametros = 3;
                        Acumulada = v => v <= x1 ? 0 : 1 - Math.Exp(-Math.Pow((v - x1) / esc, cf));
                        Cuantil = T => x1 + esc * Math.Pow(Math.Log(T), 1 / cf);
                    }
                    break;
                default:
                    // Any type not handled above ends the fit through the constructor's catch.
                    throw new ArgumentException("distribución desconocida");
            }
        }

        /// <summary>
        /// Shared by the moment and L-moment normal fits, which differ only in the mean and
        /// deviation they pass.
        /// </summary>
        void Normal(double media, double desv)
        {
            NumParametros = 2;
            Acumulada = v => FuncionesDeDistribucion.DistNormalAcumulada(v, media, desv);
            Cuantil = T => media + desv * Probablidad_Aproximation.GetAprox2(T);
        }

        void LogNormal3p(double x0, double my, double sy)
        {
            NumParametros = 3;
            Acumulada = v => v <= x0 ? 0 : FuncionesDeDistribucion.DistLogNormalAcum3p(v, my, sy, x0);
            Cuantil = T => x0 + Math.Exp(my + sy * Probablidad_Aproximation.GetAprox2(T));
        }

        /// <summary>
        /// Pearson III de origen x0, escala b (negativa si el sesgo es negativo) y forma a. Los
        /// cuantiles salen del factor de frecuencia de Wilson-Hilferty.
        /// </summary>
        void PearsonIII(double x0, double b, double a, int np)
        {
            // The negated test on a also rejects NaN. The mean, deviation and skew rebuilt here
            // feed the quantile. For example, a = 4, b = 5 and x0 = 30 give 50, 10 and 1.
            if (!(a > 0) || double.IsInfinity(a) || b == 0 || double.IsNaN(b)) throw new ArgumentException("parámetros fuera de intervalo");
            NumParametros = np;
            double media = x0 + a * b, desv = Math.Abs(b) * Math.Sqrt(a), g = Math.Sign(b) * 2 / Math.Sqrt(a);
            // With negative scale, the gamma is mirrored about x0.
            if (b > 0)
                Acumulada = v => v <= x0 ? 0 : FuncionesDeDistribucion.DistGammaAcumulada(v - x0, b, a, 0);
            else
                Acumulada = v => v >= x0 ? 1 : 1 - FuncionesDeDistribucion.DistGammaAcumulada(x0 - v, -b, a, 0);
            Cuantil = T =>
            {
                double z = Probablidad_Aproximation.GetAprox2(T);
                // Wilson–Hilferty factor. For example, g = 1 and z = 2.326 give k = 2·(1.3599³ −
                // 1) ≈ 3.03, so the quantile is 50 + 10·3.03 ≈ 80.3.
                double k = 2 / g * (Math.Pow(1 + g * z / 6 - g * g / 36, 3) - 1);
                return media + desv * k;
            };
        }

        static void Positivos(bool positivos)
        {
            if (!positivos) throw new ArgumentException("la serie tiene valores no positivos");
        }

        double[][] Poblaciones()
        {
            // The round(N·P) smallest values form the first population. For example, N = 30 and P
            // = 0.7 give 21 and 9. Math.Round rounds halves to even, so N = 25 and P = 0.5 give
            // 12.
            double[] asc = Serie.Datos.OrderBy(v => v).ToArray();
            int n1 = (int)Math.Round(Serie.N * Serie.P);
            if (n1 < 2 || Serie.N - n1 < 2) throw new ArgumentException("con P = " + Math.Round(Serie.P, 3) + " una población queda con menos de 2 datos");
            return new[] { asc.Take(n1).ToArray(), asc.Skip(n1).ToArray() };
        }

        double[] LogNormal2p(double[] x, Distribuciones t)
        {
            // This variant works from the arithmetic mean and deviation: σy² = ln(1 + s²/m²) and
            // μy = ln m − σy²/2. The others use log-space moments, dividing by n for MV and by n −
            // 1 otherwise.
            if (t == Distribuciones.LogNormal_2p_Stigth)
            {
                double m = x.Average(), s = Estadistica.GetDesvEst(x);
                double sy2 = Math.Log(1 + s * s / (m * m));
                return new[] { Math.Log(m) - sy2 / 2, Math.Sqrt(sy2) };
            }
            double[] y = x.Select(v => Math.Log(v)).ToArray();
            double my = y.Average();
            double d = t == Distribuciones.LogNormal_2p_MV ? y.Length : y.Length - 1;
            return new[] { my, Math.Sqrt(y.Sum(v => (v - my) * (v - my)) / d) };
        }

        /// <summary>
        /// Gumbel (ubicación u, escala alfa) por el método del tipo dado.
        /// </summary>
        double[] Gumbel(double[] x, Distribuciones t)
        {
            double m = x.Average(), s = Estadistica.GetDesvEst(x), a;
            int n = x.Length;
            // Stopping width for both bisections, relative to the deviation.
            double tol = Precision1 > 0 ? Precision1 * s : 1e-9 * s;
            switch (t)
            {
                case Distribuciones.Gumbel_MC:
                    {
                        double[] des = x.OrderByDescending(v => v).ToArray();
                        // The sample is sorted descending, and the value at rank i + 1 gets
                        // reduced variate −ln(−ln(1 − (i + 1)/(n + 1))). The fit's B is returned
                        // as location and A as scale.
                        double[] yr = des.Select((v, i) => -Math.Log(-Math.Log(1 - (i + 1.0) / (n + 1)))).ToArray();
                        AjusteCurvas.MinimosCuadrados mc = new AjusteCurvas.MinimosCuadrados(yr, des);
                        return new[] { mc.B, mc.A };
                    }
                case Distribuciones.Gumbel_MV:
                    {
                        // Máxima verosimilitud: alfa = media - suma(x e^(-x/alfa)) / suma(e^(-x/alfa)).
                        double min = x.Min();
                        Func<double, double> f = al =>
                        {
                            double se = 0, sx = 0;
                            // Exponents are shifted by the minimum so the exponentials do not
                            // underflow, and the shift cancels in the ratio. The root lies between
                            // s/100 and 10·s.
                            foreach (double v in x) { double e = Math.Exp(-(v - min) / al); se += e; sx += v * e; }
                            return sx / se + al - m;
                        };
                        a = Biseccion(f, s / 100, 10 * s, tol);
                        // Location is min − α·ln(mean of the shifted exponentials), which undoes
                        // the shift.
                        double sm = x.Sum(v => Math.Exp(-(v - min) / a)) / n;
                        return new[] { min - a * Math.Log(sm), a };
                    }
                case Distribuciones.Gumbel_ML:
                    {
                        // A new SerieData is built because x may be one population of a mixture. α
                        // = λ2/ln 2 and u = λ1 − 0.5772·α.
                        MomentosL l = new MomentosL(new SerieData(x, Decimales, Serie.P));
                        a = l.Landa2 / Math.Log(2);
                        return new[] { l.Landa1 - Euler * a, a };
                    }
                case Distribuciones.Gumbel_ME:
                    {
                        // Máxima entropía: media de e^(-(x-u)/alfa) igual a 1 con u = media - 0.5772 alfa.
                        Func<double, double> f = al => Math.Log(x.Sum(v => Math.Exp(-(v - m) / al)) / n) - Euler;
                        // The interval ends are passed as (10·s, s/100), so f is taken as negative
                        // at 10·s, as Biseccion expects of its first end.
                        a = Biseccion(f, 10 * s, s / 100, tol);
                        return new[] { m - Euler * a, a };
                    }
                default:
                    // For example, s = 10 and m = 50 give α = 7.797 and u = 50 − 4.50 = 45.50.
                    a = Math.Sqrt(6) * s / Math.PI;
                    return new[] { m - Euler * a, a };
            }
        }

        /// <summary>
        /// Raíz de f entre a (f negativa) y b (f positiva).
        /// </summary>
        static double Biseccion(Func<double, double> f, double a, double b, double tol)
        {
            // At most 200 halvings, or fewer once the width drops to tol. The signs at the ends
            // are not checked, and the midpoint is returned.
            for (int i = 0; i < 200 && Math.Abs(b - a) > tol; i++)
            {
                double c = (a + b) / 2;
                if (f(c) < 0) a = c; else b = c;
            }
            return (a + b) / 2;
        }

        /// <summary>
        /// Gamma de dos parámetros por máxima verosimilitud (aproximación de Thom) sobre x - x0:
        /// devuelve forma y escala.
        /// </summary>
        static double[] Gamma2pMV(double[] x, double x0)
        {
            double m = x.Average() - x0;
            // A = ln(mean) − mean(ln) of x − x0. For example, A = 0.1 gives shape (1 + 1.0646)/0.4
            // ≈ 5.16, and the scale is the mean divided by the shape.
            double A = Math.Log(m) - x.Average(v => Math.Log(v - x0));
            double a = (1 + Math.Sqrt(1 + 4 * A / 3)) / (4 * A);
            return new[] { a, m / a };
        }

        /// <summary>
        /// Pearson III por máxima verosimilitud: el origen maximiza la verosimilitud perfil
        /// (sección dorada) con forma y escala de máxima verosimilitud para cada origen. Devuelve
        /// origen, escala y forma; con sesgo negativo la escala es negativa.
        /// </summary>
        static double[] PearsonIIIMV(double[] x, double g)
        {
            // For negative skew, the data are mirrored so that the fit always has an origin below
            // the minimum, and the results are mirrored back at the end.
            double sg = g < 0 ? -1 : 1;
            double[] z = x.Select(v => sg * v).ToArray();
            double min = z.Min(), s = Estadistica.GetDesvEst(z);
            Func<double, double> logv = x0 =>
            {
                double[] p = Gamma2pMV(z, x0);
                return z.Sum(v => (p[0] - 1) * Math.Log(v - x0) - (v - x0) / p[1]) - z.Length * (p[0] * Math.Log(p[1]) + FuncionesDeDistribucion.LnGamma(p[0]));
            };
            // The golden-section search for the origin covers [min − 10·s, min − 0.001·s] for 100
            // steps.
            double a = min - 10 * s, b = min - 1e-3 * s, r = (Math.Sqrt(5) - 1) / 2;
            for (int i = 0; i < 100; i++)
            {
                double c = b - r * (b - a), d = a + r * (b - a);
                // Keeps the side with the larger log-likelihood, since this is a maximization.
                if (logv(c) > logv(d)) b = d; else a = c;
            }
            double o = (a + b) / 2;
            double[] q = Gamma2pMV(z, o);
            return new[] { sg * o, sg * q[1], q[0] };
        }

        #endregion

        #region Bondad de ajuste
        void Evalua()
        {
            double[] x = Serie.Datos;
            int n = Serie.N;
            double media = x.Average();
            double[] xc = new double[n];
            // Pairs the i-th value of Serie.Datos with the quantile at return period (n + 1)/(i +
            // 1), the Weibull position of rank i + 1. For example, n = 9 gives T = 10 for i = 0
            // and T ≈ 1.11 for i = 8.
            for (int i = 0; i < n; i++) xc[i] = Cuantil((n + 1.0) / (i + 1));
            double sc = 0, st = 0;
            for (int i = 0; i < n; i++)
            {
                sc += (x[i] - xc[i]) * (x[i] - xc[i]);
                st += (x[i] - media) * (x[i] - media);
            }
            Error = Math.Sqrt(sc / (n - NumParametros));
            NS = 1 - sc / st;
            double mc = xc.Average(), sxy = 0, sxx = 0, syy = 0;
            for (int i = 0; i < n; i++)
            {
                sxy += (x[i] - media) * (xc[i] - mc);
                sxx += (x[i] - media) * (x[i] - media);
                syy += (xc[i] - mc) * (xc[i] - mc);
            }
            CoefCalib = sxy * sxy / (sxx * syy);

            double[] asc = x.OrderBy(v => v).ToArray();
            // Probabilities are clamped to [1e-12, 1 − 1e-12] so the Anderson logs stay finite.
            double[] F = asc.Select(v => Math.Min(Math.Max(Acumulada(v), 1e-12), 1 - 1e-12)).ToArray();
            KolmogorovD = 0;
            double ad = 0;
            for (int i = 0; i < n; i++)
            {
                // D is the largest gap of the empirical step above or below F at each sorted
                // value. The Anderson sum pairs the i-th smallest value with the i-th largest.
                KolmogorovD = Math.Max(KolmogorovD, Math.Max((i + 1.0) / n - F[i], F[i] - (double)i / n));
                ad += (2 * i + 1) * (Math.Log(F[i]) + Math.Log(1 - F[n - 1 - i]));
            }
            AndersonD = -n - ad / n;

            // Ji cuadrada con clases de igual ancho entre el mínimo y el máximo (las extremas abiertas).
            int k = Math.Max(3, (int)Math.Round(1 + 3.322 * Math.Log10(n)));
            double ancho = (asc[n - 1] - asc[0]) / k, Fa = 0;
            JiCuadrado = 0;
            for (int j = 1; j <= k; j++)
            {
                double lim = asc[0] + j * ancho;
                double Fb = j == k ? 1 : Acumulada(lim);
                // The first class includes the minimum, middle classes are (lim − ancho, lim] and
                // the last takes everything above its lower edge with F = 1. Expected counts are
                // floored at 1e-12 to avoid division by zero.
                int obs = j == k ? asc.Count(v => v > lim - ancho) : asc.Count(v => v <= lim && (j == 1 || v > lim - ancho));
                double esp = Math.Max(n * (Fb - Fa), 1e-12);
                JiCuadrado += (obs - esp) * (obs - esp) / esp;
                Fa = Fb;
            }
        }
        #endregion
    }
}
