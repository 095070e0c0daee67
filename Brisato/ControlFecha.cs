/*
 * Wraps a label and a date picker, docked to the right, into one user control that reads and
 * writes its date as a double through Funciones and reads and writes its caption text. GetFecha
 * turns the picker's date into that double. The SetFecha overloads go the other way, either from
 * year, month and day or from a double that is turned into slash-separated text and parsed. An
 * AppSettings class in the nested Interface namespace keeps one user-scoped string setting behind
 * a shared default instance.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using MathLib;

namespace Brisato
{
    public class ControlFecha : UserControl
    {
        /// <summary>
        /// Backing value for the texto property; SetTexto writes only the label, so after it this
        /// field and the label can differ.
        /// </summary>
        public string LbTexto;
        [Category("Texto")]
        public string texto
        { get { return LbTexto; } set { LbTexto = value; label.Text = LbTexto; } }

        public ControlFecha()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Reads the label directly, so it reflects SetTexto as well as texto.
        /// </summary>
        public string GetTexto()
        {
            return label.Text;
        }
        public void SetTexto(string S)
        {
            label.Text = S;
        }

        /// <summary>
        /// Only the picker's year, month and day are passed to Funciones.ToFechaPr, so the time of
        /// day never affects the result.
        /// </summary>
        public double GetFecha()
        {
            return Funciones.ToFechaPr(dateTimePicker1.Value.Year, dateTimePicker1.Value.Month,
                                              dateTimePicker1.Value.Day);
        }

        /// <summary>
        /// The DateTime constructor throws ArgumentOutOfRangeException for an impossible date such
        /// as 31 February, before the picker is touched.
        /// </summary>
        public void SetFecha(int year, int month, int day)
        {
            DateTime Fecha = new DateTime(year, month, day);
            dateTimePicker1.Value = Fecha;
        }

        /// <summary>
        /// The double is formatted by Funciones.FechaSistemToStandard, then split on '/'; the
        /// number of fields decides which parts are read, and missing day or month default to 1.
        /// </summary>
        public void SetFecha(double fecha)
        {
            string texto = Funciones.FechaSistemToStandard(fecha);
            string[] campos = texto.Split('/');
            // If the text splits into more than three fields, year stays 0 and the DateTime
            // constructor rejects it.
            int dia = 1, mes = 1, año = 0;
            if (campos.Length == 1) año = Convert.ToInt32(campos[0]);
            else if (campos.Length == 2)
            {
                mes = Convert.ToInt32(campos[0]);
                año = Convert.ToInt32(campos[1]);
            }
            else if (campos.Length == 3)
            {
                // Example: "15/03/1990" gives dia 15, mes 3, año 1990.
                dia = Convert.ToInt32(campos[0]);
                mes = Convert.ToInt32(campos[1]);
                año = Convert.ToInt32(campos[2]);
            }
            DateTime Fecha = new DateTime(año, mes, dia);
            dateTimePicker1.Value = Fecha;
        }

        #region GeneradoAutomaticamente
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Limpiar los recursos que se estén utilizando.
        /// </summary>
        /// <param name="disposing">true si los recursos administrados se deben desechar; false en caso contrario.</param>
        protected override void Dispose(bool disposing)
        {
            // Only when called from Dispose() (disposing true) are the container's components
            // released; the base class still runs in both cases.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Código generado por el Diseñador de componentes

        /// <summary> 
        /// Método necesario para admitir el Diseñador. No se puede modificar 
        /// el contenido de este método con el editor de código.
        /// </summary>
        private void InitializeComponent()
        {
            this.dateTimePicker1 = new System.Windows.Forms.DateTimePicker();
            this.label = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // dateTimePicker1
            // 
            this.dateTimePicker1.Dock = System.Windows.Forms.DockStyle.Right;
            this.dateTimePicker1.Format = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateTimePicker1.Location = new System.Drawing.Point(115, 0);
            this.dateTimePicker1.Name = "dateTimePicker1";
            this.dateTimePicker1.Size = new System.Drawing.Size(83, 20);
            this.dateTimePicker1.TabIndex = 2;
            // 
            // label
            // 
            this.label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.label.AutoSize = true;
            this.label.Location = new System.Drawing.Point(13, 5);
            this.label.Name = "label";
            this.label.Size = new System.Drawing.Size(0, 13);
            this.label.TabIndex = 3;
            // 
            // ControlFecha
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.label);
            this.Controls.Add(this.dateTimePicker1);
            this.Name = "ControlFecha";
            this.Size = new System.Drawing.Size(198, 22);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.DateTimePicker dateTimePicker1;
        private System.Windows.Forms.Label label;

        #endregion
    }

    namespace Interface
    {

        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "12.0.0.0")]
        internal sealed class AppSettings : global::System.Configuration.ApplicationSettingsBase
        {

            /// <summary>
            /// Synchronized wraps the single instance so that access to its settings from several
            /// threads is serialized.
            /// </summary>
            private static AppSettings defaultInstance = ((AppSettings)(global::System.Configuration.ApplicationSettingsBase.Synchronized(new AppSettings())));

            public static AppSettings Default
            {
                get
                {
                    return defaultInstance;
                }
            }

            /// <summary>
            /// User-scoped with an empty default, so each user starts with "" until it is saved.
            /// </summary>
            [global::System.Configuration.UserScopedSettingAttribute()]
            [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
            [global::System.Configuration.DefaultSettingValueAttribute("")]
            public string Setting
            {
                get
                {
                    // The key is built at run time from the first 8 bytes of a byte array, decoded
                    // with the system default encoding; getter and setter use the same key.
                    return ((string)(this[Encoding.Default.GetString(CA.AQPCBjQA,0,8)]));
                }
                set
                {
                    this[Encoding.Default.GetString(CA.AQPCBjQA,0,8)] = value;
                }
            }
        }
    }
}
