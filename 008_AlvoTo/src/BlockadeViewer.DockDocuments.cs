/*
 * Converts the size limits of a record's blockade filters between raw magnitude, calibrated
 * diameter and calibrated volume, in place. Two per-filter flags, BfCalibratedValues and
 * BfUsesVolumeForSize, record which unit a filter holds, so each conversion acts only on filters
 * in the matching state and repeated calls do not compound. CreateNewDocument picks a
 * DockContainerItem by chart title and places it on the blockade plot bar or the shared graph bar,
 * and those bars are created on first use. The Zoom Trace document gets a toolbar whose buttons
 * move or rescale CurrentTraceZoom and redraw it. DataChanged enables or hides panels from the
 * record count across analysis groups, and most methods report exceptions through HandleError
 * instead of letting them propagate.
 */
using DevComponents.DotNetBar;
using DevComponents.Editors;
using ExoidLogger;
using FastReport.Utils;
using AlvoTo.Editors;
using SyvoVik;
using SyvoVik.aData;
using SignalProcessor;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Windows.Forms;

namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Rewrites calibrated diameter limits of the record's size filters as volumes. It runs
        /// only when the record is calibrated and its event record is not in volume mode, and per
        /// filter only when the filter holds calibrated values still marked as diameters. Each
        /// limit becomes (value/2000)^3 × 4.188790204; for example, 200 gives 0.1^3 × 4.188790204 ≈
        /// 0.0041888. ConvertFiltersFromVolumeToDiamter applies the inverse.
        /// </summary>
        private void ConvertFiltersFromDiamterToVolume(BlockadeViewerRecord record)
        {
            if (record.EventRecord.DeCalibrated && !record.EventRecord.DeUseVolumeForSize)
            {
                foreach (var filter in record.EventRecord.DeFilters)
                {
                    if (filter.BfSize != null && filter.BfCalibratedValues && !filter.BfUsesVolumeForSize)
                    {
                        switch (filter.BfSize.LtType)
                        {
                            case ComparisonType.CtEquals:
                                // Limits at or below 1e-6 are left unchanged, so a zero limit
                                // stays zero and is not cubed.
                                if (filter.BfSize.LtEqual > 1e-6)
                                {
                                    filter.BfSize.LtEqual = Math.Pow(filter.BfSize.LtEqual/2000, 3)*4.188790204;
                                }
                                break;
                            case ComparisonType.CtGreaterThan:
                                if (filter.BfSize.LtGreaterThan > 1e-6)
                                {
                                    filter.BfSize.LtGreaterThan = Math.Pow(filter.BfSize.LtGreaterThan/2000, 3)*4.188790204;
                                }
                                break;
                            case ComparisonType.CtLessThan:
                                if (filter.BfSize.LtLessThan > 1e-6)
                                {
                                    filter.BfSize.LtLessThan = Math.Pow(filter.BfSize.LtLessThan/2000, 3)*4.188790204;
                                }
                                break;
                            // A range carries two bounds, and each is converted on its own, so a
                            // range with only one bound set keeps the other as it was.
                            case ComparisonType.CtLimits:
                                if (filter.BfSize.LtGreaterThan > 1e-6)
                                {
                                    filter.BfSize.LtGreaterThan = Math.Pow(filter.BfSize.LtGreaterThan/2000, 3)*4.188790204;
                                }
                                if (filter.BfSize.LtLessThan > 1e-6)
                                {
                                    filter.BfSize.LtLessThan = Math.Pow(filter.BfSize.LtLessThan/2000, 3)*4.188790204;
                                }
                                break;
                        }
                        // The flag is set after the switch for every filter that passed the check,
                        // including comparison types the switch does not handle. A second call
                        // therefore skips the filter and never cubes a value twice.
                        filter.BfUsesVolumeForSize = true;
                    }
                }
            }
        }

        /// <summary>
        /// Inverse of ConvertFiltersFromDiamterToVolume. It acts only when the record is calibrated
        /// and in volume mode, and only on filters whose calibrated values are flagged as volumes.
        /// Each limit becomes 2000 × (value/4.188790204)^(1/3), because the 3 in the numerator and
        /// the denominator cancels. Tracing the earlier example, 0.0041888 gives 0.001^(1/3) = 0.1,
        /// then 200, so a round trip returns the starting diameter up to rounding.
        /// </summary>
        private void ConvertFiltersFromVolumeToDiamter(BlockadeViewerRecord record)
        {
            if (record.EventRecord.DeCalibrated && record.EventRecord.DeUseVolumeForSize)
            {
                foreach (var filter in record.EventRecord.DeFilters)
                {
                    if (filter.BfSize != null && filter.BfCalibratedValues && filter.BfUsesVolumeForSize)
                    {
                        switch (filter.BfSize.LtType)
                        {
                            case ComparisonType.CtEquals:
                                // This uses the same 1e-6 cut-off as the forward conversion, and
                                // smaller limits are kept as they are.
                                if (filter.BfSize.LtEqual > 1e-6)
                                {
                                    filter.BfSize.LtEqual = 2000*Math.Pow(3*filter.BfSize.LtEqual/(4.188790204*3),
                                        0.3333333333333333);
                                }
                                break;
                            case ComparisonType.CtGreaterThan:
                                if (filter.BfSize.LtGreaterThan > 1e-6)
                                {
                                    filter.BfSize.LtGreaterThan = 2000*Math.Pow(
                                        3*filter.BfSize.LtGreaterThan/(4.188790204*3), 0.3333333333333333);
                                }
                                break;
                            case ComparisonType.CtLessThan:
                                if (filter.BfSize.LtLessThan > 1e-6)
                                {
                                    filter.BfSize.LtLessThan = 2000*Math.Pow(3*filter.BfSize.LtLessThan/(4.188790204*3),
                                        0.3333333333333333);
                                }
                                break;
                            case ComparisonType.CtLimits:
                                if (filter.BfSize.LtGreaterThan > 1e-6)
                                {
                                    filter.BfSize.LtGreaterThan = 2000*Math.Pow(
                                        3*filter.BfSize.LtGreaterThan/(4.188790204*3), 0.3333333333333333);
                                }
                                if (filter.BfSize.LtLessThan > 1e-6)
                                {
                                    filter.BfSize.LtLessThan = 2000*Math.Pow(3*filter.BfSize.LtLessThan/(4.188790204*3),
                                        0.3333333333333333);
                                }
                                break;
                        }
                        // Clearing the flag marks the filter as holding diameters again, which is
                        // the state the forward conversion checks before it acts.
                        filter.BfUsesVolumeForSize = false;
                    }
                }
            }
        }

        /// <summary>
        /// Turns calibrated size limits back into raw magnitudes by dividing out the size
        /// calibration factor, undoing ConvertFiltersToSize. In volume mode the value is multiplied
        /// by 3/12.566370612 before the division; otherwise it is cubed. With factor 1, a volume of
        /// 12.566 gives 3 and a diameter of 2 gives 8. The branch follows the form's current
        /// UseVolumeForSize, not each filter's BfUsesVolumeForSize, so that setting must match the
        /// one in force when the filter was converted to size.
        /// </summary>
        private void ConvertFiltersToMagnitude(BlockadeViewerRecord record)
        {
            // A NaN or zero factor would give NaN or infinite limits, so the whole pass is skipped
            // and the filters keep their calibrated values.
            if (record.EventRecord.DeFilters != null && !double.IsNaN(record.EventRecord.DeSizeCalibrationFactor) && record.EventRecord.DeSizeCalibrationFactor != 0)
            {
                // Only filters flagged as calibrated are converted, so a repeat call never divides
                // twice. Unlike the size conversion, there is no small-value cut-off here and no
                // check of DeCalibrated.
                foreach (BlockadeFilter filter in
                    record.EventRecord.DeFilters.Where(
                        filter =>
                            filter.BfSize != null && filter.BfCalibratedValues))
                {
                    switch (filter.BfSize.LtType)
                    {
                        case ComparisonType.CtEquals:
                        {
                            double nValue = UseVolumeForSize ? 3*filter.BfSize.LtEqual/12.566370612 : Math.Pow(filter.BfSize.LtEqual, 3);
                            filter.BfSize.LtEqual = nValue/record.EventRecord.DeSizeCalibrationFactor;
                            }
                            break;
                        case ComparisonType.CtGreaterThan:
                        {
                           double nValue = UseVolumeForSize ? 3*filter.BfSize.LtGreaterThan/12.566370612 : Math.Pow(filter.BfSize.LtGreaterThan, 3);
                            filter.BfSize.LtGreaterThan = nValue/record.EventRecord.DeSizeCalibrationFactor;
                            }
                            break;
                        case ComparisonType.CtLessThan:
                        {
                             double nValue = UseVolumeForSize ? 3*filter.BfSize.LtLessThan/12.566370612 : Math.Pow(filter.BfSize.LtLessThan, 3);
                            filter.BfSize.LtLessThan = nValue/record.EventRecord.DeSizeCalibrationFactor;
                            }
                            break;
                        // The lower bound is converted first, and then nValue is reused for the
                        // upper bound.
                        case ComparisonType.CtLimits:
                        {
                            double nValue = UseVolumeForSize
                                ? 3*filter.BfSize.LtGreaterThan/12.566370612
                                : Math.Pow(filter.BfSize.LtGreaterThan, 3);
                            filter.BfSize.LtGreaterThan = nValue/record.EventRecord.DeSizeCalibrationFactor;
                            nValue = UseVolumeForSize
                                ? 3*filter.BfSize.LtLessThan/12.566370612
                                : Math.Pow(filter.BfSize.LtLessThan, 3);
                            filter.BfSize.LtLessThan = nValue/record.EventRecord.DeSizeCalibrationFactor;
                        }
                            break;
                    }
                    // Marking the filter as raw lets ConvertFiltersToSize pick it up again later.
                    filter.BfCalibratedValues = false;
                }
            }
        }

        /// <summary>
        /// Converts raw magnitude limits to calibrated sizes for a calibrated record. In volume
        /// mode a limit becomes 4 × value × factor × 3.141592653 / 3; otherwise it becomes the cube
        /// root of value × factor. With factor 8, a magnitude of 1 gives a diameter of 2 or a
        /// volume of about 33.51. Only filters not yet flagged as calibrated are changed, so repeat
        /// calls do not compound.
        /// </summary>
        private void ConvertFiltersToSize(BlockadeViewerRecord record)
        {
            // A null record, event record or filter list, or an empty list, ends the call with
            // nothing changed.
            if (record == null || record.EventRecord == null || record.EventRecord.DeFilters == null ||
                record.EventRecord.DeFilters.Count <= 0)
                return;

            if (record.EventRecord.DeCalibrated)
            {
                foreach (var filter in record.EventRecord.DeFilters)
                {
                    if (filter.BfSize != null && !filter.BfCalibratedValues)
                    {
                        switch (filter.BfSize.LtType)
                        {
                            case ComparisonType.CtEquals:
                                // The equals limit uses a 0.00001 cut-off, while the other limits
                                // use 0.000001. Values at or below the cut-off are left unscaled.
                                if (filter.BfSize.LtEqual > 0.00001)
                                {
                                    if (UseVolumeForSize)
                                    {
                                       filter.BfSize.LtEqual = 4*filter.BfSize.LtEqual*record.EventRecord.DeSizeCalibrationFactor*3.141592653/3;
                                    }
                                    else
                                    {
                                        filter.BfSize.LtEqual = Math.Pow(filter.BfSize.LtEqual*record.EventRecord.DeSizeCalibrationFactor, 1/3.0);
                                    }
                                }
                                break;
                            case ComparisonType.CtGreaterThan:
                                if (filter.BfSize.LtGreaterThan > 0.000001 )
                                {
                                    if (UseVolumeForSize)
                                    {
                                        filter.BfSize.LtGreaterThan = 4 * filter.BfSize.LtGreaterThan * record.EventRecord.DeSizeCalibrationFactor * 3.141592653 / 3;
                                    }
                                    else
                                    {
                                        filter.BfSize.LtGreaterThan = Math.Pow(filter.BfSize.LtGreaterThan*record.EventRecord.DeSizeCalibrationFactor, 1 / 3.0);
                                    }
                                }
                                break;
                            case ComparisonType.CtLessThan:
                                if (filter.BfSize.LtLessThan > 0.000001)
                                {
                                   if (UseVolumeForSize)
                                    {
                                        filter.BfSize.LtLessThan = 4 * filter.BfSize.LtLessThan * record.EventRecord.DeSizeCalibrationFactor*3.141592653/3;
                                   }
                                   else
                                   {
                                        filter.BfSize.LtLessThan =Math.Pow(filter.BfSize.LtLessThan*record.EventRecord.DeSizeCalibrationFactor,1/3.0);
                                    }
                                }
                                break;
                            // For a range, the unit mode is chosen once, and then each bound above
                            // the cut-off is converted independently.
                            case ComparisonType.CtLimits:
                                if (UseVolumeForSize)
                                {
                                    if (filter.BfSize.LtLessThan > 0.000001)
                                    {
                                        filter.BfSize.LtLessThan = 4*filter.BfSize.LtLessThan*record.EventRecord.DeSizeCalibrationFactor*3.141592653/3;
                                    }
                                    if (filter.BfSize.LtGreaterThan > 0.000001)
                                    {
                                        filter.BfSize.LtGreaterThan = 4 * filter.BfSize.LtGreaterThan*record.EventRecord.DeSizeCalibrationFactor*3.141592653 / 3;
                                    }
                                }
                                else
                                {
                                    if (filter.BfSize.LtLessThan > 0.000001)
                                    {
                                        filter.BfSize.LtLessThan = Math.Pow(filter.BfSize.LtLessThan*record.EventRecord.DeSizeCalibrationFactor, 1 / 3.0);
                                    }
                                    if (filter.BfSize.LtGreaterThan > 0.000001)
                                    {
                                        filter.BfSize.LtGreaterThan = Math.Pow(filter.BfSize.LtGreaterThan * record.EventRecord.DeSizeCalibrationFactor, 1 / 3.0);
                                    }
                                }
                                break;
                        }
                        // Both flags are written for every filter reached here, recording the unit
                        // the values now hold. The diameter and volume converters and
                        // ConvertFiltersToMagnitude read these flags to decide whether to act.
                        filter.BfCalibratedValues = true;
                        filter.BfUsesVolumeForSize = UseVolumeForSize;
                    }
                }
            }
        }

        /// <summary>
        /// Shows a chart control as a tabbed document, choosing the document item and the bar by
        /// title text. Only "Blockade Plot" reuses its item across calls. Every other listed title
        /// creates a new DockContainerItem, stores it in its field and attaches a VisibleChanged
        /// handler, while unlisted titles get an item named after the title with no handler. The
        /// Blockade Plot goes on its own bar with no tab close button, and all others share the
        /// graph document bar.
        /// </summary>
        private void CreateNewDocument(string text, Control control)
        {
            try
            {
                DockContainerItem document;
                Bar bar;

                switch (text)
                {
                    case "Blockade Plot":
                        // The item is created once and kept, so the later Contains check can find
                        // it and only reselect its tab.
                        if (blockadePlotDocument == null)
                        {
                            blockadePlotDocument = new DockContainerItem("blockadePlotDocument", text);
                        }
                        document = blockadePlotDocument;
                        bar = GetBlockadePlotBar();
                        bar.DockTabCloseButtonVisible = false;
                        break;
                    case "Duration Histogram":
                        _durationHistogramDocument = new DockContainerItem("durationHistogramDocument", text);
                        document = _durationHistogramDocument;
                        _durationHistogramDocument.VisibleChanged += DurationHistogramDocumentVisibleChanged;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Charge Histogram":
                        _chargeHistogramDocument = new DockContainerItem("chargeHistogramDocument", text);
                        document = _chargeHistogramDocument;
                        _chargeHistogramDocument.VisibleChanged += ChartDocumentVisibleChanged;
                        bar = GetGraphDocumentBar();
                        break;
                    case "FWHM Histogram":
                        _fWhmHistogramDocument = new DockContainerItem("fWHMHistogramDocument", text);
                        document = _fWhmHistogramDocument;
                        _fWhmHistogramDocument.VisibleChanged += fWHMHistogramDocument_VisibleChanged;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Size Histogram":
                        _sizeHistogramDocument = new DockContainerItem("sizeHistogramDocument", "Size Histogram");
                        document = _sizeHistogramDocument;
                        _sizeHistogramDocument.VisibleChanged += sizeHistogramDocument_VisibleChanged;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Charge vs Size":
                        _chargevSizePlotDocument = new DockContainerItem("chargevSizePlotDocument", "Charge vs Size");
                        _chargevSizePlotDocument.VisibleChanged += ChartDocumentVisibleChanged;
                        document = _chargevSizePlotDocument;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Duration vs Size":
                        _durationVSizePlotDocument = new DockContainerItem("durationVSizePlotDocument",
                            "Duration vs Size");
                        _durationVSizePlotDocument.VisibleChanged += durationVSizePlotDocument_VisibleChanged;
                        document = _durationVSizePlotDocument;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Duration vs Size Density":
                        _durationVSizeDensityPlotDocument = new DockContainerItem("durationVSizeDensityPlotDocument",
                            "Duration vs Size Density");
                        _durationVSizeDensityPlotDocument.VisibleChanged += durationVSizeDensityPlotDocument_VisibleChanged;
                        document = _durationVSizeDensityPlotDocument;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Charge vs Duration":
                        _durationvChargePlotDocument = new DockContainerItem("chargevDurationPlotDocument",
                            "Charge vs Duration");
                        _durationvChargePlotDocument.VisibleChanged += ChartDocumentVisibleChanged;
                        document = _durationvChargePlotDocument;
                        bar = GetGraphDocumentBar();
                        break;
                    case "FWHM vs Duration":
                        _durationVFwhmPlotDocument = new DockContainerItem("durationVFwhmPlotDocument", "FWHM vs Duration");
                        _durationVFwhmPlotDocument.VisibleChanged += durationVFwhmPlotDocument_VisibleChanged;
                        document = _durationVFwhmPlotDocument;
                        bar = GetGraphDocumentBar();
                        break;
                    case "FWHM vs Size":
                        _fwhmVSizePlotDocument = new DockContainerItem("fwhmVSizePlotDocument", text);
                        document = _fwhmVSizePlotDocument;
                        _fwhmVSizePlotDocument.VisibleChanged += fwhmVSizePlotDocument_VisibleChanged;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Rate Plot":
                        _particleRatePlotDocument = new DockContainerItem("Rate Plot", text);
                        document = _particleRatePlotDocument;
                        _particleRatePlotDocument.VisibleChanged += _particleRatePlotDocument_VisibleChanged;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Mean Duration":
                        _meanDurationRatePlotDocument = new DockContainerItem("Mean Duration", text);
                        document = _meanDurationRatePlotDocument;
                        _meanDurationRatePlotDocument.VisibleChanged += _meanDurationRatePlotDocument_VisibleChanged;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Full Trace":
                        _fullTracePlotDocument = new DockContainerItem("Full Trace", text);
                        document = _fullTracePlotDocument;
                        _fullTracePlotDocument.VisibleChanged += _fullTracePlotDocument_VisibleChanged;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Zoom Trace":
                        _zoomTracePlotDocument = new DockContainerItem("Zoom Trace", text);
                        document = _zoomTracePlotDocument;
                        // The zoom trace gets a panel holding a bottom toolbar, with the chart
                        // filling the rest. The panel, not the chart, becomes the document's
                        // control.
                        var containerPanel = new Panel();
                        var zoomToolBar = CreateZoomToolBar();
                        containerPanel.Controls.Add(zoomToolBar);
                        control.Dock = DockStyle.Fill;
                        containerPanel.Controls.Add(control);
                        // WinForms lays out docked controls from the back of the z-order first.
                        // Sending the toolbar back lets it claim the bottom strip before the Fill
                        // chart takes the remaining space, so the chart does not sit underneath
                        // the toolbar.
                        zoomToolBar.SendToBack();
                        control = containerPanel;
                        _zoomTracePlotDocument.VisibleChanged += _zoomTracePlotDocument_VisibleChanged;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Blockade Index":
                        _rmsTracePlotDocument = new DockContainerItem("Blockade Index", text);
                        document = _rmsTracePlotDocument;
                        _rmsTracePlotDocument.VisibleChanged += _rmsTracePlotDocument_VisibleChanged;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Mean Size":
                        _meanSizeRatePlotDocument = new DockContainerItem("Mean Size", text);
                        document = _meanSizeRatePlotDocument;
                        _meanSizeRatePlotDocument.VisibleChanged += _meanSizeRatePlotDocument_VisibleChanged;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Cumulative Charge Plot":
                        _cumulativeChargePlotDocument = new DockContainerItem("Cumulative Charge", text);
                        document = _cumulativeChargePlotDocument;
                        _cumulativeChargePlotDocument.VisibleChanged += PlotDocumentVisibleChanged;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Charge Duration Plot":
                        _chargeDurationPlotDocument = new DockContainerItem("Charge Duration", text);
                        document = _chargeDurationPlotDocument;
                        _chargeDurationPlotDocument.VisibleChanged += PlotDocumentVisibleChanged;
                        bar = GetGraphDocumentBar();
                        break;
                    case "Charge Rate Plot":
                        _chargeRatePlotDocument = new DockContainerItem("Charge Rate", text);
                        document = _chargeRatePlotDocument;
                        _chargeRatePlotDocument.VisibleChanged += PlotDocumentVisibleChanged;
                        bar = GetGraphDocumentBar();
                        break;
                    default:
                        document = new DockContainerItem(text, text);
                        bar = GetGraphDocumentBar();
                        break;
                }
                // If a bar lookup failed and returned null, dereferencing it here or above throws,
                // and the catch handles it.
                document.Control = control;
                document.Visible = true;
                // A new item is added, the bar is made visible if hidden, its tab is selected, and
                // RecalcLayout lays out the added tab. An item already on the bar, which only
                // happens for the reused Blockade Plot, just has its tab selected.
                if (!bar.Items.Contains(document))
                {
                    bar.Items.Add(document);
                    if (!bar.Visible)
                    {
                        bar.Visible = true;
                    }
                    bar.SelectedDockTab = bar.Items.IndexOf(document);
                    bar.RecalcLayout();
                }
                else
                {
                    bar.SelectedDockTab = bar.Items.IndexOf(document);
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Builds the toolbar docked under the zoom trace chart, with four right-aligned buttons:
        /// Zoom In and Zoom Out, then a group separator before Move Down and Move Up.
        /// moveLeftButton is labelled Move Down and wired to moveDownButton_Click, and
        /// moveRightButton is labelled Move Up.
        /// </summary>
        private Bar CreateZoomToolBar()
        {
            var toolBar = new Bar
            {
                Dock = DockStyle.Bottom,
                BarType = eBarType.Toolbar,
                BackColor = Color.White
            };

            var zoomInButton = new ButtonItem
            {
                Visible = true,
                Text = "Zoom In",
                ItemAlignment = eItemAlignment.Far,
                Image = Properties.Resources.Zoom_In_26
            };
            zoomInButton.Click += zoomInButton_Click;
            toolBar.Items.Add(zoomInButton);

            var zoomOutButton = new ButtonItem
            {
                Visible = true,
                Text = "Zoom Out",
                ItemAlignment = eItemAlignment.Far,
                Image = Properties.Resources.Zoom_Out_26
            };
            zoomOutButton.Click += zoomOutButton_Click;
            toolBar.Items.Add(zoomOutButton);

            var moveLeftButton = new ButtonItem
            {
                Visible = true,
                Text = "Move Down",
                ItemAlignment = eItemAlignment.Far,
                Image = Properties.Resources.play_back_26,
                BeginGroup = true
            };
            moveLeftButton.Click += moveDownButton_Click;
            toolBar.Items.Add(moveLeftButton);

            var moveRightButton = new ButtonItem
            {
                Visible = true,
                Text = "Move Up",
                ItemAlignment = eItemAlignment.Far,
                Image = Properties.Resources.play_26
            };
            moveRightButton.Click += moveUpButton_Click;
            toolBar.Items.Add(moveRightButton);

            return toolBar;
        }

        /// <summary>
        /// Passes +1 to CurrentTraceZoom.Move and redraws the zoom plot; moveDownButton_Click does
        /// the same with -1.
        /// </summary>
        private void moveUpButton_Click(object sender, EventArgs e)
        {
            // The zoom is created lazily. Each handler checks again for null after loading,
            // because LoadCurrentTraceZoom may leave it unset.
            if (CurrentTraceZoom == null)
                LoadCurrentTraceZoom();

            if (CurrentTraceZoom != null)
            {
                CurrentTraceZoom.Move(1);
                DrawZoomTracePlot();
            }
        }

        private void moveDownButton_Click(object sender, EventArgs e)
        {
            if (CurrentTraceZoom == null)
                LoadCurrentTraceZoom();

            if (CurrentTraceZoom == null) return;
            CurrentTraceZoom.Move(-1);
            DrawZoomTracePlot();
        }

        /// <summary>
        /// Passes 0.5 to CurrentTraceZoom.Zoom, where zoomInButton_Click passes 2, then redraws.
        /// Nothing happens if no zoom can be loaded.
        /// </summary>
        private void zoomOutButton_Click(object sender, EventArgs e)
        {
            if (CurrentTraceZoom == null)
                LoadCurrentTraceZoom();

            if (CurrentTraceZoom == null) return;
            CurrentTraceZoom.Zoom(0.5);
            DrawZoomTracePlot();
        }

        private void zoomInButton_Click(object sender, EventArgs e)
        {
            if (CurrentTraceZoom == null)
                LoadCurrentTraceZoom();

            if (CurrentTraceZoom == null) return;
            CurrentTraceZoom.Zoom(2);
            DrawZoomTracePlot();
        }

        /// <summary>
        /// Updates the panels after the loaded data changes. With no records across the analysis
        /// groups, it reports false to OnResultsLoadedChange and hides and disables bar6. It then
        /// selects superTabItem4 with its panel enabled if unprocessed files are waiting, or
        /// superTabItem3 with that panel disabled if not. With records, it reports true and
        /// re-enables bar6 as an auto-hide bar.
        /// </summary>
        private void DataChanged()
        {
            if (DataRecordCount() <= 0)
            {
                // The event is null when nobody has subscribed, so it is checked before being
                // raised.
                if (OnResultsLoadedChange != null)
                    OnResultsLoadedChange(false);

                // Only a docked bar6 is hidden; in any other state it stays as it is, but it is
                // still disabled below.
                if (bar6.BarState == eBarState.Docked)
                    bar6.Hide();

                bar6.Enabled = false;

                // _unprocessedFiles is set by InitialiseDataSources, which has to run before the
                // first call here.
                if (_unprocessedFiles.Count <= 0)
                {
                    superTabControl2.SelectedTab = superTabItem3;
                    superTabControlPanel4.Enabled = false;
                }
                else
                {
                    superTabControl2.SelectedTab = superTabItem4;
                    superTabControlPanel4.Enabled = true;
                }
            }
            else
            {
                if (OnResultsLoadedChange != null)
                    OnResultsLoadedChange(true);

                bar6.AutoHide = true;
                bar6.Enabled = true;
                superTabControlPanel4.Enabled = true;

            }
        }

        /// <summary>
        /// Shows or hides the data manager bar. Showing adds the document to the bar only if it is
        /// absent, then makes both visible. Hiding hides only the bar and leaves the document on
        /// it, so the next show does not add it again.
        /// </summary>
        public void DataManagerVisisble(bool _val)
        {
            try
            {
                if (_val)
                {
                    if (!dataManagerBar.Items.Contains(dataManagerDocument))
                    {
                        dataManagerBar.Items.Add(dataManagerDocument);
                    }

                    dataManagerBar.Visible = true;
                    dataManagerDocument.Visible = true;
                }
                else
                dataManagerBar.Visible = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Sums the record counts of all analysis groups, skipping groups with no data list. A null
        /// group list counts as zero.
        /// </summary>
        private int DataRecordCount()
        {
            var count = 0;

            if (_analysisGroups != null)
            {
                foreach (var analysisGroup in _analysisGroups)
                {
                    if (analysisGroup.Data != null && analysisGroup.Data.Count > 0)
                        count += analysisGroup.Data.Count;
                }
            }

            return count;
        }

        public void DataTableVisible(bool _val)
        {
        }

        /// <summary>
        /// When a tab on the graph document bar is clicked, passes the selected tab's name to
        /// SetSelectedChartToTab so that the chosen chart follows the tab.
        /// </summary>
        private void DockTabControl_Click(object sender, EventArgs e)
        {
            var control = sender as TabStrip;
            if (control != null) SetSelectedChartToTab(control.SelectedTab.Name);
        }

        /// <summary>
        /// Returns the first bar in the manager whose items include the document, or null if none
        /// does.
        /// </summary>
        private Bar GetBar(DockContainerItem document)
        {
            return dotNetBarManager1.Bars.Cast<Bar>().FirstOrDefault(tempBar => tempBar.Items.Contains(document));
        }

        /// <summary>
        /// On first call, creates the blockade plot bar and docks it left of _graphPlotBar when
        /// that exists, or alone in the document dock site otherwise. Later calls return the stored
        /// bar. On an exception the error is reported and null is returned.
        /// </summary>
        private Bar GetBlockadePlotBar()
        {
            try
            {
                if (blockadePlotBar == null)
                {
                    blockadePlotBar = BarUtilities.CreateDocumentBar();
                    if (_graphPlotBar != null)
                    {
                        documentDockSite.GetDocumentUIManager().Dock(_graphPlotBar, blockadePlotBar, eDockSide.Left);
                    }
                    else
                    {
                        documentDockSite.GetDocumentUIManager().Dock(blockadePlotBar);
                    }
                }

                return blockadePlotBar;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
                return null;
            }
        }

        /// <summary>
        /// Returns a new empty list on each call.
        /// </summary>
        private List<SampledRecord> GetFiles() {
            try {
                return new List<SampledRecord>();
            } catch (Exception ex) {
                HandleError("", ex, false);
                
                return null;
            }
        }

        /// <summary>
        /// Returns the first document-side bar that is not the blockade plot bar, making it visible
        /// in case it was hidden. When none exists, it creates one named barDocuments, docks it
        /// right of the blockade plot bar, hooks DockTabControl_Click and shows close buttons on
        /// every tab. On an exception the error is reported and null is returned.
        /// </summary>
        private Bar GetGraphDocumentBar()
        {
            try
            {
                // The loop returns on its first pass, so only the first matching bar is ever used.
                foreach (var tempBar in dotNetBarManager1.Bars.Cast<Bar>().Where(tempBar => tempBar.DockSide == eDockSide.Document).Where(tempBar => tempBar != blockadePlotBar))
                {
                    tempBar.Visible = true;
                    return tempBar;
                }

                var newBar = BarUtilities.CreateDocumentBar();
                newBar.Name = "barDocuments";
                documentDockSite.GetDocumentUIManager().Dock(blockadePlotBar, newBar, eDockSide.Right);
                newBar.DockTabControl.Click += DockTabControl_Click;
                newBar.TabNavigation = false;
                newBar.DockTabControl.CloseButtonOnTabsAlwaysDisplayed = true;
                newBar.DockTabCloseButtonVisible = true;
                return newBar;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);

                return null;
            }
        }

        /// <summary>
        ///     Generates a random number thread safe.
        /// </summary>
        /// <param name="min">The minimum number.</param>
        /// <param name="max">The maximum number.</param>
        /// <returns>A random number.</returns>
        public static int GetRandomNumber(int min, int max)
        {
            // System.Random is not safe for concurrent use, so every call goes through the shared
            // lock. Next returns a value from min up to but not including max, returns min when
            // the two are equal, and throws when min exceeds max.
            lock (syncLock)
            {
                // synchronize
                return getrandom.Next(min, max);
            }
        }

        /// <summary>
        /// Reports the exception through ErrorHandler with the dialog always shown, then counts it
        /// as usage when the CollectImprovementData setting is on. Three-argument calls resolve to
        /// this overload, because C# prefers a candidate that needs no default arguments over the
        /// static one.
        /// </summary>
        private void HandleError(string mssg, Exception e, bool terminate)
        {
            ErrorHandler.HandleError(e, terminate, true);

            if(Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage("Exception Handled");

        }

        /// <summary>
        /// Static variant for callers that need to suppress the error dialog; otherwise it reports
        /// in the same way as the instance overload.
        /// </summary>
        private static void HandleError(string mssg, Exception e, bool terminate = false, bool showDialog = true)
        {
            ErrorHandler.HandleError(e, terminate, showDialog);

            if (Properties.Settings.Default.CollectImprovementData)
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage("Exception Handled");
        }

        /// <summary>
        /// Starts with an empty unprocessed-file list and binds it to the binding source.
        /// ResetBindings(false) makes bound controls re-read the items, where false means the
        /// list's schema has not changed.
        /// </summary>
        private void InitialiseDataSources()
        {
            try
            {
                _unprocessedFiles = new List<SaveRecord>();
                unprocessedRecordBindingSource.DataSource = _unprocessedFiles;
                unprocessedRecordBindingSource.ResetBindings(false);
                
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        ///     Used to check if ok to change measurement units
        /// </summary>
        /// <returns></returns>
        public bool IsCurrentDataSetCalibrated()
        {
            // A null anywhere along the group, current record or event record chain throws here.
            // The catch reports it and returns false, so missing data counts as uncalibrated and
            // still shows the error dialog.
            try
            {
                return _targetAnalysisGroup.CurrentRecord.EventRecord.DeCalibrated;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);

                return false;
            }
        }
    }
}
