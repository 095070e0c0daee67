/*
 * Represents a climate station and its series, built from given catalogue data, from a catalogue
 * lookup by code, or from bytes produced by ToBits. The constructors do the loading:
 * BuscaEnCatalogos fills Base, name and coordinates, then CargaSeries queries each selected
 * parameter's daily table and derives monthly and annual series from it. Failures are recorded per
 * parameter in Errores instead of being thrown, so a station can end up with only some series.
 * ToBits and the byte constructor share one layout and must use the same valdep flag.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Linq;
using basesclimatologicas;
using MathLib;
using ShapeRW;

namespace Brisato
{
    /// <summary>
    /// Estación climatológica: su catálogo (código, nombre, coordenadas) y sus series. Al crearla carga, por cada
    /// parámetro elegido, la serie diaria de las tablas y las series mensuales y anuales que de ella derivan.
    /// </summary>
    public class Estacion
    {
        public string Codigo;
        public string Name;
        public BasesDatos Base;
        public FuenteDatos Fuente;
        public Ubicacion CoorGeo;
        public Ubicacion CoorUTM;
        public List<Serie> Series = new List<Serie>();
        /// <summary>
        /// Receives one message per parameter that could not be loaded, and one when the code is in
        /// no catalogue.
        /// </summary>
        public List<string> Errores = new List<string>();

        /// <summary>
        /// Valores de depuración: número mínimo de registros al mes y porcentaje mínimo de datos (mes y año)
        /// </summary>
        public int[] ValDepura;
        /// <summary>
        /// Number of decimals passed to ProcesaSeriesDiarias when deriving series.
        /// </summary>
        public int Decimales;

        /// <summary>
        /// Leaves every field unset except the empty Series and Errores lists.
        /// </summary>
        public Estacion()
        {
        }

        public Estacion(string codigo, string nombre, BasesDatos baseDatos, FuenteDatos fuente, Ubicacion coorGeo, Ubicacion coorUTM, int[] valDepura, bool[] parametros, int decimales)
        {
            Codigo = codigo;
            Name = nombre;
            Base = baseDatos;
            Fuente = fuente;
            CoorGeo = coorGeo;
            CoorUTM = coorUTM;
            // CargaSeries reads entries 0 and 1, so the array needs at least two.
            ValDepura = valDepura;
            Decimales = decimales;
            // Runs last because CargaSeries reads the fields assigned above.
            CargaSeries(parametros);
        }

        /// <summary>
        /// Estación buscada por su código en los catálogos, con sus valores de depuración
        /// </summary>
        public Estacion(string codigo, string nombre, FuenteDatos fuente, int minRegistros, int minPorcentaje, bool[] parametros, int decimales)
        {
            Codigo = codigo;
            Name = nombre;
            Fuente = fuente;
            ValDepura = new int[] { minRegistros, minPorcentaje };
            Decimales = decimales;
            // When the code is not found, Base keeps its default value and no series are loaded.
            if (BuscaEnCatalogos())
                CargaSeries(parametros);
        }

        /// <summary>
        /// Builds a nine-entry mask with only the given parameter's index true; a parameter of
        /// value 2 gives false, false, true, then six false.
        /// </summary>
        public Estacion(string codigo, string nombre, FuenteDatos fuente, int minRegistros, int minPorcentaje, Parametro parametro, int decimales)
            : this(codigo, nombre, fuente, minRegistros, minPorcentaje, Enumerable.Range(0, 9).Select(i => i == (int)parametro).ToArray(), decimales)
        {
        }

        /// <summary>
        /// Estación con todos sus parámetros, buscada por su código en los catálogos
        /// </summary>
        public Estacion(string codigo, int datosTotales, int datosAño, int decimales)
            : this(codigo, null, FuenteDatos.Local, datosTotales, datosAño, Enumerable.Repeat(true, 9).ToArray(), decimales)
        {
        }

        public Estacion(byte[] data) : this(data, false)
        {
        }

        /// <summary>
        /// Estación leída de su flujo binario (ToBits); valdep: las series llevan su valor de depuración
        /// </summary>
        public Estacion(byte[] data, bool valdep)
        {
            // Layout: code and name as length-prefixed text, geographic and UTM locations of 24
            // bytes each, then series blocks.
            int pos = 0;
            Codigo = LeeTexto(data, ref pos);
            Name = LeeTexto(data, ref pos);
            CoorGeo = new Ubicacion(data.Skip(pos).Take(24).ToArray());
            CoorUTM = new Ubicacion(data.Skip(pos + 24).Take(24).ToArray());
            pos += 48;
            // Each block is a 4-byte big-endian length followed by that many bytes of one series.
            while (pos < data.Length)
            {
                int len = BitWorker.ToInt32(data, pos, orden.BigEndian);
                byte[] serie = data.Skip(pos + 4).Take(len).ToArray();
                Series.Add(valdep ? new Serie(serie, this, true) : new Serie(serie, this));
                pos += 4 + len;
            }
        }

        public byte[] ToBits()
        {
            return ToBits(false);
        }

        public byte[] ToBits(bool valdep)
        {
            List<byte> data = new List<byte>();
            EscribeTexto(data, Codigo);
            EscribeTexto(data, Name);
            data.AddRange(CoorGeo.GetBytes());
            data.AddRange(CoorUTM.GetBytes());
            foreach (Serie s in Series)
            {
                // Series are written with or without their depuration value, so reading must use
                // the same flag.
                byte[] tmp = valdep ? s.GetByte(true) : s.GetByte();
                data.AddRange(BitWorker.GetByte(tmp.Length, orden.BigEndian));
                data.AddRange(tmp);
            }
            return data.ToArray();
        }

        /// <summary>
        /// Carga la serie diaria de cada parámetro elegido y las mensuales y anuales que ProcesaSeriesDiarias deriva
        /// </summary>
        private void CargaSeries(bool[] parametros)
        {
            // The mask index is the Parametro value; a shorter mask simply selects fewer
            // parameters.
            for (int i = 0; i < parametros.Length; i++)
            {
                if (!parametros[i])
                    continue;
                Parametro param = (Parametro)i;
                try
                {
                    // Indexes past Tormentas_Electricas have no table, so they end as an error
                    // entry.
                    if (i > (int)parametrosclimatologicos.Tormentas_Electricas)
                        throw new ArgumentException("no está en las bases climatológicas");
                    DataTable tabla = buscar.GetDatosDiarios(Base.ToString(), Codigo, (parametrosclimatologicos)i);
                    if (tabla.Rows.Count == 0)
                        throw new ArgumentException("no hay datos en la base " + Base);
                    Serie diaria = new Serie(Codigo, this, tabla, param, Tipo.Totales, Temporalidad.Diaria);
                    Series.Add(diaria);
                    List<double[]> r = FuncionesMultiples.ProcesaSeriesDiarias(diaria.Fechas, diaria.Datos, ValDepura[0], ValDepura[1], Decimales);
                    // r trae las series mensuales desde r[0] y las anuales desde r[10], en el mismo orden.
                    foreach (Temporalidad temporalidad in new[] { Temporalidad.Mensual, Temporalidad.Anual })
                    {
                        // Offset 0 picks monthly arrays and 10 annual ones; each call pairs a date
                        // array with a data array, so annual means use r[10] and r[16].
                        int o = temporalidad == Temporalidad.Mensual ? 0 : 10;
                        AgregaSerie(r[o], r[o + 1], param, Tipo.Totales, temporalidad);
                        AgregaSerie(r[o], r[o + 2], param, Tipo.Vacios, temporalidad);
                        // Maximums use their own dates in r[o + 3] rather than r[o].
                        AgregaSerie(r[o + 3], r[o + 4], param, Tipo.Maximos, temporalidad);
                        AgregaSerie(r[o], r[o + 5], param, Tipo.Minima, temporalidad);
                        AgregaSerie(r[o], r[o + 6], param, Tipo.Media, temporalidad);
                        // Days with rain are added only for precipitation.
                        if (param == Parametro.Precipitacion)
                            AgregaSerie(r[o], r[o + 7], param, Tipo.Diasclluvia, temporalidad);
                        AgregaSerie(r[o], r[o + 9], param, Tipo.CantidadDatos, temporalidad);
                    }
                }
                catch (Exception ex)
                {
                    Errores.Add("Estación " + Codigo + " " + Name + ", " + param + ": " + ex.Message);
                }
            }
        }

        private void AgregaSerie(double[] fechas, double[] datos, Parametro param, Tipo tipo, Temporalidad temporalidad)
        {
            Series.Add(new Serie(Codigo, this, fechas, datos, param, tipo, temporalidad));
        }

        /// <summary>
        /// Busca la estación en los catálogos de las bases: base, nombre y coordenadas (UTM en la zona de su longitud)
        /// </summary>
        private bool BuscaEnCatalogos()
        {
            // Searches the bases in enum order and keeps the first one whose catalogue has the
            // code.
            foreach (BasesDatos b in Enum.GetValues(typeof(BasesDatos)))
            {
                // The corners 180,90 and -180,-90 span the whole globe, so no station is excluded
                // by position.
                DataTable cat = buscar.Catalogo(b.ToString(), Enumerable.Repeat(1, 9).ToArray(), new PointF(180, 90), new PointF(-180, -90), Fuente);
                DataRow row = cat.Rows.Cast<DataRow>().FirstOrDefault(r => r[0].ToString() == Codigo);
                if (row == null)
                    continue;
                Base = b;
                // A name passed to the constructor takes precedence over the catalogue's.
                if (Name == null)
                    Name = row[1].ToString();
                double lon = Convert.ToDouble(row[2]), lat = Convert.ToDouble(row[3]), alt = Convert.ToDouble(row[4]);
                CoorGeo = new Ubicacion(lon, lat, alt);
                // The zone is (int)((180 - lon) / 6) + 1: lon 99 gives 13.5, truncated to 13, so
                // zone 14, and the point is sent with x -99.
                PointF utm = proyeccion.ToUTM(SistemaReferencia.Geograficas, new PointF((float)-lon, (float)lat), (int)((180 - lon) / 6) + 1);
                CoorUTM = new Ubicacion(utm, alt);
                return true;
            }
            Errores.Add("Estación " + Codigo + ": no está en los catálogos");
            return false;
        }

        private static void EscribeTexto(List<byte> data, string s)
        {
            // A null name is written as empty text, so it reads back as empty.
            byte[] b = BitWorker.GetBytes(s ?? "");
            data.AddRange(BitWorker.GetByte(b.Length, orden.BigEndian));
            data.AddRange(b);
        }

        private static string LeeTexto(byte[] data, ref int pos)
        {
            int len = BitWorker.ToInt32(data, pos, orden.BigEndian);
            // Reads the len bytes after the prefix and moves pos past them for the next field.
            string s = BitWorker.ToString(data, pos + 4, pos + 4 + len);
            pos += 4 + len;
            return s;
        }
    }
}
