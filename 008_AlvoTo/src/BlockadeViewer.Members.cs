using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using Nevron.GraphicsCore;
using SyvoVik;
using SyvoVik.aData;
using AlvoTo.Properties;
using Cassandra.Framework.Cryptography.Core;

namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        #region State

        /// <summary>
        /// The most data sets that may be open at once, over all groups.
        /// </summary>
        private const int N = 100;

        private bool _showWarnings;

        /// <summary>
        /// The zoomed view of the current record's raw trace, or null when it has none in its
        /// archive. LoadCurrentTraceZoom makes it.
        /// </summary>
        private SignalProcessor.TraceDetailView CurrentTraceZoom { get; set; }

        /// <summary>
        /// Changing it redraws the tree and the summary, which mark warnings only while it is set.
        /// Setting the current value does nothing.
        /// </summary>
        private bool ShowWarnings
        {
            get { return _showWarnings; }
            set
            {
                if (_showWarnings == value)
                {
                    return;
                }
                _showWarnings = value;
                if (DataRecordCount() > 0)
                {
                    RenderTree();
                    UpdateStats();
                }
            }
        }

        /// <summary>
        /// The dynamics settings (particle count or time period averages) are applied only when the
        /// target group has data to apply them to; while nothing is loaded, or while the controls
        /// are being created, their changes are ignored.
        /// </summary>
        private bool UpdateDynamics
        {
            get { return _targetAnalysisGroup != null && _targetAnalysisGroup.Data != null && _targetAnalysisGroup.Data.Count > 0; }
        }

        #endregion

        #region Main window

        /// <summary>
        /// The main window loses activation: the warnings flyout is closed, as when the viewer
        /// itself is deactivated.
        /// </summary>
        public void DeActivate()
        {
            flyout1.Close();
        }

        /// <summary>
        /// The main window has shown the viewer: it fills the main window's client area.
        /// </summary>
        public void Displayed()
        {
            WindowState = FormWindowState.Maximized;
        }

        #endregion

        #region Current record

        /// <summary>
        /// Makes record the current record of its group and brings the record views to it: the
        /// blockade grid, the sample details, the filter buttons, the summary and the trace plots.
        /// With ignorePositionChange the grid's position changes while it is rebound do not move
        /// the trace zoom.
        /// </summary>
        private void UpdateUItoNewrecord(BlockadeViewerRecord record, bool ignorePositionChange)
        {
            if (record == null)
            {
                return;
            }
            try
            {
                AnalysisGroup group = GetAnalysisGroup(record);
                if (group != null)
                {
                    ChangeAnalysisGroupTo(group);
                }
                _targetAnalysisGroup.CurrentRecord = record;
                _currentRecord = record;

                _ignoreblockadeDataUpdates = ignorePositionChange;
                // The old position may lie past the new list's end.
                blockadeDataStreamBindingSource.Position = 0;
                blockadeDataStreamBindingSource.DataSource = new BlockadeBindingList<Blockade>(record.EventRecord.DeData);
                saveRecordBindingSource.DataSource = record.EventRecord.DeSampleRecord;
                deBindingSource.DataSource = record;

                // The sample/calibration boxes and the filter buttons show the record's own state;
                // the filter button only applies a filter when it differs from the record.
                checkBoxX1.Checked = record.IsSample;
                checkBoxX2.Checked = !record.IsSample;
                invertFilterButton.Checked = record.EventRecord.DeFilterInverted;
                filterButton.Checked = record.EventRecord.DeFilterOn;

                UpdateStats(record, true);
                UpdateChartControlLabels();

                // The trace summary and zoom belong to the previous record.
                CurrentTraceSummary = null;
                if (CurrentTraceZoom != null)
                {
                    LoadCurrentTraceZoom();
                }
                UpdateTracePlots();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
            finally
            {
                _ignoreblockadeDataUpdates = false;
            }
        }

        #endregion

        #region Fractions

        /// <summary>
        /// Adds a concentration fraction to the current data set, or with editExisting edits the
        /// fraction chosen in the tree, in the data set that holds it.
        /// </summary>
        private void AddConcentrationFractionToCurrentDataSet(bool editExisting)
        {
            if (_targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null)
            {
                return;
            }
            if (editExisting)
            {
                EditExistingConcentrationFractionInDataSet(_targetAnalysisGroup, RecordOfEditFraction(), _currentEditFraction);
            }
            else
            {
                AddNewConcentrationFractionToDataSet(_targetAnalysisGroup, _targetAnalysisGroup.CurrentRecord);
            }
        }

        /// <summary>
        /// Adds a calibration fraction to the current data set, or with editExisting edits the
        /// fraction chosen in the tree, in the data set that holds it. A new fraction takes the
        /// place of the data set's earlier calibration fraction.
        /// </summary>
        private void AddCalibrationFractionToCurrentDataSet(bool editExisting)
        {
            if (_targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null)
            {
                return;
            }
            if (editExisting)
            {
                EditExistingCalibrationFractionInDataSet(_targetAnalysisGroup, RecordOfEditFraction(), _currentEditFraction);
                return;
            }

            BlockadeViewerRecord record = _targetAnalysisGroup.CurrentRecord;
            SaveRecord sample = record.EventRecord.DeSampleRecord;
            // The dialog starts from the calibration particles entered with the sample details.
            SizeFractionDialog dialog = new SizeFractionDialog(0, 0, sample.SrSize, sample.SrRawConcentration, sample.SrDilution);
            if (dialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }
            BlockadeFraction fraction = new BlockadeFraction($"Calibration Fraction[{dialog.LowerLimit:0},{dialog.UpperLimit:0}]")
            {
                FractionFilter = new BlockadeFilter
                {
                    BfMagnitude = new LimitTest
                    {
                        LtType = ComparisonType.CtLimits,
                        LtGreaterThan = dialog.LowerLimit,
                        LtLessThan = dialog.UpperLimit
                    }
                },
                FractionType = BlockadeFractionType.CalibrationSpike,
                ID = Guid.NewGuid(),
                CalibrationMode = dialog.CalibrationSize,
                CalibrationConcentration = dialog.Concentration,
                CalibrationDilution = dialog.Dilution
            };
            fraction.Update(record, record.EventRecord.DeCalibrated);
            if (record.Fractions == null)
            {
                record.Fractions = new List<BlockadeFraction>();
            }
            int existing = record.Fractions.FindIndex(item => item.FractionType == BlockadeFractionType.CalibrationSpike);
            if (existing >= 0)
            {
                record.Fractions[existing] = fraction;
            }
            else
            {
                record.Fractions.Add(fraction);
            }
            record.EventRecord.DeModified = true;
            _targetAnalysisGroup.ContainsModifiedData = true;
            RenderTree(recordChanged: false);
        }

        /// <summary>
        /// The data set of the target group holding the fraction chosen in the tree; the current
        /// record when none does.
        /// </summary>
        private BlockadeViewerRecord RecordOfEditFraction()
        {
            return _targetAnalysisGroup.Data.FirstOrDefault(record => record.Fractions != null && record.Fractions.Contains(_currentEditFraction))
                   ?? _targetAnalysisGroup.CurrentRecord;
        }

        #endregion

        #region Raw data

        /// <summary>
        /// True when the record's raw recording is in the archive it is processed from: the
        /// record's own archive in the first group, the group's archive otherwise. The recording
        /// is found by name in the archive's raw data folder, as the file processor looks for it.
        /// </summary>
        private bool VerifyRawDataFileExists(BlockadeViewerRecord record, AnalysisGroup group)
        {
            if (record == null || group == null)
            {
                return false;
            }
            string archive = group == _analysisGroups[0] ? record.ArchiveFile : group.FileName;
            SaveRecord sample = record.EventRecord.DeSampleRecord;
            string rawFile = sample.RawFile;
            if (string.IsNullOrEmpty(rawFile))
            {
                rawFile = !string.IsNullOrEmpty(sample.SrFileName) && sample.SrFileName.Trim().EndsWith("vcax")
                    ? sample.SrFileName.Trim()
                    : Path.ChangeExtension(record.EventRecord.DeFileName ?? "", ".irbd");
            }
            // The stored name may carry a Windows folder, so both separators are cut off.
            string name = rawFile.Substring(rawFile.LastIndexOfAny(new[] { '\\', '/' }) + 1);
            return !string.IsNullOrEmpty(archive) && name.Length > 0
                   && Archive.IDFS.FileExists(archive, Path.Combine(Archive.IDFS.RawDataDirectory, name));
        }

        /// <summary>
        /// True when the group has data sets and every one of them has its raw recording.
        /// </summary>
        private bool VerfiyAllRawDataFilesExist(AnalysisGroup group)
        {
            return group != null && group.Data != null && group.Data.Count > 0
                   && group.Data.All(record => VerifyRawDataFileExists(record, group));
        }

        #endregion

        #region Signatures

        /// <summary>
        /// True when the group's file holds no signature, or holds one whose code matches the
        /// group and the signature entries, so that no entry was changed, added or taken from
        /// another group.
        /// </summary>
        private bool VerifySignature(AnalysisGroup analysisGroup)
        {
            Signature signature = GetSignature(analysisGroup);
            return signature == null || signature.Code == SignatureCode(analysisGroup, signature);
        }

        /// <summary>
        /// The code a signature carries: a hash of the group's ID and of every entry (user, type,
        /// notes and time).
        /// </summary>
        private static string SignatureCode(AnalysisGroup analysisGroup, Signature signature)
        {
            var text = new StringBuilder(analysisGroup.ID.ToString());
            foreach (SignatureITem item in signature.Signatures ?? new List<SignatureITem>())
            {
                text.Append('|').Append(item.UserID).Append('|').Append(item.UserName).Append('|').Append(item.Type)
                    .Append('|').Append(item.Notes).Append('|').Append(item.Time.Ticks);
            }
            return HashBuilder.Create(HashAlgorithmType.ShaManaged).ComputeHash(text.ToString());
        }

        /// <summary>
        /// Signs the group: the signing form shows the earlier signatures and takes the user's
        /// credentials, role and notes. A signature is added only when the credentials are the
        /// logged-in user's; it is written to the group's file with a new code and audited.
        /// </summary>
        private void ShowSignForm(AnalysisGroup analysisGroup)
        {
            Signature signature = GetSignature(analysisGroup) ?? new Signature();
            if (signature.Signatures == null)
            {
                signature.Signatures = new List<SignatureITem>();
            }
            using (var form = new Part11.SignForm(analysisGroup, Login.UserName, signature, Login.UserRole == AlvoTo.Part11.Login.Roles.Manager))
            {
                if (form.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                if (!CredentialsAreLogin(form.InputUid, form.Inputppwd))
                {
                    MessageBoxEx.Show("Incorrect UserID/Password details, the file has not been signed",
                        "Incorrect Password", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    Audit.WriteEvent(Login.UserID, DateTime.Now, "incorrect signature when user attempted to sign data file", "data", analysisGroup.ID);
                    return;
                }
                signature.Signatures.Add(new SignatureITem
                {
                    UserID = Login.UserID,
                    UserName = Login.UserName,
                    Type = form.Type,
                    Notes = form.Notes,
                    Time = form.TimeStamp
                });
                signature.Code = SignatureCode(analysisGroup, signature);
                // The group takes the signature only when it was written to the file.
                SetSignature(analysisGroup, signature);
                if (analysisGroup.Signatures != signature)
                {
                    MessageBoxEx.Show("The data file could not be signed", "Sign", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                Audit.WriteEvent(Login.UserID, DateTime.Now, "Data File signed: " + form.Type, "data", analysisGroup.ID);
            }
        }

        /// <summary>
        /// True when the user ID and password are the logged-in user's: a Windows login is checked
        /// against the machine's accounts, any other login against the stored password hash.
        /// </summary>
        private bool CredentialsAreLogin(string userId, string password)
        {
            if (Login == null || string.IsNullOrEmpty(userId) || string.IsNullOrEmpty(password))
            {
                return false;
            }
            try
            {
                if (Login.WindowsLogin)
                {
                    using (var context = new System.DirectoryServices.AccountManagement.PrincipalContext(System.DirectoryServices.AccountManagement.ContextType.Machine))
                    {
                        return userId.Equals(Path.GetFileName(Login.UserID)) && context.ValidateCredentials(userId, password);
                    }
                }
                return userId == Login.UserID && Login.Password == HashBuilder.Create(HashAlgorithmType.ShaManaged).ComputeHash(password);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Checks the group's signatures, marks the group verified or not, audits the check and
        /// shows its result with the signatures found.
        /// </summary>
        private void ShowVerifyForm(AnalysisGroup analysisGroup)
        {
            Signature signature = GetSignature(analysisGroup);
            bool signed = signature != null && signature.Signatures != null && signature.Signatures.Count > 0;
            analysisGroup.Verified = signed && signature.Code == SignatureCode(analysisGroup, signature);
            string result = !signed ? "The data file holds no signatures"
                : analysisGroup.Verified ? "The data file's signatures are valid" : "The data file's signatures are not valid";
            Audit.WriteEvent(Login.UserID, DateTime.Now, "Signature verification: " + result, "data", analysisGroup.ID);

            var text = new StringBuilder(result);
            if (signed)
            {
                text.AppendLine().AppendLine();
                foreach (SignatureITem item in signature.Signatures)
                {
                    text.AppendLine($"{item.Type}: {item.UserName} ({item.UserID}) {item.Time}");
                }
            }
            MessageBoxEx.Show(this, text.ToString(), "Verify Signatures", MessageBoxButtons.OK,
                analysisGroup.Verified || !signed ? MessageBoxIcon.Information : MessageBoxIcon.Warning);
        }

        #endregion

        #region Reports

        /// <summary>
        /// Puts the data set's warnings, numbered as in the tree's warnings popup, into the
        /// report's "Warnings" parameter; it stays empty while warnings are not shown.
        /// </summary>
        private void SetWarnings(BlockadeViewerRecord data, FastReport.Report report)
        {
            report.SetParameterValue("Warnings", ShowWarnings ? string.Join(Environment.NewLine, Warnings(data).Select((warning, i) => $"{i + 1}: {warning}")) : "");
        }

        /// <summary>
        /// The group report's "Warnings" parameter: the warnings of each plotted data set of the
        /// group, after its label.
        /// </summary>
        private void SetGroupWarnings(FastReport.Report report)
        {
            var lines = new List<string>();
            if (ShowWarnings && _targetAnalysisGroup != null)
            {
                foreach (BlockadeViewerRecord record in _targetAnalysisGroup.Data.Where(record => record.EventRecord.DePlot))
                {
                    lines.AddRange(Warnings(record).Select(warning => record.EventRecord.DeLabel + ": " + warning));
                }
            }
            report.SetParameterValue("Warnings", string.Join(Environment.NewLine, lines));
        }

        /// <summary>
        /// The sample's own warnings, then one line when any of a sample's calibration files has
        /// warnings.
        /// </summary>
        private static List<string> Warnings(BlockadeViewerRecord record)
        {
            var warnings = new List<string>();
            if (record.EventRecord.DeSampleRecord.Warnings != null)
            {
                warnings.AddRange(record.EventRecord.DeSampleRecord.Warnings);
            }
            if (record.IsSample && record.EventRecord.DeCalibrationFiles != null
                && record.EventRecord.DeCalibrationFiles.Any(file => file.DeSampleRecord.Warnings != null && file.DeSampleRecord.Warnings.Count > 0))
            {
                warnings.Add("Calibration File Warning");
            }
            return warnings;
        }

        #endregion

        #region Images

        /// <summary>
        /// The clipboard image format chosen in the graph settings; BMP when the setting is unknown.
        /// </summary>
        private INImageFormat CopyImageFormat()
        {
            switch (Settings.Default.ImageExportFormat)
            {
                case "PNG":
                    return new NPngImageFormat();
                case "JPG":
                    return new NJpegImageFormat { Quality = 90 };
                case "GIF":
                    return new NGifImageFormat();
                case "TIFF":
                    return new NTiffImageFormat();
                case "EMF":
                    return new NEmfImageFormat();
                default:
                    return new NBitmapImageFormat();
            }
        }

        #endregion

        #region Particle rate plot

        /// <summary>
        /// Builds the particle rate chart like the mean size rate chart: the arrival time of each
        /// particle against its count, one point series per plotted record. An empty group leaves
        /// the control cleared with no chart.
        /// </summary>
        private void InitialiseParticleRatePlot()
        {
            try
            {
                if (ParticleRateStyle == null)
                {
                    MakeSureGroupChartStylesAreNotNull(_targetAnalysisGroup);
                }
                if (_particleRatePlot == null)
                {
                    _particleRatePlot = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_particleRatePlot, genericChartContextMenu);
                    _particleRatePlotPrintManager = new NPrintManager(_particleRatePlot.Document);
                    _particleRatePlotPrintManager.PageSettings.Landscape = true;
                    _particleRatePlot.MouseDown += ChartMouseDown;
                }
                try
                {
                    _particleRatePlot.Charts.Clear();
                    _particleRatePlot.Panels.Clear();
                    _particleRatePlot.Settings.JitterMode = JitterMode.Enabled;
                    _particleRatePlot.Settings.JitteringSteps = 4;
                }
                catch
                {
                    _particleRatePlot = new NChartControl();
                    plotContextMenu.SetContextMenuEx(_particleRatePlot, genericChartContextMenu);
                    _particleRatePlotPrintManager = new NPrintManager(_particleRatePlot.Document);
                    _particleRatePlotPrintManager.PageSettings.Landscape = true;
                    _particleRatePlot.MouseDown += ChartMouseDown;
                }
                if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1)
                {
                    return;
                }

                var particleRateChart = new NCartesianChart { BoundsMode = Settings.Default.MaintainChartAspectRatio ? BoundsMode.Fit : BoundsMode.Stretch, Dock = DockStyle.Fill, Margins = new NMarginsL(10, 20, 10, 10) };
                ConfigureRatePlotXAxis(particleRateChart, ParticleRateStyle, "Time (s)");
                ConfigureRatePlotYAxis(particleRateChart, ParticleRateStyle, "Particle Count");
                SetupLegend(_particleRatePlot, particleRateChart);
                _particleRatePlot.Panels.Add(particleRateChart);
                ConfigureParticleRatePlotSeries(particleRateChart);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        #endregion

        #region Axes

        /// <summary>
        /// The X axis of a histogram. allowMinToZero is false for values that may be negative
        /// (zeta potential), whose axis is never pinned at zero.
        /// </summary>
        private void ConfigureHistogramXAxis(NCartesianChart chart, ChartStyle chartStyle, string axisTitle, bool allowMinToZero = true)
        {
            ConfigureAxis(chart, StandardAxis.PrimaryX, chartStyle?.XAxis, axisTitle, allowMinToZero);
        }

        /// <summary>
        /// The Y axis of a histogram, titled and formatted for the Y axis mode, from zero up.
        /// </summary>
        private void ConfigureHistogramYAxis(NCartesianChart chart, ChartStyle chartStyle)
        {
            string axisTitle;
            switch (HistogramYAxisMode)
            {
                case YAxisMode.Concentration:
                    axisTitle = "Concentration (particles/mL)";
                    break;
                case YAxisMode.Count:
                    axisTitle = "Frequency";
                    break;
                default:
                    axisTitle = "Population %";
                    break;
            }
            NNumericScaleConfigurator yScale = ConfigureAxis(chart, StandardAxis.PrimaryY, chartStyle?.YAxis, axisTitle, true);
            yScale.UseOrigin = true;
            if (HistogramYAxisMode == YAxisMode.Concentration)
            {
                // Concentrations span many orders of magnitude, for example 3.20E+08.
                yScale.LabelValueFormatter = new Nevron.Dom.NNumericValueFormatter("0.00E+00");
            }
        }

        private void ConfigureScatterXAxis(NCartesianChart chart, ChartStyle chartStyle, string axisTitle)
        {
            ConfigureAxis(chart, StandardAxis.PrimaryX, chartStyle?.XAxis, axisTitle, true);
        }

        /// <summary>
        /// The Y axis of a scatter plot; with allowMinToZero false it is never pinned at zero.
        /// </summary>
        private void ConfigureScatterYAxis(NCartesianChart chart, ChartStyle chartStyle, string axisTitle, bool allowMinToZero)
        {
            ConfigureAxis(chart, StandardAxis.PrimaryY, chartStyle?.YAxis, axisTitle, allowMinToZero);
        }

        private void ConfigureTracePlotXAxis(NCartesianChart chart, ChartStyle chartStyle, string axisTitle)
        {
            ConfigureAxis(chart, StandardAxis.PrimaryX, chartStyle?.XAxis, axisTitle, true);
        }

        private void ConfigureTracePlotYAxis(NCartesianChart chart, ChartStyle chartStyle, string axisTitle)
        {
            ConfigureAxis(chart, StandardAxis.PrimaryY, chartStyle?.YAxis, axisTitle, true);
        }

        private void ConfigureRatePlotXAxis(NCartesianChart chart, ChartStyle chartStyle, string axisTitle)
        {
            ConfigureAxis(chart, StandardAxis.PrimaryX, chartStyle?.XAxis, axisTitle, true);
        }

        private void ConfigureRatePlotYAxis(NCartesianChart chart, ChartStyle chartStyle, string axisTitle)
        {
            ConfigureAxis(chart, StandardAxis.PrimaryY, chartStyle?.YAxis, axisTitle, true);
        }

        /// <summary>
        /// Gives the chart's axis a linear scale (logarithmic when the style asks for it) with a
        /// dotted grid on the back wall and the title, then applies the axis style when there is
        /// one: a custom range is shown exactly, an automatic linear range starts at zero when the
        /// style sets its minimum to zero (and allowMinToZero), the title and label fonts and the
        /// title position are applied, and a Y axis gets interlaced beige strips unless its
        /// background is blank.
        /// </summary>
        private static NNumericScaleConfigurator ConfigureAxis(NCartesianChart chart, StandardAxis axisId, CSAxis axisStyle, string axisTitle, bool allowMinToZero)
        {
            NAxis axis = chart.Axis(axisId);
            bool log = axisStyle != null && axisStyle.Log;
            NNumericScaleConfigurator scale = log ? (NNumericScaleConfigurator)new NLogarithmicScaleConfigurator() : new NLinearScaleConfigurator();
            scale.Title.Text = axisTitle;
            axis.ScaleConfigurator = scale;
            scale.MajorGridStyle.SetShowAtWall(ChartWallType.Back, true);
            scale.MajorGridStyle.LineStyle.Pattern = LinePattern.Dot;
            scale.InnerMajorTickStyle.Visible = false;

            if (axisStyle == null)
            {
                return scale;
            }
            if (!axisStyle.AutoRange)
            {
                axis.View = new NRangeAxisView(new NRange1DD(axisStyle.CustomMin, axisStyle.CustomMax), true, true);
                scale.RoundToTickMin = false;
                scale.RoundToTickMax = false;
            }
            else if (allowMinToZero && axisStyle.SetMinToZero && !log)
            {
                axis.View = new NRangeAxisView(new NRange1DD(0, 1), true, false);
            }
            if (axisStyle.TextStyle != null)
            {
                scale.Title.TextStyle = axisStyle.TextStyle;
            }
            if (axisStyle.LabelTextStyle != null)
            {
                scale.LabelStyle.TextStyle = axisStyle.LabelTextStyle;
            }
            switch (axisStyle.Position)
            {
                case (int)AxisLayoutAlignment.Near:
                    scale.Title.ContentAlignment = System.Drawing.ContentAlignment.MiddleLeft;
                    scale.Title.RulerAlignment = HorzAlign.Left;
                    break;
                case (int)AxisLayoutAlignment.Center:
                    scale.Title.ContentAlignment = System.Drawing.ContentAlignment.MiddleCenter;
                    scale.Title.RulerAlignment = HorzAlign.Center;
                    break;
                case (int)AxisLayoutAlignment.Far:
                    scale.Title.ContentAlignment = System.Drawing.ContentAlignment.MiddleRight;
                    scale.Title.RulerAlignment = HorzAlign.Right;
                    break;
            }
            if (axisId == StandardAxis.PrimaryY && axisStyle.DisplayBackground)
            {
                var strip = new NScaleStripStyle(new NColorFillStyle(System.Drawing.Color.Beige), null, true, 0, 0, 1, 1) { Interlaced = true };
                strip.SetShowAtWall(ChartWallType.Back, true);
                strip.SetShowAtWall(ChartWallType.Left, true);
                scale.StripStyles.Add(strip);
            }
            return scale;
        }

        #endregion
    }
}
