using System;
using System.Data;
using System.Linq;
using System.Text;
using NetTopologySuite.IO.Esri.Dbf;
using NetTopologySuite.IO.Esri.Dbf.Fields;

namespace ShapeRW
{
    /// <summary>
    /// Tabla de atributos (.dbf) de un shapefile, leída y escrita con NetTopologySuite.IO.Esri
    /// </summary>
    public class DBF
    {
        public DataTable BData = new DataTable();

        /// <summary>
        /// Lee el .dbf: una columna por campo y una fila por registro, en el orden del archivo
        /// </summary>
        public DBF(string path, Encoding enc)
        {
            using (DbfReader lector = new DbfReader(path, enc))
            {
                foreach (DbfField campo in lector.Fields)
                    BData.Columns.Add(campo.Name, TipoColumna(campo.FieldType));
                while (lector.Read())
                    BData.Rows.Add(lector.Fields.Select(c => c.Value ?? DBNull.Value).ToArray());
            }
        }

        static Type TipoColumna(DbfType tipo)
        {
            switch (tipo)
            {
                case DbfType.Numeric:
                case DbfType.Float:
                    return typeof(double);
                case DbfType.Date:
                    return typeof(DateTime);
                case DbfType.Logical:
                    return typeof(bool);
                default:
                    return typeof(string);
            }
        }

        /// <summary>
        /// Escribe la tabla como dBASE III: columnas numéricas como N, las demás como C
        /// </summary>
        public static void WriteDBF(string path, DataTable datos, Encoding enc)
        {
            DbfField[] campos = datos.Columns.Cast<DataColumn>().Select(c => EsNumero(c.DataType)
                ? (DbfField)new DbfNumericDoubleField(Nombre(c))
                : new DbfCharacterField(Nombre(c), Math.Min(254, Math.Max(1, datos.Rows.Cast<DataRow>().Select(r => enc.GetByteCount(r[c].ToString())).DefaultIfEmpty(1).Max())))).ToArray();
            using (DbfWriter escritor = new DbfWriter(path, campos, enc))
            {
                foreach (DataRow fila in datos.Rows)
                {
                    for (int i = 0; i < campos.Length; i++)
                        campos[i].Value = fila.IsNull(i) ? null : campos[i] is DbfCharacterField ? fila[i].ToString() : (object)Convert.ToDouble(fila[i]);
                    escritor.Write();
                }
            }
        }

        /// <summary>
        /// dBASE III guarda a lo más 10 caracteres del nombre del campo
        /// </summary>
        static string Nombre(DataColumn c)
        {
            return c.ColumnName.Length > 10 ? c.ColumnName.Substring(0, 10) : c.ColumnName;
        }

        static bool EsNumero(Type t)
        {
            return t == typeof(double) || t == typeof(float) || t == typeof(decimal) || t == typeof(int) || t == typeof(long) || t == typeof(short) || t == typeof(byte);
        }
    }
}
