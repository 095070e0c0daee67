/*
 * A fixed 500 by 350 window whose only control, a read-only multi-line text box, fills the form
 * and scrolls both ways to show the error text.
 */
using System.Windows.Forms;

namespace Brisato
{
    /// <summary>
    /// Ventana con los errores de los ajustes de AplicaDistribucionF.
    /// </summary>
    public class ErroresF : Form
    {
        public TextBox textBox1;

        public ErroresF()
        {
            textBox1 = new TextBox();
            textBox1.Multiline = true;
            textBox1.ReadOnly = true;
            textBox1.ScrollBars = ScrollBars.Both;
            textBox1.Dock = DockStyle.Fill;
            Controls.Add(textBox1);
            Text = "Errores";
            Size = new System.Drawing.Size(500, 350);
        }
    }
}
