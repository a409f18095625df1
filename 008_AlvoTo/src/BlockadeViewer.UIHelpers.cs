/*
 * Reconfigures the settings side panel of the blockade viewer to suit whichever chart is being
 * edited, and turns left clicks on charts into record and grid-row selection. Each
 * SetGraphicEditorTo method hides or shows a fixed set of sub-panels and brackets its checkbox
 * updates with _ignoreGraphSettingsChanges. SetGraphicsSettingsPanelsSize then gives the panel a
 * height that depends on CurrentEditChart. The calibration queries (AllPlotFilesCalibrated,
 * AllPlotFilesQMicro, AllPlotFilesCalibratedConcentration) look at the plotted records when
 * MultiPlots() holds and otherwise at the current record; UpdateChartControlLabels uses them to
 * choose unit labels. The Close methods close a docked chart tab and then call ChartClosed, which
 * moves the selection to another open chart or raises OnGraphsOpenChange(false).
 */
using System;
using System.Linq;
using DevComponents.DotNetBar;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using System.Drawing;
using SyvoVik;

namespace AlvoTo
{
    public partial class BlockadeViewer
    {
        /// <summary>
        /// Sets up the panel for the mean duration plot. The dynamics panel and the duration
        /// dynamics panel are shown, and every histogram, scatter and rate sub-panel is hidden, as
        /// is the size dynamics panel.
        /// </summary>
        private void SetGraphicEditorToMeanDurationRatePlot()
        {
            dataSetPanel.Visible = true;
            currentChartSettingsPanel.Visible = true;
            currentChartSettingsPanel.TitleText = "This Chart [Mean Duration Plot]";
            SizeHistogramSettingsEnabled(false);
            DurationHistogramSettingsEnabled(false);
            FwhmHistogramSettingsEnabled(false);
            ChargeHistogramSettingsEnabled(false);
            DurationvsSizePanelEnabled(false);
            fwhmvsDurationPanelEnabled(false);
            FwhmvsSizePanelEnabled(false);
            RatePlotSettingsPanelEnabled(false);
            sizeDynamicsSettingsPanelEnabled(false);
            durationDynamicsSettingsPanelEnabled(true);
            histogramSettingsPanel.Visible = false;
            _ignoreGraphSettingsChanges = true;
            // The whole chain is checked for null because a group may have no mean duration style,
            // or a style with no Y axis; in that case the checkbox falls back to unchecked rather
            // than throwing.
            if (_targetAnalysisGroup != null && _targetAnalysisGroup.MeanDurationPlotStyle != null && _targetAnalysisGroup.MeanDurationPlotStyle.YAxis != null)
            {
                setMeanDurationYaxisToZero.Checked = (_targetAnalysisGroup.MeanDurationPlotStyle.YAxis.SetMinToZero);
            }
            else
            {
                setMeanDurationYaxisToZero.Checked = false;
            }
            // Concentration-fraction highlighting is only offered for histograms, so the checkbox
            // is cleared and disabled here.
            highlightConcentrationFractionCheckBox.Checked = false;
            highlightConcentrationFractionCheckBox.Enabled = false;
            // The flag must be cleared on every path. Otherwise it stays raised after these
            // programmatic assignments and applies to later edits as well.
            _ignoreGraphSettingsChanges = false;
            dynamicsSettingsPanelEnabled(true);
        }

        /// <summary>
        /// Mirrors the mean duration setup for the mean size plot. The dynamics and size dynamics
        /// panels are shown, the duration dynamics panel is hidden, and the Y-axis-to-zero checkbox
        /// is read from MeanSizePlotStyle.
        /// </summary>
        private void SetGraphicEditorToMeanSizeRatePlot()
        {
            dataSetPanel.Visible = true;
            currentChartSettingsPanel.Visible = true;
            currentChartSettingsPanel.TitleText = "This Chart [Mean Size Plot]";
            SizeHistogramSettingsEnabled(false);
            DurationHistogramSettingsEnabled(false);
            FwhmHistogramSettingsEnabled(false);
            ChargeHistogramSettingsEnabled(false);
            DurationvsSizePanelEnabled(false);
            fwhmvsDurationPanelEnabled(false);
            FwhmvsSizePanelEnabled(false);
            dynamicsSettingsPanelEnabled(true);
            RatePlotSettingsPanelEnabled(false);
            durationDynamicsSettingsPanelEnabled(false);
            histogramSettingsPanel.Visible = false;
            _ignoreGraphSettingsChanges = true;
            // Only a fully present MeanSizePlotStyle.YAxis can supply SetMinToZero. A missing
            // style or axis leaves the checkbox unchecked.
            if (_targetAnalysisGroup != null && _targetAnalysisGroup.MeanSizePlotStyle != null && _targetAnalysisGroup.MeanSizePlotStyle.YAxis != null)
            {
                setMeanSizeYaxisToZero.Checked = (_targetAnalysisGroup.MeanSizePlotStyle.YAxis.SetMinToZero);
            }
            else
            {
                setMeanSizeYaxisToZero.Checked = false;
            }
            highlightConcentrationFractionCheckBox.Checked = false;
            highlightConcentrationFractionCheckBox.Enabled = false;
            _ignoreGraphSettingsChanges = false;
            sizeDynamicsSettingsPanelEnabled(true);
        }

