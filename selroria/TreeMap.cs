/*
 * A TreeView that mirrors the maps and layers held by a MapaF: each root node is one entry of
 * mapa.MapasSS, and each child is one of its layers with a small colour swatch as its image.
 * LoadTemMap rebuilds the whole tree from mapa, while AddMap and AddLayer append single nodes.
 * Selecting, checking, dragging and MoverNodo push changes back into the map: selected layer,
 * attribute table, visibility and layer order. A child's tree position is turned into a layer
 * index through getlayer. Most members dereference mapa without a null check, so Mapa must be
 * assigned before nodes are built or touched.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Threading;

namespace selroria
{
    /// <summary>
    /// Layout rule used throughout: Nodes[i] stands for mapa.MapasSS[i], and the child at position
    /// p of that node stands for layer getlayer(p) of that map. That is why Parent.Index is used as
    /// the map index and Node.Index as the position.
    /// </summary>
    [System.Drawing.ToolboxBitmap(typeof(TreeMap))]
    public class TreeMap : System.Windows.Forms.TreeView
    {
        /// <summary>
        /// Tree node that also carries its layer's colour. Only Colors[0] is read here, and it
        /// names the swatch file used as the node image.
        /// </summary>
        public class NodeE : TreeNode    {

            public List<Color> Colors;
            public NodeE()
                : base()
            {
                this.Colors = new List<Color>();
            }
        }
        /// <summary>
        /// PictureBox used only as a swatch renderer: guarda draws a coloured rectangle and writes
        /// it to disk as a PNG.
        /// </summary>
        public class imagenc : PictureBox
        {
            public imagenc()
            {
                Width = 20;
                Height = 10;
            }
            /// <summary>
            /// The bitmap takes its size from Width and Height, which are 20x10 from the
            /// constructor. It is outlined in black, the interior from (1,1) is filled with c, and
            /// the result is kept as Image and saved to dir.
            /// </summary>
            public void guarda(string dir, Color c)
            {
                this.BackColor = c;
                // 24bpp has no alpha channel, so the swatch is always opaque.
                Bitmap timagen = new Bitmap(this.Width, this.Height, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                Graphics gt = Graphics.FromImage(timagen);

                SolidBrush b = new SolidBrush(c);
                gt.DrawRectangle(Pens.Black, 0, 0, 20, 10);
                gt.FillRectangle(b, 1, 1, 19, 9);

                this.Image = timagen;

                this.Image.Save(dir, System.Drawing.Imaging.ImageFormat.Png);
            }
        }
        /// <summary>
        /// Win32 mouse message codes that WndProc intercepts.
        /// </summary>
        private const int WM_LBUTTONDBLCLK = 0x0203;
        private const int WM_RBUTTONDOWN = 0x0204;
        /// <summary>
        /// Shared swatch renderer, called whenever a layer colour has no swatch file on disk yet.
        /// </summary>
        public imagenc im;
        /// <summary>
        /// Bold 11pt marks the selected map and regular 11pt the other maps. The 10pt fonts are for
        /// layer nodes.
        /// </summary>
        public Font FontNodeSelect0 = new Font(ma._("A5096D0BA8C6E2891B7486C1BEBB942F"), 11, FontStyle.Bold);
        public Font FontNode0 = new Font(ma._("A5096D0BA8C6E2891B7486C1BEBB942F"), 11, FontStyle.Regular);
        public Font FontNodeChild = new Font(ma._("A5096D0BA8C6E2891B7486C1BEBB942F"), 10, FontStyle.Regular);
        public Font FontNodeChildSelect = new Font(ma._("A5096D0BA8C6E2891B7486C1BEBB942F"), 10, FontStyle.Bold);
        /// <summary>
        /// Image 0 is the map icon loaded in the constructor. Every layer node built afterwards
        /// appends its swatch, so its ImageIndex is Count - 1 taken right after that append.
        /// </summary>
        public ImageList ImagenesNod = new ImageList();
        private ImageList ImagenesSht;
        /// <summary>
        /// Scratch list that drag-drop and MoverNodo refill with a snapshot of one map's children
        /// before reordering them.
        /// </summary>
        public List<NodeE> Nodos = new List<NodeE>();
        public MapaF mapa;
        public atribtableAd Atribtable;

        /// <summary>
        /// Chooses whether layer nodes show the layer name or its path.
        /// </summary>
        public TreeType Ttype;

        /// <summary>
        /// A double click on a checkbox (the state image) is answered with a zero result and never
        /// reaches the base control. A right press first selects the node under the cursor, so
        /// anything reacting to the right click sees that node as SelectedNode.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == WM_LBUTTONDBLCLK)//Left Button Double Click
            {
                // LParam packs the client x and y into its low and high words, which is how
                // Point(int) splits it.
                TreeViewHitTestInfo hit = this.HitTest(new Point((int)m.LParam));
                if (hit != null && hit.Location == TreeViewHitTestLocations.StateImage)
                {
                    m.Result = System.IntPtr.Zero;
                    return;
                }
            }
            else if (m.Msg == WM_RBUTTONDOWN)
            {
                TreeViewHitTestInfo hit = this.HitTest(new Point((int)m.LParam));
                if (hit != null)
                {
                    SelectedNode = hit.Node;
                }

            }

            base.WndProc(ref m);
        }

        /// <summary>
        /// Designer-visible wrapper. The Atribtable field behind it is also public and used
        /// directly.
        /// </summary>
        [Category("Tabla")]
        public atribtableAd AtribTable
        {
            get { return Atribtable; }
            set { this.Atribtable = value; }
        }

        [Category("Tipo")]
        public TreeType Type
        {
            get { return Ttype; }
            set { this.Ttype = value; }
        }

        [Category("Mapa")]
        public MapaF Mapa
        {
            get
            {
                return mapa;
            }
            set
            {
                this.mapa = value;
            }
        }

        /// <summary>
        /// LayName shows Layer.Name. LayPath shows Layer.Path, or the shapefile's direccion after
        /// an edit.
        /// </summary>
        public enum TreeType
        {
            LayName,
            LayPath,
        }

        /// <summary>
        /// ImageList is bound before the map icon is added, so the icon sits at index 0.
        /// Image.FromFile throws if that file is absent, which makes construction fail. The three
        /// drag handlers are wired here.
        /// </summary>
        public TreeMap()
        {
            this.DrawMode = TreeViewDrawMode.Normal;
            im = new imagenc();
            im.CreateControl();
            im.InitializeLifetimeService();
            im.Show();
            this.ImageList = ImagenesNod;
            this.StateImageList = null;
            this.DrawMode = TreeViewDrawMode.Normal;
            this.StateImageList = null;
            AllowDrop = true;

            this.FullRowSelect = true;
            this.ShowLines = false;
            this.ShowRootLines = true;
            this.ShowPlusMinus = true;
            this.HideSelection = false;
            ImagenesSht = new ImageList();
            ImagenesNod.Images.Add(Image.FromFile(ma._("FB1B7F7E38E05FDD81A8652AC73E4F4E")));
            ImagenesNod.Images.Keys.Add("1");
            this.ItemDrag += new ItemDragEventHandler(treeViewMenu_ItemDrag);
            DragEnter += new DragEventHandler(this.treeViewMenu_DragEnter);
            DragDrop += new DragEventHandler(this.treeViewMenu_DragDrop);
        }



        /// <summary>
        /// Once the handle exists the tree starts empty, with checkboxes on. It stays empty until
        /// AddMap or LoadTemMap fills it, and the checkboxes drive visibility in OnAfterCheck.
        /// </summary>
        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            this.Nodes.Clear();
            this.BorderStyle = BorderStyle.None;
            this.CheckBoxes = true;
            this.StateImageList = null;
            this.Font = this.FontNodeSelect0;
        }
        /// <summary>
        /// Assumes the new map is the last entry of MapasSS and appends its root node, checked and
        /// using icon 0. It then selects the selected map's selected layer, or the map node itself
        /// when that map has no layers. Setting SelectedNode triggers OnAfterSelect.
        /// </summary>
        public void AddMap()
        {
            int Index = mapa.MapasSS.Count - 1;

            NodeE Mapnodo = new NodeE();

            Mapnodo.Text = mapa.MapasSS[Index].ProyectName;
            Mapnodo.Checked = true;
            Mapnodo.NodeFont = this.FontNodeSelect0;
            Mapnodo.ImageIndex = 0;

            this.Nodes.Add(Mapnodo);

            //para que se seleccione el nodo de este nuevo mapa debe contabilizarse y aun no esta cargado
            if (mapa.SelectedMap.Layers.Count > 0)
            {
                // GetOrderLayer turns the stored layer index into the child position it occupies
                // in the tree.
                SelectedNode = Nodes[mapa.SelectedMapIndex].Nodes[mapa.GetOrderLayer(mapa.SelectedMap.SelectedLayerIndex)];
            }
            else
            {
                SelectedNode = Nodes[mapa.SelectedMapIndex];
            }

        }
        /// <summary>
        /// Builds a node for layer 0 of map MapIndex and inserts it as the first child, then
        /// restores the selection the same way as AddMap. Any exception, such as a bad index or an
        /// unreadable image, is swallowed and shown as a message box.
        /// </summary>
        public void AddLayer(int MapIndex)
        {
            try
            {
                int LayerIndex = 0;
                NodeE NewNodo = new NodeE();

                if (Ttype == TreeType.LayName)
                {
                    NewNodo.Text = mapa.MapasSS[MapIndex].Layers[LayerIndex].Name;
                }
                else
                {
                    NewNodo.Text = mapa.MapasSS[MapIndex].Layers[LayerIndex].Path;
                }

                NewNodo.Colors.Add(mapa.MapasSS[MapIndex].Layers[LayerIndex].ColorLayer.Color);

                // The file name comes from Color.Name, for example "Red" for a named colour or
                // "ff123456" for a plain ARGB value. Layers with the same colour therefore share
                // one swatch file.
                string dir = ma._("FB1B7F7E38E05FDD81A8652AC73E4F4E") + NewNodo.Colors[0].Name.ToString() + ma._("7065917C9C9E"); //dir.png

                //si el archivo no esta lo guardo
                if (!System.IO.File.Exists(dir))
                {
                    im.guarda(dir, NewNodo.Colors[0]);
                }

                ImagenesNod.Images.Add(Image.FromFile(dir)); //dir.png
                ImagenesNod.Images.Keys.Add(NewNodo.Text);
                // Count - 1 is the index of the image just appended.
                int ima = ImagenesNod.Images.Count;

                NewNodo.Checked = true;
                NewNodo.NodeFont = FontNodeChild;
                NewNodo.ImageIndex = ima - 1;
                // Inserting at 0 puts the new layer at the top of its map's children.
                this.Nodes[MapIndex].Nodes.Insert(0, NewNodo);
                this.Nodes[MapIndex].Expand();

                if (mapa.SelectedMap.Layers.Count > 0)
                {
                    SelectedNode = Nodes[mapa.SelectedMapIndex].Nodes[mapa.GetOrderLayer(mapa.SelectedMap.SelectedLayerIndex)];
                }
                else
                {
                    SelectedNode = Nodes[mapa.SelectedMapIndex];
                }
            }
            catch
            {
                MessageBox.Show((ma._("555213727C4F69FFE7AE15B65B8450EE18F8932F86ACCE25")));            
            }
        }
        
        /// <summary>
        /// Every Refresh, including the one in FormPersonalizaShow, discards all nodes and builds
        /// new ones from mapa. Node references taken earlier then no longer belong to the tree.
        /// </summary>
        public override void Refresh()
        {
            this.Nodes.Clear();
            base.Refresh();
            LoadTemMap();
        }

        /// <summary>
        /// Clears the tree and, when mapa is set, rebuilds one root per map and one child per
        /// layer, then restores the selection. mapa.look stays true for the whole rebuild and is
        /// reset at the end. An exception in between leaves it true.
        /// </summary>
        public void LoadTemMap()
        {
            this.Nodes.Clear();

            if (mapa != null )
            {
                mapa.look = true;

                #region creacion de TreeView

                //ciclo que crea un nodo mapa
                //los nodos de los mapas son atributos

                //listar los mapas
                //caso en que haya varios mapas        

                int SelectedMapIndex = mapa.SelectedMapIndex;

                // Each root is later found as Nodes[tmap.Index], so this relies on each map's
                // Index matching its position in MapasSS.
                foreach (MapaF.MapLayers tmap in mapa.MapasSS)
                {
                    int Map_Index =tmap.Index;

                    NodeE Mapnodo = new NodeE();
                    Mapnodo.Text = mapa.MapasSS[Map_Index].ProyectName;
                    // Only the selected map gets a checked box and the bold font.
                    if (Map_Index == SelectedMapIndex)
                    {
                        Mapnodo.Checked = true;
                        Mapnodo.NodeFont = FontNodeSelect0;
                    }
                    else if (Map_Index != SelectedMapIndex)
                    {
                        Mapnodo.Checked = false;
                        Mapnodo.NodeFont = FontNode0;
                    }
                    Mapnodo.ImageIndex = 0;
                    this.Nodes.Add(Mapnodo);

                    int SelectedLayerIndex = tmap.SelectedLayerIndex;

                    // i2 is the tree position; getlayer(i2) gives the stored layer shown there, so
                    // display order can differ from storage order.
                    for (int i2 = 0; i2 < tmap.Layers.Count; i2++)//nieto, lista de Layers
                    {
                        NodeE Laynodo = new NodeE();
                        int LayerIndex = tmap.getlayer(i2);

                        if (Ttype == TreeType.LayName)
                        {
                            Laynodo.Text = tmap.Layers[LayerIndex].Name;
                        }
                        else
                        {
                            Laynodo.Text = tmap.Layers[LayerIndex].Path;
                        }

                        Laynodo.Colors.Clear();
                        Laynodo.Colors.Add(tmap.Layers[LayerIndex].ColorLayer.Color);

                        // Same swatch naming and reuse as in AddLayer.
                        string dir = ma._("FB1B7F7E38E05FDD81A8652AC73E4F4E") + Laynodo.Colors[0].Name.ToString() + ma._("7065917C9C9E"); //dir.png

                        if (!System.IO.File.Exists(dir))
                        {
                            im.guarda(dir, Laynodo.Colors[0]);
                        }

                        ImagenesNod.Images.Add(Image.FromFile(dir)); //dir.png
                        ImagenesNod.Images.Keys.Add(Laynodo.Text);
                        int ima = ImagenesNod.Images.Count;
                        Laynodo.NodeFont = FontNodeChild;
                        Laynodo.ImageIndex = ima - 1;

                        // The node is added before Checked is set, so the check passes through the
                        // tree. OnAfterCheck then runs for each layer, writing the same Visible
                        // value back and asking the map to clear and reload.
                        Nodes[Map_Index].Nodes.Add(Laynodo);

                        if (tmap.Layers[LayerIndex].Visible == true)
                        {
                            Laynodo.Checked = true;
                        }
                        else
                        {
                            Laynodo.Checked = false;
                        }
                      
                    }

                    // Only the selected map is left expanded.
                    if (tmap.Index == SelectedMapIndex)
                    {
                        Mapnodo.Expand();
                    }
                    else
                    {
                        Mapnodo.Collapse();
                    }
                }

                //para que se seleccione el nodo de este nuevo mapa debe contabilizarse y aun no esta cargado
                if (mapa.SelectedMap.Layers.Count > 0)
                {
                    // The final selection fires OnAfterSelect, which rebinds the attribute table
                    // to the selected layer.
                    SelectedNode = Nodes[mapa.SelectedMapIndex].Nodes[mapa.GetOrderLayer(mapa.SelectedMap.SelectedLayerIndex)];
                }
                else
                {
                    SelectedNode = Nodes[mapa.SelectedMapIndex];
                }
                #endregion

                mapa.look= false;
            }

        }

        /// <summary>
        /// Removes only the tree node at that child position under the selected map; the layer data
        /// in mapa is left as it is.
        /// </summary>
        public void RemoveNode(int index)
        {
            Nodes[mapa.SelectedMapIndex].Nodes.RemoveAt(index);
        }

        /// <summary>
        /// A double click on a checkbox is ignored here as well. Otherwise, double-clicking a layer
        /// node opens the customisation dialog, and map nodes get only the base behaviour.
        /// </summary>
        protected override void OnDoubleClick(EventArgs e)
        {
            Point hitPoint = this.PointToClient(Cursor.Position);
            TreeViewHitTestInfo checkTest = this.HitTest(hitPoint);
            if (checkTest.Location == TreeViewHitTestLocations.StateImage)
            {
                return;
            }

            base.OnDoubleClick(e);
            if (SelectedNode != null && SelectedNode.Level > 0)
            {
                FormPersonalizaShow();
            }
        }
        /// <summary>
        /// For a layer node, the parent's position picks the map and getlayer maps the node's
        /// position to a layer. That layer becomes the map's selected layer, and its attribute
        /// table is bound to Atribtable. Map nodes fall straight through to the base.
        /// </summary>
        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            if (SelectedNode != null && (SelectedNode.Level > 0))
            {
                int SshiftIndex = SelectedNode.Index;
                //la capa se busca en el mapa del nodo, que puede no ser el mapa seleccionado
                MapaF.MapLayers Map = mapa.MapasSS[SelectedNode.Parent.Index];
                int LayerIndex = Map.getlayer(SshiftIndex);
                Map.SelectedLayerIndex = LayerIndex;

                if (Map.Layers.Count > 0)
                {
                    Map.SelectedLayer = Map.Layers[LayerIndex];

                    if (Atribtable != null)
                    {
                        AtribTable.DataSource = Map.Layers[LayerIndex].AtribTable;
                        Atribtable.Tabla = Map.Layers[LayerIndex].AtribTable;
                        mapa.TablaSeleccion.Refresh();
                    }
                }

                // SelectedImageIndex defaults to 0, the map icon, so copying ImageIndex keeps the
                // layer's swatch visible while it is selected.
                e.Node.SelectedImageIndex = e.Node.ImageIndex;
            }

            base.OnAfterSelect(e);
        }
        /// <summary>
        /// A layer node's check sets Visible on the layer it maps to and clears the map. Any root
        /// node's check shows or hides the whole mapa control, whichever map it stands for. Both
        /// paths end with mapa.Reload.
        /// </summary>
        protected override void OnAfterCheck(TreeViewEventArgs e)
        {
            base.OnAfterCheck(e);

            if (e.Node.Level > 0)
            {
                //la capa se busca en el mapa del nodo
                MapaF.MapLayers Map = mapa.MapasSS[e.Node.Parent.Index];
                if (e.Node.Checked == true)
                {
                    int Index = Map.getlayer(e.Node.Index);
                    Map.Layers[Index].Visible = true;
                    mapa.ClearMap();
                }
                else if (!e.Node.Checked)//es falso
                {
                    int Index = Map.getlayer(e.Node.Index);
                    Map.Layers[Index].Visible = false;
                    mapa.ClearMap();
                }

            }
            else if (e.Node.Level == 0)
            {
                if (!e.Node.Checked)//es falso
                {
                    if (mapa != null)
                    {
                        mapa.Visible = false;
                    }
                }
                else if (e.Node.Checked)//es verdadero
                {
                    if (mapa != null)
                    {
                        mapa.Visible = true;                    
                    }
                }
            }
            if (mapa != null)
            mapa.Reload();
        }


        #region Drag y Drop para los Nodos

        /// <summary>
        /// Starts a move drag carrying the node itself. DragEnter accepts anything as a move, and
        /// DragDrop checks the data type before acting.
        /// </summary>
        private void treeViewMenu_ItemDrag(object sender, ItemDragEventArgs e)
        {
            DoDragDrop(e.Item, DragDropEffects.Move);
        }
        private void treeViewMenu_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.Move;
        }
        private void treeViewMenu_DragDrop(object sender, DragEventArgs e)
        {
            if (e.Data.GetDataPresent(typeof(NodeE)))
            {
                //punto de referencia cliente de posicion en el TreeView
                //punto de soltar el nodo nodo a ReConstruir
                Point pt;

             
                // Drop coordinates arrive in screen space and are converted before the hit test.
                pt = ((TreeView)(sender)).PointToClient(new Point(e.X, e.Y));

                NodeE ReconstructorNodo; //nodo sobre el caual cae el otro nodo

                ReconstructorNodo = (NodeE)((TreeView)(sender)).GetNodeAt(pt);

                //esto evita que si un mapa se mueve se pueda mover en otro mapa, sin embargo, funciona muy bien si me paro en mapa2; capa1, presiono control y selecciono mapa1; capa2 y luego oprimo
                //flecha arriba o abajo y veo como se pasan de un mado al otro.
                //una capa sólo se reordena entre las capas de su propio mapa.
                if (ReconstructorNodo != null && ReconstructorNodo.Level > 0 && ReconstructorNodo.Parent == ((NodeE)e.Data.GetData(typeof(NodeE))).Parent)
                {
                    NodeE MoverNodo = (NodeE)e.Data.GetData(typeof(NodeE));

                    NodeE MoverNodo1 = ReconstructorNodo;

                    // Both positions are read before the children are cleared, since Index is
                    // meaningless once a node leaves the collection.
                    int MoverNodoIndex = MoverNodo.Index; //soltar nodo nodo a mover

                    int llReconstructorNodo = ReconstructorNodo.Index;

                    ReconstructorNodo.Index.Equals(MoverNodoIndex);
                    ReconstructorNodo.Index.Equals(llReconstructorNodo);


                    NodeE localP = (NodeE)(MoverNodo).Parent;
                    MapaF.MapLayers Map = mapa.MapasSS[localP.Index];


                    #region Reordenar el TreeView
                    // The moved node lands at the target position and the nodes in between shift
                    // one place toward the gap it left. Moving down, A B C D with B (1) dropped on
                    // D (3) gives A C D B. Moving up, D (3) dropped on A (0) gives D A B C. Equal
                    // positions keep the order unchanged.
                    int Counter = 0;


                    Nodos = new List<NodeE>();
                    List<NodeE> NodosOr = new List<NodeE>();
                    while (Counter < ReconstructorNodo.Parent.Nodes.Count)
                    {
                        Nodos.Add((NodeE)ReconstructorNodo.Parent.Nodes[Counter]);
                        Counter++;
                    }

                    // Children are cleared before being re-added because a TreeNode that already
                    // has a parent cannot be added to another collection.
                    localP.Nodes.Clear();
                    Counter = 0;

                    while (Counter < Nodos.Count)
                    {
                        if (MoverNodoIndex < llReconstructorNodo) //PRIMER CASO
                        {
                            if (Counter < MoverNodoIndex)
                            {
                                NodosOr.Add(Nodos[Counter]);
                            }
                            else if (Counter >= MoverNodoIndex && Counter < llReconstructorNodo)
                            {
                                NodosOr.Add(Nodos[Counter + 1]);
                            }
                            else if (Counter == llReconstructorNodo)
                            {
                                NodosOr.Add(Nodos[MoverNodoIndex]);
                            }
                            else if (Counter > llReconstructorNodo)
                            {
                                NodosOr.Add(Nodos[Counter]);
                            }
                        }
                        else if (MoverNodoIndex > llReconstructorNodo)
                        {
                            if (Counter < llReconstructorNodo)
                            {
                                NodosOr.Add(Nodos[Counter]);
                            }
                            else if (Counter == llReconstructorNodo)
                            {
                                NodosOr.Add(Nodos[MoverNodoIndex]);
                            }

                            else if (Counter > llReconstructorNodo & Counter <= MoverNodoIndex)
                            {
                                NodosOr.Add(Nodos[Counter - 1]);
                            }
                            else if (Counter > MoverNodoIndex)
                            {
                                NodosOr.Add(Nodos[Counter]);
                            }
                        }
                        else
                        {
                            NodosOr.Add(Nodos[Counter]);
                        }

                        localP.Nodes.Add(NodosOr[Counter]);
                        Counter++;
                    }
                    #endregion

                    // Selects the moved node at its new position, which also fires OnAfterSelect.
                    SelectedNode = localP.Nodes[llReconstructorNodo];


                    #region reordena el nodo del mapa

                    // The layer index is looked up by the old position, so it is taken before
                    // setorder changes the mapping.
                    int LayerIndex = Map.getlayer(MoverNodoIndex);



                    // Moves that layer to the target position in the map's display order, keeping
                    // tree and map in step.
                    Map.setorder(LayerIndex, llReconstructorNodo);

                    mapa.Reload();
                    #endregion


                    // Repeats the OnAfterSelect work after setorder. The selection above was
                    // resolved while the map still had the old position-to-layer mapping.
                    if (SelectedNode != null && (SelectedNode.Level > 0))
                    {
                        MoverNodoIndex = SelectedNode.Index;
                        int indice1 = Map.getlayer(MoverNodoIndex);
                        Map.SelectedLayerIndex = indice1;

                        if (Map.Layers.Count > 0)
                        {
                            Map.SelectedLayer = Map.Layers[indice1];

                            if (Atribtable != null)
                            {

                                AtribTable.DataSource = Map.Layers[indice1].AtribTable;
                                Atribtable.Tabla = Map.Layers[indice1].AtribTable;
                                mapa.TablaSeleccion.Refresh();
                            }
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Same reorder as a drop, driven by positions rather than the mouse. OldIndex and NewIndex
        /// are child positions under the selected node's parent, so a layer node must be selected
        /// when this is called.
        /// </summary>
        public void MoverNodo(int OldIndex, int NewIndex)
        {
            #region Cambiar el orden del TreeView
            NodeE MoverNodo = (NodeE)SelectedNode;
            NodeE ReconstructorNodo = (NodeE)SelectedNode;

            int MoverNodoIndex = OldIndex; //soltar nodo nodo a mover
            int llReconstructorNodo = NewIndex;

            ReconstructorNodo.Index.Equals(MoverNodoIndex);
            ReconstructorNodo.Index.Equals(llReconstructorNodo);

            NodeE localP = (NodeE)(MoverNodo).Parent;


            // The child count is saved before Clear, because Parent.Nodes.Count is 0 during the
            // rebuild loop.
            int tla = MoverNodo.Parent.Nodes.Count;

            #region Reordenar el TreeView
            int Counter = 0;

            //lista de nodos



            Nodos = new List<NodeE>();
            List<NodeE> NodosOr = new List<NodeE>();
            while (Counter < MoverNodo.Parent.Nodes.Count)
            {
                Nodos.Add((NodeE)MoverNodo.Parent.Nodes[Counter]);
                Counter++;
            }



            localP.Nodes.Clear();
            Counter = 0;
            while (Counter < tla)
            {
                if (MoverNodoIndex < llReconstructorNodo) //PRIMER CASO
                {
                    if (Counter < MoverNodoIndex)
                    {
                        NodosOr.Add(Nodos[Counter]);
                    }
                    else if (Counter >= MoverNodoIndex && Counter < llReconstructorNodo)
                    {
                        NodosOr.Add(Nodos[Counter + 1]);
                    }
                    else if (Counter == llReconstructorNodo)
                    {
                        NodosOr.Add(Nodos[MoverNodoIndex]);
                    }
                    else if (Counter > llReconstructorNodo)
                    {
                        NodosOr.Add(Nodos[Counter]);
                    }
                }
                else if (MoverNodoIndex > llReconstructorNodo)
                {
                    if (Counter < llReconstructorNodo)
                    {
                        NodosOr.Add(Nodos[Counter]);
                    }
                    else if (Counter == llReconstructorNodo)
                    {
                        NodosOr.Add(Nodos[MoverNodoIndex]);
                    }

                    else if (Counter > llReconstructorNodo & Counter <= MoverNodoIndex)
                    {
                        NodosOr.Add(Nodos[Counter - 1]);
                    }
                    else if (Counter > MoverNodoIndex)
                    {
                        NodosOr.Add(Nodos[Counter]);
                    }
                }
                else
                {
                    NodosOr.Add(Nodos[Counter]);
                }

                localP.Nodes.Add(NodosOr[Counter]);
                Counter++;
            }
            #endregion

            #endregion

            #region reordena el nodo del mapa
            // The map is found by the parent's position and the layer by the old position, then
            // setorder moves that layer to NewIndex.
            MapaF.MapLayers Map = mapa.MapasSS[localP.Index];
            int LayerIndex = Map.getlayer(OldIndex);

            Map.setorder(LayerIndex, NewIndex);

            //el nodo se selecciona con el orden nuevo, para que la capa seleccionada sea la movida
            SelectedNode = localP.Nodes[NewIndex];

            mapa.Reload();
            #endregion
        }

        #endregion


        //Formulario de personaliza nodo
        public void FormPersonalizaShow()
        {
            //la capa de un nodo se busca en el mapa del nodo
            MapaF.MapLayers Map = this.SelectedNode.Level > 0 ? mapa.MapasSS[this.SelectedNode.Parent.Index] : mapa.SelectedMap;
            // Maps the node's position to a layer index. For a root node this would use the root's
            // own position, but the dialog below only opens for layer nodes.
            int Index = Map.getlayer(this.SelectedNode.Index);

            int Level = this.SelectedNode.Level;
            string name = this.SelectedNode.Text;
            MapaF.MapLayer capa = Map.Layers[Index];
            //Crea la capa Shape, si es el caso, con el fin de personalizarla          


            if (Level > 0 && capa.Type == MapaF.MapLayerType.Shapefile && capa.LayType == MapaF.MapLayerType.Shapefile)
            {
                // Only shapefile layers get the dialog; other layers return with nothing changed.
                ShapeRW.Shapefile sh = capa.ShapeFile;
                Fpersonaliza fp = new Fpersonaliza();

                // The size handed to the form depends on the shape type: point size for points,
                // line size for lines and Z-lines, and 0 for polygons and Z-polygons.
                if (sh.Tipo == ShapeRW.Shape_Tipo.Punto)
                {
                    fp.ccargavalores(capa.ColorLayer.Color, sh.name, sh.puntozise, sh.direccion);
                }

                if (sh.Tipo == ShapeRW.Shape_Tipo.Linea)
                {
                    fp.ccargavalores(capa.ColorLayer.Color, sh.name, sh.plinezise, sh.direccion);
                }
                if (sh.Tipo == ShapeRW.Shape_Tipo.Linea_Z)
                {
                    fp.ccargavalores(capa.ColorLayer.Color, sh.name, sh.plinezise, sh.direccion);
                }
                if (sh.Tipo == ShapeRW.Shape_Tipo.Poligono)
                {
                    fp.ccargavalores(capa.ColorLayer.Color, sh.name, 0, sh.direccion);
                }

                if (sh.Tipo == ShapeRW.Shape_Tipo.Poligono_Z)
                {
                    fp.ccargavalores(capa.ColorLayer.Color, sh.name, 0, sh.direccion);
                }

                fp.ShowDialog();

                // On OK, the result tuple gives the name (Item1), the size (Item2) and the colour
                // (Item3). The size is written to both the line and point sizes whatever the shape
                // type.
                if (fp.DialogResult == DialogResult.OK)
                {
                    capa.ColorLayer = new SolidBrush(fp.resultado.Item3); //color
                    capa.Name = fp.resultado.Item1; //nombre
                    sh.name = fp.resultado.Item1;
                    sh.plinezise = fp.resultado.Item2;
                    sh.puntozise = fp.resultado.Item2;

                    Color color = capa.ColorLayer.Color;

                    NodeE SelectedNodo = (NodeE)SelectedNode;
                    SelectedNodo.Colors[0] = color;

                    // A new colour gets its own swatch file, which is written only if absent and
                    // then appended to ImagenesNod.
                    string dir = ma._("FB1B7F7E38E05FDD81A8652AC73E4F4E") + SelectedNodo.Colors[0].Name.ToString() + ma._("7065917C9C9E");

                    if (!System.IO.File.Exists(dir))
                    {
                        im.guarda(dir, SelectedNodo.Colors[0]);                                       
                    }


                    this.StateImageList = null;
                    ImagenesNod.Images.Add(Image.FromFile(dir));
                    ImagenesNod.Images.Keys.Add(SelectedNodo.Text);
                    int ima = ImagenesNod.Images.Count;
                    SelectedNode.ImageIndex = ima - 1;
                    SelectedNodo.ImageIndex = ima - 1;

                    // The node text follows Ttype, using the edited shapefile name or its
                    // direccion.
                    if (Ttype == TreeType.LayName)
                    {
                        SelectedNodo.Text = sh.name;
                    }
                    else
                    {
                        SelectedNodo.Text = sh.direccion;
                    }


                    // The Refresh below rebuilds every node from the layer data, so the rebuilt
                    // node takes its name and colour from capa rather than from SelectedNodo.
                    SelectedNode = SelectedNodo;

                    //el mapa se vuelve a dibujar en el hilo de la ventana, después de la leyenda
                    this.Refresh();
                    Looker_();
                }
            }


        }

        #region Pruebas
        /// <summary>
        /// Thin wrapper that asks the map to reload.
        /// </summary>
        private void Looker_()
        {
            mapa.Reload();
        }

        #endregion       



    }
}
