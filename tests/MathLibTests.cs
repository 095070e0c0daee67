using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Threading.Tasks;
using MathLib;
using MathLib.Geometria;
using Xunit;

namespace Climatologia.Tests
{
    public class MathLibTests
    {
        static readonly double[] Años = Enumerable.Range(2001, 12).Select(a => (double)a).ToArray();
        // Sin tendencia: media 12.958, mediana 12.75; signos sobre la media + + - + - + + - + - - -
        static readonly double[] SerieA = { 13, 16, 8, 14, 10, 15, 17, 11, 18, 12.5, 12, 9 };
        // Con un salto de 10 a 20 a la mitad
        static readonly double[] SerieB = { 8, 9, 10, 10.5, 11, 12, 18, 19, 20, 20.5, 21, 22 };

        [Fact]
        public void ConsistenciaDeUnaSerie()
        {
            Consistencia a = new Consistencia(Años, SerieA);
            // Helmert: 4 pares con el mismo signo y 7 cambios; 4 - 7 <= raíz(11)
            Assert.Equal(4, a.HelmartAn.s);
            Assert.Equal(7, a.HelmartAn.c);
            Assert.Equal(12.75, a.HelmartAn.mediana);
            // Secuencias: 7 cambios respecto a la mediana, entre 5 y 8
            Assert.Equal(7, a.SecuenciasA.u);
            // Mann-Kendall: suma de signo(x_i - x_j), i < j, es 4; Var(S) = 12*11*29/18
            Assert.Equal(4, a.TKendall.S);
            Assert.Equal(212.6667, a.TKendall.VarS, 4);
            Assert.Equal(3 / Math.Sqrt(212.6667), a.TKendall.Zs, 4);
            // Anderson: r1 = -0.364, r2 = 0.247, r3 = -0.240, todos dentro de los límites
            Assert.Equal(0, a.TAnderson.errores);
            // t crítica al 5 %: gl 10 -> 2.228 (dos colas), 1.812 (una); Cramer gl 8 + 4 - 2 = 10, igual
            Assert.InRange(a.Tstudent.LimStudentDobleCola, 2.227, 2.229);
            Assert.InRange(a.Tstudent.LimStudentUnaCola, 1.811, 1.813);
            Assert.InRange(a.TCramer.LimStudentDobleCola, 2.227, 2.229);
            Assert.InRange(a.TCramer.LimStudentUnaCola, 1.811, 1.813);
            foreach (string r in new[] { a.HelmartAn.resultado, a.SecuenciasA.resultado, a.TKendall.resultado, a.TAnderson.resultado })
                Assert.Equal(Validaciones.NoFail, r);
            Assert.Equal("Acepta la Hipótesis", a.Tstudent.resultado);

            Consistencia b = new Consistencia(Años, SerieB);
            // Helmert S = 10, C = 1; un solo cambio respecto a la mediana; S de Mann-Kendall = -66, Z = -4.46;
            // r1, r2 y r3 (0.95, 0.89, 0.81) sobre el límite superior
            Assert.Equal(10, b.HelmartAn.s);
            Assert.Equal(1, b.SecuenciasA.u);
            Assert.Equal(-66, b.TKendall.S);
            Assert.Equal(3, b.TAnderson.errores);
            foreach (string r in new[] { b.HelmartAn.resultado, b.SecuenciasA.resultado, b.TKendall.resultado, b.TAnderson.resultado })
                Assert.Equal(Validaciones.Fail, r);
            Assert.Equal("No Acepta la Hipótesis", b.Tstudent.resultado);
        }

