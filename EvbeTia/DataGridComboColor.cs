/*
 * DataGridView subclass whose constructor adds nothing beyond the base behavior.
 */
using System.Windows.Forms;
using EvbeTia;

namespace EvbeTia
{
    public class DataGridComboColor : DataGridView
    {
        // constructor
        public DataGridComboColor()
            : base()
        {

        }
    }
}
