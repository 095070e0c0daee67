/*
 * TabMap is a tab control with two tabs along the bottom, each holding a TreeMap: one lists layers
 * by name, the other by path. Both trees are built in OnCreateControl and take the map, attribute
 * table and font the control has at that moment, so Mapa and AtribTable must be set before the
 * control is created. AddMap, AddThem and RemoveThem apply each change to both trees, keeping
 * their node structure in step. Before creation the trees are null and these calls throw.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
namespace selroria
{
    [ToolboxBitmap(typeof(TabControl))]
    public class TabMap : TabControl
    {
        public TreeMap TreeLayers;
        public TreeMap TrePath;
        public atribtableAd Atribtable;

        public MapaF mapa;

        [Category("Mapa")]
        public MapaF Mapa { get { return mapa; } set { mapa = value; } }

        [Category("Tabla")]
        public atribtableAd AtribTable { get { return Atribtable; } set { Atribtable = value; } }

        public TabMap()
        {
            this.Dock = DockStyle.Fill;
            Alignment = TabAlignment.Bottom;

        }

        /// ME dije, tengo unca de actualizar lo que no se desea, y de pensar
        /// creo que esta en todas las cosas que heredan de control
        /// por eso debo volver Refresh la clase original y hacer mas estable el control.
        public override void Refresh()
        {
            base.Refresh();
            // The trees exist only after OnCreateControl, so Refresh may run earlier without them.
            if (TreeLayers != null)
                TreeLayers.Refresh();

            if (TrePath != null)
                TrePath.Refresh();
        }



        public void AddMap()
        {
            TreeLayers.AddMap();
            TrePath.AddMap();

        }

        public void AddThem(int Index)
        {
            TreeLayers.AddLayer(Index);
            TrePath.AddLayer(Index);


        }

        public void RemoveThem(int Index, int Subind)
        {
            // Index picks the map node and Subind the layer under it; the same indexes name the
            // same layer only while both trees have the same structure.
            TreeLayers.Nodes[Index].Nodes[Subind].Remove();
            TrePath.Nodes[Index].Nodes[Subind].Remove();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            // Any pages present at creation are discarded, so pages added beforehand do not
            // survive.
            TabPages.Clear();
            TabPages.Add(("Capas"));
            TabPages.Add(("Direcc."));

            TreeLayers = new TreeMap();
            TrePath = new TreeMap();
            TreeLayers.Type = TreeMap.TreeType.LayName;
            TrePath.Type = TreeMap.TreeType.LayPath;

            TreeLayers.Dock = DockStyle.Fill;

            TreeLayers.mapa = mapa;


            TreeLayers.Dock = DockStyle.Fill;

            TreeLayers.mapa = mapa;
            TreeLayers.Font = Font;
            TrePath.Dock = DockStyle.Fill;
            TrePath.mapa = mapa;

            TrePath.Dock = DockStyle.Fill;

            TrePath.mapa = mapa;
            TrePath.Font = Font;

            TabPages[0].Controls.Add(TreeLayers);
            TabPages[1].Controls.Add(TrePath);

            TreeLayers.AtribTable = Atribtable;
            TrePath.AtribTable = Atribtable;

            Refresh();
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            if (TabCount > 0)
            {
                Refresh();

            }

        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            // Once two tabs exist the base handler is skipped, so ControlAdded subscribers are not
            // notified of further additions.
            if (TabCount == 2)
            {
                return;
            }
            base.OnControlAdded(e);
        }

        void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }
    }
}