        [Fact]
        public void TablasDeConsistencia()
        {
            DataTable h = ConsistenciaGetTable.Helmert(Años, SerieA);
            Assert.Equal(4.0, (double)h.Rows[12][1]);
            Assert.Equal(7.0, (double)h.Rows[13][1]);
            Assert.Equal(7.0, (double)ConsistenciaGetTable.Secuencias(Años, SerieA).Rows[13][1]);
            // Por renglón, suma de signo(x_i - x_j) con j > i: 1, 6, -9, ...
            DataTable mk = ConsistenciaGetTable.ManKendall(Años, SerieA);
            Assert.Equal(new[] { 1.0, 6, -9 }, Enumerable.Range(0, 3).Select(i => (double)mk.Rows[i][2]));
            DataTable mk2 = ConsistenciaGetTable.ManKendallII(Años, SerieA, 3);
            int ultima = mk2.Columns.Count - 1;
            Assert.Equal(new[] { 1.0, 6, -9 }, Enumerable.Range(1, 3).Select(i => (double)mk2.Rows[i][ultima]));
            Assert.Equal(DBNull.Value, mk2.Rows[1][2]);
            // Anderson, rezago 1: límites (-1 -/+ 1.96 raíz(10)) / 11
            DataTable an = Consistencia.AndersonTable(Años, SerieA);
            Assert.Equal(3, an.Rows.Count);
            Assert.Equal(-0.364, (double)an.Rows[0][Titulos.rk]);
            Assert.Equal(-0.654, (double)an.Rows[0][Titulos.lower]);
            Assert.Equal(0.473, (double)an.Rows[0][Titulos.upper]);
            Assert.Equal(-0.364, (double)ConsistenciaGetTable.Anderson(Años, SerieA).Rows[0][1]);
            // Cramer: media 12.958, de los últimos 4 (30 %) 12.875, de los últimos 8 (60 %) 13.0625
            DataRow cr = ConsistenciaGetTable.Cramer(Años, SerieA).Rows[12];
            Assert.Equal(12.875, (double)cr[3], 4);
            Assert.Equal(13.0625, (double)cr[5], 4);
            // t-Student: mitades de 6, medias 12.667 y 13.25, t crítica gl 10 = 2.228
            DataTable ts = ConsistenciaGetTable.TStudent(Años, SerieA);
            Assert.Equal(12.6667, (double)ts.Rows[6][1], 4);
            Assert.InRange((double)ts.Rows[8][3], 2.227, 2.229);
        }

        [Fact]
        public void CramerComparaElUltimo60YEl30PorCiento()
        {
            Cramer a = new Cramer(Años, SerieA);
            Assert.Equal(13.0625, a.Qjm60, 4);
            Assert.Equal(12.875, a.Qjm30, 4);
            // Cuatro años de 30 y ocho de 10: el 60 % final queda muy por debajo de la media, tw1 = -2.507
            Cramer b = new Cramer(Años, new double[] { 30, 30, 30, 30, 10, 10, 10, 10, 10, 10, 10, 10 });
            Assert.Equal(-2.507, b.tw1, 3);
            Assert.StartsWith("NO aprueba", b.resultado);
        }

        [Fact]
        public void HelmertFallaTambienConDemasiadosCambios()
        {
            // 10, 20, 10, 20...: ninguna secuencia y 9 cambios, |S - C| = 9 > raíz(9)
            double[] alterna = Enumerable.Range(0, 10).Select(i => i % 2 == 0 ? 10.0 : 20).ToArray();
            Assert.Equal(Validaciones.Fail, new Helmert(Años, alterna).resultado);
        }

        [Fact]
        public void ManKendallNoCuentaLosEmpates()
        {
            // Mes seco: ceros salvo un 5 y un 3; los empates valen 0, S = -2 + 9 - 7 + 3 = 3
            double[] seco = { 0, 0, 5, 0, 0, 0, 0, 0, 3, 0, 0, 0 };
            ManKendall m = new ManKendall(Años, seco);
            Assert.Equal(3, m.S);
            Assert.Equal(Validaciones.NoFail, m.resultado);
            // Primer renglón: el 0 contra el 5 y el 3 (los demás ceros no cuentan)
            Assert.Equal(-2.0, (double)ConsistenciaGetTable.ManKendall(Años, seco).Rows[0][2]);
            DataTable mk2 = ConsistenciaGetTable.ManKendallII(Años, seco, 3);
            Assert.Equal(-2.0, (double)mk2.Rows[1][mk2.Columns.Count - 1]);
        }

