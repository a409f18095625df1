// Stand-in for the DevComponents DotNetBar control suite (not served by any registry):
// bars (tool bars and tabbed document bars), dock sites and the bar manager, the ribbon.
// Tool bar items show on a plain tool strip; documents show as tab pages.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eDockSide { None, Left, Right, Top, Bottom, Document }

    // An item of a bar that holds a control: it shows as a tab page of the bar.
    public class DockContainerItem : BaseItem
    {
        private Control _control;

        public DockContainerItem() { }
        public DockContainerItem(string name, string text) : base(name, text) { }

        public Control Control
        {
            get { return _control; }
            set { _control = value; Owner?.OnChanged(); }
        }

        public override string Text { get { return base.Text; } set { base.Text = value; Owner?.OnChanged(); } }
    }

    // The tabs of a document bar.
    public class TabStrip : TabControl
    {
        public TabPageCollection Tabs => TabPages;
        public bool CloseButtonOnTabsAlwaysDisplayed { get; set; }
    }

    // A tool bar (items on a tool strip) or a document bar (dock container items as tabs).
    public class Bar : Control, ISupportInitialize
    {
        // Docked parts are placed once the control exists (a designer may resize it while suspended).
        protected override void OnCreateControl() { base.OnCreateControl(); PerformLayout(); }

        private readonly ItemStrip _strip;
        private TabStrip _tabs;
        private eDockSide _dockSide;
        private bool _showing;

        public Bar()
        {
            Items = new SubItemsCollection(this);
            _strip = new ItemStrip(Items) { Dock = DockStyle.Fill };
            Items.Changed += (s, e) => ShowItems();
            _strip.MouseDown += ChildMouseDown;
            Controls.Add(_strip);
        }

        protected override Size DefaultSize => new Size(200, 28);

        // A press on the strip or the tabs counts as a press on the bar.
        private void ChildMouseDown(object sender, MouseEventArgs e)
        {
            var p = PointToClient(((Control)sender).PointToScreen(e.Location));
            OnMouseDown(new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta));
        }

        public SubItemsCollection Items { get; }
        public bool AntiAlias { get; set; }
        public bool IsMaximized { get; set; }
        public bool Stretch { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public bool CanAutoHide { get; set; } = true;
        public bool CanCustomize { get; set; } = true;
        public bool CanDockLeft { get; set; } = true;
        public bool CanDockRight { get; set; } = true;
        // An auto-hide bar stays on its form (collapsed to its tab in the real suite, shown whole
        // here), so turning auto-hide on brings a hidden bar back.
        private bool _autoHide;
        public bool AutoHide { get { return _autoHide; } set { _autoHide = value; if (value) Visible = true; } }
        public bool AutoHideVisible { get; set; }
        public bool TabNavigation { get; set; }
        public bool DockTabCloseButtonVisible { get; set; }

        private eBarType _barType;
        public eBarType BarType
        {
            get { return _barType; }
            set { _barType = value; _strip.RenderMode = value == eBarType.StatusBar ? ToolStripRenderMode.System : ToolStripRenderMode.ManagerRenderMode; }
        }

        public eDockSide DockSide
        {
            get { return _dockSide; }
            set { _dockSide = value; if (value == eDockSide.Document) EnsureTabs(); }
        }

        public TabStrip DockTabControl => _tabs;
        public DockSite DockedSite => Parent as DockSite;
        public eBarState BarState => Parent != null ? eBarState.Docked : eBarState.Floating;

        public int SelectedDockTab
        {
            get { return _tabs == null || _tabs.SelectedTab == null ? -1 : Items.IndexOf((BaseItem)_tabs.SelectedTab.Tag); }
            set
            {
                if (_tabs == null || value < 0 || value >= Items.Count) return;
                var page = _tabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == Items[value]);
                if (page != null) _tabs.SelectedTab = page;
            }
        }

        public void RecalcLayout() => PerformLayout();

        // Closes a document: it leaves the bar and is hidden; a bar with no document left hides.
        public void CloseDockTab(DockContainerItem item)
        {
            Items.Remove(item);
            item.Visible = false;
            if (_tabs != null && _tabs.TabCount == 0 && !Items.Any()) Visible = false;
        }

        public void BeginInit() { }
        public void EndInit() => ShowItems();

        private void EnsureTabs()
        {
            if (_tabs != null) return;
            _tabs = new TabStrip { Dock = DockStyle.Fill };
            var menu = new ContextMenuStrip();
            menu.Items.Add("Close", null, (s, e) => CloseSelected());
            menu.Opening += (s, e) => e.Cancel = !DockTabCloseButtonVisible || _tabs.SelectedTab == null;
            _tabs.ContextMenuStrip = menu;
            _tabs.MouseUp += (s, e) => { if (e.Button == MouseButtons.Middle && DockTabCloseButtonVisible) CloseSelected(); };
            _tabs.MouseDown += ChildMouseDown;
            Controls.Add(_tabs);
            _tabs.BringToFront();
        }

        private void CloseSelected()
        {
            if (_tabs.SelectedTab?.Tag is DockContainerItem item) CloseDockTab(item);
        }

        // Tool items go on the strip, documents on tab pages (one page per document, kept).
        private void ShowItems()
        {
            if (_showing) return;
            _showing = true;
            var documents = Items.OfType<DockContainerItem>().ToList();
            if (documents.Count > 0) EnsureTabs();
            if (_tabs != null)
            {
                foreach (var page in _tabs.TabPages.Cast<TabPage>().Where(p => !documents.Contains(p.Tag)).ToList())
                {
                    page.Controls.Clear();
                    _tabs.TabPages.Remove(page);
                }
                foreach (var document in documents)
                {
                    var page = _tabs.TabPages.Cast<TabPage>().FirstOrDefault(p => p.Tag == document);
                    if (page == null) { page = new TabPage { Tag = document }; _tabs.TabPages.Add(page); }
                    page.Name = document.Name;
                    page.Text = document.Text;
                    if (document.Control != null && !page.Controls.Contains(document.Control))
                    {
                        page.Controls.Clear();
                        document.Control.Dock = DockStyle.Fill;
                        page.Controls.Add(document.Control);
                    }
                }
            }
            _strip.Visible = Items.Any(i => !(i is DockContainerItem));
            if (_strip.Visible && _tabs != null) _strip.Dock = DockStyle.Top;
            _showing = false;
        }
    }

    public static class BarUtilities
    {
        public static Bar CreateDocumentBar() => new Bar { DockSide = eDockSide.Document, Dock = DockStyle.Fill };
    }

    // Places document bars inside a dock site.
    public class DocumentDockUIManager
    {
        private readonly DockSite _site;
        internal DocumentDockUIManager(DockSite site) { _site = site; }

        public void Dock(Bar bar)
        {
            bar.DockSide = eDockSide.Document;
            bar.Dock = DockStyle.Fill;
            _site.Controls.Add(bar);
            _site.OnBarDocked(bar);
        }

        // Docks the bar beside the reference bar, on the given side, with a splitter between.
        public void Dock(Bar referenceBar, Bar bar, eDockSide side)
        {
            if (referenceBar == null || referenceBar.Parent != _site) { Dock(bar); return; }
            bar.DockSide = eDockSide.Document;
            var dock = side == eDockSide.Left ? DockStyle.Left : side == eDockSide.Top ? DockStyle.Top : side == eDockSide.Bottom ? DockStyle.Bottom : DockStyle.Right;
            bar.Dock = dock;
            if (dock == DockStyle.Left || dock == DockStyle.Right) bar.Width = Math.Max(100, _site.ClientSize.Width / 2);
            else bar.Height = Math.Max(100, _site.ClientSize.Height / 2);
            _site.Controls.Add(new Splitter { Dock = dock });
            _site.Controls.Add(bar);
            _site.OnBarDocked(bar);
        }
    }

    // The area of a form that holds bars.
    public class DockSite : Panel
    {
        private DocumentDockUIManager _manager;

        public DocumentDockUIManager GetDocumentUIManager() => _manager ?? (_manager = new DocumentDockUIManager(this));

        internal void OnBarDocked(Bar bar)
        {
            var form = FindForm();
            foreach (var manager in DotNetBarManager.All.Where(m => m.ParentForm != null && m.ParentForm == form).ToList())
                manager.OnBarDock(bar);
        }
    }

    // Keeps the bars of its form.
    public class DotNetBarManager : Component
    {
        internal static readonly List<DotNetBarManager> All = new List<DotNetBarManager>();

        public DotNetBarManager() { All.Add(this); }
        public DotNetBarManager(IContainer container) : this() { container?.Add(this); }

        public Form ParentForm { get; set; }

        // Every bar inside the form.
        public ReadOnlyCollection<Bar> Bars => new ReadOnlyCollection<Bar>(ParentForm == null ? new List<Bar>() : FindBars(ParentForm).ToList());

        public event EventHandler BarDock;

        internal void OnBarDock(Bar bar) => BarDock?.Invoke(bar, EventArgs.Empty);

        private static IEnumerable<Bar> FindBars(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is Bar bar) yield return bar;
                foreach (var inner in FindBars(child)) yield return inner;
            }
        }

        protected override void Dispose(bool disposing)
        {
            All.Remove(this);
            base.Dispose(disposing);
        }
    }

    // A group of items on a ribbon tab, with its caption below and, when visible, the dialog
    // launcher button at the caption's right.
    public class RibbonBar : Control
    {
        protected override void OnCreateControl() { base.OnCreateControl(); PerformLayout(); }

        private readonly Label _caption;
        private readonly Label _launcher;

        public RibbonBar()
        {
            Items = new SubItemsCollection(this);
            var strip = new ItemStrip(Items) { Dock = DockStyle.Fill };
            _caption = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            _launcher = new Label { Dock = DockStyle.Right, Width = 16, Text = "\u00bb", TextAlign = ContentAlignment.MiddleCenter, Cursor = Cursors.Hand, Visible = false };
            _launcher.Click += (s, e) => LaunchDialog?.Invoke(this, EventArgs.Empty);
            var bottom = new Panel { Dock = DockStyle.Bottom, Height = 16 };
            bottom.Controls.Add(_caption);
            bottom.Controls.Add(_launcher);
            Controls.Add(strip);
            Controls.Add(bottom);
        }

        protected override Size DefaultSize => new Size(120, 90);

        public SubItemsCollection Items { get; }
        private bool _launcherVisible;
        public bool DialogLauncherVisible { get { return _launcherVisible; } set { _launcherVisible = value; _launcher.Visible = value; } }

        public event EventHandler LaunchDialog;

        public override string Text { get { return base.Text; } set { base.Text = value; _caption.Text = value; } }
    }

    // The area under a ribbon tab that holds its ribbon bars.
    public class RibbonPanel : Panel { }

    public class RibbonTabItem : BaseItem
    {
        private RibbonPanel _panel;
        public RibbonPanel Panel { get { return _panel; } set { _panel = value; Owner?.OnChanged(); } }

        protected override ToolStripItem CreateView() => new ToolStripButton();
    }

    public class QatCustomizeDialogEventArgs : EventArgs { }

    // A ribbon: a row of tabs (with its other items, such as the start button) above the panel of
    // the selected tab.
    public class RibbonControl : Control
    {
        protected override void OnCreateControl() { base.OnCreateControl(); PerformLayout(); }

        private readonly ToolStrip _tabStrip = new ToolStrip { Dock = DockStyle.Top, GripStyle = ToolStripGripStyle.Hidden };
        private RibbonTabItem _selected;
        private bool _expanded = true;

        public RibbonControl()
        {
            Items = new SubItemsCollection(this);
            Items.Changed += (s, e) => ShowTabs();
            Controls.Add(_tabStrip);
        }

        protected override Size DefaultSize => new Size(400, 130);

        public SubItemsCollection Items { get; }

        public bool Expanded
        {
            get { return _expanded; }
            set { _expanded = value; if (_selected?.Panel != null) _selected.Panel.Visible = value; }
        }

        public RibbonTabItem SelectedRibbonTabItem
        {
            get { return _selected; }
            set
            {
                _selected = value;
                foreach (var tab in Items.OfType<RibbonTabItem>())
                {
                    if (tab.Panel != null) tab.Panel.Visible = tab == value && _expanded;
                    if (tab.View is ToolStripButton button) button.Checked = tab == value;
                }
                value?.Panel?.BringToFront();
            }
        }

        public event EventHandler<QatCustomizeDialogEventArgs> BeforeQatCustomizeDialog;

        // Choosing a tab closes the start button's back stage.
        private void SelectTab(RibbonTabItem tab)
        {
            foreach (var start in Items.OfType<Office2007StartButton>()) start.Expanded = false;
            SelectedRibbonTabItem = tab;
        }

        private void ShowTabs()
        {
            _tabStrip.Items.Clear();
            foreach (var item in Items)
            {
                var view = item.GetView();
                _tabStrip.Items.Add(view);
                if (!(item is RibbonTabItem tab)) continue;
                if (view.Tag == null) { view.Tag = tab; view.Click += (s, e) => SelectTab(tab); }
                if (tab.Panel != null && tab.Panel.Parent != this) { tab.Panel.Dock = DockStyle.Fill; Controls.Add(tab.Panel); tab.Panel.BringToFront(); }
            }
            SelectedRibbonTabItem = _selected ?? Items.OfType<RibbonTabItem>().FirstOrDefault();
        }
    }
}
