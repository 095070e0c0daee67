/*
 * A modal dialog for editing a tag layer's font, size, color and alignment. The caller assigns
 * TagType before showing it. The Load handler copies those values into the controls and checks the
 * box that matches the alignment. The eight position checkboxes act as one exclusive group, each
 * recording its alignment in alineacion, while the aleatorio radio button disables them. Accepting
 * builds a new TagLayerType from the controls and alineacion and closes with OK; cancelling closes
 * with Cancel and leaves TagType as it was.
 */
using System ;
using System.ComponentModel ;
using System.Drawing ;
using System.Data ;
using System.Windows.Forms ;
using exartimata ;
using EvbeTia ;


namespace selroria
{
    public partial class GenericFormTags : System.Windows.Forms.Form
    {

		/// <summary>
		/// Serves as both input and output: Load reads it, and the accept handler replaces it with
		/// a new instance, so the caller should read it only after an OK result.
		/// </summary>
		public TagLayerType TagType;
		/// <summary>
		/// The alignment written into the result. It is set by the checkbox handlers, by the
		/// aleatorio handler, and directly by Load only in the Abajo case.
		/// </summary>
		TagAling alineacion;

		public System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Label label11;
		public System.Windows.Forms.NumericUpDown sizetext;
		private System.Windows.Forms.Label headingLabel;
		private System.Windows.Forms.Label bodyLabel;
		public System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Panel panel1;
		public System.Windows.Forms.CheckBox rigth;
		public System.Windows.Forms.CheckBox left;
		public System.Windows.Forms.CheckBox top;
		public System.Windows.Forms.CheckBox bottom;
		public System.Windows.Forms.CheckBox rt;
		public System.Windows.Forms.CheckBox rb;
		public System.Windows.Forms.CheckBox lb;
		public System.Windows.Forms.CheckBox lt;
		public System.Windows.Forms.RadioButton aleatorio;
		public System.Windows.Forms.RadioButton personalisado;

		private System.Windows.Forms.Button button2;
		private System.Windows.Forms.Button button3;
		private ComboFont comboFont;
		private ComboColor comboColor;
        private System.ComponentModel.IContainer components = null;

        public GenericFormTags()
        {
            InitializeComponent();
        }

	
        private void button3_Click(object sender, System.EventArgs e)
        {
			// The size is truncated through int before it becomes the font's em size, so a spinner
			// value of 10.7 gives a 10-point font and a stored size of 10. Nothing is validated
			// here.
			TagType = new TagLayerType(new System.Drawing.Font(comboFont.GetValue().Name,(float)(int)sizetext.Value),(int)sizetext.Value,comboColor.GetValue(),alineacion);
			// Assigning DialogResult on a modally shown form closes it and returns this value to
			// the caller.
			DialogResult = DialogResult.OK;
        }

		private void GenericFormTags_Load(object sender, System.EventArgs e)
		{
			// Any exception, for example a null TagType or a value the controls reject, is
			// swallowed, so the dialog opens with whatever the controls already hold.
			try
			{
				this.comboFont.SetFuente(TagType.font);
				this.comboColor.SetColor(TagType.brush.Color);
				// NumericUpDown throws if the stored size lies outside its Minimum/Maximum. The
				// empty catch then skips every remaining step, including the alignment.
				sizetext.Value = TagType.tamaño;
				// Checking aleatorio raises its CheckedChanged handler, which disables the
				// position boxes and sets alineacion to Aleatorio.
				if(TagType.Aling == TagAling.Aleatorio){aleatorio.Checked=true;}
				else
				{
					personalisado.Checked=true;
					switch(TagType.Aling)
					{
						// This case clears the other boxes and assigns alineacion directly,
						// instead of going through a checkbox handler.
						case TagAling.Abajo:
							left.Checked = false;
							top.Checked = false;
							rigth.Checked = false;
							lt.Checked = false;
							rt.Checked = false;
							lb.Checked = false;
							rb.Checked = false;
							alineacion = TagAling.Abajo;
							break;
						// The remaining cases only check one box, and rely on that box's
						// CheckedChanged handler to clear the others and set alineacion.
						case TagAling.Izquierda_Abajo:
							lb.Checked = true;
							break;
						case TagAling.Izquierda:
							left.Checked = true;
							break;
						case TagAling.Izquierda_Arriba:
							lt.Checked = true;
							break;
						case TagAling.Derecha_Abajo:
							rb.Checked = true;
							break;
						case TagAling.Derecha:
							rigth.Checked = true;
							break;
						case TagAling.Derecha_Arriba:
							rt.Checked = true;
							break;
						case TagAling.Arriba:
							top.Checked = true;
							break;
					}
				}
			}catch{}
		}