        [Fact]
        public void PromediosMovilesSaltanLosHuecos()
        {
            double[] f = { 2000, 2001, 2002, 2004, 2005, 2006 }, d = { 1, 2, 3, 4, 5, 6 };
            var pm = Consistencia.PromMoviles(f, d, 2);
            Assert.Equal(new double[] { 2001, 2002, 2005, 2006 }, pm.Item1);
            Assert.Equal(new[] { 1.5, 2.5, 4.5, 5.5 }, pm.Item2);
            DataTable t = Consistencia.PromedMoviles(f, d, 2);
            Assert.Equal(6, t.Rows.Count);
            Assert.Equal(DBNull.Value, t.Rows[3][Titulos.Response]);
            Assert.Equal(4.5, (double)t.Rows[4][Titulos.Response]);
        }

        [Fact]
        public void FuncionesDeDistribucionDanLosValoresDeTabla()
        {
            // Normal: Phi(0.5) = 0.69146, Phi(-1) = 0.15866; N(10, 2) en 12 = Phi(1) = 0.84134
            Assert.Equal(0.69146, FuncionesDeDistribucion.DistNormalAcumulada(0.5, 0, 1), 4);
            Assert.Equal(0.15866, FuncionesDeDistribucion.DistNormalAcumulada(-1, 0, 1), 4);
            Assert.Equal(0.84134, FuncionesDeDistribucion.DistNormalAcumulada(12, 10, 2), 4);
            // Gamma: 0! = 1, 4! = 24, Gamma(5.5) = 52.343, Gamma(1.5) = raíz(pi)/2, Gamma(0.5) = raíz(pi); gamma de forma 1 es exponencial: 1 - e^-2
            Assert.Equal(1, FuncionesDeDistribucion.FGamma(1));
            Assert.Equal(24, FuncionesDeDistribucion.FGamma(5));
            Assert.Equal(52.343, FuncionesDeDistribucion.FGamma(5.5), 2);
            Assert.Equal(0.88623, FuncionesDeDistribucion.FGamma(1.5), 4);
            Assert.Equal(1.772454, FuncionesDeDistribucion.FGamma(0.5), 5);
            Assert.InRange(FuncionesDeDistribucion.DistGammaAcumulada(2, 1, 1), 0.862, 0.867);
            // t de Student, gl 10: P(T <= 2.228) = 0.975, P(|T| > 2.228) = 0.05, P(T <= -1.812) = 0.05
            Assert.Equal(0.975, FuncionesDeDistribucion.TStudentUnaColaIzq(2.228, 10, true), 3);
            Assert.Equal(0.05, FuncionesDeDistribucion.TStudentDobleCola(2.228, 10), 3);
            Assert.Equal(0.05, FuncionesDeDistribucion.TStudentUnaColaIzq(-1.812, 10, true), 3);
            Assert.Equal(2.228, FuncionesDeDistribucion.TStudentCritico(0.025, 10), 3);
        }

        [Fact]
        public void AcumuladasIntegranLaDensidad()
        {
            // Gumbel u = 50, alfa = 15 en 80: exp(-e^-2) = 0.8734; por momentos (media 10, desv 2: u = 9.1,
            // alfa = 1.56) en 12: exp(-e^(-2.9/1.56)) = 0.8557
            Assert.InRange(FuncionesDeDistribucion.DistGumbAcumulada(80, 50, 15), 0.868, 0.878);
            Assert.InRange(FuncionesDeDistribucion.DistGumbelAcumulada(80, 50, 15), 0.868, 0.878);
            Assert.Equal(0.8557, FuncionesDeDistribucion.Gumbel2p(12, 10, 2), 4);
            // Exponencial de lambda 0.5 en 2: 1 - e^-1 = 0.6321; de origen 2 y escala 4 en 10: 1 - e^-2
            Assert.InRange(FuncionesDeDistribucion.DistExpAcumulada(2, 0.5), 0.630, 0.634);
            Assert.Equal(0.86466, FuncionesDeDistribucion.DistExpAcumulada(10, 2, 4), 5);
            // Lognormal de origen 10 (mu 1, sigma 0.5) en su mediana 10 + e: 0.5
            Assert.InRange(FuncionesDeDistribucion.DistLogNormalAcum3pMV(10 + Math.E, 1, 0.5, 10), 0.495, 0.505);
            // Densidad gamma de origen 1, escala 2 y forma 2.5 en 3: 2^1.5 e^-1 / (2^2.5 Gamma(2.5))
            Assert.Equal(0.13837, FuncionesDeDistribucion.DistGamma(3, 2, 2.5, 1), 5);
        }

