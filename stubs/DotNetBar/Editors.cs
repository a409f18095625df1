// Stand-in for the DevComponents DotNetBar control suite (not served by any registry):
// numeric input boxes (Windows Forms up-down boxes holding a double or an int) and combo items.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevComponents.DotNetBar;

namespace DevComponents.Editors
{
    // A button of an input box (free-text, custom); a change is handed to the box.
    public class InputButtonSettings
    {
        private readonly Action _changed;
        private bool _visible;
        private Image _image;

        public InputButtonSettings(Action changed = null) { _changed = changed; }

        public eShortcut Shortcut { get; set; }
        public bool Checked { get; set; }
        public bool Visible { get { return _visible; } set { _visible = value; _changed?.Invoke(); } }
        public Image Image { get { return _image; } set { _image = value; _changed?.Invoke(); } }
    }

    // An up-down box (its buttons always show); its range starts unbounded.
    public abstract class NumericInputBase : NumericUpDown
    {
        protected NumericInputBase()
        {
            Minimum = decimal.MinValue;
            Maximum = decimal.MaxValue;
        }

        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public InputButtonSettings ButtonFreeText { get; } = new InputButtonSettings();
        public bool AutoOffFreeTextEntry { get; set; }
        public bool FreeTextEntryMode { get; set; }

        public bool ShowUpDown { get; set; } = true;

        // Mono leaves ChangingText set when the text written is the text already shown, so the next key typed would not count as an edit.
        protected override void UpdateEditText() { base.UpdateEditText(); ChangingText = false; }

        // A value inside the box's range.
        protected decimal Clamp(double value) => Math.Max(Minimum, Math.Min(Maximum, ToDecimal(value)));

        // A double as a decimal, limited to what a decimal holds.
        protected static decimal ToDecimal(double value) =>
            double.IsNaN(value) ? 0m : value <= (double)decimal.MinValue ? decimal.MinValue : value >= (double)decimal.MaxValue ? decimal.MaxValue : (decimal)value;
    }

    public class DoubleInput : NumericInputBase
    {
        private string _format = "";

        public DoubleInput() { DecimalPlaces = 6; }

        public new double Value { get { return (double)base.Value; } set { if (!double.IsNaN(value)) base.Value = Clamp(value); } }
        public new double Increment { get { return (double)base.Increment; } set { base.Increment = ToDecimal(value); } }
        public double MinValue { get { return (double)Minimum; } set { Minimum = ToDecimal(value); } }
        public double MaxValue { get { return (double)Maximum; } set { Maximum = ToDecimal(value); } }

        public string DisplayFormat
        {
            get { return _format; }
            set { _format = value ?? ""; UpdateEditText(); }
        }

        protected override void UpdateEditText()
        {
            if (_format.Length == 0) base.UpdateEditText();
            else Text = ((double)base.Value).ToString(_format, CultureInfo.CurrentCulture);
        }
    }

    public class IntegerInput : NumericInputBase
    {
        public IntegerInput() { Minimum = int.MinValue; Maximum = int.MaxValue; }

        public new int Value { get { return (int)base.Value; } set { base.Value = Clamp(value); } }
        public new int Increment { get { return (int)base.Increment; } set { base.Increment = value; } }
        public int MinValue { get { return (int)Minimum; } set { Minimum = value; } }
        public int MaxValue { get { return (int)Maximum; } set { Maximum = value; } }
    }

    // An entry of a combo box; the box shows its text.
    public class ComboItem
    {
        public string Text { get; set; } = "";
        public object Tag { get; set; }
        public override string ToString() => Text;
    }
}