        /// <summary>
        /// For the particle rate plot, only the data set panel and the general dynamics panel stay
        /// visible. currentChartSettingsPanel is hidden even though its title is still set.
        /// </summary>
        private void SetGraphicEditorToParticleRatePlot()
        {
            dataSetPanel.Visible = true;
            currentChartSettingsPanel.Visible = false;
            currentChartSettingsPanel.TitleText =  "This Chart [Rate Plot]";
            SizeHistogramSettingsEnabled(false);
            DurationHistogramSettingsEnabled(false);
            FwhmHistogramSettingsEnabled(false);
            ChargeHistogramSettingsEnabled(false);
            DurationvsSizePanelEnabled(false);
            fwhmvsDurationPanelEnabled(false);
            FwhmvsSizePanelEnabled(false);
            dynamicsSettingsPanelEnabled(true);
            RatePlotSettingsPanelEnabled(false);
            sizeDynamicsSettingsPanelEnabled(false);
            durationDynamicsSettingsPanelEnabled(false);
            histogramSettingsPanel.Visible = false;
            // No settings control besides the highlight checkbox is written here, so the ignore
            // flag brackets just those two assignments.
            _ignoreGraphSettingsChanges = true;
            highlightConcentrationFractionCheckBox.Checked = false;
            highlightConcentrationFractionCheckBox.Enabled = false;
            _ignoreGraphSettingsChanges = false;
        }

        /// <summary>
        /// The size histogram is the only chart set up in this file that shows
        /// histogramSettingsPanel and enables the concentration-fraction highlight checkbox.
        /// </summary>
        private void SetGraphicEditorToSizeHistogram()
        {
            dataSetPanel.Visible = true;
            currentChartSettingsPanel.Visible = true;
            currentChartSettingsPanel.TitleText = "This Chart [Size Histogram]";
            // This hides the charge-vs-size panel, which the other SetGraphicEditorTo methods in
            // this file do not touch, apart from the FWHM-vs-size one.
            ChargevsSizePanelEnabled(false);
            DurationHistogramSettingsEnabled(false);
            FwhmHistogramSettingsEnabled(false);
            ChargeHistogramSettingsEnabled(false);
            DurationvsSizePanelEnabled(false);
            fwhmvsDurationPanelEnabled(false);
            FwhmvsSizePanelEnabled(false);
            dynamicsSettingsPanelEnabled(false);
            SizeHistogramSettingsEnabled(true);
            RatePlotSettingsPanelEnabled(false);
            sizeDynamicsSettingsPanelEnabled(false);
            durationDynamicsSettingsPanelEnabled(false);
            histogramSettingsPanel.Visible = true;
            _ignoreGraphSettingsChanges = true;
            // The checkbox is restored from the saved user setting, so the highlight choice
            // persists across sessions and chart switches. The ignore flag is raised around the
            // assignment.
            highlightConcentrationFractionCheckBox.Checked = Properties.Settings.Default.HighlightConcentrationFraction;
            highlightConcentrationFractionCheckBox.Enabled = true;
            _ignoreGraphSettingsChanges = false;
        }

        /// <summary>
        /// The zoomed trace plot hides every panel, including dataSetPanel, which every other chart
        /// keeps visible. Only the title text is updated, and that title is not shown because the
        /// panel is hidden.
        /// </summary>
        private void SetGraphicEditorToZoomTracePlot()
        {
            dataSetPanel.Visible = false;
            currentChartSettingsPanel.Visible = false;
            currentChartSettingsPanel.TitleText =  "This Chart [Trace Plot]";
            SizeHistogramSettingsEnabled(false);
            DurationHistogramSettingsEnabled(false);
            FwhmHistogramSettingsEnabled(false);
            ChargeHistogramSettingsEnabled(false);
            DurationvsSizePanelEnabled(false);
            fwhmvsDurationPanelEnabled(false);
            FwhmvsSizePanelEnabled(false);
            RatePlotSettingsPanelEnabled(false);
            sizeDynamicsSettingsPanelEnabled(false);
            durationDynamicsSettingsPanelEnabled(false);
            histogramSettingsPanel.Visible = false;
            dynamicsSettingsPanelEnabled(false);
            _ignoreGraphSettingsChanges = true;
            highlightConcentrationFractionCheckBox.Checked = false;
            highlightConcentrationFractionCheckBox.Enabled = false;
            _ignoreGraphSettingsChanges = false;
        }