        [Fact]
        public void AndersonDarlingDeUnaMuestraNormal()
        {
            // A² = -n - (1/n) suma (2i-1)[ln F(x_i) + ln(1 - F(x_n+1-i))], media 3, s = 1.5811
            Assert.Equal(0.1436, BondadAjuste.AndersonDarling(new double[] { 1, 2, 3, 4, 5 }), 3);
            // La forma de tabla arma sus columnas sin repetir nombres
            DataTable t = new DataTable();
            t.Columns.Add("v", typeof(double));
            foreach (double v in new double[] { 1, 2, 3, 4, 5 }) t.Rows.Add(v);
            // y la devuelve: la columna ADJ suma -n (A² + n)
            DataTable r = BondadAjuste.AndersonDarling(t);
            Assert.Equal(5, r.Rows.Count);
            Assert.Equal(-5 * 5.1436, r.Rows.Cast<DataRow>().Sum(f => (double)f["ADJ"]), 2);
        }

        [Fact]
        public void VariableNormalParaUnPeriodoDeRetorno()
        {
            // z(0.99) = 2.3263, z(0.2) = -0.8416 (aproximaciones de Abramowitz y Stegun 26.2.22 y 26.2.23)
            Assert.InRange(FuncionesDeDistribucion.Probablidad_Aproximation.GetAprox1(100), 2.323, 2.329);
            Assert.InRange(FuncionesDeDistribucion.Probablidad_Aproximation.GetAprox2(100), 2.3258, 2.3268);
            Assert.InRange(AjusteCurvas.Probablidad_Aproximation.GetAprox1(1.25), -0.845, -0.838);
            Assert.InRange(AjusteCurvas.Probablidad_Aproximation.GetAprox2(1.25), -0.8421, -0.8411);
            Assert.Equal(0.99, AjusteCurvas.Probablidad_Aproximation.GetProb(2.326, 50), 3);
        }

        [Fact]
        public void DosPoblacionesDanElValorDelPeriodoDeRetorno()
        {
            // Raíces de a F1(x) + (1 - a) F2(x) = 1 - 1/T, halladas por bisección con las fórmulas cerradas
            Assert.Equal(31.709, AjusteCurvas.Newton_RapsonDGumbel.Newton_RapsonDGumbe(10, 2, 20, 3, 0.5, 100, 500), 2);
            Assert.Equal(24.442, AjusteCurvas.Secante_Frechet_D.Secante_Frechet(1, 0.3, 2, 0.4, 0.6, 50, 500), 1);
            Assert.Equal(10.905, AjusteCurvas.Newton_RapsonLogNormal.Newton_RapsonLN(1, 0.5, 2, 0.3, 0.5, 20, 500), 1);
        }

        [Fact]
        public async Task ElPlazoDeLasBusquedasSeCuentaEnMilisegundosTotales()
        {
            // Con tolerancia -1 la búsqueda no converge: debe rendirse al pasar el plazo de 1200 ms
            var f = Task.Run(() => AjusteCurvas.Secante_Frechet_D.Secante_Frechet(1, 0.3, 2, 0.4, 0.6, 50, 1200, -1));
            var l = Task.Run(() => AjusteCurvas.Newton_RapsonLogNormal.Newton_RapsonLN(1, 0.5, 2, 0.3, 0.5, 20, 1200, -1));
            Task ambas = Task.WhenAll(f, l);
            Assert.Same(ambas, await Task.WhenAny(ambas, Task.Delay(15000)));
            Assert.Equal(0, await f);
            Assert.Equal(1.1111111111111, await l);
        }

