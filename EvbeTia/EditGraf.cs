/*
 * Dialog that lists the series of SeriesGF by name and edits the selected one's name, drawing
 * type, color and line width. OnLoad fills the list and selects the first entry. That selection
 * loads the series into the editors. From then on, each editor change writes straight back into
 * the same SerieGraf object, so there is no copy to apply or discard. The cargando flag tells
 * programmatic loading apart from user edits. SeriesGF must be assigned before the form is shown.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EvbeTia
{
    /// <summary>
    /// Dialogo de propiedades de la grafica: cada cambio se escribe en la serie elegida de SeriesGF,
    /// que es la lista viva de la grafica.
    /// </summary>
    public class EditGraf : Form
    {
        /// <summary>
        /// Must be set before showing the form: OnLoad enumerates it. List positions map one-to-one
        /// to its elements, because names are added in the same order.
        /// </summary>
        public List<SerieGraf> SeriesGF;

        private ListBox listaSeries = new ListBox();
        private TextBox textoNombre = new TextBox();
        private ComboBox comboTipo = new ComboBox();
        private ComboColor comboColor = new ComboColor();
        private NumericUpDown anchoLinea = new NumericUpDown();
        private Button botonAceptar = new Button();
        /// <summary>
        /// True while listaSeries_SelectedIndexChanged copies a series into the editors, so Cambio
        /// ignores the change events those assignments raise.
        /// </summary>
        private bool cargando;

        // constructor
        public EditGraf()
        {
            this.Text = "Propiedades";
            this.ClientSize = new Size(420, 200);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = FormStartPosition.CenterParent;

            listaSeries.SetBounds(10, 10, 150, 180);
            Etiqueta("Nombre", 13);
            textoNombre.SetBounds(250, 10, 160, 20);
            Etiqueta("Tipo", 48);
            comboTipo.SetBounds(250, 45, 160, 20);
            comboTipo.DropDownStyle = ComboBoxStyle.DropDownList;
            // The items are the boxed enum values themselves. This lets loading select by ser.tipo
            // and lets Cambio cast SelectedItem straight back to SerieGraf.Tipo.
            comboTipo.Items.AddRange(Array.ConvertAll((SerieGraf.Tipo[])Enum.GetValues(typeof(SerieGraf.Tipo)), t => (object)t));
            Etiqueta("Color", 83);
            comboColor.SetBounds(250, 80, 160, 20);
            Etiqueta("Ancho", 118);
            anchoLinea.SetBounds(250, 115, 60, 20);
            anchoLinea.DecimalPlaces = 1;
            // Widths below 0.5 cannot be shown; loading clamps them up to this minimum.
            anchoLinea.Minimum = 0.5M;
            botonAceptar.SetBounds(330, 165, 80, 25);
            botonAceptar.Text = "Aceptar";
            botonAceptar.DialogResult = DialogResult.OK;
            this.AcceptButton = botonAceptar;

            listaSeries.SelectedIndexChanged += new EventHandler(listaSeries_SelectedIndexChanged);
            textoNombre.TextChanged += new EventHandler(Cambio);
            comboTipo.SelectedIndexChanged += new EventHandler(Cambio);
            comboColor.SelectedIndexChanged += new EventHandler(Cambio);
            anchoLinea.ValueChanged += new EventHandler(Cambio);
            this.Controls.AddRange(new Control[] { listaSeries, textoNombre, comboTipo, comboColor, anchoLinea, botonAceptar });
        }

        /// <summary>
        /// Adds a label at height y in the column between the series list and the editors.
        /// </summary>
        private void Etiqueta(string texto, int y)
        {
            Label l = new Label();
            l.Text = texto;
            l.SetBounds(175, y, 70, 20);
            this.Controls.Add(l);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            foreach (SerieGraf ser in SeriesGF)
                listaSeries.Items.Add(ser.Name ?? "");
            // Setting index 0 raises SelectedIndexChanged, which loads the first series. With an
            // empty list nothing is selected, and Cambio returns without writing.
            if (listaSeries.Items.Count > 0)
                listaSeries.SelectedIndex = 0;
        }

        // muestra la serie elegida
        private void listaSeries_SelectedIndexChanged(object sender, EventArgs e)
        {
            SerieGraf ser = SeriesGF[listaSeries.SelectedIndex];
            cargando = true;
            textoNombre.Text = ser.Name;
            comboTipo.SelectedItem = ser.tipo;
            comboColor.SetColor(ser._Color);
            // Clamping keeps Value from going below Minimum. For example, a stored Whidt of 0.2
            // shows as 0.5. The series keeps 0.2 until any editor changes, because Cambio then
            // writes 0.5 back.
            anchoLinea.Value = Math.Max(anchoLinea.Minimum, (decimal)ser.Whidt);
            cargando = false;
        }

        // escribe en la serie elegida lo que cambio el usuario
        private void Cambio(object sender, EventArgs e)
        {
            if (cargando || listaSeries.SelectedIndex < 0)
                return;
            SerieGraf ser = SeriesGF[listaSeries.SelectedIndex];
            ser.Name = textoNombre.Text;
            // Each change rewrites name, type and width from the editors, not only the field that
            // raised the event.
            ser.tipo = (SerieGraf.Tipo)comboTipo.SelectedItem;
            // The color is written only when the combo's selected item is a Color.
            if (comboColor.SelectedItem is Color)
                ser._Color = comboColor.GetValue();
            ser.Whidt = (float)anchoLinea.Value;
        }
    }
}
