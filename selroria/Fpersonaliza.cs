/*
 * Builds a fixed dialog in code for a layer's name, colour and size. The caller fills it with
 * ccargavalores, shows it, and on OK reads resultado, a tuple of name, size and colour. The path
 * label is only displayed and is never returned. Cancel closes the dialog through its DialogResult
 * without setting resultado.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvbeTia;

namespace selroria
{
    /// <summary>
    /// Layer style dialog opened from the legend: name, colour and size (of points or lines) of
    /// the layer; the path is only shown.
    /// </summary>
    public class Fpersonaliza : Form
    {
        public Tuple<string, int, Color> resultado;

        public TextBox nombre = new TextBox();
        public ComboColor color = new ComboColor();
        public NumericUpDown tamaño = new NumericUpDown();
        public Label ruta = new Label();
        public Button aceptar = new Button();
        public Button cancelar = new Button();

        public Fpersonaliza()
        {
            this.Text = "Capa";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(300, 170);
            string[] titulos = { "Nombre", "Color", "Tamaño" };
            Control[] controles = { nombre, color, tamaño };
            // Row i puts its label at y = 12 + 30i and its control three pixels higher at 9 + 30i,
            // so the three rows sit at 12, 42 and 72.
            for (int i = 0; i < controles.Length; i++)
            {
                this.Controls.Add(new Label() { Text = titulos[i], Location = new Point(8, 12 + 30 * i), Size = new Size(70, 20) });
                controles[i].Location = new Point(84, 9 + 30 * i);
                controles[i].Size = new Size(206, 21);
                this.Controls.Add(controles[i]);
            }
            // Minimum stays at the NumericUpDown default of 0, so sizes 0..100 are accepted; a
            // size outside that range passed to ccargavalores makes the Value setter throw.
            tamaño.Maximum = 100;
            ruta.Location = new Point(8, 100);
            ruta.Size = new Size(284, 30);
            this.Controls.Add(ruta);
            aceptar.Text = "Aceptar";
            aceptar.Location = new Point(134, 138);
            cancelar.Text = "Cancelar";
            cancelar.Location = new Point(215, 138);
            cancelar.DialogResult = DialogResult.Cancel;
            this.Controls.Add(aceptar);
            this.Controls.Add(cancelar);
            this.AcceptButton = aceptar;
            this.CancelButton = cancelar;
            aceptar.Click += aceptar_Click;
        }

        public void ccargavalores(Color color, string name, int size, string path)
        {
            this.color.SetColor(color);
            this.nombre.Text = name;
            this.tamaño.Value = size;
            this.ruta.Text = path;
        }

        private void aceptar_Click(object sender, EventArgs e)
        {
            // resultado is filled before DialogResult is set, because setting DialogResult closes
            // the modal dialog and the caller reads resultado once ShowDialog returns OK.
            resultado = new Tuple<string, int, Color>(nombre.Text, (int)tamaño.Value, color.GetValue());
            DialogResult = DialogResult.OK;
        }
    }
}
