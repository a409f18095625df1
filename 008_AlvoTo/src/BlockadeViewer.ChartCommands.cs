/*
 * Exposes the chart commands of the blockade viewer form: reading and changing histogram settings
 * on analysis records, opening plot tabs, refreshing open plots and closing plot tabs. The read
 * accessors work on _targetAnalysisGroup.CurrentRecord and fall back to fixed defaults or null
 * when it is absent. The setters write one value into every record of the target group and redraw
 * each record through the Update…Histogram methods. Each Show method initialises the chart
 * control, draws it, then either creates a new docked document or re-attaches and reveals the
 * existing one in _graphPlotBar, and finally calls ChartOpened. UpdateGraphs redraws only charts
 * whose document is visible, each Close method removes a document's dock tab and calls
 * ChartClosed, and bin-size methods come in single-record forms and forms that walk every analysis
 * group.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Xml.Serialization;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar;
using SyvoVik;
using SyvoVik.aData;
using SyvoVik.Properties;

namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Returns the particle-count averaging value of the current record's duration histogram;
        /// SizeHistogramParticleCountAverage is the same read against the size histogram.
        /// </summary>
        public int DurationHistogramParticleCountAverage()
        {
            // Each link in the chain is tested in order, so a missing group, record or histogram
            // gives the fallback value instead of a NullReferenceException.
            if (_targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null || _targetAnalysisGroup.CurrentRecord.BvrDurationHistogram == null)
            {
                // Fallback when there is no duration histogram to read;
                // SizeHistogramParticleCountAverage uses the same fallback.
                return 30;
            }
            else
            {
                return _targetAnalysisGroup.CurrentRecord.BvrDurationHistogram.ParticleCountAverage;
            }
        }

        /// <summary>
        /// Returns the time-period averaging value of the current record's duration histogram,
        /// guarded by the same null chain as DurationHistogramParticleCountAverage.
        /// </summary>
        public double DurationHistogramTimePeriodAverage()
        {
            if (_targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null || _targetAnalysisGroup.CurrentRecord.BvrDurationHistogram == null)
            {
                // Fallback when no duration histogram exists; SizeHistogramTimePeriodAverage
                // returns the same 15.
                return 15;
            }
            else
            {
                return _targetAnalysisGroup.CurrentRecord.BvrDurationHistogram.TimePeriodAverage;
            }
        }

        /// <summary>
        /// Unlike the guarded accessors above, the four histogram getters rely on the try block. A
        /// null _targetAnalysisGroup or CurrentRecord throws a NullReferenceException, which is
        /// passed to HandleError and turned into a null result. A record that exists but has no
        /// charge histogram simply returns null without going through HandleError.
        /// </summary>
        public ChargeHistogram GetCurrentChargeHistogram()
        {
            try
            {
                return _targetAnalysisGroup.CurrentRecord.BvrChargeHistogram;
            }
            catch (Exception ex)
            {
                // HandleError gets an empty message, so only the exception itself describes the
                // failure.
                HandleError("", ex);
                // Callers must treat null as "no histogram available", whether it came from an
                // exception or from an unset property.
                return null;
            }
        }

        /// <summary>
        /// Same try/catch pattern as GetCurrentChargeHistogram, reading the FWHM histogram of the
        /// current record.
        /// </summary>
        public FWHMHistogram GetCurrentFwhmHistogram()
        {
            try
            {
                return _targetAnalysisGroup.CurrentRecord.BvrFwhmHistogram;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
                return null;
            }
        }

        /// <summary>
        /// Same pattern, returning the duration histogram that the duration setters in this file
        /// also modify.
        /// </summary>
        public DurationHistogram GetCurrentResistiveDurationHistogram()
        {
            try
            {
                return _targetAnalysisGroup.CurrentRecord.BvrDurationHistogram;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
                return null;
            }
        }

        /// <summary>
        /// Returns BvrSizeHistogram, which is handed out as the resistive magnitude histogram type.
        /// </summary>
        public MagnitudeHistogram GetCurrentResistiveMagnitudeHistogram()
        {
            try
            {
                return _targetAnalysisGroup.CurrentRecord.BvrSizeHistogram;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
                return null;
            }
        }

        /// <summary>
        /// Reports whether the current duration histogram computes rates on a time period. It
        /// returns false when there is no group, record or duration histogram, so a false result
        /// does not tell "off" apart from "absent".
        /// </summary>
        public bool IsDurationHistogramUsingRateTimeBasis()
        {
            if (_targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null || _targetAnalysisGroup.CurrentRecord.BvrDurationHistogram == null)
            {
                return false;
            }
            else
            {
                return _targetAnalysisGroup.CurrentRecord.BvrDurationHistogram.CalcRateOnTimePeriod;
            }
        }

        /// <summary>
        /// Same as IsDurationHistogramUsingRateTimeBasis but for the size histogram, with the same
        /// false fallback.
        /// </summary>
        public bool IsSizeHistogramUsingRateTimeBasis()
        {
            if (_targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null || _targetAnalysisGroup.CurrentRecord.BvrSizeHistogram == null)
            {
                return false;
            }
            else
            {
                return _targetAnalysisGroup.CurrentRecord.BvrSizeHistogram.CalcRateOnTimePeriod;
            }
        }

        /// <summary>
        /// Returns true only when the _multiplot flag is set and at least one record in the target
        /// group is flagged DePlot. Example: with _multiplot true and records flagged false, true,
        /// false, the result is true. With _multiplot false, the result is false without looking at
        /// the data.
        /// </summary>
        public bool MultiPlots()
        {
            try
            {
                bool retVal = false;
                if (_multiplot)
                {
                    // Guards against a missing group or data list before the LINQ query; an empty
                    // list still reaches Any and yields false.
                    if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data == null)
                        return false;

                    // Any stops at the first record with DePlot set. A record whose EventRecord is
                    // null throws, and the catch below turns that into false.
                    retVal = _targetAnalysisGroup.Data.Any(temp => temp.EventRecord.DePlot == true);
                }
                return retVal;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
                return false;
            }
        }

        /// <summary>
        /// Writes one particle-count averaging value into every record of the target group and
        /// redraws each changed histogram. There is no null guard and no try block, so
        /// _targetAnalysisGroup and its Data must be set before calling; a null one throws to the
        /// caller.
        /// </summary>
        public void SetDurationHistogramParticleCountAverage(int val)
        {
            foreach (SyvoVik.BlockadeViewerRecord record in _targetAnalysisGroup.Data)
            {
                // Records without a duration histogram are skipped here, but the FWHM check below
                // still runs for them.
                if (record.BvrDurationHistogram != null)
                {
                    record.BvrDurationHistogram.ParticleCountAverage = val;
                    UpdateDurationHistogram(record);
                }

                // The duration setting is mirrored onto the FWHM histogram, so both keep the same
                // averaging value; no separate FWHM setter exists among these methods.
                if (record.BvrFwhmHistogram != null)
                {
                    record.BvrFwhmHistogram.ParticleCountAverage = val;
                    // Each histogram is redrawn right after it changes, so a record with both
                    // histograms triggers two updates.
                    UpdateFwhmHistogram(record);
                }
            }
        }

        /// <summary>
        /// Turns the time-period rate basis off on the duration and FWHM histograms of every record
        /// in the target group, redrawing each one. It has the same non-null precondition as
        /// SetDurationHistogramParticleCountAverage.
        /// </summary>
        public void SetDurationHistogramRateTimeBasisOff()
        {
            foreach (SyvoVik.BlockadeViewerRecord record in _targetAnalysisGroup.Data)
            {
                if (record.BvrDurationHistogram != null)
                {
                    record.BvrDurationHistogram.CalcRateOnTimePeriod = false;

                    UpdateDurationHistogram(record);
                }

                if (record.BvrFwhmHistogram != null)
                {
                    record.BvrFwhmHistogram.CalcRateOnTimePeriod = false;

                    UpdateFwhmHistogram(record);
                }
            }
        }

        /// <summary>
        /// Mirror of SetDurationHistogramRateTimeBasisOff that sets the flag to true.
        /// IsDurationHistogramUsingRateTimeBasis reads back only the current record's duration
        /// histogram.
        /// </summary>
        public void SetDurationHistogramRateTimeBasisOn()
        {
            foreach (SyvoVik.BlockadeViewerRecord record in _targetAnalysisGroup.Data)
            {
                if (record.BvrDurationHistogram != null)
                {
                    record.BvrDurationHistogram.CalcRateOnTimePeriod = true;

                    UpdateDurationHistogram(record);
                }

                if (record.BvrFwhmHistogram != null)
                {
                    record.BvrFwhmHistogram.CalcRateOnTimePeriod = true;

                    UpdateFwhmHistogram(record);
                }
            }
        }

        /// <summary>
        /// Applies one time-period averaging value to the duration and FWHM histograms of every
        /// record in the target group, redrawing each one; DurationHistogramTimePeriodAverage reads
        /// it back from the current record.
        /// </summary>
        public void SetDurationHistogramTimePeriodAverage(double val)
        {
            foreach (SyvoVik.BlockadeViewerRecord record in _targetAnalysisGroup.Data)
            {
                if (record.BvrDurationHistogram != null)
                {
                    record.BvrDurationHistogram.TimePeriodAverage = val;
                    UpdateDurationHistogram(record);
                }

                if (record.BvrFwhmHistogram != null)
                {
                    record.BvrFwhmHistogram.TimePeriodAverage = val;
                    UpdateFwhmHistogram(record);
                }
            }
        }

        /// <summary>
        /// The size setters filter with Where first, so only records that have a size histogram are
        /// changed and redrawn, and the FWHM histogram is left alone. The same non-null
        /// precondition on _targetAnalysisGroup.Data applies.
        /// </summary>
        public void SetSizeHistogramParticleCountAverage(int val)
        {
            foreach (SyvoVik.BlockadeViewerRecord record in _targetAnalysisGroup.Data.Where(record => record.BvrSizeHistogram != null))
            {
                record.BvrSizeHistogram.ParticleCountAverage = val;
                UpdateSizeHistogram(record);
            }
        }

        /// <summary>
        /// Clears the rate-on-time-period flag on every size histogram in the target group, after
        /// which IsSizeHistogramUsingRateTimeBasis returns false for the current record.
        /// </summary>
        public void SetSizeHistogramRateTimeBasisOff()
        {
            foreach (SyvoVik.BlockadeViewerRecord record in _targetAnalysisGroup.Data.Where(record => record.BvrSizeHistogram != null))
            {
                record.BvrSizeHistogram.CalcRateOnTimePeriod = false;

                UpdateSizeHistogram(record);
            }
        }

        /// <summary>
        /// Sets the rate-on-time-period flag on every size histogram in the target group and
        /// redraws each one.
        /// </summary>
        public void SetSizeHistogramRateTimeBasisOn()
        {
            foreach (SyvoVik.BlockadeViewerRecord record in _targetAnalysisGroup.Data.Where(record => record.BvrSizeHistogram != null))
            {
                record.BvrSizeHistogram.CalcRateOnTimePeriod = true;

                UpdateSizeHistogram(record);
            }
        }

        /// <summary>
        /// Writes the time-period averaging value into every size histogram of the target group;
        /// SizeHistogramTimePeriodAverage reads it back.
        /// </summary>
        public void SetSizeHistogramTimePeriodAverage(double val)
        {
            foreach (SyvoVik.BlockadeViewerRecord record in _targetAnalysisGroup.Data.Where(record => record.BvrSizeHistogram != null))
            {
                record.BvrSizeHistogram.TimePeriodAverage = val;
                UpdateSizeHistogram(record);
            }
        }

        /// <summary>
        /// Opens or re-shows the FWHM versus duration plot. The control is initialised and drawn
        /// before docking, so the tab shows current data when it appears.
        /// </summary>
        public void ShowDurationVFwhmPlot()
        {
            try
            {
                InitialiseDurationvFwhmPlot();
                // The draw method returns a bool. When it is true, the drawing runs a second time;
                // when it is false, it is not repeated.
                if (DrawdurationVFwhmPlot())
                {
                    DrawdurationVFwhmPlot();
                }

                // A missing bar or missing document means the plot has not been docked yet, so a
                // new document titled for this plot is created around the chart control.
                if (_graphPlotBar == null || _durationVFwhmPlotDocument == null)
                {
                    CreateNewDocument("FWHM vs Duration", _durationVFwhmPlot);
                }
                else
                {
                    // An existing document may have been removed from the bar when its tab was
                    // closed. It is added back only when absent, so it is never listed twice.
                    if (!_graphPlotBar.Items.Contains(_durationVFwhmPlotDocument))
                    {
                        _graphPlotBar.Items.Add(_durationVFwhmPlotDocument);
                    }
                    // Both the bar and the document are made visible, since UpdateGraphs only
                    // redraws charts whose document is visible.
                    _graphPlotBar.Visible = true;
                    _durationVFwhmPlotDocument.Visible = true;
                }
                // ChartOpened runs on both paths, whether a new document was created or an
                // existing one was re-shown.
                ChartOpened();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Same sequence as ShowDurationVFwhmPlot for the charge versus duration plot, with the
        /// same conditional second draw.
        /// </summary>
        public void ShowChargevDurationPlot()
        {
            try
            {
                InitialiseDurationvChargePlot();
                if (DrawDurationvChargePlot())
                {
                    DrawDurationvChargePlot();
                }

                if (_graphPlotBar == null || _durationvChargePlotDocument == null)
                {
                    CreateNewDocument("Charge vs Duration", _durationvChargePlot);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_durationvChargePlotDocument))
                    {
                        _graphPlotBar.Items.Add(_durationvChargePlotDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _durationvChargePlotDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Same sequence for the duration versus size density plot.
        /// </summary>
        public void ShowDurationvsSizeDensityPlot()
        {
            try
            {
                InitialiseDurationvSizeDensityPlot();
                if (DrawdurationVsizeDensityPlot())
                {
                    DrawdurationVsizeDensityPlot();
                }
                
                if (_graphPlotBar == null || _durationVSizeDensityPlotDocument == null)
                {
                    CreateNewDocument("Duration vs Size Density", _durationVsizeDensityPlot);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_durationVSizeDensityPlotDocument))
                    {
                        _graphPlotBar.Items.Add(_durationVSizeDensityPlotDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _durationVSizeDensityPlotDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Same sequence for the duration versus size plot.
        /// </summary>
        public void ShowDurationvsSizePlot()
        {
            try
            {
                InitialiseDurationvSizePlot();
                if (DrawdurationVsizePlot())
                {
                    DrawdurationVsizePlot();
                }
                
                if (_graphPlotBar == null || _durationVSizePlotDocument == null)
                {
                    CreateNewDocument("Duration vs Size", _durationVsizePlot);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_durationVSizePlotDocument))
                    {
                        _graphPlotBar.Items.Add(_durationVSizePlotDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _durationVSizePlotDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Same sequence for the charge versus size plot.
        /// </summary>
        public void ShowChargevSizePlot()
        {
            try
            {
                InitialiseChargevSizePlot();
                if (DrawChargevSizePlot())
                {
                    DrawChargevSizePlot();
                }
                
                if (_graphPlotBar == null || _chargevSizePlotDocument == null)
                {
                    CreateNewDocument("Charge vs Size", _chargevSizePlot);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_chargevSizePlotDocument))
                    {
                        _graphPlotBar.Items.Add(_chargevSizePlotDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _chargevSizePlotDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Histogram variant of the show sequence, in which drawing runs once with no bool check.
        /// </summary>
        public void ShowFwhmHistogram()
        {
            try
            {
                InitialiseFwhmHistogram();
                DrawFwhmHistogram();
                
                if (_graphPlotBar == null || _fWhmHistogramDocument == null)
                {
                    CreateNewDocument("FWHM Histogram", _fwhmHistogram);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_fWhmHistogramDocument))
                    {
                        // The value returned by Items.Add is assigned to SelectedDockTab, so the
                        // re-added histogram tab becomes the selected one. The scatter plot show
                        // methods add their tabs without selecting them.
                        _graphPlotBar.SelectedDockTab = _graphPlotBar.Items.Add(_fWhmHistogramDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _fWhmHistogramDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Same histogram show sequence for the duration histogram.
        /// </summary>
        public void ShowDurationHistogram()
        {
            try
            {
                InitialiseDurationHistogram();
                DrawDurationHistogram();
                
                if (_graphPlotBar == null || _durationHistogramDocument == null)
                {
                    CreateNewDocument("Duration Histogram", _durationHistogram);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_durationHistogramDocument))
                    {
                        // Here the bar is made visible only when the tab had to be re-added. If
                        // the document is still in the bar, the bar's visibility is left as it was
                        // and only the document is shown.
                        _graphPlotBar.SelectedDockTab = _graphPlotBar.Items.Add(_durationHistogramDocument);
                        _graphPlotBar.Visible = true;
                    }
                    _durationHistogramDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Same histogram show sequence for the charge histogram, selecting the tab when it is
        /// re-added.
        /// </summary>
        public void ShowChargeHistogram()
        {
            try
            {
                InitialiseChargeHistogram();
                DrawChargeHistogram();
                if (_graphPlotBar == null || _chargeHistogramDocument == null)
                {
                    CreateNewDocument("Charge Histogram", _chargeHistogram);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_chargeHistogramDocument))
                    {
                        _graphPlotBar.SelectedDockTab = _graphPlotBar.Items.Add(_chargeHistogramDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _chargeHistogramDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Shows the FWHM versus size plot. Like the histograms it draws once, but like the scatter
        /// plots it re-adds the tab without selecting it.
        /// </summary>
        public void ShowFWHMvsSizePlot()
        {
            try
            {
                InitialiseFwhmSizePlot();
                DrawfwhmVsizePlot();
                
                if (_graphPlotBar == null || _fwhmVSizePlotDocument == null)
                {
                    CreateNewDocument("FWHM vs Size", _fwhmVsizePlot);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_fwhmVSizePlotDocument))
                    {
                        _graphPlotBar.Items.Add(_fwhmVSizePlotDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _fwhmVSizePlotDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Creates a new document from a freshly produced stitched size histogram on every call. No
        /// stored document is reused, and ChartOpened is not called here.
        /// </summary>
        public void ShowStitchedSizeHistogram()
        {
            try
            {
                CreateNewDocument("Combined Size Histogram", ProduceStitchedSizeHistogram());
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Same histogram show sequence for the size histogram.
        /// </summary>
        public void ShowSizeHistogram()
        {
            try
            {
                InitialiseSizeHistogram();
                DrawSizeHistogram();
                
                if (_graphPlotBar == null || _sizeHistogramDocument == null)
                {
                    CreateNewDocument("Size Histogram", _sizeHistogram);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_sizeHistogramDocument))
                    {
                        _graphPlotBar.SelectedDockTab = _graphPlotBar.Items.Add(_sizeHistogramDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _sizeHistogramDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Reads the particle-count averaging value from the current size histogram, with the guard
        /// written in positive form; it returns 30 when the group, record or size histogram is
        /// missing.
        /// </summary>
        public int SizeHistogramParticleCountAverage()
        {
            if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null && _targetAnalysisGroup.CurrentRecord.BvrSizeHistogram != null)
            {
                return _targetAnalysisGroup.CurrentRecord.BvrSizeHistogram.ParticleCountAverage;
            }
            else
            {
                return 30;
            }
        }

        /// <summary>
        /// Reads the current size histogram's time-period averaging value, returning 15 when it is
        /// unavailable.
        /// </summary>
        public double SizeHistogramTimePeriodAverage()
        {
            if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null && _targetAnalysisGroup.CurrentRecord.BvrSizeHistogram != null)
            {
                return _targetAnalysisGroup.CurrentRecord.BvrSizeHistogram.TimePeriodAverage;
            }
            else
            {
                return 15;
            }
        }

        /// <summary>
        /// Redraws every open chart. A chart is refreshed only when its control and document both
        /// exist and the document is visible, so hidden or unopened charts are skipped.
        /// </summary>
        public void UpdateGraphs()
        {
            try
            {
                // Histograms are refreshed first inside their own try, so a failure there is
                // reported but does not stop the plots below.
                UpdateHistogramGraphs();

                // Scatter plots use the same conditional second draw as their Show methods.
                if (_durationvChargePlot != null && _durationvChargePlotDocument != null && _durationvChargePlotDocument.Visible)
                {
                    InitialiseDurationvChargePlot();
                    if (DrawDurationvChargePlot())
                    {
                        DrawDurationvChargePlot();
                    }
                }
                if (_chargevSizePlot != null && _chargevSizePlotDocument != null && _chargevSizePlotDocument.Visible)
                {
                    InitialiseChargevSizePlot();
                    if (DrawChargevSizePlot())
                    {
                        DrawChargevSizePlot();
                    }
                }
                if (_durationVsizePlot != null && _durationVSizePlotDocument != null && _durationVSizePlotDocument.Visible)
                {
                    InitialiseDurationvSizePlot();
                    if (DrawdurationVsizePlot())
                    {
                        DrawdurationVsizePlot();
                    }
                }
                if (_durationVsizeDensityPlot != null && _durationVSizeDensityPlotDocument != null && _durationVSizeDensityPlotDocument.Visible)
                {
                    InitialiseDurationvSizeDensityPlot();
                    if (DrawdurationVsizeDensityPlot())
                    {
                        DrawdurationVsizeDensityPlot();
                    }
                }
                if (_durationVFwhmPlot != null && _durationVFwhmPlotDocument != null && _durationVFwhmPlotDocument.Visible)
                {
                    InitialiseDurationvFwhmPlot();
                    if (DrawdurationVFwhmPlot())
                    {
                        DrawdurationVFwhmPlot();
                    }
                }
                // From here on, each plot draws once without checking a result.
                if (_fwhmVsizePlot != null && _fwhmVSizePlotDocument != null && _fwhmVSizePlotDocument.Visible)
                {
                    InitialiseFwhmSizePlot();
                    DrawfwhmVsizePlot();
                }
                if (_particleRatePlot != null && _particleRatePlotDocument != null && _particleRatePlotDocument.Visible)
                {
                    InitialiseParticleRatePlot();
                    DrawParticleRatePlot();
                }
                if (_meanSizeRatePlot != null && _meanSizeRatePlotDocument != null && _meanSizeRatePlotDocument.Visible)
                {
                    InitialiseMeanSizeRatePlot();
                    DrawMeanSizeRatePlot();
                }
                if (_meanDurationRatePlot != null && _meanDurationRatePlotDocument != null && _meanDurationRatePlotDocument.Visible)
                {
                    InitialiseMeanDurationRatePlot();
                    DrawMeanDurationRatePlot();
                }

                // Trace plots are refreshed between the rate plots and the charge plots. An
                // exception in any step of this try skips all later steps and goes to HandleError.
                UpdateTracePlots();
                
                if (_chargeRatePlot != null && _chargeRatePlotDocument != null && _chargeRatePlotDocument.Visible)
                {
                    InitialiseChargeRatePlot();
                    DrawChargeRatePlot();
                }
                if (_chargeDurationPlot != null && _chargeDurationPlotDocument != null && _chargeDurationPlotDocument.Visible)
                {
                    InitialiseChargeDurationRatePlot();
                    DrawChargeDurationRatePlot();
                }
                if (_cumulativeChargePlot != null && _cumulativeChargePlotDocument != null && _cumulativeChargePlotDocument.Visible)
                {
                    InitialiseCumulativeChargePlot();
                    DrawCumulativeChargePlot();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Refreshes the full and zoomed trace plots when they are visible. It has no try block, so
        /// its exceptions are caught by UpdateGraphs.
        /// </summary>
        private void UpdateTracePlots()
        {
            if (_fullTracePlot != null && _fullTracePlotDocument != null && _fullTracePlotDocument.Visible)
            {
                InitialiseFullTracePlot();
                DrawFullTracePlot();
            }

            if (_zoomTracePlot != null && _zoomTracePlotDocument != null && _zoomTracePlotDocument.Visible)
            {
                InitialiseZoomTracePlot();
                DrawZoomTracePlot();
            }
        }

        /// <summary>
        /// Refreshes the charge, duration, size and FWHM histograms that are visible, each with
        /// initialise followed by draw.
        /// </summary>
        private void UpdateHistogramGraphs()
        {
            try
            {
                if (_chargeHistogram != null && _chargeHistogramDocument != null && _chargeHistogramDocument.Visible)
                {
                    InitialiseChargeHistogram();
                    DrawChargeHistogram();
                }
                if (_durationHistogram != null && _durationHistogramDocument != null && _durationHistogramDocument.Visible)
                {
                    InitialiseDurationHistogram();
                    DrawDurationHistogram();
                }
                if (_sizeHistogram != null && _sizeHistogramDocument != null && _sizeHistogramDocument.Visible)
                {
                    InitialiseSizeHistogram();
                    DrawSizeHistogram();
                }
                if (_fwhmHistogram != null && _fWhmHistogramDocument != null && _fWhmHistogramDocument.Visible)
                {
                    InitialiseFwhmHistogram();
                    DrawFwhmHistogram();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        /// <summary>
        /// Closes the mean duration rate plot tab. Nothing happens when the document was never
        /// created. GetBar finds the bar that holds the document, and ChartClosed is still called
        /// when no bar is found.
        /// </summary>
        internal void CloseMeanDurationRatePlot()
        {
            if (_meanDurationRatePlotDocument != null)
            {
                Bar bar = GetBar(_meanDurationRatePlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_meanDurationRatePlotDocument);
                }
                ChartClosed();
            }
        }

        /// <summary>
        /// Same close pattern for the full trace plot.
        /// </summary>
        internal void CloseFullTracePlot()
        {
            if (_fullTracePlotDocument != null)
            {
                Bar bar = GetBar(_fullTracePlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_fullTracePlotDocument);
                }
                ChartClosed();
            }
        }

        /// <summary>
        /// Same close pattern for the zoomed trace plot.
        /// </summary>
        internal void CloseZoomTracePlot()
        {
            if (_zoomTracePlotDocument != null)
            {
                Bar bar = GetBar(_zoomTracePlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_zoomTracePlotDocument);
                }
                ChartClosed();
            }
        }

        /// <summary>
        /// Same close pattern for the RMS trace plot, which UpdateGraphs does not redraw.
        /// </summary>
        internal void CloseRMSTracePlot()
        {
            if (_rmsTracePlotDocument != null)
            {
                Bar bar = GetBar(_rmsTracePlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_rmsTracePlotDocument);
                }
                ChartClosed();
            }
        }

        /// <summary>
        /// Same close pattern for the blockade plot document.
        /// </summary>
        internal void CloseBlockadeTracePlot()
        {
            if (_blockadePlotDocument != null)
            {
                Bar bar = GetBar(_blockadePlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_blockadePlotDocument);
                }
                ChartClosed();
            }
        }

        /// <summary>
        /// Same close pattern for the mean size rate plot.
        /// </summary>
        internal void CloseMeanSizeRatePlot()
        {
            if (_meanSizeRatePlotDocument != null)
            {
                Bar bar = GetBar(_meanSizeRatePlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_meanSizeRatePlotDocument);
                }
                ChartClosed();
            }
        }

        /// <summary>
        /// Same close pattern for the particle rate plot.
        /// </summary>
        internal void CloseParticleRatePlot()
        {
            if (_particleRatePlotDocument != null)
            {
                Bar bar = GetBar(_particleRatePlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_particleRatePlotDocument);
                }
                ChartClosed();
            }
        }

        /// <summary>
        /// Same close pattern for the charge rate plot.
        /// </summary>
        internal void CloseChargeRatePlot()
        {
            if (_chargeRatePlotDocument != null)
            {
                Bar bar = GetBar(_chargeRatePlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_chargeRatePlotDocument);
                }
                ChartClosed();
            }
        }

        /// <summary>
        /// Same close pattern for the charge duration plot.
        /// </summary>
        internal void CloseChargeDurationPlot()
        {
            if (_chargeDurationPlotDocument != null)
            {
                Bar bar = GetBar(_chargeDurationPlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_chargeDurationPlotDocument);
                }
                ChartClosed();
            }
        }

        /// <summary>
        /// Same close pattern for the cumulative charge plot.
        /// </summary>
        internal void CloseCumulativeChargePlot()
        {
            if (_cumulativeChargePlotDocument != null)
            {
                Bar bar = GetBar(_cumulativeChargePlotDocument);
                if (bar != null)
                {
                    bar.CloseDockTab(_cumulativeChargePlotDocument);
                }
                ChartClosed();
            }
        }

        /// <summary>
        /// Applies the auto-bin choice to the current record only, and does nothing when there is
        /// no group or current record.
        /// </summary>
        internal void SetDurationAutoBinSize(bool p, double val)
        {
            if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null)
            {
                SetDurationAutoBinSize(_targetAnalysisGroup.CurrentRecord, p, val);
            }
        }

        /// <summary>
        /// When p is true, the histogram sizes its bins automatically and val is ignored. When p is
        /// false, val becomes the fixed bin size and BinCount is reset. Example: p false and val
        /// 0.5 give AutoBinSize false, BinSize 0.5 and BinCount -1, followed by a redraw.
        /// </summary>
        internal void SetDurationAutoBinSize(BlockadeViewerRecord record, bool p, double val)
        {
            if (record.BvrDurationHistogram != null)
            {
                record.BvrDurationHistogram.AutoBinSize = p;
                if (!p)
                {
                    record.BvrDurationHistogram.BinSize = val;
                    // BinCount is set to -1 whenever a fixed size is given, both here and in
                    // SetDurationHistogramBinSize.
                    record.BvrDurationHistogram.BinCount = -1;
                }
                // The redraw happens on both branches, so switching back to auto binning also
                // refreshes the histogram.
                UpdateDurationHistogram(record);
            }
        }

        /// <summary>
        /// Applies the auto-bin choice across every analysis group, not just the target group, and
        /// only to records flagged DePlot that have a duration histogram.
        /// </summary>
        internal void SetDurationAutoBinSizes(bool p, double val)
        {
            foreach (var analysisGroup in _analysisGroups)
            {
                foreach (var record in analysisGroup.Data.Where(record => record.EventRecord.DePlot && record.BvrDurationHistogram != null))
                {
                    SetDurationAutoBinSize(record, p, val);
                }
            }
        }

        /// <summary>
        /// Sets a fixed bin size on the current record's duration histogram, and does nothing
        /// without a group or record.
        /// </summary>
        internal void SetDurationHistogramBinSize(double p)
        {
            if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null)
            {
                SetDurationHistogramBinSize(_targetAnalysisGroup.CurrentRecord, p);
            }
        }

        /// <summary>
        /// Stores the bin size and resets BinCount to -1, but neither redraws nor changes
        /// AutoBinSize, so the new size appears only on a later update of the histogram.
        /// </summary>
        internal void SetDurationHistogramBinSize(BlockadeViewerRecord record, double p)
        {
            if (record.BvrDurationHistogram == null)
            {
                return;
            }

            record.BvrDurationHistogram.BinSize = p;
            record.BvrDurationHistogram.BinCount = -1;
        }

        /// <summary>
        /// Applies a fixed bin size to the duration histograms of all DePlot records in all
        /// analysis groups, with no redraw here.
        /// </summary>
        internal void SetDurationHistogramsBinSize(double p)
        {
            foreach (var analysisGroup in _analysisGroups)
            {
                foreach (var record in analysisGroup.Data.Where(record => record.EventRecord.DePlot && record.BvrDurationHistogram != null))
                {
                    SetDurationHistogramBinSize(record, p);
                }
            }
        }

        /// <summary>
        /// FWHM counterpart of SetDurationAutoBinSize for the current record.
        /// </summary>
        internal void SetFwhmAutoBinSize(bool p, double val)
        {
            if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null)
            {
                SetFwhmAutoBinSize(_targetAnalysisGroup.CurrentRecord, p, val);
            }
        }

        /// <summary>
        /// p true leaves the bin size to the FWHM histogram. p false fixes BinSize to val and sets
        /// BinCount to -1. The histogram is redrawn on both branches.
        /// </summary>
        internal void SetFwhmAutoBinSize(BlockadeViewerRecord record, bool p, double val)
        {
            if (record.BvrFwhmHistogram != null)
            {
                record.BvrFwhmHistogram.AutoBinSize = p;
                if (!p)
                {
                    record.BvrFwhmHistogram.BinSize = val;
                    record.BvrFwhmHistogram.BinCount = -1;
                }
                UpdateFwhmHistogram(record);
            }
        }

        /// <summary>
        /// Applies the FWHM auto-bin choice to DePlot records with an FWHM histogram in every
        /// analysis group.
        /// </summary>
        internal void SetFwhmAutoBinSizes(bool p, double val)
        {
            foreach (var analysisGroup in _analysisGroups)
            {
                foreach (var record in analysisGroup.Data.Where(record => record.EventRecord.DePlot && record.BvrFwhmHistogram != null))
                {
                    SetFwhmAutoBinSize(record, p, val);
                }
            }
        }

        /// <summary>
        /// Passes a fixed FWHM bin size to the single-record overload for the current record, and
        /// does nothing without a group or current record.
        /// </summary>
        internal void SetFwhmHistogramBinSize(double p)
        {
            if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null)
            {
                SetFwhmHistogramBinSize(_targetAnalysisGroup.CurrentRecord, p);
            }
        }
    }
}
