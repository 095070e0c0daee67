/*
 * Fits a set of selected probability distributions to one data series, ranks them by several
 * goodness-of-fit measures, and offers follow-up steps on the fitted set. Either constructor
 * builds a SerieData from the raw values, fits each distribution whose flag in the selection array
 * is set, and collects the fits into FDistribuciones. The fits run on up to five hand-managed
 * threads in one constructor and on Parallel.For in the other. Both constructors end by calling
 * Ordena, which sorts the list by the chosen criterion and rebuilds the Resumen table of rounded
 * statistics and ranks. After construction, OptimizaDosP can refit the two-population types over a
 * sweep of probabilities, and Extrapola reads return-period values from one fitted entry by its
 * position in the current order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.Threading;
using System.Threading.Tasks;
using System.Diagnostics;
using System.Windows.Forms;
using Brisato.Tr;
using ThreadState = System.Threading.ThreadState;
namespace Brisato
{
    /// <summary>
    /// Holds the fitted distributions and their summary table. Every field is public and is read
    /// and written in place, so callers that change FDistribuciones or Decimales directly must call
    /// Ordena again before reading Resumen.
    /// </summary>
    public class AplicaDistribucionF
    {
        #region Variables
        /// <summary>
        /// Fitted distributions, one per selected type. Constructors fill it in completion order,
        /// which varies between runs, and Ordena then puts it in criterion order. OptimizaDosP
        /// replaces entries in place at the same positions.
        /// </summary>
        public List<Distribucion> FDistribuciones;
        /// <summary>
        /// Summary rebuilt from scratch on every Ordena call. It has one row per entry of
        /// FDistribuciones, in the same order.
        /// </summary>
        public DataTable Resumen = new DataTable();
        /// <summary>
        /// Series built from the input values, rounding digits and probability. Every fit in the
        /// constructors reads this one shared instance, and OptimizaDosP takes its raw Datos and N
        /// from it.
        /// </summary>
        public SerieData SerieT;
        /// <summary>
        /// Critical Kolmogorov distance at significance 0.05 for SerieT.N minus 2, set once by each
        /// constructor through KolmogorovConf.
        /// </summary>
        public double KolmogorovLim;
        /// <summary>
        /// Digits used to round every number written to Resumen and to the Extrapola table. It is
        /// also passed to every Distribucion and SerieData created here.
        /// </summary>
        public int Decimales ;
        /// <summary>
        /// Time limit passed to Distribucion by the second constructor and by the three-argument
        /// OptimizaDosP. The first constructor leaves this default of 5 in place.
        /// </summary>
        public int Tmaxt = 5;
        /// <summary>
        /// First and second precision values, passed to Distribucion together with Tmaxt. Only the
        /// second constructor overwrites these defaults.
        /// </summary>
        public double Presicionf1p = 0.0003;
        public double Presicionf2p = 0.000004;
        /// <summary>
        /// Newline-separated text of the per-fit error messages, with a count line in front, built
        /// only by the second constructor.
        /// </summary>
        public string Errores = "";
        #endregion
        #region Functions
        /// <summary>
        /// Reorders FDistribuciones by the chosen criterion, then rebuilds Resumen. Each statistic
        /// in a row is followed by that distribution's 1-based rank under that statistic alone. So
        /// a row can be first in list order while ranking 3 on Kolmogorov, for example.
        /// </summary>
        public void Ordena (CriterioBAj criterio)
        {
            # region Ordenación de Resultados
            // Error, Ji-squared and Kolmogorov sort ascending by absolute value, and
            // Anderson-Darling sorts ascending by raw value. Calibration coefficient and
            // Nash-Sutcliffe sort descending, so a higher value comes first. An unlisted criterion
            // leaves the list in whatever order the constructor produced.
            switch (criterio)
            {
                case CriterioBAj.ErrorCuadratico:
                    // Using absolute value means an error of -0.1 ranks ahead of 0.2. With errors
                    // -0.5, 0.2 and 0.3, the order becomes 0.2, 0.3, -0.5.
                    FDistribuciones = FDistribuciones.OrderBy(q => Math.Abs( q.Error)).ToList();
                    break;
                case CriterioBAj.JiCuadrado:
                     FDistribuciones = FDistribuciones.OrderBy(q => Math.Abs(q.JiCuadrado)).ToList();
                    break;
                case CriterioBAj.Kolmogorov:
                      FDistribuciones = FDistribuciones.OrderBy(q => Math.Abs(q.KolmogorovD)).ToList();
                    break;
                case CriterioBAj.Alfabetico:
                     // Sorts by the enum member name, not by the label from GetName, so the
                     // displayed names may not appear alphabetical.
                     FDistribuciones = FDistribuciones.OrderBy(q => (q.Tipo.ToString())).ToList();
                    break;
                case CriterioBAj.CoefCalibracion:
                       // OrderByDescending is a stable sort, so tied coefficients keep their
                       // previous relative order. The same holds for every OrderBy here.
                       FDistribuciones = FDistribuciones.OrderByDescending(q => q.CoefCalib).ToList();
                    break;
                case CriterioBAj.Nash_Sutcliffe:
                    FDistribuciones = FDistribuciones.OrderByDescending(q => q.NS).ToList();
                    break;
                case CriterioBAj.Anderson_Darling:
                     FDistribuciones = FDistribuciones.OrderBy(q => q.AndersonD).ToList();
                    break;
                default:
                    break;
            }
            #endregion
                #region ordenación de Estadisticos
                // Independent sorted copies, one per statistic. Each one is used only to find a
                // distribution's position under that statistic. Their sort directions match the
                // cases above, except that the coefficient list here sorts by absolute value.
                var porError = FDistribuciones.OrderBy(q => Math.Abs(q.Error)).ToList();
                var porKolmogorov = FDistribuciones.OrderBy(q => Math.Abs(q.KolmogorovD)).ToList();
                var porJi = FDistribuciones.OrderBy(q => Math.Abs( q.JiCuadrado)).ToList();
                var porCoef = FDistribuciones.OrderByDescending(q => Math.Abs(q.CoefCalib)).ToList();
                var porNS = FDistribuciones.OrderByDescending(q => q.NS).ToList();
                var porAD = FDistribuciones.OrderBy(q => q.AndersonD).ToList();
            #endregion
                // A new table replaces the old one instead of clearing it, so any grid still bound
                // to the previous Resumen keeps showing the old data.
                Resumen = new DataTable();
                // Column headers come from the translation lookup by number. The eleven columns
                // alternate a double statistic with an int rank column after the name, and the
                // value order in Rows.Add below must match this column order exactly.
                Resumen.Columns.Add(Tr.Tr.Get(12), typeof(string));
                Resumen.Columns.Add(Tr.Tr.Get(22), typeof(double));
                Resumen.Columns.Add(Tr.Tr.Get(3), typeof(int));
                Resumen.Columns.Add(Tr.Tr.Get(24), typeof(double));
                Resumen.Columns.Add(Tr.Tr.Get(4), typeof(int));
                Resumen.Columns.Add(Tr.Tr.Get(23), typeof(double));
                Resumen.Columns.Add(Tr.Tr.Get(9), typeof(int));
                Resumen.Columns.Add(Tr.Tr.Get(51), typeof(double));
                Resumen.Columns.Add(Tr.Tr.Get(7), typeof(int));
                Resumen.Columns.Add(Tr.Tr.Get(56), typeof(double));
                Resumen.Columns.Add(Tr.Tr.Get(8), typeof(int));
                int ind1 = 1;

                int ErCuad = 0;
                int Kolm = 0;
                int ji = 0;
                int CoefC = 0;
                int NS = 0;
                int AD=0;

        
                             
                // Rows are added in the order FDistribuciones now has after the primary sort. Row
                // i of Resumen therefore describes FDistribuciones[i], which is the index
                // Extrapola expects.
                foreach (Distribucion r in FDistribuciones)
                {
                    // Ranks are looked up by Tipo, not by object. If two entries share a Tipo,
                    // both get the rank of the first one found.
                    ErCuad = GetIndex(porError,  r.Tipo);
                    Kolm = GetIndex(porKolmogorov, r.Tipo);
                    ji = GetIndex(porJi, r.Tipo);
                    CoefC = GetIndex(porCoef, r.Tipo);
                    NS = GetIndex(porNS, r.Tipo);
                    AD = GetIndex(porAD, r.Tipo);
                    // Adds each value rounded to Decimales, followed by its rank. GetIndex is
                    // 0-based, hence the +1. The order after the name is Error, Kolmogorov,
                    // Anderson-Darling, Ji-squared and Nash-Sutcliffe.
                    Resumen.Rows.Add(GetName(r.Tipo),Math.Round(r.Error,Decimales), ErCuad + 1 ,Math.Round(r.KolmogorovD,Decimales),  Kolm + 1,  
                        Math.Round(r.AndersonD,Decimales), AD + 1 , Math.Round(r .JiCuadrado ,Decimales ),ji + 1,  Math.Round(r.NS,Decimales ), NS+1 );
                    ind1++;
                }

              
        }
        /// <summary>
        /// Maps a distribution type to its display label through a chain of equality tests.
        /// Gumbel_Doble_ML takes its label from the translation table, and every other type uses a
        /// fixed string. Any type not listed yields an empty string. GetNameDi holds the same
        /// table, so a label changed in one is not changed in the other.
        /// </summary>
        public string GetName(Distribuciones i)
        {
            string n = "";
            if (i == Distribuciones.Exponencial_1p)
            { n = "EXP(1p)"; }
            else if (i == Distribuciones.Exponencial_2p)
            { n = "EXP(2p)"; }
            else if (i == Distribuciones.Exponencial_2p_MV)
            { n = "EXP(2p) MV"; }
            else if (i == Distribuciones.Frechet)
            { n = "Frechet"; }
            else if (i == Distribuciones.Frechet_Doble)
            { n = "Frechet Doble"; }
            else if (i == Distribuciones.Gamma_2p)
            { n = "Gamma 2p PM"; }
            else if (i == Distribuciones.Gamma_2p_ML)
            { n = "Gamma_2p_ML"; }
            else if (i == Distribuciones.Gamma_2p_MV)
            { n = "Gamma_2p_MV"; }
            else if (i == Distribuciones.Gamma_3p)
            { n = "Gamma_3p_PM"; }
            else if (i == Distribuciones.Gamma_3p_ML)
            { n ="Gamma_3p_ML"; }
            else if (i == Distribuciones.Gamma_3p_MV)
            { n ="Gamma_3p_MV"; }
            else if (i == Distribuciones.Goodrich)
            { n = "Goodrich"; }
            else if (i == Distribuciones.Gumbel)
            { n = "Gumbel"; }
            else if (i == Distribuciones.Gumbel_Doble_MC)
            { n = "Gumbel Doble MC"; }
            else if (i == Distribuciones.Gumbel_Doble_ML)
            { n = Tr.Tr.Get(90); }
            else if (i == Distribuciones.Gumbel_Doble_Momentos)
            { n = "Gumbel_Doble_Momentos"; }
            else if (i == Distribuciones.Gumbel_Doble_MV)
            { n = "Gumbel_Doble_MV"; }
            else if (i == Distribuciones.Gumbel_MC)
            { n =  "Gumbel MC" ; }
            else if (i == Distribuciones.Gumbel_ME)
            { n ="Gumbel_ME" ; }
            else if (i == Distribuciones.Gumbel_ML)
            { n = "Gumbel_ML" ; }
            else if (i == Distribuciones.Gumbel_MV)
            { n = "Gumbel_MV" ; }
            else if (i == Distribuciones.GVE)
            { n ="GVE" ; }
            else if (i == Distribuciones.LogNormal_2p)
            { n ="LogNormal"; }
            else if (i == Distribuciones.LogNormal_2p_Doble)
            { n = "LogNormal_2p_Doble" ; }
            else if (i == Distribuciones.LogNormal_2p_MV)
            { n = "LogNormal_2p_MV" ; }
            else if (i == Distribuciones.LogNormal_2p_MV_Doble)
            { n ="LogNormal_2p_MV_Doble" ; }
            else if (i == Distribuciones.LogNormal_2p_Stigth)
            { n = "LogNormal_2p_Stigth"; }
            else if (i == Distribuciones.LogNormal_2p_Stigth_Doble)
            { n = "LogNormal_2p_Stigth_Doble" ; }
            else if (i == Distribuciones.LogNormal_3p)
            { n = "LogNormal_3p" ; }
            else if (i == Distribuciones.LogNormal_3p_MV)
            { n = "LogNormal_3p_MV" ; }
            else if (i == Distribuciones.Log_Person_TipoIII)
            { n = "Log_Person_TipoIII" ; }
            else if (i == Distribuciones.Log_Person_TipoIII_MV)
            { n = "Log_Person_TipoIII_MV" ; }
            else if (i == Distribuciones.Normal)
            { n = "Normal" ; }
            else if (i == Distribuciones.Normal_ML)
            { n ="Normal_ML" ; }
            else
            { n = ""; }
            // Only the last matching branch assigns n, so the result is the label of the single
            // matching type or the empty string.
            return n; }
        /// <summary>
        /// Builds the series and fits every selected type using five reusable worker threads, then
        /// sorts. Sel is indexed from 0 to 33, so it needs at least 34 elements. Each index is cast
        /// directly to Distribuciones, which ties positions in Sel to the enum's numeric values.
        /// </summary>
        public AplicaDistribucionF(double[] datos, int decimales, double prob, CriterioBAj criterio, bool[] Sel)
        {
            Decimales = decimales;
            FDistribuciones = new List<Distribucion>();
                 
            // Every worker reads this series, so it must be fully built before any thread starts.
            SerieT = new SerieData(datos, decimales, prob);
            // For example, with 102 values, n is 100 and the limit is 1.36 / 10 = 0.136.
            KolmogorovLim = KolmogorovConf(SerieT.N - 2, 0.05);
            List<int> DeSD = new List<int>();
            Stopwatch sw = new Stopwatch();
            sw.Start();
            int i1 = 0;
            // Number of distribution types tried, and the bound on the Sel index.
            int Max = 34;
            // Placeholder threads that are never started. They begin in the Unstarted state, so
            // the first five selected types each claim a free slot. Their delegates never run.
            Thread u1p =new Thread(delegate(){ i1 = 0; });
            Thread u2p = new Thread(delegate(){ i1 = 0; });
            Thread u3p2 = new Thread(delegate () { i1 = 0; });
            Thread u4p = new Thread(delegate() { i1 = 0; });
            Thread u5p = new Thread(delegate(){ i1 = 0; });
            Stopwatch swEXP_2P = new Stopwatch();
            Stopwatch swFrechet   = new Stopwatch();
            Stopwatch swGamma2P   = new Stopwatch();
            Stopwatch swGamma3P   = new Stopwatch();
            Stopwatch swGoodrich  = new Stopwatch();

              // For each selected type, the first slot whose thread is Unstarted or Stopped gets a
              // new thread for that type. A slot in any other state, such as Running or blocked on
              // the lock, counts as busy, and the next slot is tried.
              for (; i1 < Max; i1++)
              {
                  // Unselected types are skipped and get no entry in FDistribuciones.
                  if (Sel[i1] == true)
                  {
                      #region Parallel Tri P
                      // A slot's thread is replaced only after it has Stopped. So at any time,
                      // only the thread currently held in each of the five slots can still be
                      // running, which is what the Join block below relies on.
                      if (u1p.ThreadState == ThreadState.Unstarted)
                      {
                          // A copy declared inside the branch, so each closure captures its own
                          // value. Capturing i1 directly would let the thread see a later loop
                          // value.
                          int DistributionType = Convert.ToInt32(i1.ToString());
                          // The fit runs outside the lock, and only the Add is guarded, because
                          // List is not safe for concurrent writes. Completion order decides list
                          // order.
                          u1p = new Thread(delegate() { Distribucion D = new Distribucion(SerieT, (Distribuciones)DistributionType, Decimales); lock (FDistribuciones) { FDistribuciones.Add(D); } });
                          u1p.Start();
                      }
                      else if (u1p.ThreadState == ThreadState.Stopped)
                      {
                          int DistributionType = Convert.ToInt32(i1.ToString());
                          u1p = new Thread(delegate() { Distribucion D = new Distribucion(SerieT, (Distribuciones)DistributionType, Decimales); lock (FDistribuciones) { FDistribuciones.Add(D); } });
                          u1p.Start();
                      }
                      else if (u2p.ThreadState == ThreadState.Unstarted)
                      {
                          // Same dispatch as the first slot, used only when the first slot is
                          // busy. The remaining slots repeat this step in turn.
                          int DistributionType = Convert.ToInt32(i1.ToString());
                          u2p = new Thread(delegate() { Distribucion D = new Distribucion(SerieT, (Distribuciones)DistributionType, Decimales); lock (FDistribuciones) { FDistribuciones.Add(D); } });
                          u2p.Start();
                      }
                      else if (u2p.ThreadState == ThreadState.Stopped)
                      {
                          int DistributionType = Convert.ToInt32(i1.ToString());
                          u2p = new Thread(delegate() { Distribucion D = new Distribucion(SerieT, (Distribuciones)DistributionType, Decimales); lock (FDistribuciones) { FDistribuciones.Add(D); } });
                          u2p.Start();
                      }
                      else if (u3p2.ThreadState == ThreadState.Unstarted)
                      {
                          int DistributionType = Convert.ToInt32(i1.ToString());
                          u3p2 = new Thread(delegate() { Distribucion D = new Distribucion(SerieT, (Distribuciones)DistributionType, Decimales); lock (FDistribuciones) { FDistribuciones.Add(D); } });
                          u3p2.Start();
                      }
                      else if (u3p2.ThreadState == ThreadState.Stopped)
                      {
                          int DistributionType = Convert.ToInt32(i1.ToString());
                          u3p2 = new Thread(delegate() { Distribucion D = new Distribucion(SerieT, (Distribuciones)DistributionType, Decimales); lock (FDistribuciones) { FDistribuciones.Add(D); } });
                          u3p2.Start();
                      }
                      else if (u4p.ThreadState == ThreadState.Unstarted)
                      {
                          int DistributionType = Convert.ToInt32(i1.ToString());
                          u4p = new Thread(delegate() { Distribucion D = new Distribucion(SerieT, (Distribuciones)DistributionType, Decimales); lock (FDistribuciones) { FDistribuciones.Add(D); } });
                          u4p.Start();
                      }
                      else if (u4p.ThreadState == ThreadState.Stopped)
                      {
                          int DistributionType = Convert.ToInt32(i1.ToString());
                          u4p = new Thread(delegate() { Distribucion D = new Distribucion(SerieT, (Distribuciones)DistributionType, Decimales); lock (FDistribuciones) { FDistribuciones.Add(D); } });
                          u4p.Start();
                      }
                      else if (u5p.ThreadState == ThreadState.Unstarted)
                      {
                          int DistributionType = Convert.ToInt32(i1.ToString());
                          u5p = new Thread(delegate() { Distribucion D = new Distribucion(SerieT, (Distribuciones)DistributionType, Decimales); lock (FDistribuciones) { FDistribuciones.Add(D); } });
                          u5p.Start();
                      }
                      else if (u5p.ThreadState == ThreadState.Stopped)
                      {
                          int DistributionType = Convert.ToInt32(i1.ToString());
                          u5p = new Thread(delegate() { Distribucion D = new Distribucion(SerieT, (Distribuciones)DistributionType, Decimales); lock (FDistribuciones) { FDistribuciones.Add(D); } });
                          u5p.Start();
                      }
                      else
                      {
                          // Reached only when all five slots are busy. In that case the fit runs
                          // on the constructor's own thread, still through the lock, because
                          // workers may be adding at the same moment.
                          Distribucion D = new Distribucion(SerieT, (Distribuciones)i1, Decimales);
                          lock (FDistribuciones) { FDistribuciones.Add(D); }
                      }
                      #endregion
                  }

              
              }



            // Waits for each slot that was ever started. Join on an already Stopped thread returns
            // at once. Without these waits, Ordena could sort a list that workers are still
            // filling.
            if (u1p.ThreadState != ThreadState.Unstarted) { u1p.Join(); }
            if (u2p.ThreadState != ThreadState.Unstarted) { u2p.Join(); }
            if (u3p2.ThreadState != ThreadState.Unstarted) { u3p2.Join(); }
            if (u4p.ThreadState != ThreadState.Unstarted) { u4p.Join(); }
            if (u5p.ThreadState != ThreadState.Unstarted) { u5p.Join(); }
            sw.Stop();
          
           // Sorting happens only after every fit has been added, so Resumen covers all selected
           // types.
           Ordena(criterio);
          
        }
        /// <summary>
        /// Same fitting as the other constructor, but it uses Parallel.For and passes the time
        /// limit and both precision values to each Distribucion. It also collects the fit error
        /// messages and opens the error window, so it must run on a thread that can show Windows
        /// Forms windows.
        /// </summary>
        public AplicaDistribucionF(double[] datos, int decimales, double prob, CriterioBAj criterio, bool[] Sel, int tiempo,double  precision1 ,double  precision2 )
        {
            Decimales = decimales;
            // Stored so that the three-argument OptimizaDosP refits with the same settings.
            Tmaxt = tiempo;
            Presicionf1p = precision1;
            Presicionf2p = precision2;
            FDistribuciones = new List<Distribucion>();
            // Uses the Decimales field, which was set just above, rather than the decimales
            // argument.
            SerieT = new SerieData(datos, Decimales, prob);
            KolmogorovLim = KolmogorovConf(SerieT.N - 2, 0.05);
            List<int> DeSD = new List<int>();
            int Max = 34;

              // Iterations run on pool threads in no fixed order. The call returns only after
              // every iteration finishes, so no explicit join is needed. Sel still needs at least
              // 34 elements.
              Parallel.For(0,Max,i1 => {  if (Sel[i1] == true)
              {
                  Distribucion D = new Distribucion(SerieT, (Distribuciones)i1, decimales, precision1, precision2, tiempo);
                  // The lock guards only the shared list. Each Distribucion is built independently
                  // before entering it.
                  lock (FDistribuciones) { FDistribuciones.Add(D); }
              }
                });
            // Each non-empty ErroresSt is appended followed by a newline. A fit with an empty
            // message adds nothing.
            foreach (Distribucion r in FDistribuciones)
            {
                if (r.ErroresSt != "") Errores = Errores + r.ErroresSt + "\n";
            }
            // The count is the number of non-empty lines, so one fit whose message contains two
            // lines counts as two. With no errors, the text is just the count line showing 0.
            Errores = "Total # de Errores: " + Errores.Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries).Length.ToString() + "\n" + Errores;
             Ordena(criterio);
             // Shows the window on every call, even when the count is zero.
             ShowErrores();
              
        }
        /// <summary>
        /// Opens a non-modal window that shows the Errores text, and returns immediately without
        /// waiting for it to close.
        /// </summary>
        public void ShowErrores()
        {
            ErroresF eF = new ErroresF();
            eF.textBox1.Text = Errores;
            eF.Show();
        }
        /// <summary>
        /// Evalua todas  las Gumbel Doble a buscar la mejor cota
        /// </summary>
        /// <param name="Prob"></param>
        /// <param name="LimiteHome"></param>
        /// <returns></returns>
        public bool OptimizaDosP(double Prob, double LimiteHome)
        {
          // Inside this method, the local list named Errores hides the string field of the same
          // name.
          SerieData Serie_Probf=new SerieData(SerieT.Datos.ToArray(),Decimales, Prob   );
          
            // Convert.ToInt32 rounds to the nearest integer, with ties going to even. For example,
            // an N of 30 and a Prob of 0.5 give 15.
            int NoDatos = Convert.ToInt32(Serie_Probf.N * Prob);

            List<double> Errores = new List<double>();
            List<double> PosProb = new List<double>();
            double Proba =(double)SerieT.N/(double)NoDatos;
            double IniProba = Prob;
            int paso = 0;
            int h = 0;
           try 
	        {	        

            // Visits every entry by position. Only the two-population types are refitted, and each
            // result is written back to the same index, so the list order and the rows of Resumen
            // do not move.
            while (h < FDistribuciones.Count)
            {
                Distribucion D=FDistribuciones[h];
                // The sweep lists are reset per entry, so one type's errors never affect another
                // type's choice.
                Errores.Clear(); PosProb.Clear(); paso = 0;
                // Each sweep starts at NoDatos divided by SerieT.N and grows by 1/N per step. This
                // overwrites the value computed before the loop.
                Proba = (double)(NoDatos + paso) / (double)SerieT.N;
                // Each refitted case runs the same sweep. It fits at every probability up to and
                // including LimiteHome, keeps the probability with the smallest Error, and fits
                // once more there. The Gumbel types listed below, and any other type, keep their
                // existing fit.
                switch (D.Tipo)
                {
                    case Distribuciones.Gumbel_Doble_MC:
                        // For example, with N of 30, NoDatos of 15 and LimiteHome of 0.6, the
                        // sweep fits at 15/30, 16/30, 17/30 and 18/30. 18/30 and the literal 0.6
                        // are the same double, so the last step is included.
                        while (Proba <= LimiteHome)
                        {
                            // A new series with the same raw values is built at each candidate
                            // probability. SerieT itself is never changed.
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales);
                            Errores.Add(D.Error);
                            PosProb.Add(Proba);
                            paso++;
                            // Proba is recomputed from the integer step instead of adding 1/N
                            // repeatedly, so rounding error does not build up along the sweep.
                            Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                        }
                        // If the first Proba already exceeds LimiteHome, both lists are empty. Min
                        // then throws, and the method returns false.
                        int ps1 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                        // The best fit is recomputed rather than kept from the sweep. The sweep
                        // reuses D, which ends up holding the last candidate, not the best one.
                        Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps1]);
                        D = new Distribucion(Serie_Probf, D.Tipo, Decimales);
                        break;
                    case Distribuciones.Gumbel_Doble_ML:
                        while (Proba <= LimiteHome)
                        {
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales);
                            Errores.Add(D.Error);
                            PosProb.Add(Proba);
                            paso++;
                            Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                        }
                        int ps2 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                        Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps2]);
                        D = new Distribucion(Serie_Probf, D.Tipo, Decimales);
                        break;
                    case Distribuciones.Gumbel_Doble_Momentos:
                        while (Proba <= LimiteHome)
                        {
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales);
                            Errores.Add(D.Error);
                            PosProb.Add(Proba);
                            paso++;
                            Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                        }
                        int ps3 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                        Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps3]);
                        D = new Distribucion(Serie_Probf, D.Tipo, Decimales);

                        break;
                    case Distribuciones.Gumbel_Doble_MV:
                        while (Proba <= LimiteHome)
                        {
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales);
                            Errores.Add(D.Error);
                            PosProb.Add(Proba);
                            paso++;
                            Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                        }
                        int ps4 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                        Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps4]);
                        D = new Distribucion(Serie_Probf, D.Tipo, Decimales);

                        break;
                    case Distribuciones.LogNormal_2p_Doble:
                        while (Proba <= LimiteHome)
                        {
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales);
                            Errores.Add(D.Error);
                            PosProb.Add(Proba);
                            paso++;
                            Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                        }
                        int ps5 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                        Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps5]);
                        D = new Distribucion(Serie_Probf, D.Tipo, Decimales);

                        break;
                    case Distribuciones.LogNormal_2p_MV_Doble:
                        while (Proba <= LimiteHome)
                        {
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales);
                            Errores.Add(D.Error);
                            PosProb.Add(Proba);
                            paso++;
                            Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                        }
                        int ps6 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                        Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps6]);
                        D = new Distribucion(Serie_Probf, D.Tipo, Decimales);

                        break;
                    case Distribuciones.LogNormal_2p_Stigth_Doble:
                        while (Proba <= LimiteHome)
                        {
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales);
                            Errores.Add(D.Error);
                            PosProb.Add(Proba);
                            paso++;
                            Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                        }
                        int ps7 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                        Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps7]);
                        D = new Distribucion(Serie_Probf, D.Tipo, Decimales);

                        break;
                    // Placed in the middle of the switch. In C# the position has no effect, so
                    // every unlisted type simply breaks and keeps its current fit.
                    default:
                        break;

                    case Distribuciones.Gumbel:
                    case Distribuciones.Gumbel_MC:
                    case Distribuciones.Gumbel_MV:
                    case Distribuciones.Gumbel_ML:
                    case Distribuciones.Gumbel_ME:
                        break;
                    case Distribuciones.Frechet_Doble:
                        while (Proba <= LimiteHome)
                        {
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales);
                            Errores.Add(D.Error);
                            PosProb.Add(Proba);
                            paso++;
                            Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                        }
                        int ps8 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                        Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps8]);
                        D = new Distribucion(Serie_Probf, D.Tipo, Decimales);
                        break;

                }

                // Entries that were not refitted are written back as the same object.
                FDistribuciones[h] = D;
                 h++;
            }
              
        return true;
	        }
	        catch (Exception)
	        {
		        // Any exception ends the whole pass. Entries before the failing index stay
		        // replaced, and the entries from that index on keep their old fits.
		        return false;
	        }

           
        }
        /// <summary>
        /// Same sweep as the two-argument overload, but most fits pass Presicionf1p, Presicionf2p
        /// and Tmaxt. The bool argument only selects this overload and is not read.
        /// </summary>
        public bool OptimizaDosP(double Prob, double LimiteHome,bool p)
        {
            SerieData Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Prob);

            // The two overloads compute NoDatos the same way, so the same Prob gives the same
            // sweep start.
            int NoDatos = Convert.ToInt32(Serie_Probf.N * Prob);

            List<double> Errores = new List<double>();
            List<double> PosProb = new List<double>();
            double Proba = (double)SerieT.N / (double)NoDatos;
            double IniProba = Prob;
            int paso = 0;
            int h = 0;
            try
            {

                while (h < FDistribuciones.Count)
                {
                    Distribucion D = FDistribuciones[h];
                    Errores.Clear(); PosProb.Clear(); paso = 0;
                    // The sweep runs in the same steps of 1/N up to and including LimiteHome.
                    Proba = (double)(NoDatos + paso) / (double)SerieT.N;
                    switch (D.Tipo)
                    {
                        case Distribuciones.Gumbel_Doble_MC:
                            while (Proba <= LimiteHome)
                            {
                                Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                                // Each candidate fit uses the stored precision values and time
                                // limit, so the sweep's cost depends on Tmaxt.
                                D = new Distribucion(Serie_Probf, D.Tipo, Decimales,Presicionf1p ,Presicionf2p ,Tmaxt);
                                Errores.Add(D.Error);
                                PosProb.Add(Proba);
                                paso++;
                                Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;
                            }
                            // The chosen probability is refitted once more, so the entry written
                            // back matches the lowest recorded error.
                            int ps1 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps1]);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales,Presicionf1p ,Presicionf2p ,Tmaxt);
                            break;
                        case Distribuciones.Gumbel_Doble_ML:
                            while (Proba <= LimiteHome)
                            {
                                Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                                D = new Distribucion(Serie_Probf, D.Tipo, Decimales, Presicionf1p, Presicionf2p, Tmaxt);
                                Errores.Add(D.Error);
                                PosProb.Add(Proba);
                                paso++;
                                Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                            }
                            int ps2 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps2]);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales, Presicionf1p, Presicionf2p, Tmaxt);
                            break;
                        case Distribuciones.Gumbel_Doble_Momentos:
                            while (Proba <= LimiteHome)
                            {
                                Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                                D = new Distribucion(Serie_Probf, D.Tipo, Decimales, Presicionf1p, Presicionf2p, Tmaxt);
                                Errores.Add(D.Error);
                                PosProb.Add(Proba);
                                paso++;
                                Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                            }
                            int ps3 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps3]);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales, Presicionf1p, Presicionf2p, Tmaxt);

                            break;
                        case Distribuciones.Gumbel_Doble_MV:
                            while (Proba <= LimiteHome)
                            {
                                Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                                D = new Distribucion(Serie_Probf, D.Tipo, Decimales, Presicionf1p, Presicionf2p, Tmaxt);
                                Errores.Add(D.Error);
                                PosProb.Add(Proba);
                                paso++;
                                Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                            }
                            int ps4 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps4]);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales, Presicionf1p, Presicionf2p, Tmaxt);

                            break;
                        case Distribuciones.LogNormal_2p_Doble:
                            while (Proba <= LimiteHome)
                            {
                                Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                                D = new Distribucion(Serie_Probf, D.Tipo, Decimales,Presicionf1p ,Presicionf2p ,Tmaxt);
                                Errores.Add(D.Error);
                                PosProb.Add(Proba);
                                paso++;
                                Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                            }
                            int ps5 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps5]);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales);

                            break;
                        case Distribuciones.LogNormal_2p_MV_Doble:
                            while (Proba <= LimiteHome)
                            {
                                Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                                D = new Distribucion(Serie_Probf, D.Tipo, Decimales, Presicionf1p, Presicionf2p, Tmaxt);
                                Errores.Add(D.Error);
                                PosProb.Add(Proba);
                                paso++;
                                Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                            }
                            int ps6 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps6]);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales, Presicionf1p, Presicionf2p, Tmaxt);
                            break;
                        case Distribuciones.LogNormal_2p_Stigth_Doble:
                            while (Proba <= LimiteHome)
                            {
                                Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                                D = new Distribucion(Serie_Probf, D.Tipo, Decimales);
                                Errores.Add(D.Error);
                                PosProb.Add(Proba);
                                paso++;
                                Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                            }
                            int ps7 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps7]);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales, Presicionf1p, Presicionf2p, Tmaxt);

                            break;
                        // As in the other overload, the Gumbel types and unlisted types keep their
                        // existing fit.
                        default:
                            break;

                        case Distribuciones.Gumbel:
                        case Distribuciones.Gumbel_MC:
                        case Distribuciones.Gumbel_MV:
                        case Distribuciones.Gumbel_ML:
                        case Distribuciones.Gumbel_ME:
                            break;
                        case Distribuciones.Frechet_Doble:
                            while (Proba <= LimiteHome)
                            {
                                Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, Proba);
                                D = new Distribucion(Serie_Probf, D.Tipo, Decimales, Presicionf1p, Presicionf2p, Tmaxt);
                                Errores.Add(D.Error);
                                PosProb.Add(Proba);
                                paso++;
                                Proba = (double)(NoDatos + paso) / (double)SerieT.N; ;

                            }
                            int ps8 = MathLib.Estadistica.GetIndex(Errores.ToArray(), Errores.Min());
                            Serie_Probf = new SerieData(SerieT.Datos.ToArray(), Decimales, PosProb[ps8]);
                            D = new Distribucion(Serie_Probf, D.Tipo, Decimales, Presicionf1p, Presicionf2p, Tmaxt);
                            break;

                    }

                    // The written-back entry keeps its position, so indexes passed to Extrapola
                    // still point to the same type.
                    FDistribuciones[h] = D;
                    h++;
                }

                return true;
            }
            catch (Exception)
            {
                // Any failure returns false, and the entries refitted before it stay replaced.
                return false;
            }


        }

      


        /// <summary>
        /// Linear search for the first entry with the given type. If none matches, it returns
        /// lista.Count, one past the last index. Ordena then shows that as rank Count + 1.
        /// </summary>
        public int GetIndex(List<Distribucion> lista, Distribuciones tipo)
        {
            int Index = 0;
            for (Index = 0; Index < lista.Count; Index++)
            {
                if (lista[Index].Tipo == tipo)
                { return Index; }

            }
            // Reached only when no entry matched. At that point Index equals lista.Count.
            return Index ;

        }
        /// <summary>
        /// Returns the critical Kolmogorov-Smirnov distance for sample size n and significance a.
        /// For n above 50, it uses a coefficient divided by the square root of n. For smaller n, it
        /// uses a power law per level, or a sixth-degree polynomial in n for 0.1. Any significance
        /// other than 0.1, 0.05, 0.025, 0.01 and 0.005 returns 0.
        /// </summary>
        public static double KolmogorovConf(int n, double a)
        {
            #region metodo y resultados
            double D;
            // Fifty itself takes the small-sample branch.
            if (n > 50)
            {
                // Compares the level by its invariant text, so 0.05 matches as written. A value
                // computed as 0.1 + 0.2 - 0.25 would format with trailing digits, match nothing,
                // and return 0.
                string s = a.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (s == "0.01")
                { D = 1.63 / Math.Pow(n, 0.5); }
                else if (s == "0.05")
                { D = 1.36 / Math.Pow(n, 0.5); }
                else if (s == "0.1")
                { D = 1.22 / Math.Pow(n, 0.5); }
                else if (s == "0.025")
                { D = 1.48 / Math.Pow(n, 0.5); }
                else if (s == "0.005")
                { D = 1.73 / Math.Pow(n, 0.5); }
                else
                { D = 0; }

            }
            else
            {
                // The small-sample branch uses the same text matching.
                string s = a.ToString(System.Globalization.CultureInfo.InvariantCulture);
                if (s == "0.1")
                {
                    // Evaluated directly in n, only for a 0.1 level and n up to 50.
                    D = 9E-10 * Math.Pow(n, 6) - 2E-7 * Math.Pow(n, 5) + 1E-5 * Math.Pow(n, 4) - 0.0005 * Math.Pow(n, 3) + 0.0109 * Math.Pow(n, 2) - 0.1353 * Math.Pow(n, 1) + 1.1365;
                }
                else if (s == "0.05")
                { D = 1.1214 * Math.Pow(n, -0.445); }
                else if (s == "0.025")
                { D = 1.0416 * Math.Pow(n, -0.455); }
                else if (s == "0.01")
                { D = 0.9800 * Math.Pow(n, -0.459); }
                else if (s == "0.005")
                { D = 0.9214 * Math.Pow(n, -0.46); }
                else
                { D = 0; }
            }
            #endregion
            // With the constructors' 0.05 and n of 20, this returns 1.1214 times 20 to the power
            // -0.445, about 0.296. For n of zero or below, Math.Pow with a negative exponent gives
            // infinity or NaN rather than throwing.
            return D;
        }
        /// <summary>
        /// Static copy of the GetName table. It can be used without an instance and returns the
        /// same labels, including the empty string for an unlisted type.
        /// </summary>
        public static string GetNameDi(Distribuciones i)
        {
            string n = "";
            if (i == Distribuciones.Exponencial_1p)
            { n = "EXP(1p)"; }
            else if (i == Distribuciones.Exponencial_2p)
            { n = "EXP(2p)"; }
            else if (i == Distribuciones.Exponencial_2p_MV)
            { n = "EXP(2p) MV"; }
            else if (i == Distribuciones.Frechet)
            { n = "Frechet"; }
            else if (i == Distribuciones.Frechet_Doble)
            { n = "Frechet Doble"; }
            else if (i == Distribuciones.Gamma_2p)
            { n = "Gamma 2p PM"; }
            else if (i == Distribuciones.Gamma_2p_ML)
            { n = "Gamma_2p_ML"; }
            else if (i == Distribuciones.Gamma_2p_MV)
            { n = "Gamma_2p_MV"; }
            else if (i == Distribuciones.Gamma_3p)
            { n = "Gamma_3p_PM"; }
            else if (i == Distribuciones.Gamma_3p_ML)
            { n = "Gamma_3p_ML"; }
            else if (i == Distribuciones.Gamma_3p_MV)
            { n = "Gamma_3p_MV"; }
            else if (i == Distribuciones.Goodrich)
            { n = "Goodrich"; }
            else if (i == Distribuciones.Gumbel)
            { n = "Gumbel"; }
            else if (i == Distribuciones.Gumbel_Doble_MC)
            { n = "Gumbel Doble MC"; }
            else if (i == Distribuciones.Gumbel_Doble_ML)
            { n = Tr.Tr.Get(90); }
            else if (i == Distribuciones.Gumbel_Doble_Momentos)
            { n = "Gumbel_Doble_Momentos"; }
            else if (i == Distribuciones.Gumbel_Doble_MV)
            { n = "Gumbel_Doble_MV"; }
            else if (i == Distribuciones.Gumbel_MC)
            { n = "Gumbel MC"; }
            else if (i == Distribuciones.Gumbel_ME)
            { n = "Gumbel_ME"; }
            else if (i == Distribuciones.Gumbel_ML)
            { n = "Gumbel_ML"; }
            else if (i == Distribuciones.Gumbel_MV)
            { n = "Gumbel_MV"; }
            else if (i == Distribuciones.GVE)
            { n = "GVE"; }
            else if (i == Distribuciones.LogNormal_2p)
            { n = "LogNormal"; }
            else if (i == Distribuciones.LogNormal_2p_Doble)
            { n = "LogNormal_2p_Doble"; }
            else if (i == Distribuciones.LogNormal_2p_MV)
            { n = "LogNormal_2p_MV"; }
            else if (i == Distribuciones.LogNormal_2p_MV_Doble)
            { n = "LogNormal_2p_MV_Doble"; }
            else if (i == Distribuciones.LogNormal_2p_Stigth)
            { n = "LogNormal_2p_Stigth"; }
            else if (i == Distribuciones.LogNormal_2p_Stigth_Doble)
            { n = "LogNormal_2p_Stigth_Doble"; }
            else if (i == Distribuciones.LogNormal_3p)
            { n = "LogNormal_3p"; }
            else if (i == Distribuciones.LogNormal_3p_MV)
            { n = "LogNormal_3p_MV"; }
            else if (i == Distribuciones.Log_Person_TipoIII)
            { n = "Log_Person_TipoIII"; }
            else if (i == Distribuciones.Log_Person_TipoIII_MV)
            { n = "Log_Person_TipoIII_MV"; }
            else if (i == Distribuciones.Normal)
            { n = "Normal"; }
            else if (i == Distribuciones.Normal_ML)
            { n = "Normal_ML"; }
            else
            { n = ""; }
            // Returns the label of the matching type, or the empty string.
            return n;
        }
        /// <summary>
        /// Builds a two-column table of period and extrapolated value for the distribution at
        /// position n of the current list order. After Ordena, position 0 is the best fit under the
        /// chosen criterion. An n outside the list throws.
        /// </summary>
        public DataTable Extrapola(int[] periodos,int n)
        {
            DataTable Res = new DataTable();
            // Headers come from the translation lookup. The period column is int and the value
            // column is double.
            Res.Columns.Add(Tr.Tr.Get(4), typeof(int));
            Res.Columns.Add(Tr.Tr.Get(7), typeof(double));
            foreach (int periodo in periodos)
            {
                // Each period is passed to the chosen fit separately. An empty periodos array
                // yields a table with columns but no rows.
                double valor = FDistribuciones[n].GetExtrapol(periodo);

                // The value is rounded to Decimales, the same precision used in Resumen.
                Res.Rows.Add(periodo, Math.Round(valor,Decimales));
            }
            // A new table is returned on each call, and the object's fields are left unchanged.
            return Res;
          
        }
        
        #endregion

    }
}
