// Stand-in for the DevComponents DotNetBar control suite (not served by any registry):
// items (buttons, labels, text boxes, check boxes) and the containers that show them as a
// plain tool strip.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eBarType { Toolbar, StatusBar }
    public enum eBarState { Docked, Floating }

    // An item of a bar, panel or menu. It holds its settings and builds a tool strip item to show
    // itself; a change of the settings updates that view.
    public class BaseItem : Component
    {
        private string _text = "";
        private bool _visible = true, _enabled = true;
        internal ToolStripItem View;
        internal SubItemsCollection Owner;

        public BaseItem() { SubItems = new SubItemsCollection(this); }
        public BaseItem(string name, string text) : this() { Name = name; _text = text ?? ""; }

        public string Name { get; set; }
        public object Tag { get; set; }
        public bool BeginGroup { get; set; }
        public eItemAlignment ItemAlignment { get; set; }
        public SubItemsCollection SubItems { get; }

        private string _tooltip;
        public string Tooltip { get { return _tooltip; } set { _tooltip = value; UpdateView(); } }

        public virtual string Text { get { return _text; } set { _text = value ?? ""; UpdateView(); } }

        public bool Visible
        {
            get { return _visible; }
            set
            {
                if (_visible == value) return;
                _visible = value;
                UpdateView();
                VisibleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public bool Enabled { get { return _enabled; } set { _enabled = value; UpdateView(); } }

        public event EventHandler Click;
        public event EventHandler VisibleChanged;

        protected virtual void OnClick(EventArgs e) => Click?.Invoke(this, e);

        internal ToolStripItem GetView()
        {
            if (View == null)
            {
                View = CreateView();
                View.Click += (s, e) => OnClick(e);
            }
            UpdateView();
            return View;
        }

        protected virtual ToolStripItem CreateView() => new ToolStripLabel();

        internal void UpdateView()
        {
            if (View == null) return;
            View.Text = Text;
            View.Visible = _visible;
            View.Enabled = _enabled;
            View.ToolTipText = _tooltip;
            View.Alignment = ItemAlignment == eItemAlignment.Far ? ToolStripItemAlignment.Right : ToolStripItemAlignment.Left;
            UpdateView(View);
        }

        protected virtual void UpdateView(ToolStripItem view) { }

        // Called when the sub-items change: menus are built again.
        internal virtual void ItemsChanged() { }
    }

    // The items of a bar, panel, tab strip or parent item.
    public class SubItemsCollection : Collection<BaseItem>
    {
        internal readonly object Parent;
        internal event EventHandler Changed;

        internal SubItemsCollection(object parent) { Parent = parent; }

        // Adds the item and gives its index, as the document bars' SelectedDockTab takes it.
        public new int Add(BaseItem item) { base.Add(item); return Count - 1; }

        public void AddRange(BaseItem[] items)
        {
            foreach (var item in items) { Items.Add(item); item.Owner = this; }
            OnChanged();
        }

        protected override void InsertItem(int index, BaseItem item) { base.InsertItem(index, item); item.Owner = this; OnChanged(); }
        protected override void SetItem(int index, BaseItem item) { base.SetItem(index, item); item.Owner = this; OnChanged(); }
        protected override void RemoveItem(int index) { base.RemoveItem(index); OnChanged(); }
        protected override void ClearItems() { base.ClearItems(); OnChanged(); }

        internal void OnChanged()
        {
            (Parent as BaseItem)?.ItemsChanged();
            Changed?.Invoke(this, EventArgs.Empty);
        }
    }

    public class PopupOpenEventArgs : EventArgs { }

    public class ButtonItem : BaseItem
    {
        private Image _image;
        private bool _checked;
        private ContextMenuStrip _menu;

        public ButtonItem() { }
        public ButtonItem(string name, string text) : base(name, text) { }

        public Image Image { get { return _image; } set { _image = value; UpdateView(); } }
        public eButtonStyle ButtonStyle { get; set; }
        // A click turns Checked over before the Click handlers run.
        public bool AutoCheckOnClick { get; set; }
        public Size FixedSize { get; set; }

        public bool Checked
        {
            get { return _checked; }
            set { if (_checked == value) return; _checked = value; UpdateView(); CheckedChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler CheckedChanged;
        public event EventHandler<PopupOpenEventArgs> PopupOpen;

        protected override void OnClick(EventArgs e)
        {
            if (AutoCheckOnClick) Checked = !Checked;
            base.OnClick(e);
        }

        // Shows the sub-items as a context menu at the given screen point.
        public void Popup(int x, int y)
        {
            PopupOpen?.Invoke(this, new PopupOpenEventArgs());
            if (SubItems.Count == 0) return;
            if (_menu == null) _menu = new ContextMenuStrip();
            _menu.Items.Clear();
            foreach (var item in SubItems) { if (item.BeginGroup && _menu.Items.Count > 0) _menu.Items.Add(new ToolStripSeparator()); _menu.Items.Add(item.GetView()); }
            _menu.Show(new Point(x, y));
        }

        protected override ToolStripItem CreateView()
        {
            if (SubItems.Count == 0) return new ToolStripButton();
            var button = new ToolStripDropDownButton();
            button.DropDownOpening += (s, e) => PopupOpen?.Invoke(this, new PopupOpenEventArgs());
            return button;
        }

        protected override void UpdateView(ToolStripItem view)
        {
            view.Image = _image;
            view.DisplayStyle = _image == null ? ToolStripItemDisplayStyle.Text
                : ButtonStyle == eButtonStyle.ImageAndText ? ToolStripItemDisplayStyle.ImageAndText : ToolStripItemDisplayStyle.Image;
            if (!FixedSize.IsEmpty) { view.AutoSize = false; view.Size = FixedSize; }
            if (view is ToolStripButton button) button.Checked = _checked;
            if (view is ToolStripDropDownButton drop)
            {
                drop.DropDownItems.Clear();
                foreach (var item in SubItems) drop.DropDownItems.Add(item.GetView());
            }
        }

        // The view is built again (a button with sub-items becomes a drop-down button).
        internal override void ItemsChanged()
        {
            if (View == null) return;
            View = null;
            Owner?.OnChanged();
        }
    }

    public class LabelItem : BaseItem
    {
        private Color _backColor = Color.Empty;
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public Color BackColor { get { return _backColor; } set { _backColor = value; UpdateView(); } }

        protected override void UpdateView(ToolStripItem view)
        {
            view.Padding = new Padding(PaddingLeft, 0, PaddingRight, 0);
            view.BackColor = _backColor.IsEmpty || _backColor == Color.Transparent ? SystemColors.Control : _backColor;
        }
    }

    public class TextBoxItem : BaseItem
    {
        public HorizontalAlignment TextAlign { get; set; }
        public int TextBoxWidth { get; set; } = 64;
        /// <summary>
        /// WatermarkColor is never read in this stub, so no watermark is drawn, unlike DotNetBar's
        /// text box item.
        /// </summary>
        public Color WatermarkColor { get; set; }

        protected override ToolStripItem CreateView()
        {
            var box = new ToolStripTextBox();
            box.TextChanged += (s, e) => { if (box.Text != base.Text) base.Text = box.Text; };
            return box;
        }

        protected override void UpdateView(ToolStripItem view)
        {
            var box = (ToolStripTextBox)view;
            box.TextBox.TextAlign = TextAlign;
            box.Size = new Size(TextBoxWidth, box.Height);
        }
    }

    public class CheckBoxChangeEventArgs : EventArgs { }

    public class CheckBoxItem : BaseItem
    {
        private bool _checked;

        public bool Checked
        {
            get { return _checked; }
            set
            {
                if (_checked == value) return;
                _checked = value;
                UpdateView();
                CheckedChanged?.Invoke(this, new CheckBoxChangeEventArgs());
            }
        }

        public CheckState CheckState
        {
            get { return _checked ? CheckState.Checked : CheckState.Unchecked; }
            // Indeterminate is stored as Checked in this stub and reads back as Checked, while
            // DotNetBar's CheckBoxItem keeps the indeterminate state.
            set { Checked = value != CheckState.Unchecked; }
        }

        public event EventHandler<CheckBoxChangeEventArgs> CheckedChanged;

        /// <summary>
        /// Shown as a checkable tool strip button, not as the check box DotNetBar draws.
        /// </summary>
        protected override ToolStripItem CreateView() => new ToolStripButton();
        protected override void UpdateView(ToolStripItem view) => ((ToolStripButton)view).Checked = _checked;

        protected override void OnClick(EventArgs e)
        {
            Checked = !_checked;
            base.OnClick(e);
        }
    }

    // A tool strip that shows a collection of items.
    internal class ItemStrip : ToolStrip
    {
        private readonly SubItemsCollection _items;

        public ItemStrip(SubItemsCollection items)
        {
            _items = items;
            GripStyle = ToolStripGripStyle.Hidden;
            _items.Changed += (s, e) => ShowItems();
        }

        public void ShowItems()
        {
            SuspendLayout();
            Items.Clear();
            foreach (var item in _items.Where(i => !(i is DockContainerItem)))
            {
                if (item.BeginGroup && Items.Count > 0) Items.Add(new ToolStripSeparator());
                Items.Add(item.GetView());
            }
            ResumeLayout();
        }
    }

    // A panel of items, stacked as its orientation says.
    public class ItemPanel : Control
    {
        protected override void OnCreateControl() { base.OnCreateControl(); PerformLayout(); }

        private readonly ItemStrip _strip;
        private eOrientation _orientation;

        public ItemPanel()
        {
            Items = new SubItemsCollection(this);
            _strip = new ItemStrip(Items) { Dock = DockStyle.Fill, LayoutStyle = ToolStripLayoutStyle.HorizontalStackWithOverflow };
            _strip.ItemClicked += (s, e) => ItemClick?.Invoke((object)Items.FirstOrDefault(i => i.View == e.ClickedItem) ?? this, EventArgs.Empty);
            Controls.Add(_strip);
        }

        public SubItemsCollection Items { get; }
        /// <summary>
        /// BackgroundStyle is kept but never applied in this stub, whereas DotNetBar paints the
        /// panel from it.
        /// </summary>
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public bool ContainerControlProcessDialogKey { get; set; }
        public string LicenseKey { get; set; }

        public eOrientation LayoutOrientation
        {
            get { return _orientation; }
            set { _orientation = value; _strip.LayoutStyle = value == eOrientation.Vertical ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow; }
        }

        public event EventHandler ItemClick;

        public override void Refresh() { _strip.ShowItems(); base.Refresh(); }
    }
}