        [Fact]
        public void AjustesDeCurvas()
        {
            // y = 1 + 2x corta a y = 7 - 2x en (1.5, 4)
            var l1 = new AjusteCurvas.AjusteLineal(new[] { new PointF(0, 1), new PointF(1, 3), new PointF(2, 5) });
            var l2 = new AjusteCurvas.AjusteLineal(new List<double> { 0, 1 }, new List<double> { 7, 5 });
            Assert.Equal(1, l1.alfa, 6);
            Assert.Equal(2, l1.beta, 6);
            PointF c = l1.GetIntersec(l2);
            Assert.Equal(1.5, c.X, 5);
            Assert.Equal(4, c.Y, 5);
            // y = 2x²; y = 2e^x
            var p = new AjusteCurvas.AjustePotencial(new[] { new PointF(1, 2), new PointF(2, 8), new PointF(3, 18) });
            Assert.Equal(2, p.a, 5);
            Assert.Equal(2, p.b, 5);
            var e = new AjusteCurvas.AjusteExponencial(new[] { new PointF(0, 2), new PointF(1, (float)(2 * Math.E)), new PointF(2, (float)(2 * Math.E * Math.E)) });
            Assert.Equal(2 * Math.Exp(3), e.GetValue(3), 3);
            // x = 1..4, y = 2, 4, 3, 6: A = (4*43 - 10*15) / (4*30 - 100) = 1.1, B = (15 - 11) / 4 = 1
            double[] x = { 1, 2, 3, 4 }, y = { 2, 4, 3, 6 };
            var mc = new AjusteCurvas.MinimosCuadrados(x, y);
            Assert.Equal(1.1, mc.A, 6);
            Assert.Equal(6.5, mc.GetExtrap(5), 6);
            // x = -2..2, y = 1, 1, 3, 2, 3: A = 5/10, B = 2, residuos de suma 0 (sin corrección)
            var op = new AjusteCurvas.MinimosCuadradosOP(new double[] { -2, -1, 0, 1, 2 }, new double[] { 1, 1, 3, 2, 3 });
            Assert.Equal(0.5, op.A, 9);
            Assert.Equal(2, op.B, 9);
        }

        [Fact]
        public void ModelosDeIntensidad()
        {
            // Bell: P = (0.35 ln T + 0.76)(0.54 t^0.25 - 0.50) P60^2; T = 2 años, t = 60 min -> 1.0055 P60^2
            Assert.Equal(50.276, new AjusteCurvas.Bell(50).GetValue(2, 60), 2);
            // Chen: el término log(10^(2-F) T^(F-1)) vale 1 en T = 10 y F en T = 100; en 10 años y 60 min
            // la curva pasa (±5 %) por P60 / 60
            var ch = new AjusteCurvas.Cheng(0.4, 1.5, 60, 0);
            Assert.Equal(1.5, ch.GetValue(100, 30) / ch.GetValue(10, 30), 6);
            Assert.InRange(ch.GetValue(10, 60), 0.95, 1.05);
            // EK: P(t) = P24 (t/24)^(1-e): e = 0.5, t = 6 h -> P24 / 2
            Assert.Equal(50, new AjusteCurvas.ModeloEK(100, 0.5).GetValue(6), 6);
        }

        [Fact]
        public void CorrelacionYAutocorrelacion()
        {
            // Sxy = 6, Sxx = 10, Syy = 6: r = 6 / raíz(60)
            Assert.Equal(6 / Math.Sqrt(60), CalculaCorrelacionL.CalculaCorrelacionAp(new double[] { 1, 2, 3, 4, 5 }, new double[] { 2, 4, 5, 4, 5 }), 6);
            // Rezago 1 de 1,3,2,4,3,5: r de (3,2,4,3,5) con (1,3,2,4,3) = -0.2 / 5.2
            Assert.Equal(-0.2 / 5.2, CalculaCorrelacionL.GetAutocorrelacionUna(new double[] { 1, 3, 2, 4, 3, 5 }, 1), 6);
        }

