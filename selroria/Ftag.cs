/*
 * Builds the label dialog in code. The caller must set mapa before showing it, because Load fills
 * the layer list from mapa.SelectedMap and presets font, colour, size and alignment from the
 * shared static Estilo. Choosing a layer refills the field list from that layer's attribute table.
 * On OK, resultado holds the layer index, field index, font family name, colour, size and
 * alignment; Cancel leaves it unset.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using EvbeTia;

namespace selroria
{
    /// <summary>
    /// Label dialog over the map: layer, field, font, colour, size and alignment. It opens with the
    /// default label style (Estilo, set through GenericFormTags).
    /// </summary>
    public class Ftag : Form
    {
        /// <summary>
        /// This single instance is shared by every Ftag, so whatever is assigned here becomes the
        /// style that each later dialog opens with.
        /// </summary>
        public static TagLayerType Estilo = new TagLayerType(new byte[0]);

        public MapaF mapa;
        public Tuple<int, int, string, Color, int, TagAling> resultado;

        public ComboBox capas = new ComboBox();
        public ComboBox campos = new ComboBox();
        public ComboFont fuente = new ComboFont();
        public ComboColor color = new ComboColor();
        public NumericUpDown tamaño = new NumericUpDown();
        public ComboBox alineacion = new ComboBox();
        public Button aceptar = new Button();
        public Button cancelar = new Button();

        public Ftag()
        {
            this.Text = "Etiquetas";
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(280, 230);
            string[] titulos = { "Capa", "Campo", "Fuente", "Color", "Tamaño", "Alineación" };
            Control[] controles = { capas, campos, fuente, color, tamaño, alineacion };
            for (int i = 0; i < controles.Length; i++)
            {
                this.Controls.Add(new Label() { Text = titulos[i], Location = new Point(8, 12 + 30 * i), Size = new Size(70, 20) });
                controles[i].Location = new Point(84, 9 + 30 * i);
                controles[i].Size = new Size(186, 21);
                this.Controls.Add(controles[i]);
            }
            capas.DropDownStyle = ComboBoxStyle.DropDownList;
            campos.DropDownStyle = ComboBoxStyle.DropDownList;
            alineacion.DropDownStyle = ComboBoxStyle.DropDownList;
            // The items are the enum names as text, so Load selects one with
            // Estilo.Aling.ToString() and OK turns the text back into the value with Enum.Parse.
            alineacion.Items.AddRange(Enum.GetNames(typeof(TagAling)));
            tamaño.Minimum = 1;
            tamaño.Maximum = 72;
            aceptar.Text = "Aceptar";
            aceptar.Location = new Point(114, 196);
            cancelar.Text = "Cancelar";
            cancelar.Location = new Point(195, 196);
            cancelar.DialogResult = DialogResult.Cancel;
            this.Controls.Add(aceptar);
            this.Controls.Add(cancelar);
            this.AcceptButton = aceptar;
            this.CancelButton = cancelar;
            capas.SelectedIndexChanged += capas_SelectedIndexChanged;
            aceptar.Click += aceptar_Click;
            this.Load += Ftag_Load;
        }

        private void Ftag_Load(object sender, EventArgs e)
        {
            foreach (MapaF.MapLayer l in mapa.SelectedMap.Layers)
                capas.Items.Add(l.Name);
            if (capas.Items.Count > 0)
                capas.SelectedIndex = Math.Max(0, Math.Min(mapa.SelectedMap.SelectedLayerIndex, capas.Items.Count - 1));
            // If Estilo's font family is not installed, the first family in the list stays
            // selected.
            fuente.SetFuente(Estilo.font);
            color.SetColor(Estilo.brush.Color);
            // Estilo.tamaño must lie in 1..72, or the Value setter throws.
            tamaño.Value = Estilo.tamaño;
            alineacion.SelectedItem = Estilo.Aling.ToString();
        }

        private void capas_SelectedIndexChanged(object sender, EventArgs e)
        {
            campos.Items.Clear();
            // Layers is indexed by the combo position, which matches because Load added the names
            // in the same order as mapa.SelectedMap.Layers.
            foreach (DataColumn c in mapa.SelectedMap.Layers[capas.SelectedIndex].AtribTable.Columns)
                campos.Items.Add(c.ColumnName);
            if (campos.Items.Count > 0)
                campos.SelectedIndex = 0;
        }

        private void aceptar_Click(object sender, EventArgs e)
        {
            // Without a layer or a field selected, the click does nothing and the dialog stays
            // open.
            if (capas.SelectedIndex < 0 || campos.SelectedIndex < 0)
                return;
            // Only the font family name is returned; the size comes separately from tamaño.
            resultado = new Tuple<int, int, string, Color, int, TagAling>(capas.SelectedIndex, campos.SelectedIndex,
                fuente.GetValue().Name, color.GetValue(), (int)tamaño.Value, (TagAling)Enum.Parse(typeof(TagAling), alineacion.SelectedItem.ToString()));
            DialogResult = DialogResult.OK;
        }
    }
}
