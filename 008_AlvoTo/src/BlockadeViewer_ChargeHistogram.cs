/*
 * Stores histogram bin settings on viewer records, opens chart documents in a dock bar and reacts
 * when those documents are shown or hidden. Each bin-size setter comes in up to three forms: a
 * per-record worker, a wrapper that acts on the current record of _targetAnalysisGroup, and a
 * wrapper that walks every record in _analysisGroups whose EventRecord.DePlot is set and whose
 * histogram exists. Each Show method initialises and usually draws its chart, then creates a
 * document or re-attaches and shows the existing one in _graphPlotBar, and finally calls
 * ChartOpened. Visibility handlers funnel into ChartDocumentVisibleChanged, which raises a close
 * event for every tracked document that is missing or hidden.
 */
using System;
using System.Linq;

using SyvoVik;
using SyvoVik.aData;

namespace AlvoTo
{
    partial class BlockadeViewer
    {
        /// <summary>
        /// Stores a fixed bin size on one record's FWHM histogram; a record without one is left
        /// alone and nothing is redrawn here, so the caller must trigger any redraw.
        /// </summary>
        internal void SetFwhmHistogramBinSize(BlockadeViewerRecord record, double p)
        {
            if (record.BvrFwhmHistogram == null)
            {
                return;
            }
            // BinSize and BinCount are written as a pair, with BinCount forced to -1 every time a
            // bin size is stored through this method.
            record.BvrFwhmHistogram.BinSize = p;
            record.BvrFwhmHistogram.BinCount = -1;
        }

        /// <summary>
        /// Applies one FWHM bin size to every record in every analysis group that is flagged for
        /// plotting and has an FWHM histogram; records with DePlot false keep their previous bin
        /// settings.
        /// </summary>
        internal void SetFwhmHistogramsBinSize(double p)
        {
            foreach (AnalysisGroup analysisGroup in _analysisGroups)
            {
                foreach (BlockadeViewerRecord record in analysisGroup.Data.Where(record => record.EventRecord.DePlot && record.BvrFwhmHistogram != null))
                {
                    SetFwhmHistogramBinSize(record, p);
                }
            }
        }

