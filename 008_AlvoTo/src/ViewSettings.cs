/*
 * A settings dialog for a BlockadeViewer. Its Histograms tab sets a manual bin size or automatic
 * binning for the size, baseline duration and FWHM duration histograms. Its Dynamics tab sets
 * whether the mean size and mean duration outputs average over a particle count or over a time
 * period, and whether the mean duration plot uses FWHM. The constructor builds the controls, fills
 * them from the parent's current state and only then attaches the change handlers. Each handler
 * pushes its change into the parent and then redraws through UpdateGraphs, and bin changes also
 * call UpdateStats. The three histogram fields are the parent's own objects, which this form reads
 * and writes directly.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using SmartAssembly.ReportUsage;

namespace AlvoTo
{
    /// <summary>
    /// The form holds no settings of its own: every value shown is read from the parent viewer or
    /// its histograms, and every edit is written straight back there while the dialog is open.
    /// </summary>
    public class ViewSettings : Office2007Form
    {
        /// <summary>
        /// The histogram objects returned by the parent when the form opened. The bin handlers
        /// write their BinSize into these and read it back after automatic binning.
        /// </summary>
        private SyvoVik.DurationHistogram _durationHist;
        private SyvoVik.FWHMHistogram _fwhmHist;
        /// <summary>
        /// The viewer that owns the settings. It is set once in the constructor, and every handler
        /// calls into it.
        /// </summary>
        private readonly BlockadeViewer _parent;
        private SyvoVik.MagnitudeHistogram _sizeHist;
        /// <summary>
        /// Released in Dispose when it is not null.
        /// </summary>
        private IContainer components;
        private ButtonX buttonX1;
        private SuperTabControl superTabControl1;
        private SuperTabControlPanel superTabControlPanel1;
        private SuperTabItem superTabItem1;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;
        private LabelX labelX2;
        private LabelX labelX1;
        private DevComponents.Editors.DoubleInput durationBinSizeDoubleInput;
        private DevComponents.DotNetBar.Controls.CheckBoxX durationAutoCheckBox;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel3;
        private LabelX labelX5;
        private LabelX labelX6;
        private DevComponents.Editors.DoubleInput fwhmBinSizeDoubleInput;
        private DevComponents.DotNetBar.Controls.CheckBoxX fwhmAutoCheckBox;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel2;
        private LabelX labelX3;
        private LabelX labelX4;
        private DevComponents.Editors.DoubleInput sizeBinSizeDoubleInput;
        private DevComponents.DotNetBar.Controls.CheckBoxX sizeAutoCheckBox;
        private SuperTabControlPanel superTabControlPanel2;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel5;
        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel4;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX2;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX1;
        private SuperTabItem superTabItem2;
        private DevComponents.Editors.IntegerInput integerInput1;
        private LabelX labelX7;
        private LabelX labelX9;
        private LabelX labelX8;
        private DevComponents.Editors.DoubleInput doubleInput1;
        private LabelX labelX10;
        private LabelX labelX11;
        private DevComponents.Editors.DoubleInput doubleInput2;
        private DevComponents.Editors.IntegerInput integerInput2;
        private LabelX labelX12;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX3;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX4;
        private DevComponents.DotNetBar.PanelEx panelEx1;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX6;
        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX5;

        /// <summary>
        /// Order matters here. The controls must exist before they are filled, and _parent must be
        /// set before the Initialise methods read from it. Handlers are attached last, so loading
        /// values into the controls does not call back into the parent. Any exception is passed to
        /// HandleError, and the form is still created, possibly only partly filled.
        /// </summary>
        public ViewSettings(BlockadeViewer parent)
        {
            try
            {
                InitializeComponent();
                _parent = parent;
                InitialiseBinSettings();
                InitialiseDynamicsSettings();
                SetEventHandlers();
            }
            catch (Exception e)
            {
                HandleError("", e);
            }
        }

        /// <summary>
        /// checkBoxX1 is the "Particle Count Basis" radio button for mean size. When it is checked,
        /// the count input is enabled and the time inputs are disabled, and the rate time basis is
        /// turned off. When it is cleared, because checkBoxX2 was picked, the reverse happens. This
        /// enable pattern matches the one in InitialiseDynamicsSettings, so the two must be kept in
        /// step.
        /// </summary>
        private void checkBoxX1_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxX1.Checked)
            {
                labelX7.Enabled = integerInput1.Enabled = true;
                labelX8.Enabled = labelX9.Enabled = doubleInput1.Enabled = false;
                _parent.SetSizeHistogramRateTimeBasisOff();
                _parent.UpdateGraphs();
            }
            else
            {
                labelX7.Enabled = integerInput1.Enabled = false;
                labelX8.Enabled = labelX9.Enabled = doubleInput1.Enabled = true;
                _parent.SetSizeHistogramRateTimeBasisOn();
                _parent.UpdateGraphs();
            }
        }

        /// <summary>
        /// This is the mean duration counterpart of checkBoxX1_CheckedChanged. checkBoxX4 is the
        /// particle count button and checkBoxX3 its time period partner.
        /// </summary>
        private void checkBoxX4_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxX4.Checked)
            {
                labelX12.Enabled = integerInput2.Enabled = true;
                labelX10.Enabled = labelX11.Enabled = doubleInput2.Enabled = false;
                _parent.SetDurationHistogramRateTimeBasisOff();
                _parent.UpdateGraphs();
            }
            else
            {
                labelX12.Enabled = integerInput2.Enabled = false;
                labelX10.Enabled = labelX11.Enabled = doubleInput2.Enabled = true;
                _parent.SetDurationHistogramRateTimeBasisOn();
                _parent.UpdateGraphs();
            }
        }

        /// <summary>
        /// Only this button of the checkBoxX5/checkBoxX6 pair is wired, so the parent's FWHM flag
        /// follows checkBoxX6's state. Checked means FWHM duration, and cleared means baseline
        /// duration.
        /// </summary>
        private void checkBoxX6_CheckedChanged(object sender, EventArgs e)
        {
            _parent.MeanDurationFwhmPlot = checkBoxX6.Checked;
            _parent.UpdateGraphs();
        }

        /// <summary>
        /// This is the averaging period in seconds for mean size. By the designer settings it runs
        /// from 1 to 300 in 0.5 steps. It is passed on whichever basis is selected.
        /// </summary>
        private void doubleInput1_ValueChanged(object sender, EventArgs e)
        {
            _parent.SetSizeHistogramTimePeriodAverage(doubleInput1.Value);
            _parent.UpdateGraphs();
        }

        private void doubleInput2_ValueChanged(object sender, EventArgs e)
        {
            _parent.SetDurationHistogramTimePeriodAverage(doubleInput2.Value);
            _parent.UpdateGraphs();
        }

        /// <summary>
        /// Manual entry is enabled only while AUTO is off. The current bin size travels with the
        /// flag so the parent has a value for either state. Only when AUTO is turned on are the
        /// histograms recomputed and the new automatic bin size copied back into the input. Turning
        /// AUTO off leaves the last bin size in place and does not redraw.
        /// </summary>
        private void DurationAutoCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                labelX1.Enabled = labelX2.Enabled = durationBinSizeDoubleInput.Enabled = !durationAutoCheckBox.Checked;
                if (_parent.MultiPlots())
                {
                    _parent.SetDurationAutoBinSizes(durationAutoCheckBox.Checked, _durationHist.BinSize);
                }
                else
                {
                    _parent.SetDurationAutoBinSize(durationAutoCheckBox.Checked, _durationHist.BinSize);
                }
                if (durationAutoCheckBox.Checked)
                {
                    if (_parent.MultiPlots())
                    {
                        _parent.UpdateAllDurationHistograms();
                    }
                    else
                    {
                        _parent.UpdateCurrentDurationHistogram();
                    }
                    durationBinSizeDoubleInput.Value = _durationHist.BinSize;
                    durationBinSizeDoubleInput.Refresh();
                    _parent.UpdateGraphs();
                    _parent.UpdateStats();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// The typed bin size goes into the shared histogram object first, and the parent then
        /// applies it to every plot or to the current one and rebuilds. BinCount is reset to -1
        /// whenever a bin size is set here.
        /// </summary>
        private void DurationBinSizeDoubleInputValueChanged(object sender, EventArgs e)
        {
            try
            {
                _durationHist.BinSize = durationBinSizeDoubleInput.Value;
                _durationHist.BinCount = -1;
                if (_parent.MultiPlots())
                {
                    _parent.SetDurationHistogramsBinSize(durationBinSizeDoubleInput.Value);
                    _parent.UpdateAllDurationHistograms();
                }
                else
                {
                    _parent.SetDurationHistogramBinSize(durationBinSizeDoubleInput.Value);
                    _parent.UpdateCurrentDurationHistogram();
                }
                _parent.UpdateGraphs();
                _parent.UpdateStats();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// This is the FWHM counterpart of DurationAutoCheckBoxCheckedChanged, with the same flow:
        /// enable state, pass the flag with the current bin size, and on AUTO recompute and read
        /// the size back.
        /// </summary>
        private void FwhmAutoCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                labelX5.Enabled = labelX6.Enabled = fwhmBinSizeDoubleInput.Enabled = !fwhmAutoCheckBox.Checked;
                if (_parent.MultiPlots())
                {
                    _parent.SetFwhmAutoBinSizes(fwhmAutoCheckBox.Checked, _fwhmHist.BinSize);
                }
                else
                {
                    _parent.SetFwhmAutoBinSize(fwhmAutoCheckBox.Checked, _fwhmHist.BinSize);
                }
                if (fwhmAutoCheckBox.Checked)
                {
                    if (_parent.MultiPlots())
                    {
                        _parent.UpdateAllFwhmHistograms();
                    }
                    else
                    {
                        _parent.UpdateCurrentFwhmHistogram();
                    }
                    fwhmBinSizeDoubleInput.Value = _fwhmHist.BinSize;
                    fwhmBinSizeDoubleInput.Refresh();
                    _parent.UpdateGraphs();
                    _parent.UpdateStats();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// This is the FWHM counterpart of DurationBinSizeDoubleInputValueChanged. It writes the
        /// bin size, resets BinCount to -1, then applies the size to all plots or the current one.
        /// </summary>
        private void FwhmBinSizeDoubleInputValueChanged(object sender, EventArgs e)
        {
            try
            {
                _fwhmHist.BinSize = fwhmBinSizeDoubleInput.Value;
                _fwhmHist.BinCount = -1;
                if (_parent.MultiPlots())
                {
                    _parent.SetFwhmHistogramsBinSize(fwhmBinSizeDoubleInput.Value);
                    _parent.UpdateAllFwhmHistograms();
                }
                else
                {
                    _parent.SetFwhmHistogramBinSize(fwhmBinSizeDoubleInput.Value);
                    _parent.UpdateCurrentFwhmHistogram();
                }
                _parent.UpdateGraphs();
                _parent.UpdateStats();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Passes the exception to ErrorHandler with the terminate flag, which defaults to false,
        /// and true as the third argument. It also records one "Exception Handled" usage event when
        /// the CollectImprovementData setting is on.
        /// </summary>
        private void HandleError(string mssg, Exception e, bool terminate = false)
        {
            ErrorHandler.HandleError(e, terminate, true);
            if (Properties.Settings.Default.CollectImprovementData)
            {
                UsageCounter.ReportUsage("Exception Handled");
            }
        }

        /// <summary>
        /// Fills the Histograms tab. With no parent, or if any of the three histograms is null, it
        /// returns before touching a control. In that case the designer defaults remain: AUTO
        /// ticked and the inputs disabled.
        /// </summary>
        private void InitialiseBinSettings()
        {
            try
            {
                if (_parent == null) return;
                _durationHist = _parent.GetCurrentResistiveDurationHistogram();
                _sizeHist = _parent.GetCurrentResistiveMagnitudeHistogram();
                _fwhmHist = _parent.GetCurrentFwhmHistogram();

                if (_durationHist == null || _sizeHist == null || _fwhmHist == null)
                    return;

                // The size unit depends on calibration. Calibrated files show the histogram's bin
                // size unscaled, in fL for volume or in nm otherwise. Uncalibrated files show it
                // in pA.
                if (_parent.AllPlotFilesCalibrated())
                {
                    if (_parent.UseVolumeForSize)
                    {
                        labelX3.Text = "fL";
                        sizeBinSizeDoubleInput.MaxValue = _sizeHist.MaxBinSize();
                        sizeBinSizeDoubleInput.MinValue = 0.0001;
                        sizeBinSizeDoubleInput.Value = _sizeHist.BinSize;
                        sizeBinSizeDoubleInput.Increment = 0.0001;
                        sizeBinSizeDoubleInput.DisplayFormat = "0.0000";
                    }
                    else
                    {
                        labelX3.Text = "nm";
                        sizeBinSizeDoubleInput.MaxValue = _sizeHist.MaxBinSize();
                        sizeBinSizeDoubleInput.MinValue = 0.2;
                        sizeBinSizeDoubleInput.DisplayFormat = "0.0";
                        sizeBinSizeDoubleInput.Value = _sizeHist.BinSize;
                        sizeBinSizeDoubleInput.Increment = 0.2;
                    }
                }
                else
                {
                        // Uncalibrated bin sizes are shown multiplied by 1000. For example, a
                        // BinSize of 0.002 appears as 2, and the minimum of 1 pA equals 0.001 in
                        // histogram units. SizeBinSizeDoubleInputValueChanged divides by 1000 to
                        // undo this.
                        labelX3.Text = "pA";
                        sizeBinSizeDoubleInput.DisplayFormat = "0";
                        sizeBinSizeDoubleInput.MaxValue = _sizeHist.MaxBinSize() * 1000;
                        sizeBinSizeDoubleInput.MinValue = 1;
                        sizeBinSizeDoubleInput.Value = _sizeHist.BinSize * 1000;
                        sizeBinSizeDoubleInput.Increment = 1;
                }
                // The manual bin size controls are usable only when AUTO is off. The same rule is
                // applied again in each AUTO handler.
                sizeAutoCheckBox.Checked = _sizeHist.AutoBinSize;
                labelX3.Enabled = labelX4.Enabled = sizeBinSizeDoubleInput.Enabled = !sizeAutoCheckBox.Checked;

                // Duration bin sizes are in ms. The 0.02 increment set here replaces the
                // designer's 0.1, and the upper limit comes from the histogram's MaxBinSize.
                durationBinSizeDoubleInput.Value = _durationHist.BinSize;
                durationAutoCheckBox.Checked = _durationHist.AutoBinSize;
                durationBinSizeDoubleInput.MinValue = 0.1;
                durationBinSizeDoubleInput.Increment = 0.02;
                durationBinSizeDoubleInput.MaxValue = _durationHist.MaxBinSize();
                labelX1.Enabled = labelX2.Enabled = durationBinSizeDoubleInput.Enabled = !durationAutoCheckBox.Checked;

                // FWHM uses the same limits and step as duration: 0.1 minimum, 0.02 increment and
                // MaxBinSize as the maximum.
                fwhmBinSizeDoubleInput.Value = _fwhmHist.BinSize;
                fwhmAutoCheckBox.Checked = _fwhmHist.AutoBinSize;
                fwhmBinSizeDoubleInput.MinValue = 0.1;
                fwhmBinSizeDoubleInput.Increment = 0.02;
                fwhmBinSizeDoubleInput.MaxValue = _fwhmHist.MaxBinSize();
                labelX5.Enabled = labelX6.Enabled = fwhmBinSizeDoubleInput.Enabled = !fwhmAutoCheckBox.Checked;
            }
            catch (Exception e)
            {
                HandleError("", e);
            }
        }

        /// <summary>
        /// Fills the Dynamics tab. Each radio pair is set as exact complements: if the parent
        /// reports a rate time basis, the time period button is selected. This runs before
        /// SetEventHandlers, so these assignments do not reach the parent's setters.
        /// </summary>
        private void InitialiseDynamicsSettings()
        {
            checkBoxX1.Checked = !_parent.IsSizeHistogramUsingRateTimeBasis();
            checkBoxX2.Checked = !checkBoxX1.Checked;
            if (checkBoxX1.Checked)
            {
                integerInput1.Enabled = labelX7.Enabled = true;
                doubleInput1.Enabled = labelX8.Enabled = labelX9.Enabled = false;
            }
            else
            {
                integerInput1.Enabled = labelX7.Enabled = false;
                doubleInput1.Enabled = labelX8.Enabled = labelX9.Enabled = true;
            }
            checkBoxX4.Checked = !_parent.IsDurationHistogramUsingRateTimeBasis();
            checkBoxX3.Checked = !checkBoxX4.Checked;
            if (checkBoxX4.Checked)
            {
                integerInput2.Enabled = labelX12.Enabled = true;
                doubleInput2.Enabled = labelX11.Enabled = labelX10.Enabled = false;
            }
            else
            {
                integerInput2.Enabled = labelX12.Enabled = false;
                doubleInput2.Enabled = labelX11.Enabled = labelX10.Enabled = true;
            }
            // Both the count and the period are loaded whichever basis is active, so switching
            // basis later shows the parent's stored value.
            integerInput1.Value = _parent.SizeHistogramParticleCountAverage();
            integerInput2.Value = _parent.DurationHistogramParticleCountAverage();
            doubleInput1.Value = _parent.SizeHistogramTimePeriodAverage();
            doubleInput2.Value = _parent.DurationHistogramTimePeriodAverage();
            checkBoxX6.Checked = _parent.MeanDurationFwhmPlot;
        }

        /// <summary>
        /// This is the particle count averaged for mean size, 1 to 500 by the designer limits. It
        /// is sent to the parent and the graphs are redrawn.
        /// </summary>
        private void integerInput1_ValueChanged(object sender, EventArgs e)
        {
            _parent.SetSizeHistogramParticleCountAverage(integerInput1.Value);
            _parent.UpdateGraphs();
        }

        /// <summary>
        /// This is the particle count averaged for mean duration, with the same 1 to 500 range as
        /// integerInput1.
        /// </summary>
        private void integerInput2_ValueChanged(object sender, EventArgs e)
        {
            _parent.SetDurationHistogramParticleCountAverage(integerInput2.Value);
            _parent.UpdateGraphs();
        }

        /// <summary>
        /// Of the radio buttons, only checkBoxX1, checkBoxX4 and checkBoxX6 are wired. Their
        /// partners act through them, because each pair switches together. Calling this a second
        /// time would subscribe every handler twice, and each change would then be applied twice.
        /// </summary>
        private void SetEventHandlers()
        {
                checkBoxX1.CheckedChanged += checkBoxX1_CheckedChanged;
                checkBoxX4.CheckedChanged += checkBoxX4_CheckedChanged;
                integerInput1.ValueChanged += integerInput1_ValueChanged;
                integerInput2.ValueChanged += integerInput2_ValueChanged;
                doubleInput1.ValueChanged += doubleInput1_ValueChanged;
                doubleInput2.ValueChanged += doubleInput2_ValueChanged;
                checkBoxX6.CheckedChanged += checkBoxX6_CheckedChanged;
                durationAutoCheckBox.CheckedChanged += DurationAutoCheckBoxCheckedChanged;
                sizeBinSizeDoubleInput.ValueChanged += SizeBinSizeDoubleInputValueChanged;
                sizeAutoCheckBox.CheckedChanged += SizeAutoCheckBoxCheckedChanged;
                durationBinSizeDoubleInput.ValueChanged += DurationBinSizeDoubleInputValueChanged;
                fwhmBinSizeDoubleInput.ValueChanged += FwhmBinSizeDoubleInputValueChanged;
                fwhmAutoCheckBox.CheckedChanged += FwhmAutoCheckBoxCheckedChanged;
        }
        
        /// <summary>
        /// This is the size version of the AUTO handler. It passes the flag and the current bin
        /// size, and when AUTO is turned on it recomputes and shows the new automatic size.
        /// </summary>
        private void SizeAutoCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            try
            {
                labelX3.Enabled = labelX4.Enabled = sizeBinSizeDoubleInput.Enabled = !sizeAutoCheckBox.Checked;
                if (_parent.MultiPlots())
                {
                    _parent.SetSizeAutoBinSizes(sizeAutoCheckBox.Checked, _sizeHist.BinSize);
                }
                else
                {
                    _parent.SetSizeAutoBinSize(sizeAutoCheckBox.Checked, _sizeHist.BinSize);
                }
                if (sizeAutoCheckBox.Checked)
                {
                    if (_parent.MultiPlots())
                    {
                        _parent.UpdateAllSizeHistograms();
                    }
                    else
                    {
                        _parent.UpdateCurrentSizeHistogram();
                    }
                    // The read-back scale is chosen by the histogram's UseSize. When it is true
                    // the value is shown as is; otherwise it is multiplied by 1000 to match the pA
                    // display. For example, 0.004 is shown as 4.
                    if (_sizeHist.UseSize)
                    {
                        sizeBinSizeDoubleInput.Value = _sizeHist.BinSize;
                    }
                    else
                    {
                        sizeBinSizeDoubleInput.Value = _sizeHist.BinSize * 1000;
                    }
                    sizeBinSizeDoubleInput.Refresh();
                    _parent.UpdateGraphs();
                    _parent.UpdateStats();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// This converts the displayed value back to histogram units. Calibrated files pass the
        /// value unchanged, whether it is in fL or nm, with the flag true. Uncalibrated files
        /// divide by 1000, so 5 pA becomes 0.005, with the flag false. Unlike duration and FWHM, it
        /// does not write into _sizeHist itself; the parent's setter does that.
        /// </summary>
        private void SizeBinSizeDoubleInputValueChanged(object sender, EventArgs e)
        {
            try
            {
                double val;
                bool vol;
                if (_parent.AllPlotFilesCalibrated())
                {
                    val = sizeBinSizeDoubleInput.Value;
                    vol = true;
                }
                else
                {
                    val = sizeBinSizeDoubleInput.Value/1000;
                    vol = false;
                }
                if (_parent.MultiPlots())
                {
                    _parent.SetSizeHistogramsBinSize(val, vol);
                    _parent.UpdateAllSizeHistograms();
                }
                else
                {
                    _parent.SetSizeHistogramBinSize(val, vol);
                    _parent.UpdateCurrentSizeHistogram();
                }
                _parent.UpdateGraphs();
                _parent.UpdateStats();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// This is standard form disposal: it releases the component container when there is one,
        /// then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds two tabs, Histograms and Dynamics, plus an OK button that closes the form with
        /// DialogResult.OK. There is no title bar box, so OK is the only way to close it. The
        /// designer values are only defaults, and the Initialise methods overwrite them: AUTO
        /// ticked with inputs disabled, particle count basis selected, a count of 30 and a period
        /// of 15 s.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ViewSettings));
            buttonX1 = new ButtonX();
            superTabControl1 = new SuperTabControl();
            superTabControlPanel1 = new SuperTabControlPanel();
            groupPanel2 = new DevComponents.DotNetBar.Controls.GroupPanel();
            labelX3 = new LabelX();
            labelX4 = new LabelX();
            sizeBinSizeDoubleInput = new DevComponents.Editors.DoubleInput();
            sizeAutoCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            groupPanel3 = new DevComponents.DotNetBar.Controls.GroupPanel();
            labelX5 = new LabelX();
            labelX6 = new LabelX();
            fwhmBinSizeDoubleInput = new DevComponents.Editors.DoubleInput();
            fwhmAutoCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
            labelX2 = new LabelX();
            labelX1 = new LabelX();
            durationBinSizeDoubleInput = new DevComponents.Editors.DoubleInput();
            durationAutoCheckBox = new DevComponents.DotNetBar.Controls.CheckBoxX();
            superTabItem1 = new SuperTabItem();
            superTabControlPanel2 = new SuperTabControlPanel();
            groupPanel5 = new DevComponents.DotNetBar.Controls.GroupPanel();
            panelEx1 = new PanelEx();
            checkBoxX6 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            checkBoxX5 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            labelX10 = new LabelX();
            labelX11 = new LabelX();
            doubleInput2 = new DevComponents.Editors.DoubleInput();
            integerInput2 = new DevComponents.Editors.IntegerInput();
            labelX12 = new LabelX();
            checkBoxX3 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            checkBoxX4 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            groupPanel4 = new DevComponents.DotNetBar.Controls.GroupPanel();
            labelX9 = new LabelX();
            labelX8 = new LabelX();
            doubleInput1 = new DevComponents.Editors.DoubleInput();
            integerInput1 = new DevComponents.Editors.IntegerInput();
            labelX7 = new LabelX();
            checkBoxX2 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            checkBoxX1 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            superTabItem2 = new SuperTabItem();
            ((ISupportInitialize)superTabControl1).BeginInit();
            superTabControl1.SuspendLayout();
            superTabControlPanel1.SuspendLayout();
            groupPanel2.SuspendLayout();
            ((ISupportInitialize)sizeBinSizeDoubleInput).BeginInit();
            groupPanel3.SuspendLayout();
            ((ISupportInitialize)fwhmBinSizeDoubleInput).BeginInit();
            groupPanel1.SuspendLayout();
            ((ISupportInitialize)durationBinSizeDoubleInput).BeginInit();
            superTabControlPanel2.SuspendLayout();
            groupPanel5.SuspendLayout();
            panelEx1.SuspendLayout();
            ((ISupportInitialize)doubleInput2).BeginInit();
            ((ISupportInitialize)integerInput2).BeginInit();
            groupPanel4.SuspendLayout();
            ((ISupportInitialize)doubleInput1).BeginInit();
            ((ISupportInitialize)integerInput1).BeginInit();
            SuspendLayout();
            // 
            // buttonX1
            // 
            buttonX1.AccessibleRole = AccessibleRole.PushButton;
            buttonX1.ColorTable = eButtonColor.BlueWithBackground;
            buttonX1.DialogResult = DialogResult.OK;
            buttonX1.Location = new System.Drawing.Point(218, 425);
            buttonX1.Name = "buttonX1";
            buttonX1.Size = new System.Drawing.Size(75, 23);
            buttonX1.Style = eDotNetBarStyle.StyleManagerControlled;
            buttonX1.TabIndex = 2;
            buttonX1.Text = "OK";
            // 
            // superTabControl1
            // 
            superTabControl1.BackColor = System.Drawing.Color.FromArgb(239, 239, 242);
            superTabControl1.ControlBox.CloseBox.Name = "";
            superTabControl1.ControlBox.MenuBox.Name = "";
            superTabControl1.ControlBox.Name = "";
            superTabControl1.ControlBox.SubItems.AddRange(new BaseItem[] { superTabControl1.ControlBox.MenuBox, superTabControl1.ControlBox.CloseBox });
            superTabControl1.Controls.Add(superTabControlPanel2);
            superTabControl1.Controls.Add(superTabControlPanel1);
            superTabControl1.ForeColor = System.Drawing.Color.Black;
            superTabControl1.Location = new System.Drawing.Point(3, 6);
            superTabControl1.Name = "superTabControl1";
            superTabControl1.ReorderTabsEnabled = true;
            superTabControl1.SelectedTabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Bold);
            superTabControl1.SelectedTabIndex = 0;
            superTabControl1.Size = new System.Drawing.Size(291, 404);
            superTabControl1.TabAlignment = eTabStripAlignment.Bottom;
            superTabControl1.TabFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            superTabControl1.TabIndex = 4;
            superTabControl1.TabLayoutType = eSuperTabLayoutType.MultiLine;
            superTabControl1.Tabs.AddRange(new BaseItem[] { superTabItem1, superTabItem2 });
            superTabControl1.TabStyle = eSuperTabStyle.Office2010BackstageBlue;
            superTabControl1.Text = "superTabControl1";
            // 
            // superTabControlPanel1
            // 
            superTabControlPanel1.AutoSize = true;
            superTabControlPanel1.Controls.Add(groupPanel2);
            superTabControlPanel1.Controls.Add(groupPanel3);
            superTabControlPanel1.Controls.Add(groupPanel1);
            superTabControlPanel1.Dock = DockStyle.Fill;
            superTabControlPanel1.Location = new System.Drawing.Point(0, 0);
            superTabControlPanel1.Name = "superTabControlPanel1";
            superTabControlPanel1.Size = new System.Drawing.Size(291, 381);
            superTabControlPanel1.TabIndex = 1;
            superTabControlPanel1.TabItem = superTabItem1;
            // 
            // groupPanel2
            // 
            groupPanel2.BackColor = System.Drawing.Color.FromArgb(239, 239, 242);
            groupPanel2.CanvasColor = System.Drawing.SystemColors.Control;
            groupPanel2.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            groupPanel2.Controls.Add(labelX3);
            groupPanel2.Controls.Add(labelX4);
            groupPanel2.Controls.Add(sizeBinSizeDoubleInput);
            groupPanel2.Controls.Add(sizeAutoCheckBox);
            groupPanel2.Location = new System.Drawing.Point(28, 17);
            groupPanel2.Name = "groupPanel2";
            groupPanel2.Size = new System.Drawing.Size(217, 94);
            ApplyGroupPanelStyle(groupPanel2);
            groupPanel2.TabIndex = 5;
            groupPanel2.Text = "Size Histogram";
            // 
            // labelX3
            // 
            labelX3.BackColor = System.Drawing.Color.Transparent;
            labelX3.BackgroundStyle.CornerType = eCornerType.Square;
            labelX3.Enabled = false;
            labelX3.Location = new System.Drawing.Point(179, 35);
            labelX3.Name = "labelX3";
            labelX3.Size = new System.Drawing.Size(30, 23);
            labelX3.Style = eDotNetBarStyle.StyleManagerControlled;
            labelX3.TabIndex = 3;
            labelX3.Text = "nA";
            // 
            // labelX4
            // 
            labelX4.BackColor = System.Drawing.Color.Transparent;
            labelX4.BackgroundStyle.CornerType = eCornerType.Square;
            labelX4.Enabled = false;
            labelX4.Location = new System.Drawing.Point(32, 32);
            labelX4.Name = "labelX4";
            labelX4.Size = new System.Drawing.Size(48, 23);
            labelX4.TabIndex = 2;
            labelX4.Text = "Bin Size";
            // 
            // sizeBinSizeDoubleInput
            // 
            sizeBinSizeDoubleInput.BackgroundStyle.Class = "DateTimeInputBackground";
            sizeBinSizeDoubleInput.BackgroundStyle.CornerType = eCornerType.Square;
            sizeBinSizeDoubleInput.ButtonFreeText.Checked = true;
            sizeBinSizeDoubleInput.ButtonFreeText.Shortcut = eShortcut.F2;
            sizeBinSizeDoubleInput.DisplayFormat = "0";
            sizeBinSizeDoubleInput.Enabled = false;
            sizeBinSizeDoubleInput.FreeTextEntryMode = true;
            sizeBinSizeDoubleInput.Increment = 1d;
            sizeBinSizeDoubleInput.Location = new System.Drawing.Point(89, 35);
            sizeBinSizeDoubleInput.MaxValue = 1000d;
            sizeBinSizeDoubleInput.MinValue = 1d;
            sizeBinSizeDoubleInput.Name = "sizeBinSizeDoubleInput";
            sizeBinSizeDoubleInput.ShowUpDown = true;
            sizeBinSizeDoubleInput.Size = new System.Drawing.Size(80, 20);
            sizeBinSizeDoubleInput.TabIndex = 1;
            sizeBinSizeDoubleInput.Value = 1d;
            // 
            // sizeAutoCheckBox
            // 
            sizeAutoCheckBox.BackColor = System.Drawing.Color.Transparent;
            sizeAutoCheckBox.BackgroundStyle.CornerType = eCornerType.Square;
            sizeAutoCheckBox.Checked = true;
            sizeAutoCheckBox.CheckState = CheckState.Checked;
            sizeAutoCheckBox.CheckValue = "Y";
            sizeAutoCheckBox.Location = new System.Drawing.Point(32, 3);
            sizeAutoCheckBox.Name = "sizeAutoCheckBox";
            sizeAutoCheckBox.Size = new System.Drawing.Size(160, 23);
            sizeAutoCheckBox.Style = eDotNetBarStyle.StyleManagerControlled;
            sizeAutoCheckBox.TabIndex = 0;
            sizeAutoCheckBox.Text = "AUTO";
            // 
            // groupPanel3
            // 
            groupPanel3.BackColor = System.Drawing.Color.FromArgb(239, 239, 242);
            groupPanel3.CanvasColor = System.Drawing.SystemColors.Control;
            groupPanel3.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            groupPanel3.Controls.Add(labelX5);
            groupPanel3.Controls.Add(labelX6);
            groupPanel3.Controls.Add(fwhmBinSizeDoubleInput);
            groupPanel3.Controls.Add(fwhmAutoCheckBox);
            groupPanel3.Location = new System.Drawing.Point(28, 252);
            groupPanel3.Name = "groupPanel3";
            groupPanel3.Size = new System.Drawing.Size(217, 94);
            ApplyGroupPanelStyle(groupPanel3);
            groupPanel3.TabIndex = 4;
            groupPanel3.Text = "FWHM Duration Histogram";
            // 
            // labelX5
            // 
            labelX5.BackColor = System.Drawing.Color.Transparent;
            labelX5.BackgroundStyle.CornerType = eCornerType.Square;
            labelX5.Enabled = false;
            labelX5.Location = new System.Drawing.Point(179, 40);
            labelX5.Name = "labelX5";
            labelX5.Size = new System.Drawing.Size(30, 23);
            labelX5.TabIndex = 3;
            labelX5.Text = "ms";
            // 
            // labelX6
            // 
            labelX6.BackColor = System.Drawing.Color.Transparent;
            labelX6.BackgroundStyle.CornerType = eCornerType.Square;
            labelX6.Enabled = false;
            labelX6.Location = new System.Drawing.Point(32, 38);
            labelX6.Name = "labelX6";
            labelX6.Size = new System.Drawing.Size(48, 23);
            labelX6.TabIndex = 2;
            labelX6.Text = "Bin Size";
            // 
            // fwhmBinSizeDoubleInput
            // 
            fwhmBinSizeDoubleInput.BackgroundStyle.Class = "DateTimeInputBackground";
            fwhmBinSizeDoubleInput.BackgroundStyle.CornerType = eCornerType.Square;
            fwhmBinSizeDoubleInput.ButtonFreeText.Checked = true;
            fwhmBinSizeDoubleInput.ButtonFreeText.Shortcut = eShortcut.F2;
            fwhmBinSizeDoubleInput.DisplayFormat = "0.00";
            fwhmBinSizeDoubleInput.Enabled = false;
            fwhmBinSizeDoubleInput.FreeTextEntryMode = true;
            fwhmBinSizeDoubleInput.Increment = 0.1;
            fwhmBinSizeDoubleInput.Location = new System.Drawing.Point(89, 41);
            fwhmBinSizeDoubleInput.MaxValue = 1000d;
            fwhmBinSizeDoubleInput.MinValue = 0.1;
            fwhmBinSizeDoubleInput.Name = "fwhmBinSizeDoubleInput";
            fwhmBinSizeDoubleInput.ShowUpDown = true;
            fwhmBinSizeDoubleInput.Size = new System.Drawing.Size(80, 20);
            fwhmBinSizeDoubleInput.TabIndex = 1;
            fwhmBinSizeDoubleInput.Value = 1d;
            // 
            // fwhmAutoCheckBox
            // 
            fwhmAutoCheckBox.BackColor = System.Drawing.Color.Transparent;
            fwhmAutoCheckBox.BackgroundStyle.CornerType = eCornerType.Square;
            fwhmAutoCheckBox.Checked = true;
            fwhmAutoCheckBox.CheckState = CheckState.Checked;
            fwhmAutoCheckBox.CheckValue = "Y";
            fwhmAutoCheckBox.Location = new System.Drawing.Point(32, 9);
            fwhmAutoCheckBox.Name = "fwhmAutoCheckBox";
            fwhmAutoCheckBox.Size = new System.Drawing.Size(160, 23);
            fwhmAutoCheckBox.Style = eDotNetBarStyle.StyleManagerControlled;
            fwhmAutoCheckBox.TabIndex = 0;
            fwhmAutoCheckBox.Text = "AUTO";
            // 
            // groupPanel1
            // 
            groupPanel1.BackColor = System.Drawing.Color.FromArgb(239, 239, 242);
            groupPanel1.CanvasColor = System.Drawing.SystemColors.Control;
            groupPanel1.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            groupPanel1.Controls.Add(labelX2);
            groupPanel1.Controls.Add(labelX1);
            groupPanel1.Controls.Add(durationBinSizeDoubleInput);
            groupPanel1.Controls.Add(durationAutoCheckBox);
            groupPanel1.Location = new System.Drawing.Point(28, 132);
            groupPanel1.Name = "groupPanel1";
            groupPanel1.Size = new System.Drawing.Size(217, 94);
            ApplyGroupPanelStyle(groupPanel1);
            groupPanel1.TabIndex = 1;
            groupPanel1.Text = "Baseline Duration Histogram";
            // 
            // labelX2
            // 
            labelX2.BackColor = System.Drawing.Color.Transparent;
            labelX2.BackgroundStyle.CornerType = eCornerType.Square;
            labelX2.Enabled = false;
            labelX2.Location = new System.Drawing.Point(179, 35);
            labelX2.Name = "labelX2";
            labelX2.Size = new System.Drawing.Size(30, 23);
            labelX2.TabIndex = 3;
            labelX2.Text = "ms";
            // 
            // labelX1
            // 
            labelX1.BackColor = System.Drawing.Color.Transparent;
            labelX1.BackgroundStyle.CornerType = eCornerType.Square;
            labelX1.Enabled = false;
            labelX1.Location = new System.Drawing.Point(32, 32);
            labelX1.Name = "labelX1";
            labelX1.Size = new System.Drawing.Size(48, 23);
            labelX1.TabIndex = 2;
            labelX1.Text = "Bin Size";
            // 
            // durationBinSizeDoubleInput
            // 
            durationBinSizeDoubleInput.BackgroundStyle.Class = "DateTimeInputBackground";
            durationBinSizeDoubleInput.BackgroundStyle.CornerType = eCornerType.Square;
            durationBinSizeDoubleInput.ButtonFreeText.Checked = true;
            durationBinSizeDoubleInput.ButtonFreeText.Shortcut = eShortcut.F2;
            durationBinSizeDoubleInput.DisplayFormat = "0.00";
            durationBinSizeDoubleInput.Enabled = false;
            durationBinSizeDoubleInput.FreeTextEntryMode = true;
            durationBinSizeDoubleInput.Increment = 0.1;
            durationBinSizeDoubleInput.Location = new System.Drawing.Point(89, 35);
            durationBinSizeDoubleInput.MaxValue = 1000d;
            durationBinSizeDoubleInput.MinValue = 0.1;
            durationBinSizeDoubleInput.Name = "durationBinSizeDoubleInput";
            durationBinSizeDoubleInput.ShowUpDown = true;
            durationBinSizeDoubleInput.Size = new System.Drawing.Size(80, 20);
            durationBinSizeDoubleInput.TabIndex = 1;
            durationBinSizeDoubleInput.Value = 1d;
            // 
            // durationAutoCheckBox
            // 
            durationAutoCheckBox.BackColor = System.Drawing.Color.Transparent;
            durationAutoCheckBox.BackgroundStyle.CornerType = eCornerType.Square;
            durationAutoCheckBox.Checked = true;
            durationAutoCheckBox.CheckState = CheckState.Checked;
            durationAutoCheckBox.CheckValue = "Y";
            durationAutoCheckBox.Location = new System.Drawing.Point(32, 3);
            durationAutoCheckBox.Name = "durationAutoCheckBox";
            durationAutoCheckBox.Size = new System.Drawing.Size(160, 23);
            durationAutoCheckBox.Style = eDotNetBarStyle.StyleManagerControlled;
            durationAutoCheckBox.TabIndex = 0;
            durationAutoCheckBox.Text = "AUTO";
            // 
            // superTabItem1
            // 
            superTabItem1.AttachedControl = superTabControlPanel1;
            superTabItem1.GlobalItem = false;
            superTabItem1.Name = "superTabItem1";
            superTabItem1.Text = "Histograms";
            // 
            // superTabControlPanel2
            // 
            superTabControlPanel2.AutoSize = true;
            superTabControlPanel2.Controls.Add(groupPanel5);
            superTabControlPanel2.Controls.Add(groupPanel4);
            superTabControlPanel2.Dock = DockStyle.Fill;
            superTabControlPanel2.Location = new System.Drawing.Point(0, 0);
            superTabControlPanel2.Name = "superTabControlPanel2";
            superTabControlPanel2.Size = new System.Drawing.Size(291, 381);
            superTabControlPanel2.TabIndex = 0;
            superTabControlPanel2.TabItem = superTabItem2;
            // 
            // groupPanel5
            // 
            groupPanel5.AutoSize = true;
            groupPanel5.BackColor = System.Drawing.Color.FromArgb(239, 239, 242);
            groupPanel5.CanvasColor = System.Drawing.SystemColors.Control;
            groupPanel5.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            groupPanel5.Controls.Add(panelEx1);
            groupPanel5.Controls.Add(labelX10);
            groupPanel5.Controls.Add(labelX11);
            groupPanel5.Controls.Add(doubleInput2);
            groupPanel5.Controls.Add(integerInput2);
            groupPanel5.Controls.Add(labelX12);
            groupPanel5.Controls.Add(checkBoxX3);
            groupPanel5.Controls.Add(checkBoxX4);
            groupPanel5.Location = new System.Drawing.Point(20, 193);
            groupPanel5.Name = "groupPanel5";
            groupPanel5.Size = new System.Drawing.Size(256, 185);
            ApplyGroupPanelStyle(groupPanel5);
            groupPanel5.TabIndex = 1;
            groupPanel5.Text = "Mean Duration Output";
            // 
            // panelEx1
            // 
            panelEx1.CanvasColor = System.Drawing.Color.Transparent;
            panelEx1.ColorSchemeStyle = eDotNetBarStyle.StyleManagerControlled;
            panelEx1.Controls.Add(checkBoxX6);
            panelEx1.Controls.Add(checkBoxX5);
            panelEx1.Location = new System.Drawing.Point(4, 121);
            panelEx1.Name = "panelEx1";
            panelEx1.Size = new System.Drawing.Size(244, 37);
            panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            panelEx1.Style.BackColor1.Color = System.Drawing.Color.Transparent;
            panelEx1.Style.Border = eBorderType.SingleLine;
            panelEx1.Style.BorderColor.ColorSchemePart = eColorSchemePart.PanelBorder;
            panelEx1.Style.CornerType = eCornerType.Rounded;
            panelEx1.Style.ForeColor.ColorSchemePart = eColorSchemePart.PanelText;
            panelEx1.Style.GradientAngle = 90;
            panelEx1.TabIndex = 14;
            // 
            // checkBoxX6
            // 
            checkBoxX6.BackgroundStyle.CornerType = eCornerType.Square;
            checkBoxX6.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            checkBoxX6.Location = new System.Drawing.Point(132, 8);
            checkBoxX6.Name = "checkBoxX6";
            checkBoxX6.Size = new System.Drawing.Size(112, 23);
            checkBoxX6.Style = eDotNetBarStyle.StyleManagerControlled;
            checkBoxX6.TabIndex = 1;
            checkBoxX6.Text = "FWHM Duration";
            // 
            // checkBoxX5
            // 
            checkBoxX5.BackgroundStyle.CornerType = eCornerType.Square;
            checkBoxX5.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            checkBoxX5.Checked = true;
            checkBoxX5.CheckState = CheckState.Checked;
            checkBoxX5.CheckValue = "Y";
            checkBoxX5.Location = new System.Drawing.Point(4, 8);
            checkBoxX5.Name = "checkBoxX5";
            checkBoxX5.Size = new System.Drawing.Size(130, 23);
            checkBoxX5.Style = eDotNetBarStyle.StyleManagerControlled;
            checkBoxX5.TabIndex = 0;
            checkBoxX5.Text = "Baseline Duration";
            // 
            // labelX10
            // 
            labelX10.BackColor = System.Drawing.Color.Transparent;
            labelX10.BackgroundStyle.CornerType = eCornerType.Square;
            labelX10.Enabled = false;
            labelX10.Location = new System.Drawing.Point(194, 92);
            labelX10.Name = "labelX10";
            labelX10.Size = new System.Drawing.Size(13, 23);
            labelX10.TabIndex = 13;
            labelX10.Text = "s";
            // 
            // labelX11
            // 
            labelX11.BackColor = System.Drawing.Color.Transparent;
            labelX11.BackgroundStyle.CornerType = eCornerType.Square;
            labelX11.Enabled = false;
            labelX11.Location = new System.Drawing.Point(95, 89);
            labelX11.Name = "labelX11";
            labelX11.Size = new System.Drawing.Size(31, 23);
            labelX11.TabIndex = 12;
            labelX11.Text = "Time";
            // 
            // doubleInput2
            // 
            doubleInput2.BackgroundStyle.Class = "DateTimeInputBackground";
            doubleInput2.BackgroundStyle.CornerType = eCornerType.Square;
            doubleInput2.ButtonFreeText.Checked = true;
            doubleInput2.ButtonFreeText.Shortcut = eShortcut.F2;
            doubleInput2.DisplayFormat = "#.0";
            doubleInput2.Enabled = false;
            doubleInput2.FreeTextEntryMode = true;
            doubleInput2.Increment = 0.5;
            doubleInput2.Location = new System.Drawing.Point(132, 92);
            doubleInput2.MaxValue = 300d;
            doubleInput2.MinValue = 1d;
            doubleInput2.Name = "doubleInput2";
            doubleInput2.ShowUpDown = true;
            doubleInput2.Size = new System.Drawing.Size(56, 20);
            doubleInput2.TabIndex = 11;
            doubleInput2.Value = 15d;
            // 
            // integerInput2
            // 
            integerInput2.BackgroundStyle.Class = "DateTimeInputBackground";
            integerInput2.BackgroundStyle.CornerType = eCornerType.Square;
            integerInput2.ButtonFreeText.Checked = true;
            integerInput2.ButtonFreeText.Shortcut = eShortcut.F2;
            integerInput2.FreeTextEntryMode = true;
            integerInput2.Location = new System.Drawing.Point(135, 31);
            integerInput2.MaxValue = 500;
            integerInput2.MinValue = 1;
            integerInput2.Name = "integerInput2";
            integerInput2.ShowUpDown = true;
            integerInput2.Size = new System.Drawing.Size(53, 20);
            integerInput2.TabIndex = 9;
            integerInput2.Value = 30;
            // 
            // labelX12
            // 
            labelX12.BackColor = System.Drawing.Color.Transparent;
            labelX12.BackgroundStyle.CornerType = eCornerType.Square;
            labelX12.Location = new System.Drawing.Point(58, 31);
            labelX12.Name = "labelX12";
            labelX12.Size = new System.Drawing.Size(71, 23);
            labelX12.TabIndex = 10;
            labelX12.Text = "# of Particles";
            // 
            // checkBoxX3
            // 
            checkBoxX3.BackColor = System.Drawing.Color.Transparent;
            checkBoxX3.BackgroundStyle.CornerType = eCornerType.Square;
            checkBoxX3.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            checkBoxX3.Location = new System.Drawing.Point(44, 63);
            checkBoxX3.Name = "checkBoxX3";
            checkBoxX3.Size = new System.Drawing.Size(136, 23);
            checkBoxX3.Style = eDotNetBarStyle.StyleManagerControlled;
            checkBoxX3.TabIndex = 8;
            checkBoxX3.Text = "Time Period Basis";
            // 
            // checkBoxX4
            // 
            checkBoxX4.BackColor = System.Drawing.Color.Transparent;
            checkBoxX4.BackgroundStyle.CornerType = eCornerType.Square;
            checkBoxX4.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            checkBoxX4.Checked = true;
            checkBoxX4.CheckState = CheckState.Checked;
            checkBoxX4.CheckValue = "Y";
            checkBoxX4.Location = new System.Drawing.Point(44, 4);
            checkBoxX4.Name = "checkBoxX4";
            checkBoxX4.Size = new System.Drawing.Size(136, 23);
            checkBoxX4.Style = eDotNetBarStyle.StyleManagerControlled;
            checkBoxX4.TabIndex = 7;
            checkBoxX4.Text = "Particle Count Basis";
            // 
            // groupPanel4
            // 
            groupPanel4.AutoSize = true;
            groupPanel4.BackColor = System.Drawing.Color.FromArgb(239, 239, 242);
            groupPanel4.CanvasColor = System.Drawing.SystemColors.Control;
            groupPanel4.ColorSchemeStyle = eDotNetBarStyle.Office2007;
            groupPanel4.Controls.Add(labelX9);
            groupPanel4.Controls.Add(labelX8);
            groupPanel4.Controls.Add(doubleInput1);
            groupPanel4.Controls.Add(integerInput1);
            groupPanel4.Controls.Add(labelX7);
            groupPanel4.Controls.Add(checkBoxX2);
            groupPanel4.Controls.Add(checkBoxX1);
            groupPanel4.Location = new System.Drawing.Point(20, 22);
            groupPanel4.Name = "groupPanel4";
            groupPanel4.Size = new System.Drawing.Size(256, 146);
            ApplyGroupPanelStyle(groupPanel4);
            groupPanel4.TabIndex = 0;
            groupPanel4.Text = "Mean Size Output";
            // 
            // labelX9
            // 
            labelX9.BackColor = System.Drawing.Color.Transparent;
            labelX9.BackgroundStyle.CornerType = eCornerType.Square;
            labelX9.Enabled = false;
            labelX9.Location = new System.Drawing.Point(184, 93);
            labelX9.Name = "labelX9";
            labelX9.Size = new System.Drawing.Size(13, 23);
            labelX9.TabIndex = 6;
            labelX9.Text = "s";
            // 
            // labelX8
            // 
            labelX8.BackColor = System.Drawing.Color.Transparent;
            labelX8.BackgroundStyle.CornerType = eCornerType.Square;
            labelX8.Enabled = false;
            labelX8.Location = new System.Drawing.Point(85, 90);
            labelX8.Name = "labelX8";
            labelX8.Size = new System.Drawing.Size(31, 23);
            labelX8.TabIndex = 5;
            labelX8.Text = "Time";
            // 
            // doubleInput1
            // 
            doubleInput1.BackgroundStyle.Class = "DateTimeInputBackground";
            doubleInput1.BackgroundStyle.CornerType = eCornerType.Square;
            doubleInput1.ButtonFreeText.Checked = true;
            doubleInput1.ButtonFreeText.Shortcut = eShortcut.F2;
            doubleInput1.DisplayFormat = "#.0";
            doubleInput1.Enabled = false;
            doubleInput1.FreeTextEntryMode = true;
            doubleInput1.Increment = 0.5;
            doubleInput1.Location = new System.Drawing.Point(122, 93);
            doubleInput1.MaxValue = 300d;
            doubleInput1.MinValue = 1d;
            doubleInput1.Name = "doubleInput1";
            doubleInput1.ShowUpDown = true;
            doubleInput1.Size = new System.Drawing.Size(56, 20);
            doubleInput1.TabIndex = 4;
            doubleInput1.Value = 15d;
            // 
            // integerInput1
            // 
            integerInput1.BackgroundStyle.Class = "DateTimeInputBackground";
            integerInput1.BackgroundStyle.CornerType = eCornerType.Square;
            integerInput1.ButtonFreeText.Checked = true;
            integerInput1.ButtonFreeText.Shortcut = eShortcut.F2;
            integerInput1.FreeTextEntryMode = true;
            integerInput1.Location = new System.Drawing.Point(125, 32);
            integerInput1.MaxValue = 500;
            integerInput1.MinValue = 1;
            integerInput1.Name = "integerInput1";
            integerInput1.ShowUpDown = true;
            integerInput1.Size = new System.Drawing.Size(53, 20);
            integerInput1.TabIndex = 2;
            integerInput1.Value = 30;
            // 
            // labelX7
            // 
            labelX7.BackColor = System.Drawing.Color.Transparent;
            labelX7.BackgroundStyle.CornerType = eCornerType.Square;
            labelX7.Location = new System.Drawing.Point(48, 32);
            labelX7.Name = "labelX7";
            labelX7.Size = new System.Drawing.Size(71, 23);
            labelX7.TabIndex = 3;
            labelX7.Text = "# of Particles";
            // 
            // checkBoxX2
            // 
            checkBoxX2.BackColor = System.Drawing.Color.Transparent;
            checkBoxX2.BackgroundStyle.CornerType = eCornerType.Square;
            checkBoxX2.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            checkBoxX2.Location = new System.Drawing.Point(34, 64);
            checkBoxX2.Name = "checkBoxX2";
            checkBoxX2.Size = new System.Drawing.Size(136, 23);
            checkBoxX2.Style = eDotNetBarStyle.StyleManagerControlled;
            checkBoxX2.TabIndex = 1;
            checkBoxX2.Text = "Time Period Basis";
            // 
            // checkBoxX1
            // 
            checkBoxX1.BackColor = System.Drawing.Color.Transparent;
            checkBoxX1.BackgroundStyle.CornerType = eCornerType.Square;
            checkBoxX1.CheckBoxStyle = eCheckBoxStyle.RadioButton;
            checkBoxX1.Checked = true;
            checkBoxX1.CheckState = CheckState.Checked;
            checkBoxX1.CheckValue = "Y";
            checkBoxX1.Location = new System.Drawing.Point(34, 5);
            checkBoxX1.Name = "checkBoxX1";
            checkBoxX1.Size = new System.Drawing.Size(136, 23);
            checkBoxX1.Style = eDotNetBarStyle.StyleManagerControlled;
            checkBoxX1.TabIndex = 0;
            checkBoxX1.Text = "Particle Count Basis";
            // 
            // superTabItem2
            // 
            superTabItem2.AttachedControl = superTabControlPanel2;
            superTabItem2.GlobalItem = false;
            superTabItem2.Name = "superTabItem2";
            superTabItem2.Text = "Dynamics";
            // 
            // ViewSettings
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSize = true;
            ClientSize = new System.Drawing.Size(305, 455);
            ControlBox = false;
            Controls.Add(superTabControl1);
            Controls.Add(buttonX1);
            DoubleBuffered = true;
            Font = new System.Drawing.Font("Arial", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ViewSettings";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "View Settings";
            ((ISupportInitialize)superTabControl1).EndInit();
            superTabControl1.ResumeLayout(false);
            superTabControl1.PerformLayout();
            superTabControlPanel1.ResumeLayout(false);
            groupPanel2.ResumeLayout(false);
            ((ISupportInitialize)sizeBinSizeDoubleInput).EndInit();
            groupPanel3.ResumeLayout(false);
            ((ISupportInitialize)fwhmBinSizeDoubleInput).EndInit();
            groupPanel1.ResumeLayout(false);
            ((ISupportInitialize)durationBinSizeDoubleInput).EndInit();
            superTabControlPanel2.ResumeLayout(false);
            superTabControlPanel2.PerformLayout();
            groupPanel5.ResumeLayout(false);
            panelEx1.ResumeLayout(false);
            ((ISupportInitialize)doubleInput2).EndInit();
            ((ISupportInitialize)integerInput2).EndInit();
            groupPanel4.ResumeLayout(false);
            ((ISupportInitialize)doubleInput1).EndInit();
            ((ISupportInitialize)integerInput1).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Gives each of the five group panels the same look: a one-pixel solid border with rounded
        /// 4-pixel corners, a vertical gradient from the color scheme, and a caption centered at
        /// the top. It is called in each panel's setup after the size is set.
        /// </summary>
        private static void ApplyGroupPanelStyle(DevComponents.DotNetBar.Controls.GroupPanel panel)
        {
            panel.Style.BackColor2SchemePart = eColorSchemePart.PanelBackground2;
            panel.Style.BackColorGradientAngle = 90;
            panel.Style.BackColorSchemePart = eColorSchemePart.PanelBackground;
            panel.Style.BorderBottom = eStyleBorderType.Solid;
            panel.Style.BorderBottomWidth = 1;
            panel.Style.BorderColorSchemePart = eColorSchemePart.PanelBorder;
            panel.Style.BorderLeft = eStyleBorderType.Solid;
            panel.Style.BorderLeftWidth = 1;
            panel.Style.BorderRight = eStyleBorderType.Solid;
            panel.Style.BorderRightWidth = 1;
            panel.Style.BorderTop = eStyleBorderType.Solid;
            panel.Style.BorderTopWidth = 1;
            panel.Style.CornerDiameter = 4;
            panel.Style.CornerType = eCornerType.Rounded;
            panel.Style.TextAlignment = eStyleTextAlignment.Center;
            panel.Style.TextColorSchemePart = eColorSchemePart.PanelText;
            panel.Style.TextLineAlignment = eStyleTextAlignment.Near;
            // The rounded corners apply only in the normal state; pressed and hover states draw
            // square corners.
            panel.StyleMouseDown.CornerType = eCornerType.Square;
            panel.StyleMouseOver.CornerType = eCornerType.Square;
        }
    }
}