		private void button2_Click(object sender, System.EventArgs e)
		{
			// Leaves TagType untouched, so the caller keeps its original settings.
			DialogResult = DialogResult.Cancel;
		}

		/// <summary>
		/// Each position handler follows the same pattern. When its box becomes checked, it clears
		/// the other seven and records its alignment. Clearing them fires their handlers too, but
		/// their else test fails because this box is still checked, so no message appears. Example:
		/// if the user unchecks left while it is the only checked box, all eight are false, the
		/// localized prompt is shown and bottom is rechecked, so alineacion becomes Abajo.
		/// </summary>
		private void left_CheckedChanged(object sender, System.EventArgs e)
		{
			if(left.Checked)
			{
				top.Checked = false;
				bottom.Checked = false;
				rigth.Checked = false;
				lt.Checked = false;
				rt.Checked = false;
				lb.Checked = false;
				rb.Checked = false;

				alineacion = TagAling.Izquierda;
			}else if(lt.Checked == false && left.Checked == false && top.Checked == false && bottom.Checked == false && rigth.Checked == false && rt.Checked == false && lb.Checked == false && rb.Checked == false ){MessageBox.Show(Exartimata.GetLanguageValue("$selecionaopcion") );bottom.Checked = true;}
		}

		/// <summary>
		/// bottom is the fallback box. Rechecking it from its own else branch re-enters this
		/// handler with Checked true, which clears the rest and sets Abajo.
		/// </summary>
		private void bottom_CheckedChanged(object sender, System.EventArgs e)
		{
			if(bottom.Checked)
			{
				left.Checked = false;
				top.Checked = false;
				rigth.Checked = false;
				lt.Checked = false;
				rt.Checked = false;
				lb.Checked = false;
				rb.Checked = false;

				alineacion = TagAling.Abajo;
			}else if(lt.Checked == false && left.Checked == false && top.Checked == false && bottom.Checked == false && rigth.Checked == false && rt.Checked == false && lb.Checked == false && rb.Checked == false ){MessageBox.Show(Exartimata.GetLanguageValue("$selecionaopcion"));bottom.Checked = true;}
		}

		/// <summary>
		/// Maps top to Arriba.
		/// </summary>
		private void top_CheckedChanged(object sender, System.EventArgs e)
		{
			if(top.Checked)
			{
				left.Checked = false;
				bottom.Checked = false;
				rigth.Checked = false;
				lt.Checked = false;
				rt.Checked = false;
				lb.Checked = false;
				rb.Checked = false;

				alineacion = TagAling.Arriba;
			}else if(lt.Checked == false && left.Checked == false && top.Checked == false && bottom.Checked == false && rigth.Checked == false && rt.Checked == false && lb.Checked == false && rb.Checked == false ){MessageBox.Show(Exartimata.GetLanguageValue("$selecionaopcion"));bottom.Checked = true;}
		}

		/// <summary>
		/// Maps rigth to Derecha.
		/// </summary>
		private void rigth_CheckedChanged(object sender, System.EventArgs e)
		{
			if(rigth.Checked)
			{
				left.Checked = false;
				top.Checked = false;
				bottom.Checked = false;
				lt.Checked = false;
				rt.Checked = false;
				lb.Checked = false;
				rb.Checked = false;

				alineacion = TagAling.Derecha;
			}else if(lt.Checked == false && left.Checked == false && top.Checked == false && bottom.Checked == false && rigth.Checked == false && rt.Checked == false && lb.Checked == false && rb.Checked == false ){MessageBox.Show(Exartimata.GetLanguageValue("$selecionaopcion"));bottom.Checked = true;}
		}

		/// <summary>
		/// Maps lb to Izquierda_Abajo.
		/// </summary>
		private void lb_CheckedChanged(object sender, System.EventArgs e)
		{
			if(lb.Checked)
			{
				left.Checked = false;
				top.Checked = false;
				bottom.Checked = false;
				rigth.Checked = false;
				lt.Checked = false;
				rt.Checked = false;
				rb.Checked = false;

				alineacion = TagAling.Izquierda_Abajo;
			}else if(lt.Checked == false && left.Checked == false && top.Checked == false && bottom.Checked == false && rigth.Checked == false && rt.Checked == false && lb.Checked == false && rb.Checked == false ){MessageBox.Show(Exartimata.GetLanguageValue("$selecionaopcion"));bottom.Checked = true;}
		}