        /// <summary>
        /// Sets up the FWHM-vs-size scatter plot. Every other panel is hidden first, and
        /// FwhmvsSizePanelEnabled(true) comes last so that it is the only chart-specific panel left
        /// visible.
        /// </summary>
        private void SetGraphicsEditorToFwhmVsizePlot()
        {
            dataSetPanel.Visible = true;
            currentChartSettingsPanel.Visible = true;
            currentChartSettingsPanel.TitleText =  "This Chart [FWHM v Size]";
            SizeHistogramSettingsEnabled(false);
            DurationHistogramSettingsEnabled(false);
            FwhmHistogramSettingsEnabled(false);
            ChargeHistogramSettingsEnabled(false);
            dynamicsSettingsPanelEnabled(false);
            RatePlotSettingsPanelEnabled(false);
            sizeDynamicsSettingsPanelEnabled(false);
            durationDynamicsSettingsPanelEnabled(false);
            DurationvsSizePanelEnabled(false);
            fwhmvsDurationPanelEnabled(false);
            ChargevsSizePanelEnabled(false);
            histogramSettingsPanel.Visible = false;
            // The ignore flag ends up raised while the highlight checkbox is cleared and disabled,
            // and it is cleared again before the FWHM-vs-size panel is shown.
            _ignoreGraphSettingsChanges = true;
            _ignoreGraphSettingsChanges = false;
            _ignoreGraphSettingsChanges = true;
            highlightConcentrationFractionCheckBox.Checked = false;
            highlightConcentrationFractionCheckBox.Enabled = false;
            _ignoreGraphSettingsChanges = false;
            FwhmvsSizePanelEnabled(true);
        }

        /// <summary>
        /// Picks a fixed pixel height for currentChartSettingsPanel by comparing CurrentEditChart
        /// against each known chart control by reference. A chart that matches none of them, such
        /// as the zoomed trace plot, leaves the height unchanged.
        /// </summary>
        private void SetGraphicsSettingsPanelsSize()
        {
            // The histograms share one height, except the duration histogram, which is slightly
            // taller. Most scatter plots use the largest height, and the rate and
            // duration-vs-charge plots use small ones.
            if (CurrentEditChart == _sizeHistogram)
            {
                currentChartSettingsPanel.Height = 218;
            }
            else if (CurrentEditChart == _durationHistogram)
            {
                currentChartSettingsPanel.Height = 230;
            }
            else if (CurrentEditChart == _fwhmHistogram)
            {
                currentChartSettingsPanel.Height = 218;
            }
            else if (CurrentEditChart == _chargeHistogram)
            {
                currentChartSettingsPanel.Height = 218;
            }
            else if (CurrentEditChart == _durationVsizePlot)
            {
                currentChartSettingsPanel.Height = 274;
            }
            else if (CurrentEditChart == _fwhmVsizePlot)
            {
                currentChartSettingsPanel.Height = 274;
            }
            else if (CurrentEditChart == _durationVFwhmPlot)
            {
                currentChartSettingsPanel.Height = 274;
            }
            else if (CurrentEditChart == _durationvChargePlot)
            {
                currentChartSettingsPanel.Height = 96;
            }
            else if (CurrentEditChart == _chargevSizePlot)
            {
                currentChartSettingsPanel.Height = 274;
            }
            else if (CurrentEditChart == _particleRatePlot)
            {
                currentChartSettingsPanel.Height = 89;
            }
            else if (CurrentEditChart == _meanSizeRatePlot)
            {
                currentChartSettingsPanel.Height = 181;
            }
            else if (CurrentEditChart == _meanDurationRatePlot)
            {
                currentChartSettingsPanel.Height = 231;
            }
        }

        /// <summary>
        /// Shows or hides the size dynamics sub-panel. Despite the "Enabled" name, it only changes
        /// Visible.
        /// </summary>
        private void sizeDynamicsSettingsPanelEnabled(bool p)
        {
            sizeDynamicsSettingsPanel.Visible = p;
        }

        /// <summary>
        /// Shows or hides the size histogram settings sub-panel through Visible alone.
        /// </summary>
        private void SizeHistogramSettingsEnabled(bool p)
        {
            sizeHistogramSettingsPanel.Visible = p;
        }

