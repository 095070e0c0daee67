/*
 * Shows only the rows of another BasicTable whose positions are listed as selected parts of the
 * map's selected layer. Mapa and tabla must be set before Refresh, and tabla's DataSource must be
 * a DataTable. OnCreateControl copies display properties from tabla once the control exists.
 */
#region

using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using MathLib.Triangulacion;

#endregion

namespace selroria
{
#region atribcloneselect

public class atribcloneselect: exartimata.BasicTable
{
    #region Mapaf
    private MapaF _MapaF;
    [Category("SorterBoll")]
    public MapaF Mapa
    {
        get
        {
            return _MapaF;
        }
        set
        {
            _MapaF=value;
        }
    }
    private exartimata.BasicTable _Tabla;
    [Category("Tabla")]
    public exartimata.BasicTable tabla
    {
        get
        {
            return _Tabla;
        }
        set
        {
            _Tabla=value;
        }
    }

    #endregion
    public atribcloneselect(): base()
    {

    }
    protected override void OnCreateControl()
    {
        base.OnCreateControl();
        if (_Tabla!= null)
        {
            this.CopyBasicPropites(_Tabla);
        }
    }
    public override void Refresh()
    {
        // Clone copies the schema only. Selected part numbers are used as row positions in
        // ascending order, so a repeated number imports that row twice.
        DataTable seleccion=((DataTable)_Tabla.DataSource).Clone();
        List<int> partes=_MapaF.SelectedMap.SelectedLayer.SelectedParts;
        IEnumerable<int> ordenadas=from t in partes orderby t select t;
        foreach (int parte in ordenadas)
        {
            seleccion.ImportRow(((DataTable)_Tabla.DataSource).Rows[parte]);
        }
        // Marks the imported rows as unchanged.
        seleccion.AcceptChanges();
        this.DataSource=seleccion;
        int j=0;
        // Visibility is copied column by column by position, which assumes both grids have the
        // same columns in the same order.
        foreach (DataGridViewColumn columna in _Tabla.Columns)
        {
            Columns[j].Visible=columna.Visible;
            j++;
        }
        SetFrozenAndVisibleColums(_Tabla);
        base.Refresh();
    }
}

#endregion
}