		/// <summary>
		/// Maps lt to Izquierda_Arriba.
		/// </summary>
		private void lt_CheckedChanged(object sender, System.EventArgs e)
		{
			if(lt.Checked)
			{
				left.Checked = false;
				top.Checked = false;
				bottom.Checked = false;
				rigth.Checked = false;
				rt.Checked = false;
				lb.Checked = false;
				rb.Checked = false;

				alineacion = TagAling.Izquierda_Arriba;
			}else if(lt.Checked == false && left.Checked == false && top.Checked == false && bottom.Checked == false && rigth.Checked == false && rt.Checked == false && lb.Checked == false && rb.Checked == false ){MessageBox.Show(Exartimata.GetLanguageValue("$selecionaopcion"));bottom.Checked = true;}
		}

		/// <summary>
		/// Maps rt to Derecha_Arriba.
		/// </summary>
		private void rt_CheckedChanged(object sender, System.EventArgs e)
		{
			if(rt.Checked)
			{
				left.Checked = false;
				top.Checked = false;
				bottom.Checked = false;
				rigth.Checked = false;
				lt.Checked = false;
				lb.Checked = false;
				rb.Checked = false;

				alineacion = TagAling.Derecha_Arriba;
			}else if(lt.Checked == false && left.Checked == false && top.Checked == false && bottom.Checked == false && rigth.Checked == false && rt.Checked == false && lb.Checked == false && rb.Checked == false ){MessageBox.Show(Exartimata.GetLanguageValue("$selecionaopcion"));bottom.Checked = true;}
		}

		/// <summary>
		/// Maps rb to Derecha_Abajo.
		/// </summary>
		private void rb_CheckedChanged(object sender, System.EventArgs e)
		{
			if(rb.Checked)
			{
				left.Checked = false;
				top.Checked = false;
				bottom.Checked = false;
				rigth.Checked = false;
				lt.Checked = false;
				rt.Checked = false;
				lb.Checked = false;

				alineacion = TagAling.Derecha_Abajo;
			}else if(lt.Checked == false && left.Checked == false && top.Checked == false && bottom.Checked == false && rigth.Checked == false && rt.Checked == false && lb.Checked == false && rb.Checked == false ){MessageBox.Show(Exartimata.GetLanguageValue("$selecionaopcion"));bottom.Checked = true;}
		}

		/// <summary>
		/// The boxes are disabled but keep their checked state, so the previous custom choice can
		/// be restored when the user switches back.
		/// </summary>
		private void aleatorio_CheckedChanged(object sender, System.EventArgs e)
		{
			if(aleatorio.Checked)
			{
				left.Enabled = false;
				top.Enabled = false;
				bottom.Enabled = false;
				rigth.Enabled = false;
				lt.Enabled = false;
				rt.Enabled = false;
				lb.Enabled = false;
				rb.Enabled = false;
				alineacion = TagAling.Aleatorio;
			}
			// Switching back recomputes alineacion from whichever box is checked. The exclusive
			// handlers keep at most one checked, so the order of these tests only matters if that
			// rule is bypassed. If no box is checked, alineacion stays Aleatorio.
			if(!aleatorio.Checked)
			{
				left.Enabled = true;
				top.Enabled = true;
				bottom.Enabled = true;
				rigth.Enabled = true;
				lt.Enabled = true;
				rt.Enabled = true;
				lb.Enabled = true;
				rb.Enabled = true;
				if(left.Checked){alineacion = TagAling.Izquierda;}
				if(top.Checked){alineacion = TagAling.Arriba;}
				if(bottom.Checked){alineacion = TagAling.Abajo;}
				if(rigth.Checked){alineacion = TagAling.Derecha;}
				if(lt.Checked){alineacion = TagAling.Izquierda_Arriba;}
				if(lb.Checked){alineacion = TagAling.Izquierda_Abajo;}
				if(rt.Checked){alineacion = TagAling.Derecha_Arriba;}
				if(rb.Checked){alineacion = TagAling.Derecha_Abajo;}
			
			}
		}

		private void button1_Click(object sender, System.EventArgs e)
		{
		}

		#region Windows Forms Designer generated code
        /**
         * Clean up any resources being used.
         */
        protected override void Dispose( bool disposing )
        {
            // disposing is true only when called through Dispose(), and only then are the
            // designer-owned components released. A finalizer call skips them.
            if( disposing )
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }
		#endregion
    }
}
