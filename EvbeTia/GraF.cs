/*
 * A user control that holds a list of series, two axis objects and three titles, and exposes the
 * title, axes and orientation under designer categories. A right-click menu offers four actions:
 * edit the series in a dialog, copy the control's on-screen image to the clipboard, zoom by
 * halving the horizontal axis's VMayor, and go back to the initial view. Refresh and OnPaint both
 * end in Load, so every redraw passes through it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Design;
using System.Drawing;

namespace EvbeTia
{
    public partial class GraF : UserControl
    {
        /// <summary>
        /// The setter calls Refresh, so a new title redraws at once and also runs Load through the
        /// Refresh override.
        /// </summary>
        [Category("Tirulo Principal")]
        public GraF.Titulo TituloGraf
        {
            get { return tituloGraf; }
            set
            {
                tituloGraf = value;
                Refresh();
            }
        }

        public GraF.Titulo TituloX;
        public GraF.Titulo TituloY;

        /// <summary>
        /// Unlike the title, setting an axis does not trigger a redraw.
        /// </summary>
        [Category("EjeH")]
        public GraF.Eje EjeH
        {
            get { return Ejex; }
            set { Ejex = value; }
        }

        [Category("EjeV")]
        public GraF.Eje EjeV
        {
            get { return Ejey; }
            set { Ejey = value; }
        }

        [Category("Orientacion")]
        public GraF.G_Orientacion Orientacion
        {
            get { return orientaciong; }
            set { orientaciong = value; }
        }

       

        public Graphics gr;
        public GraF.G_Orientacion orientaciong=GraF.G_Orientacion.Horizontal;

        /// <summary>
        /// Set to true by the Zoom menu item and back to false by Inicial.
        /// </summary>
        public bool IsZoom;
        public ContextMenu MenuRC = new ContextMenu();
        public Font fuenteejes = new Font("Times New Roman", 8, FontStyle.Regular);

        public Font LeyendFont = new Font("Times New Roman", 8, FontStyle.Regular);

        private IContainer components = null;

        /// <summary>
        /// Builds the context menu, axes, series list and titles before the first paint, so Load
        /// never sees them unset.
        /// </summary>
        public GraF()
        {
            MenuRC.MenuItems.Add(new MenuItem("Propiedades", new EventHandler(mtbEdit)));
            MenuRC.MenuItems.Add(new MenuItem("Copiar", new EventHandler(Copy_Click)));
            MenuRC.MenuItems.Add(new MenuItem("Zoom", new EventHandler(ZoomG_Click)));
            MenuRC.MenuItems.Add(new MenuItem("Inicial", new EventHandler(InitialG_Click)));
            this.ContextMenu = MenuRC;
            this.Ejex = new Eje();
            this.Ejey = new Eje();

            this.BackColor = Color.White;

            SeriesGrafica = new List<SerieGraf>();
            tituloGraf = new Titulo();

            TituloY = new GraF.Titulo("Eje Y", new Font("Times New Roman", 11, System.Drawing.FontStyle.Bold), new SolidBrush(Color.Black));
            TituloX = new GraF.Titulo("Eje X", new Font("Times New Roman", 11, System.Drawing.FontStyle.Bold), new SolidBrush(Color.Black));

            // The title was just built with the parameterless constructor, so the default text
            // applies only if that left Text null.
            if (tituloGraf.Text == null)
            {
                tituloGraf.Text = "Grafica Estacion: ";
            }

            Ejex.ShowLinesPrincipales = true;
        }

        /// <summary>
        /// Each call seeds a new Random, and each of the four channels falls in 0–255 because the
        /// upper bound is exclusive. Alpha is random too, so a colour can be anywhere from fully
        /// transparent to opaque.
        /// </summary>
        public Color RandomColor()
        {
            Random r = new Random();
            return Color.FromArgb(r.Next(0, 256), r.Next(0, 256), r.Next(0, 256), r.Next(0, 256));
        }

        /// <summary>
        /// Hands the dialog the control's own series list, waits for the modal dialog to close,
        /// then redraws.
        /// </summary>
        private void mtbEdit(object sender, EventArgs e)
        {
            EditGraf editor = new EditGraf();
            editor.SeriesGF = this.SeriesGrafica;
            editor.ShowDialog();
            Refresh();
        }

        private void MenuRC_Collapse(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The capture reads screen pixels, so the message box and the one-second pause come first;
        /// whatever still covers the control at capture time ends up in the image.
        /// </summary>
        private void Copy(Control con)
        {
            MenuRC.Collapse += new EventHandler(MenuRC_Collapse);
            MessageBox.Show("Se ha Copiado");
            System.Threading.Thread.Sleep(1000);
            // CopyFromScreen works in screen coordinates, so the client area is converted first.
            Rectangle r = this.RectangleToScreen(this.ClientRectangle);
            Bitmap image = GetDesktopImage(r);
            System.Windows.Forms.Clipboard.SetImage(image);
        }

        /// <summary>
        /// Copies the area starting at its top-left corner into a bitmap of the same size. For
        /// example, area (100,200,620,350) gives a 620×350 image of the screen from point
        /// (100,200).
        /// </summary>
        public Bitmap GetDesktopImage(Rectangle area)
        {
            Bitmap bmpScreenshot = new Bitmap(area.Width, area.Height);
            Graphics gfxScreenshot = Graphics.FromImage(bmpScreenshot);
            gfxScreenshot.CopyFromScreen(area.Left, area.Top, 0, 0, new Size(area.Width, area.Height));
            return bmpScreenshot;
        }
        private void Copy_Click(object sender, EventArgs e)
        {
            Copy(this);
        }

        /// <summary>
        /// Each click halves VMayor again, so repeated zooms compound: 100 → 50 → 25.
        /// </summary>
        private void ZoomG_Click(object sender, EventArgs e)
        {
            Ejex.VMayor = Ejex.VMayor / 2;
            IsZoom = true;
            ZoomApp();
        }

        private void InitialG_Click(object sender, EventArgs e)
        {
            IsZoom = false;
            Load();

        }

        protected override void OnCreateControl()
        {
            this.MinimumSize = new Size(620, 350);
            base.OnCreateControl();
        }
        public override void Refresh()
        {
            base.Refresh();
            Load();
        }

        /// <summary>
        /// base.OnPaint is not called, so handlers attached to the Paint event are not raised.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            Load();
        }

    }
}
