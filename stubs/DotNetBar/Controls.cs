// Stand-in for the DevComponents DotNetBar control suite (not served by any registry):
// buttons, labels, forms, panels and the message box, each a plain Windows Forms control.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevComponents.Editors;

namespace DevComponents.DotNetBar
{
    public class Office2007Form : Form { }

    public class OfficeForm : Office2007Form
    {
        public string TitleText { get { return Text; } set { Text = value; } }
        /// <summary>
        /// The four corner sizes are only stored here and change nothing, while in DotNetBar they
        /// round the corners of the form; this stub leaves the form's outline as plain Windows
        /// Forms draws it.
        /// </summary>
        public int TopLeftCornerSize { get; set; }
        public int TopRightCornerSize { get; set; }
        public int BottomLeftCornerSize { get; set; }
        public int BottomRightCornerSize { get; set; }
    }

    public class Office2007RibbonForm : Office2007Form { }

    // Button with a DotNetBar style.
    public class PopupItemControl : Button
    {
        /// <summary>
        /// Style is stored only and changes no drawing in this stub, while in DotNetBar it picks
        /// the look the control is drawn with.
        /// </summary>
        public eDotNetBarStyle Style { get; set; }
    }

    public class ButtonX : PopupItemControl, IMessageFilter
    {
        public eButtonColor ColorTable { get; set; }

        // Keys that click the button wherever the focus is on its form. They are taken from the
        // message loop, so the form's own key handling stays as it is.
        public List<eShortcut> Shortcuts { get; } = new List<eShortcut>();

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (Shortcuts.Count > 0) Application.AddMessageFilter(this);
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            Application.RemoveMessageFilter(this);
            base.OnHandleDestroyed(e);
        }

        public bool PreFilterMessage(ref Message m)
        {
            const int WM_KEYDOWN = 0x100;
            if (m.Msg != WM_KEYDOWN || !Enabled || !Visible || FromChildHandle(m.HWnd)?.FindForm() != FindForm()) return false;
            var keys = (Keys)(int)m.WParam | ModifierKeys;
            if (!Shortcuts.Any(s => KeysOf(s) == keys)) return false;
            PerformClick();
            return true;
        }

