/*
 * Handles the blockade viewer form's menu, button and input events: adding concentration
 * fractions, toggling and inverting the grid filter, processing and calibrating data, editing
 * chart fonts, copying statistics, and opening verify, seal and report forms. Most handlers act on
 * _targetAnalysisGroup and its CurrentRecord. When they change data they set the record's
 * DeModified and the group's ContainsModifiedData flags, then redraw with UpdateGraphs and
 * RenderTree. The _ignoreGraphSettingsChanges and _ignoreSaveRecordChanges flags make the matching
 * handlers return without effect. Usage is reported only when the CollectImprovementData setting
 * is on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace AlvoTo {
    public partial class BlockadeViewer : DevComponents.DotNetBar.Office2007Form {
        /// <summary>
        /// Nothing changes unless the dialog returns OK. One filter is built and cloned into a
        /// ConcentrationSizeFraction. The fraction goes to every plotted record of the same kind
        /// (calibration or not) when ApplyToAll is set, and to the given record as well when it is
        /// unplotted or ApplyToAll is off.
        /// </summary>
        private void AddNewConcentrationFractionToDataSet(SyvoVik.AnalysisGroup analysisGroup, SyvoVik.BlockadeViewerRecord record) {
            // calSample picks the property that gets the limits (magnitude for calibration
            // records, size otherwise) and the kind of records that ApplyToAll reaches.
            bool calSample = record.EventRecord.DeSampleRecord.SrType == SyvoVik.SaveRecordType.Calibration;
            bool isBelvoniaSample = record.EventRecord.DeSampleRecord.DeviceType == SyvoVik.DeviceType.Qmicro;
            ConcentrationFractionDialog dialog = new ConcentrationFractionDialog(calSample, isBelvoniaSample);
            // The Guid is created once per call, so every fraction made here, across all datasets,
            // carries the same ID.
            Guid guid = Guid.NewGuid();
            if (dialog.ShowDialog(this) == DialogResult.OK) {
                SyvoVik.BlockadeFilter filter = new SyvoVik.BlockadeFilter();
                if (calSample) {
                    // The dialog limits become the bounds of a CtLimits test. For example, lower
                    // 10 and upper 50 give LtGreaterThan = 10 and LtLessThan = 50 on BfMagnitude.
                    filter.BfMagnitude = new SyvoVik.aData.LimitTest { LtType = SyvoVik.aData.ComparisonType.CtLimits, LtGreaterThan = dialog.LowerLimit, LtLessThan = dialog.UpperLimit };
                } else {
                    filter.BfSize = new SyvoVik.aData.LimitTest { LtType = SyvoVik.aData.ComparisonType.CtLimits, LtGreaterThan = dialog.LowerLimit, LtLessThan = dialog.UpperLimit };
                }
                bool didChange = false;
                // The "0" format rounds each limit to a whole number. For example, limits 12.6 and
                // 80.2 give the name "Concentration Fraction[13,80]".
                string name = $"Concentration Fraction[{dialog.LowerLimit:0},{dialog.UpperLimit:0}]";
                if (dialog.ApplyToAll) {
                    // Calibration status is taken once for all plot files and passed to every
                    // Update in the loop. The single-record path below uses that record's own
                    // DeCalibrated flag instead.
                    bool isCalibrated = AllPlotFilesCalibrated();
                    // The predicate keeps plotted datasets whose calibration type equals
                    // calSample. A calibration record therefore spreads its fraction only to other
                    // plotted calibration records, and a sample record only to other plotted
                    // samples.
                    foreach (SyvoVik.BlockadeViewerRecord dataset in analysisGroup.Data.Where(dataset => { return dataset.EventRecord.DePlot && (dataset.EventRecord.DeSampleRecord.SrType == SyvoVik.SaveRecordType.Calibration) == calSample; })) {
                        if (dataset.Fractions == null) {
                            dataset.Fractions = new List<SyvoVik.BlockadeFraction>();
                        }
                        // Each dataset gets its own BlockadeFraction object, built from
                        // filter.Clone() rather than from filter itself.
                        SyvoVik.BlockadeFraction fraction = new SyvoVik.BlockadeFraction(name) { FractionFilter = filter.Clone(), FractionType = SyvoVik.BlockadeFractionType.ConcentrationSizeFraction, ID = guid };
                        fraction.Update(dataset, isCalibrated);
                        bool replaced = false;
                        // Only the first existing ConcentrationSizeFraction is replaced, and the
                        // loop stops there. If none exists, the new fraction is appended, so
                        // repeated calls do not add more than one per dataset.
                        for (int i = 0; i < dataset.Fractions.Count; i++) {
                            if (dataset.Fractions[i].FractionType == SyvoVik.BlockadeFractionType.ConcentrationSizeFraction) {
                                dataset.Fractions[i] = fraction;
                                replaced = true;
                                break;
                            }
                        }
                        if (!replaced) {
                            dataset.Fractions.Add(fraction);
                        }
                        dataset.EventRecord.DeModified = true;
                        // Concentration values are cleared on every dataset whose fraction
                        // changed.
                        ClearConcentrationValues(dataset);
                        didChange = true;
                    }
                }
                // With ApplyToAll on and the record plotted, the loop above covers the record if
                // it belongs to analysisGroup.Data. This branch handles the other cases, including
                // an unplotted record that the loop's DePlot test excluded.
                if (!dialog.ApplyToAll || !record.EventRecord.DePlot) {
                    if (record.Fractions == null) {
                        record.Fractions = new List<SyvoVik.BlockadeFraction>();
                    }
                    SyvoVik.BlockadeFraction fraction = new SyvoVik.BlockadeFraction(name) { FractionFilter = filter.Clone(), FractionType = SyvoVik.BlockadeFractionType.ConcentrationSizeFraction, ID = guid };
                    // The fraction is updated against _targetAnalysisGroup.CurrentRecord, using
                    // record's calibration flag, before it is stored in record.Fractions.
                    fraction.Update(_targetAnalysisGroup.CurrentRecord, record.EventRecord.DeCalibrated);
                    bool replaced = false;
                    for (int i = 0; i < record.Fractions.Count; i++) {
                        if (record.Fractions[i].FractionType == SyvoVik.BlockadeFractionType.ConcentrationSizeFraction) {
                            record.Fractions[i] = fraction;
                            replaced = true;
                            break;
                        }
                    }
                    if (!replaced) {
                        record.Fractions.Add(fraction);
                    }
                    record.EventRecord.DeModified = true;
                    didChange = true;
                    ClearConcentrationValues(record);
                }
                // Group-level marking and the redraw happen only if at least one dataset received
                // a fraction. For example, ApplyToAll with no matching datasets and a plotted
                // record leaves everything untouched.
                if (didChange) {
                    analysisGroup.ContainsModifiedData = true;
                    UpdateGraphs();
                    RenderTree(false);
                }
            }
        }

        private void advTree1_Click(object sender, EventArgs e) {

        }

        private void advTree1_Resize(object sender, EventArgs e) {
            advTree1.Refresh();
        }

        /// <summary>
        /// Copies the setting from AnalysisSettingsForm into the form's ShowWarnings and saves it
        /// to user settings at once, so it persists across sessions.
        /// </summary>
        private void analysisSettingsForm_OnShowWarningsChanged() {
            ShowWarnings = AnalysisSettingsForm.ShowWarnings;
            Properties.Settings.Default.ShowWarnings = ShowWarnings;
            Properties.Settings.Default.Save();
        }
        private void ArchiveGroupButtonClick(object sender, EventArgs e) {
            // The audit entry is written after ArchiveGroup returns and records the group's ID
            // under the "data" category.
            ArchiveGroup(_targetAnalysisGroup);
            Audit.WriteEvent(Login.UserID, DateTime.Now, "Archived Analysis Group", "data", _targetAnalysisGroup.ID);
            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.ArchiveDataGroup.ToString());
            }
        }

        private void blankBackgroundCheckbox_CheckedChanged(object sender, EventArgs e) {
            // Returns without effect while _ignoreGraphSettingsChanges is set.
            if (_ignoreGraphSettingsChanges) {
                return;
            }
            UpdateGroupYAxisBlankBackground(_targetAnalysisGroup, blankBackgroundCheckbox.Checked);
            // The background change is applied even to a signed group, but only an unsigned group
            // is flagged as holding modified data.
            if (!_targetAnalysisGroup.Signed) {
                _targetAnalysisGroup.ContainsModifiedData = true;
            }
            UpdateGraphs();
            RenderTree(false);
            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.EditGraphCustomization.ToString());
            }
        }

        private void blockadeDataStreamBindingSource_CurrentChanged(object sender, EventArgs e) {

        }

        private void BlockadeViewer_Click(object sender, EventArgs e) {

        }

        private void BlockadeViewer_Deactivate(object sender, EventArgs e) {
            // The flyout is closed whenever the form loses activation. BlockadeViewer_MouseLeave
            // closes it the same way.
            flyout1.Close();
        }

        private void BlockadeViewer_Load(object sender, EventArgs e) {
            // The panel is first scrolled to bring the investigation text box into view, then its
            // vertical scroll is forced back to 0, so the panel opens at the top.
            superTabControlPanel4.ScrollControlIntoView(sampleDetailsInvestigationTextBox);
            superTabControlPanel4.VerticalScroll.Value = 0;
            superTabControl2.SelectedTab = superTabItem3;
            // The data binding sources start in their blank state until data is loaded.
            SetToBlankBDFBS();
        }

        private void BlockadeViewer_MouseLeave(object sender, EventArgs e) {
            flyout1.Close();
        }

        /// <summary>
        /// Copies the whole sample grid to the clipboard, tab-separated. It does nothing when there
        /// is no bound current save record.
        /// </summary>
        private void buttonItem1_Click(object sender, EventArgs e) {
            if (saveRecordBindingSource == null) {
                return;
            }
            if (saveRecordBindingSource.Current == null) {
                return;
            }
            superGridControl1.SuspendLayout();
            superGridControl1.PrimaryGrid.GetSelectedRows();
            // Every row is selected so CopySelectedCellsToClipboard takes the entire grid. The
            // selection is then cleared and only the active row is reselected, leaving the user's
            // view on one row.
            superGridControl1.PrimaryGrid.SelectAll();
            superGridControl1.PrimaryGrid.CopySelectedCellsToClipboard(true, false, '\t', false, true);
            superGridControl1.PrimaryGrid.ClearAll();
            superGridControl1.PrimaryGrid.ActiveRow.IsSelected = true;
            superGridControl1.ResumeLayout(true);
            superGridControl1.Refresh();

            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.CopyInformationForSample.ToString());
            }
        }

        /// <summary>
        /// Sets the menu state each time the popup opens. For a signed group, buttons 101, 103 and
        /// 104 are disabled and the method returns early, so the visibility and text of
        /// buttonItem96 and buttonItem97 stay as they were.
        /// </summary>
        private void buttonItem100_PopupOpen(object sender, DevComponents.DotNetBar.PopupOpenEventArgs e) {
            exportRawDataButton.Enabled = true;
            if (_targetAnalysisGroup.Signed) {
                buttonItem101.Enabled = buttonItem103.Enabled = buttonItem104.Enabled = false;
                return;
            } else {
                buttonItem101.Enabled = buttonItem103.Enabled = buttonItem104.Enabled = true;
                buttonItem13.Enabled = true;
                // buttonItem13 is enabled only while the group holds no unsaved modifications.
                if (_targetAnalysisGroup.ContainsModifiedData) {
                    buttonItem13.Enabled = false;
                }
                // buttonItem101 is enabled only for the first analysis group. It and raw-data
                // export are both disabled when the current record is modified.
                buttonItem101.Enabled = _targetAnalysisGroup == _analysisGroups[0];
                if (_targetAnalysisGroup.CurrentRecord.EventRecord.DeModified) {
                    exportRawDataButton.Enabled = buttonItem101.Enabled = false;
                }
            }
            // Outside _alpha mode, buttonItem96 shows only for sample records. In _alpha mode it
            // always shows, and its caption switches between "Concentration Fraction" and
            // "Fraction" by record type.
            if (!_alpha) {
                if (_targetAnalysisGroup.CurrentRecord.IsSample) {
                    buttonItem96.Visible = true;
                    buttonItem97.Visible = false;
                } else {
                    buttonItem96.Visible = buttonItem97.Visible = false;
                }
            } else {
                buttonItem96.Visible = true;
                buttonItem97.Visible = false;
                if (_targetAnalysisGroup.CurrentRecord.IsSample) {
                    buttonItem96.Text = "Concentration Fraction";
                } else {
                    buttonItem96.Text = "Fraction";
                }
            }
        }

        private void buttonItem107_Click(object sender, EventArgs e) {

        }

        private void buttonItem107_PopupOpen(object sender, DevComponents.DotNetBar.PopupOpenEventArgs e) {
            // The stitched histogram needs every plot file calibrated for concentration and at
            // least two plots. With a single plot the button stays disabled.
            buttonItem108.Enabled = AllPlotFilesCalibratedConcentration() && (PlotCount() > 1);
        }

        private void buttonItem108_Click(object sender, EventArgs e) {
            ShowStitchedSizeHistogram();

            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.LaunchStitchedHistogram.ToString());
            }
        }

        private void buttonItem109_Click(object sender, EventArgs e) {
            SaveImage(CurrentEditChart);

            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.Save.ToString());
            }
        }

        private void buttonItem110_Click(object sender, EventArgs e) {
            CopyCurrentEditChart();

            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.Save.ToString());
            }
        }

        private void buttonItem111_Click(object sender, EventArgs e) {
            PrintCurrentEditChart();

            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.Print.ToString());
            }
        }

        private void buttonItem112_Click(object sender, EventArgs e) {
            PrintPreviewCurrentEditChart();

            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.Print.ToString());
            }
        }

        private void buttonItem113_Click(object sender, EventArgs e) {
            PrintSetupCurrentEditChart();

            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.Print.ToString());
            }
        }

        private void buttonItem114_Click(object sender, EventArgs e) {
            PageSetupCurrentEditChart();

            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.Print.ToString());
            }
        }

        private void buttonItem116_Click(object sender, EventArgs e) {
            // The current unprocessed record is removed. The position-changed handler is then
            // called directly with null event args so dependent controls follow the new position.
            unprocessedRecordBindingSource.RemoveCurrent();
            unprocessedRecordBindingSource.ResetBindings(false);
            unprocessedRecordBindingSource_PositionChanged(this, null);
            // If any processed records or unprocessed files remain, the data views refresh.
            // Otherwise the form returns to its blank binding state.
            if (DataRecordCount() > 0 || _unprocessedFiles.Count > 0) {
                DataChanged();
            } else {
                SetToBlankBDFBS();
            }
            RenderTree(true);
            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.RemoveFilesFromSet.ToString());
            }
        }

        private void buttonItem118_Click(object sender, EventArgs e) {

        }

        private void buttonItem13_Click(object sender, EventArgs e) {
            // Only toggles invertFilterButton.Checked. buttonItem13_CheckedChanged reads that
            // checked state to do the inversion work.
            invertFilterButton.Checked = !invertFilterButton.Checked;
        }

        private void buttonItem13_CheckedChanged(object sender, EventArgs e) {
            // The inversion is applied first, then the views are updated and the filter-dependent
            // values reset, and the tree is re-rendered last so it shows the reset values.
            FilterInverted(invertFilterButton.Checked);
            UpdateViews();
            ResetFilterDependentValues();
            RenderTree(true);
        }

        /// <summary>
        /// Reprocesses only the current record, and only if its raw data file passes
        /// VerifyRawDataFileExists. A failed check is written to the audit log under the record's
        /// SrGuid and shown as an error. Usage is reported in both cases, and any exception goes to
        /// HandleError.
        /// </summary>
        private void buttonItem13_Click_1(object sender, EventArgs e) {
            try {
                if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null) {
                    if (VerifyRawDataFileExists(_targetAnalysisGroup.CurrentRecord, _targetAnalysisGroup)) {
                        ProcessGroup(_targetAnalysisGroup, _targetAnalysisGroup.CurrentRecord);
                    } else {
                        Audit.WriteEvent(Login.UserID, DateTime.Now, "File validation failed while attempting to process", "validation error", _targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleRecord.SrGuid);

                        DevComponents.DotNetBar.MessageBoxEx.Show("This archive does not contain a valid raw data file set", "invalid raw data", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    if (Properties.Settings.Default.CollectImprovementData) {
                        SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.ProcessData.ToString());
                    }
                }
            } catch (Exception ex) {
                HandleError("", ex, false);
            }
        }

        private void buttonItem14_Click(object sender, EventArgs e) {
            // The clipboard text is the record label, a tab, then the statistics row from
            // GetExcelString with tab separators. It pairs with buttonItem93_Click, which copies
            // the matching header.
            Clipboard.SetText(_targetAnalysisGroup.CurrentRecord.EventRecord.DeLabel + "\t" + _targetAnalysisGroup.CurrentRecord.EventRecord.DeStatistics.GetExcelString("\t", true), TextDataFormat.Text);
            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.CopyAllPlotStatistics.ToString());
            }
        }

        /// <summary>
        /// Keeps only events whose BlockadeBias is within 0.006 of 0.86 in every dataset of the
        /// group. For example, 0.865 stays (difference 0.005) and 0.87 is removed (difference
        /// 0.01).
        /// </summary>
        private void buttonItem15_Click(object sender, EventArgs e) {
            foreach (SyvoVik.BlockadeViewerRecord dataset in _targetAnalysisGroup.Data) {
                // The loop runs from the last index down, so RemoveAt does not shift an unvisited
                // element into the index just checked.
                for (int i = dataset.EventRecord.DeData.Count - 1; i >= 0; i--) {
                    if (Math.Abs(dataset.EventRecord.DeData[i].BlockadeBias - .86) > .006) {
                        dataset.EventRecord.DeData.RemoveAt(i);
                    }
                }
                // After filtering, the statistics' bias range is set to 0.86 at both ends to match
                // the retained data.
                dataset.EventRecord.DeStatistics.BsMinBias = .86;
                dataset.EventRecord.DeStatistics.BsMaxBias = .86;
                dataset.EventRecord.DeModified = true;
            }
            _targetAnalysisGroup.ContainsModifiedData = true;
        }

        private void buttonItem59_Click_1(object sender, EventArgs e) {
            // Verification is refused for the first analysis group and for any group with unsaved
            // modifications. buttonItem91_Click and buttonItem97_Click_1 use the same guard.
            if (_targetAnalysisGroup == _analysisGroups[0] || _targetAnalysisGroup.ContainsModifiedData) {
                return;
            }
            ShowVerifyForm(_targetAnalysisGroup);
        }

        /// <summary>
        /// Flips filterButton and reports FilterOn or FilterOff according to its new state. It does
        /// nothing without a bound current save record.
        /// </summary>
        private void buttonItem7_Click_2(object sender, EventArgs e) {
            if (saveRecordBindingSource == null) {
                return;
            }
            if (saveRecordBindingSource.Current == null) {
                return;
            }
            filterButton.Checked = !filterButton.Checked;
            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(filterButton.Checked ? SyvoVik.Features.FilterOn.ToString() : SyvoVik.Features.FilterOff.ToString());
            }
        }

        private void buttonItem7_CheckedChanged(object sender, EventArgs e) {
            if (saveRecordBindingSource == null) {
                return;
            }
            if (saveRecordBindingSource.Current == null) {
                return;
            }
            // One chained assignment sets every grid filtering switch, the invert button and
            // buttonItem7's own Enabled to the filter button's checked state.
            buttonItem7.Enabled = invertFilterButton.Enabled = superGridControl1.PrimaryGrid.Filter.Visible = superGridControl1.PrimaryGrid.EnableFiltering = superGridControl1.PrimaryGrid.EnableRowFiltering = superGridControl1.PrimaryGrid.EnableColumnFiltering = filterButton.Checked;
            // FilterApplied runs only when the current record's DeFilterOn differs from the
            // button. This avoids reapplying a filter state the record already has.
            if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null && _targetAnalysisGroup.CurrentRecord.EventRecord.DeFilterOn != filterButton.Checked) {
                FilterApplied(filterButton.Checked);
            }
        }

        private void buttonItem7_Click_1(object sender, EventArgs e) {
            try {
                if (_targetAnalysisGroup != null) {
                    // Passing null as the record makes ProcessGroup handle the whole group. This
                    // runs only after every raw data file in the group is verified.
                    if (VerfiyAllRawDataFilesExist(_targetAnalysisGroup)) {
                        ProcessGroup(_targetAnalysisGroup, null);
                    } else {
                        DevComponents.DotNetBar.MessageBoxEx.Show("This archive does not contain a valid raw data file set", "invalid raw data", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                }
            } catch (Exception ex) {
                HandleError("", ex, false);
            }
        }

        private void buttonItem7_Click_3(object sender, EventArgs e) {
            UpdateGroupfiltersToRecord(_targetAnalysisGroup, _targetAnalysisGroup.CurrentRecord);
        }

        private void buttonItem90_Click(object sender, EventArgs e) {

        }

        private void buttonItem91_Click(object sender, EventArgs e) {
            if (_targetAnalysisGroup == _analysisGroups[0] || _targetAnalysisGroup.ContainsModifiedData) {
                return;
            }
            ShowSealForm(_targetAnalysisGroup);
        }

        private void buttonItem93_Click(object sender, EventArgs e) {
            Clipboard.SetText(_targetAnalysisGroup.CurrentRecord.EventRecord.DeStatistics.GetExcelHeader("\t", true), TextDataFormat.Text);
            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.CopyAllPlotStatistics.ToString());
            }
        }

        private void buttonItem96_Click(object sender, EventArgs e) {
            AddConcentrationFractionToCurrentDataSet(false);
        }

        private void buttonItem97_Click_1(object sender, EventArgs e) {
            if (_targetAnalysisGroup == _analysisGroups[0] || _targetAnalysisGroup.ContainsModifiedData) {
                return;
            }
            ShowSecurityReport(_targetAnalysisGroup);
        }

        private void buttonItem97_Click_2(object sender, EventArgs e) {
            AddCalibrationFractionToCurrentDataSet(false);
        }

        private void buttonItem98_Click(object sender, EventArgs e) {
            // Calibrates the group in CalibrationFactor mode. Statistics are refreshed before the
            // tree and views so both show the new values. The mean and median handlers below
            // follow the same order with a different mode.
            SignalProcessor.Calibration.Calibrater.CalibrateGroup(_targetAnalysisGroup, true, UseVolumeForSize, QMicro, _lsRate, SignalProcessor.Calibration.CalibrationMode.CalibrationFactor);
            UpdateStats();
            RenderTree(false);
            UpdateViews();
        }

        /// <summary>
        /// Edits the primary Y-axis title font. With no chart, textStyle stays a new default style
        /// and the dialog opens with whatever font it last held.
        /// </summary>
        private void buttonX1_Click_1(object sender, EventArgs e) {
            if (_ignoreGraphSettingsChanges) {
                return;
            }
            Nevron.GraphicsCore.NTextStyle textStyle = new Nevron.GraphicsCore.NTextStyle();
            if (_currentEditChart != null && _currentEditChart.Charts != null && _currentEditChart.Charts.Count > 0) {
                textStyle = _currentEditChart.Charts[0].Axis(Nevron.Chart.StandardAxis.PrimaryY).ScaleConfigurator.Title.TextStyle;
                // The dialog is preloaded with the title's font name and em size only, so bold or
                // italic is not carried into the dialog.
                fontDialog1.Font = new System.Drawing.Font(textStyle.FontStyle.Name, textStyle.FontStyle.EmSize.Value);
            }
            if (fontDialog1.ShowDialog(this) == DialogResult.OK) {
                // The chart's own text style object is updated and then passed to
                // UpdateGroupYAxisFontStyle for the whole group.
                textStyle.FontStyle = new Nevron.GraphicsCore.NFontStyle(fontDialog1.Font);
                UpdateGroupYAxisFontStyle(_targetAnalysisGroup, textStyle);

                if (_targetAnalysisGroup != null && !_targetAnalysisGroup.Signed) {
                    _targetAnalysisGroup.ContainsModifiedData = true;
                }
                UpdateGraphs();
                RenderTree(false);
                // The preview label uses only the chosen font family at a fixed size of 11,
                // whatever size was picked.
                yAxisFont.Font = new System.Drawing.Font(fontDialog1.Font.FontFamily, 11);
                yAxisFont.Refresh();
            }

            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.EditGraphCustomization.ToString());
            }
        }

        private void buttonX2_Click(object sender, EventArgs e) {
            if (_ignoreGraphSettingsChanges) {
                return;
            }
            if (_targetAnalysisGroup == null) {
                return;
            }
            Nevron.GraphicsCore.NTextStyle textStyle = new Nevron.GraphicsCore.NTextStyle();
            if (_currentEditChart != null && _currentEditChart.Charts != null && _currentEditChart.Charts.Count > 0) {
                // Edits the X-axis label font. The scale configurator is cast to
                // NStandardScaleConfigurator to reach LabelStyle. Unlike the title editors, the
                // dialog here is also preloaded with the font style (bold, italic).
                textStyle = ((Nevron.Chart.NStandardScaleConfigurator)_currentEditChart.Charts[0].Axis(Nevron.Chart.StandardAxis.PrimaryX).ScaleConfigurator).LabelStyle.TextStyle;
                fontDialog1.Font = new System.Drawing.Font(textStyle.FontStyle.Name, textStyle.FontStyle.EmSize.Value, textStyle.FontStyle.Style);
            }
            if (fontDialog1.ShowDialog(this) == DialogResult.OK) {
                textStyle.FontStyle = new Nevron.GraphicsCore.NFontStyle(fontDialog1.Font);
                UpdateGroupXAxisLabelFontStyle(_targetAnalysisGroup, textStyle);

                if (!_targetAnalysisGroup.Signed) {
                    _targetAnalysisGroup.ContainsModifiedData = true;
                }
                UpdateGraphs();
                RenderTree(false);
                xAxisLabelFont.Font = new System.Drawing.Font(fontDialog1.Font.FontFamily, 11);
                xAxisLabelFont.Refresh();
            }
            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.EditGraphCustomization.ToString());
            }
        }

        /// <summary>
        /// Edits the record's legend font. The starting style comes from the record's own
        /// DataStyle.TextStyle, then from the first series legend of the current chart. If neither
        /// exists, the method returns before any dialog opens.
        /// </summary>
        private void buttonX4_Click(object sender, EventArgs e) {
            Nevron.GraphicsCore.NTextStyle textStyle;
            if (_targetAnalysisGroup.CurrentRecord.DataStyle.TextStyle != null) {
                textStyle = _targetAnalysisGroup.CurrentRecord.DataStyle.TextStyle;
            } else if (CurrentEditChart != null && CurrentEditChart.Charts != null && CurrentEditChart.Charts.Count > 0 && CurrentEditChart.Charts[0].Series != null && CurrentEditChart.Charts[0].Series.Count > 0 && CurrentEditChart.Charts[0].Series[0].Legend != null) {
                textStyle = CurrentEditChart.Charts[0].Series[0].Legend.TextStyle;
            } else {
                return;
            }
            if (_ignoreGraphSettingsChanges) {
                return;
            }
            if (_targetAnalysisGroup == null) {
                return;
            }
            fontDialog1.Font = new System.Drawing.Font(textStyle.FontStyle.Name, textStyle.FontStyle.EmSize.Value);
            if (fontDialog1.ShowDialog(this) == DialogResult.OK) {
                // A fresh NTextStyle holding only the chosen font replaces the record's style, so
                // the legend style is stored per record, not per group.
                Nevron.GraphicsCore.NTextStyle newTextStyle = new Nevron.GraphicsCore.NTextStyle { FontStyle = new Nevron.GraphicsCore.NFontStyle(fontDialog1.Font) };
                _targetAnalysisGroup.CurrentRecord.DataStyle.TextStyle = newTextStyle;
                // Unlike the axis-font handlers, this one also flags the current record as
                // modified, but again only for unsigned groups.
                if (!_targetAnalysisGroup.Signed) {
                    _targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
                    _targetAnalysisGroup.ContainsModifiedData = true;
                }
                datasetLabelText.Font = new System.Drawing.Font(newTextStyle.FontStyle.Name, 11);
                UpdateGraphs();
                RenderTree(false);
            }
            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.EditGraphCustomization.ToString());
            }
        }

        private void buttonX5_Click(object sender, EventArgs e) {
            if (_ignoreGraphSettingsChanges) {
                return;
            }
            if (_targetAnalysisGroup == null) {
                return;
            }
            Nevron.GraphicsCore.NTextStyle textStyle = new Nevron.GraphicsCore.NTextStyle();
            if (_currentEditChart != null && _currentEditChart.Charts != null && _currentEditChart.Charts.Count > 0) {
                textStyle = _currentEditChart.Charts[0].Axis(Nevron.Chart.StandardAxis.PrimaryX).ScaleConfigurator.Title.TextStyle;
                fontDialog1.Font = new System.Drawing.Font(textStyle.FontStyle.Name, textStyle.FontStyle.EmSize.Value);
            }
            if (fontDialog1.ShowDialog(this) == DialogResult.OK) {
                textStyle.FontStyle = new Nevron.GraphicsCore.NFontStyle(fontDialog1.Font);
                UpdateGroupXAxisFontStyle(_targetAnalysisGroup, textStyle);

                if (!_targetAnalysisGroup.Signed) {
                    _targetAnalysisGroup.ContainsModifiedData = true;
                }
                UpdateGraphs();
                RenderTree(false);
                xAxisFont.Font = new System.Drawing.Font(fontDialog1.Font.FontFamily, 11);
                xAxisFont.Refresh();
            }
            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.EditGraphCustomization.ToString());
            }
        }

        private void calibrateGroupButton_Click(object sender, EventArgs e) {
            // Group calibration reuses the mean-mode calibration handler unchanged.
            calibrateMeanButton_Click(sender, e);
        }

        private void calibrateGroupForChargeButton_Click(object sender, EventArgs e) {
            try {
                // Runs the zeta analysis over the whole target group and then refreshes stats,
                // tree and views. Any exception message is shown in a plain message box and the
                // refresh is skipped.
                SyvoVik.Zeta.ZetaAnalysis za = new SyvoVik.Zeta.ZetaAnalysis(_targetAnalysisGroup);
                za.AnalyseGroup();
                UpdateStats();
                RenderTree(false);
                UpdateViews();
            } catch (Exception ex) {
                MessageBox.Show(ex.Message);
            }
        }

        private void calibrateMeanButton_Click(object sender, EventArgs e) {
            SignalProcessor.Calibration.Calibrater.CalibrateGroup(_targetAnalysisGroup, true, UseVolumeForSize, QMicro, _lsRate, SignalProcessor.Calibration.CalibrationMode.Mean);
            UpdateStats();
            RenderTree(false);
            UpdateViews();
        }
        private void calibrateMedianButton_Click(object sender, EventArgs e) {
            SignalProcessor.Calibration.Calibrater.CalibrateGroup(_targetAnalysisGroup, true, UseVolumeForSize, QMicro, _lsRate, SignalProcessor.Calibration.CalibrationMode.Median);
            UpdateStats();
            RenderTree(false);
            UpdateViews();
        }
        private void calibrationDilutionInput_KeyDown(object sender, KeyEventArgs e) {
            // Return or Tab moves focus to the pressure input, so entry moves from dilution to
            // pressure.
            if (e.KeyCode == Keys.Return || e.KeyCode == Keys.Tab) {
                calibrationPressureInput.Focus();
            }
        }
        /// <summary>
        /// Writes the new dilution into the current SaveRecord and logs an audit entry first.
        /// Without a bound current record, the input is reset to 1.0 and nothing else happens.
        /// </summary>
        private void CalibrationDilutionInputValueChanged(object sender, EventArgs e) {
            if (saveRecordBindingSource == null) {
                calibrationDilutionInput.Value = 1.0;
                return;
            }
            if (saveRecordBindingSource.Current == null) {
                calibrationDilutionInput.Value = 1.0;
                return;
            }
            if (_ignoreSaveRecordChanges) {
                return;
            }
            // The flag is true only when the group is already modified and so is its current
            // record. In that case the re-marking, tree render and refocus below are skipped.
            bool analysisGroupWasModified = false;
            if (_targetAnalysisGroup != null) {
                if (_targetAnalysisGroup.ContainsModifiedData) {
                    if (_targetAnalysisGroup.CurrentRecord != null && _targetAnalysisGroup.CurrentRecord.EventRecord.DeModified) {
                        analysisGroupWasModified = true;
                    }
                }
            }
            // The audit entry is written before the assignment, so it captures both the old
            // SrDilution and the new input value.
            string entry = string.Format("Sample Dilution updated from \"{0}\" to \"{1}\", changes not saved yet", ((SyvoVik.SaveRecord)saveRecordBindingSource.Current).SrDilution, calibrationDilutionInput.Value);
            Audit.WriteEvent(Login.UserID, DateTime.Now, entry, "data", ((SyvoVik.SaveRecord)saveRecordBindingSource.Current).SrGuid);
            ((SyvoVik.SaveRecord)saveRecordBindingSource.Current).SrDilution = calibrationDilutionInput.Value;
            // The dilution is already stored by this point. These early returns skip only the
            // modified marking and usage reporting, for raw targets or groups with no data or no
            // current record.
            if (_rawTarget || _targetAnalysisGroup == null || _targetAnalysisGroup.Data.Count < 1 || _targetAnalysisGroup.CurrentRecord == null) {
                return;
            }
            if (!analysisGroupWasModified) {
                _targetAnalysisGroup.ContainsModifiedData = true;
                _targetAnalysisGroup.CurrentRecord.EventRecord.DeModified = true;
                // RenderTree(true) may move focus, so focus is put back on the dilution input
                // afterwards.
                RenderTree(true);
                calibrationDilutionInput.Focus();
            }

            if (Properties.Settings.Default.CollectImprovementData) {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.EditNoteForDataset.ToString());
            }
        }

        private void calibrationGroupEditButton_Click(object sender, EventArgs e) {
            // The group's calibration set is cleaned before the editor opens. The editor is shown
            // modally and centered on this form.
            SignalProcessor.Calibration.Calibrater.CleanCalibrationSet(_targetAnalysisGroup);
            Form calGroupEditor = new CalibrationGroupEditor(_targetAnalysisGroup);
            calGroupEditor.StartPosition = FormStartPosition.CenterParent;
            calGroupEditor.ShowDialog((IWin32Window)this);
        }
    }
}
