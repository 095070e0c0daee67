using System.Windows.Forms;

namespace exartimata
{
    /// <summary>
    /// Tabla base de las tablas de atributos: de sólo lectura, con selección por filas
    /// </summary>
    public class BasicTable : DataGridView
    {
        public BasicTable()
        {
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
        }

        /// <summary>
        /// Toma de la tabla t su apariencia básica
        /// </summary>
        public void CopyBasicPropites(BasicTable t)
        {
            Font = t.Font;
            BackgroundColor = t.BackgroundColor;
            DefaultCellStyle = t.DefaultCellStyle;
            ColumnHeadersDefaultCellStyle = t.ColumnHeadersDefaultCellStyle;
            AlternatingRowsDefaultCellStyle = t.AlternatingRowsDefaultCellStyle;
            RowHeadersVisible = t.RowHeadersVisible;
        }

        /// <summary>
        /// Copia de la tabla t qué columnas están fijas y cuáles visibles
        /// </summary>
        public void SetFrozenAndVisibleColums(BasicTable t)
        {
            for (int j = 0; j < Columns.Count && j < t.Columns.Count; j++)
            {
                Columns[j].Frozen = t.Columns[j].Frozen;
                Columns[j].Visible = t.Columns[j].Visible;
            }
        }
    }
}