        /// <summary>
        /// Only CtrlEnter, Del and F2 turn into keys here, and every other eShortcut gives
        /// Keys.None, so those shortcuts click nothing in this stub, unlike DotNetBar, which
        /// handles the whole eShortcut list.
        /// </summary>
        private static Keys KeysOf(eShortcut shortcut) =>
            shortcut == eShortcut.CtrlEnter ? Keys.Control | Keys.Enter : shortcut == eShortcut.Del ? Keys.Delete : shortcut == eShortcut.F2 ? Keys.F2 : Keys.None;
    }

    // A button that picks a colour.
    public class ColorPickerButton : ButtonX
    {
        private Color _color = Color.Black;

        public Color SelectedColor
        {
            get { return _color; }
            set { _color = value; Invalidate(); SelectedColorChanged?.Invoke(this, EventArgs.Empty); }
        }

        public event EventHandler SelectedColorChanged;

        /// <summary>
        /// A click opens the standard Windows Forms colour dialog, where DotNetBar's colour picker
        /// button drops down its own colour palette popup.
        /// </summary>
        protected override void OnClick(EventArgs e)
        {
            base.OnClick(e);
            using (var dialog = new ColorDialog { Color = _color })
                if (dialog.ShowDialog(this) == DialogResult.OK) SelectedColor = dialog.Color;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (var brush = new SolidBrush(_color)) e.Graphics.FillRectangle(brush, 4, Height - 8, Width - 8, 4);
        }
    }

    // Label with a background element style.
    public class BaseItemControl : Label
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    }

    public class LabelX : BaseItemControl
    {
        public LabelX() { TextAlign = ContentAlignment.MiddleLeft; }

        public eDotNetBarStyle Style { get; set; }

        public StringAlignment TextAlignment
        {
            get { return Horizontal(TextAlign); }
            set { TextAlign = Align(value, Vertical(TextAlign)); }
        }

        private bool _wordWrap;
        public bool WordWrap { get { return _wordWrap; } set { _wordWrap = value; Invalidate(); } }

        // The text is drawn without its markup (<b>, <font>, <br/>).
        protected override void OnPaint(PaintEventArgs e)
        {
            var flags = TextFormatFlags.EndEllipsis | (_wordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine);
            var h = Horizontal(TextAlign); var v = Vertical(TextAlign);
            flags |= h == StringAlignment.Center ? TextFormatFlags.HorizontalCenter : h == StringAlignment.Far ? TextFormatFlags.Right : TextFormatFlags.Left;
            flags |= v == StringAlignment.Center ? TextFormatFlags.VerticalCenter : v == StringAlignment.Far ? TextFormatFlags.Bottom : TextFormatFlags.Top;
            TextRenderer.DrawText(e.Graphics, Markup.Plain(Text), Font, ClientRectangle, Enabled ? ForeColor : SystemColors.GrayText, flags);
        }

        internal static StringAlignment Horizontal(ContentAlignment a)
        {
            if ((a & (ContentAlignment.TopCenter | ContentAlignment.MiddleCenter | ContentAlignment.BottomCenter)) != 0) return StringAlignment.Center;
            if ((a & (ContentAlignment.TopRight | ContentAlignment.MiddleRight | ContentAlignment.BottomRight)) != 0) return StringAlignment.Far;
            return StringAlignment.Near;
        }

        internal static StringAlignment Vertical(ContentAlignment a)
        {
            if ((a & (ContentAlignment.TopLeft | ContentAlignment.TopCenter | ContentAlignment.TopRight)) != 0) return StringAlignment.Near;
            if ((a & (ContentAlignment.BottomLeft | ContentAlignment.BottomCenter | ContentAlignment.BottomRight)) != 0) return StringAlignment.Far;
            return StringAlignment.Center;
        }

        internal static ContentAlignment Align(StringAlignment horizontal, StringAlignment vertical)
        {
            int row = vertical == StringAlignment.Near ? 0 : vertical == StringAlignment.Center ? 4 : 8;
            int column = horizontal == StringAlignment.Near ? 0 : horizontal == StringAlignment.Center ? 1 : 2;
            return (ContentAlignment)(1 << (row + column));
        }
    }

    // Panel that shows its text with the style's alignment.
    public class PanelEx : Panel
    {
        public PanelEx() { ResizeRedraw = true; }

        public Color CanvasColor { get; set; }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public ItemStyle Style { get; } = new ItemStyle();

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text { get { return base.Text; } set { base.Text = value; Invalidate(); } }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (Style.Border != eBorderType.None)
                ControlPaint.DrawBorder(e.Graphics, ClientRectangle, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            if (string.IsNullOrEmpty(Text)) return;
            using (var format = new StringFormat { Alignment = Style.Alignment, LineAlignment = StringAlignment.Center })
            using (var brush = new SolidBrush(ForeColor))
                e.Graphics.DrawString(Text, Font, brush, ClientRectangle, format);
        }
    }

    /// <summary>
    /// Each overload passes straight to the standard MessageBox, so the box gets no DotNetBar
    /// styling, unlike DotNetBar's own MessageBoxEx, which draws its own themed box.
    /// </summary>
    public static class MessageBoxEx
    {
        public static DialogResult Show(string text) => MessageBox.Show(text);
        public static DialogResult Show(string text, string caption) => MessageBox.Show(text, caption);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons) => MessageBox.Show(text, caption, buttons);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(text, caption, buttons, icon);
        public static DialogResult Show(IWin32Window owner, string text, string caption) => MessageBox.Show(owner, text, caption);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) => MessageBox.Show(owner, text, caption, buttons, icon);
    }
}

