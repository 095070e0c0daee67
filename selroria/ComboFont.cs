/*
 * Fills a drop-down list with the name of each installed font family and turns the selected name
 * back into a Font; SetFuente selects an entry by family name.
 */
using System.Drawing;
using System.Windows.Forms;

namespace selroria
{
    /// <summary>
    /// Lists the installed font families by name.
    /// </summary>
    public class ComboFont : ComboBox
    {
        public ComboFont()
        {
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            foreach (FontFamily f in FontFamily.Families)
                this.Items.Add(f.Name);
            if (this.Items.Count > 0)
                this.SelectedIndex = 0;
        }

        public Font GetValue()
        {
            // The new font takes this control's own Font.Size, not the size of any font passed to
            // SetFuente.
            return new Font(this.SelectedItem.ToString(), this.Font.Size);
        }

        public void SetFuente(Font f)
        {
            // A family that is not installed gives -1 and leaves the current selection, initially
            // the first family, unchanged.
            int i = this.Items.IndexOf(f.Name);
            if (i >= 0)
                this.SelectedIndex = i;
        }
    }
}
