// Stand-in for the DevComponents DotNetBar control suite (not served by any registry):
// AdvTree, a Windows Forms tree view whose nodes hold cells. A node shows as one line: its own
// cell, then its other cells, check boxes drawn as marks; clicks are mapped back to the cells.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace DevComponents.AdvTree
{
    public enum eTreeAction { Code, Mouse, Keyboard }
    public enum eCellPartAlignment { Default, NearCenter }

    public class Cell
    {
        private string _text = "";
        private bool _checked;
        internal Node Node;

        public string Name { get; set; }
        public object Tag { get; set; }
        public string TagString { get; set; }
        public bool CheckBoxVisible { get; set; }
        /// <summary>
        /// CheckBoxStyle and CheckBoxAlignment are only stored in this stub. DotNetBar draws the
        /// check box in the chosen style and position; here it is always a text mark in front of
        /// the cell text.
        /// </summary>
        public eCheckBoxStyle CheckBoxStyle { get; set; }
        public eCellPartAlignment CheckBoxAlignment { get; set; }
        public bool Enabled { get; set; } = true;
        public string Text { get { return _text; } set { _text = value ?? ""; Node?.UpdateView(); } }
        public bool Checked { get { return _checked; } set { _checked = value; Node?.UpdateView(); } }

        /// <summary>
        /// A check box appears as the text "[x] " or "[ ] " inside the node's line, unlike
        /// DotNetBar, which draws a real check box.
        /// </summary>
        internal string Display => (CheckBoxVisible ? (_checked ? "[x] " : "[ ] ") : "") + Markup.Plain(_text);
    }

    public class CellCollection : Collection<Cell>
    {
        private readonly Node _node;
        internal CellCollection(Node node) { _node = node; }

        protected override void InsertItem(int index, Cell cell) { base.InsertItem(index, cell); cell.Node = _node; _node.UpdateView(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); _node.UpdateView(); }
        protected override void ClearItems() { base.ClearItems(); _node.UpdateView(); }
    }

    public class NodeCollection : Collection<Node>
    {
        internal readonly Node Owner;
        internal readonly AdvTree Tree;
        internal NodeCollection(Node owner, AdvTree tree) { Owner = owner; Tree = tree; }

        public void AddRange(Node[] nodes) { foreach (var node in nodes) Add(node); }

        private TreeNodeCollection Views => Owner != null ? Owner.View?.Nodes : Tree?.BaseNodes;

        protected override void InsertItem(int index, Node node)
        {
            node.Remove();
            base.InsertItem(index, node);
            node.Collection = this;
            Views?.Insert(index, node.CreateView());
        }

        protected override void RemoveItem(int index)
        {
            var node = this[index];
            base.RemoveItem(index);
            node.Collection = null;
            node.View?.Remove();
        }

        protected override void ClearItems()
        {
            foreach (var node in this) node.Collection = null;
            base.ClearItems();
            Views?.Clear();
        }
    }

    public class Node
    {
        private readonly Cell _cell = new Cell();
        private bool _expanded, _enabled = true;
        private ElementStyle _style;
        private Image _image;
        internal NodeCollection Collection;
        internal TreeNode View;

        public Node() { Nodes = new NodeCollection(this, null); Cells = new CellCollection(this); Cells.Add(_cell); }
        public Node(string text) : this() { _cell.Text = text; }

        public NodeCollection Nodes { get; }
        public CellCollection Cells { get; }
        public string Name { get; set; }
        public string TagString { get; set; }
        /// <summary>
        /// Editable is only stored. This stub offers no in-place editing of node text, which
        /// DotNetBar provides for editable nodes.
        /// </summary>
        public bool Editable { get; set; }
        public eCheckBoxStyle CheckBoxStyle { get; set; }
        /// <summary>
        /// ImageAlignment is ignored here; the image always sits where the TreeView puts a node
        /// image.
        /// </summary>
        public eCellPartAlignment ImageAlignment { get; set; }

        public string Text { get { return _cell.Text; } set { _cell.Text = value; } }
        public object Tag { get { return _cell.Tag; } set { _cell.Tag = value; } }
        public bool Checked { get { return _cell.Checked; } set { _cell.Checked = value; } }
        public bool CheckBoxVisible { get { return _cell.CheckBoxVisible; } set { _cell.CheckBoxVisible = value; UpdateView(); } }
        public bool Enabled { get { return _enabled; } set { _enabled = value; _cell.Enabled = value; UpdateView(); } }
        public ElementStyle Style { get { return _style; } set { _style = value; UpdateView(); } }
        public Image Image { get { return _image; } set { _image = value; UpdateView(); } }

        public bool Expanded
        {
            get { return _expanded; }
            set
            {
                _expanded = value;
                if (View == null) return;
                if (value) View.Expand(); else View.Collapse();
            }
        }

        internal void SetExpanded(bool expanded) => _expanded = expanded;

        public Node Parent => Collection?.Owner;
        public int Level => Parent == null ? 0 : Parent.Level + 1;
        internal AdvTree TreeControl => Parent != null ? Parent.TreeControl : Collection?.Tree;
        internal int Index => Collection?.IndexOf(this) ?? -1;

        public event EventHandler NodeMouseHover;
        public event EventHandler NodeMouseLeave;

        internal void OnMouseHover() => NodeMouseHover?.Invoke(this, EventArgs.Empty);
        internal void OnMouseLeave() => NodeMouseLeave?.Invoke(this, EventArgs.Empty);

        internal void Remove() => Collection?.Remove(this);

        internal TreeNode CreateView()
        {
            View = new TreeNode { Tag = this };
            foreach (var child in Nodes) View.Nodes.Add(child.CreateView());
            UpdateView();
            if (_expanded) View.Expand();
            return View;
        }

        // The cells, in order, each with the text shown for it.
        internal IEnumerable<Cell> ShownCells => Cells.Contains(_cell) ? Cells : new[] { _cell }.Concat(Cells);

        /// <summary>
        /// All cells of a node are joined into one text line with three spaces between them,
        /// whereas DotNetBar draws each cell in its own area of the node.
        /// </summary>
        internal string DisplayText => string.Join("   ", ShownCells.Select(c => c.Display).Where(t => t.Length > 0));

        internal void UpdateView()
        {
            if (View == null) return;
            var tree = TreeControl;
            // Only the style's text and back colours reach the TreeView line here, whereas
            // DotNetBar renders the node with its full element style.
            var style = _style ?? tree?.NodeStyle;
            View.Text = DisplayText;
            View.ForeColor = !_enabled ? SystemColors.GrayText : style?.TextColor ?? Color.Empty;
            View.BackColor = style?.BackColor ?? Color.Empty;
            if (tree != null) View.ImageKey = View.SelectedImageKey = tree.ImageKeyOf(_image);
        }
    }

    public class NodeConnector
    {
        public Color LineColor { get; set; }
    }

    public class AdvTreeNodeEventArgs : EventArgs
    {
        public AdvTreeNodeEventArgs(eTreeAction action, Node node) { Action = action; Node = node; }
        public eTreeAction Action { get; }
        public Node Node { get; }
    }

    public class AdvTreeNodeCancelEventArgs : AdvTreeNodeEventArgs
    {
        public AdvTreeNodeCancelEventArgs(eTreeAction action, Node node) : base(action, node) { }
        public bool Cancel { get; set; }
    }

    public class AdvTreeCellBeforeCheckEventArgs : CancelEventArgs
    {
        public AdvTreeCellBeforeCheckEventArgs(Cell cell) { Cell = cell; }
        public Cell Cell { get; }
    }

    public class TreeDragDropEventArgs : EventArgs
    {
        public TreeDragDropEventArgs(Node node, Node oldParentNode, Node newParentNode, int insertPosition)
        {
            Node = node; OldParentNode = oldParentNode; NewParentNode = newParentNode; InsertPosition = insertPosition;
        }
        public Node Node { get; }
        public Node OldParentNode { get; }
        public Node NewParentNode { get; }
        public int InsertPosition { get; set; }
        public bool Cancel { get; set; }
    }

    public delegate void TreeDragDropEventHandler(object sender, TreeDragDropEventArgs e);

    /// <summary>
    /// This stub is built on the Windows Forms TreeView, so nodes look and behave like TreeView
    /// lines; DotNetBar's AdvTree is its own owner-drawn control.
    /// </summary>
    public class AdvTree : TreeView, ISupportInitialize
    {
        private ImageList _images;
        private Node _hovered;

        public AdvTree()
        {
            Nodes = new NodeCollection(null, this);
            HideSelection = false;
        }

        internal TreeNodeCollection BaseNodes => base.Nodes;

        public new NodeCollection Nodes { get; }
        /// <summary>
        /// BackgroundStyle and Styles are kept, but this stub never applies them to drawing.
        /// </summary>
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public Collection<ElementStyle> Styles { get; } = new Collection<ElementStyle>();
        public ElementStyle NodeStyle { get; set; } = new ElementStyle();
        /// <summary>
        /// NodesConnector's LineColor is not used here; the TreeView draws its own connector lines.
        /// </summary>
        public NodeConnector NodesConnector { get; set; }
        /// <summary>
        /// LicenseKey is stored and ignored in this stub.
        /// </summary>
        public string LicenseKey { get; set; }
        /// <summary>
        /// SelectionBox is only stored; the selection looks as the TreeView shows it, kept visible
        /// because HideSelection is off.
        /// </summary>
        public bool SelectionBox { get; set; }

        public new Node SelectedNode
        {
            get { return base.SelectedNode?.Tag as Node; }
            set { base.SelectedNode = value?.View; }
        }

        // Position of the selected node among the top-level nodes.
        public int SelectedIndex
        {
            get { return SelectedNode == null ? -1 : Nodes.IndexOf(SelectedNode); }
            set { SelectedNode = value >= 0 && value < Nodes.Count ? Nodes[value] : null; }
        }

        public event AdvTreeNodeCancelEventHandler BeforeNodeSelect;
        public event AdvTreeNodeEventHandler AfterNodeSelect;
        public event EventHandler SelectedIndexChanged;
        public new event AdvTreeNodeCancelEventHandler BeforeExpand;
        public new event AdvTreeNodeCancelEventHandler BeforeCollapse;
        public new event AdvTreeNodeEventHandler AfterExpand;
        public new event AdvTreeNodeEventHandler AfterCollapse;
        public new event AdvTreeCellBeforeCheckEventHandler BeforeCheck;
        public event AdvTreeNodeCancelEventHandler BeforeNodeDragStart;
        public event EventHandler NodeDragStart;
        public event TreeDragDropEventHandler AfterNodeDrop;

        /// <summary>
        /// BeginInit and EndInit do nothing here, whereas DotNetBar's AdvTree holds back layout
        /// between them.
        /// </summary>
        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>
        /// This only removes the nodes and their TreeView lines; DotNetBar's method also disposes
        /// of the nodes.
        /// </summary>
        public void ClearAndDisposeAllNodes() => Nodes.Clear();

        public new Node GetNodeAt(int x, int y) => base.GetNodeAt(x, y)?.Tag as Node;

        public Cell GetCellAt(Point p) => GetCellAt(p.X, p.Y);

        // The cell whose text (or check mark) lies under the point.
        public Cell GetCellAt(int x, int y)
        {
            var view = base.GetNodeAt(x, y);
            var node = view?.Tag as Node;
            if (node == null || x < view.Bounds.Left) return null;
            int left = view.Bounds.Left;
            Cell last = null;
            foreach (var cell in node.ShownCells.Where(c => c.Display.Length > 0))
            {
                if (last != null) left += TextWidth("   ");
                left += TextWidth(cell.Display);
                last = cell;
                if (x < left) return cell;
            }
            return last;
        }

        private int TextWidth(string text) => TextRenderer.MeasureText(text, Font, Size.Empty, TextFormatFlags.NoPadding).Width;

        // Nodes without an image use a blank one, so the tree shows no image for them.
        internal string ImageKeyOf(Image image)
        {
            if (_images == null)
            {
                if (image == null) return "";
                ImageList = _images = new ImageList { ColorDepth = ColorDepth.Depth32Bit };
                _images.Images.Add("", new Bitmap(16, 16));
            }
            if (image == null) return "";
            var key = image.GetHashCode().ToString();
            if (!_images.Images.ContainsKey(key)) _images.Images.Add(key, image);
            return key;
        }

        private static eTreeAction ActionOf(TreeViewAction action) =>
            action == TreeViewAction.ByMouse ? eTreeAction.Mouse : action == TreeViewAction.ByKeyboard ? eTreeAction.Keyboard : eTreeAction.Code;

        protected override void OnBeforeSelect(TreeViewCancelEventArgs e)
        {
            var args = new AdvTreeNodeCancelEventArgs(ActionOf(e.Action), e.Node?.Tag as Node);
            BeforeNodeSelect?.Invoke(this, args);
            e.Cancel = args.Cancel;
            base.OnBeforeSelect(e);
        }

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            AfterNodeSelect?.Invoke(this, new AdvTreeNodeEventArgs(ActionOf(e.Action), e.Node?.Tag as Node));
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        protected override void OnBeforeExpand(TreeViewCancelEventArgs e)
        {
            var args = new AdvTreeNodeCancelEventArgs(ActionOf(e.Action), e.Node?.Tag as Node);
            BeforeExpand?.Invoke(this, args);
            e.Cancel = args.Cancel;
            base.OnBeforeExpand(e);
        }

        protected override void OnBeforeCollapse(TreeViewCancelEventArgs e)
        {
            var args = new AdvTreeNodeCancelEventArgs(ActionOf(e.Action), e.Node?.Tag as Node);
            BeforeCollapse?.Invoke(this, args);
            e.Cancel = args.Cancel;
            base.OnBeforeCollapse(e);
        }

        protected override void OnAfterExpand(TreeViewEventArgs e)
        {
            base.OnAfterExpand(e);
            if (!(e.Node?.Tag is Node node)) return;
            node.SetExpanded(true);
            AfterExpand?.Invoke(this, new AdvTreeNodeEventArgs(ActionOf(e.Action), node));
        }

        protected override void OnAfterCollapse(TreeViewEventArgs e)
        {
            base.OnAfterCollapse(e);
            if (!(e.Node?.Tag is Node node)) return;
            node.SetExpanded(false);
            AfterCollapse?.Invoke(this, new AdvTreeNodeEventArgs(ActionOf(e.Action), node));
        }

        // A click on a cell's check mark toggles it unless BeforeCheck cancels.
        protected override void OnMouseDown(MouseEventArgs e)
        {
            var cell = e.Button == MouseButtons.Left ? GetCellAt(e.X, e.Y) : null;
            if (cell != null && cell.CheckBoxVisible && cell.Enabled && cell.Node.Enabled && e.X < CheckMarkEnd(cell, e.X))
            {
                var args = new AdvTreeCellBeforeCheckEventArgs(cell);
                BeforeCheck?.Invoke(this, args);
                if (!args.Cancel) cell.Checked = !cell.Checked;
            }
            base.OnMouseDown(e);
        }

        private int CheckMarkEnd(Cell cell, int x)
        {
            var view = cell.Node.View;
            int left = view.Bounds.Left;
            foreach (var shown in cell.Node.ShownCells.Where(c => c.Display.Length > 0))
            {
                if (shown == cell) return left + TextWidth("[x]");
                left += TextWidth(shown.Display) + TextWidth("   ");
            }
            return x;
        }

        protected override void OnNodeMouseHover(TreeNodeMouseHoverEventArgs e)
        {
            base.OnNodeMouseHover(e);
            var node = e.Node?.Tag as Node;
            if (node == _hovered) return;
            _hovered?.OnMouseLeave();
            _hovered = node;
            _hovered?.OnMouseHover();
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            base.OnMouseLeave(e);
            _hovered?.OnMouseLeave();
            _hovered = null;
        }

        // Dragging: BeforeNodeDragStart may cancel; the node is selected and NodeDragStart raised.
        protected override void OnItemDrag(ItemDragEventArgs e)
        {
            base.OnItemDrag(e);
            if (!(((TreeNode)e.Item).Tag is Node node)) return;
            var args = new AdvTreeNodeCancelEventArgs(eTreeAction.Mouse, node);
            BeforeNodeDragStart?.Invoke(this, args);
            if (args.Cancel) return;
            SelectedNode = node;
            NodeDragStart?.Invoke(this, EventArgs.Empty);
            DoDragDrop(node, DragDropEffects.Move);
        }

        protected override void OnDragOver(DragEventArgs e)
        {
            base.OnDragOver(e);
            e.Effect = e.Data.GetDataPresent(typeof(Node)) ? DragDropEffects.Move : DragDropEffects.None;
        }

        // Dropped on a node of the dragged node's level: placed after it (InsertPosition is the
        // target's index); dropped on any other node: added as its last child (InsertPosition -1).
        protected override void OnDragDrop(DragEventArgs e)
        {
            base.OnDragDrop(e);
            var node = e.Data.GetData(typeof(Node)) as Node;
            var p = PointToClient(new Point(e.X, e.Y));
            var target = GetNodeAt(p.X, p.Y);
            if (node == null || target == null || target == node || IsAncestor(node, target)) return;
            var oldParent = node.Parent;
            Node newParent;
            int position;
            if (target.Level == node.Level && target.Parent != null)
            {
                newParent = target.Parent;
                node.Remove();
                position = target.Index;
                newParent.Nodes.Insert(position + 1, node);
            }
            else
            {
                newParent = target;
                position = -1;
                target.Nodes.Add(node);
            }
            AfterNodeDrop?.Invoke(this, new TreeDragDropEventArgs(node, oldParent, newParent, position));
        }

        private static bool IsAncestor(Node node, Node of)
        {
            for (var p = of.Parent; p != null; p = p.Parent) if (p == node) return true;
            return false;
        }
    }

    public delegate void AdvTreeNodeEventHandler(object sender, AdvTreeNodeEventArgs e);
    public delegate void AdvTreeNodeCancelEventHandler(object sender, AdvTreeNodeCancelEventArgs e);
    public delegate void AdvTreeCellBeforeCheckEventHandler(object sender, AdvTreeCellBeforeCheckEventArgs e);
}
