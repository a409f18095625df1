/*
 * Runs a three-page charge-analysis wizard. The first page edits start and end pressure, pressure
 * increment, seconds per step and the calculation method, and writes each change back into the
 * shared Settings object. The second page shows setup instructions, and the third runs the steps.
 * Each step is timed by a WinForms timer polling a Stopwatch. When a step's time is up, the form
 * pauses the subscriber through events, works out the next pressure for the operator to set, and
 * waits for Continue. The Finish button's caption holds the run state, and the dialog result
 * becomes OK after the last step or Cancel on cancel.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Windows.Forms;
using DevComponents.Editors;
using Timer = System.Windows.Forms.Timer;

namespace AlvoTo
{
    public class ChargeForm : DevComponents.DotNetBar.Office2007Form
    {
        /// <summary>
        /// Calculation method for the current run, taken from the APM radio button when the run
        /// starts so later clicks on page one cannot change it.
        /// </summary>
        private bool _apm;

        private double _currentGaugeSetting;

        private double _currentPressure;

        /// <summary>
        /// One-based index of the step being run or just finished; it is incremented only when
        /// Continue is pressed.
        /// </summary>
        private int _currentPressureStep;

        /// <summary>
        /// Total steps in the run, counting both end pressures.
        /// </summary>
        private int _numberOfPressureSteps;

        private double _pressureDelta;

        /// <summary>
        /// Becomes true once AnalysisStart has been raised, and only if it had a subscriber; it
        /// decides whether later steps raise AnalysisPauseResume instead of AnalysisStart.
        /// </summary>
        private bool _running;

        private readonly Stopwatch _stopWatch;

        /// <summary>
        /// Milliseconds the current step ran before any pauses; Stopwatch time plus this value is
        /// the step's true elapsed time.
        /// </summary>
        private long _timerOffset;

        /// <summary>
        /// Length of one step in milliseconds.
        /// </summary>
        private int _timeStep;

        private int _timesweep;

        /// <summary>
        /// Size of the negative end of the range, or 0 when neither end is below zero; set when
        /// leaving page one.
        /// </summary>
        private double _vacuumDelta;

        private IContainer components;

        private DevComponents.DotNetBar.Wizard wizard1;

        private DevComponents.DotNetBar.WizardPage wizardPage1;

        private DevComponents.DotNetBar.LabelX labelX1;

        private DoubleInput pressureIncrementInput;

        private DoubleInput endPressureInput;

        private DoubleInput startPressureInput;

        private DevComponents.DotNetBar.Controls.TextBoxX textBoxX1;

        private DevComponents.DotNetBar.Controls.GroupPanel groupPanel1;

        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX2;

        private DevComponents.DotNetBar.Controls.CheckBoxX checkBoxX1;

        private DevComponents.DotNetBar.LabelX labelX4;

        private DevComponents.DotNetBar.LabelX labelX3;

        private DevComponents.DotNetBar.LabelX labelX2;

        private DevComponents.DotNetBar.WizardPage wizardPage3;

        private IntegerInput timeIncrementInput;

        private DevComponents.DotNetBar.LabelX labelX5;

        private DevComponents.DotNetBar.WizardPage wizardPage4;

        private DevComponents.DotNetBar.LabelX labelX8;

        private DevComponents.DotNetBar.LabelX labelX9;

        private Timer timer1;

        private DevComponents.DotNetBar.Controls.CircularProgress circularProgress1;

        private DevComponents.DotNetBar.PanelEx panelEx1;

        public ChargeWizardParameters Settings { get; }

        public ChargeForm(ChargeWizardParameters settings)
        {
            InitializeComponent();
            // Settings is assigned before the inputs are filled because the ValueChanged handlers
            // wired in InitializeComponent write into Settings.
            Settings = settings;
            _running = false;
            _stopWatch = new Stopwatch();
            startPressureInput.Value = Settings.StartPressure;
            endPressureInput.Value = Settings.EndPRessure;
            pressureIncrementInput.Value = Settings.PressureIncrement;
            timeIncrementInput.Value = Settings.TimeStep;
            checkBoxX2.Checked = Settings.APM;
            // The two radio buttons are kept opposite, so BCM is selected whenever APM is not.
            checkBoxX1.Checked = !checkBoxX2.Checked;
        }
        /// <summary>
        /// AnalysisPauseResume serves both directions, so subscribers must track their own state.
        /// It is raised when a step's time runs out and on Pause, then again when the next step
        /// starts and on Resume.
        /// </summary>
        public event AnalysisEvent AnalysisCancel;
        public event AnalysisEvent AnalysisPauseResume;
        public event AnalysisEvent AnalysisStart;
        public event AnalysisEvent AnalysisStop;
        public event PressureChangeEvent OnPressureChange;
        private void checkBoxX2_CheckedChanged(object sender,
                                     EventArgs e)
        {
            Settings.APM = checkBoxX2.Checked;
        }

        private void ContinuePressed()
        {
            wizard1.FinishButtonText = @"Pause";
            // Converts the input's seconds to milliseconds, so the default 20 gives 20000.
            _timeStep = (timeIncrementInput.Value) * 1000;
            SetStepText();
            circularProgress1.Value = 0;
            circularProgress1.Visible = true;
            circularProgress1.ProgressTextVisible = true;
            circularProgress1.Refresh();
            // The first step raises AnalysisStart. Later steps raise AnalysisPauseResume to undo
            // the pause raised when the previous step's time ran out.
            if (_running)
            {
                if (AnalysisPauseResume != null)
                {
                    AnalysisPauseResume();
                }
            }
            else
            {
                if (AnalysisStart != null)
                {
                    AnalysisStart();
                    _running = true;
                }
            }

            if (OnPressureChange != null)
            {
                OnPressureChange(_currentPressure);
            }
            // The pause offset is cleared because each step times itself from zero.
            _timerOffset = 0;
            _stopWatch.Restart();
            timer1.Enabled = true;
        }

        private void doubleInput1_ValueChanged(object sender,
                                               EventArgs e)
        {
            SetNextButtonEnabled();
            Settings.StartPressure = startPressureInput.Value;
        }

        private void doubleInput2_ValueChanged(object sender,
                                               EventArgs e)
        {
            SetNextButtonEnabled();
            Settings.EndPRessure = endPressureInput.Value;
        }

        private void doubleInput3_ValueChanged(object sender,
                                               EventArgs e)
        {
            SetNextButtonEnabled();
            Settings.PressureIncrement = pressureIncrementInput.Value;
        }
        private void FinishAnalysis()
        {
            DialogResult = DialogResult.OK;
        }
        private void integerInput1_ValueChanged(object sender,
                                                EventArgs e)
        {
            SetNextButtonEnabled();
            Settings.TimeStep = timeIncrementInput.Value;
        }

        private void SetNextButtonEnabled()
        {
            // Equal ends give no range, so page one cannot be left.
            if ((startPressureInput.Value == endPressureInput.Value))
            {
                wizardPage1.NextButtonEnabled = DevComponents.DotNetBar.eWizardButtonState.False;
            }
            else
            {
                // For example, 10 to -5 at 0.5 gives 30 steps and enables Next, while an increment
                // of 0.4 gives 37.5 and disables it. The increment input's minimum of 0.1 keeps
                // the divisor above zero.
                var steps = (startPressureInput.Value - endPressureInput.Value)/
                            pressureIncrementInput.Value;
                // The tolerance absorbs floating-point error from decimal increments such as 0.1,
                // which rarely divide exactly.
                wizardPage1.NextButtonEnabled = Math.Abs(steps - Math.Round(steps)) < 1e-9
                                                    ? DevComponents.DotNetBar.eWizardButtonState.True
                                                    : DevComponents.DotNetBar.eWizardButtonState.False;
            }
        }

        private void SetStepText()
        {
            var n = _currentPressureStep;
            var m = _numberOfPressureSteps;

            labelX9.Text = String.Format("Running Analysis Step <br/> <br/> <div align=\"center\" width=\" 120 \"> {0} of {1}</div> <br/><br/><br/>current pressure={2:0.0}", n, m, _currentPressure, startPressureInput.Value, endPressureInput.Value);
        }

        private void timer1_Tick(object sender,
                                 EventArgs e)
        {
            // Counts time from before any pause, so a step paused at 8000 ms of 20000 ends after
            // 12000 more running milliseconds.
            if ((_stopWatch.ElapsedMilliseconds + _timerOffset) >= _timeStep)
            {
                if (_running && AnalysisPauseResume != null)
                {
                    AnalysisPauseResume();
                }
                _stopWatch.Stop();
                timer1.Enabled = false;
                // The next pressure is only computed when steps remain; the last step closes the
                // dialog with OK.
                if ((_currentPressureStep == _numberOfPressureSteps))
                {
                    FinishAnalysis();
                }
                else
                {
                    circularProgress1.Visible = false;
                    wizard1.FinishButtonText = @"Continue";
                    // APM alternates between the two ends and closes in on the middle. The
                    // pressure is always the gauge setting minus one delta.
                    if (_apm)
                    {
                        if ((startPressureInput.Value > endPressureInput.Value))
                        {
                            // Example with start 10, end -5 and delta 0.5: after step 1 the next
                            // pressure is -5.0; after step 2 it is 9.5; after step 3 it is -4.5;
                            // after step 4 it is 9.0.
                            if ((_currentPressureStep%2) > 0)
                            {
                                _currentGaugeSetting = endPressureInput.Value +
                                                       (Math.Ceiling(_currentPressureStep/2.0)*_pressureDelta);
                                _currentPressure = _currentGaugeSetting - _pressureDelta;
                            }
                            else
                            {
                                _currentGaugeSetting = startPressureInput.Value -
                                                       (Math.Floor((_currentPressureStep - 1)/2.0)*_pressureDelta);
                                _currentPressure = _currentGaugeSetting - _pressureDelta;
                            }
                        }
                        else
                        {
                            // Example with start -5, end 10 and delta 0.5: after step 1 the next
                            // pressure is 10; after step 2 it is -4.5; after step 3 it is 9.5;
                            // after step 4 it is -4.0.
                            if ((_currentPressureStep%2) > 0)
                            {
                                _currentGaugeSetting = endPressureInput.Value + _pressureDelta -
                                                       (Math.Floor(_currentPressureStep/2.0)*_pressureDelta);
                                _currentPressure = _currentGaugeSetting - _pressureDelta;
                            }
                            else
                            {
                                _currentGaugeSetting = startPressureInput.Value + _pressureDelta +
                                                       (Math.Ceiling(_currentPressureStep/2.0)*_pressureDelta);
                                _currentPressure = _currentGaugeSetting - _pressureDelta;
                            }
                        }
                    }
                    else
                    {
                        // BCM moves one delta from the last pressure toward the end value, so 10
                        // becomes 9.5 when descending.
                        if ((startPressureInput.Value > endPressureInput.Value))
                        {
                            _currentGaugeSetting = _currentGaugeSetting - _pressureDelta;
                            _currentPressure = _currentPressure - _pressureDelta;
                        }
                        else
                        {
                            _currentGaugeSetting = _currentGaugeSetting + _pressureDelta;
                            _currentPressure = _currentPressure + _pressureDelta;
                        }
                    }
                    labelX9.Text = String.Format("Please move gauge to {0:0.0} and then press <b>Continue</b>", _currentPressure);
                }
            }
            // Runs on every tick, including the one that ends a step, so the value can reach or
            // pass 100 just as the step finishes.
            circularProgress1.Value = (int)((_stopWatch.ElapsedMilliseconds + _timerOffset) * 100 / (_timeStep));
        }

        private void wizardPage1_NextButtonClick(object sender,
                                                 CancelEventArgs e)
        {
            // Example: start 10 and end -5 give 5; start 10 and end 2 give 0.
            _vacuumDelta = Math.Min(startPressureInput.Value,
                                    endPressureInput.Value);
            if (_vacuumDelta < 0)
            {
                _vacuumDelta = _vacuumDelta*-1;
            }
            else
            {
                _vacuumDelta = 0;
            }

            labelX5.Text = String.Format(@"<b>1:</b> Set gauge to {0:0.0}", startPressureInput.Value);
            wizard1.NextButtonText = @"Start";
        }

        private void wizardPage3_BackButtonClick(object sender,
                                                 CancelEventArgs e)
        {
            wizard1.NextButtonText = @"Next>";
        }

        private void wizardPage3_NextButtonClick(object sender,
                                                 CancelEventArgs e)
        {
            _apm = checkBoxX2.Checked;
            _currentPressure = startPressureInput.Value;
            _currentPressureStep = 1;
            _pressureDelta = pressureIncrementInput.Value;
            // Both ends are included, so 10 to -5 at 0.5 gives 30 + 1 = 31 steps. Round guards
            // against a quotient just below a whole number.
            _numberOfPressureSteps =
                Convert.ToInt32(Math.Round(
                    Math.Abs(startPressureInput.Value - endPressureInput.Value)/_pressureDelta)) + 1;
            if ((startPressureInput.Value > endPressureInput.Value))
            {
                // This relies on _vacuumDelta from page one's Next handler, so with start 10 and
                // end -5 the gauge setting begins at 15. For an ascending run it begins at 0.
                _currentGaugeSetting = startPressureInput.Value + _vacuumDelta;
            }
            else
            {
                _currentGaugeSetting = 0;
            }
            if (_apm)
            {
                wizardPage4.PageTitle = @"Running Charge Analysis - APM";
            }
            else
            {
                wizardPage4.PageTitle = @"Running Charge Analysis - BCM";
            }
            // Starts step 1 at once at the start pressure.
            ContinuePressed();
        }

        private void wizardPage4_CancelButtonClick(object sender,
                                                   CancelEventArgs e)
        {
            // The subscriber hears a cancel only if the analysis was actually started.
            if (_running && AnalysisCancel != null)
            {
                AnalysisCancel();
            }
            timer1.Enabled = false;
            _stopWatch.Stop();
            DialogResult = DialogResult.Cancel;
        }

        private void wizardPage4_FinishButtonClick(object sender,
                                                   CancelEventArgs e)
        {
            // The caption works as the state. Pause and Resume switch back and forth within a
            // step, and Continue appears only after a step has ended in the tick handler. Changing
            // these literal strings here or elsewhere breaks the comparisons.
            if (wizard1.FinishButtonText == @"Pause")
            {
                // Stores the time already run, because Restart on Resume sets the Stopwatch back
                // to zero.
                _timerOffset += _stopWatch.ElapsedMilliseconds;
                _stopWatch.Stop();
                timer1.Enabled = false;
                if (_running && AnalysisPauseResume != null)
                {
                    AnalysisPauseResume();
                }
                wizard1.FinishButtonText = @"Resume";
                return;
            }
            if (wizard1.FinishButtonText == @"Resume")
            {
                if (_running && AnalysisPauseResume != null)
                {
                    AnalysisPauseResume();
                }
                _stopWatch.Restart();
                timer1.Enabled = true;
                wizard1.FinishButtonText = @"Pause";
                return;
            }
            if (wizard1.FinishButtonText == @"Continue")
            {
                // Step advances before ContinuePressed, so SetStepText and the events see the new
                // step number.
                _currentPressureStep = _currentPressureStep + 1;
                ContinuePressed();
            }
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the three pages in their running order and sets the input limits. Seconds per
        /// step run from 10 to 60 with a default of 20. The increment runs from 0.1 to 10 with a
        /// default of 0.5. Both pressures run from -100 to 100, defaulting to 10 and -5. The timer
        /// keeps its default interval, which sets how often elapsed time is checked.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ChargeForm));
            wizard1 = new DevComponents.DotNetBar.Wizard();
            wizardPage1 = new DevComponents.DotNetBar.WizardPage();
            timeIncrementInput = new IntegerInput();
            textBoxX1 = new DevComponents.DotNetBar.Controls.TextBoxX();
            groupPanel1 = new DevComponents.DotNetBar.Controls.GroupPanel();
            checkBoxX2 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            checkBoxX1 = new DevComponents.DotNetBar.Controls.CheckBoxX();
            labelX4 = new DevComponents.DotNetBar.LabelX();
            labelX3 = new DevComponents.DotNetBar.LabelX();
            labelX2 = new DevComponents.DotNetBar.LabelX();
            labelX1 = new DevComponents.DotNetBar.LabelX();
            pressureIncrementInput = new DoubleInput();
            endPressureInput = new DoubleInput();
            startPressureInput = new DoubleInput();
            wizardPage3 = new DevComponents.DotNetBar.WizardPage();
            labelX8 = new DevComponents.DotNetBar.LabelX();
            labelX5 = new DevComponents.DotNetBar.LabelX();
            wizardPage4 = new DevComponents.DotNetBar.WizardPage();
            panelEx1 = new DevComponents.DotNetBar.PanelEx();
            circularProgress1 = new DevComponents.DotNetBar.Controls.CircularProgress();
            labelX9 = new DevComponents.DotNetBar.LabelX();
            timer1 = new Timer(components);
            wizard1.SuspendLayout();
            wizardPage1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(timeIncrementInput)).BeginInit();
            groupPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(pressureIncrementInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(endPressureInput)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(startPressureInput)).BeginInit();
            wizardPage3.SuspendLayout();
            wizardPage4.SuspendLayout();
            panelEx1.SuspendLayout();
            SuspendLayout();
            // 
            // wizard1
            // 
            wizard1.BackColor = SystemColors.Control;
            this.wizard1.CancelButtonText = "Cancel";
            this.wizard1.Cursor = Cursors.Default;
            this.wizard1.Dock = DockStyle.Fill;
            this.wizard1.FinishButtonTabIndex = 3;
            this.wizard1.FooterStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.wizard1.FooterStyle.BackColor = System.Drawing.SystemColors.Control;
            this.wizard1.FooterStyle.BackColorGradientAngle = 90;
            this.wizard1.FooterStyle.BorderBottomWidth = 1;
            this.wizard1.FooterStyle.BorderColor = System.Drawing.SystemColors.Control;
            this.wizard1.FooterStyle.BorderLeftWidth = 1;
            this.wizard1.FooterStyle.BorderRightWidth = 1;
            this.wizard1.FooterStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Etched;
            this.wizard1.FooterStyle.BorderTopColor = System.Drawing.SystemColors.Control;
            this.wizard1.FooterStyle.BorderTopWidth = 1;
            this.wizard1.FooterStyle.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.wizard1.FooterStyle.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.wizard1.ForeColor = System.Drawing.SystemColors.ControlText;
            this.wizard1.HeaderCaptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.wizard1.HeaderDescriptionFont = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.wizard1.HeaderDescriptionIndent = 16;
            this.wizard1.HeaderImageVisible = false;
            this.wizard1.HeaderStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.wizard1.HeaderStyle.BackColor = System.Drawing.Color.FromArgb(255,255,255);
            this.wizard1.HeaderStyle.BackColorGradientAngle = 90;
            this.wizard1.HeaderStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Etched;
            this.wizard1.HeaderStyle.BorderBottomWidth = 1;
            this.wizard1.HeaderStyle.BorderColor = System.Drawing.SystemColors.Control;
            this.wizard1.HeaderStyle.BorderLeftWidth = 1;
            this.wizard1.HeaderStyle.BorderRightWidth = 1;
            this.wizard1.HeaderStyle.BorderTopWidth = 1;
            this.wizard1.HeaderStyle.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.wizard1.HeaderStyle.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.wizard1.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
            wizard1.Location = new Point(0,
                                         0);
            wizard1.Name = "wizard1";
            wizard1.Size = new Size(468,
                                    370);
            wizard1.TabIndex = 0;
            wizard1.WizardPages.AddRange(new DevComponents.DotNetBar.WizardPage[] {wizardPage1, wizardPage3, wizardPage4});
            // 
            // wizardPage1
            // 
            wizardPage1.AntiAlias = false;
            wizardPage1.Controls.Add(timeIncrementInput);
            wizardPage1.Controls.Add(textBoxX1);
            wizardPage1.Controls.Add(groupPanel1);
            wizardPage1.Controls.Add(labelX4);
            wizardPage1.Controls.Add(labelX3);
            wizardPage1.Controls.Add(labelX2);
            wizardPage1.Controls.Add(labelX1);
            wizardPage1.Controls.Add(pressureIncrementInput);
            wizardPage1.Controls.Add(endPressureInput);
            wizardPage1.Controls.Add(startPressureInput);
            this.wizardPage1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.wizardPage1.NextButtonEnabled = DevComponents.DotNetBar.eWizardButtonState.True;
            wizardPage1.HelpButtonVisible = DevComponents.DotNetBar.eWizardButtonState.False;
            wizardPage1.Location = new Point(7,
                                             72);
            wizardPage1.Name = "wizardPage1";
            wizardPage1.PageDescription = "Set The parameters for this charge analysis";
            wizardPage1.PageTitle = "Set Analysis Parameters";
            wizardPage1.Size = new Size(454,
                                        240);
            this.wizardPage1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.wizardPage1.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.wizardPage1.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            wizardPage1.TabIndex = 7;
            wizardPage1.NextButtonClick += wizardPage1_NextButtonClick;
            // 
            // timeIncrementInput
            // 
            
            this.timeIncrementInput.AutoOffFreeTextEntry = true;
            this.timeIncrementInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.timeIncrementInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.timeIncrementInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.timeIncrementInput.ButtonFreeText.Checked = true;

            this.timeIncrementInput.FreeTextEntryMode = true;
            timeIncrementInput.Location = new Point(136,
                                                    203);
            timeIncrementInput.MaxValue = 60;
            timeIncrementInput.MinValue = 10;
            timeIncrementInput.Name = "timeIncrementInput";
            this.timeIncrementInput.ShowUpDown = true;
            timeIncrementInput.Size = new Size(60,
                                               20);
            timeIncrementInput.TabIndex = 11;
            timeIncrementInput.Value = 20;
            timeIncrementInput.ValueChanged += integerInput1_ValueChanged;
            // 
            // textBoxX1
            // 
            this.textBoxX1.Border.Class = "TextBoxBorder";
            this.textBoxX1.Border.CornerType = DevComponents.DotNetBar.eCornerType.Square;

            this.textBoxX1.Location = new Point(253,
                                                3);
            this.textBoxX1.Multiline = true;
            this.textBoxX1.Name = "textBoxX1";
            this.textBoxX1.Size = new Size(200,
                                           234);
            textBoxX1.TabIndex = 10;
            this.textBoxX1.Text = "Blah blahh blagh";
            // 
            // groupPanel1
            // 
            
            this.groupPanel1.CanvasColor = System.Drawing.SystemColors.Control;
            this.groupPanel1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.Office2007;
            this.groupPanel1.Style.BackColor2SchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.groupPanel1.Style.BackColorGradientAngle = 90;
            this.groupPanel1.Style.BackColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.groupPanel1.Style.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderBottomWidth = 1;
            this.groupPanel1.Style.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.groupPanel1.Style.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderLeftWidth = 1;
            this.groupPanel1.Style.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderRightWidth = 1;
            this.groupPanel1.Style.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
            this.groupPanel1.Style.BorderTopWidth = 1;
            this.groupPanel1.Style.CornerDiameter = 4;
            this.groupPanel1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.groupPanel1.Style.TextAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Center;
            this.groupPanel1.Style.TextColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.groupPanel1.Style.TextLineAlignment = DevComponents.DotNetBar.eStyleTextAlignment.Near;
            this.groupPanel1.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.groupPanel1.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;

            groupPanel1.Controls.Add(checkBoxX2);
            groupPanel1.Controls.Add(checkBoxX1);
            groupPanel1.Location = new Point(10,
                                             3);
            groupPanel1.Name = "groupPanel1";
            groupPanel1.Size = new Size(222,
                                        79);
            groupPanel1.TabIndex = 9;
            groupPanel1.Text = "Calculation Method";
            // 
            // checkBoxX2
            // 
            this.checkBoxX2.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.checkBoxX2.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            checkBoxX2.Location = new Point(19,
                                            31);
            checkBoxX2.Name = "checkBoxX2";
            checkBoxX2.Size = new Size(164,
                                       23);
            this.checkBoxX2.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            checkBoxX2.TabIndex = 1;
            this.checkBoxX2.Text = "Alternating Pressure Method";
            checkBoxX2.CheckedChanged += checkBoxX2_CheckedChanged;
            // 
            // checkBoxX1
            // 
            this.checkBoxX1.BackColor = System.Drawing.Color.Transparent;
            this.checkBoxX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.checkBoxX1.CheckBoxStyle = DevComponents.DotNetBar.eCheckBoxStyle.RadioButton;
            this.checkBoxX1.Checked = true;
            this.checkBoxX1.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxX1.CheckValue = "Y";
            checkBoxX1.Location = new Point(21,
                                            5);
            checkBoxX1.Name = "checkBoxX1";
            checkBoxX1.Size = new Size(151,
                                       23);
            this.checkBoxX1.Style = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            checkBoxX1.TabIndex = 0;
            this.checkBoxX1.Text = "Basic Continuous Method";
            // 
            // labelX4
            // 
            this.labelX4.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX4.Location = new Point(24,
                                         203);
            labelX4.Name = "labelX4";
            labelX4.Size = new Size(94,
                                    24);
            labelX4.TabIndex = 6;
            labelX4.Text = "Time Increment";
            // 
            // labelX3
            // 
            this.labelX3.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX3.Location = new Point(27,
                                         171);
            labelX3.Name = "labelX3";
            labelX3.Size = new Size(103,
                                    23);
            labelX3.TabIndex = 5;
            labelX3.Text = "Pressure Increment";
            // 
            // labelX2
            // 
            this.labelX2.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX2.Location = new Point(26,
                                         138);
            labelX2.Name = "labelX2";
            labelX2.Size = new Size(75,
                                    23);
            labelX2.TabIndex = 4;
            labelX2.Text = "End Pressure";
            // 
            // labelX1
            // 
            this.labelX1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX1.Location = new Point(27,
                                         105);
            labelX1.Name = "labelX1";
            labelX1.Size = new Size(75,
                                    23);
            labelX1.TabIndex = 3;
            labelX1.Text = "Start Pressure";
            // 
            // pressureIncrementInput
            // 
            
            this.pressureIncrementInput.AutoOffFreeTextEntry = true;
            this.pressureIncrementInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.pressureIncrementInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.pressureIncrementInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.pressureIncrementInput.ButtonFreeText.Checked = true;

            this.pressureIncrementInput.DisplayFormat = "0.0";
            this.pressureIncrementInput.FreeTextEntryMode = true;
            this.pressureIncrementInput.Increment = 0.1D;
            this.pressureIncrementInput.Location = new Point(136,
                                                             174);
            this.pressureIncrementInput.MaxValue = 10;
            this.pressureIncrementInput.MinValue = 0.1D;
            this.pressureIncrementInput.Name = "pressureIncrementInput";
            this.pressureIncrementInput.ShowUpDown = true;
            this.pressureIncrementInput.Size = new Size(60,
                                                        20);
            this.pressureIncrementInput.TabIndex = 2;
            this.pressureIncrementInput.Value = 0.5D;
            this.pressureIncrementInput.ValueChanged += doubleInput3_ValueChanged;
            // 
            // endPressureInput
            // 
            
            this.endPressureInput.AutoOffFreeTextEntry = true;
            this.endPressureInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.endPressureInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.endPressureInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.endPressureInput.ButtonFreeText.Checked = true;
            this.endPressureInput.DisplayFormat = "0.0";
            this.endPressureInput.ShowUpDown = true;

            this.endPressureInput.FreeTextEntryMode = true;
            this.endPressureInput.Increment = 1D;
            this.endPressureInput.Location = new Point(136,
                                                       141);
            this.endPressureInput.MaxValue = 100;
            this.endPressureInput.MinValue = -100;
            this.endPressureInput.Name = "endPressureInput";
            this.endPressureInput.Size = new Size(60,
                                                  20);
            this.endPressureInput.TabIndex = 1;
            this.endPressureInput.Value = -5D;
            this.endPressureInput.ValueChanged += doubleInput2_ValueChanged;
            // 
            // startPressureInput
            // 
            
            this.startPressureInput.AutoOffFreeTextEntry = true;
            this.startPressureInput.BackgroundStyle.Class = "DateTimeInputBackground";
            this.startPressureInput.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.startPressureInput.ButtonFreeText.Shortcut = DevComponents.DotNetBar.eShortcut.F2;
            this.startPressureInput.ButtonFreeText.Checked = true;
            this.startPressureInput.DisplayFormat = "0.0";

            this.startPressureInput.FreeTextEntryMode = true;
            this.startPressureInput.Increment = 0.1D;
            this.startPressureInput.Location = new Point(136,
                                                         108);

            this.startPressureInput.MaxValue = 100;
            this.startPressureInput.MinValue = -100;
            this.startPressureInput.Name = "startPressureInput";
            this.startPressureInput.ShowUpDown = true;
            this.startPressureInput.Size = new Size(60,
                                                    20);
            this.startPressureInput.TabIndex = 0;
            this.startPressureInput.Value = 10D;
            this.startPressureInput.ValueChanged += doubleInput1_ValueChanged;
            // 
            // wizardPage3
            // 
            wizardPage3.AntiAlias = false;
            wizardPage3.Controls.Add(labelX8);
            wizardPage3.Controls.Add(labelX5);
            this.wizardPage3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));

            wizardPage3.HelpButtonVisible = DevComponents.DotNetBar.eWizardButtonState.False;
            wizardPage3.Location = new Point(7,
                                             72);
            wizardPage3.Name = "wizardPage3";
            wizardPage3.PageDescription = "a description";
            wizardPage3.PageTitle = "Set up VPM";
            wizardPage3.Size = new Size(454,
                                        240);
            this.wizardPage3.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.wizardPage3.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.wizardPage3.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            wizardPage3.TabIndex = 9;
            wizardPage3.BackButtonClick += wizardPage3_BackButtonClick;
            wizardPage3.NextButtonClick += wizardPage3_NextButtonClick;
            // 
            // labelX8
            // 
            this.labelX8.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX8.Font = new Font("Microsoft Sans Serif",
                                          10F,
                                          FontStyle.Regular,
                                          GraphicsUnit.Point,
                                          ((byte)(0)));
            labelX8.Location = new Point(120,
                                         102);
            labelX8.Name = "labelX8";
            labelX8.Size = new Size(260,
                                    23);
            labelX8.TabIndex = 3;
            this.labelX8.Text = "<b>4:</b> Press <b>Start</b>";
            // 
            // labelX5
            // 
            this.labelX5.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.labelX5.Font = new Font("Microsoft Sans Serif",
                                          10F,
                                          FontStyle.Regular,
                                          GraphicsUnit.Point,
                                          ((byte)(0)));
            labelX5.Location = new Point(120,
                                         64);
            labelX5.Name = "labelX5";
            labelX5.Size = new Size(260,
                                    23);
            labelX5.TabIndex = 0;
            this.labelX5.Text = "1: Raise gauge to 5";
            labelX5.WordWrap = true;
            // 
            // wizardPage4
            // 
            wizardPage4.AntiAlias = false;
            this.wizardPage4.BackButtonVisible = DevComponents.DotNetBar.eWizardButtonState.False;
            wizardPage4.Controls.Add(panelEx1);
            wizardPage4.Controls.Add(labelX9);
            this.wizardPage4.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));

            wizardPage4.HelpButtonVisible = DevComponents.DotNetBar.eWizardButtonState.False;
            wizardPage4.Location = new Point(7,
                                             72);
            wizardPage4.Name = "wizardPage4";
            wizardPage4.PageDescription = "Optional Description Text";
            wizardPage4.PageTitle = "Running Charge Analysis";
            wizardPage4.Size = new Size(454,
                                        240);
            this.wizardPage4.Style.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.wizardPage4.StyleMouseDown.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.wizardPage4.StyleMouseOver.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            wizardPage4.TabIndex = 10;
            wizardPage4.FinishButtonClick += wizardPage4_FinishButtonClick;
            wizardPage4.CancelButtonClick += wizardPage4_CancelButtonClick;
            // 
            // panelEx1
            // 
            this.panelEx1.CanvasColor = System.Drawing.SystemColors.Control;
            this.panelEx1.ColorSchemeStyle = DevComponents.DotNetBar.eDotNetBarStyle.StyleManagerControlled;
            panelEx1.Controls.Add(circularProgress1);
            
            this.panelEx1.Style.Alignment = System.Drawing.StringAlignment.Center;
            this.panelEx1.Style.BackColor1.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground;
            this.panelEx1.Style.BackColor2.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBackground2;
            this.panelEx1.Style.Border = DevComponents.DotNetBar.eBorderType.SingleLine;
            this.panelEx1.Style.BorderColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
            this.panelEx1.Style.CornerType = DevComponents.DotNetBar.eCornerType.Rounded;
            this.panelEx1.Style.ForeColor.ColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.ItemText;
            this.panelEx1.Style.GradientAngle = 90;
            panelEx1.Location = new Point(289,
                                          3);
            panelEx1.Name = "panelEx1";
            panelEx1.Size = new Size(150,
                                     220);
            panelEx1.TabIndex = 2;
            // 
            // circularProgress1
            // 
            this.circularProgress1.BackColor = System.Drawing.Color.Transparent;
            this.circularProgress1.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            circularProgress1.Location = new Point(45,
                                                   70);
            circularProgress1.Name = "circularProgress1";
            circularProgress1.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Donut;
            circularProgress1.Size = new Size(66,
                                              74);
            this.circularProgress1.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            circularProgress1.TabIndex = 1;
            // 
            // labelX9
            // 
            this.labelX9.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            labelX9.Location = new Point(63,
                                         39);
            labelX9.Name = "labelX9";
            labelX9.Size = new Size(200,
                                    133);
            labelX9.TabIndex = 0;
            labelX9.Text = "labelX9";
            // 
            // timer1
            // 
            timer1.Tick += timer1_Tick;
            // 
            // ChargeForm
            // 
            ClientSize = new Size(468,
                                  370);
            Controls.Add(wizard1);
            DoubleBuffered = true;
            FormBorderStyle = FormBorderStyle.Fixed3D;
            Icon = ((Icon)(resources.GetObject("$this.Icon")));
            MaximizeBox = false;
            Name = "ChargeForm";
            ShowInTaskbar = false;
            Text = "Charge Analysis Wizard";
            wizard1.ResumeLayout(false);
            wizardPage1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(timeIncrementInput)).EndInit();
            groupPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(pressureIncrementInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(endPressureInput)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(startPressureInput)).EndInit();
            wizardPage3.ResumeLayout(false);
            wizardPage4.ResumeLayout(false);
            panelEx1.ResumeLayout(false);
            ResumeLayout(false);
        }

        /// <summary>
        /// Signature of the parameterless start, pause/resume, cancel and stop notifications.
        /// </summary>
        public delegate void AnalysisEvent();

        /// <summary>
        /// Carries the pressure for the step that is starting, as raised from ContinuePressed.
        /// </summary>
        public delegate void PressureChangeEvent(double pressure);
    }
}
