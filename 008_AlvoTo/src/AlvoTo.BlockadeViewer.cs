/*
 * Builds and redraws the Nevron charts for the FWHM, charge and stitched size histograms of the
 * records in _targetAnalysisGroup. The FWHM and charge draw methods create their chart control on
 * first use and rebuild the series when their count differs from PlotCount. They then fill one
 * area series per record flagged DePlot, or only the current record when MultiPlots is false. Next
 * they recalculate the layout and copy the resulting X range into the axis input boxes. The
 * stitched chart is a separate control: it recalculates the size histograms of the plotted,
 * calibrated records on a common bin grid, scales them to concentration, merges them and draws
 * them as one step outline.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using SyvoVik;
using SyvoVik.aData;
using Nevron.Chart;

namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Any exception is passed to HandleError, so a failure in the series, legend or axis steps
        /// stops the rest of the redraw without being rethrown.
        /// </summary>
        private void DrawFwhmHistogram()
        {
            try
            {
                if (_fwhmHistogram == null)
                {
                    InitialiseFwhmHistogram();
                }

                if (_fwhmHistogram != null)
                {
                    NCartesianChart chart = (NCartesianChart)_fwhmHistogram.Charts[0];

                    // Either branch ends with ConfigureHistogramSeries, which clears the series
                    // and re-adds PlotCount of them, so after this step the series count matches
                    // PlotCount.
                    if (chart.Series.Count != PlotCount() || chart.Series.Count < 1)
                    {
                        InitialiseFwhmHistogram();
                    }
                    else
                    {
                        ConfigureHistogramSeries(chart);
                    }

                    NLegend legend = null;
                    if (_fwhmHistogram.Legends != null && _fwhmHistogram.Legends.Count > 0)
                    {
                        legend = _fwhmHistogram.Legends[0];

                        // The legend is manual only when concentration fraction highlighting is on
                        // and the Y axis shows concentration; ConfigureManualLegendItem then
                        // supplies each series' legend entry below.
                        if (Properties.Settings.Default.HighlightConcentrationFraction &&
                            HistogramYAxisMode == YAxisMode.Concentration)
                        {
                            legend.Mode = LegendMode.Manual;
                        }
                        else
                        {
                            legend.Mode = LegendMode.Automatic;
                        }
                    }

                    // In single-plot mode only series 0 is drawn, and it is filled from the
                    // current record rather than from the list of records.
                    if (!MultiPlots() && PlotCount() > 0)
                    {
                        NAreaSeries currentSeries = (NAreaSeries)chart.Series[0];

                        BlockadeViewerRecord temp = _targetAnalysisGroup.CurrentRecord;

                        if (legend != null &&
                            Properties.Settings.Default.HighlightConcentrationFraction &&
                            HistogramYAxisMode == YAxisMode.Concentration)
                        {
                            ConfigureManualLegendItem(legend, currentSeries, temp);
                        }

                        DrawFwhmHistogramSeries(currentSeries, temp);
                    }
                    else if (MultiPlots() && PlotCount() > 0)
                    {
                        // j advances only for records flagged DePlot, so the k-th plotted record
                        // fills series k, in the same order that ConfigureHistogramSeries used to
                        // style them.
                        int j = 0;
                        if (PlotCount() != chart.Series.Count)
                        {
                            InitialiseFwhmHistogram();
                        }
                        else
                        {
                            ConfigureHistogramSeries(chart);
                        }

                        foreach (BlockadeViewerRecord temp in _targetAnalysisGroup.Data)
                        {
                            // The j bound keeps the loop from indexing past the last series when
                            // more records are flagged DePlot than there are series.
                            if (temp.EventRecord.DePlot && j < chart.Series.Count)
                            {
                                NAreaSeries currentSeries = (NAreaSeries)chart.Series[j++];

                                if (legend != null &&
                                    Properties.Settings.Default.HighlightConcentrationFraction &&
                                    HistogramYAxisMode == YAxisMode.Concentration)
                                {
                                    ConfigureManualLegendItem(legend, currentSeries, temp);
                                }

                                DrawFwhmHistogramSeries(currentSeries, temp);
                            }
                        }
                    }

                    // Calculate and RecalcLayout run before the ruler range is read, so the range
                    // copied into the inputs reflects the data just added.
                    _fwhmHistogram.Document.Calculate();
                    _fwhmHistogram.Document.RecalcLayout(_fwhmHistogram.View.Context);
                    _fwhmHistogram.Refresh();

                    // The X range the chart computed is written back into the min and max inputs,
                    // so those inputs show the range on display.
                    NAxis axis = _fwhmHistogram.Charts[0].Axis(StandardAxis.PrimaryX);
                    fwhmHistogramXaxisMinInput.Value = axis.Scale.RulerRange.Begin;
                    fwhmHistogramXaxisMaxInput.Value = axis.Scale.RulerRange.End;

                    UpdateChartControlLabels();
                }
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// A null record draws nothing; CheckHistograms is called on the record before its
        /// BvrFwhmHistogram is read and passed to the shared DrawHistogramSeries.
        /// </summary>
        private void DrawFwhmHistogramSeries(NAreaSeries series, BlockadeViewerRecord temp)
        {
            if (temp == null) return;

            CheckHistograms(temp);

            DrawHistogramSeries(series, temp.BvrFwhmHistogram, temp);
        }

        /// <summary>
        /// The control is created once, with a context menu, a landscape print manager and a mouse
        /// handler; later calls clear its charts and panels and build a new Cartesian chart. If
        /// clearing throws, a fresh control with the same wiring replaces the old one.
        /// </summary>
        private void InitialiseChargeHistogram()
        {
            try
            {
                // Group chart styles are filled in first, because ChargeHistogramStyle is passed
                // to both axis configuration calls below.
                if (ChargeHistogramStyle == null)
                {
                    MakeSureGroupChartStylesAreNotNull(_targetAnalysisGroup);
                }

                if (_chargeHistogram == null)
                {
                    _chargeHistogram = new Nevron.Chart.WinForm.NChartControl();
                    plotContextMenu.SetContextMenuEx(_chargeHistogram, genericChartContextMenu);
                    _chargeHistogramPrintManager = new NPrintManager(_chargeHistogram.Document);
                    _chargeHistogramPrintManager.PageSettings.Landscape = true;
                    _chargeHistogram.MouseDown += ChartMouseDown;
                }

                try
                {
                    _chargeHistogram.Charts.Clear();
                    _chargeHistogram.Panels.Clear();

                    _chargeHistogram.Settings.JitterMode = JitterMode.Enabled;
                    _chargeHistogram.Settings.JitteringSteps = 4;
                }
                catch
                {
                    _chargeHistogram = new Nevron.Chart.WinForm.NChartControl();
                    plotContextMenu.SetContextMenuEx(_chargeHistogram, genericChartContextMenu);
                    _chargeHistogramPrintManager = new NPrintManager(_chargeHistogram.Document);
                    _chargeHistogramPrintManager.PageSettings.Landscape = true;
                    _chargeHistogram.MouseDown += ChartMouseDown;
                }


                NCartesianChart chart = new NCartesianChart();

                // Fit keeps the chart's aspect ratio inside the panel when the setting asks for
                // it; Stretch fills the whole panel.
                chart.BoundsMode = Properties.Settings.Default.MaintainChartAspectRatio ? Nevron.GraphicsCore.BoundsMode.Fit : Nevron.GraphicsCore.BoundsMode.Stretch;

                chart.Dock = DockStyle.Fill;
                chart.Margins = new Nevron.GraphicsCore.NMarginsL(10, 20, 10, 10);

                ConfigureHistogramXAxis(chart, ChargeHistogramStyle, "Particle Zeta Potential (mV)", false);
                ConfigureHistogramYAxis(chart, ChargeHistogramStyle);

                SetupLegend(_chargeHistogram, chart);

                // The chart is added to Panels, and DrawChargeHistogram later reads it back as
                // Charts[0].
                _chargeHistogram.Panels.Add(chart);

                // Series are configured last, once the axes and legend they rely on exist.
                ConfigureHistogramSeries(chart);
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// Follows the same sequence as DrawFwhmHistogram but with no legend mode switching and no
        /// control label update; errors go to HandleError.
        /// </summary>
        public void DrawChargeHistogram()
        {
            try
            {
                if (_chargeHistogram == null)
                {
                    InitialiseChargeHistogram();
                }

                if (_chargeHistogram != null)
                {
                    NChart chart = _chargeHistogram.Charts[0];

                    // A series count that differs from PlotCount triggers a full rebuild of the
                    // chart.
                    if (chart.Series.Count != PlotCount())
                    {
                        InitialiseChargeHistogram();
                    }

                    if (!MultiPlots() && PlotCount() > 0)
                    {
                        NAreaSeries currentSeries = (NAreaSeries)chart.Series[0];

                        BlockadeViewerRecord temp = _targetAnalysisGroup.CurrentRecord;

                        DrawChargeHistogramSeries(currentSeries, temp);
                    }
                    else if (MultiPlots() && PlotCount() > 0)
                    {
                        int j = 0;
                        if (PlotCount() != chart.Series.Count)
                        {
                            InitialiseChargeHistogram();
                        }

                        foreach (BlockadeViewerRecord temp in _targetAnalysisGroup.Data)
                        {
                            if (temp.EventRecord.DePlot && j < chart.Series.Count)
                            {
                                NAreaSeries currentSeries = (NAreaSeries)chart.Series[j++];

                                DrawChargeHistogramSeries(currentSeries, temp);
                            }
                        }
                    }

                    _chargeHistogram.Document.Calculate();
                    _chargeHistogram.Document.RecalcLayout(_chargeHistogram.View.Context);
                    _chargeHistogram.Refresh();

                    NAxis axis = _chargeHistogram.Charts[0].Axis(StandardAxis.PrimaryX);
                    chargeHistogramXaxisMinInput.Value = axis.Scale.RulerRange.Begin;
                    chargeHistogramXaxisMaxInput.Value = axis.Scale.RulerRange.End;
                }
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }
        }

        /// <summary>
        /// The record's stored charge histogram is passed to DrawHistogramSeries; when it is null,
        /// UpdateChargeHistogram is first called for that record.
        /// </summary>
        private void DrawChargeHistogramSeries(NAreaSeries series, BlockadeViewerRecord temp)
        {
            ChargeHistogram histogram = temp.BvrChargeHistogram;
            if (histogram == null) UpdateChargeHistogram(temp);

            DrawHistogramSeries(series, histogram, temp);
        }

        /// <summary>
        /// Returns a new control that is not kept in any field, so the caller owns it.
        /// InitialiseStitchHistogram clears Charts, which replaces the chart added here.
        /// </summary>
        private Nevron.Chart.WinForm.NChartControl ProduceStitchedSizeHistogram()
        {
            Nevron.Chart.WinForm.NChartControl chartControl =
                    new Nevron.Chart.WinForm.NChartControl();

            chartControl.Charts.Add(new NCartesianChart());

            plotContextMenu.SetContextMenuEx(chartControl, genericChartContextMenu);
            chartControl.MouseDown += GenericChartMouseDown;

            InitialiseStitchHistogram(chartControl);
            DrawStitchHistogram(chartControl, GetStitchedData());

            chartControl.Refresh();

            return chartControl;
        }
        /// <summary>
        /// Sets up one Cartesian chart with dotted grids on both axes, axis titles, scientific Y
        /// labels, interlaced beige strips, a legend and a single light grey area series.
        /// Exceptions go to HandleError.
        /// </summary>
        private void InitialiseStitchHistogram(Nevron.Chart.WinForm.NChartControl chartControl)
        {
            try
            {
                chartControl.Charts.Clear();
                chartControl.Charts.Add(new Nevron.Chart.NCartesianChart());
                Nevron.Chart.NCartesianChart chart = (Nevron.Chart.NCartesianChart)chartControl.Charts[0];

                Nevron.Chart.NLinearScaleConfigurator xAxisConfigurator = new Nevron.Chart.NLinearScaleConfigurator();
                chart.Axis(Nevron.Chart.StandardAxis.PrimaryX).ScaleConfigurator = xAxisConfigurator;

                xAxisConfigurator.MajorGridStyle.SetShowAtWall(Nevron.Chart.ChartWallType.Back, true);
                xAxisConfigurator.MajorGridStyle.SetShowAtWall(Nevron.Chart.ChartWallType.Floor, true);
                xAxisConfigurator.MajorGridStyle.LineStyle.Pattern = Nevron.GraphicsCore.LinePattern.Dot;
                xAxisConfigurator.InnerMajorTickStyle.Visible = false;

                chart.Axis(Nevron.Chart.StandardAxis.PrimaryX).View = new Nevron.Chart.NRangeAxisView(new Nevron.GraphicsCore.NRange1DD(0, 1), true, false);

                if (UseVolumeForSize)
                {
                    xAxisConfigurator.Title.Text = "Particle Volume (fL)";
                }
                else
                {
                    // The micrometre title goes with DrawStitchHistogram dividing X by 1000 when
                    // QMicro is set and volume is not used.
                    xAxisConfigurator.Title.Text = (QMicro) ? "Particle Diameter (\u00B5m)" : "Particle Diameter (nm)";
                }

				// The same variable now holds the Y axis configurator, so the grid, title, format
				// and strip settings that follow apply to the Y axis.
				xAxisConfigurator = new Nevron.Chart.NLinearScaleConfigurator();
				chart.Axis(Nevron.Chart.StandardAxis.PrimaryY).ScaleConfigurator = xAxisConfigurator;

                xAxisConfigurator.MajorGridStyle.SetShowAtWall(Nevron.Chart.ChartWallType.Back, true);
				xAxisConfigurator.MajorGridStyle.SetShowAtWall(Nevron.Chart.ChartWallType.Left, true);
                xAxisConfigurator.MajorGridStyle.LineStyle.Pattern = Nevron.GraphicsCore.LinePattern.Dot;
                xAxisConfigurator.InnerMajorTickStyle.Visible = false;

                xAxisConfigurator.UseOrigin = true;

				chart.Axis(Nevron.Chart.StandardAxis.PrimaryY).View = new Nevron.Chart.NRangeAxisView(new Nevron.GraphicsCore.NRange1DD(0, 1), true, false);

                xAxisConfigurator.Title.Text = "Concentration (particles/mL)";

                // With this format a concentration of 12345 is labelled 1.23E+04.
                xAxisConfigurator.LabelValueFormatter = new Nevron.Dom.NNumericValueFormatter("0.00E+00");

                Nevron.Chart.NScaleStripStyle strip = new Nevron.Chart.NScaleStripStyle(new Nevron.GraphicsCore.NColorFillStyle(System.Drawing.Color.Beige), null, true, 0, 0, 1, 1);
				strip.SetShowAtWall(Nevron.Chart.ChartWallType.Back, true);
				strip.SetShowAtWall(Nevron.Chart.ChartWallType.Left, true);
				strip.Interlaced = true;

				xAxisConfigurator.StripStyles.Add(strip);

                Nevron.Chart.NLegend legend = chartControl.Legends.Add();
                chart.DisplayOnLegend = legend;

				// Exactly one series is created, and DrawStitchHistogram reads it as Series[0] of
				// Charts[0].
				chart.Series.Add(Nevron.Chart.SeriesType.Area);
				Nevron.Chart.NAreaSeries tempSeries = (Nevron.Chart.NAreaSeries)chart.Series[0];

                tempSeries.ClearDataPoints();
				tempSeries.Name = "Combined Histogram Data";
				tempSeries.DataLabelStyle.Visible = false;
				tempSeries.UseXValues = true;
				tempSeries.Id = 0;
				tempSeries.MarkerStyle.Visible = false;
				tempSeries.BorderStyle.Width = new Nevron.GraphicsCore.NLength(1);
				tempSeries.BorderStyle.Color = System.Drawing.Color.FromArgb(255, System.Drawing.Color.LightGray);
				Nevron.GraphicsCore.NColorFillStyle lg = new Nevron.GraphicsCore.NColorFillStyle(System.Drawing.Color.FromArgb(180, System.Drawing.Color.LightGray));
				tempSeries.DropLines = false;
				tempSeries.FillStyle = lg;

			}
            catch (Exception exception)
            {
                HandleError("", exception, false);
            }

        }
        /// <summary>
        /// Draws the merged data as a step outline: each bin value is held flat from its X to the
        /// next X. data must hold at least two points, because the last bin's width is taken from
        /// the final two X values.
        /// </summary>
        public void DrawStitchHistogram(Nevron.Chart.WinForm.NChartControl chartControl, List<SyvoVik.aData.DataPair> data)
        {
            Nevron.Chart.NAreaSeries tempSeries = (Nevron.Chart.NAreaSeries)chartControl.Charts[0].Series[0];

            double divisor = 1;
            if (QMicro && !UseVolumeForSize)
            {
                divisor = 1000;
            }

            // This leading 0 keeps Values one entry ahead of XValues, pairing 0 with the first X.
            // Each pair of adds below then puts Yk at Xk and again at X(k+1), producing the
            // vertical rise and flat top of each step.
            tempSeries.Values.Add(0);

            foreach (SyvoVik.aData.DataPair point in data)
            {
                tempSeries.XValues.Add(point.X / divisor);
                tempSeries.Values.Add(point.Y);

                tempSeries.XValues.Add(point.X / divisor);
                tempSeries.Values.Add(point.Y);
            }

            double highValue;

            // The last bin's width is repeated past the last point to close the outline. For
            // example, final X values 290 and 300 give 310, divided by 1000 in micrometre mode.
            highValue = (data[data.Count - 1].X + (data[data.Count - 1].X - data[data.Count - 2].X)) / divisor;

            // The final value is paired with highValue, and the extra X added after it brings
            // XValues level with Values, so the outline drops to 0 at highValue.
            tempSeries.XValues.Add(highValue);
            tempSeries.Values.Add(0);

            tempSeries.XValues.Add(highValue);
        }
        /// <summary>
        /// For each record flagged DePlot and DeCalibrated, builds a size histogram from the
        /// blockades marked for inclusion and puts all histograms on a shared bin grid. Each bin's
        /// percentage becomes a concentration; for example, 25 percent of 4.0E+08 is 1.0E+08.
        /// </summary>
        private List<SyvoVik.aData.DataPair> GetStitchedData()
        {
            List<SyvoVik.aData.DataPair> compositeData = new List<SyvoVik.aData.DataPair>();

            List<MagnitudeHistogram> histograms = new List<MagnitudeHistogram>();
            foreach (BlockadeViewerRecord bvrTemp in _targetAnalysisGroup.Data)
            {
                if (bvrTemp.EventRecord.DePlot && bvrTemp.EventRecord.DeCalibrated)
                {
                    MagnitudeHistogram histogram = new MagnitudeHistogram();
                    histogram.UseSize = true;
                    histogram.AutoBinSize = true;
                    histogram.UsesResistiveBlockades = true;

                    foreach (Blockade bTemp in bvrTemp.EventRecord.DeData)
                    {
                        if (bTemp.BlockadeIncludeInAnalysis)
                        {
                            histogram.Add(bTemp);
                        }
                    }

                    histogram.Calculate();
                    histograms.Add(histogram);
                }
            }

            // Aligning bin size and start lets bins from different records share edges, so their
            // points can be merged into one series.
            SetBinSizesTheSame(histograms);

            // i walks histograms in creation order, because this loop applies the same filter to
            // the same Data in the same order as the first loop.
            int i = 0;
            foreach (BlockadeViewerRecord bvrTemp in _targetAnalysisGroup.Data)
            {
                if (bvrTemp.EventRecord.DePlot && bvrTemp.EventRecord.DeCalibrated)
                {
                    Histogram histogram = histograms[i++];

                    for (int j = 0; j < histogram.BinCount; j++)
                    {
                        compositeData.Add(new SyvoVik.aData.DataPair(histogram.BinValue(j), histogram.Percentage(j) * bvrTemp.EventRecord.DeRawConcentration / 100));
                    }
                }
            }

            // Points from all records are interleaved by X before near-duplicates are removed.
            compositeData.Sort((a, b) => { return a.X.CompareTo(b.X); });


            // Walking backwards, pValue holds the X of the point after j, and it starts at
            // MinValue so the last point is never compared. Two points whose X values differ by
            // less than 0.5 keep only the larger Y. For example, (100.2, 5) followed by (100.4, 8)
            // keeps (100.4, 8).
            double pValue = Double.MinValue;
            for (int j = compositeData.Count - 1; j >= 0; j--)
            {
                if (Math.Abs(compositeData[j].X - pValue) < 0.5)
                {
                    if (compositeData[j].Y >= compositeData[j + 1].Y)
                    {
                        compositeData.RemoveAt(j + 1);

                    }
                    else
                    {
                        compositeData.RemoveAt(j);
                    }
                }
                // After either removal, index j holds the survivor, so its X becomes the value
                // compared with the next earlier point.
                pValue = compositeData[j].X;
            }

            return compositeData;
        }

        /// <summary>
        /// Takes the largest bin size and the smallest minimum bin value found across all
        /// histograms, then recalculates each histogram with both fixed and auto bin sizing turned
        /// off. An empty list changes nothing.
        /// </summary>
        private void SetBinSizesTheSame(List<MagnitudeHistogram> histograms)
        {
            double maxBinSize = 0;
            double minBinValue = double.MaxValue;
            foreach (MagnitudeHistogram histogram in histograms)
            {
                if (histogram.BinSize > maxBinSize) maxBinSize = histogram.BinSize;
                if (histogram.MinBinValue < minBinValue) minBinValue = histogram.MinBinValue;
            }

            foreach (MagnitudeHistogram histogramTemp in histograms)
            {
                Histogram histogram = (Histogram)histogramTemp;

                histogram.MinBinValue = minBinValue;
                histogram.BinSize = maxBinSize;
                histogram.BinCount = -1;
                histogram.AutoBinSize = false;

                histogram.Calculate();
            }
        }

        /// <summary>
        /// Nothing is changed when there are no data records. Otherwise all series are replaced by
        /// PlotCount new area series, which are styled from the plotted records in multi-plot mode
        /// or from the current record in single-plot mode.
        /// </summary>
        private void ConfigureHistogramSeries(NCartesianChart chart)
        {
            if (DataRecordCount() <= 0) return;

            chart.Series.Clear();

            for (int i = 0; i < PlotCount(); i++)
            {
                chart.Series.Add(Nevron.Chart.SeriesType.Area);
            }

            if (MultiPlots())
            {
                int k = 0;
                int plotIndex = 0;
                foreach (BlockadeViewerRecord temp in _targetAnalysisGroup.Data)
                {
                    if (temp.EventRecord.DePlot)
                    {
                        // k counts only records flagged DePlot, so series k is styled from the
                        // k-th plotted record.
                        NAreaSeries series = (NAreaSeries)chart.Series[k];
                        ConfigureIndividualHistogramSeries(series, k, temp);

                        k++;
                    }
                    plotIndex++;
                }
            }
            else
            {

                NAreaSeries series = (NAreaSeries)chart.Series[0];
                BlockadeViewerRecord temp = _targetAnalysisGroup.CurrentRecord;
                ConfigureIndividualHistogramSeries(series, 0, temp);
            }
        }

        /// <summary>
        /// Clears the series' points and names it from DeLabel, or "Series n" with n one above
        /// index, so index 0 gives "Series 1". It then hides markers and labels, plots against X
        /// values and applies the record's DataStyle.
        /// </summary>
        private void ConfigureIndividualHistogramSeries(NAreaSeries series, int index, BlockadeViewerRecord temp)
        {
            if (series == null || temp == null) return;

			// A missing style is filled with the default; the later null check stops the colour
			// and border styling if DataStyle is still null.
			if (temp.DataStyle == null)
			{
				ConfigureDefaultDataStyle(temp);
			}

			series.ClearDataPoints();

			if (string.IsNullOrEmpty(temp.EventRecord.DeLabel))
            {
                series.Name = "Series " + (index + 1);
            }
            else
            {
                series.Name = temp.EventRecord.DeLabel;
            }

            series.MarkerStyle.Visible = false;
            series.DataLabelStyle.Visible = false;
            series.UseXValues = true;

            if (temp.DataStyle == null) return;

            if (temp.DataStyle.TextStyle != null)
            {
                series.Legend.TextStyle = temp.DataStyle.TextStyle;
            }

            series.BorderStyle.Width = new Nevron.GraphicsCore.NLength(temp.DataStyle.BorderThickness);
            series.BorderStyle.Color = Color.FromArgb(255, temp.DataStyle.Colour);
            // The fill uses Translucency as its alpha, while the border uses the same colour at
            // full opacity, so the outline stays solid over a see-through fill.
            Nevron.GraphicsCore.NColorFillStyle lightColour = new Nevron.GraphicsCore.NColorFillStyle(Color.FromArgb(temp.DataStyle.Translucency, temp.DataStyle.Colour));

            series.DropLines = temp.DataStyle.DropLines;

            series.FillStyle = lightColour;
        }
    }
}
