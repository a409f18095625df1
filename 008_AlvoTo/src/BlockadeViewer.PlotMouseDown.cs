/*
 * Handles left clicks on five scatter plots of the blockade viewer and builds FastReport previews
 * for the current record. Each plot handler hit-tests the click: a data point selects its record
 * and moves the data-stream binding source to that event, a legend entry opens the legend editor
 * (optionally copying the style to every other record), and a primary axis opens the axis editor.
 * All plot clicks are ignored while the target analysis group is signed. The report methods share
 * one sequence: switch _multiplot off, refresh stats, bind the current record to deBindingSource,
 * fill the loaded report template, render charts to bitmaps for its picture objects, restore
 * _multiplot and then show the modal preview. _targetAnalysisGroup, deBindingSource,
 * _reportPreview and _multiplot are the state these methods share.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using SyvoVik;
using FastReport;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using AlvoTo.Editors;

namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Mouse-down handler for the charge-versus-size plot. A hit on a tagged data series wins
        /// over a legend hit, which wins over an axis hit; a click that hits none of them does
        /// nothing.
        /// </summary>
        private void ChargevSizePlotMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // The hit test runs before the button and signed checks, so it is evaluated for
                // every button even though only a left click in an unsigned group goes on to use
                // it.
                var hitTestResult = this._chargevSizePlot.HitTest(e.X, e.Y);
                var tester = -1;
                // Right and middle clicks leave the plot untouched here.
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }
                // A signed group is read-only for these interactions: neither record selection nor
                // style or label editing is allowed.
                if (this._targetAnalysisGroup.Signed)
                {
                    return;
                }
                if (hitTestResult.Series != null)
                {
                    // Only series whose Tag holds a BlockadeViewerRecord map back to data; a
                    // series without such a tag is ignored even though it was hit.
                    if (hitTestResult.Series.Tag != null && hitTestResult.Series.Tag is BlockadeViewerRecord)
                    {
                        // The record is made current first, so the binding source below is
                        // positioned within the newly selected record's data.
                        this.UpdateUItoNewrecord((BlockadeViewerRecord)hitTestResult.Series.Tag, true);
                        // DataIndex turns the plotted point index into an index into
                        // EventRecord.DeData, so the point order on the chart does not have to
                        // match the order of the stored events.
                        var index = ((BlockadeViewerRecord)hitTestResult.Series.Tag).DataIndex(hitTestResult.DataPointIndex);
                        // IndexOf finds the same event object in the binding source's list and
                        // moving Position to it selects the matching row in any control bound to
                        // that source.
                        this.blockadeDataStreamBindingSource.Position = this.blockadeDataStreamBindingSource.IndexOf(((BlockadeViewerRecord)hitTestResult.Series.Tag).EventRecord.DeData[index]);
                    }
                }
                else
                {
                    if (hitTestResult.LegendDataItem != null)
                    {
                        // ObjectIndex is used as the series index within Charts[0].Series, i.e.
                        // the legend order is treated as the series order.
                        tester = hitTestResult.ObjectIndex;
                        // DataStyleIndex converts the series index into an index into
                        // _targetAnalysisGroup.Data; both indices are kept because the chart
                        // series and the data list are addressed separately.
                        var _dsindex = this.DataStyleIndex(tester);
                        // The editor receives the chart, the clicked series and the record's
                        // DataStyle object, so style edits reach the record through that shared
                        // object rather than through a return value.
                        var dlg = new ChartLegendEditor(this._chargevSizePlot, this._chargevSizePlot.Charts[0].Series[tester], this._targetAnalysisGroup.Data[_dsindex].DataStyle);
                        // ShowDialog blocks, so everything below reads the values the user left in
                        // the dialog after it closes.
                        dlg.ShowDialog();
                        // The label is written back only when it changed, so closing the dialog
                        // without editing does not mark the record as modified.
                        if (this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeLabel != dlg.SeriesLabel)
                        {
                            this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeLabel = dlg.SeriesLabel;
                            // This test repeats the signed check made on entry and only gates the
                            // modified flags.
                            if (!this._targetAnalysisGroup.Signed)
                            {
                                this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeModified = true;
                                // Besides flagging the single record, the group-level flag records
                                // that the group as a whole holds unsaved changes.
                                this._targetAnalysisGroup.ContainsModifiedData = true;
                            }
                        }
                        // Copying to all records only matters when the chart has more than one
                        // series; with a single series the loop is skipped.
                        if (dlg.ApplyAttributesToAll && this._chargevSizePlot.Charts[0].Series.Count > 1)
                        {
                            // count mirrors the position of each record in Data so the edited
                            // record itself can be recognised and skipped.
                            var count = 0;
                            foreach (var blockadeViewerRecord in this._targetAnalysisGroup.Data)
                            {
                                var num = count;
                                // checked makes an overflow of the counter throw OverflowException
                                // instead of wrapping to a negative index.
                                count = checked(num + 1);
                                // Example: with three records and _dsindex = 1, records 0 and 2
                                // receive the copied style and record 1 keeps its own.
                                if (num != _dsindex)
                                {
                                    // Border size, text style, translucency, shape and size are
                                    // copied; the colour is not, so each record keeps its own hue.
                                    blockadeViewerRecord.DataStyle.PointBorderSize = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointBorderSize;
                                    blockadeViewerRecord.DataStyle.TextStyle = this._targetAnalysisGroup.Data[_dsindex].DataStyle.TextStyle;
                                    blockadeViewerRecord.DataStyle.Translucency = this._targetAnalysisGroup.Data[_dsindex].DataStyle.Translucency;
                                    blockadeViewerRecord.DataStyle.PointShape = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointShape;
                                    blockadeViewerRecord.DataStyle.PointSize = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointSize;
                                    // The new translucency becomes the alpha channel of the
                                    // record's existing colour, e.g. Translucency 128 on opaque
                                    // red (255,255,0,0) gives (128,255,0,0). A translucency
                                    // outside 0 to 255 makes Color.FromArgb throw
                                    // ArgumentException, which the catch block below handles.
                                    blockadeViewerRecord.DataStyle.Colour = Color.FromArgb(blockadeViewerRecord.DataStyle.Translucency, blockadeViewerRecord.DataStyle.Colour);
                                }
                            }
                        }
                        // The charts and the tree are redrawn after any legend edit so the new
                        // label and styles become visible.
                        this.UpdateGraphs();
                        this.RenderTree(true);
                    }
                    else if (hitTestResult.Axis != null)
                    {
                        // Axes are matched by their literal chart names; any other axis that is
                        // hit opens no editor.
                        if (hitTestResult.Axis.Name == "Standard Axis - PrimaryX")
                        {
                            var xDlg = new XAxisEditor(this._chargevSizePlot, this._chargevSizePlot.Charts[0].Axis(StandardAxis.PrimaryX), this.ChargevSizeStyle.XAxis);
                            xDlg.ShowDialog();
                        }
                        if (hitTestResult.Axis.Name == "Standard Axis - PrimaryY")
                        {
                            // The Y axis is edited with the same XAxisEditor class, paired with
                            // the Y-axis part of the plot style.
                            var yDlg = new XAxisEditor(this._chargevSizePlot, this._chargevSizePlot.Charts[0].Axis(StandardAxis.PrimaryY), this.ChargevSizeStyle.YAxis);
                            yDlg.ShowDialog();
                        }
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                // Any exception from hit testing, dialogs or style copying is passed to
                // HandleError with an empty message and false as its last argument rather than
                // escaping the event handler.
                this.HandleError(string.Empty, ex, false);
            }
        }

        /// <summary>
        /// Mouse-down handler for the duration-versus-size plot; it follows the charge-versus-size
        /// handler except for how a data-point click changes the current record.
        /// </summary>
        private void DurationVsizePlotMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                var hitTestResult = this._durationVsizePlot.HitTest(e.X, e.Y);
                var tester = -1;
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }
                if (this._targetAnalysisGroup.Signed)
                {
                    return;
                }
                if (hitTestResult.Series != null)
                {
                    if (hitTestResult.Series.Tag != null && hitTestResult.Series.Tag is BlockadeViewerRecord)
                    {
                        // The DeData index is worked out before any record switch, using the
                        // tagged record of the clicked series.
                        var index = ((BlockadeViewerRecord)hitTestResult.Series.Tag).DataIndex(hitTestResult.DataPointIndex);
                        // The UI is switched only when the clicked series belongs to a record
                        // other than the current one, and with false as the second argument
                        // instead of true.
                        if (((BlockadeViewerRecord)hitTestResult.Series.Tag) != this._targetAnalysisGroup.CurrentRecord)
                        {
                            this.UpdateUItoNewrecord((BlockadeViewerRecord)hitTestResult.Series.Tag, false);
                            // On a record change the position is set inside this block and then
                            // set again to the same event just below.
                            this.blockadeDataStreamBindingSource.Position = this.blockadeDataStreamBindingSource.IndexOf(((BlockadeViewerRecord)hitTestResult.Series.Tag).EventRecord.DeData[index]);
                        }
                        // This runs whether or not the record changed, so clicking another point
                        // of the current record still moves the selection to that event.
                        this.blockadeDataStreamBindingSource.Position = this.blockadeDataStreamBindingSource.IndexOf(((BlockadeViewerRecord)hitTestResult.Series.Tag).EventRecord.DeData[index]);
                    }
                }
                else
                {
                    if (hitTestResult.LegendDataItem != null)
                    {
                        // The legend object index serves both as the series index for the editor
                        // and as the input to DataStyleIndex.
                        tester = hitTestResult.ObjectIndex;
                        var _dsindex = this.DataStyleIndex(tester);
                        var dlg = new ChartLegendEditor(this._durationVsizePlot, this._durationVsizePlot.Charts[0].Series[tester], this._targetAnalysisGroup.Data[_dsindex].DataStyle);
                        dlg.ShowDialog();
                        if (this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeLabel != dlg.SeriesLabel)
                        {
                            this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeLabel = dlg.SeriesLabel;
                            if (!this._targetAnalysisGroup.Signed)
                            {
                                this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeModified = true;
                                this._targetAnalysisGroup.ContainsModifiedData = true;
                            }
                        }
                        if (dlg.ApplyAttributesToAll && this._durationVsizePlot.Charts[0].Series.Count > 1)
                        {
                            var count = 0;
                            // Records are visited in Data order, and the running count is compared
                            // with the edited record's index.
                            foreach (var blockadeViewerRecord in this._targetAnalysisGroup.Data)
                            {
                                var num = count;
                                count = checked(num + 1);
                                if (num != _dsindex)
                                {
                                    blockadeViewerRecord.DataStyle.PointBorderSize = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointBorderSize;
                                    blockadeViewerRecord.DataStyle.TextStyle = this._targetAnalysisGroup.Data[_dsindex].DataStyle.TextStyle;
                                    blockadeViewerRecord.DataStyle.Translucency = this._targetAnalysisGroup.Data[_dsindex].DataStyle.Translucency;
                                    blockadeViewerRecord.DataStyle.PointShape = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointShape;
                                    blockadeViewerRecord.DataStyle.PointSize = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointSize;
                                    // As in the other handlers, only the alpha channel of each
                                    // record's colour is replaced, with that record's newly copied
                                    // translucency.
                                    blockadeViewerRecord.DataStyle.Colour = Color.FromArgb(blockadeViewerRecord.DataStyle.Translucency, blockadeViewerRecord.DataStyle.Colour);
                                }
                            }
                        }
                        // UpdateGraphs redraws all charts, not only this plot, so the copied
                        // styles show on every view.
                        this.UpdateGraphs();
                        this.RenderTree(true);
                    }
                    else if (hitTestResult.Axis != null)
                    {
                        if (hitTestResult.Axis.Name == "Standard Axis - PrimaryX")
                        {
                            // The X-axis editor is bound to this plot's primary X axis and
                            // DurationVSizeStyle.XAxis.
                            var xDlg = new XAxisEditor(this._durationVsizePlot, this._durationVsizePlot.Charts[0].Axis(StandardAxis.PrimaryX), this.DurationVSizeStyle.XAxis);
                            xDlg.ShowDialog();
                        }
                        if (hitTestResult.Axis.Name == "Standard Axis - PrimaryY")
                        {
                            var yDlg = new XAxisEditor(this._durationVsizePlot, this._durationVsizePlot.Charts[0].Axis(StandardAxis.PrimaryY), this.DurationVSizeStyle.YAxis);
                            yDlg.ShowDialog();
                        }
                    }
                    // Returning here ends every non-series path; legend and axis clicks finish at
                    // this point.
                    return;
                }
            }
            catch (Exception ex)
            {
                this.HandleError(string.Empty, ex, false);
            }
        }

        /// <summary>
        /// Mouse-down handler for the duration-versus-FWHM plot; unlike the first two handlers it
        /// checks the button and signed state before hit testing.
        /// </summary>
        private void DurationVFwhmPlotMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }
                if (this._targetAnalysisGroup.Signed)
                {
                    return;
                }
                // The hit test only runs for a left click in an unsigned group.
                var hitTestResult = this._durationVFwhmPlot.HitTest(e.X, e.Y);
                var tester = -1;
                if (hitTestResult.Series != null)
                {
                    if (hitTestResult.Series.Tag != null && hitTestResult.Series.Tag is BlockadeViewerRecord)
                    {
                        // The clicked record always becomes current, with true as the second
                        // argument, even if it already was current.
                        this.UpdateUItoNewrecord((BlockadeViewerRecord)hitTestResult.Series.Tag, true);
                        var index = ((BlockadeViewerRecord)hitTestResult.Series.Tag).DataIndex(hitTestResult.DataPointIndex);
                        this.blockadeDataStreamBindingSource.Position = this.blockadeDataStreamBindingSource.IndexOf(((BlockadeViewerRecord)hitTestResult.Series.Tag).EventRecord.DeData[index]);
                    }
                }
                else
                {
                    if (hitTestResult.LegendDataItem != null)
                    {
                        tester = hitTestResult.ObjectIndex;
                        var _dsindex = this.DataStyleIndex(tester);
                        // The editor and the record addressed by _dsindex must refer to the same
                        // data, which relies on DataStyleIndex mapping this plot's series order
                        // correctly.
                        var dlg = new ChartLegendEditor(this._durationVFwhmPlot, this._durationVFwhmPlot.Charts[0].Series[tester], this._targetAnalysisGroup.Data[_dsindex].DataStyle);
                        dlg.ShowDialog();
                        if (this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeLabel != dlg.SeriesLabel)
                        {
                            this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeLabel = dlg.SeriesLabel;
                            if (!this._targetAnalysisGroup.Signed)
                            {
                                this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeModified = true;
                                this._targetAnalysisGroup.ContainsModifiedData = true;
                            }
                        }
                        // The series count checked here is this plot's own, not the count in the
                        // other charts.
                        if (dlg.ApplyAttributesToAll && this._durationVFwhmPlot.Charts[0].Series.Count > 1)
                        {
                            var count = 0;
                            foreach (var blockadeViewerRecord in this._targetAnalysisGroup.Data)
                            {
                                var num = count;
                                count = checked(num + 1);
                                if (num != _dsindex)
                                {
                                    blockadeViewerRecord.DataStyle.PointBorderSize = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointBorderSize;
                                    blockadeViewerRecord.DataStyle.TextStyle = this._targetAnalysisGroup.Data[_dsindex].DataStyle.TextStyle;
                                    blockadeViewerRecord.DataStyle.Translucency = this._targetAnalysisGroup.Data[_dsindex].DataStyle.Translucency;
                                    blockadeViewerRecord.DataStyle.PointShape = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointShape;
                                    blockadeViewerRecord.DataStyle.PointSize = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointSize;
                                    // Example: a record whose colour is (255,0,0,255) and whose
                                    // copied translucency is 64 ends up as (64,0,0,255).
                                    blockadeViewerRecord.DataStyle.Colour = Color.FromArgb(blockadeViewerRecord.DataStyle.Translucency, blockadeViewerRecord.DataStyle.Colour);
                                }
                            }
                        }
                        this.UpdateGraphs();
                        this.RenderTree(true);
                    }
                    else if (hitTestResult.Axis != null)
                    {
                        if (hitTestResult.Axis.Name == "Standard Axis - PrimaryX")
                        {
                            // Axis styling is kept in DurationVFwhmStyle, separate from the style
                            // objects of the other plots.
                            var xDlg = new XAxisEditor(this._durationVFwhmPlot, this._durationVFwhmPlot.Charts[0].Axis(StandardAxis.PrimaryX), this.DurationVFwhmStyle.XAxis);
                            xDlg.ShowDialog();
                        }
                        if (hitTestResult.Axis.Name == "Standard Axis - PrimaryY")
                        {
                            var yDlg = new XAxisEditor(this._durationVFwhmPlot, this._durationVFwhmPlot.Charts[0].Axis(StandardAxis.PrimaryY), this.DurationVFwhmStyle.YAxis);
                            yDlg.ShowDialog();
                        }
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                this.HandleError(string.Empty, ex, false);
            }
        }

        /// <summary>
        /// Mouse-down handler for the duration-versus-charge plot, with the same early exits, hit
        /// precedence and editing steps as the duration-versus-FWHM handler.
        /// </summary>
        private void DurationvChargePlotMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }
                if (this._targetAnalysisGroup.Signed)
                {
                    return;
                }
                var hitTestResult = this._durationvChargePlot.HitTest(e.X, e.Y);
                var tester = -1;
                if (hitTestResult.Series != null)
                {
                    // A data point hit selects its record and then the matching event in the
                    // binding source, in that order.
                    if (hitTestResult.Series.Tag != null && hitTestResult.Series.Tag is BlockadeViewerRecord)
                    {
                        this.UpdateUItoNewrecord((BlockadeViewerRecord)hitTestResult.Series.Tag, true);
                        var index = ((BlockadeViewerRecord)hitTestResult.Series.Tag).DataIndex(hitTestResult.DataPointIndex);
                        this.blockadeDataStreamBindingSource.Position = this.blockadeDataStreamBindingSource.IndexOf(((BlockadeViewerRecord)hitTestResult.Series.Tag).EventRecord.DeData[index]);
                    }
                }
                else
                {
                    if (hitTestResult.LegendDataItem != null)
                    {
                        tester = hitTestResult.ObjectIndex;
                        var _dsindex = this.DataStyleIndex(tester);
                        // The legend editor works on this plot's chart and series but on the
                        // record's shared DataStyle, so the style change reaches every chart that
                        // draws the record.
                        var dlg = new ChartLegendEditor(this._durationvChargePlot, this._durationvChargePlot.Charts[0].Series[tester], this._targetAnalysisGroup.Data[_dsindex].DataStyle);
                        dlg.ShowDialog();
                        if (this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeLabel != dlg.SeriesLabel)
                        {
                            // The new label is stored on the record's EventRecord, not on the
                            // chart series, so the redraw below picks it up.
                            this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeLabel = dlg.SeriesLabel;
                            if (!this._targetAnalysisGroup.Signed)
                            {
                                this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeModified = true;
                                this._targetAnalysisGroup.ContainsModifiedData = true;
                            }
                        }
                        if (dlg.ApplyAttributesToAll && this._durationvChargePlot.Charts[0].Series.Count > 1)
                        {
                            // The copy loop reads the edited record's style on every pass, so all
                            // other records get identical values.
                            var count = 0;
                            foreach (var blockadeViewerRecord in this._targetAnalysisGroup.Data)
                            {
                                var num = count;
                                count = checked(num + 1);
                                if (num != _dsindex)
                                {
                                    blockadeViewerRecord.DataStyle.PointBorderSize = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointBorderSize;
                                    blockadeViewerRecord.DataStyle.TextStyle = this._targetAnalysisGroup.Data[_dsindex].DataStyle.TextStyle;
                                    blockadeViewerRecord.DataStyle.Translucency = this._targetAnalysisGroup.Data[_dsindex].DataStyle.Translucency;
                                    blockadeViewerRecord.DataStyle.PointShape = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointShape;
                                    blockadeViewerRecord.DataStyle.PointSize = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointSize;
                                    blockadeViewerRecord.DataStyle.Colour = Color.FromArgb(blockadeViewerRecord.DataStyle.Translucency, blockadeViewerRecord.DataStyle.Colour);
                                }
                            }
                        }
                        this.UpdateGraphs();
                        this.RenderTree(true);
                    }
                    else if (hitTestResult.Axis != null)
                    {
                        if (hitTestResult.Axis.Name == "Standard Axis - PrimaryX")
                        {
                            // The axis editors act on the chart axis objects and the
                            // DurationvChargeStyle parts, so the plot style keeps the settings.
                            var xDlg = new XAxisEditor(this._durationvChargePlot, this._durationvChargePlot.Charts[0].Axis(StandardAxis.PrimaryX), this.DurationvChargeStyle.XAxis);
                            xDlg.ShowDialog();
                        }
                        if (hitTestResult.Axis.Name == "Standard Axis - PrimaryY")
                        {
                            var yDlg = new XAxisEditor(this._durationvChargePlot, this._durationvChargePlot.Charts[0].Axis(StandardAxis.PrimaryY), this.DurationvChargeStyle.YAxis);
                            yDlg.ShowDialog();
                        }
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                this.HandleError(string.Empty, ex, false);
            }
        }

        /// <summary>
        /// Mouse-down handler for the FWHM-versus-size plot, with the same flow as the other
        /// handlers; here the legend index variable is declared only inside the legend branch.
        /// </summary>
        private void FwhmVsizePlotMouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.Button != MouseButtons.Left)
                {
                    return;
                }
                if (this._targetAnalysisGroup.Signed)
                {
                    return;
                }
                // Hit testing follows the button and signed checks, as in the two handlers above.
                var hitTestResult = this._fwhmVsizePlot.HitTest(e.X, e.Y);
                if (hitTestResult.Series != null)
                {
                    if (hitTestResult.Series.Tag != null && hitTestResult.Series.Tag is BlockadeViewerRecord)
                    {
                        this.UpdateUItoNewrecord((BlockadeViewerRecord)hitTestResult.Series.Tag, true);
                        var index = ((BlockadeViewerRecord)hitTestResult.Series.Tag).DataIndex(hitTestResult.DataPointIndex);
                        this.blockadeDataStreamBindingSource.Position = this.blockadeDataStreamBindingSource.IndexOf(((BlockadeViewerRecord)hitTestResult.Series.Tag).EventRecord.DeData[index]);
                    }
                }
                else
                {
                    if (hitTestResult.LegendDataItem != null)
                    {
                        // tester is the legend object index, used as the series index for this
                        // plot's first chart.
                        var tester = hitTestResult.ObjectIndex;
                        var _dsindex = this.DataStyleIndex(tester);
                        var dlg = new ChartLegendEditor(this._fwhmVsizePlot, this._fwhmVsizePlot.Charts[0].Series[tester], this._targetAnalysisGroup.Data[_dsindex].DataStyle);
                        dlg.ShowDialog();
                        if (this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeLabel != dlg.SeriesLabel)
                        {
                            this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeLabel = dlg.SeriesLabel;
                            if (!this._targetAnalysisGroup.Signed)
                            {
                                this._targetAnalysisGroup.Data[_dsindex].EventRecord.DeModified = true;
                                this._targetAnalysisGroup.ContainsModifiedData = true;
                            }
                        }
                        // With ApplyAttributesToAll unchecked only the clicked record's style and
                        // label can change.
                        if (dlg.ApplyAttributesToAll && this._fwhmVsizePlot.Charts[0].Series.Count > 1)
                        {
                            var count = 0;
                            foreach (var blockadeViewerRecord in this._targetAnalysisGroup.Data)
                            {
                                var num = count;
                                count = checked(num + 1);
                                if (num != _dsindex)
                                {
                                    blockadeViewerRecord.DataStyle.PointBorderSize = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointBorderSize;
                                    blockadeViewerRecord.DataStyle.TextStyle = this._targetAnalysisGroup.Data[_dsindex].DataStyle.TextStyle;
                                    blockadeViewerRecord.DataStyle.Translucency = this._targetAnalysisGroup.Data[_dsindex].DataStyle.Translucency;
                                    blockadeViewerRecord.DataStyle.PointShape = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointShape;
                                    blockadeViewerRecord.DataStyle.PointSize = this._targetAnalysisGroup.Data[_dsindex].DataStyle.PointSize;
                                    blockadeViewerRecord.DataStyle.Colour = Color.FromArgb(blockadeViewerRecord.DataStyle.Translucency, blockadeViewerRecord.DataStyle.Colour);
                                }
                            }
                        }
                        this.UpdateGraphs();
                        this.RenderTree(true);
                    }
                    else if (hitTestResult.Axis != null)
                    {
                        if (hitTestResult.Axis.Name == "Standard Axis - PrimaryX")
                        {
                            // X and Y axis dialogs are modal and open one at a time; only one of
                            // the two names can match a single axis hit.
                            var xDlg = new XAxisEditor(this._fwhmVsizePlot, this._fwhmVsizePlot.Charts[0].Axis(StandardAxis.PrimaryX), this.FwhmVSizeStyle.XAxis);
                            xDlg.ShowDialog();
                        }
                        if (hitTestResult.Axis.Name == "Standard Axis - PrimaryY")
                        {
                            var yDlg = new XAxisEditor(this._fwhmVsizePlot, this._fwhmVsizePlot.Charts[0].Axis(StandardAxis.PrimaryY), this.FwhmVSizeStyle.YAxis);
                            yDlg.ShowDialog();
                        }
                    }
                    return;
                }
            }
            catch (Exception ex)
            {
                this.HandleError(string.Empty, ex, false);
            }
        }

        /// <summary>
        /// Builds and shows the basic report for the current record: sample, size and concentration
        /// details plus a size histogram and the duration-versus-size scatter plot. Nothing happens
        /// when there are no data records.
        /// </summary>
        public void DisplayBasicReport()
        {
            try
            {
                if (this.DataRecordCount() > 0)
                {
                    // _multiplot is turned off while the report is built so stats and charts
                    // describe the current record alone; the saved value is restored before the
                    // preview opens.
                    var cachedMultiplotState = this._multiplot;
                    this._multiplot = false;
                    this.UpdateStats();
                    var baseReport = this._targetAnalysisGroup.CurrentRecord;
                    // Signatures are attached only when the group is signed; an unsigned group
                    // sends null to the report.
                    baseReport.Signatures = this._targetAnalysisGroup.Signed ? this._targetAnalysisGroup.Signatures : null;
                    // The binding source is pointed at the current record before it is registered
                    // with the report, so the report's data fields read this record.
                    this.deBindingSource.DataSource = baseReport;
                    // The using block disposes the report only after the modal preview below
                    // closes, because ShowDialog does not return until then.
                    using (Report report = new Report())
                    {
                        // All report methods here pass false, so the template path ends in ".frx"
                        // rather than "_p11.frx".
                        string reportFile = this.GetReportFile("BasicReport", false);
                        report.Load(reportFile);
                        // The name "deBindingSource" is the data source name the report template
                        // refers to.
                        report.RegisterData(this.deBindingSource, "deBindingSource");
                        // The report renders into the existing viewer's preview control; this
                        // method uses _reportPreview without creating it.
                        report.Preview = this._reportPreview.previewControl;
                        this.SetBasicSampleDetails(baseReport, report);
                        this.SetBasicSizeDetails(baseReport, report);
                        this.SetConcentrationDetails(baseReport, report);
                        // The histogram is set up and drawn again under the single-record state
                        // before being exported.
                        this.InitialiseSizeHistogram();
                        this.DrawSizeHistogram();
                        // The chart is exported into a 700 by 600 pixel bitmap, which becomes the
                        // picture's image.
                        var bmp = new Bitmap(700, 600);
                        this._sizeHistogram.ImageExporter.RenderToBitmap(bmp, false);
                        ((PictureObject)report.FindObject("Size")).Image = bmp;
                        this.InitialiseDurationvSizePlot();
                        this.DrawdurationVsizePlot();
                        bmp = new Bitmap(700, 600);
                        this._durationVsizePlot.ImageExporter.RenderToBitmap(bmp, false);
                        ((PictureObject)report.FindObject("Scatter")).Image = bmp;
                        // Restoring _multiplot before UpdateStats and UpdateGraphs lets the
                        // on-screen stats and charts return to the state from before the report.
                        this._multiplot = cachedMultiplotState;
                        this.SetWarnings(baseReport, report);
                        this.UpdateStats();
                        this.UpdateGraphs();
                        // Show prepares the report in the attached preview control and ShowDialog
                        // then displays that viewer modally.
                        report.Show();
                        this._reportPreview.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleError(string.Empty, ex, false);
            }
        }

        /// <summary>
        /// Builds the path of a report template in the "Reports" folder next to the executable.
        /// Example: report "ChargeReport" with part11 true gives &lt;exe
        /// folder&gt;/Reports/ChargeReport_p11.frx, and with false gives .../ChargeReport.frx.
        /// </summary>
        private string GetReportFile(string report, bool part11)
        {
            // The empty result is returned when the executable's folder cannot be determined.
            string result = "";
            string directoryName = Path.GetDirectoryName(Application.ExecutablePath);
            // Path.GetDirectoryName returns null for a root path, in which case no path is built.
            if (directoryName != null)
            {
                // The directory keeps its case, so the file also resolves on case-sensitive file
                // systems.
                string path = Path.Combine(directoryName, "Reports");
                if (part11)
                {
                    result = report + "_p11.frx";
                    result = Path.Combine(path, result);
                }
                else
                {
                    result = report + ".frx";
                    result = Path.Combine(path, result);
                }
            }
            return result;
        }

        /// <summary>
        /// Turns the given markup into plain text with line breaks: paragraph and line-break tags
        /// become "\n", "&lt;b&gt;Low" becomes " -Low", "&lt;b&gt;Note" becomes "Note" and closing
        /// bold tags are removed. Example: "&lt;b&gt;Low signal&lt;/b&gt;&lt;br/&gt;" becomes "
        /// -Low signal\n". Other "&lt;b&gt;" openings are left as they are.
        /// </summary>
        private string ConvertFromDNBMU(string record)
        {
            return record.Replace("<br/>", "\n").Replace("<p padding=\"15,0,2,-10\">", "\n")
                .Replace("</p>", "\n").Replace("<b>Low", " -Low").Replace("<b>Note", "Note")
                .Replace("</b>", "");
        }

        /// <summary>
        /// Builds and shows the standard report, which adds duration details to the basic report's
        /// sample, size and concentration sections and charts.
        /// </summary>
        public void DisplayStandardReport()
        {
            try
            {
                if (this.DataRecordCount() > 0)
                {
                    var cachedMultiplotState = this._multiplot;
                    this._multiplot = false;
                    this.UpdateStats();
                    var baseReport = this._targetAnalysisGroup.CurrentRecord;
                    this.deBindingSource.DataSource = baseReport;
                    // ResetBindings(false) tells controls bound to deBindingSource to reread their
                    // values; false means the property schema is unchanged.
                    this.deBindingSource.ResetBindings(false);
                    using (Report fastReport = new Report())
                    {
                        string reportFile = this.GetReportFile("StandardReport", false);
                        fastReport.Load(reportFile);
                        fastReport.RegisterData(this.deBindingSource, "deBindingSource");
                        // Signatures are set after the data is registered but before the report is
                        // shown, so the prepared report sees the current signature state.
                        baseReport.Signatures = this._targetAnalysisGroup.Signed ? this._targetAnalysisGroup.Signatures : null;
                        fastReport.Preview = this._reportPreview.previewControl;
                        this.SetBasicSampleDetails(baseReport, fastReport);
                        this.SetBasicSizeDetails(baseReport, fastReport);
                        this.SetDurationDetails(baseReport, fastReport);
                        this.SetConcentrationDetails(baseReport, fastReport);
                        this.InitialiseSizeHistogram();
                        this.DrawSizeHistogram();

                        // Same 700 by 600 pixel export as the basic report, placed into the "Size"
                        // picture.
                        Bitmap bmp = new Bitmap(700, 600);
                        this._sizeHistogram.ImageExporter.RenderToBitmap(bmp, false);
                        ((PictureObject)fastReport.FindObject("Size")).Image = bmp;

                        this.InitialiseDurationvSizePlot();
                        this.DrawdurationVsizePlot();
                        bmp = new Bitmap(700, 600);
                        this._durationVsizePlot.ImageExporter.RenderToBitmap(bmp, false);
                        ((PictureObject)fastReport.FindObject("Scatter")).Image = bmp;
                        // Warnings are set while _multiplot is still off here; the basic report
                        // restores it first.
                        this.SetWarnings(baseReport, fastReport);
                        this._multiplot = cachedMultiplotState;
                        this.UpdateStats();
                        // UpdateGraphs runs after _multiplot is restored, redrawing the on-screen
                        // charts in the user's chosen mode.
                        this.UpdateGraphs();
                        fastReport.Show();
                        this._reportPreview.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleError(string.Empty, ex, false);
            }
        }

        /// <summary>
        /// Builds and shows the charge report: record, sample, charge, size, measurement and
        /// analysis details plus a charge histogram.
        /// </summary>
        public void DisplayChargeReport()
        {
            try
            {
                if (this.DataRecordCount() > 0)
                {
                    var cachedMultiplotState = this._multiplot;
                    this._multiplot = false;
                    this.UpdateStats();
                    var baseReport = this._targetAnalysisGroup.CurrentRecord;
                    // Signatures are assigned here and again after the data is registered; both
                    // assignments use the same condition.
                    baseReport.Signatures = this._targetAnalysisGroup.Signed ? this._targetAnalysisGroup.Signatures : null;
                    this.deBindingSource.DataSource = baseReport;
                    using (Report fastReport = new Report())
                    {
                        string reportFile = this.GetReportFile("ChargeReport", false);
                        fastReport.Load(reportFile);
                        fastReport.RegisterData(this.deBindingSource, "deBindingSource");
                        baseReport.Signatures = this._targetAnalysisGroup.Signed ? this._targetAnalysisGroup.Signatures : null;
                        // The preview viewer is created when it does not exist yet, using the
                        // Part11Compliant setting, so this report also works before any viewer was
                        // made.
                        if (this._reportPreview == null) this._reportPreview = new ReportViewer(Part11Compliant);
                        fastReport.Preview = this._reportPreview.previewControl;
                        // Each Set method fills its own section of the template from the current
                        // record.
                        this.SetRecordDetails(baseReport, fastReport);
                        this.SetBasicSampleDetails(baseReport, fastReport);
                        this.SetChargeDetails(baseReport, fastReport);
                        this.SetBasicSizeDetails(baseReport, fastReport);
                        this.SetMeasurementSettings(baseReport, fastReport);
                        this.SetAnalysisDetails(baseReport, fastReport);
                        this.InitialiseChargeHistogram();
                        this.DrawChargeHistogram();
                        // The charge histogram is exported at 704 by 331 pixels instead of the 700
                        // by 600 used for the size reports.
                        Bitmap bmp = new Bitmap(704, 331);
                        this._chargeHistogram.ImageExporter.RenderToBitmap(bmp, false);
                        ((PictureObject)fastReport.FindObject("Charge")).Image = bmp;
                        // Unlike the basic and standard reports, stats are not recomputed after
                        // _multiplot is restored; only the graphs are redrawn.
                        this._multiplot = cachedMultiplotState;
                        this.SetWarnings(baseReport, fastReport);
                        this.UpdateGraphs();
                        fastReport.Show();
                        this._reportPreview.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                this.HandleError(string.Empty, ex, false);
            }
        }

        /// <summary>
        /// Builds and shows the dynamics report: record, sample, size, duration, concentration, run
        /// statistics, measurement and analysis details plus three rate plots.
        /// </summary>
        public void DisplayDynamicsReport()
        {
            try
            {
                if (this.DataRecordCount() > 0)
                {
                    var cachedMultiplotState = this._multiplot;
                    this._multiplot = false;
                    this.UpdateStats();
                    var baseReport = this._targetAnalysisGroup.CurrentRecord;
                    baseReport.Signatures = this._targetAnalysisGroup.Signed ? this._targetAnalysisGroup.Signatures : null;
                    this.deBindingSource.DataSource = baseReport;
                    using (Report fastReport = new Report())
                    {
                        string reportFile = this.GetReportFile("DynamicsReport", false);
                        fastReport.Load(reportFile);
                        fastReport.RegisterData(this.deBindingSource, "deBindingSource");
                        // Like the charge report, this creates the preview viewer when it is
                        // missing.
                        if (this._reportPreview == null) this._reportPreview = new ReportViewer(Part11Compliant);
                        fastReport.Preview = this._reportPreview.previewControl;
                        this.SetRecordDetails(baseReport, fastReport);
                        this.SetSampleDetails(baseReport, fastReport);
                        this.SetSizeDetails(baseReport, fastReport);
                        this.SetDurationDetails(baseReport, fastReport);
                        this.SetConcentrationDetails(baseReport, fastReport);
                        // Run statistics appear only in this report.
                        this.SetRunStats(baseReport, fastReport);
                        this.SetMeasurementSettings(baseReport, fastReport);
                        this.SetAnalysisDetails(baseReport, fastReport);
                        // Each rate plot is set up, drawn under the single-record state and
                        // exported to its own 704 by 331 bitmap.
                        this.InitialiseParticleRatePlot();
                        this.DrawParticleRatePlot();
                        Bitmap bmp = new Bitmap(704, 331);
                        this._particleRatePlot.ImageExporter.RenderToBitmap(bmp, false);
                        // The safe cast means a template without a "Rate" picture of the right
                        // type simply leaves that image out instead of failing.
                        var pO = fastReport.FindObject("Rate") as PictureObject;
                        if (pO != null) pO.Image = bmp;
                        this.InitialiseMeanSizeRatePlot();
                        this.DrawMeanSizeRatePlot();
                        bmp = new Bitmap(704, 331);
                        this._meanSizeRatePlot.ImageExporter.RenderToBitmap(bmp, false);

                        // pO is reused for each picture lookup, and each lookup is tested for null
                        // on its own.
                        pO = fastReport.FindObject("MeanSize") as PictureObject;
                        if (pO != null) pO.Image = bmp;

                        this.InitialiseMeanDurationRatePlot();
                        this.DrawMeanDurationRatePlot();
                        bmp = new Bitmap(704, 331);
                        this._meanDurationRatePlot.ImageExporter.RenderToBitmap(bmp, false);
                        // The mean duration plot goes into the "MeanDuration" picture if the
                        // template has one.
                        pO = fastReport.FindObject("MeanDuration") as PictureObject;
                        if (pO != null) pO.Image = bmp;

                        // _multiplot is restored before warnings are set and graphs redrawn, so
                        // the on-screen charts return to their previous mode.
                        this._multiplot = cachedMultiplotState;
                        this.SetWarnings(baseReport, fastReport);
                        this.UpdateGraphs();
                        fastReport.Show();
                        this._reportPreview.ShowDialog();
                    }
                }
            }
            catch (Exception ex)
            {
                // A missing template file, a failed export or any other exception ends up in
                // HandleError; the preview is then not shown.
                this.HandleError(string.Empty, ex, false);
            }
        }
    }
}