        /// <summary>
        /// Handles a left click on a chart. The click makes that chart the one being edited, then
        /// hit-tests the click point. On a scatter point it selects the owning record and the
        /// matching event row in the grid; on another series it selects the record; on a legend
        /// item it selects the record behind that entry. Any exception is passed to HandleError, so
        /// a bad hit never escapes the event handler.
        /// </summary>
        private void ChartMouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                if (e.Button == System.Windows.Forms.MouseButtons.Left && sender is NChartControl)
                {
                    // A signed analysis group is read-only for this handler, so the click does
                    // nothing, not even changing CurrentEditChart. A null _targetAnalysisGroup
                    // throws here and ends up in the catch block.
                    if (_targetAnalysisGroup.Signed)
                    {
                        return;
                    }
                    NChartControl chart = (NChartControl)sender;
                    CurrentEditChart = chart;
                    NHitTestResult result = chart.HitTest(e.X, e.Y);

                    //Check to see if the chart is a scatter graph with series found
                    if (IsScatterGraph(chart) && result.Series != null)
                    {
                        //If a point within the series was found continue
                        if (result.Series.Tag != null && result.Series.Tag is BlockadeViewerRecord)
                        {
                            // The series tag holds the record that drew the series. DataIndex maps
                            // the point's position within the series to the position of that event
                            // in the record's DeData list.
                            int dataIndex = ((BlockadeViewerRecord)result.Series.Tag).DataIndex(result.DataPointIndex);
                            //Check for change to current record, suspend layouts
                            if (_targetAnalysisGroup.CurrentRecord != (BlockadeViewerRecord)result.Series.Tag)
                            {
                                // The record changes only when the clicked series belongs to
                                // another record. _graphGridPositionUpdate is then set and the
                                // grid layout is suspended while the grid switches to the new
                                // record's events.
                                this.UpdateUItoNewrecord((BlockadeViewerRecord)result.Series.Tag, false);
                                _graphGridPositionUpdate = true;
                                superGridControl1.SuspendLayout();
                            }

                            //find index of blockade event
                            int ev = blockadeDataStreamBindingSource
                                .IndexOf(((BlockadeViewerRecord)result.Series.Tag).EventRecord.DeData[dataIndex]);

                            //set grid index
                            _graphGridPosition = ev;
                            // Moving the binding source position selects the clicked event's row
                            // in the bound grid. _graphGridPosition keeps the same index for later
                            // use.
                            blockadeDataStreamBindingSource.Position = ev;
                        }
                    }
                    else if (result.Series != null && result.Series.Tag != null && result.Series.Tag is BlockadeViewerRecord)
                    {
                        // On non-scatter charts, such as histograms, a hit on a series only
                        // selects the record that owns it; no event row is chosen.
                        this.UpdateUItoNewrecord((BlockadeViewerRecord)result.Series.Tag, false);
                    }
                    else if (result.LegendDataItem != null)
                    {
                        // ObjectIndex is the position of the clicked legend entry. DataStyleIndex
                        // then turns that entry position into an index into
                        // _targetAnalysisGroup.Data.
                        int objIndex = result.ObjectIndex;
                        //check to see if its a histogram with the large legend box
                        if (IsHistogram(chart) && Properties.Settings.Default.HighlightConcentrationFraction && HistogramYAxisMode == YAxisMode.Concentration)
                        {
                            //The y axis is in concentration mode so a tricky bit of maths is required to sort out records
                            //not a problem IF the user is viewing single record bius 
                            //because there will either be one or two datasets but when the legend is condensed due to multisample
                            //things get a bit trickier
                            if (objIndex % 2 != 0)
                            {
                                objIndex--;
                            }
                            objIndex /= 2;
                        }
                        int index = DataStyleIndex(objIndex);
                        this.UpdateUItoNewrecord(_targetAnalysisGroup.Data[index], false);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }
        /// <summary>
        /// Identifies the five scatter charts (duration v size, FWHM v size, duration v FWHM,
        /// charge v size, duration v charge) by reference. ChartMouseDown uses this to decide
        /// whether a hit point should select an event row.
        /// </summary>
        private bool IsScatterGraph(NChartControl chart)
        {
            if (chart == _durationVsizePlot)
            {
                return true;
            }
            if (chart == _fwhmVsizePlot)
            {
                return true;
            }
            if (chart == _durationVFwhmPlot)
            {
                return true;
            }
            if (chart == _chargevSizePlot)
            {
                return true;
            }
            if (chart == _durationvChargePlot)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// True only for the size, duration and FWHM histograms. The charge histogram is not in
        /// this set, so ChartMouseDown never applies the two-entries-per-record legend mapping to
        /// it.
        /// </summary>
        private bool IsHistogram(NChartControl chart)
        {
            if (chart == _sizeHistogram)
            {
                return true;
            }
            if (chart == _durationHistogram)
            {
                return true;
            }
            if (chart == _fwhmHistogram)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Returns true as soon as any compared field differs, and false only when all fourteen
        /// fields match. The colour is compared through its ARGB value.
        /// </summary>
        private bool DataStylesDifferent(CSDataColours one, CSDataColours two)
        {
            //Compare different parts of the data style record and bail out early if a difference is found
            if (one.ARGB != two.ARGB) { return true; }
            if (one.BorderThickness != two.BorderThickness) { return true; }
            if (one.DropLines != two.DropLines) { return true; }
            if (one.FontName != two.FontName) { return true; }
            if (one.FontSize != two.FontSize) { return true; }
            if (one.FontStyle != two.FontStyle) { return true; }
            if (one.MarkerBorderSize != two.MarkerBorderSize) { return true; }
            if (one.MarkerShape != two.MarkerShape) { return true; }
            if (one.MarkerSize != two.MarkerSize) { return true; }
            if (one.PointBorderSize != two.PointBorderSize) { return true; }
            if (one.PointShape != two.PointShape) { return true; }
            if (one.PointSize != two.PointSize) { return true; }
            if (one.TextStyle != two.TextStyle) { return true; }
            if (one.Translucency != two.Translucency) { return true; }
            return false;
        }

        /// <summary>
        /// creates default data colour settings for the provided record,
        /// colours are based upon the index of the record in the target
        /// analysis group
        /// </summary>
        private void ConfigureDefaultDataStyle(BlockadeViewerRecord temp)
        {
            //Find the record in the target analysis group
            AnalysisGroup group = GetAnalysisGroup(temp);
            ConfigureDefaultDataStyle(temp, group);
        }

        /// <summary>
        /// Picks a colour from the record's position in the group. A record not yet in the group is
        /// treated as the next one, at index Data.Count. While the colour is already used by
        /// another group member, the counter moves on through PreDefinedColors. Each retry asks for
        /// the colour at the current counter and then advances it, so with count 2 the first retry
        /// asks for colour 2 again, and the next asks for colour 3.
        /// </summary>
        private void ConfigureDefaultDataStyle(BlockadeViewerRecord temp, AnalysisGroup group)
        {
            int count = group.Data.IndexOf(temp);
            if (count < 0)
            {
                count = group.Data.Count;
            }
            Color col = PreDefinedColors(count);
            while(ColorExistsInGroup(col, group))
            {
                col = PreDefinedColors(count++);
            }

            //Create the style record
            temp.DataStyle = new CSDataColours
            {
                BorderThickness = 1,
                Translucency = 125,
                DropLines = true,
                MarkerBorderSize = 1,
                MarkerShape = 7,
                MarkerSize = 4,
                PointBorderSize = 0,
                PointShape = 7,
                PointSize = 4,
                Colour = col
            };
        }

        /// <summary>
        /// Called when loading new data, this method iterates through all the axis to ensure
        /// that custom values get cleared and the axis are set to AUTO.
        /// </summary>
        private void SetSizeAxesToAuto(AnalysisGroup group)
        {
            // Clearing both the custom and the automatic limits to NaN, together with AutoRange,
            // discards ranges left over from earlier data. Each style is skipped when it or its X
            // axis is null.
            if (group.SizeHistogramStyle != null && group.SizeHistogramStyle.XAxis != null)
            {
                group.SizeHistogramStyle.XAxis.AutoRange = true;
                group.SizeHistogramStyle.XAxis.CustomMax = group.SizeHistogramStyle.XAxis.CustomMin = double.NaN;
                group.SizeHistogramStyle.XAxis.AutoMax = group.SizeHistogramStyle.XAxis.AutoMin = double.NaN;
            }
            if (group.DurationVSizeStyle != null && group.DurationVSizeStyle.XAxis != null)
            {
                group.DurationVSizeStyle.XAxis.AutoRange = true;
                group.DurationVSizeStyle.XAxis.CustomMin = group.DurationVSizeStyle.XAxis.CustomMax = double.NaN;
                group.DurationVSizeStyle.XAxis.AutoMin = group.DurationVSizeStyle.XAxis.AutoMax = double.NaN;

            }
            if (group.ChargevSizeStyle != null && group.ChargevSizeStyle.XAxis != null)
            {
                group.ChargevSizeStyle.XAxis.AutoRange = true;
                group.ChargevSizeStyle.XAxis.CustomMin = group.ChargevSizeStyle.XAxis.CustomMax = double.NaN;
                group.ChargevSizeStyle.XAxis.AutoMin = group.ChargevSizeStyle.XAxis.AutoMax = double.NaN;
            }
            if (group.FwhmVSizeStyle != null && group.FwhmVSizeStyle.XAxis != null)
            {
                group.FwhmVSizeStyle.XAxis.AutoRange = true;
                group.FwhmVSizeStyle.XAxis.CustomMin = group.FwhmVSizeStyle.XAxis.CustomMax = double.NaN;
                group.FwhmVSizeStyle.XAxis.AutoMin = group.FwhmVSizeStyle.XAxis.AutoMax = double.NaN;
            }
            // Only the X (size) axis is reset on these five styles. Y axes and the duration, FWHM
            // and charge histogram axes are left unchanged.
            if (group.MeanSizePlotStyle != null && group.MeanSizePlotStyle.XAxis != null)
            {
                group.MeanSizePlotStyle.XAxis.AutoRange = true;
                group.MeanSizePlotStyle.XAxis.CustomMin = group.MeanSizePlotStyle.XAxis.CustomMax = double.NaN;
                group.MeanSizePlotStyle.XAxis.AutoMin = group.MeanSizePlotStyle.XAxis.AutoMax = double.NaN;
            }

            // The modified flag and the tree refresh belong to _targetAnalysisGroup, not to the
            // group passed in. The tree is re-rendered only the first time the flag flips from
            // false to true.
            if (!_targetAnalysisGroup.ContainsModifiedData)
            {
                _targetAnalysisGroup.ContainsModifiedData = true;
                RenderTree(false);
            }
        }



        /// <summary>
        /// Called whenever a new data file is loaded, applies the correct unit label to the 
        /// histogram axis. pA -> nA etc
        /// </summary>
        private void UpdateChartControlLabels()
        {
            // With no group or no current record there is nothing to base units on, so every label
            // keeps its previous text.
            if (_targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null) { return; }
            BlockadeViewerRecord temp = _targetAnalysisGroup.CurrentRecord;
            //if we haven't calibrated the plot
            if (!this.AllPlotFilesCalibrated() || !temp.EventRecord.DeCalibrated)
            {
                //change the blockade axis unit label
                histogramBinsizeLabel.Text = "pA";
                sizeBinSizeDoubleInput.MinValue = 0.1d;
                sizeBinSizeDoubleInput.Increment = 1d;
            }
            else if (UseVolumeForSize)//its calibrated
            {
                histogramBinsizeLabel.Text = "fL";
                sizeBinSizeDoubleInput.MinValue = 0.00001;
                sizeBinSizeDoubleInput.Increment = 0.00001;
            }
            else if (QMicro)
            {
                histogramBinsizeLabel.Text = "µm";
                sizeBinSizeDoubleInput.MinValue = 0.01;
                sizeBinSizeDoubleInput.Increment = 0.01;
            }
            else
            {
                histogramBinsizeLabel.Text = "nm";
                sizeBinSizeDoubleInput.MinValue = 1d;
                sizeBinSizeDoubleInput.Increment = 1d;
            }
            // The other size labels depend only on AllPlotFilesCalibrated, not on the current
            // record's own flag. So, with every plotted file calibrated but the current record
            // not, the bin size reads pA while these read nm, µm or fL.
            if (!this.AllPlotFilesCalibrated())
            {
                histogramBinsizeLabel2.Text = histogramBinsizeLabel3.Text = scatterSizeLabel1.Text = scatterSizeLabel2.Text = scatterSizeLabel3.Text = scatterSizeLabel4.Text = "nA";
            }
            else
            {
                if (UseVolumeForSize)
                {
                    histogramBinsizeLabel2.Text = histogramBinsizeLabel3.Text = scatterSizeLabel1.Text = scatterSizeLabel2.Text = scatterSizeLabel3.Text = scatterSizeLabel4.Text = "fL";
                }
                else if (QMicro)
                {
                    histogramBinsizeLabel2.Text = histogramBinsizeLabel3.Text = scatterSizeLabel1.Text = scatterSizeLabel2.Text = scatterSizeLabel3.Text = scatterSizeLabel4.Text = "µm";
                }
                else
                {
                    histogramBinsizeLabel2.Text = histogramBinsizeLabel3.Text = scatterSizeLabel1.Text = scatterSizeLabel2.Text = scatterSizeLabel3.Text = scatterSizeLabel4.Text = "nm";
                }
            }
        }
        /// <summary>
        /// Reports whether sizes can be shown in calibrated units. In multi-plot mode it is true
        /// when there are records and none that is plotted is uncalibrated, so records with DePlot
        /// false are ignored. Otherwise it reflects the current record alone, and it is false with
        /// no group, no current record, or an error.
        /// </summary>
        public bool AllPlotFilesCalibrated()
        {
            try
            {
                bool result = false;
                if (MultiPlots()) //multiple biuses
                {
                    if (DataRecordCount() > 0) //data files present
                    {
                        // The flag starts true and any one plotted, uncalibrated record turns it
                        // false. The loop body only ever assigns false, so its order does not
                        // matter.
                        result = true;
                        //if #(uncalibrated files) > 0
                        foreach (var t in _targetAnalysisGroup.Data.Where(eventRecord => eventRecord.EventRecord.DePlot && !eventRecord.EventRecord.DeCalibrated))
                        {
                            result = false;
                        }
                    }
                }
                else if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null)//single record selected
                {
                    result = _targetAnalysisGroup.CurrentRecord.EventRecord.DeCalibrated;
                }
                return result;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
                return false;
            }
        }

        /// <summary>
        /// Same pattern as AllPlotFilesCalibrated, but it tests whether plotted records come from a
        /// QMicro device. A single non-QMicro plotted record makes the multi-plot result false.
        /// </summary>
        private bool AllPlotFilesQMicro()
        {
            try
            {
                bool result = false;
                if (MultiPlots()) //multiple biuses
                {
                    if (DataRecordCount() > 0) //data files present
                    {
                        result = true;
                        //if #(not a qmicro file count) > 0
                        foreach (var t in _targetAnalysisGroup.Data.Where(eventRecord => eventRecord.EventRecord.DePlot && !(eventRecord.EventRecord.DeSampleRecord.DeviceType == DeviceType.Qmicro)))
                        {
                            result = false;
                        }
                    }
                }
                else if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null)//single record selected
                {
                    // A current record whose EventRecord or DeSampleRecord is null throws here,
                    // and the catch reports it and returns false.
                    result = _targetAnalysisGroup.CurrentRecord.EventRecord.DeSampleRecord.DeviceType == DeviceType.Qmicro;
                }
                return result;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
                return false;
            }
        }

        /// <summary>
        /// Decides whether concentrations can be shown. An all-QMicro selection passes immediately.
        /// Otherwise size calibration is required first, and then every plotted non-QMicro record
        /// needs a concentration factor that is neither NaN nor zero or negative. For example, a
        /// factor of 0 gives false and 1.5 gives true.
        /// </summary>
        public bool AllPlotFilesCalibratedConcentration()
        {
            try
            {
                if (AllPlotFilesQMicro())
                {
                    return true;
                }
                if (!AllPlotFilesCalibrated())
                { return false; }
                bool result = false;
                if (MultiPlots()) //multiple biuses
                {
                    if (DataRecordCount() > 0) //data files present
                    {
                        result = true;
                        //         if #(uncalibrated files) > 0
                        foreach (var t in _targetAnalysisGroup.Data
                            .Where(eventRecord => eventRecord.EventRecord.DePlot && (double.IsNaN(eventRecord.EventRecord.DeConcentrationCalibrationFactor) || eventRecord.EventRecord.DeConcentrationCalibrationFactor <= 0))
                            .Where(eventRecord => !(eventRecord.EventRecord.DeSampleRecord.DeviceType == DeviceType.Qmicro)))
                        {
                            result = false;
                        }
                    }
                }
                else if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null)//single record selected
                {
                    // In single-record mode the QMicro exemption comes only from the
                    // AllPlotFilesQMicro check above, so a non-QMicro current record must carry a
                    // valid factor.
                    result = true;
                    if (double.IsNaN(_targetAnalysisGroup.CurrentRecord.EventRecord.DeConcentrationCalibrationFactor) || _targetAnalysisGroup.CurrentRecord.EventRecord.DeConcentrationCalibrationFactor <= 0)
                    {
                        result = false;
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
                return false;
            }
        }

        #region Open and close docked charts
        /// <summary>
        /// Safely closes the open size histogram window
        /// </summary>
        public void CloseSizeHistogram()
        {
            // Nothing happens when the document was never created. When it exists, ChartClosed
            // runs even if no bar holding it is found, so the selection and open-state logic still
            // runs.
            if (_sizeHistogramDocument != null)
            {
                Bar bar = GetBar(_sizeHistogramDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_sizeHistogramDocument);
                }
                ChartClosed();
            }
        }

        /// <summary>
        /// Manages affairs after closing a biu window 
        /// </summary>
        private void ChartClosed()
        {

            ///Test for other open windows
            bool windowOpen = dotNetBarManager1.Bars.Cast<Bar>().Any(b => b.DockSide == DevComponents.DotNetBar.eDockSide.Document && b.Visible);
            ///If another window is open select it
            if (windowOpen)
            {
                foreach (Bar b in dotNetBarManager1.Bars)
                {
                    if (b.DockSide == DevComponents.DotNetBar.eDockSide.Document && b.DockTabControl != null && b.DockTabControl.Tabs.Count > 0)
                    {
                        // Only the first qualifying bar is used. Its selected tab's name is handed
                        // to SetSelectedChartToTab, which makes that chart the current one.
                        SetSelectedChartToTab(b.DockTabControl.SelectedTab.Name);
                        break;
                    }
                }
            }
            if (!windowOpen && OnGraphsOpenChange != null)
            {
                OnGraphsOpenChange(false);
            }
        }

        /// <summary>
        /// Fires off a notification to parent windows that
        /// a graph is now open and readable data is available
        /// </summary>
        private void ChartOpened()
        {
            // The event is raised only when it has subscribers, because invoking a null delegate
            // would throw.
            if (OnGraphsOpenChange != null)
            {
                OnGraphsOpenChange(true);
            }
        }
        /// <summary>
        /// Safely closes the open duration histogram window
        /// </summary>
        public void CloseDurationHistogram()
        {
            // Same sequence as CloseSizeHistogram: the bar that hosts the duration histogram
            // document closes its tab, and ChartClosed then updates the selection.
            if (_durationHistogramDocument != null)
            {
                Bar bar = GetBar(_durationHistogramDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_durationHistogramDocument);
                }
                ChartClosed();
            }
        }
        /// <summary>
        /// safely closes the open fwhm histogram window
        /// </summary>
        public void CloseFwhmHistogram()
        {
            // Closes the FWHM histogram tab through its hosting bar. ChartClosed is called even if
            // GetBar finds no bar.
            if (_fWhmHistogramDocument != null)
            {
                Bar bar = GetBar(_fWhmHistogramDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_fWhmHistogramDocument);
                }
                ChartClosed();
            }
        }
        /// <summary>
        /// Safely closes the open charge histogram window
        /// </summary>
        public void CloseChargeHistogram()
        {
            // Closes the charge histogram document the same way, and does nothing when it was
            // never opened.
            if (_chargeHistogramDocument != null)
            {
                Bar bar = GetBar(_chargeHistogramDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_chargeHistogramDocument);
                }
                ChartClosed();
            }
        }
        /// <summary>
        /// safely closes the duration v size plot
        /// </summary>
        public void CloseDurationvsSizePlot()
        {
            // Closes the duration-vs-size scatter document. The field is not set to null here, so
            // a later call repeats the same GetBar lookup.
            if (_durationVSizePlotDocument != null)
            {
                Bar bar = GetBar(_durationVSizePlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_durationVSizePlotDocument);
                }
                ChartClosed();
            }
        }
        /// <summary>
        /// Closes the duration-vs-size density document, a chart separate from the duration-vs-size
        /// scatter plot, using the same guarded close-then-notify sequence.
        /// </summary>
        public void CloseDurationvsSizeDensityPlot()
        {
            if (_durationVSizeDensityPlotDocument != null)
            {
                Bar bar = GetBar(_durationVSizeDensityPlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_durationVSizeDensityPlotDocument);
                }
                ChartClosed();
            }
        }
        /// <summary>
        /// Safely closes the fwhm v size plot
        /// </summary>
        public void CloseFWHMvsSizePlot()
        {
            // Closes the FWHM-vs-size plot document through its hosting bar, then lets ChartClosed
            // choose another open chart.
            if (_fwhmVSizePlotDocument != null)
            {
                Bar bar = GetBar(_fwhmVSizePlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_fwhmVSizePlotDocument);
                }
                ChartClosed();
            }
        }
        /// <summary>
        /// Safely closes the duration v fwhm plot
        /// </summary>
        public void CloseDurationVFwhmPlot()
        {
            // Closes the duration-vs-FWHM plot document with the same guarded sequence.
            if (_durationVFwhmPlotDocument != null)
            {
                Bar bar = GetBar(_durationVFwhmPlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_durationVFwhmPlotDocument);
                }
                ChartClosed();
            }
        }
        /// <summary>
        /// safely closes the charge v duration plot
        /// </summary>
        public void CloseChargevDurationPlot()
        {
            // Uses _durationvChargePlotDocument; the method name puts charge first, but the field
            // it closes is the duration-vs-charge document.
            if (_durationvChargePlotDocument != null)
            {
                Bar bar = GetBar(_durationvChargePlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_durationvChargePlotDocument);
                }
                ChartClosed();
            }
        }

        /// <summary>
        /// Safely closes the charge v size plot
        /// </summary>
        public void CloseChargevSizePlot()
        {
            // Closes the charge-vs-size plot document; ChartClosed runs after the tab is closed so
            // it sees the remaining windows.
            if (_chargevSizePlotDocument != null)
            {
                Bar bar = GetBar(_chargevSizePlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_chargevSizePlotDocument);
                }
                ChartClosed();
            }
        }

        #endregion
    }
}