        /// <summary>
        /// Acts only on the current record of the target group; if either the group or its current
        /// record is null the call does nothing.
        /// </summary>
        internal void SetZetaAutoBinSize(bool p, double val)
        {
            if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null)
            {
                SetZetaAutoBinSize(_targetAnalysisGroup.CurrentRecord, p, val);
            }
            
        }
        /// <summary>
        /// Switches automatic binning of a record's charge histogram on (p true) or off (p false);
        /// val is stored as the bin size only when p is false, e.g. p=false, val=0.5 gives
        /// AutoBinSize false and BinSize 0.5, while p=true keeps whatever BinSize was stored
        /// before. The histogram is rebuilt at once through UpdateChargeHistogram, and unlike the
        /// size variant BinCount is not changed here.
        /// </summary>
        internal void SetZetaAutoBinSize(BlockadeViewerRecord record, bool p, double val)
        {
            if (record.BvrChargeHistogram != null)
            {
                record.BvrChargeHistogram.AutoBinSize = p;
                if (!p)
                {
                    record.BvrChargeHistogram.BinSize = val;
                }
                UpdateChargeHistogram(record);
            }
        }
        /// <summary>
        /// Runs the per-record charge auto-bin setter over all plotted records with a charge
        /// histogram, so UpdateChargeHistogram is called once per matching record.
        /// </summary>
        internal void SetZetaAutoBinSizes(bool p, double val)
        {
            foreach (AnalysisGroup analysisGroup in _analysisGroups)
            {
                foreach (BlockadeViewerRecord record in analysisGroup.Data.Where(record => record.EventRecord.DePlot && record.BvrChargeHistogram != null))
                {
                    SetZetaAutoBinSize(record, p, val);
                }
            }
            
        }
        /// <summary>
        /// Current-record wrapper; does nothing when the target group or its current record is
        /// null.
        /// </summary>
        internal void SetZetaHistogramBinSize(double p)
        {
            if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null)
            {
                SetZetaHistogramBinSize(_targetAnalysisGroup.CurrentRecord, p);
            }
            
        }
        /// <summary>
        /// Stores a fixed bin size on a record's charge histogram and sets BinCount to -1;
        /// AutoBinSize is not touched and no update is triggered.
        /// </summary>
        internal void SetZetaHistogramBinSize(BlockadeViewerRecord record, double p)
        {
            if (record.BvrChargeHistogram == null)
            {
                return;
            }
            record.BvrChargeHistogram.BinSize = p;
            record.BvrChargeHistogram.BinCount = -1;
        }
        /// <summary>
        /// Applies one charge bin size to every plotted record that has a charge histogram, across
        /// all analysis groups.
        /// </summary>
        internal void SetZetaHistogramsBinSize(double p)
        {
            foreach (AnalysisGroup analysisGroup in _analysisGroups)
            {
                foreach (BlockadeViewerRecord record in analysisGroup.Data.Where(record => record.EventRecord.DePlot && record.BvrChargeHistogram != null))
                {
                    SetZetaHistogramBinSize(record, p);
                }
            }
        }
        /// <summary>
        /// Current-record wrapper for the size histogram's auto-bin switch; null group or record
        /// means no effect.
        /// </summary>
        internal void SetSizeAutoBinSize(bool p, double val)
        {
            if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null)
            {
                SetSizeAutoBinSize(_targetAnalysisGroup.CurrentRecord, p, val);
            }
            
        }
        /// <summary>
        /// Same pattern as the charge auto-bin setter, but turning auto binning off also sets
        /// BinCount to -1 along with the new bin size.
        /// </summary>
        internal void SetSizeAutoBinSize(BlockadeViewerRecord record, bool p, double val)
        {
            if (record.BvrSizeHistogram == null)
            {
                return;
            }
            record.BvrSizeHistogram.AutoBinSize = p;
            if (!p)
            {
                record.BvrSizeHistogram.BinSize = val;
                record.BvrSizeHistogram.BinCount = -1;
            }
            // Runs whether auto binning was switched on or off, so the size histogram is always
            // rebuilt after the switch changes.
            UpdateSizeHistogram(record);
        }
        /// <summary>
        /// Applies the size auto-bin setting to all plotted records that have a size histogram;
        /// each one is rebuilt in turn.
        /// </summary>
        internal void SetSizeAutoBinSizes(bool p, double val)
        {
            foreach (AnalysisGroup analysisGroup in _analysisGroups)
            {
                foreach (BlockadeViewerRecord record in analysisGroup.Data.Where(record => record.EventRecord.DePlot && record.BvrSizeHistogram != null))
                {
                    SetSizeAutoBinSize(record, p, val);
                }
            }
        }
        /// <summary>
        /// Note the argument order here is value first, then flag, the reverse of the auto-bin
        /// methods; the flag is UseSize, not the auto-bin switch.
        /// </summary>
        internal void SetSizeHistogramBinSize(double val, bool p)
        {
            if (_targetAnalysisGroup != null && _targetAnalysisGroup.CurrentRecord != null)
            {
                SetSizeHistogramBinSize(_targetAnalysisGroup.CurrentRecord, val, p);
            }
        }
        /// <summary>
        /// Stores bin size, sets BinCount to -1 and sets UseSize on a record's size histogram;
        /// nothing is redrawn, so the new values take effect on the next update.
        /// </summary>
        internal void SetSizeHistogramBinSize(BlockadeViewerRecord record, double val, bool p)
        {
            if (record.BvrSizeHistogram == null)
            {
                return;
            }
            record.BvrSizeHistogram.BinSize = val;
            record.BvrSizeHistogram.BinCount = -1;
            record.BvrSizeHistogram.UseSize = p;
        }
        /// <summary>
        /// Applies bin size and UseSize to every plotted record with a size histogram in all
        /// analysis groups.
        /// </summary>
        internal void SetSizeHistogramsBinSize(double val, bool p)
        {
            foreach (AnalysisGroup analysisGroup in _analysisGroups)
            {
                foreach (BlockadeViewerRecord record in analysisGroup.Data.Where(record => record.EventRecord.DePlot && record.BvrSizeHistogram != null))
                {
                    SetSizeHistogramBinSize(record, val, p);
                }
            }
        }

        #region -------- Event Handlers --------

        #region -------- ShowMeanDurationRatePlot --------

        // Show mean duration plot view
        internal void ShowMeanDurationRatePlot()
        {
            // The chart is initialised and drawn before its document is created or shown, so the
            // document always receives an already drawn chart.
            try
            {
                // Initialise mean duration rate plot
                InitialiseMeanDurationRatePlot();

                // Draw mean duration rate plot
                DrawMeanDurationRatePlot();

                // Create a new document and add the mean duration rate view
                if (_graphPlotBar == null || _meanDurationRatePlotDocument == null)
                {
                    // Taken when either the dock bar or this chart's document has not been created
                    // yet; CreateNewDocument builds the document around the chart control with the
                    // given title.
                    CreateNewDocument("Mean Duration", _meanDurationRatePlot);
                }
                else
                {
                    // The Contains check keeps the document from being added to the bar twice when
                    // it is still an item but was only hidden.
                    if (!_graphPlotBar.Items.Contains(_meanDurationRatePlotDocument))
                    {
                        _graphPlotBar.Items.Add(_meanDurationRatePlotDocument);
                    }
                    // The bar itself is made visible as well, since the document cannot show
                    // inside a hidden bar.
                    _graphPlotBar.Visible = true;
                    _meanDurationRatePlotDocument.Visible = true;
                }

                // Called on both branches, after the document is visible.
                ChartOpened();
            }
            catch (Exception z)
            {
                // Any failure during initialise, draw or document handling is reported through
                // HandleError instead of propagating to the caller.
                HandleError("", z, false);
            }
        }

        #endregion

        #region -------- Event handler - Show FullTracePlot --------

        // Show full trace view
        internal void ShowFullTracePlot()
        {
            // Follows the same initialise, draw, show sequence as the mean duration view, using
            // the full trace chart and document.
            try
            {
                // Initialise full trace plot
                InitialiseFullTracePlot();

                // Draw the full event
                DrawFullTracePlot();

                // Create a new document and add the full trace view
                if (_graphPlotBar == null || _fullTracePlotDocument == null)
                {
                    CreateNewDocument("Full Trace", _fullTracePlot);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_fullTracePlotDocument))
                    {
                        _graphPlotBar.Items.Add(_fullTracePlotDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _fullTracePlotDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception z)
            {
                HandleError("", z, false);
            }
        }
        #endregion

        #region -------- Event handler - Show ZoomTracePlot --------

        // Show zoom trace view
        internal void ShowZoomTracePlot()
        {
            // Same sequence for the zoom trace chart and its document.
            try
            {
                // Initialise zoom trace plot
                InitialiseZoomTracePlot();

                // Draw the zoom trace plot
                DrawZoomTracePlot();

                // Create a new document and add the zoom trace view
                if (_graphPlotBar == null || _zoomTracePlotDocument == null)
                {
                    CreateNewDocument("Zoom Trace", _zoomTracePlot);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_zoomTracePlotDocument))
                    {
                        _graphPlotBar.Items.Add(_zoomTracePlotDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _zoomTracePlotDocument.Visible = true;
                }

                ChartOpened();
            }
            catch (Exception z)
            {
                HandleError("", z, false);
            }
        }
        #endregion

        #region -------- Event handler - Show RMS Trace Plot --------

        // Show RMS trace view
        internal void ShowRMSTracePlot()
        {
            // Unlike the other Show methods this one only initialises the RMS trace chart and has
            // no separate draw step before the document is shown.
            try
            {
                // Initialise RMS trace plot
                InitialiseRMSTracePlot();

                // Create a new document and add the RMS trace view
                if (_graphPlotBar == null || _rmsTracePlotDocument == null)
                {
                    // The document for the RMS trace chart is titled "Blockade Index".
                    CreateNewDocument("Blockade Index", _rmsTracePlot);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_rmsTracePlotDocument))
                    {
                        _graphPlotBar.Items.Add(_rmsTracePlotDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _rmsTracePlotDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception z)
            {
                HandleError("", z, false);
            }
        }
        #endregion


        #region -------- Event handler - Show BlockadeTracePlot --------

        // Show blockade trace view
        public void ShowBlockadeTracePlot()
        {
            // Same initialise, draw, show sequence for the blockade trace chart; this is the only
            // Show method here declared public.
            try
            {
                // Initialise blockade trace plot
                InitialiseBlockadeTracePlot();

                // Draw the blockade trace plot
                DrawBlockadeTracePlot();

                // Create a new document and add the blockade trace view
                if (_graphPlotBar == null || _blockadePlotDocument == null)
                {
                    CreateNewDocument("Blockade Plot", _blockadeTracePlot);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_blockadePlotDocument))
                    {
                        _graphPlotBar.Items.Add(_blockadePlotDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _blockadePlotDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception z)
            {
                HandleError("", z, false);
            }
        }
        #endregion

        #region -------- Event handler - Generate Mean Size Rate Plot --------

        // Show mean size plot view
        internal void ShowMeanSizeRatePlot()
        {
            // Same sequence for the mean size rate chart.
            try
            {
                // Initialise mean size rate plot
                InitialiseMeanSizeRatePlot();

                // Draw mean size rate plot
                DrawMeanSizeRatePlot();

                // Create a new document and add the mean size rate view
                if (_graphPlotBar == null || _meanSizeRatePlotDocument == null)
                {
                    CreateNewDocument("Mean Size", _meanSizeRatePlot);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_meanSizeRatePlotDocument))
                    {
                        _graphPlotBar.Items.Add(_meanSizeRatePlotDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _meanSizeRatePlotDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception z)
            {
                HandleError("", z, false);
            }
        }
        #endregion

        #region -------- Event handler - Generate Particle Rate Plot --------

        // Show particle rate plot view
        internal void ShowParticleRatePlot()
        {
            // Same sequence for the particle rate chart.
            try
            {
                // Initialise rate plot
                InitialiseParticleRatePlot();

                // Draw rate plot
                DrawParticleRatePlot();

                // Create a new document and add the particle rate view
                if (_graphPlotBar == null || _particleRatePlotDocument == null)
                {
                    CreateNewDocument("Rate Plot", _particleRatePlot);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_particleRatePlotDocument))
                    {
                        _graphPlotBar.Items.Add(_particleRatePlotDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _particleRatePlotDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception z)
            {
                HandleError("", z, false);
            }
        }
        #endregion

        /// <summary>
        /// Same sequence for the charge rate chart, titled "Charge Rate Plot" when a new document
        /// is created.
        /// </summary>
        internal void ShowChargeRatePlot()
        {
            try
            {
                // Initialise rate plot
                InitialiseChargeRatePlot();

                // Draw rate plot
                DrawChargeRatePlot();

                // Create a new document and add the charge rate view
                if (_graphPlotBar == null || _chargeRatePlotDocument == null)
                {
                    CreateNewDocument("Charge Rate Plot", _chargeRatePlot);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_chargeRatePlotDocument))
                    {
                        _graphPlotBar.Items.Add(_chargeRatePlotDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _chargeRatePlotDocument.Visible = true;
                }

                ChartOpened();
            }
            catch (Exception z)
            {
                HandleError("", z, false);
            }
        }
        /// <summary>
        /// The charge duration document is filled by InitialiseChargeDurationRatePlot and
        /// DrawChargeDurationRatePlot before being shown.
        /// </summary>
        internal void ShowChargeDurationPlot()
        {
            try
            {
                // Initialise charge duration plot
                InitialiseChargeDurationRatePlot();

                // Draw charge duration plot
                DrawChargeDurationRatePlot();

                // Create a new document and add the charge duration view
                if (_graphPlotBar == null || _chargeDurationPlotDocument == null)
                {
                    CreateNewDocument("Charge Duration Plot", _chargeDurationPlot);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_chargeDurationPlotDocument))
                    {
                        _graphPlotBar.Items.Add(_chargeDurationPlotDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _chargeDurationPlotDocument.Visible = true;
                }

                ChartOpened();
            }
            catch (Exception z)
            {
                HandleError("", z, false);
            }
        }
        /// <summary>
        /// Same sequence for the cumulative charge chart.
        /// </summary>
        internal void ShowCumulativeChargePlot()
        {
            try
            {
                // Initialise cumulative charge plot
                InitialiseCumulativeChargePlot();

                // Draw cumulative charge plot
                DrawCumulativeChargePlot();

                // Create a new document and add the cumulative charge view
                if (_graphPlotBar == null || _cumulativeChargePlotDocument == null)
                {
                    CreateNewDocument("Cumulative Charge Plot", _cumulativeChargePlot);
                }
                else
                {
                    if (!_graphPlotBar.Items.Contains(_cumulativeChargePlotDocument))
                    {
                        _graphPlotBar.Items.Add(_cumulativeChargePlotDocument);
                    }
                    _graphPlotBar.Visible = true;
                    _cumulativeChargePlotDocument.Visible = true;
                }
                ChartOpened();
            }
            catch (Exception z)
            {
                HandleError("", z, false);
            }
        }

        #region -------- Event handler - Duration histogram document visible changed --------

        /// <summary>
        /// Duration histogram visibility changes go straight to the shared handler.
        /// </summary>
        private void DurationHistogramDocumentVisibleChanged(object sender, EventArgs e)
        {
            ChartDocumentVisibleChanged(sender, e);
        }

        /// <summary>
        /// Shared visibility handler: first calls ChartClosed when the sender is the viewer itself
        /// or a dock item that has just become hidden, then checks every tracked chart document in
        /// a fixed order and raises its close event if the document is null or not visible. One
        /// change can therefore raise many close events, and events for documents that were already
        /// closed are raised again on each call.
        /// </summary>
        private void ChartDocumentVisibleChanged(object sender, EventArgs e)
        {

            if (sender is BlockadeViewer)
            {
                ChartClosed();
            }
            else
            {
                // A dock item that became visible does not reach ChartClosed; only the hide
                // direction counts as a close.
                if (sender is DevComponents.DotNetBar.DockContainerItem && ((DevComponents.DotNetBar.DockContainerItem)sender).Visible == false)
                {
                    ChartClosed();
                }
            }


            // A null document counts as closed, so a chart that was never opened also has its
            // close event raised.
            if (_durationHistogramDocument == null || !_durationHistogramDocument.Visible)
            {
                // Each event is checked for subscribers first, because invoking an event with no
                // handlers attached would throw a NullReferenceException.
                if (OnDurationHistogramClose != null) 
                    OnDurationHistogramClose();
            }

            if (_chargeHistogramDocument == null || !_chargeHistogramDocument.Visible)
            {
                if (OnChargeHistogramClose != null)
                    OnChargeHistogramClose();
            }

            if (_durationVFwhmPlotDocument == null || !_durationVFwhmPlotDocument.Visible)
            {
                if (OnDurationVFwhmPlotClose != null)
                    OnDurationVFwhmPlotClose();
            }

            if (_durationVSizePlotDocument == null || !_durationVSizePlotDocument.Visible)
            {
                if (OnSizevDurationPlotClose != null)
                    OnSizevDurationPlotClose();
            }
            if (_durationVSizeDensityPlotDocument == null || !_durationVSizeDensityPlotDocument.Visible)
            {
                if (OnSizevDurationDensityPlotClose != null)
                    OnSizevDurationDensityPlotClose();
            }
            if (_chargevSizePlotDocument == null || !_chargevSizePlotDocument.Visible)
            {
                if (OnChargevSizePlotClose != null)
                    OnChargevSizePlotClose();
            }
            if (_durationvChargePlotDocument == null || !_durationvChargePlotDocument.Visible)
            {
                if (OnDurationvChargePlotClose != null)
                    OnDurationvChargePlotClose();
            }
            if (_fWhmHistogramDocument == null || !_fWhmHistogramDocument.Visible)
            {
                if (OnFWHMHistogramClose != null)
                    OnFWHMHistogramClose();
            }
            if (_fwhmVSizePlotDocument == null || !_fwhmVSizePlotDocument.Visible)
            {
                if (OnSizevFWHMPlotClose != null)
                    OnSizevFWHMPlotClose();
            }
            if (_sizeHistogramDocument == null || !_sizeHistogramDocument.Visible)
            {
                if (OnSizeHistogramClose != null)
                    OnSizeHistogramClose();
            }
            if (_meanDurationRatePlotDocument == null || !_meanDurationRatePlotDocument.Visible)
            {
                if (OnMeanDurationRatePlotClose != null)
                    OnMeanDurationRatePlotClose();
            }
            if (_fullTracePlotDocument == null || !_fullTracePlotDocument.Visible)
            {
                if (OnFullTracePlotClose != null)
                    OnFullTracePlotClose();
            }

            if (_zoomTracePlotDocument == null || !_zoomTracePlotDocument.Visible)
            {
                if (OnZoomTracePlotClose != null)
                    OnZoomTracePlotClose();
            }

            if (_rmsTracePlotDocument == null || !_rmsTracePlotDocument.Visible)
            {
                if (OnRMSTracePlotClose != null)
                    OnRMSTracePlotClose();
            }

            if (_meanSizeRatePlotDocument == null || !_meanSizeRatePlotDocument.Visible)
            {
                if (OnMeanSizeRatePlotClose != null)
                    OnMeanSizeRatePlotClose();
            }
            if (_particleRatePlotDocument == null || !_particleRatePlotDocument.Visible)
            {
                if (OnParticleRatePlotClose != null)
                    OnParticleRatePlotClose();
            }
            if (_chargeRatePlotDocument == null || !_chargeRatePlotDocument.Visible)
            {
                if (OnChargeRatePlotClose != null)
                    OnChargeRatePlotClose();
            }

            if (_cumulativeChargePlotDocument == null || !_cumulativeChargePlotDocument.Visible)
            {
                if (OnCumulativeChargePlotClose != null)
                    OnCumulativeChargePlotClose();
            }

            if (_chargeDurationPlotDocument == null || !_chargeDurationPlotDocument.Visible)
            {
                if (OnChargeDurationPlotClose != null)
                    OnChargeDurationPlotClose();
            }
        }
        #endregion

        #region -------- Event handler - Duration rate histogram closed --------

        /// <summary>
        /// After the shared handler runs, ChartClosed is called again when this document is hidden,
        /// so ChartClosed can run both inside the shared handler and here for the same change.
        /// </summary>
        private void _meanDurationRatePlotDocument_VisibleChanged(object sender, EventArgs e)
        {
            ChartDocumentVisibleChanged(sender, e);

            if (!_meanDurationRatePlotDocument.Visible)
            {
                ChartClosed();
            }
        }

        /// <summary>
        /// Same pattern as the mean duration handler: shared handler first, then ChartClosed if the
        /// full trace document is hidden.
        /// </summary>
        private void _fullTracePlotDocument_VisibleChanged(object sender, EventArgs e)
        {
            ChartDocumentVisibleChanged(sender, e);
            if (!_fullTracePlotDocument.Visible)
            {
                ChartClosed();
            }
        }
        #endregion

        /// <summary>
        /// Same pattern for the zoom trace document.
        /// </summary>
        private void _zoomTracePlotDocument_VisibleChanged(object sender, EventArgs e)
        {
            ChartDocumentVisibleChanged(sender, e);
            if (!_zoomTracePlotDocument.Visible)
            {
                ChartClosed();
            }
        }

        /// <summary>
        /// Same pattern for the RMS trace document.
        /// </summary>
        private void _rmsTracePlotDocument_VisibleChanged(object sender, EventArgs e)
        {
            ChartDocumentVisibleChanged(sender, e);
            if (!_rmsTracePlotDocument.Visible)
            {
                ChartClosed();
            }
        }

        /// <summary>
        /// Unlike the trace handlers, the remaining document handlers only forward to the shared
        /// handler and add no ChartClosed call of their own.
        /// </summary>
        private void _meanSizeRatePlotDocument_VisibleChanged(object sender, EventArgs e)
        {
            ChartDocumentVisibleChanged(sender, e);
        }

        private void _particleRatePlotDocument_VisibleChanged(object sender, EventArgs e)
        {
            ChartDocumentVisibleChanged(sender, e);
        }

        private void sizeHistogramDocument_VisibleChanged(object sender, EventArgs e)
        {
            ChartDocumentVisibleChanged(sender, e);
        }

        private void PlotDocumentVisibleChanged(object sender, EventArgs e)
        {
            ChartDocumentVisibleChanged(sender, e);
        }

        private void durationVFwhmPlotDocument_VisibleChanged(object sender, EventArgs e)
        {
            ChartDocumentVisibleChanged(sender, e);
        }

        private void durationVSizePlotDocument_VisibleChanged(object sender, EventArgs e)
        {
            ChartDocumentVisibleChanged(sender, e);
        }

        private void durationVSizeDensityPlotDocument_VisibleChanged(object sender, EventArgs e)
        {
            ChartDocumentVisibleChanged(sender, e);
        }

        private void fwhmhistContextMenu_Click(object sender, EventArgs e)
        {

        }

        private void fWHMHistogramDocument_VisibleChanged(object sender, EventArgs e)
        {
            ChartDocumentVisibleChanged(sender, e);
        }

        private void fwhmVSizePlotDocument_VisibleChanged(object sender, EventArgs e)
        {
            ChartDocumentVisibleChanged(sender, e);
        }
        #endregion


        #region -------- Plot utility functions --------

        /// <summary>
        /// Re-initialises only charts whose control and document both exist and whose document is
        /// currently visible; hidden or never-created charts are skipped. The charge histogram and
        /// the charge rate, charge duration and cumulative charge charts are not part of this pass.
        /// </summary>
        private void InitializeGraphs()
        {
            try
            {
                if (_durationHistogram != null && _durationHistogramDocument != null && _durationHistogramDocument.Visible) InitialiseDurationHistogram();
                if (_fwhmHistogram != null && _fWhmHistogramDocument != null && _fWhmHistogramDocument.Visible) InitialiseFwhmHistogram();
                if (_sizeHistogram != null && _sizeHistogramDocument != null && _sizeHistogramDocument.Visible) InitialiseSizeHistogram();

                if (_durationVsizePlot != null && _durationVSizePlotDocument != null && _durationVSizePlotDocument.Visible) InitialiseDurationvSizePlot();
                if (_durationVFwhmPlot != null && _durationVFwhmPlotDocument != null && _durationVFwhmPlotDocument.Visible) InitialiseDurationvFwhmPlot();
                if (_fwhmVsizePlot != null && _fwhmVSizePlotDocument != null && _fwhmVSizePlotDocument.Visible) InitialiseFwhmSizePlot();

                if (_particleRatePlot != null && _particleRatePlotDocument != null && _particleRatePlotDocument.Visible) InitialiseParticleRatePlot();

                // The mean size rate chart is re-initialised only when the size histogram control
                // also exists; the mean duration rate chart below likewise requires the duration
                // histogram control.
                if (_sizeHistogram != null && _meanSizeRatePlot != null && _meanSizeRatePlotDocument != null && _meanSizeRatePlotDocument.Visible) InitialiseMeanSizeRatePlot();

                if (_durationHistogram != null && _meanDurationRatePlot != null && _meanDurationRatePlotDocument != null && _meanDurationRatePlotDocument.Visible) InitialiseMeanDurationRatePlot();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Returns the number of traces to plot. Without multiplot it is 1 if the target group
        /// holds any data and 0 otherwise. With multiplot it counts records flagged DePlot, e.g. 5
        /// records with 2 flagged gives 2. With none flagged it falls back to 1 when
        /// DataRecordCount() reports any records, otherwise 0. Any exception, including a null
        /// _targetAnalysisGroup, is reported and yields 0.
        /// </summary>
        private int PlotCount()
        {
            try
            {
                if (!_multiplot)
                {
                    if (_targetAnalysisGroup.Data.Count > 0)
                    {
                        return 1;
                    }
                    return 0;
                }
                int plotCount = 0;
                foreach (BlockadeViewerRecord record in _targetAnalysisGroup.Data)
                {
                    if (record.EventRecord.DePlot)
                    {
                        plotCount++;
                    }
                }
                if (plotCount > 0)
                {
                    return plotCount;
                }

                if (DataRecordCount() > 0)
                {
                    return 1;
                }
                return 0;
            }
            catch (Exception exception)
            {
                HandleError("", exception, false);
                return 0;
            }
        }

        /// <summary>
        /// Always returns true; the catch branch cannot be reached by the return alone.
        /// </summary>
        private bool PlotTrace()
        {
            try
            {
                return true;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
                return false;
            }
        }
        /// <summary>
        /// Repaints each chart whose control and document exist and whose document is visible,
        /// without re-initialising or redrawing its data; unlike InitializeGraphs this pass also
        /// covers the charge charts.
        /// </summary>
        private void RefreshGraphs()
        {
            try
            {
                if (_durationHistogram != null && _durationHistogramDocument != null && _durationHistogramDocument.Visible) _durationHistogram.Refresh();
                if (_fwhmHistogram != null && _fWhmHistogramDocument != null && _fWhmHistogramDocument.Visible) _fwhmHistogram.Refresh();
                if (_sizeHistogram != null && _sizeHistogramDocument != null && _sizeHistogramDocument.Visible) _sizeHistogram.Refresh();
                // The charge histogram is refreshed here even though InitializeGraphs does not
                // re-initialise it.
                if (_chargeHistogram != null && _chargeHistogramDocument != null && _chargeHistogramDocument.Visible) _chargeHistogram.Refresh();

                if (_durationVsizePlot != null && _durationVSizePlotDocument != null && _durationVSizePlotDocument.Visible) _durationVsizePlot.Refresh();
                if (_durationVFwhmPlot != null && _durationVFwhmPlotDocument != null && _durationVFwhmPlotDocument.Visible) _durationVFwhmPlot.Refresh();
                if (_fwhmVsizePlot != null && _fwhmVSizePlotDocument != null && _fwhmVSizePlotDocument.Visible) _fwhmVsizePlot.Refresh();

                if (_particleRatePlot != null && _particleRatePlotDocument != null && _particleRatePlotDocument.Visible) _particleRatePlot.Refresh();

                if (_sizeHistogram != null && _meanSizeRatePlot != null && _meanSizeRatePlotDocument != null && _meanSizeRatePlotDocument.Visible) _sizeHistogram.Refresh();

                if (_durationHistogram != null && _meanDurationRatePlot != null && _meanDurationRatePlotDocument != null && _meanDurationRatePlotDocument.Visible) _durationHistogram.Refresh();

                // Charge rate, charge duration and cumulative charge charts are each refreshed
                // only while their documents are visible.
                if (_chargeRatePlot != null && _chargeRatePlotDocument != null && _chargeRatePlotDocument.Visible) _chargeRatePlot.Refresh();
                if (_chargeDurationPlot != null && _chargeDurationPlotDocument != null && _chargeDurationPlotDocument.Visible) _chargeDurationPlot.Refresh();
                if (_cumulativeChargePlot != null && _cumulativeChargePlotDocument != null && _cumulativeChargePlotDocument.Visible) _cumulativeChargePlot.Refresh();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }
        #endregion 
        #region  -------- refreshed viewed charts --------
        /// <summary>
        /// Resetting the views is done entirely by UpdateViews; this method adds no steps of its
        /// own.
        /// </summary>
        private void ResetViews()
        {
            UpdateViews();
        }
        #endregion
    }
}
