/*
 * Adds five map menu entries (labelling, label style, contour curves, point theme from a CSV table
 * and UTM area) and the work behind them. Each click handler collects its inputs through dialogs
 * and stops quietly on Cancel. Curves and area work on the layer that CapaSeleccionada returns.
 * The public overloads take plain arguments and can run without dialogs, and both file-writing
 * ones open their result with AbreCapaMapa. IniciaMapa2 only appends to menuMapa, so that menu
 * must exist before it is called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using selroria;

namespace Climatologia
{
    /// <summary>
    /// Trabajos del mapa más allá de verlo: etiquetas, estilo de etiquetas, curvas de nivel, tema
    /// de puntos desde una tabla y área de una capa en UTM. Se agregan al menú del mapa.
    /// </summary>
    public partial class VentanaPrincipal
    {
        /// <summary>
        /// Appends a separator and five entries to the end of menuMapa. Each lambda routes its
        /// click to a handler here, or for labelling straight to mapa.AppTagsForm.
        /// </summary>
        void IniciaMapa2()
        {
            menuMapa.DropDownItems.Add(new ToolStripSeparator());
            menuMapa.DropDownItems.Add("Etiquetar capa...", null, (s, e) => mapa.AppTagsForm());
            menuMapa.DropDownItems.Add("Estilo de etiquetas...", null, (s, e) => EstiloEtiquetas());
            menuMapa.DropDownItems.Add("Curvas de nivel...", null, (s, e) => CurvasDeNivel());
            menuMapa.DropDownItems.Add("Tema de puntos desde tabla...", null, (s, e) => TemaDePuntos());
            menuMapa.DropDownItems.Add("Área en UTM de la capa...", null, (s, e) => AreaUTM());
        }

        /// <summary>
        /// Returns the layer at SelectedLayerIndex of the selected map. If no map or no layer is
        /// open, it tells the user and returns null, and every caller must return on null.
        /// </summary>
        MapaF.MapLayer CapaSeleccionada()
        {
            if (mapa.SelectedMap == null || mapa.SelectedMap.Layers.Count == 0)
            {
                MessageBox.Show("Abra primero una capa en el mapa.");
                return null;
            }
            return mapa.SelectedMap.Layers[mapa.SelectedMap.SelectedLayerIndex];
        }

        void EstiloEtiquetas()
        {
            // The dialog starts from the current shared Ftag.Estilo and writes back only on OK, so
            // Cancel leaves the label style as it was.
            using (GenericFormTags f = new GenericFormTags())
            {
                f.TagType = Ftag.Estilo;
                if (f.ShowDialog(this) == DialogResult.OK)
                    Ftag.Estilo = f.TagType;
            }
        }

        void CurvasDeNivel()
        {
            MapaF.MapLayer capa = CapaSeleccionada();
            if (capa == null)
                return;
            // Builds the dialog in code. The interval keeps the NumericUpDown default minimum of
            // 0, starts at 10 and allows two decimals. The zone runs 0–60, and 0 means the points
            // are not in UTM, as the label says.
            Form f = new Form() { Text = "Curvas de nivel", FormBorderStyle = FormBorderStyle.FixedDialog, ClientSize = new Size(280, 140), StartPosition = FormStartPosition.CenterParent };
            ComboBox campo = new ComboBox() { Name = "campo", DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(110, 10), Width = 160 };
            NumericUpDown intervalo = new NumericUpDown() { Name = "intervalo", Location = new Point(110, 40), Maximum = 100000, DecimalPlaces = 2, Value = 10 };
            NumericUpDown zona = new NumericUpDown() { Name = "zona", Location = new Point(110, 70), Maximum = 60 };
            Button aceptar = new Button() { Text = "Aceptar", Location = new Point(195, 105), DialogResult = DialogResult.OK };
            // Lists the attribute columns in table order, so the selected index is also the column
            // index later passed to CurvasDeNivel.
            foreach (DataColumn c in capa.AtribTable.Columns)
                campo.Items.Add(c.ColumnName);
            if (campo.Items.Count > 0)
                campo.SelectedIndex = 0;
            f.Controls.Add(new Label() { Text = "Campo", Location = new Point(8, 13) });
            f.Controls.Add(new Label() { Text = "Intervalo", Location = new Point(8, 43) });
            f.Controls.Add(new Label() { Text = "Zona UTM (0: no)", Location = new Point(8, 73) });
            f.Controls.AddRange(new Control[] { campo, intervalo, zona, aceptar });
            f.AcceptButton = aceptar;
            // Reads the values before Dispose. ok also needs a selection, so a layer with no
            // attribute columns stops here.
            bool ok = f.ShowDialog(this) == DialogResult.OK && campo.SelectedIndex >= 0;
            int iCampo = campo.SelectedIndex, iZona = (int)zona.Value;
            double paso = (double)intervalo.Value;
            f.Dispose();
            if (!ok)
                return;
            SaveFileDialog sf = new SaveFileDialog() { Filter = "Shapefile (*.shp)|*.shp" };
            if (sf.ShowDialog(this) != DialogResult.OK)
                return;
            // A false result only says no curve came out, and nothing else is reported.
            if (!CurvasDeNivel(capa, iCampo, paso, iZona, sf.FileName))
                MessageBox.Show("No resultó ninguna curva.");
        }

        /// <summary>
        /// Curvas de nivel del campo dado de una capa de puntos, cada intervalo, escritas en salida y
        /// abiertas en el mapa. Con zona UTM (mayor que 0) los puntos están en UTM y las curvas se
        /// escriben en geográficas.
        /// </summary>
        public bool CurvasDeNivel(MapaF.MapLayer capa, int campo, double intervalo, int zona, string salida)
        {
            List<PointF> puntos = new List<PointF>();
            List<double> valores = new List<double>();
            for (int i = 0; i < capa.AtribTable.Rows.Count; i++)
            {
                puntos.Add(capa.Centroides[i]);
                valores.Add(Convert.ToDouble(capa.AtribTable.Rows[i][campo]));
            }
            bool hecho;
            // A zone above 0 picks the SP variant, which also gets the zone and true. Otherwise
            // the plain variant runs, with 3 and 0 passed in the other order.
            if (zona > 0)
                hecho = mapa.CreateContourThemeSP(puntos, valores, intervalo, 0, 3, salida, true, zona);
            else
                hecho = mapa.CreateContourTheme(puntos, valores, intervalo, 3, 0, salida);
            // The output is opened on the map only when creation reports success.
            if (hecho)
                AbreCapaMapa(salida);
            return hecho;
        }

        void TemaDePuntos()
        {
            OpenFileDialog of = new OpenFileDialog() { Filter = "Tabla CSV (*.csv)|*.csv" };
            if (of.ShowDialog(this) != DialogResult.OK)
                return;
            SaveFileDialog sf = new SaveFileDialog() { Filter = "Shapefile (*.shp)|*.shp" };
            if (sf.ShowDialog(this) != DialogResult.OK)
                return;
            TemaDePuntos(of.FileName, sf.FileName);
        }

        /// <summary>
        /// Capa de puntos desde una tabla CSV con columnas X e Y, escrita en salida y abierta en el
        /// mapa; las demás columnas quedan como atributos.
        /// </summary>
        public void TemaDePuntos(string csv, string salida)
        {
            DataTable tabla = LeeCSV(csv);
            // The coordinate columns are looked up by the names X and Y. If either is missing, the
            // user is told and no shapefile is created.
            int x = tabla.Columns.IndexOf("X"), y = tabla.Columns.IndexOf("Y");
            if (x < 0 || y < 0)
            {
                MessageBox.Show("La tabla necesita columnas X e Y.");
                return;
            }
            mapa.CreateEventThemPoint(salida, tabla, x, y);
            AbreCapaMapa(salida);
        }

        /// <summary>
        /// Tabla de un CSV con encabezado (separador coma o punto y coma); las columnas cuyos valores
        /// son todos números (con punto decimal) quedan como double.
        /// </summary>
        static DataTable LeeCSV(string ruta)
        {
            // Blank lines are dropped before the first remaining line is taken as the header. An
            // empty file leaves no lineas[0], and reading it throws. Any semicolon in the header
            // makes ';' the separator, so "fecha;X;Y" splits on ';' and "X,Y" on ','.
            string[] lineas = File.ReadAllLines(ruta).Where(l => l.Trim() != "").ToArray();
            char sep = lineas[0].Contains(';') ? ';' : ',';
            string[] nombres = lineas[0].Split(sep).Select(n => n.Trim()).ToArray();
            List<string[]> filas = lineas.Skip(1).Select(l => l.Split(sep).Select(v => v.Trim()).ToArray()).ToList();
            DataTable t = new DataTable();
            double d;
            for (int i = 0; i < nombres.Length; i++)
            {
                // A column is typed double only if every data row parses with the invariant
                // culture. For example, "12,5" under a ';' separator fails, and the whole column
                // stays string. With no data rows, All is true, so every column becomes double.
                bool numero = filas.All(r => double.TryParse(r[i], NumberStyles.Float, CultureInfo.InvariantCulture, out d));
                t.Columns.Add(nombres[i], numero ? typeof(double) : typeof(string));
            }
            foreach (string[] r in filas)
                t.Rows.Add(r.Select((v, i) => t.Columns[i].DataType == typeof(double) ? (object)double.Parse(v, CultureInfo.InvariantCulture) : v).ToArray());
            return t;
        }

        void AreaUTM()
        {
            MapaF.MapLayer capa = CapaSeleccionada();
            if (capa == null)
                return;
            Form f = new Form() { Text = "Área en UTM: " + capa.Name, ClientSize = new Size(420, 300), StartPosition = FormStartPosition.CenterParent };
            // The report is built once by TextoAreaUTM before the dialog opens, and the text box
            // is read-only.
            f.Controls.Add(new TextBox() { Name = "texto", Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Dock = DockStyle.Fill, Text = TextoAreaUTM(capa) });
            f.ShowDialog(this);
            f.Dispose();
        }

        /// <summary>
        /// Área de la capa en m² (en la zona UTM de su centroide) y los vértices de sus polígonos
        /// pasados a UTM y de vuelta a geográficas.
        /// </summary>
        public static string TextoAreaUTM(MapaF.MapLayer capa)
        {
            // The zone comes from the centroid X taken as a longitude in degrees. For example, X =
            // −99.1 gives −16.52 + 31 = 14.48, and that truncates to zone 14.
            int zona = (int)Math.Truncate(capa.ShapeFile.centroide.X / 6 + 31);
            List<PointF> vertices = new List<PointF>();
            // Collects vertices from plain polygons, or else from Z polygons flattened to 2D
            // floats. A layer with neither adds nothing.
            foreach (ShapeRW.Layer l in capa.ShapeFile.Layers)
            {
                if (l.poligono != null)
                    vertices.AddRange(l.poligono.Puntos);
                else if (l.poligonoZ != null)
                    vertices.AddRange(l.poligonoZ.puntos.Select(p => new PointF((float)p.X, (float)p.Y)));
            }
            // Converts every vertex to UTM in one zone and back, and each report line shows one
            // vertex through the round trip. vertices, utm and geo are indexed together by
            // utm.Count.
            List<PointF> utm = Cynovia.transforma_UTM.TranformaPuntosGeoUTM(vertices, zona);
            List<PointF> geo = Cynovia.transforma_UTM.TranformaPuntosUTMGeo(utm, zona);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The area comes from GetAreaGeoToUTM over the whole shapefile, not from the vertex
            // lists above, and prints with one decimal in the current culture.
            sb.AppendLine("Área (m²): " + Cynovia.transforma_UTM.GetAreaGeoToUTM(capa.ShapeFile).ToString("F1"));
            sb.AppendLine("Zona UTM: " + zona);
            for (int i = 0; i < utm.Count; i++)
                sb.AppendLine(string.Format("{0}, {1} -> {2:F1}, {3:F1} -> {4}, {5}", vertices[i].X, vertices[i].Y, utm[i].X, utm[i].Y, geo[i].X, geo[i].Y));
            return sb.ToString();
        }
    }
}
