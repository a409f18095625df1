/*
 * A Windows Forms dialog for building a list of blockade filters, each made of up to four limit
 * tests on size, baseline duration, FWHM duration and time. The Add/Update button reads each
 * category's operator combo and text boxes into a LimitTest on a BlockadeFilter. Add appends the
 * filter to Filters, while Update rewrites the filter chosen with Edit in place. The item panel is
 * rebuilt from Filters after each change, and a click on an item sets _selectedIndex, which Edit
 * and Delete act on. FilterOn, FilterInverted and the OK button raise events so the owner can
 * react; the owner also reads Filters and ApplySettingsToAllViewFiles.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.Controls;
using DevComponents.Editors;
using SyvoVik;
using SyvoVik.aData;
using Point = System.Drawing.Point;

namespace AlvoTo
{
    /// <summary>
    /// Holds the filter list and the edit state. Every handler below routes exceptions to
    /// HandleError rather than letting them escape.
    /// </summary>
    public class BlockadeFilterForm : Office2007Form
    {
        /// <summary>
        /// Fixed in the constructor; decides whether new or edited filters are marked as
        /// calibrated.
        /// </summary>
        private readonly bool _calibratedValues;
        /// <summary>
        /// Copied onto a filter only when _calibratedValues is also true.
        /// </summary>
        private readonly bool _usesVolumeForSize;
        /// <summary>
        /// Backing field only; the FilterInverted setter raises OnFilterChanged.
        /// </summary>
        private bool _filterInverted;
        /// <summary>
        /// Backing field only; the FilterOn setter raises OnFilterApplied with the new value.
        /// </summary>
        private bool _filterOn;
        /// <summary>
        /// Position in Filters of the highlighted panel item, matching the LabelItem Tag values; -1
        /// means nothing is selected.
        /// </summary>
        private int _selectedIndex = -1;

        private IContainer components;
        private LabelX labelX1;
        private ComboBoxEx comboBoxEx1;
        private ComboItem comboItem1;
        private ComboItem comboItem2;
        private ComboItem comboItem3;
        private LabelX labelX2;
        private LabelX labelX3;
        private ComboBoxEx comboBoxEx2;
        private ComboItem comboItem4;
        private ComboItem comboItem5;
        private ComboItem comboItem6;
        private LabelX labelX4;
        private LabelX labelX5;
        private ComboBoxEx comboBoxEx3;
        private ComboItem comboItem7;
        private ComboItem comboItem8;
        private ComboItem comboItem9;
        private LabelX labelX6;
        private ButtonX buttonX1;
        private ButtonX buttonX3;
        private ButtonX buttonX2;
        private ButtonX buttonX4;
        private ItemPanel itemPanel1;
        private ButtonX buttonX5;
        private TextBoxX Size1TextBox;
        private TextBoxX size2TextBox;
        private TextBoxX duration1TextBox;
        private TextBoxX duration2TextBox;
        private TextBoxX time1TextBox;
        private TextBoxX time2TextBox;
        private LabelX labelX7;
        private LabelX labelX8;
        private LabelX labelX9;
        private LabelX labelX10;
        private TextBoxX fwhm2TextBox;
        private TextBoxX fwhm1TextBox;
        private LabelX labelX11;
        private ComboBoxEx comboBoxEx4;
        private ComboItem comboItem10;
        private ComboItem comboItem11;
        private ComboItem comboItem12;
        private LabelX labelX12;
        private CheckBoxX checkBoxX1;

        /// <summary>
        /// The unit label next to Size depends on the two flags. Calibrated volume shows "fL",
        /// calibrated non-volume shows "nm", and uncalibrated shows "nA" whatever usesVolume is.
        /// isCalibrationFile only changes the checkbox caption.
        /// </summary>
        public BlockadeFilterForm(List<BlockadeFilter> list, bool calibrated, bool usesVolume, bool isCalibrationFile)
        {
            try
            {
                InitializeComponent();
                _usesVolumeForSize = usesVolume;

                if (calibrated)
                {
                    labelX7.Text = usesVolume ? "fL" : "nm";
                    _calibratedValues = true;
                }
                else
                {
                    labelX7.Text = "nA";
                    _calibratedValues = false;
                }

                // A non-null list is kept by reference, not copied, so every Add, Update, Delete
                // or Reset changes the caller's list directly.
                Filters = list == null ? new List<BlockadeFilter>() : list;

                // The panel's Click event is also wired to the same handler in
                // InitializeComponent. Those clicks arrive with the panel as sender and are
                // dropped by the handler's LabelItem check.
                itemPanel1.ItemClick += itemPanel1_ItemClick;
                InEdit = false;
                UpdateTextBox();
                if (isCalibrationFile)
                    checkBoxX1.Text = "Apply to all Group Calibration Files";
                else
                    checkBoxX1.Text = "Apply to all Group Sample Files";
                Refresh();
            }
            catch (Exception exc)
            {
                HandleError("", exc, false);
            }
        }

        /// <summary>
        /// Read by the owner after the dialog closes; it is true when the group checkbox is ticked.
        /// </summary>
        public bool ApplySettingsToAllViewFiles => checkBoxX1.Checked;

        /// <summary>
        /// Every assignment raises OnFilterChanged, even when the value does not change.
        /// </summary>
        public bool FilterInverted
        {
            get { return _filterInverted; }
            set
            {
                _filterInverted = value;
                if (OnFilterChanged != null) OnFilterChanged();
            }
        }

        /// <summary>
        /// Every assignment raises OnFilterApplied with the assigned value, including repeats of
        /// the current value.
        /// </summary>
        public bool FilterOn
        {
            get { return _filterOn; }
            set
            {
                _filterOn = value;
                if (OnFilterApplied != null) OnFilterApplied(value);
            }
        }

        /// <summary>
        /// The same instance for the form's lifetime; it is never null after the constructor runs.
        /// </summary>
        public List<BlockadeFilter> Filters { get; }
        /// <summary>
        /// True between Edit and the next Add/Update, Clear or ClearInputSettings call. While true,
        /// panel clicks are ignored and Add/Update writes into Filters[_selectedIndex].
        /// </summary>
        private bool InEdit { get; set; }

        /// <summary>
        /// Empties the caller's list in place, then raises OnFilterApplied(false) and
        /// OnFilterChanged in that order, so handlers already see an empty Filters.
        /// </summary>
        public void Reset()
        {
            try
            {
                Filters.Clear();
                _selectedIndex = -1;
                FilterOn = false;
                FilterInverted = false;
                UpdateTextBox();
                ClearInputSettings();
            }
            catch (Exception exc)
            {
                HandleError("", exc, false);
            }
        }

        /// <summary>
        /// Add/Update button handler. Each of the four categories is handled the same way. Combo
        /// index 0 ("&gt;") uses one or two bounds, 1 ("=") gives an equals test, and 2 ("&lt;")
        /// gives a less-than test. A combo left at -1 leaves that category of the filter untouched.
        /// </summary>
        private void buttonX1_Click(object sender, EventArgs e)
        {
            try
            {
                BlockadeFilter bf;

                // In edit mode bf is the object already in the list, so the assignments below
                // change it in place and it is not added again.
                if (InEdit) // will overwrite
                    bf = Filters[_selectedIndex];
                else
                    bf = new BlockadeFilter();

                // Reset at the start of each later category, so a bad number in one category does
                // not block the others.
                var ok = true;

                // Update with new settings

                // Size
                if (comboBoxEx1.SelectedIndex >= 0)
                {
                    double size1;
                    try
                    {
                        size1 = Convert.ToDouble(Size1TextBox.Text);
                        // A typed 0 is stored as 0.00000001. For example, "0" becomes 1e-8, while
                        // "0.5" is kept as is.
                        if (size1 == 0)
                            size1 += 0.00000001;
                    }
                    catch (Exception)
                    {
                        ok = false;
                        size1 = double.NaN;
                    }

                    // A new LimitTest replaces the old one only when the first number parsed. If
                    // it failed, an edited filter keeps its previous size test unchanged.
                    if (ok)
                        bf.BfSize = new LimitTest();

                    if (comboBoxEx1.SelectedIndex == 1 && ok)
                        // equal
                    {
                        bf.BfSize.LtType = ComparisonType.CtEquals;
                        bf.BfSize.LtEqual = size1;
                    }
                    else if (comboBoxEx1.SelectedIndex == 2 && ok)
                        // less than
                    {
                        bf.BfSize.LtType = ComparisonType.CtLessThan;
                        bf.BfSize.LtLessThan = size1;
                    }
                    else if (comboBoxEx1.SelectedIndex == 0 && ok)
                        // greater than AND less than
                    {
                        // The second box is optional. For example, "2" and "" give CtGreaterThan
                        // 2, while "2" and "10" give CtLimits with greater-than 2 and less-than
                        // 10.
                        double size2;

                        try
                        {
                            // Not validated against size1, so a range whose upper bound is below
                            // its lower bound is stored as typed.
                            size2 = Convert.ToDouble(size2TextBox.Text);
                            if (size2 == 0)
                                size2 += 0.00000001;
                        }
                        catch (Exception)
                        {
                            size2 = double.NaN;
                        }

                        // NaN here can only come from the catch above, because a parsed 0 was
                        // already nudged to 1e-8.
                        if (double.IsNaN(size2))
                        {
                            bf.BfSize.LtType = ComparisonType.CtGreaterThan;
                            bf.BfSize.LtGreaterThan = size1;
                        }
                        else
                        {
                            bf.BfSize.LtType = ComparisonType.CtLimits;
                            bf.BfSize.LtGreaterThan = size1;
                            bf.BfSize.LtLessThan = size2;
                        }
                    }
                }

                // Same steps as Size: parse the first box, nudge 0 to 1e-8, and use the optional
                // second box only for ">".
                if (comboBoxEx2.SelectedIndex >= 0)
                {
                    // Duration
                    ok = true;
                    double duration1;
                    try
                    {
                        duration1 = Convert.ToDouble(duration1TextBox.Text);
                        if (duration1 == 0)
                            duration1 += 0.00000001;
                    }
                    catch (Exception)
                    {
                        ok = false;
                        duration1 = double.NaN;
                    }

                    if (ok)
                        bf.BfDuration = new LimitTest();

                    if (comboBoxEx2.SelectedIndex == 1 && ok)
                        // equal
                    {
                        bf.BfDuration.LtType = ComparisonType.CtEquals;
                        bf.BfDuration.LtEqual = duration1;
                    }
                    else if (comboBoxEx2.SelectedIndex == 2 && ok)
                        // less than
                    {
                        bf.BfDuration.LtType = ComparisonType.CtLessThan;
                        bf.BfDuration.LtLessThan = duration1;
                    }
                    else if (comboBoxEx2.SelectedIndex == 0 && ok) // greater than AND less than
                    {
                        double duration2;

                        try
                        {
                            duration2 = Convert.ToDouble(duration2TextBox.Text);
                            if (duration2 == 0)
                                duration2 += 0.00000001;
                        }
                        catch (Exception)
                        {
                            duration2 = double.NaN;
                        }

                        if (double.IsNaN(duration2))
                        {
                            bf.BfDuration.LtType = ComparisonType.CtGreaterThan;
                            bf.BfDuration.LtGreaterThan = duration1;
                        }
                        else
                        {
                            bf.BfDuration.LtType = ComparisonType.CtLimits;
                            bf.BfDuration.LtGreaterThan = duration1;
                            bf.BfDuration.LtLessThan = duration2;
                        }
                    }
                }

                // FWHM
                if (comboBoxEx4.SelectedIndex >= 0)
                {
                    // FWHM uses the same parse, nudge and operator mapping as Size and Duration,
                    // written into BfFwhm.
                    ok = true;
                    double fwhm1;
                    try
                    {
                        fwhm1 = Convert.ToDouble(fwhm1TextBox.Text);
                        if (fwhm1 == 0)
                            fwhm1 += 0.00000001;
                    }
                    catch (Exception)
                    {
                        ok = false;
                        fwhm1 = double.NaN;
                    }

                    if (ok)
                        bf.BfFwhm = new LimitTest();

                    if (comboBoxEx4.SelectedIndex == 1 && ok) // equal
                    {
                        bf.BfFwhm.LtType = ComparisonType.CtEquals;
                        bf.BfFwhm.LtEqual = fwhm1;
                    }
                    else if (comboBoxEx4.SelectedIndex == 2 && ok) // less than
                    {
                        bf.BfFwhm.LtType = ComparisonType.CtLessThan;
                        bf.BfFwhm.LtLessThan = fwhm1;
                    }
                    else if (comboBoxEx4.SelectedIndex == 0 && ok) // greater than AND less than
                    {
                        double fwhm2;

                        try
                        {
                            fwhm2 = Convert.ToDouble(fwhm2TextBox.Text);
                            if (fwhm2 == 0)
                                fwhm2 += 0.00000001;
                        }
                        catch (Exception)
                        {
                            fwhm2 = double.NaN;
                        }

                        if (double.IsNaN(fwhm2))
                        {
                            bf.BfFwhm.LtType = ComparisonType.CtGreaterThan;
                            bf.BfFwhm.LtGreaterThan = fwhm1;
                        }
                        else
                        {
                            bf.BfFwhm.LtType = ComparisonType.CtLimits;
                            bf.BfFwhm.LtGreaterThan = fwhm1;
                            bf.BfFwhm.LtLessThan = fwhm2;
                        }
                    }
                }

                // Time
                if (comboBoxEx3.SelectedIndex >= 0)
                {
                    // Time follows the same pattern, written into BfTime, with the "s" unit label
                    // beside it.
                    ok = true;
                    double t1;
                    try
                    {
                        t1 = Convert.ToDouble(time1TextBox.Text);
                        if (t1 == 0)
                            t1 += 0.00000001;
                    }
                    catch (Exception)
                    {
                        ok = false;
                        t1 = double.NaN;
                    }

                    if (ok)
                        bf.BfTime = new LimitTest();

                    if (comboBoxEx3.SelectedIndex == 1 && ok) // equal
                    {
                        bf.BfTime.LtType = ComparisonType.CtEquals;
                        bf.BfTime.LtEqual = t1;
                    }
                    else if (comboBoxEx3.SelectedIndex == 2 && ok) // less than
                    {
                        bf.BfTime.LtType = ComparisonType.CtLessThan;
                        bf.BfTime.LtLessThan = t1;
                    }
                    else if (comboBoxEx3.SelectedIndex == 0 && ok) // greater than AND less than
                    {
                        double t2;

                        try
                        {
                            t2 = Convert.ToDouble(time2TextBox.Text);
                            if (t2 == 0)
                                t2 += 0.00000001;
                        }
                        catch (Exception)
                        {
                            t2 = double.NaN;
                        }

                        if (double.IsNaN(t2))
                        {
                            bf.BfTime.LtType = ComparisonType.CtGreaterThan;
                            bf.BfTime.LtGreaterThan = t1;
                        }
                        else
                        {
                            bf.BfTime.LtType = ComparisonType.CtLimits;
                            bf.BfTime.LtGreaterThan = t1;
                            bf.BfTime.LtLessThan = t2;
                        }
                    }
                }

                // When calibrated, BfUsesVolumeForSize is set only if true and is otherwise left
                // as the filter already had it. When uncalibrated, both flags are forced to false.
                if (_calibratedValues)
                {
                    bf.BfCalibratedValues = true;
                    if (_usesVolumeForSize)
                        bf.BfUsesVolumeForSize = _usesVolumeForSize;
                }
                else
                {
                    bf.BfUsesVolumeForSize = bf.BfCalibratedValues = false;
                }

                // A new filter is added only if BfIsSet reports it has something set. An edited
                // filter is already in the list, so it is never added twice.
                if (InEdit == false && bf.BfIsSet)
                    Filters.Add(bf);

                // Clearing ends edit mode and turns the button caption back to "Add". Rebuilding
                // the panel then shows the new or changed filter.
                ClearInputSettings();
                UpdateTextBox();
            }
            catch (Exception exc)
            {
                HandleError("", exc, false);
            }
        }

        /// <summary>
        /// Edit button handler: it loads the selected filter back into the inputs and switches Add
        /// to Update.
        /// </summary>
        private void buttonX2_Click(object sender, EventArgs e)
        {
            try
            {
                // With no filters there is nothing to edit, and edit mode is not entered.
                if (Filters.Count <= 0)
                    return;
                // An out-of-range or missing selection falls back to the first filter. For
                // example, with 3 filters and _selectedIndex = -1, filter 0 is edited.
                if (_selectedIndex < 0 || _selectedIndex >= Filters.Count)
                    _selectedIndex = 0;

                // The panel is rebuilt before the highlight is set, because the rebuild replaces
                // every LabelItem and would lose the colour.
                UpdateTextBox();

                (itemPanel1.Items[_selectedIndex] as LabelItem).BackColor = Color.Gold;

                ClearInputSettings();
                // Set after ClearInputSettings, which resets InEdit to false.
                InEdit = true;
                if (_selectedIndex >= 0)
                {
                    var bf = Filters[_selectedIndex];

                    // Change user inputs
                    if (bf.BfSize != null)
                    {
                        // Both CtGreaterThan and CtLimits map back to combo index 0; only CtLimits
                        // fills the second box. Setting SelectedIndex raises the combo's change
                        // handler, which shows or hides that box.
                        if (bf.BfSize.LtType == ComparisonType.CtEquals)
                        {
                            comboBoxEx1.SelectedIndex = 1;
                            // The "0.####" format keeps at most four decimals. A stored 1e-8 shows
                            // as "0" and becomes 1e-8 again on Update, while 12.345678 shows as
                            // 12.3457 and is saved rounded if the filter is updated.
                            Size1TextBox.Text = $"{bf.BfSize.LtEqual:0.####}";
                        }
                        else if (bf.BfSize.LtType == ComparisonType.CtGreaterThan)
                        {
                            comboBoxEx1.SelectedIndex = 0;
                            Size1TextBox.Text = $"{bf.BfSize.LtGreaterThan:0.####}";
                        }
                        else if (bf.BfSize.LtType == ComparisonType.CtLessThan)
                        {
                            comboBoxEx1.SelectedIndex = 2;
                            Size1TextBox.Text = $"{bf.BfSize.LtLessThan:0.####}";
                        }
                        else if (bf.BfSize.LtType == ComparisonType.CtLimits)
                        {
                            comboBoxEx1.SelectedIndex = 0;
                            Size1TextBox.Text = $"{bf.BfSize.LtGreaterThan:0.####}";
                            size2TextBox.Text = $"{bf.BfSize.LtLessThan:0.####}";
                        }
                    }

                    if (bf.BfDuration != null)
                    {
                        if (bf.BfDuration.LtType == ComparisonType.CtEquals)
                        {
                            comboBoxEx2.SelectedIndex = 1;
                            duration1TextBox.Text = $"{bf.BfDuration.LtEqual:0.####}";
                        }
                        else if (bf.BfDuration.LtType == ComparisonType.CtGreaterThan)
                        {
                            comboBoxEx2.SelectedIndex = 0;
                            duration1TextBox.Text = $"{bf.BfDuration.LtGreaterThan:0.####}";
                        }
                        else if (bf.BfDuration.LtType == ComparisonType.CtLessThan)
                        {
                            comboBoxEx2.SelectedIndex = 2;
                            duration1TextBox.Text = $"{bf.BfDuration.LtLessThan:0.####}";
                        }
                        else if (bf.BfDuration.LtType == ComparisonType.CtLimits)
                        {
                            comboBoxEx2.SelectedIndex = 0;
                            duration1TextBox.Text = $"{bf.BfDuration.LtGreaterThan:0.####}";
                            duration2TextBox.Text = $"{bf.BfDuration.LtLessThan:0.####}";
                        }
                    }

                    if (bf.BfFwhm != null)
                    {
                        if (bf.BfFwhm.LtType == ComparisonType.CtEquals)
                        {
                            comboBoxEx4.SelectedIndex = 1;
                            fwhm1TextBox.Text = $"{bf.BfFwhm.LtEqual:0.####}";
                        }
                        else if (bf.BfFwhm.LtType == ComparisonType.CtGreaterThan)
                        {
                            comboBoxEx4.SelectedIndex = 0;
                            fwhm1TextBox.Text = $"{bf.BfFwhm.LtGreaterThan:0.####}";
                        }
                        else if (bf.BfFwhm.LtType == ComparisonType.CtLessThan)
                        {
                            comboBoxEx4.SelectedIndex = 2;
                            fwhm1TextBox.Text = $"{bf.BfFwhm.LtLessThan:0.####}";
                        }
                        else if (bf.BfFwhm.LtType == ComparisonType.CtLimits)
                        {
                            comboBoxEx4.SelectedIndex = 0;
                            fwhm1TextBox.Text = $"{bf.BfFwhm.LtGreaterThan:0.####}";
                            fwhm2TextBox.Text = $"{bf.BfFwhm.LtLessThan:0.####}";
                        }
                    }

                    if (bf.BfTime != null)
                    {
                        if (bf.BfTime.LtType == ComparisonType.CtEquals)
                        {
                            comboBoxEx3.SelectedIndex = 1;
                            time1TextBox.Text = $"{bf.BfTime.LtEqual:0.####}";
                        }
                        else if (bf.BfTime.LtType == ComparisonType.CtGreaterThan)
                        {
                            comboBoxEx3.SelectedIndex = 0;
                            time1TextBox.Text = $"{bf.BfTime.LtGreaterThan:0.####}";
                        }
                        else if (bf.BfTime.LtType == ComparisonType.CtLessThan)
                        {
                            comboBoxEx3.SelectedIndex = 2;
                            time1TextBox.Text = $"{bf.BfTime.LtLessThan:0.####}";
                        }
                        else if (bf.BfTime.LtType == ComparisonType.CtLimits)
                        {
                            comboBoxEx3.SelectedIndex = 0;
                            time1TextBox.Text = $"{bf.BfTime.LtGreaterThan:0.####}";
                            time2TextBox.Text = $"{bf.BfTime.LtLessThan:0.####}";
                        }
                    }
                }

                // Set last because ClearInputSettings above put the caption back to "Add".
                buttonX1.Text = "Update";
            }
            catch (Exception exc)
            {
                HandleError("", exc, false);
            }
        }

        /// <summary>
        /// Delete button handler. Deleting ignores InEdit, and ClearInputSettings then leaves edit
        /// mode. Rebuilding the panel renumbers the remaining items' Tags to match the shifted
        /// list.
        /// </summary>
        private void buttonX3_Click(object sender, EventArgs e)
        {
            try
            {
                // A negative index means nothing is selected, and nothing is removed.
                if (_selectedIndex >= 0)
                    Filters.RemoveAt(_selectedIndex);
                _selectedIndex = -1;
                ClearInputSettings();
                UpdateTextBox();
            }
            catch (Exception exc)
            {
                HandleError("", exc, false);
            }
        }

        /// <summary>
        /// OK button handler. The designer gives this button DialogResult.OK; the handler itself
        /// only raises OnFilterChanged so the owner can apply Filters.
        /// </summary>
        private void buttonX4_Click(object sender, EventArgs e)
        {
            if (OnFilterChanged != null) OnFilterChanged();
        }

        /// <summary>
        /// Clear button handler: it wipes the inputs and leaves edit mode without changing any
        /// filter.
        /// </summary>
        private void buttonX5_Click(object sender, EventArgs e)
        {
            ClearInputSettings();
        }

        /// <summary>
        /// Empties all eight boxes and deselects the four operator combos. The combo changes hide
        /// every second-value box through the change handlers.
        /// </summary>
        private void ClearInputSettings()
        {
            try
            {
                Size1TextBox.Text = "";
                size2TextBox.Text = "";
                duration1TextBox.Text = "";
                duration2TextBox.Text = "";
                time1TextBox.Text = "";
                time2TextBox.Text = "";
                fwhm1TextBox.Text = "";
                fwhm2TextBox.Text = "";
                comboBoxEx1.SelectedIndex = -1;
                comboBoxEx2.SelectedIndex = -1;
                comboBoxEx3.SelectedIndex = -1;
                comboBoxEx4.SelectedIndex = -1;
                // This is the only place edit mode ends, so Clear, Delete, Add/Update and Reset
                // all leave it here.
                InEdit = false;

                buttonX1.Text = "Add";
            }
            catch (Exception exc)
            {
                HandleError("", exc, false);
            }
        }

        /// <summary>
        /// Index 0 ("&gt;") is the only operator with an optional upper bound, so only then are the
        /// second box and its "&gt;" label shown. The other three combo handlers below do the same
        /// for their own box and label.
        /// </summary>
        private void comboBoxEx1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxEx1.SelectedIndex == 0)
            {
                labelX2.Visible = true;
                size2TextBox.Visible = true;
            }
            else
            {
                labelX2.Visible = false;
                size2TextBox.Visible = false;
            }
        }

        private void comboBoxEx2_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxEx2.SelectedIndex == 0)
            {
                labelX3.Visible = true;
                duration2TextBox.Visible = true;
            }
            else
            {
                labelX3.Visible = false;
                duration2TextBox.Visible = false;
            }
        }

        private void comboBoxEx3_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxEx3.SelectedIndex == 0)
            {
                labelX5.Visible = true;
                time2TextBox.Visible = true;
            }
            else
            {
                labelX5.Visible = false;
                time2TextBox.Visible = false;
            }
        }

        private void comboBoxEx4_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (comboBoxEx4.SelectedIndex == 0)
            {
                labelX11.Visible = true;
                fwhm2TextBox.Visible = true;
            }
            else
            {
                labelX11.Visible = false;
                fwhm2TextBox.Visible = false;
            }
        }

        /// <summary>
        /// Sends the exception to ErrorHandler with the given terminate flag. It also counts a
        /// handled exception when the CollectImprovementData setting is on. Every call in this form
        /// passes false for terminate.
        /// </summary>
        private void HandleError(string mssg, Exception e, bool terminate)
        {
            ErrorHandler.HandleError(e, terminate, true);
            if (Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage("Exception Handled");
        }

        /// <summary>
        /// Handler for panel item clicks; it selects or deselects the filter in the list.
        /// </summary>
        private void itemPanel1_ItemClick(object sender, EventArgs e)
        {
            try
            {
                // Selection cannot change while a filter is being edited, so the filter written
                // back on Update stays the one loaded by Edit.
                if (InEdit == false) // if editing ONLY one box at a time
                    if (sender is LabelItem)
                    {
                        // The old highlight is cleared first, before the toggle below decides
                        // whether any item stays highlighted.
                        if (_selectedIndex >= 0)
                            (itemPanel1.Items[_selectedIndex] as LabelItem).BackColor = Color.Transparent;

                        // The Tag is the item's position in Filters, set by UpdateTextBox.
                        var index = (int) (sender as LabelItem).Tag;
                        // Clicking the selected item again deselects it. For example, with
                        // _selectedIndex 2, clicking item 2 sets -1 and leaves nothing
                        // highlighted, while clicking item 0 selects 0.
                        if (index != _selectedIndex && index >= 0)
                        {
                            _selectedIndex = index;
                            (itemPanel1.Items[_selectedIndex] as LabelItem).BackColor = Color.Gold;
                        }
                        else
                        {
                            _selectedIndex = -1;
                        }
                    }
            }
            catch (Exception exc)
            {
                HandleError("", exc, false);
            }
        }

        /// <summary>
        /// Rebuilds the panel from Filters, one LabelItem per filter and in list order. Any
        /// highlight is lost and must be reapplied by the caller.
        /// </summary>
        private void UpdateTextBox()
        {
            try
            {
                itemPanel1.Items.Clear();

                foreach (var bf in Filters)
                {
                    // Items.Count before Add equals this filter's index in Filters, so Tag matches
                    // _selectedIndex values.
                    var item1 = new LabelItem
                    {
                        Tag = itemPanel1.Items.Count
                    };

                    // The first filter is listed as is and every later one gets an "OR " prefix.
                    // For example, with three filters the panel shows "A", "OR B", "OR C".
                    if (itemPanel1.Items.Count == 0)
                        item1.Text = bf.BfToString();
                    else
                        item1.Text = "OR " + bf.BfToString();
                    itemPanel1.Items.Add(item1);
                }

                // Redraws the panel so added or removed items appear at once.
                itemPanel1.Refresh();
            }
            catch (Exception exc)
            {
                HandleError("", exc, false);
            }
        }

        /// <summary>
        /// Standard form disposal: the designer components container is disposed only on an
        /// explicit dispose, then base cleanup runs.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. In each operator combo, the item order "&gt;", "=", "&lt;" sets the
        /// 0/1/2 index mapping used by Add/Update and Edit. The second-value boxes and their "&gt;"
        /// labels start hidden, and labelX7's "nA" is replaced in the constructor.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(BlockadeFilterForm));
            labelX1 = new LabelX();
            comboBoxEx1 = new ComboBoxEx();
            comboItem1 = new ComboItem();
            comboItem2 = new ComboItem();
            comboItem3 = new ComboItem();
            labelX2 = new LabelX();
            labelX3 = new LabelX();
            comboBoxEx2 = new ComboBoxEx();
            comboItem4 = new ComboItem();
            comboItem5 = new ComboItem();
            comboItem6 = new ComboItem();
            labelX4 = new LabelX();
            labelX5 = new LabelX();
            comboBoxEx3 = new ComboBoxEx();
            comboItem7 = new ComboItem();
            comboItem8 = new ComboItem();
            comboItem9 = new ComboItem();
            labelX6 = new LabelX();
            buttonX1 = new ButtonX();
            buttonX3 = new ButtonX();
            buttonX2 = new ButtonX();
            buttonX4 = new ButtonX();
            itemPanel1 = new ItemPanel();
            buttonX5 = new ButtonX();
            Size1TextBox = new TextBoxX();
            size2TextBox = new TextBoxX();
            duration1TextBox = new TextBoxX();
            duration2TextBox = new TextBoxX();
            time1TextBox = new TextBoxX();
            time2TextBox = new TextBoxX();
            labelX7 = new LabelX();
            labelX8 = new LabelX();
            labelX9 = new LabelX();
            labelX10 = new LabelX();
            fwhm2TextBox = new TextBoxX();
            fwhm1TextBox = new TextBoxX();
            labelX11 = new LabelX();
            comboBoxEx4 = new ComboBoxEx();
            comboItem10 = new ComboItem();
            comboItem11 = new ComboItem();
            comboItem12 = new ComboItem();
            labelX12 = new LabelX();
            checkBoxX1 = new CheckBoxX();
            SuspendLayout();
            // labelX1
            labelX1.BackgroundStyle.CornerType = eCornerType.Square;
            labelX1.Location = new Point(85, 10);
            labelX1.Name = "labelX1";
            labelX1.Size = new Size(41, 23);
            labelX1.TabIndex = 0;
            labelX1.Text = "Size";
            // comboBoxEx1
            comboBoxEx1.DisplayMember = "Text";
            comboBoxEx1.DrawMode = DrawMode.OwnerDrawFixed;
            comboBoxEx1.FormattingEnabled = true;
            comboBoxEx1.ItemHeight = 14;
            comboBoxEx1.Items.AddRange(new object[] { comboItem1, comboItem2, comboItem3 });
            comboBoxEx1.Location = new Point(188, 12);
            comboBoxEx1.Name = "comboBoxEx1";
            comboBoxEx1.Size = new Size(38, 20);
            comboBoxEx1.Style = eDotNetBarStyle.StyleManagerControlled;
            comboBoxEx1.TabIndex = 1;
            comboBoxEx1.SelectedIndexChanged += comboBoxEx1_SelectedIndexChanged;
            comboItem1.Text = ">";
            comboItem2.Text = "=";
            comboItem3.Text = "<";
            // labelX2
            labelX2.BackgroundStyle.CornerType = eCornerType.Square;
            labelX2.Location = new Point(70, 17);
            labelX2.Name = "labelX2";
            labelX2.Size = new Size(8, 10);
            labelX2.TabIndex = 3;
            labelX2.Text = ">";
            labelX2.Visible = false;
            // labelX3
            labelX3.BackgroundStyle.CornerType = eCornerType.Square;
            labelX3.Location = new Point(71, 48);
            labelX3.Name = "labelX3";
            labelX3.Size = new Size(8, 10);
            labelX3.TabIndex = 8;
            labelX3.Text = ">";
            labelX3.Visible = false;
            // comboBoxEx2
            comboBoxEx2.DisplayMember = "Text";
            comboBoxEx2.DrawMode = DrawMode.OwnerDrawFixed;
            comboBoxEx2.FormattingEnabled = true;
            comboBoxEx2.ItemHeight = 14;
            comboBoxEx2.Items.AddRange(new object[] { comboItem4, comboItem5, comboItem6 });
            comboBoxEx2.Location = new Point(188, 44);
            comboBoxEx2.Name = "comboBoxEx2";
            comboBoxEx2.Size = new Size(38, 20);
            comboBoxEx2.Style = eDotNetBarStyle.StyleManagerControlled;
            comboBoxEx2.TabIndex = 6;
            comboBoxEx2.SelectedIndexChanged += comboBoxEx2_SelectedIndexChanged;
            comboItem4.Text = ">";
            comboItem5.Text = "=";
            comboItem6.Text = "<";
            // labelX4
            labelX4.BackgroundStyle.CornerType = eCornerType.Square;
            labelX4.Location = new Point(85, 41);
            labelX4.Name = "labelX4";
            labelX4.Size = new Size(103, 23);
            labelX4.TabIndex = 5;
            labelX4.Text = "Baseline Duration";
            // labelX5
            labelX5.BackgroundStyle.CornerType = eCornerType.Square;
            labelX5.Location = new Point(70, 111);
            labelX5.Name = "labelX5";
            labelX5.Size = new Size(8, 10);
            labelX5.TabIndex = 13;
            labelX5.Text = ">";
            labelX5.Visible = false;
            // comboBoxEx3
            comboBoxEx3.DisplayMember = "Text";
            comboBoxEx3.DrawMode = DrawMode.OwnerDrawFixed;
            comboBoxEx3.FormattingEnabled = true;
            comboBoxEx3.ItemHeight = 14;
            comboBoxEx3.Items.AddRange(new object[] { comboItem7, comboItem8, comboItem9 });
            comboBoxEx3.Location = new Point(188, 108);
            comboBoxEx3.Name = "comboBoxEx3";
            comboBoxEx3.Size = new Size(38, 20);
            comboBoxEx3.Style = eDotNetBarStyle.StyleManagerControlled;
            comboBoxEx3.TabIndex = 11;
            comboBoxEx3.SelectedIndexChanged += comboBoxEx3_SelectedIndexChanged;
            comboItem7.Text = ">";
            comboItem8.Text = "=";
            comboItem9.Text = "<";
            // labelX6
            labelX6.BackgroundStyle.CornerType = eCornerType.Square;
            labelX6.Location = new Point(85, 105);
            labelX6.Name = "labelX6";
            labelX6.Size = new Size(41, 23);
            labelX6.TabIndex = 10;
            labelX6.Text = "Time";
            // buttonX1
            buttonX1.AccessibleRole = AccessibleRole.PushButton;
            buttonX1.ColorTable = eButtonColor.OrangeWithBackground;
            buttonX1.Location = new Point(20, 153);
            buttonX1.Name = "buttonX1";
            buttonX1.Size = new Size(76, 23);
            buttonX1.Style = eDotNetBarStyle.StyleManagerControlled;
            buttonX1.TabIndex = 16;
            buttonX1.Text = "Add";
            buttonX1.Click += buttonX1_Click;
            // buttonX3
            buttonX3.AccessibleRole = AccessibleRole.PushButton;
            buttonX3.ColorTable = eButtonColor.OrangeWithBackground;
            buttonX3.Location = new Point(113, 275);
            buttonX3.Name = "buttonX3";
            buttonX3.Size = new Size(75, 23);
            buttonX3.Style = eDotNetBarStyle.StyleManagerControlled;
            buttonX3.TabIndex = 18;
            buttonX3.Text = "Delete";
            buttonX3.Click += buttonX3_Click;
            // buttonX2
            buttonX2.AccessibleRole = AccessibleRole.PushButton;
            buttonX2.ColorTable = eButtonColor.OrangeWithBackground;
            buttonX2.Location = new Point(20, 275);
            buttonX2.Name = "buttonX2";
            buttonX2.Size = new Size(50, 23);
            buttonX2.Style = eDotNetBarStyle.StyleManagerControlled;
            buttonX2.TabIndex = 19;
            buttonX2.Text = "Edit";
            buttonX2.Click += buttonX2_Click;
            // buttonX4
            buttonX4.AccessibleRole = AccessibleRole.PushButton;
            buttonX4.ColorTable = eButtonColor.OrangeWithBackground;
            buttonX4.DialogResult = DialogResult.OK;
            buttonX4.Location = new Point(251, 275);
            buttonX4.Name = "buttonX4";
            buttonX4.Size = new Size(52, 23);
            buttonX4.Style = eDotNetBarStyle.StyleManagerControlled;
            buttonX4.TabIndex = 20;
            buttonX4.Text = "OK";
            buttonX4.Click += buttonX4_Click;
            // itemPanel1
            itemPanel1.BackgroundStyle.Class = "ItemPanel";
            itemPanel1.BackgroundStyle.CornerType = eCornerType.Square;
            itemPanel1.ContainerControlProcessDialogKey = true;
            itemPanel1.LayoutOrientation = eOrientation.Vertical;
            itemPanel1.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            itemPanel1.Location = new Point(20, 182);
            itemPanel1.Name = "itemPanel1";
            itemPanel1.Size = new Size(288, 87);
            itemPanel1.TabIndex = 21;
            itemPanel1.Text = "itemPanel1";
            itemPanel1.Click += itemPanel1_ItemClick;
            // buttonX5
            buttonX5.AccessibleRole = AccessibleRole.PushButton;
            buttonX5.ColorTable = eButtonColor.OrangeWithBackground;
            buttonX5.Location = new Point(200, 153);
            buttonX5.Name = "buttonX5";
            buttonX5.Size = new Size(75, 23);
            buttonX5.Style = eDotNetBarStyle.StyleManagerControlled;
            buttonX5.TabIndex = 22;
            buttonX5.Text = "Clear";
            buttonX5.Click += buttonX5_Click;
            // Size1TextBox
            Size1TextBox.Border.Class = "TextBoxBorder";
            Size1TextBox.Border.CornerType = eCornerType.Square;
            Size1TextBox.Location = new Point(233, 13);
            Size1TextBox.Name = "Size1TextBox";
            Size1TextBox.Size = new Size(44, 20);
            Size1TextBox.TabIndex = 23;
            // size2TextBox
            size2TextBox.Border.Class = "TextBoxBorder";
            size2TextBox.Border.CornerType = eCornerType.Square;
            size2TextBox.Location = new Point(20, 12);
            size2TextBox.Name = "size2TextBox";
            size2TextBox.Size = new Size(44, 20);
            size2TextBox.TabIndex = 24;
            size2TextBox.Visible = false;
            // duration1TextBox
            duration1TextBox.Border.Class = "TextBoxBorder";
            duration1TextBox.Border.CornerType = eCornerType.Square;
            duration1TextBox.Location = new Point(232, 44);
            duration1TextBox.Name = "duration1TextBox";
            duration1TextBox.Size = new Size(43, 20);
            duration1TextBox.TabIndex = 25;
            // duration2TextBox
            duration2TextBox.Border.Class = "TextBoxBorder";
            duration2TextBox.Border.CornerType = eCornerType.Square;
            duration2TextBox.Location = new Point(20, 44);
            duration2TextBox.Name = "duration2TextBox";
            duration2TextBox.Size = new Size(44, 20);
            duration2TextBox.TabIndex = 26;
            duration2TextBox.Visible = false;
            // time1TextBox
            time1TextBox.Border.Class = "TextBoxBorder";
            time1TextBox.Border.CornerType = eCornerType.Square;
            time1TextBox.Location = new Point(233, 108);
            time1TextBox.Name = "time1TextBox";
            time1TextBox.Size = new Size(43, 20);
            time1TextBox.TabIndex = 27;
            // time2TextBox
            time2TextBox.Border.Class = "TextBoxBorder";
            time2TextBox.Border.CornerType = eCornerType.Square;
            time2TextBox.Location = new Point(20, 108);
            time2TextBox.Name = "time2TextBox";
            time2TextBox.Size = new Size(45, 20);
            time2TextBox.TabIndex = 28;
            time2TextBox.Visible = false;
            // labelX7
            labelX7.BackgroundStyle.CornerType = eCornerType.Square;
            labelX7.Location = new Point(282, 12);
            labelX7.Name = "labelX7";
            labelX7.Size = new Size(27, 23);
            labelX7.TabIndex = 29;
            labelX7.Text = "nA";
            // labelX8
            labelX8.BackgroundStyle.CornerType = eCornerType.Square;
            labelX8.Location = new Point(282, 41);
            labelX8.Name = "labelX8";
            labelX8.Size = new Size(27, 23);
            labelX8.TabIndex = 30;
            labelX8.Text = "ms";
            // labelX9
            labelX9.BackgroundStyle.CornerType = eCornerType.Square;
            labelX9.Location = new Point(282, 104);
            labelX9.Name = "labelX9";
            labelX9.Size = new Size(27, 23);
            labelX9.TabIndex = 31;
            labelX9.Text = "s";
            // labelX10
            labelX10.BackgroundStyle.CornerType = eCornerType.Square;
            labelX10.Location = new Point(282, 73);
            labelX10.Name = "labelX10";
            labelX10.Size = new Size(27, 23);
            labelX10.TabIndex = 37;
            labelX10.Text = "ms";
            // fwhm2TextBox
            fwhm2TextBox.Border.Class = "TextBoxBorder";
            fwhm2TextBox.Border.CornerType = eCornerType.Square;
            fwhm2TextBox.Location = new Point(20, 76);
            fwhm2TextBox.Name = "fwhm2TextBox";
            fwhm2TextBox.Size = new Size(44, 20);
            fwhm2TextBox.TabIndex = 36;
            fwhm2TextBox.Visible = false;
            // fwhm1TextBox
            fwhm1TextBox.Border.Class = "TextBoxBorder";
            fwhm1TextBox.Border.CornerType = eCornerType.Square;
            fwhm1TextBox.Location = new Point(233, 76);
            fwhm1TextBox.Name = "fwhm1TextBox";
            fwhm1TextBox.Size = new Size(43, 20);
            fwhm1TextBox.TabIndex = 35;
            // labelX11
            labelX11.BackgroundStyle.CornerType = eCornerType.Square;
            labelX11.Location = new Point(71, 80);
            labelX11.Name = "labelX11";
            labelX11.Size = new Size(8, 10);
            labelX11.TabIndex = 34;
            labelX11.Text = ">";
            labelX11.Visible = false;
            // comboBoxEx4
            comboBoxEx4.DisplayMember = "Text";
            comboBoxEx4.DrawMode = DrawMode.OwnerDrawFixed;
            comboBoxEx4.FormattingEnabled = true;
            comboBoxEx4.ItemHeight = 14;
            comboBoxEx4.Items.AddRange(new object[] { comboItem10, comboItem11, comboItem12 });
            comboBoxEx4.Location = new Point(189, 76);
            comboBoxEx4.Name = "comboBoxEx4";
            comboBoxEx4.Size = new Size(38, 20);
            comboBoxEx4.Style = eDotNetBarStyle.StyleManagerControlled;
            comboBoxEx4.TabIndex = 33;
            comboBoxEx4.SelectedIndexChanged += comboBoxEx4_SelectedIndexChanged;
            comboItem10.Text = ">";
            comboItem11.Text = "=";
            comboItem12.Text = "<";
            // labelX12
            labelX12.BackgroundStyle.CornerType = eCornerType.Square;
            labelX12.Location = new Point(85, 73);
            labelX12.Name = "labelX12";
            labelX12.Size = new Size(103, 23);
            labelX12.TabIndex = 32;
            labelX12.Text = "FWHM Duration";
            // checkBoxX1
            checkBoxX1.BackgroundStyle.CornerType = eCornerType.Square;
            checkBoxX1.Location = new Point(64, 317);
            checkBoxX1.Name = "checkBoxX1";
            checkBoxX1.Size = new Size(239, 23);
            checkBoxX1.Style = eDotNetBarStyle.StyleManagerControlled;
            checkBoxX1.TabIndex = 38;
            checkBoxX1.Text = "Apply these filter settings to all grouped data";
            // BlockadeFilterForm
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(319, 352);
            ControlBox = false;
            Controls.Add(checkBoxX1);
            Controls.Add(labelX10);
            Controls.Add(fwhm2TextBox);
            Controls.Add(fwhm1TextBox);
            Controls.Add(labelX11);
            Controls.Add(comboBoxEx4);
            Controls.Add(labelX12);
            Controls.Add(labelX9);
            Controls.Add(labelX8);
            Controls.Add(labelX7);
            Controls.Add(time2TextBox);
            Controls.Add(time1TextBox);
            Controls.Add(duration2TextBox);
            Controls.Add(duration1TextBox);
            Controls.Add(size2TextBox);
            Controls.Add(Size1TextBox);
            Controls.Add(buttonX5);
            Controls.Add(itemPanel1);
            Controls.Add(buttonX4);
            Controls.Add(buttonX2);
            Controls.Add(buttonX3);
            Controls.Add(buttonX1);
            Controls.Add(labelX5);
            Controls.Add(comboBoxEx3);
            Controls.Add(labelX6);
            Controls.Add(labelX3);
            Controls.Add(comboBoxEx2);
            Controls.Add(labelX4);
            Controls.Add(labelX2);
            Controls.Add(comboBoxEx1);
            Controls.Add(labelX1);
            DoubleBuffered = true;
            Font = new Font("Arial", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
            Icon = (Icon) resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "BlockadeFilterForm";
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            StartPosition = FormStartPosition.CenterParent;
            Text = "Filter Settings";
            ResumeLayout(false);
        }

        /// <summary>
        /// Raised by the FilterOn setter with the new on/off value.
        /// </summary>
        public event FilterApplied OnFilterApplied;

        public delegate void FilterApplied(bool on);

        /// <summary>
        /// Raised when FilterInverted is assigned and when OK is clicked, telling the owner that
        /// the filter settings may have changed.
        /// </summary>
        public event FilterEvent OnFilterChanged;

        public delegate void FilterEvent();
    }
}