namespace DevComponents.DotNetBar.Controls
{
    public class TextBoxX : TextBox
    {
        public ElementStyle Border { get; } = new ElementStyle();
        public string WatermarkText { get; set; }
        public bool PreventEnterBeep { get; set; }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == Watermark.Paint) Watermark.Draw(this, WatermarkText, ClientRectangle);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (PreventEnterBeep && e.KeyChar == '\r') e.Handled = true;
            base.OnKeyPress(e);
        }
    }

    // A masked text box with a custom button at its right.
    public class MaskedTextBoxAdv : Control
    {
        protected override void OnCreateControl() { base.OnCreateControl(); PerformLayout(); }

        private readonly MaskedTextBox _box = new MaskedTextBox { Dock = DockStyle.Fill };
        private readonly Button _button = new Button { Dock = DockStyle.Right, Width = 24, Visible = false, FlatStyle = FlatStyle.Flat };

        public MaskedTextBoxAdv()
        {
            ButtonCustom = new InputButtonSettings(() => { _button.Visible = ButtonCustom.Visible; _button.Image = ButtonCustom.Image; });
            _box.TextChanged += (s, e) => OnTextChanged(e);
            _button.Click += (s, e) => ButtonCustomClick?.Invoke(this, e);
            Controls.Add(_box);
            Controls.Add(_button);
        }

        protected override Size DefaultSize => new Size(100, 20);

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        public InputButtonSettings ButtonCustom { get; }
        public bool UseSystemPasswordChar { get { return _box.UseSystemPasswordChar; } set { _box.UseSystemPasswordChar = value; } }
        public override string Text { get { return _box.Text; } set { _box.Text = value; } }

        public event EventHandler ButtonCustomClick;
        /// <summary>
        /// This stub has no clear button, so ButtonClearClick is never raised, while DotNetBar's
        /// MaskedTextBoxAdv raises it from its clear button.
        /// </summary>
        public event CancelEventHandler ButtonClearClick;
    }

    public class CheckBoxX : CheckBox
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eDotNetBarStyle Style { get; set; }
        public object CheckValue { get; set; }

        private eCheckBoxStyle _checkBoxStyle;
        public eCheckBoxStyle CheckBoxStyle
        {
            get { return _checkBoxStyle; }
            set { _checkBoxStyle = value; AutoCheck = value == eCheckBoxStyle.CheckBox; }
        }

        // A radio-style box checks itself on click and unchecks the radio-style boxes beside it.
        protected override void OnClick(EventArgs e)
        {
            if (_checkBoxStyle == eCheckBoxStyle.RadioButton && !Checked) Checked = true;
            base.OnClick(e);
        }

        protected override void OnCheckedChanged(EventArgs e)
        {
            if (Checked && _checkBoxStyle == eCheckBoxStyle.RadioButton && Parent != null)
                foreach (Control sibling in Parent.Controls)
                    if (sibling != this && sibling is CheckBoxX other && other._checkBoxStyle == eCheckBoxStyle.RadioButton)
                        other.Checked = false;
            base.OnCheckedChanged(e);
        }
    }

    public class ComboBoxEx : ComboBox
    {
        public eDotNetBarStyle Style { get; set; }
        public string WatermarkText { get; set; }
        public bool UseCustomBackColor { get; set; }

        protected override void WndProc(ref Message m)
        {
            base.WndProc(ref m);
            if (m.Msg == Watermark.Paint) Watermark.Draw(this, WatermarkText, new Rectangle(0, 0, Width - SystemInformation.VerticalScrollBarWidth, Height));
        }
    }

    // An empty box shows its watermark, greyed, over what it painted (Mono's text and combo boxes paint
    // themselves and call no OnPaint).
    internal static class Watermark
    {
        public const int Paint = 0x000F;

        public static void Draw(Control box, string watermark, Rectangle bounds)
        {
            if (box.Text.Length > 0 || string.IsNullOrEmpty(watermark)) return;
            using (var graphics = box.CreateGraphics())
                TextRenderer.DrawText(graphics, watermark, box.Font, bounds, SystemColors.GrayText, TextFormatFlags.Left | TextFormatFlags.VerticalCenter);
        }
    }

    // Panel with a caption drawn across its top and a border. The children's positions count from
    // below the caption.
    public class GroupPanel : Panel
    {
        private const int CaptionHeight = 18;
        private bool _placed;

        public GroupPanel() { ResizeRedraw = true; }

        public Color CanvasColor { get; set; }
        public Color DisabledBackColor { get; set; }
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public ElementStyle Style { get; } = new ElementStyle();
        public ElementStyle StyleMouseDown { get; } = new ElementStyle();
        public ElementStyle StyleMouseOver { get; } = new ElementStyle();

        [Browsable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public override string Text { get { return base.Text; } set { base.Text = value; Invalidate(); } }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            if (_placed || string.IsNullOrEmpty(Text)) return;
            _placed = true;
            Padding = new Padding(0, CaptionHeight, 0, 0);
            foreach (Control child in Controls) if (child.Dock == DockStyle.None) child.Top += CaptionHeight;
        }

        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (_placed && e.Control.Dock == DockStyle.None) e.Control.Top += CaptionHeight;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
            TextRenderer.DrawText(e.Graphics, Text, Font, new Rectangle(4, 2, Width - 8, CaptionHeight - 2), ForeColor, TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        }
    }
}
