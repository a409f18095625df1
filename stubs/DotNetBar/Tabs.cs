// Stand-in for the DevComponents DotNetBar control suite (not served by any registry):
// the tab control (a strip of tab buttons over the selected tab's panel) and the wizard.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public enum eTabStripAlignment { Top, Bottom, Left, Right }
    public enum eSuperTabLayoutType { SingleLine, MultiLine }
    public enum eSuperTabStyle { Office2010BackstageBlue }
    public enum eWizardButtonState { Auto, True, False }

    // Item texts may carry DotNetBar markup (<b>, <font>, <br/>); it is shown as plain text.
    internal static class Markup
    {
        public static string Plain(string text) =>
            text == null ? "" : Regex.Replace(Regex.Replace(text, @"<br\s*/?>", "\n", RegexOptions.IgnoreCase), "<[^>]*>", "").Trim();
    }

    public class SuperTabItem : BaseItem
    {
        public Control AttachedControl { get; set; }
        public bool GlobalItem { get; set; }

        protected override ToolStripItem CreateView() => new ToolStripButton();
        protected override void UpdateView(ToolStripItem view) => view.Text = Markup.Plain(Text);
    }

    public class SuperTabControlPanel : Panel
    {
        public SuperTabItem TabItem { get; set; }
    }

    // The control box of a tab strip (menu and close boxes).
    public class SuperTabControlBox : BaseItem
    {
        public BaseItem MenuBox { get; } = new BaseItem();
        public BaseItem CloseBox { get; } = new BaseItem();
    }

    public class SuperTabControl : Control, ISupportInitialize
    {
        protected override void OnCreateControl() { base.OnCreateControl(); PerformLayout(); }

        private readonly ItemStrip _strip;
        private int _selectedIndex = -1;
        private eTabStripAlignment _alignment;

        public SuperTabControl()
        {
            Tabs = new SubItemsCollection(this);
            _strip = new ItemStrip(Tabs) { Dock = DockStyle.Top };
            _strip.ItemClicked += (s, e) =>
            {
                var tab = Tabs.OfType<SuperTabItem>().FirstOrDefault(t => t.View == e.ClickedItem);
                if (tab != null) SelectedTab = tab;
            };
            Tabs.Changed += (s, e) => ShowSelected();
            Controls.Add(_strip);
        }

        public SubItemsCollection Tabs { get; }
        public SuperTabControlBox ControlBox { get; } = new SuperTabControlBox();
        /// <summary>
        /// ReorderTabsEnabled, FixedTabSize, both fonts, TabLayoutType and TabStyle are only kept:
        /// the tool strip never reads them. The DotNetBar tab control uses them to let the user
        /// drag tabs and to size, draw and lay out the tab strip.
        /// </summary>
        public bool ReorderTabsEnabled { get; set; }
        public Size FixedTabSize { get; set; }
        public Font SelectedTabFont { get; set; }
        public Font TabFont { get; set; }
        public eSuperTabLayoutType TabLayoutType { get; set; }
        public eSuperTabStyle TabStyle { get; set; }

        public eTabStripAlignment TabAlignment
        {
            get { return _alignment; }
            set
            {
                _alignment = value;
                _strip.Dock = value == eTabStripAlignment.Bottom ? DockStyle.Bottom : value == eTabStripAlignment.Left ? DockStyle.Left : value == eTabStripAlignment.Right ? DockStyle.Right : DockStyle.Top;
                _strip.LayoutStyle = value == eTabStripAlignment.Left || value == eTabStripAlignment.Right ? ToolStripLayoutStyle.VerticalStackWithOverflow : ToolStripLayoutStyle.HorizontalStackWithOverflow;
            }
        }

        public int SelectedTabIndex
        {
            get { return _selectedIndex; }
            set { _selectedIndex = value; ShowSelected(); }
        }

        public SuperTabItem SelectedTab
        {
            get { return _selectedIndex >= 0 && _selectedIndex < Tabs.Count ? Tabs[_selectedIndex] as SuperTabItem : null; }
            set { SelectedTabIndex = Tabs.IndexOf(value); }
        }

        public void BeginInit() { }
        public void EndInit() => ShowSelected();

        // Only the selected tab's panel shows; its button is checked.
        private void ShowSelected()
        {
            var selected = SelectedTab;
            foreach (var tab in Tabs.OfType<SuperTabItem>())
            {
                if (tab.AttachedControl != null)
                {
                    tab.AttachedControl.Visible = tab == selected;
                    if (tab == selected) tab.AttachedControl.BringToFront();
                }
                if (tab.View is ToolStripButton button) button.Checked = tab == selected;
            }
        }
    }

    // One page of a wizard: its controls, title, description and the handlers of its buttons.
    public class WizardPage : Panel
    {
        public bool AntiAlias { get; set; }
        public eWizardButtonState NextButtonEnabled { get { return _next; } set { _next = value; (Parent as Wizard)?.UpdateButtons(); } }
        private eWizardButtonState _next;
        /// <summary>
        /// This value is kept but has no effect, since the stub's footer has no Help button. The
        /// DotNetBar wizard shows a Help button whose visibility this property sets.
        /// </summary>
        public eWizardButtonState HelpButtonVisible { get; set; }
        public eWizardButtonState BackButtonVisible { get { return _backVisible; } set { _backVisible = value; (Parent as Wizard)?.UpdateButtons(); } }
        private eWizardButtonState _backVisible;
        public string PageTitle { get { return _title; } set { _title = value; (Parent as Wizard)?.UpdateButtons(); } }
        private string _title;
        public string PageDescription { get; set; }
        public ElementStyle Style { get; } = new ElementStyle();
        public ElementStyle StyleMouseDown { get; } = new ElementStyle();
        public ElementStyle StyleMouseOver { get; } = new ElementStyle();

        public event CancelEventHandler NextButtonClick;
        public event CancelEventHandler BackButtonClick;
        public event CancelEventHandler CancelButtonClick;
        public event CancelEventHandler FinishButtonClick;

        internal bool Raise(string button)
        {
            var e = new CancelEventArgs();
            var handler = button == "Next" ? NextButtonClick : button == "Back" ? BackButtonClick : button == "Cancel" ? CancelButtonClick : FinishButtonClick;
            handler?.Invoke(this, e);
            return !e.Cancel;
        }
    }

    // A wizard: a header with the page title, the selected page, and Back/Next/Finish/Cancel.
    public class Wizard : Control
    {
        protected override void OnCreateControl() { base.OnCreateControl(); PerformLayout(); }

        private readonly Label _title = new Label { Dock = DockStyle.Top, Height = 22 };
        private readonly Label _description = new Label { Dock = DockStyle.Top, Height = 36 };
        private readonly FlowLayoutPanel _footer = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 34, FlowDirection = FlowDirection.RightToLeft };
        private readonly Button _back = new Button { Text = "< Back" }, _next = new Button(), _finish = new Button(), _cancel = new Button();
        private int _index;

        public Wizard()
        {
            WizardPages = new WizardPageCollection(this);
            _footer.Controls.AddRange(new Control[] { _cancel, _finish, _next, _back });
            _back.Click += (s, e) => { if (Page?.Raise("Back") == true) Show(_index - 1); };
            _next.Click += (s, e) => { if (Page?.Raise("Next") == true) Show(_index + 1); };
            _finish.Click += (s, e) => Page?.Raise("Finish");
            _cancel.Click += (s, e) => Page?.Raise("Cancel");
            Controls.Add(_footer);
            Controls.Add(_description);
            Controls.Add(_title);
            NextButtonText = "Next >";
            FinishButtonText = "Finish";
            CancelButtonText = "Cancel";
        }

        public WizardPageCollection WizardPages { get; }
        public string NextButtonText { get { return _next.Text; } set { _next.Text = value; } }
        public string FinishButtonText { get { return _finish.Text; } set { _finish.Text = value; } }
        public string CancelButtonText { get { return _cancel.Text; } set { _cancel.Text = value; } }
        public int FinishButtonTabIndex { get { return _finish.TabIndex; } set { _finish.TabIndex = value; } }
        /// <summary>
        /// The header and footer styles and HeaderImageVisible are only stored, and the plain
        /// labels and flow panel ignore them. The DotNetBar wizard draws its header and footer with
        /// these styles.
        /// </summary>
        public ElementStyle FooterStyle { get; } = new ElementStyle();
        public ElementStyle HeaderStyle { get; } = new ElementStyle();
        public Font HeaderCaptionFont { get { return _title.Font; } set { _title.Font = value; } }
        public Font HeaderDescriptionFont { get { return _description.Font; } set { _description.Font = value; } }
        public int HeaderDescriptionIndent { get { return _description.Padding.Left; } set { _description.Padding = new Padding(value, 0, 0, 0); } }
        public bool HeaderImageVisible { get; set; }
        public string LicenseKey { get; set; }

        private WizardPage Page => _index >= 0 && _index < WizardPages.Count ? WizardPages[_index] : null;

        private void Show(int index)
        {
            if (index < 0 || index >= WizardPages.Count) return;
            _index = index;
            for (int i = 0; i < WizardPages.Count; i++) WizardPages[i].Visible = i == index;
            UpdateButtons();
        }

        internal void UpdateButtons()
        {
            var page = Page;
            if (page == null) return;
            page.BringToFront();
            _title.Text = page.PageTitle;
            _description.Text = page.PageDescription;
            _back.Enabled = _index > 0;
            _back.Visible = page.BackButtonVisible != eWizardButtonState.False;
            _next.Enabled = _index < WizardPages.Count - 1 && page.NextButtonEnabled != eWizardButtonState.False;
            _finish.Enabled = _index == WizardPages.Count - 1;
        }

        public class WizardPageCollection : System.Collections.ObjectModel.Collection<WizardPage>
        {
            private readonly Wizard _wizard;
            internal WizardPageCollection(Wizard wizard) { _wizard = wizard; }

            public void AddRange(WizardPage[] pages) { foreach (var page in pages) Add(page); }

            protected override void InsertItem(int index, WizardPage page)
            {
                base.InsertItem(index, page);
                page.Dock = DockStyle.Fill;
                _wizard.Controls.Add(page);
                _wizard.Show(_wizard._index);
            }
        }
    }
}
