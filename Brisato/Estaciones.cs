namespace Brisato
{
    using MathLib;
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Drawing;
    using System.IO;
    using System.Linq;
    using System.Windows.Forms;
    using System.Threading.Tasks;

    /// <summary>
    /// Class that defines the an estation object using a DataTable as a dictionary
    /// </summary>
    public partial class Estaciones
    {
        #region Data

        /// <summary>
        /// For save the output catalog.
        /// </summary>
        public DataTable Catalogo;

        /// <summary>
        /// The ruta
        /// </summary>
        public string ruta;

        /// <summary>
        /// List of stations
        /// </summary>
        public List<Estacion> EstacionesT;

        /// <summary>
        /// Contiene la base de datos de donde provienen los datos
        /// </summary>
        public string BaseData;

        /// <summary>
        /// For save the input distance.
        /// </summary>
        public int Distancia;

        /// <summary>
        /// Centroid of the search
        /// </summary>
        public Ubicacion Centroide;

        /// <summary>
        /// Contiene Las Coordenadas de las estaciones
        /// </summary>
        public List<Ubicacion> Ubicaciones;

        /// <summary>
        /// Search point
        /// </summary>
        public PointF PuntoBusqueda;

        /// <summary>
        /// The zona
        /// </summary>
        public int zona;

        /// <summary>
        /// Sistema de coordenadas usado
        /// </summary>
        public SistemaReferencia SistemaRef;

        /// <summary>
        /// contiene las series disponibles para estudio
        /// </summary>
        public List<Serie> SeriesConsiste;

        /// <summary>
        /// Contiene los erros de las series al ser cargadas
        /// </summary>
        public List<string> Errores;

        #region Puntos auxiliares para hallar las estaciones vecinas
        public PointF UpperBound = new PointF();

        public PointF LowerBound = new PointF();

        public PointF GeoUpperBound = new PointF();

        public PointF GeoLowerBound = new PointF();

        #endregion
        #region Variables

        /// <summary>
        /// Guarda la precisión de la aproximación de los ceros
        /// </summary>
        public int Precision = 2;
        #endregion

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor que toma un arreglo de valores binarios donde 1. Muestra que el parámetro de la posición del arreglo está seleccionado y un punto de busqueda
        /// </summary>
        /// <param name="Parametros">
        /// The parámetros.
        /// </param>
        /// <param name="puntoBusqueda">The punto búsqueda.</param>
        /// <param name="referencia_h">The referencia_h.</param> 
        /// <param name="Precision">Integer de precisión de la aproximacion de los ceros</param>
        public Estaciones(bool[] Parametros, int Precision, PointF puntoBusqueda, SistemaReferencia referencia_h, int huso, double Ref_h, string ruta)
        {
            this.Errores = new List<string>();
            this.Precision = Precision;
            Ubicaciones = new List<Ubicacion>();
            EstacionesT = new List<Estacion>();
            Distancia = 0;
            PuntoBusqueda = puntoBusqueda;
            SistemaRef = referencia_h;
            this.zona = huso;
            if (SistemaRef == SistemaReferencia.Geograficas)
            {
                this.PuntoBusqueda = proyeccion.ToUTM(SistemaReferencia.Geograficas, PuntoBusqueda, zona);
            }
            this.Centroide = new Ubicacion(PuntoBusqueda.X, PuntoBusqueda.Y, Ref_h);

            UpperBound.X = PuntoBusqueda.X + Distancia;
            UpperBound.Y = PuntoBusqueda.Y + Distancia;

            LowerBound.X = PuntoBusqueda.X - Distancia;
            LowerBound.Y = PuntoBusqueda.Y - Distancia;

            GeoUpperBound = proyeccion.togeo(SistemaReferencia.UTMWGS84, UpperBound, zona);
            GeoLowerBound = proyeccion.togeo(SistemaReferencia.UTMWGS84, LowerBound, zona);

            List<int> parametros = new List<int>();
            foreach (bool parametro in Parametros)
                if (parametro)
                    parametros.Add(1);
                else
                    parametros.Add(0);

            Catalogo = basesclimatologicas.buscar.CatalogoBlanco();
            Catalogo = NormalizaCatalogo(Catalogo);
        }

        /// <summary>
        /// Constructor que recibe unas PointF con la coordenada del centro y la distancia a buscar, un arreglo de bool indicando los parámetros a buscar, el sistema de referencia, la zona y un tipo de busqueda
        /// </summary>
        /// <param name="Punto">
        /// Punto de busqueda. 
        /// </param>
        /// <param name="Dist">
        /// Distancia de buscqueda. 
        /// </param>
        /// <param name="Parametros">
        /// Arreglo de bools con los parametros a buscar. 
        /// </param>
        /// <param name="Sistema">
        /// Sistema de coordenadas. 
        /// </param>
        /// <param name="Huso">
        /// Huso de referencia en UTM. 
        /// </param>
        /// <param name="Base">
        /// Tipo de busqueda. 
        /// </param>
        /// <param name="Fuente">
        /// Fuente de busqueda. 
        /// </param>
        /// <param name="Ref_h">
        /// Altura de referencia. 
        /// </param>
        /// <param name="Unidad">
        /// Unidades de medida. 
        /// </param>
        /// <param name="ValDepura">
        /// Arreglo con valores para depuracion. 
        /// </param>
        /// <param name="Decimales">
        /// Decimales en que se muestra la consulta de las estaciones. 
        /// </param>
        public Estaciones(System.Drawing.PointF Punto, int Dist, bool[] Parametros, SistemaReferencia Sistema, int Huso, BasesDatos Base, basesclimatologicas.FuenteDatos Fuente, double Ref_h, Unidades Unidad, int[] ValDepura, int Decimales, string Ruta)
        {
            #region Validación de insumos

            DirectoryInfo ruta = new DirectoryInfo(BaseDatos());
            if (Fuente == basesclimatologicas.FuenteDatos.Local)
            {
                if (!ruta.Exists)
                {
                    System.Windows.Forms.MessageBox.Show("La ruta "+BaseDatos()+" no existe.");
                    throw new ArgumentException(ruta.Exists.ToString(), "Ruta");
                }
            }

            #endregion

            Errores = new List<string>();
            this.Precision = Decimales;
            Ubicaciones = new List<Ubicacion>();
            EstacionesT = new List<Estacion>();
            Distancia = Dist;
            PuntoBusqueda = Punto;
            SistemaRef = Sistema;
            zona = Huso;
            if (SistemaRef == SistemaReferencia.Geograficas)
            {
                this.PuntoBusqueda = proyeccion.ToUTM(SistemaReferencia.Geograficas, PuntoBusqueda, zona);
            }
            this.Centroide = new Ubicacion(PuntoBusqueda.X, PuntoBusqueda.Y, Ref_h);

            UpperBound.X = PuntoBusqueda.X + Distancia;
            UpperBound.Y = PuntoBusqueda.Y + Distancia;

            LowerBound.X = PuntoBusqueda.X - Distancia;
            LowerBound.Y = PuntoBusqueda.Y - Distancia;

            GeoUpperBound = proyeccion.togeo(SistemaReferencia.UTMWGS84, UpperBound, zona);
            GeoLowerBound = proyeccion.togeo(SistemaReferencia.UTMWGS84, LowerBound, zona);

            List<int> parametros = new List<int>();
            foreach (bool parametro in Parametros)
                if (parametro)
                    parametros.Add(1);
                else
                    parametros.Add(0);

            this.Catalogo = basesclimatologicas.buscar.Catalogo(Base.ToString(), parametros.ToArray(), GeoUpperBound, GeoLowerBound, Fuente);
            //En el orden por código de la lista de estaciones, para que catálogo, ubicaciones y estaciones vayan renglón a renglón
            Catalogo.DefaultView.Sort = Catalogo.Columns[0].ColumnName;
            Catalogo = Catalogo.DefaultView.ToTable();

            int n = Catalogo.Rows.Count;

            int fila = 0;
            PointF[] puntos = new PointF[n];
            string[] codigos = new string[n];
            double radio = LowerBound.X - PuntoBusqueda.X;
            double dist = 0.0;
            while (fila < Catalogo.Rows.Count)
            {
                puntos[fila].X = (float)-Convert.ToDouble(Catalogo.Rows[fila][2].ToString());
                puntos[fila].Y = (float)Convert.ToDouble(Catalogo.Rows[fila][3].ToString());
                codigos[fila] = Catalogo.Rows[fila][0].ToString();
                if (SistemaRef == SistemaReferencia.UTMWGS84)
                {
                    puntos[fila] = proyeccion.ToUTM(SistemaReferencia.Geograficas, puntos[fila], this.zona);
                    dist = Math.Pow(Math.Pow(puntos[fila].X - PuntoBusqueda.X, 2) + Math.Pow(puntos[fila].Y - PuntoBusqueda.Y, 2), 0.5);
                }
                else
                {
                    PointF utm = proyeccion.ToUTM(SistemaReferencia.Geograficas, puntos[fila], this.zona);
                    dist = Math.Pow(Math.Pow(utm.X - PuntoBusqueda.X, 2) + Math.Pow(utm.Y - PuntoBusqueda.Y, 2), 0.5);
                }
                if (dist < Math.Abs(radio))
                {
                    Ubicaciones.Add(new Ubicacion(puntos[fila]));
                }
                else
                {
                    Catalogo.Rows.RemoveAt(fila);
                    fila--;
                }
                fila++;
            }
            if (Catalogo.Rows.Count != 0)
            {
                foreach (DataRow row in Catalogo.Rows)
                {
                    EstacionesT.Add(new Estacion());
                }

                Parallel.For(0, Catalogo.Rows.Count, i =>
                {
                    EstacionesT[i] = new Estacion(Convert.ToString(Catalogo.Rows[i].ItemArray[0]), Catalogo.Rows[i].ItemArray[1].ToString(), Base, Fuente, new Ubicacion(Convert.ToDouble(Catalogo.Rows[i].ItemArray[2]), Convert.ToDouble(Catalogo.Rows[i].ItemArray[3]), Convert.ToDouble(Catalogo.Rows[i].ItemArray[4])), new Ubicacion(proyeccion.ToUTM(SistemaReferencia.Geograficas, new System.Drawing.PointF((float)-Convert.ToDouble(Catalogo.Rows[i].ItemArray[2]), (float)Convert.ToDouble(Catalogo.Rows[i].ItemArray[3])), zona).X, proyeccion.ToUTM(SistemaReferencia.Geograficas, new System.Drawing.PointF((float)-Convert.ToDouble(Catalogo.Rows[i].ItemArray[2]), (float)Convert.ToDouble(Catalogo.Rows[i].ItemArray[3])), zona).Y, Convert.ToDouble(Catalogo.Rows[i].ItemArray[4])), ValDepura, Parametros, Decimales);
                });

                foreach (var estacion in EstacionesT)
                {
                    Errores.AddRange(estacion.Errores);
                }

                Catalogo = NormalizaCatalogo(Catalogo);
                EstacionesT = EstacionesT.OrderBy(est => est.Codigo).ToList();
            }
        }

        /// <summary>
        /// Constructor que recibe un vector de parámetros, un vector de nombres, una fuente de datos, un punto geográfico como referencia y una distancia máxima
        /// </summary>
        /// <param name="Fuente">
        /// The fuente.
        /// </param>
        /// <param name="estaciones">
        /// The estaciones.
        /// </param>
        /// <param name="Nombres">
        /// The nombres.
        /// </param>
        /// <param name="X">
        /// The x.
        /// </param>
        /// <param name="Y">
        /// The y.
        /// </param>
        /// <param name="Parametros">
        /// The parámetros.
        /// </param>
        /// <param name="dt">
        /// The dt.
        /// </param>
        public Estaciones(basesclimatologicas.FuenteDatos Fuente, List<string> estaciones, List<string> Nombres, int X, int Y, List<bool> Parametros, DataTable dt)
        {
            List<String> estaciones_tmp = estaciones.OrderBy(e => Convert.ToDouble(e)).ToList();

            int i = 0;
            EstacionesT = new List<Estacion>();
            Ubicaciones = new List<Ubicacion>();

            foreach (string a in estaciones_tmp)
            {
                EstacionesT.Add(new Estacion(a, Nombres[i], Fuente, X, Y, Parametros.ToArray(), 5));
                i += 1;
            }
            this.Catalogo = dt;
            Catalogo = NormalizaCatalogo(Catalogo);
        }

        /// <summary>
        /// Constructor que recibe un vector de codigos, un vector de parametros y un vector de booleanos
        /// </summary>
        /// <param name="estaciones">
        /// The estaciones.
        /// </param>
        /// <param name="Datos_totales">
        /// The datos_totales.
        /// </param>
        /// <param name="Datos_año">
        /// The datos_año.
        /// </param>
        public Estaciones(List<string> estaciones, int Datos_totales, int Datos_año)
        {
            List<String> estaciones_tmp = estaciones.OrderBy(e => Convert.ToDouble(e)).ToList();

            int i = 0;
            EstacionesT = new List<Estacion>();
            Ubicaciones = new List<Ubicacion>();

            foreach (string a in estaciones_tmp)
            {
                EstacionesT.Add(new Estacion(a, Datos_totales, Datos_año, 5));
                i += 1;
            }
        }

        /// <summary>
        /// Constructor que recibe un nombre, un repositorio, una fuente de datos, un punto geográfico como referencia, una distancia máxima, un parámetro y un DataTable
        /// </summary>
        /// <param name="Fuente">
        /// The fuente.
        /// </param>
        /// <param name="estaciones">
        /// The estaciones.
        /// </param>
        /// <param name="Nombres">
        /// The nombres.
        /// </param>
        /// <param name="X">
        /// The x.
        /// </param>
        /// <param name="Y">
        /// The y.
        /// </param>
        /// <param name="parametro">
        /// The parámetros.
        /// </param>
        /// <param name="dt">
        /// The dt.
        /// </param>
        /// <param name="decimales">
        /// The decimales.
        /// </param>
        public Estaciones(basesclimatologicas.FuenteDatos Fuente, List<string> estaciones, List<string> Nombres, int X, int Y, Parametro parametro, DataTable dt, int decimales)
        {
            List<String> estaciones_tmp = estaciones.OrderBy(i => Convert.ToDouble(i)).ToList();

            int num = 0;
            EstacionesT = new List<Estacion>();
            Ubicaciones = new List<Ubicacion>();

            Parallel.ForEach<String>(estaciones_tmp, i =>
            {
                Estacion estacion = new Estacion(i, Nombres[num], Fuente, X, Y, parametro, decimales);
                lock (EstacionesT)
                    EstacionesT.Add(estacion);
            });

            EstacionesT = EstacionesT.OrderBy(i => Convert.ToDouble(i.Codigo)).ToList();

            for (; num < EstacionesT.Count; num++)
            {
                EstacionesT[num].Name = Nombres[num];
            }
            this.Catalogo = dt;
            Catalogo = NormalizaCatalogo(Catalogo);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Carpeta de las tablas de la base de datos de estaciones (ajuste del programa)
        /// </summary>
        public static string BaseDatos()
        {
            return basesclimatologicas.buscar.Carpeta;
        }

        #region Modify

        /// <summary>
        /// Añade una estación a la lista de estaciones y al catalago
        /// </summary>
        /// <param name="est">
        /// Es la estación a añadir
        /// </param>
        /// <param name="ruta">
        /// ruta de salida del tema
        /// </param>
        public void AddEstacion(Estacion est, string ruta)
        {
            if (SistemaRef == SistemaReferencia.UTMWGS84)
            {
                this.Ubicaciones.Add(est.CoorUTM);
                Catalogo.Rows.Add(est.Codigo, est.Name, est.CoorUTM.X, est.CoorUTM.Y, est.CoorUTM.Z);
            }
            else
            {
                this.Ubicaciones.Add(est.CoorGeo);
                Catalogo.Rows.Add(est.Codigo, est.Name, est.CoorGeo.X, est.CoorGeo.Y, est.CoorGeo.Z);
            }
            EstacionesT.Add(est);

            Catalogo = NormalizaCatalogo(Catalogo);
            DataTable CatTmp = Catalogo.Clone();

            this.CreaTema( ruta, Catalogo);
        }

        /// <summary>
        /// Objeto removedor de una estacion del catalogo
        /// </summary>
        /// <param name="index">indice de la estación en el catalogo y en la lista de estaciones</param>
        /// <param name="ruta">ruta de guardado de la consulta</param>
        public void RemoveEstacion(int index, string ruta)
        {
            EstacionesT.RemoveAt(index);
            Ubicaciones.RemoveAt(index);
            Catalogo.Rows.RemoveAt(index);

            Catalogo = NormalizaCatalogo(Catalogo);
            DataTable CatTmp = Catalogo.Clone();

            this.CreaTema( ruta, Catalogo);
        }

        #endregion

        #region Binary

        /// <summary>
        /// BitConvertor de la información de las estaciones
        /// </summary>
        /// <returns>
        /// The <see cref="byte[]"/>.
        /// </returns>
        public byte[] ToBits()
        {
            List<byte> data = new List<byte>();
            data.AddRange(ShapeRW.BitWorker.GetByte((int)SistemaRef, ShapeRW.orden.BigEndian));//Sistema de referencia
            foreach (var item in EstacionesT)
            {
                byte[] tmp = item.ToBits();
                byte[] tmpi = ShapeRW.BitWorker.GetByte(tmp.Length, ShapeRW.orden.BigEndian);
                data.AddRange(tmpi);
                data.AddRange(tmp);
            }
            return data.ToArray();
        }

        /// <summary>
        /// BitConvertor de la información de las estaciones, incluyendo los valores de depuracion de las series
        /// </summary>
        /// <param name="valdep">indicador de los valores de depuracion de las series</param>
        /// <returns>
        /// The <see cref="byte[]"/>.
        /// </returns>
        public byte[] ToBits(bool valdep)
        {

            List<byte> data = new List<byte>();
            data.AddRange(ShapeRW.BitWorker.GetByte((int)SistemaRef, ShapeRW.orden.BigEndian));//Sistema de referencia
            foreach (Estacion est in EstacionesT)
            {
                byte[] tmp = est.ToBits(true);
                byte[] tmpi = ShapeRW.BitWorker.GetByte(tmp.Length, ShapeRW.orden.BigEndian);
                data.AddRange(tmpi);
                data.AddRange(tmp);
            }
            return data.ToArray();
        }

        /// <summary>
        /// Cargador del flujo binario que contiene la información de las estaciones
        /// </summary>
        /// <param name="data">cadena de bits de la información de las estaciones</param>
        /// <param name="Precision">precisión de la información de depuración de las series</param>
        public Estaciones(byte[] data, int Precision)
        {
            Ubicaciones = new List<Ubicacion>();
            this.Precision = Precision;
            List<byte> tmp = data.ToList();
            SistemaRef = (SistemaReferencia)ShapeRW.BitWorker.ToInt32(data, 0, ShapeRW.orden.BigEndian);

            int lenEst = 0;
            int pos = 4;
            byte[] dataEst = new byte[lenEst];
            EstacionesT = new List<Estacion>();
            while (data.Length > pos)
            {
                lenEst = ShapeRW.BitWorker.ToInt32(data, pos, ShapeRW.orden.BigEndian);
                dataEst = tmp.GetRange(pos + 4, lenEst).ToArray();
                EstacionesT.Add(new Estacion(dataEst));
                pos = pos + 4 + lenEst;
            }

            foreach (var est in EstacionesT)
            {
                if (SistemaRef == SistemaReferencia.UTMWGS84)
                {
                    Ubicaciones.Add(est.CoorUTM);
                }

                if (SistemaRef == SistemaReferencia.Geograficas)
                {
                    Ubicaciones.Add(est.CoorGeo);

                }
            }
        }

        /// <summary>
        /// Cargador del flujo binario que contiene la información de las estaciones
        /// </summary>
        /// <param name="data">cadena de bits de la información de las estaciones</param>
        /// <param name="Precision">precisión de la información de depuración de las series</param>
        /// <param name="valdep">indicador de los valores de depuracion de las series</param>
        public Estaciones(byte[] data, int Precision, bool valdep)
        {
            Ubicaciones = new List<Ubicacion>();
            this.Precision = Precision;
            List<byte> tmp = data.ToList();
            SistemaRef = (SistemaReferencia)ShapeRW.BitWorker.ToInt32(data, 0, ShapeRW.orden.BigEndian);

            int lenEst = 0;
            int pos = 4;
            byte[] dataEst = new byte[lenEst];
            EstacionesT = new List<Estacion>();
            while (data.Length > pos)
            {
                lenEst = ShapeRW.BitWorker.ToInt32(data, pos, ShapeRW.orden.BigEndian);
                dataEst = tmp.GetRange(pos + 4, lenEst).ToArray();
                EstacionesT.Add(new Estacion(dataEst, true));
                pos = pos + 4 + lenEst;
            }

            foreach (var est in EstacionesT)
            {
                if (SistemaRef == SistemaReferencia.UTMWGS84)
                {
                    Ubicaciones.Add(est.CoorUTM);
                }

                if (SistemaRef == SistemaReferencia.Geograficas)
                {
                    Ubicaciones.Add(est.CoorGeo);

                }
            }
        }

        /// <summary>
        /// Constructor básico del objeto estaciones
        /// </summary>
        public Estaciones()
        {
            EstacionesT = new List<Estacion>();
            Ubicaciones = new List<Ubicacion>();
        }

        #endregion

        /// <summary>
        /// Reconstruye la tabla del catalogo con sus columnas como texto
        /// </summary>
        /// <param name="dt">
        /// Tabla a alterar
        /// </param>
        /// <returns>
        /// Tabla resultante
        /// </returns>
        private DataTable NormalizaCatalogo(DataTable dt)
        {
            #region Si no tiene filas la retornación incompleta

            if (dt.Rows.Count == 0)
                return dt;

            #endregion

            DataTable ndt = new DataTable();
            List<bool> columnas = new List<bool>();
            ndt.TableName = dt.TableName;
            List<string>[] cols = new List<string>[dt.Columns.Count];

            #region Inicialización de las columnas auxiliares

            /// new String set
            for (int i = 0; i < cols.Length; i++)
                cols[i] = new List<string>();

            /// Filling
            for (int row = 0; row < dt.Rows.Count; row++)
                for (int col = 0; col < cols.Length; col++)
                    cols[col].Add(dt.Rows[row][col].ToString());

            #endregion

            #region Evaluando las columnas y generando la tabla resultante

            //Columna id
            columnas.Add(false);

            ndt.Columns.Add(dt.Columns[0].ColumnName, System.Type.GetType("System.String"));


            //resto de columnas

            for (int i = 1; i < cols.Length; i++)
            {
                columnas.Add(EsNumerico(cols[i]));
                ndt.Columns.Add(dt.Columns[i].ColumnName, System.Type.GetType("System.String"));
            }

            for (int i = 0; i < cols[1].Count; i++)
            {
                ndt.Rows.Add();
                for (int col = 0; col < cols.Length; col++)
                    ndt.Rows[i][col] = cols[col][i];
            }

            #endregion

            return ndt;
        }

        /// <summary>
        /// Recibe un vector y devuelve si todos sus datos son numericos
        /// </summary>
        /// <param name="im">
        /// Vector a evaluar
        /// </param>
        /// <returns>
        /// retorna si todos los datos del vector son numericos
        /// </returns>
        private bool EsNumerico(List<string> im)
        {
            double dummy;
            foreach (string str in im)
                if (!double.TryParse(str, out dummy))
                    return false;
            return true;
        }

        /// <summary>
        /// Crea un tema en una ruta determinada para un catalogo de estaciones: 
        /// </summary>
        /// <param name="Rutain">Ruta de salida.</param>
        /// <param name="T">Catalogo de estaciones a volver mapa.</param>
        public void CreaTema(string Rutain, DataTable T)
        {
            if (this.Ubicaciones.Count > 0)
            {
                int num = this.Ubicaciones.Count;
                ShapeRW.bounding bounding = new ShapeRW.bounding();
                Ubicacion[] array = this.Ubicaciones.ToArray();
                ShapeRW.Layer[] capas = new ShapeRW.Layer[num];
                int i = 0;
                bounding.Xmin = array[0].X;
                bounding.Xmax = array[0].X;
                bounding.Ymin = array[0].Y;
                bounding.Ymax = array[0].Y;
                while (i < num)
                {
                    capas[i] = new ShapeRW.Layer(ShapeRW.Shape_Tipo.Point, new PointF((float)array[i].X, (float)array[i].Y));
                    if (array[i].X < bounding.Xmin)
                    { 
                        bounding.Xmin = array[i].X;
                    }
                    if (array[i].X > bounding.Xmax)
                    { 
                        bounding.Xmax = array[i].X;
                    }
                    if (array[i].Y < bounding.Ymin)
                    { 
                        bounding.Ymin = array[i].Y;
                    }
                    if (array[i].Y > bounding.Ymax)
                    { 
                        bounding.Ymax = array[i].Y;
                    }
                    i++;
                }
                ShapeRW.crear.shapefile(Rutain, T, ShapeRW.Shape_Tipo.Point, bounding, capas);
            }
        }

        #region Measuremesn of aportation

        /// <summary>
        /// Extract á list of time series filtering paramter, Type and temporality
        /// </summary>
        /// <param name="_tipo">
        /// Type time series
        /// </param>
        /// <param name="_param">
        /// Parameter
        /// </param>
        /// <param name="_tempo">
        /// temporality
        /// </param>
        /// <param name="datos">amount of data required</param>
        /// <returns>
        /// The list
        /// </returns>
        public List<Serie> GetSeries(Tipo _tipo, Parametro _param, Temporalidad _tempo, int datos)
        {
            List<Serie> list = new List<Serie>();
            foreach (Estacion item in EstacionesT)
            {
                foreach (Serie serie in item.Series)
                {
                    list.Add(serie);
                }
            }
            return list.Where((Serie i) => i.parametro == _param && i.TipoS == _tipo && i.temporalidad == _tempo && i.Datos.Length >= datos).ToList();
        }

        /// <summary>
        /// Matriz de distancias euclidiana de primer grado
        /// </summary>
        /// <param name="Reference">
        /// Satema de referencia que se usara para el calculo
        /// </param>
        /// <returns>
        /// Matriz de distancias
        /// </returns>
        public DataTable CalculaMatDist2D(Unidades Reference)
        {
            double referencia = 1;
            if (Reference == Unidades.Metros)
            {
                referencia = 1000;
            }

            DataTable result = new DataTable();
            result.Columns.Add("Cod");
            result.Columns.Add("Centroide", typeof(double));
            result.Rows.Add("Cod");

            foreach (Estacion a in EstacionesT)
            {
                result.Columns.Add(a.Codigo, typeof(double));
                result.Rows.Add(a.Codigo);
            }
            int i = 0, j = 0;

            result.Rows[0][1] = 0.0;
            for (j = 0; j < result.Columns.Count - 2; j++)
            {
                result.Rows[0][j + 2] = GetDistancia.DosDim(Centroide, EstacionesT[j].CoorUTM) / referencia;
                result.Rows[j + 1][1] = GetDistancia.DosDim(Centroide, EstacionesT[j].CoorUTM) / referencia;
            }

            for (i = 0; i < result.Rows.Count - 1; i++)
            {
                for (j = 0; j < result.Columns.Count - 2; j++)
                {
                    result.Rows[i + 1][j + 2] = GetDistancia.DosDim(EstacionesT[i].CoorUTM, EstacionesT[j].CoorUTM) / referencia;
                }
            }
            return result;
        }

        /// <summary>
        /// Matriz de distancias euclidiana de primer grado
        /// </summary>
        /// <param name="Reference">
        /// Satema de referencia que se usara para el calculo
        /// </param>
        /// <returns>
        /// Matriz de distancias
        /// </returns>
        public DataTable CalculaMatDistEuclidiana(Unidades Reference)
        {
            double referencia = 1;
            if (Reference == Unidades.Metros)
            {
                referencia = 1000;
            }

            DataTable result = new DataTable();
            result.Columns.Add("Cod");
            result.Columns.Add("Centroide", typeof(double));
            result.Rows.Add("Cod");

            foreach (Estacion a in EstacionesT)
            {
                result.Columns.Add(a.Codigo, typeof(double));
                result.Rows.Add(a.Codigo);
            }
            int i = 0, j = 0;

            result.Rows[0][1] = 0.0;
            for (j = 0; j < result.Columns.Count - 2; j++)
            {
                result.Rows[0][j + 2] = GetDistancia.Euclidiana(Centroide, EstacionesT[j].CoorUTM) / referencia;
                result.Rows[j + 1][1] = GetDistancia.Euclidiana(Centroide, EstacionesT[j].CoorUTM) / referencia;
            }

            for (i = 0; i < result.Rows.Count - 1; i++)
            {
                for (j = 0; j < result.Columns.Count - 2; j++)
                {
                    result.Rows[i + 1][j + 2] = GetDistancia.Euclidiana(EstacionesT[i].CoorUTM, EstacionesT[j].CoorUTM) / referencia;
                }
            }
            return result;
        }

        /// <summary>
        /// Matriz de Aportes interpolados por inversos
        /// </summary>
        /// <returns></returns>
        public DataTable CalculaMatIv()
        {
            //Matriz de Interpolación por inversos
            DataTable result = new DataTable();
            result.Columns.Add("Cod");
            result.Columns.Add("Centroide", typeof(double));
            result.Rows.Add("Cod");

            foreach (Estacion a in EstacionesT)
            {
                result.Columns.Add(a.Codigo, typeof(double));
                result.Rows.Add(a.Codigo);
            }
            int i = 0, j = 0;

            result.Rows[0][1] = 0.0;
            for (j = 0; j < result.Columns.Count - 2; j++)
            {
                result.Rows[0][j + 2] = 1 / Math.Pow(GetDistancia.DosDim(this.Centroide, EstacionesT[j].CoorUTM), 2);
                result.Rows[j + 1][1] = 1 / Math.Pow(GetDistancia.DosDim(this.Centroide, EstacionesT[j].CoorUTM), 2);
            }

            for (i = 0; i < result.Rows.Count - 1; i++)
            {
                for (j = 0; j < result.Columns.Count - 2; j++)
                {
                    result.Rows[i + 1][j + 2] = 1 / Math.Pow(GetDistancia.DosDim(EstacionesT[i].CoorUTM, EstacionesT[j].CoorUTM), 2);
                }
            }
            return result;
        }

        /// <summary>
        /// Matriz de aportes de inversos de distancia euclidiana
        /// </summary>
        /// <returns></returns>
        public DataTable CalculaMatIDE()
        {
            //Matriz de Interpolación por inversos
            DataTable result = new DataTable();
            result.Columns.Add("Cod");
            result.Columns.Add("Centroide", typeof(double));
            result.Rows.Add("Cod");

            foreach (Estacion a in EstacionesT)
            {
                result.Columns.Add(a.Codigo, typeof(double));
                result.Rows.Add(a.Codigo);
            }
            int i = 0, j = 0;

            result.Rows[0][1] = 0.0;
            for (j = 0; j < result.Columns.Count - 2; j++)
            {
                result.Rows[0][j + 2] = (1 / Math.Pow(GetDistancia.Euclidiana(Centroide, EstacionesT[j].CoorUTM), 2));
                result.Rows[j + 1][1] = (1 / Math.Pow(GetDistancia.Euclidiana(Centroide, EstacionesT[j].CoorUTM), 2));
            }

            for (i = 0; i < result.Rows.Count - 1; i++)
            {
                for (j = 0; j < result.Columns.Count - 2; j++)
                {
                    result.Rows[i + 1][j + 2] = 1 / Math.Pow(GetDistancia.Euclidiana(EstacionesT[i].CoorUTM, EstacionesT[j].CoorUTM), 2);
                }
            }
            return result;
        }

        /// <summary>
        /// Matriz de correlaciones entre las series
        /// </summary>
        /// <returns></returns>
        public DataTable CalculaMatCorr(Parametro _param, Tipo _tipo, Temporalidad _temp)
        {

            DataTable result = new DataTable();

            List<Serie> ts = new List<Serie>();
            foreach (var est in EstacionesT)
            {
                List<Serie> tmp = est.Series.Where(s => s.parametro == _param && s.TipoS == _tipo && s.temporalidad == _temp).ToList();

                ts = ts.Concat(tmp).ToList();
            }

            result.Columns.Add("Cod", typeof(string));
            int i = 0;
            foreach (var t in ts)
            {
                result.Columns.Add(t.Name, typeof(double));
                result.Rows.Add();
                result.Rows[i][0] = t.Name;
                i++;
            }

            i = 0;
            int j = 0;
            double CorAux = 0;
            for (i = 0; i < ts.Count; i++)
            {
                for (j = i; j < ts.Count; j++)
                {
                    CorAux = FuncionesMultiples.GetCorrApSerieXSerie(ts[i], ts[j]);
                    if (double.IsNaN(CorAux))
                        CorAux = 0;
                    result.Rows[i][j + 1] = Math.Round(CorAux, Precision);
                    result.Rows[j][i + 1] = Math.Round(CorAux, Precision);
                }
            }

            return result;
        }

        /// <summary>
        /// Matriz de razones entre las medias de las series
        /// </summary>
        /// <returns></returns>
        public DataTable CalculaVarMedias(Parametro _param, Tipo _tipo, Temporalidad _temp)
        {

            DataTable result = new DataTable();

            List<Serie> ts = new List<Serie>();
            foreach (var est in EstacionesT)
            {
                List<Serie> tmp = est.Series.Where(s => s.parametro == _param && s.TipoS == _tipo && s.temporalidad == _temp).ToList();

                ts = ts.Concat(tmp).ToList();
            }

            result.Columns.Add("Cod", typeof(string));
            int i = 0;
            foreach (var t in ts)
            {
                result.Columns.Add(t.estacion.Codigo, typeof(double));
                result.Rows.Add();
                result.Rows[i][0] = t.Name;
                i++;
            }

            i = 0;
            int j = 0;
            double razon = 0;
            for (i = 0; i < ts.Count; i++)
            {
                for (j = i; j < ts.Count; j++)
                {
                    if (ts[i].Datos.Length != 0)
                        if (ts[j].Datos.Length != 0)
                        {
                            razon = Math.Round((100) * (ts[i].Datos.Average() / ts[j].Datos.Average()), Precision);
                            result.Rows[i][j + 1] = razon;
                            result.Rows[j][i + 1] = Math.Round((100) * (ts[j].Datos.Average() / ts[i].Datos.Average()), Precision);
                        }
                }
            }

            return result;
        }

        /// <summary>
        /// Calcula los datos de consistencia requeridos
        /// </summary>
        /// <param name="_param">
        /// The _param.
        /// </param>
        /// <param name="_tipo">
        /// The _tipo.
        /// </param>
        /// <param name="_temp">
        /// The _temp.
        /// </param>
        /// <returns>
        /// The <see cref="DataTable"/>.
        /// </returns>
        public DataTable CalculaConsistencia(Parametro _param, Tipo _tipo, Temporalidad _temp)
        {
            DataTable result = new DataTable();
            SeriesConsiste = GetSeries(_param, _tipo, _temp);

            result.Columns.Add("Cod", typeof(string));

            int i = 0;
            

            foreach (Serie ts in SeriesConsiste)
            {
                result.Columns.Add(ts.estacion.Codigo, typeof(double));
                i++;
            }
            foreach (string prueba in new[] { "Helmert S", "Helmert C", "Secuencias u", "Secuencias mín", "Secuencias máx", "Mann-Kendall Zs", "Mann-Kendall Zc", "Anderson errores", "t de Student td", "t de Student límite", "Cramer tw1", "Cramer tw2", "Cramer límite" })
                result.Rows.Add(prueba);

            i = 0;
            int j = 0;

            MathLib.Consistencia CONSIST;
            for (i = 0; i < SeriesConsiste.Count; i++)
            {
                CONSIST = new Consistencia(SeriesConsiste[i].Fechas, SeriesConsiste[i].Datos);
                j = i + 1;
                double[] valores = { CONSIST.HelmartAn.s, CONSIST.HelmartAn.c, CONSIST.SecuenciasA.u, CONSIST.SecuenciasA.min, CONSIST.SecuenciasA.max, CONSIST.TKendall.Zs, CONSIST.TKendall.Zc,
                    CONSIST.TAnderson.errores, CONSIST.Tstudent.td, CONSIST.Tstudent.LimStudentDobleCola, CONSIST.TCramer.tw1, CONSIST.TCramer.tw2, CONSIST.TCramer.LimStudentDobleCola };
                for (int k = 0; k < valores.Length; k++)
                    result.Rows[k][j] = valores[k];
            }

            return result;
        }

        /// <summary>
        /// Retorna las series estudiables las Temporalidades requeridasen la lista de estaciones
        /// </summary>
        /// <param name="_param">
        /// The _param.
        /// </param>
        /// <param name="_tipo">
        /// The _tipo.
        /// </param>
        /// <param name="_temp">
        /// The _temp.
        /// </param>
        /// <returns>
        /// The <see cref="List"/>.
        /// </returns>
        public List<Serie> GetSeries(Parametro _param, Tipo _tipo, Temporalidad _temp)
        {
            List<Serie> list = new List<Serie>();
            foreach (Estacion item in EstacionesT)
            {
                var tmp = item.Series.Where((Serie i) => i.parametro == _param && i.TipoS == _tipo && i.temporalidad == _temp).ToList();
                list = list.Concat(tmp).ToList();
            }
            return list;
        }

        #endregion

        #endregion
    }
}