        [Fact]
        public void GeometriaPlana()
        {
            Assert.Equal(5, FuncionesBasic.GetDist(new PointF(0, 0), new PointF(3, 4)), 6);
            var cuadro = new List<PointF> { new PointF(0, 0), new PointF(2, 0), new PointF(2, 2), new PointF(0, 2) };
            Assert.True(FuncionesBasic.IsInside(cuadro, new PointF(1, 1)));
            Assert.False(FuncionesBasic.IsInside(cuadro, new PointF(3, 1)));
            // Circunferencia por (0,0), (1,0), (0,1): centro (0.5, 0.5), radio 0.707
            Assert.True(FuncionesBasic.IsInCircle(new PointF(0.9f, 0.9f), new PointF(0, 0), new PointF(1, 0), new PointF(0, 1)));
            Assert.False(FuncionesBasic.IsInCircle(new PointF(1.1f, 1.1f), new PointF(0, 0), new PointF(1, 0), new PointF(0, 1)));
            // Área 4 del cuadrado: negativa en sentido antihorario, positiva en horario
            Assert.Equal(-4, Poligonos.GetArea(new List<double> { 0, 2, 2, 0 }, new List<double> { 0, 0, 2, 2 }), 6);
            Assert.Equal(4, Poligonos.GetArea(new List<double> { 0, 0, 2, 2 }, new List<double> { 0, 2, 2, 0 }), 6);
            // Figura en L (anillo cerrado como en un shapefile): 2x2 menos la esquina 1x1 = 3
            var lx = new List<double> { 0, 2, 2, 1, 1, 0, 0 };
            var ly = new List<double> { 0, 0, 1, 1, 2, 2, 0 };
            Assert.Equal(3, Poligonos.GetArea2(lx, ly), 6);
            var l = lx.Take(6).Select((v, i) => new PointF((float)v, (float)ly[i])).ToList();
            Assert.True(Poligonos.IsInside(l, new PointF(0.5f, 1.5f)));
            Assert.False(Poligonos.IsInside(l, new PointF(1.5f, 1.5f)));
        }

        [Fact]
        public void RectasParalelasEInterseccion()
        {
            Func<double, double, double, double, DLinea> r = (x1, y1, x2, y2) => new DLinea(new DPunto(x1, y1), new DPunto(x2, y2));
            // y = 1 + 2x y y = 5 + 2x son paralelas; y = 1 + 2x y y = 1 + 3x no
            Assert.True(r(0, 1, 1, 3).IsParalela(r(0, 5, 1, 7)));
            Assert.False(r(0, 1, 1, 3).IsParalela(r(0, 1, 1, 4)));
            // y = 1 + 2x corta a y = 7 - x en (2, 5)
            PointF p = r(0, 1, 1, 3).PInterseccion(r(0, 7, 1, 6));
            Assert.Equal(2, p.X, 5);
            Assert.Equal(5, p.Y, 5);
        }

        [Fact]
        public void VectoresYBSpline()
        {
            MathLib.Vector a = new MathLib.Vector(1, 2, 3), b = new MathLib.Vector(4, 5, 6);
            Assert.Equal(32, a * b);
            MathLib.Vector c = new MathLib.Vector(1, 0, 0) ^ new MathLib.Vector(0, 1, 0);
            Assert.Equal(new[] { 0.0, 0, 1 }, new[] { c.x, c.y, c.z });
            Assert.Equal(5, new MathLib.Vector(3, 4, 0).norm());
            // Reflejo de (1,1,0) respecto a (1,0,0): (1,-1,0)
            MathLib.Vector re = MathLib.Vector.reflect(new MathLib.Vector(1, 1, 0), new MathLib.Vector(1, 0, 0));
            Assert.Equal(new[] { 1.0, -1, 0 }, new[] { re.x, re.y, re.z });
            // B-spline cúbico uniforme: en t = 0, (P0 + 4P1 + P2)/6; en t = 0.5, pesos 1/48, 23/48, 23/48, 1/48
            var pc = new[] { new MathLib.Vector(0, 0, 0), new MathLib.Vector(1, 2, 0), new MathLib.Vector(2, 2, 0), new MathLib.Vector(3, 0, 0) };
            MathLib.Vector s0 = new BSpline().evaluate(pc, 0), s5 = new BSpline().evaluate(pc, 0.5);
            Assert.Equal(1, s0.x, 6);
            Assert.Equal(10 / 6.0, s0.y, 6);
            Assert.Equal(1.5, s5.x, 6);
            Assert.Equal(92 / 48.0, s5.y, 6);
        }
    }
}
