/*
 * Shows colors as owner-drawn swatches in a drop-down list, followed by a text entry
 * "Personalizado" that opens a color dialog. OnCreateControl rebuilds the list each time the
 * control is created, putting ColorInicial first when it is set and keeping the text entry last.
 * OnSelectedIndexChanged treats the last index as the custom entry, and a color picked there is
 * inserted at the top and selected. SetColor only stores ColorInicial until the list is filled,
 * and GetValue reads the selected item back as a Color.
 */
using System;
using System.Drawing;
using System.Collections.Generic;
using System.Windows.Forms;

namespace EvbeTia
{
    public class ComboColor : ComboBox
    {
        /// <summary>
        /// Gets an empty Color appended for each non-color item that is drawn, and is cleared when
        /// the control is created.
        /// </summary>
        private List<Color> ListaColor;
        /// <summary>
        /// Remains Color.Empty (IsEmpty) unless set, in which case OnCreateControl skips adding it.
        /// </summary>
        public Color ColorInicial;
        /// <summary>
        /// Holds the previous selection, so the dialog can open on the color chosen before the
        /// custom entry.
        /// </summary>
        private int IndexActual = 0;

        // constructor
        public ComboColor()
        {
            this.ListaColor = new List<Color>();
        }

        // Genera un color aleatoriamente
        private Color GetColorAleatorio()
        {
            Random aleatorio = new Random();
            return Color.FromArgb(aleatorio.Next(0, 256),
                                  aleatorio.Next(0, 256),
                                  aleatorio.Next(0, 256),
                                  aleatorio.Next(0, 256));
        }

        // Obtener Valor de Color
        public Color GetValue()
        {
            try
            {
                // When the selection is the "Personalizado" string or SelectedIndex is -1, the
                // cast or indexer throws, and that exception is replaced by the message below.
                return (Color)Items[SelectedIndex];
            }
            catch (Exception)
            {
                throw new Exception("No hay Colores Agregados");
            }
        }

        // Asignar Valor de Color: lo elige en la lista, o lo agrega al inicio si no esta;
        // antes de crear el control queda como ColorInicial
        public void SetColor(Color c)
        {
            ColorInicial = c;
            // Before OnCreateControl fills the list, the color is only stored in ColorInicial and
            // added there later.
            if (Items.Count == 0)
                return;
            // IndexOf uses Color equality, which also compares names, so Color.FromArgb(255, 0,
            // 255, 255) does not match Color.Cyan and is inserted as a new item.
            int i = Items.IndexOf(c);
            if (i < 0)
            {
                Items.Insert(0, c);
                i = 0;
            }
            // Setting this raises OnSelectedIndexChanged, which does not open the dialog because
            // index 0 is not the last index.
            this.SelectedIndex = i;
        }

        // evento que se dispara cuando cambia la seleccion
        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            ColorDialog ColorPersonalizado = new ColorDialog();
            ColorPersonalizado.FullOpen = true;
            // The type check is needed because the previous index can point at the "Personalizado"
            // string.
            if (IndexActual >= 0 && IndexActual < Items.Count && Items[IndexActual] is Color)
                ColorPersonalizado.Color = (Color)Items[IndexActual];
            base.OnSelectedIndexChanged(e);
            // This is updated after the dialog was preloaded, so the dialog starts from the
            // earlier color rather than the new one.
            IndexActual = SelectedIndex;

            // Agregar a lista personalizada si es la ultima opcion ( que es personalizado)
            if (SelectedIndex == (Items.Count - 1) && ColorPersonalizado.ShowDialog() == DialogResult.OK)
            {
                Items.Insert(0, ColorPersonalizado.Color);
                // The nested selection event sees index 0, which is never the last index at this
                // point, so the dialog does not reopen; on Cancel the selection stays on the text
                // entry.
                this.SelectedIndex = 0;
            }
        }

        // evento cuando cambia el valor de enable
        protected override void OnEnabledChanged(EventArgs e)
        {
            base.OnEnabledChanged(e);
        }

        // evento que define como pintar las opciones de color en el combo box
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index < 0)
                return;
            else if (!(Items[e.Index] is Color))
            {
                ListaColor.Add(new Color());
                // Only the text is drawn, indented 25 pixels, with no background.
                e.Graphics.DrawString(Items[e.Index].ToString(), this.Font, Brushes.Black, e.Bounds.Left + 25, e.Bounds.Top + 2);
                return;
            }

            Color ColorActual = (Color)Items[e.Index];
            e.DrawBackground();

            Brush brush = new SolidBrush(ColorActual);
            Pen penBorde = new Pen(e.ForeColor);
            Brush textBrush = new SolidBrush(e.ForeColor);

            // This compares names, so only the named White is skipped and its row shows just the
            // background.
            if (ColorActual.Name != Color.White.Name)
            {
                // Swatch width follows the control width, and the fill below sits one pixel inside
                // this border.
                e.Graphics.DrawRectangle(penBorde, new Rectangle(e.Bounds.Left + 2, e.Bounds.Top + 2, this.Width - 27, e.Bounds.Size.Height - 4));

                e.Graphics.FillRectangle(brush, new Rectangle(e.Bounds.Left + 3, e.Bounds.Top + 3,
                                                              this.Width - 28, e.Bounds.Size.Height - 5));
            }

            brush.Dispose();
            penBorde.Dispose();
            textBrush.Dispose();
        }

        // evento que se produce cuando el control esta listo
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this.DropDownStyle = ComboBoxStyle.DropDownList;
            // Owner drawing is what makes OnDrawItem run for each item.
            this.DrawMode = DrawMode.OwnerDrawFixed;
            this.Items.Clear();
            this.ListaColor.Clear();

            if (!ColorInicial.IsEmpty)
                this.Items.Add(ColorInicial);

            this.Items.Add(Color.Cyan);
            this.Items.Add(Color.AntiqueWhite);
            this.Items.Add(Color.Aqua);
            this.Items.Add(Color.Aquamarine);
            this.Items.Add(Color.Azure);
            this.Items.Add(Color.Beige);
            this.Items.Add(Color.Bisque);
            this.Items.Add(Color.Black);
            this.Items.Add(Color.Blue);
            this.Items.Add(Color.Green);
            this.Items.Add(Color.Yellow);
            this.Items.Add(Color.Violet);
            this.Items.Add(Color.Orange);
            this.Items.Add(Color.Gray);
            this.Items.Add(Color.Gold);
            this.Items.Add(Color.GreenYellow);
            this.Items.Add(Color.IndianRed);
            this.Items.Add(Color.DeepPink);
            this.Items.Add(Color.DarkRed);
            this.Items.Add(Color.Coral);
            // This entry must stay last, because OnSelectedIndexChanged treats the last index as
            // the custom-color choice.
            this.Items.Add("Personalizado");
            this.SelectedIndex = 0;
        }
        
        // metodo de refresco 
        public override void Refresh()
        {
            base.Refresh();
        }
        
        // procedimiento para asignar los valores desde el diseñador
        protected override void AddItemsCore(object[] value)
        {
            // Items added here are discarded when OnCreateControl clears the list.
            base.AddItemsCore(value);
        }
    }
}
