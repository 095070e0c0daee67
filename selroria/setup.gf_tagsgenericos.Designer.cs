namespace selroria
{
    partial class GenericFormTags
    {
        private void InitializeComponent()
        {
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.headingLabel = new System.Windows.Forms.Label();
            this.comboFont = new selroria.ComboFont();
            this.bodyLabel = new System.Windows.Forms.Label();
            this.comboColor = new EvbeTia.ComboColor();
            this.label11 = new System.Windows.Forms.Label();
            this.sizetext = new System.Windows.Forms.NumericUpDown();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.aleatorio = new System.Windows.Forms.RadioButton();
            this.personalisado = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.lt = new System.Windows.Forms.CheckBox();
            this.top = new System.Windows.Forms.CheckBox();
            this.rt = new System.Windows.Forms.CheckBox();
            this.left = new System.Windows.Forms.CheckBox();
            this.rigth = new System.Windows.Forms.CheckBox();
            this.lb = new System.Windows.Forms.CheckBox();
            this.bottom = new System.Windows.Forms.CheckBox();
            this.rb = new System.Windows.Forms.CheckBox();
            this.button3 = new System.Windows.Forms.Button();
            this.button2 = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.sizetext)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // groupBox2
            this.groupBox2.Controls.Add(this.headingLabel);
            this.groupBox2.Controls.Add(this.comboFont);
            this.groupBox2.Controls.Add(this.bodyLabel);
            this.groupBox2.Controls.Add(this.comboColor);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.sizetext);
            this.groupBox2.Location = new System.Drawing.Point(8, 8);
            this.groupBox2.Size = new System.Drawing.Size(260, 110);
            this.groupBox2.Text = "Texto";
            // headingLabel
            this.headingLabel.Location = new System.Drawing.Point(8, 22);
            this.headingLabel.Size = new System.Drawing.Size(60, 20);
            this.headingLabel.Text = "Fuente";
            // comboFont
            this.comboFont.Location = new System.Drawing.Point(72, 19);
            this.comboFont.Size = new System.Drawing.Size(180, 21);
            // bodyLabel
            this.bodyLabel.Location = new System.Drawing.Point(8, 50);
            this.bodyLabel.Size = new System.Drawing.Size(60, 20);
            this.bodyLabel.Text = "Color";
            // comboColor
            this.comboColor.Location = new System.Drawing.Point(72, 47);
            this.comboColor.Size = new System.Drawing.Size(180, 21);
            // label11
            this.label11.Location = new System.Drawing.Point(8, 78);
            this.label11.Size = new System.Drawing.Size(60, 20);
            this.label11.Text = "Tamaño";
            // sizetext
            this.sizetext.Location = new System.Drawing.Point(72, 76);
            this.sizetext.Minimum = new decimal(1);
            this.sizetext.Maximum = new decimal(72);
            this.sizetext.Value = new decimal(8);
            this.sizetext.Size = new System.Drawing.Size(60, 20);
            // groupBox1
            this.groupBox1.Controls.Add(this.aleatorio);
            this.groupBox1.Controls.Add(this.personalisado);
            this.groupBox1.Controls.Add(this.panel1);
            this.groupBox1.Location = new System.Drawing.Point(8, 124);
            this.groupBox1.Size = new System.Drawing.Size(260, 130);
            this.groupBox1.Text = "Alineación";
            // aleatorio
            this.aleatorio.Location = new System.Drawing.Point(8, 20);
            this.aleatorio.Size = new System.Drawing.Size(100, 20);
            this.aleatorio.Text = "Aleatoria";
            this.aleatorio.CheckedChanged += new System.EventHandler(this.aleatorio_CheckedChanged);
            // personalisado
            this.personalisado.Location = new System.Drawing.Point(8, 44);
            this.personalisado.Size = new System.Drawing.Size(100, 20);
            this.personalisado.Text = "Personalizada";
            this.personalisado.Checked = true;
            // panel1
            this.panel1.Controls.Add(this.lt);
            this.panel1.Controls.Add(this.top);
            this.panel1.Controls.Add(this.rt);
            this.panel1.Controls.Add(this.left);
            this.panel1.Controls.Add(this.rigth);
            this.panel1.Controls.Add(this.lb);
            this.panel1.Controls.Add(this.bottom);
            this.panel1.Controls.Add(this.rb);
            this.panel1.Location = new System.Drawing.Point(140, 18);
            this.panel1.Size = new System.Drawing.Size(100, 100);
            // lt, top, rt / left, rigth / lb, bottom, rb
            this.lt.Location = new System.Drawing.Point(8, 8);
            this.top.Location = new System.Drawing.Point(40, 8);
            this.rt.Location = new System.Drawing.Point(72, 8);
            this.left.Location = new System.Drawing.Point(8, 40);
            this.rigth.Location = new System.Drawing.Point(72, 40);
            this.lb.Location = new System.Drawing.Point(8, 72);
            this.bottom.Location = new System.Drawing.Point(40, 72);
            this.rb.Location = new System.Drawing.Point(72, 72);
            foreach (System.Windows.Forms.CheckBox c in new[] { this.lt, this.top, this.rt, this.left, this.rigth, this.lb, this.bottom, this.rb })
                c.Size = new System.Drawing.Size(20, 20);
            this.bottom.Checked = true;
            this.lt.CheckedChanged += new System.EventHandler(this.lt_CheckedChanged);
            this.top.CheckedChanged += new System.EventHandler(this.top_CheckedChanged);
            this.rt.CheckedChanged += new System.EventHandler(this.rt_CheckedChanged);
            this.left.CheckedChanged += new System.EventHandler(this.left_CheckedChanged);
            this.rigth.CheckedChanged += new System.EventHandler(this.rigth_CheckedChanged);
            this.lb.CheckedChanged += new System.EventHandler(this.lb_CheckedChanged);
            this.bottom.CheckedChanged += new System.EventHandler(this.bottom_CheckedChanged);
            this.rb.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // button3
            this.button3.Location = new System.Drawing.Point(112, 262);
            this.button3.Size = new System.Drawing.Size(75, 23);
            this.button3.Text = "Aceptar";
            this.button3.Click += new System.EventHandler(this.button3_Click);
            // button2
            this.button2.Location = new System.Drawing.Point(193, 262);
            this.button2.Size = new System.Drawing.Size(75, 23);
            this.button2.Text = "Cancelar";
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // GenericFormTags
            this.AcceptButton = this.button3;
            this.CancelButton = this.button2;
            this.ClientSize = new System.Drawing.Size(276, 294);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.button3);
            this.Controls.Add(this.button2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Etiquetas";
            this.Load += new System.EventHandler(this.GenericFormTags_Load);
            ((System.ComponentModel.ISupportInitialize)(this.sizetext)).EndInit();
            this.panel1.ResumeLayout(false);
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
