/*
 * Drives the viewer's data tree: it turns clicks and selection changes on nodes into switches of
 * the active analysis group, current record, plotting and calibration state, and builds the tree
 * nodes for records and fractions. Nodes are told apart by their Tag (AnalysisGroup,
 * BlockadeViewerRecord, BlockadeFraction or SaveRecord) and by Level, with level-1 group nodes
 * further split by their text. All methods share _analysisGroups, whose entry 0 is the default
 * group made by InitialiseTree, and _targetAnalysisGroup, which is changed only through
 * ChangeAnalysisGroupTo. InitialiseTree has to run before anything that reads _analysisGroups[0].
 * After a change of state, RenderTree rebuilds the tree, and the _ignoreIndexChange flag stops the
 * selection handler from reacting to selections made in code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using DevComponents.AdvTree;
using DevComponents.DotNetBar;
using AlvoTo.Properties;
using SyvoVik;
using SmartAssembly.ReportUsage;

namespace AlvoTo
{
    public partial class BlockadeViewer : Office2007Form
    {
        /// <summary>
        /// Handles a click on the data tree by mouse button and by the kind of node hit. A
        /// right-click opens a context menu picked by node type. A left-click on a record row
        /// toggles plotting or calibration through the cell under the pointer. A left-click on a
        /// group or sub-folder node switches the active group or current record.
        /// DataTreeSelectedIndexChanged also calls this directly to replay a stored mouse event.
        /// The branches are tested in order, so a node whose Tag matches an earlier test never
        /// reaches a later one.
        /// </summary>
        private void DataTreeMouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                // GetNodeAt gives null on empty space. Then node?.Level is null, null > 0 is
                // false, and the signed check below is skipped.
                var node = advTree1.GetNodeAt(e.X, e.Y);
                // While the active group is signed, only top-level nodes still respond, so the
                // user can leave a signed group but not edit inside it. The test uses the active
                // group, not the clicked node's group.
                if (node?.Level > 0)
                    if (_targetAnalysisGroup?.Signed == true) 
                        return;
                if (e.Button == MouseButtons.Right)
                {
                    if (node == null)
                    {
                        // A right-click on empty space opens the general menu only when there is
                        // at least one data record.
                        if (DataRecordCount() <= 0) return;
                        buttonItem90.Popup(Cursor.Position.X, Cursor.Position.Y);
                    }
                    else if (node.Tag != null && node.Tag is SaveRecord)
                    {
                        // Runs the binding-source position handler for raw records before the raw
                        // record menu is shown.
                        unprocessedRecordBindingSource_PositionChanged(this, null);
                        buttonItem2.Popup(Cursor.Position.X, Cursor.Position.Y);
                    }
                    else if (node.TagString != null && node.TagString == "unprocessed")
                    {
                        // Nodes without a SaveRecord tag but with the "unprocessed" TagString get
                        // the same handler call and then their own menu.
                        unprocessedRecordBindingSource_PositionChanged(this, null);
                        buttonItem94.Popup(Cursor.Position.X, Cursor.Position.Y);
                    }
                    else if (node.Tag != null && node.Tag is AnalysisGroup && node.Level == 0)
                    {
                        // The clicked group is made active so that the group menu acts on it. If
                        // that group holds no data, the group that was active before is restored
                        // once Popup returns.
                        bool remove = false;
                        var prev = _targetAnalysisGroup;
                        if (((AnalysisGroup) node.Tag).Data.Count <= 0)
                            remove = true;
                        ChangeAnalysisGroupTo((AnalysisGroup) node.Tag);
                        // Group 0 is the default group made by InitialiseTree and is never removed
                        // by DeleteEmptyAnalysisGroups, so delete and close stay disabled while it
                        // is active.
                        if (_targetAnalysisGroup == _analysisGroups[0])
                        {
                            deleteGroupButton.Enabled = closeGroupButton.Enabled = false;
                        }
                        else
                        {
                            deleteGroupButton.Enabled = closeGroupButton.Enabled = true;
                        }
                        groupMenuButton.Popup(Cursor.Position.X, Cursor.Position.Y);
                        if (remove)
                            ChangeAnalysisGroupTo(prev);
                    }
                    else if (node.Tag != null && node.Tag is AnalysisGroup && node.Level == 1)
                    {
                        // Level-1 nodes tagged with a group are the per-group sub-folders, told
                        // apart only by their text. They use the same activate-and-restore steps
                        // as top-level group nodes before opening the folder's menu.
                        bool remove = false;
                        var prev = _targetAnalysisGroup;
                        if (((AnalysisGroup)node.Tag).Data.Count <= 0)
                            remove = true;
                        ChangeAnalysisGroupTo((AnalysisGroup)node.Tag);
                        if (_targetAnalysisGroup == _analysisGroups[0])
                        {
                            deleteGroupButton.Enabled = closeGroupButton.Enabled = false;
                        }
                        else
                        {
                            deleteGroupButton.Enabled = closeGroupButton.Enabled = true;
                        }
                        if (node.Text == "Sample Files")
                        {
                            sampleFilesMenu.Popup(Cursor.Position.X, Cursor.Position.Y);
                        }
                        else if (node.Text == "Calibration Files")
                        {
                            calibrationFilesMenu.Popup(Cursor.Position.X, Cursor.Position.Y);
                        }
                        if (remove)
                            ChangeAnalysisGroupTo(prev);
                    }
                    else if (node.Tag != null && node.Tag is BlockadeViewerRecord)
                    {
                        recordingMenu.Popup(Cursor.Position.X, Cursor.Position.Y);
                    }
                    else if (node.Tag != null && node.Tag is BlockadeFraction)
                    {
                        fractionMenu.Popup(Cursor.Position.X, Cursor.Position.Y);
                        // Stores the clicked fraction in _currentEditFraction for use by the
                        // fraction menu's actions.
                        _currentEditFraction = node.Tag as BlockadeFraction;
                    }

                }
                else if (e.Button == MouseButtons.Left)
                {
                    if (node == null)
                        return;
                    // On a level-2 record node the cell under the pointer decides the action: a
                    // cell whose Tag is a record toggles plotting, and the cell tagged
                    // "calibrated" toggles calibration.
                    if (node.Level == 2 && node.Tag != null && node.Tag is BlockadeViewerRecord)
                    {
                        var onCell = advTree1.GetCellAt(e.X, e.Y);
                        if (onCell != null)
                        {
                            if (onCell.Tag is BlockadeViewerRecord)
                            {
                                ((BlockadeViewerRecord) onCell.Tag).EventRecord.DePlot =
                                    (!((BlockadeViewerRecord) onCell.Tag).EventRecord.DePlot);
                                SetSizeAxesToAuto(GetAnalysisGroup((BlockadeViewerRecord) onCell.Tag));
                                UpdateGraphs();
                                RenderTree(true);
                                if (Settings.Default.CollectImprovementData)
                                {
                                    var feature = Features.dataSetDisableCheckTree;
                                    UsageCounter.ReportUsage(feature.ToString());
                                }
                            }
                            else if (onCell.TagString == "calibrated")
                            {
                                // For the "calibrated" cell the checkbox state is set by this
                                // code, not taken from the click.
                                var item = (BlockadeViewerRecord) node.Tag;
                                // In a signed group the checkbox is reset to the stored
                                // DeCalibrated value and nothing else changes.
                                if (_targetAnalysisGroup.Signed)
                                {
                                    onCell.Checked = item.EventRecord.DeCalibrated;
                                    return;
                                }
                                // Cleared first, so every early return below leaves the box
                                // unchecked. The later RenderTree calls redraw it from
                                // DeCalibrated.
                                onCell.Checked = false;
                                // Calibration-type records can't be calibrated themselves; the
                                // click is refused and the flag is kept false.
                                if (item.EventRecord.DeSampleRecord.SrType == SaveRecordType.Calibration)
                                {
                                    MessageBoxEx.Show("Cannot calibrate a Calibration File");
                                    item.EventRecord.DeCalibrated = false;
                                    return;
                                }
                                // An already calibrated record is uncalibrated by this click. The
                                // flag and calibration file references are cleared, the factors
                                // are set to NaN, and the record is marked modified.
                                if (item.EventRecord.DeCalibrated)
                                {
                                    item.EventRecord.DeCalibrated = false;
                                    item.EventRecord.DeCalibrationFiles = null;
                                    item.EventRecord.DeCalibrationFile = null;
                                    // When QMicro is set, the concentration values are kept; only
                                    // the size factor is reset.
                                    if (!QMicro)
                                    {
                                        item.EventRecord.DeRawConcentration = double.NaN;
                                        item.EventRecord.DeConcentration = double.NaN;
                                        item.EventRecord.DeConcentrationCalibrationFactor = double.NaN;
                                    }
                                    item.EventRecord.DeSizeCalibrationFactor = double.NaN;
                                    item.EventRecord.DeModified = true;

                                    var a = GetAnalysisGroup(item);
                                    if(a != null)
                                    {
                                        SetSizeAxesToAuto(a);
                                    }

                                    // A size histogram with fixed bins is put back on automatic
                                    // binning, so its bins are rebuilt for the uncalibrated
                                    // values.
                                    if (!item.BvrSizeHistogram.AutoBinSize)
                                    {
                                        //Now need to recreate the histograms accordingly
                                        try
                                        {
                                            item.BvrSizeHistogram.AutoBinSize = true;
                                        }
                                        catch (Exception)
                                        {
                                            item.BvrSizeHistogram.AutoBinSize = true;
                                        }
                                    }
                                    
                                    // Converts the record's filters with
                                    // ConvertFiltersToMagnitude, the counterpart of the
                                    // ConvertFiltersToSize call made after a successful
                                    // calibration below.
                                    ConvertFiltersToMagnitude(item);
                                    if(a != null)
                                    {
                                        a.ContainsModifiedData = true;
                                    }

                                    // Writes an audit event with the logged-in user, the current
                                    // time and the GUID of the record's sample.
                                    Audit.WriteEvent(Login.UserID, DateTime.Now, "Calibration Removed", "data", item.EventRecord.DeSampleRecord.SrGuid);

                                    ResetViews();
                                    RenderTree(true);

                                    // Feature usage is reported only when the
                                    // CollectImprovementData setting is on; the same check guards
                                    // each report in this file.
                                    if (Settings.Default.CollectImprovementData)
                                    {
                                        var feature = Features.dataSetRmvCal;
                                        UsageCounter.ReportUsage(feature.ToString());
                                    }
                                }
                                else
                                {
                                    // Otherwise the record is calibrated. Its group's records are
                                    // split by SrType: calibration files go to calibs, and every
                                    // other type goes to samples.
                                    var calibs = new List<BlockadeViewerRecord>();
                                    var samples = new List<BlockadeViewerRecord>();
                                    // The record's own group is made active first, so the loop
                                    // below reads that group's data.
                                    ChangeAnalysisGroupTo(GetAnalysisGroup(item));
                                    foreach (var drec in _targetAnalysisGroup.Data)
                                    {
                                        if (drec.EventRecord.DeSampleRecord.SrType == SaveRecordType.Calibration)
                                        {
                                            calibs.Add(drec);
                                        }
                                        else
                                        {
                                            samples.Add(drec);
                                        }
                                    }

                                    // A CalibrationSpike fraction on the record lets calibration
                                    // go ahead even when the group has no calibration files.
                                    var hasSpikeFraction = false;
                                    if (item != null && item.Fractions != null && item.Fractions.Count > 0)
                                    {
                                        hasSpikeFraction =
                                            item.Fractions.Any(fraction => fraction.FractionType == BlockadeFractionType.CalibrationSpike);
                                    }

                                    // For example, a group with two sample files, no calibration
                                    // file and no spike fraction stops here with the message, and
                                    // DeCalibrated stays false.
                                    if (calibs.Count < 1 && !hasSpikeFraction)
                                    {
                                        //we need at least one calib file
                                        onCell.Checked = false;
                                        MessageBoxEx.Show("Please open a Calibration Data Set first");
                                        item.EventRecord.DeCalibrated = false;
                                        return;
                                    }
                                    if (samples.Count < 1)
                                    {
                                        //we need at least one sample file
                                        onCell.Checked = false;
                                        MessageBoxEx.Show("Please open a Sample Data Set first");
                                        item.EventRecord.DeCalibrated = false;
                                        return;
                                    }

                                    SetSizeAxesToAuto(GetAnalysisGroup(item));

                                    // The dialogue gets the record's index in samples, so the
                                    // record has to be in that list.
                                    if (samples.IndexOf(item) < 0)
                                        return;

                                    // The dialogue gets all sample records, the clicked record's
                                    // index, the calibration files and the active group. Which
                                    // records get updated depends on how it closes.
                                    var cd = new CalibrateDialogue(samples, samples.IndexOf(item), calibs, false,
                                        true,
                                        QMicro, _lsRate, _targetAnalysisGroup);
                                    if (cd.ShowDialog() == DialogResult.OK)
                                    {
                                        // A charge analysis result only refreshes statistics, tree
                                        // and views; per-sample filter conversion runs only for
                                        // results that are neither charge analysis nor spike
                                        // results.
                                        if (cd.IsChargeAnalysis)
                                        {
                                            UpdateAllStats();
                                            RenderTree(false);
                                            UpdateViews();
                                        }
                                        else if (!cd.IsSpikeResult)
                                        {
                                            // Each Sample-type record that the dialogue reports as
                                            // calibrated takes the current volume-for-size
                                            // setting, on both its statistics and its record, and
                                            // has its filters converted to size.
                                            for (var i = 0; i < samples.Count; i++)
                                            {
                                                var c = samples[i];
                                                if (c.EventRecord.DeSampleRecord.SrType ==
                                                    SaveRecordType.Sample && cd.CalibrateSample(i))
                                                {
                                                    c.EventRecord.DeStatistics.BsUsesVolumeForSize =
                                                        c.EventRecord.DeUseVolumeForSize = UseVolumeForSize;
                                                    ConvertFiltersToSize(c);
                                                }
                                            }
                                        }
                                        // Any accepted dialogue marks the group modified and
                                        // resets the views.
                                        _targetAnalysisGroup.ContainsModifiedData = true;
                                        ResetViews();
                                    }
                                    // The tree is rebuilt whether or not the dialogue was
                                    // accepted, so the checkbox always ends up showing the stored
                                    // calibration state.
                                    RenderTree(true);
                                }
                            }
                        }
                    }
                    else if (node.Tag != null && node.Tag is SaveRecord)
                    {
                        // A left-click on a raw record runs the same binding-source handler as the
                        // right-click path.
                        unprocessedRecordBindingSource_PositionChanged(this, null);
                    }
                    else if (node.Tag != null && node.Tag is AnalysisGroup && node.Level == 0)
                    {
                        // A click that comes with a collapse of the node is used up once here: the
                        // flag is cleared and nothing else happens.
                        if (_collapsing)
                        {
                            _collapsing = false;
                            return;
                        }
                        var ag = (AnalysisGroup) node.Tag;

                        // Clicking the group that is already active changes nothing and skips the
                        // re-render.
                        if(ag == _targetAnalysisGroup)
                        {
                            return;
                        }

                        // Empty groups are never made active. The button states and re-render
                        // below then follow whichever group is still active.
                        if (ag.Data.Count > 0)
                        {
                            ChangeAnalysisGroupTo((AnalysisGroup) node.Tag);
                        }
                        if (_targetAnalysisGroup == _analysisGroups[0])
                        {
                            deleteGroupButton.Enabled = closeGroupButton.Enabled = false;
                        }
                        else
                        {
                            deleteGroupButton.Enabled = closeGroupButton.Enabled = true;
                        }
                        RenderTree(true);
                    }
                    else if (node.Tag != null && node.Tag is AnalysisGroup && node.Level == 1)
                    {
                        if (_collapsing)
                        {
                            _collapsing = false;
                            return;
                        }
                        var ag = (AnalysisGroup)node.Tag;

                        // Clicking a sub-folder activates its group only when it differs from the
                        // active one and holds data.
                        if(ag != _targetAnalysisGroup && ag.Data.Count > 0)
                        {
                            ChangeAnalysisGroupTo(ag);
                        }

                        // "Sample Files" makes the first sample of the active group current if the
                        // current record is not a sample, and "Calibration Files" does the same
                        // with the first non-sample. If there is no such record, the current
                        // record stays as it was.
                        if (node.Text == "Sample Files" && !_targetAnalysisGroup.CurrentRecord.IsSample)
                        {
                            foreach(var f in _targetAnalysisGroup.Data)
                            {
                                if (f.IsSample)
                                {
                                    _targetAnalysisGroup.CurrentRecord = f;
                                    break;
                                }
                            }
                        }
                        else if (node.Text == "Calibration Files" && _targetAnalysisGroup.CurrentRecord.IsSample)
                        {
                            foreach(var c in _targetAnalysisGroup.Data)
                            {
                                if (!c.IsSample)
                                {
                                    _targetAnalysisGroup.CurrentRecord = c;
                                    break;
                                }
                            }
                        }

                        if (_targetAnalysisGroup == _analysisGroups[0])
                        {
                            deleteGroupButton.Enabled = closeGroupButton.Enabled = false;
                        }
                        else
                        {
                            deleteGroupButton.Enabled = closeGroupButton.Enabled = true;
                        }
                        RenderTree(true);
                    }
                }
            }
            catch (InvalidOperationException) { RenderTree(true); }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Reacts to a change of tree selection unless _ignoreIndexChange is set, as it is while
        /// MoveDataSetUp and MoveDataSetDown reselect in code. A record node becomes its group's
        /// current record, with a group switch if needed, and the UI, graphs and statistics are
        /// refreshed. A fraction node shows its statistics in the summary window, and a raw record
        /// moves the unprocessed binding source.
        /// </summary>
        private void DataTreeSelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                if (_ignoreIndexChange) return;

                Node node;
                object objTag;
                // With nothing selected, SelectedNode is null and reading Tag throws; the handler
                // then returns without acting.
                try
                {
                    node = advTree1.SelectedNode;
                    objTag = node.Tag;
                }
                catch { return; }

                if (node != null && objTag != null)
                {
                    if (objTag is BlockadeViewerRecord)
                    {
                        // Selecting the record that is already current does nothing, so repeated
                        // selection events don't reload the UI.
                        if (_currentRecord == null || !_currentRecord.Equals((BlockadeViewerRecord) objTag))
                        {
                            bool different = false;
                            // If the record belongs to another group, that group is activated
                            // first, and different makes sure graphs are redrawn below.
                            if(_targetAnalysisGroup != GetAnalysisGroup((BlockadeViewerRecord)objTag))
                            {
                                ChangeAnalysisGroupTo(GetAnalysisGroup((BlockadeViewerRecord)objTag));
                                different = true;
                            }
                            _targetAnalysisGroup.CurrentRecord = (BlockadeViewerRecord) objTag;
                            // Marks a processed record as the target; the raw-record branch below
                            // sets this flag to true.
                            _rawTarget = false;
                            // The zoom state is cleared before UpdateUItoNewrecord. If that call
                            // sets DataUpdated and stores a first mouse event, the event is
                            // replayed into DataTreeMouseClick so the click that started the
                            // change still acts.
                            if (CurrentTraceZoom != null)
                            {
                                CurrentTraceZoom.DataUpdated = false;
                                CurrentTraceZoom.FirstMouseEvent = null;
                            }
                            UpdateUItoNewrecord((BlockadeViewerRecord) objTag, false);
                            if (CurrentTraceZoom != null && CurrentTraceZoom.DataUpdated &&
                                CurrentTraceZoom.FirstMouseEvent != null)
                            {
                                DataTreeMouseClick(this, CurrentTraceZoom.FirstMouseEvent);
                            }

                            advTree1.Focus();

                            // Graphs are redrawn when the group changed or when MultiPlots() is
                            // false; a record change inside the same group while MultiPlots() is
                            // true skips the redraw.
                            if (different || !MultiPlots())
                            {
                                UpdateGraphs();
                            }

                            UpdateStats();
                        }
                    }
                    else if(objTag is BlockadeFraction)
                    {
                        // The summary is replaced only when the fraction has statistics and a
                        // summary window exists.
                        if(((BlockadeFraction)objTag).Stats != null && SummaryWindow != null)
                        {
                            SummaryWindow.Clear();
                            SummaryWindow.Rtf = ((BlockadeFraction) objTag).Stats.SrToRTF(ShowWarnings);
                        }
                    }
                    else if (node.Tag is SaveRecord)
                    {
                        // Moves the binding source to the selected raw record's position in its
                        // list.
                        unprocessedRecordBindingSource.Position = unprocessedRecordBindingSource.IndexOf(objTag);
                        _rawTarget = true;
                    }
                }
                advTree1.Focus();
            }
            catch (InvalidOperationException) { }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Ensures the active group has data, then drops empty groups. If the active group is
        /// empty, the first group with data becomes active; if none has data, the default group is
        /// activated and all graphs are closed. The removal loop runs from the end down to index 1,
        /// so RemoveAt never shifts an index still to be visited, and the default group is always
        /// kept. For example, [default, A empty, B with 3 records, C empty] becomes [default, B].
        /// </summary>
        private void DeleteEmptyAnalysisGroups()
        {
            try
            {
                if(_targetAnalysisGroup.Data.Count < 1)
                {
                    // found stays true only when no group holds any data.
                    bool found = true;
                    foreach(var ag in _analysisGroups)
                    {
                        if(ag.Data.Count > 0)
                        {
                            ChangeAnalysisGroupTo(ag);
                            found = false;
                            break;
                        }
                    }
                    if (found)
                    {
                        ChangeAnalysisGroupTo(_analysisGroups[0]);
                        CloseAllGraphs();
                    }
                }

                for (var i = _analysisGroups.Count - 1; i > 0; i--)
                {
                    if (_analysisGroups[i].Data.Count < 1)
                        _analysisGroups.RemoveAt(i);
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Returns the first group whose Data contains the record, with matching by the list's
        /// equality test. If no group contains it, the active group is returned, so null comes back
        /// only when an exception was handled.
        /// </summary>
        private AnalysisGroup GetAnalysisGroup(BlockadeViewerRecord detectedEventRecord)
        {
            try
            {
                foreach (var ag in _analysisGroups)
                {
                    if (ag.Data.Contains(detectedEventRecord))
                        return ag;
                }
                return _targetAnalysisGroup;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
                return null;
            }
        }

        /// <summary>
        /// Gives the index in ag.Data of the first Calibration-type record, or -1 for a null group
        /// or a group without one.
        /// </summary>
        private int GetIndexOfFirstCalibrationFile(AnalysisGroup ag)
        {
            if (ag == null)
                return -1;
            for (var d = 0; d < ag.Data.Count; d++)
            {
                if (ag.Data[d].EventRecord.DeSampleRecord.SrType == SaveRecordType.Calibration)
                    return d;
            }
            return -1;
        }

        /// <summary>
        /// Looks for the tree node of a record by passing each top-level node to TestNode and
        /// returning the first non-null match. It returns null when nothing matches or an exception
        /// is handled.
        /// </summary>
        private Node GetNode(DetectedEventRecord record)
        {
            Node nodeToReturn = null;
            try
            {
                foreach (Node e in advTree1.Nodes)
                {
                    nodeToReturn = TestNode(e, record);
                    if (nodeToReturn != null) return nodeToReturn;
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
            return nodeToReturn;
        }

        /// <summary>
        /// Resets the group list to a single expanded "default" group with an empty record list,
        /// fills in its chart styles, and makes it active. Everything else in this file expects
        /// this entry at index 0.
        /// </summary>
        private void InitialiseTree()
        {
            try
            {
                _analysisGroups = new List<AnalysisGroup>() { new AnalysisGroup() { Data = new List<BlockadeViewerRecord>(), Name = "default", Label = "default", NodeExpanded = true, SamplesExpanded = true, CalibrationExpanded = true } };
                MakeSureGroupChartStylesAreNotNull(_analysisGroups[0]);
                ChangeAnalysisGroupTo(_analysisGroups[0]);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Moves a record one place down among records of the same SrType, skipping records of
        /// other types. For example, in [S1, C1, S2], moving S1 down skips C1 (different type) and
        /// swaps with S2, giving [S2, C1, S1]. If no record of the same type lies below, the method
        /// returns with nothing changed.
        /// </summary>
        private void MoveDataSetDown(BlockadeViewerRecord dataSet)
        {
            try
            {
                var group = GetAnalysisGroup(dataSet);
                if (group == null) return;

                var index = group.Data.IndexOf(dataSet);
                if (index < 0 || index >= group.Data.Count)
                    return;
                bool done = false;
                int newPos = index;
                while (!done)
                {
                    newPos++;
                    // The newPos < 0 test can't be met here because newPos only rises; the shared
                    // bounds test ends the search at the end of the list.
                    if (newPos >= group.Data.Count || newPos < 0)
                        return;
                    var temp = group.Data[newPos];
                    if (temp.EventRecord.DeSampleRecord.SrType != group.Data[index].EventRecord.DeSampleRecord.SrType) continue;
                    group.Data[newPos] = group.Data[index];
                    group.Data[index] = temp;
                    done = true;
                }
                // After the swap the record is made current and its group active, and the tree is
                // rebuilt. The new node is then selected with _ignoreIndexChange set, so the
                // selection handler does not repeat the record switch.
                group.CurrentRecord = dataSet;
                ChangeAnalysisGroupTo(group);
                RenderTree(false);
                _ignoreIndexChange = true;
                MoveTreeIndexTo(dataSet.EventRecord);
                _ignoreIndexChange = false;
                UpdateGraphs();
                if (Settings.Default.CollectImprovementData)
                {
                    UsageCounter.ReportUsage(Features.dataSetDisableCheckTree.ToString());
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Same as MoveDataSetDown, but searches upward for the nearest record of the same SrType.
        /// For example, in [S1, C1, S2], moving S2 up gives [S2, C1, S1]; a record with no
        /// same-type record above it stays where it is.
        /// </summary>
        private void MoveDataSetUp(BlockadeViewerRecord dataSet)
        {
            try
            {
                var group = GetAnalysisGroup(dataSet);
                if (group == null) return;

                var index = group.Data.IndexOf(dataSet);
                if (index < 0 || index >= group.Data.Count)
                    return;
                bool done = false;
                int newPos = index;
                while (!done)
                {
                    newPos--;
                    if (newPos >= group.Data.Count || newPos < 0)
                        return;
                    var temp = group.Data[newPos];
                    if (temp.EventRecord.DeSampleRecord.SrType != group.Data[index].EventRecord.DeSampleRecord.SrType) continue;
                    group.Data[newPos] = group.Data[index];
                    group.Data[index] = temp;
                    done = true;
                }
                group.CurrentRecord = dataSet;
                ChangeAnalysisGroupTo(group);
                RenderTree(false);
                _ignoreIndexChange = true;
                MoveTreeIndexTo(dataSet.EventRecord);
                _ignoreIndexChange = false;
                UpdateGraphs();
                if (Settings.Default.CollectImprovementData)
                {
                    UsageCounter.ReportUsage(Features.dataSetDisableCheckTree.ToString());
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Selects the record's node if GetNode finds it and always refreshes the tree, so the tree
        /// is repainted even when the node is missing.
        /// </summary>
        private void MoveTreeIndexTo(DetectedEventRecord record)
        {
            var node = GetNode(record);
            if (node != null)
                advTree1.SelectedNode = node;
            advTree1.Refresh();
        }

        /// <summary>
        /// Removes the record from the given group if it is there. The group's size axes are reset
        /// only when the record was plotted. The group is marked modified even when the record was
        /// not in it.
        /// </summary>
        private void RemoveDataFromAnalysisGroup(AnalysisGroup fromGroup, BlockadeViewerRecord detectedEventRecord,
            bool deleted)
        {
            try
            {
                int pos = fromGroup.Data.IndexOf(detectedEventRecord);
                if (pos >= 0 && pos < fromGroup.Data.Count)
                    fromGroup.Data.Remove(detectedEventRecord);
                if (detectedEventRecord.EventRecord.DePlot)
                    SetSizeAxesToAuto(fromGroup);
                fromGroup.ContainsModifiedData = true;
                if (Settings.Default.CollectImprovementData)
                {
                    UsageCounter.ReportUsage(Features.dataSetDisableCheckTree.ToString());
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Removes the record from every group that contains it, not only the first.
        /// </summary>
        private void RemoveFromExistingAnalysisGroup(BlockadeViewerRecord detectedEventRecord, bool deleted)
        {
            try
            {
                foreach (var ag in _analysisGroups)
                {
                    if (ag.Data.Contains(detectedEventRecord))
                    {
                        RemoveDataFromAnalysisGroup(ag, detectedEventRecord, deleted);

                    }
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Builds a checked radio-button node showing a fraction's label. Its Tag is null, so the
        /// click and selection handlers don't treat it as a fraction.
        /// </summary>
        private Node RenderNode(BlockadeFraction fract)
        {
            var node = new Node
            {
                Tag = null,
                CheckBoxStyle = eCheckBoxStyle.RadioButton,
                CheckBoxVisible = true,
                Checked = true,
                Style = _normalStyle,
                Editable = false,
                Text = fract.Label,
                Image = Resources.flow_chart_16
            };
            return node;
        }

        /// <summary>
        /// Builds a record's tree row. The node checkbox shows DePlot, the style marks modified
        /// records, and the node is disabled when signed. Cells are added in a fixed order: name,
        /// calibrated checkbox, label, file name, and the ID only when Part11Compliant. The
        /// "calibrated" TagString is the key DataTreeMouseClick checks for. It returns null if
        /// building fails.
        /// </summary>
        private Node RenderNode(BlockadeViewerRecord record, bool signed)
        {
            try
            {
                var node = new Node
                {
                    Tag = record,
                    CheckBoxStyle = eCheckBoxStyle.CheckBox,
                    CheckBoxVisible = true,
                    Checked = record.EventRecord.DePlot,
                    Style = record.EventRecord.DeModified ? _editedStyle : _normalStyle,
                    Editable = false,
                    Enabled = !signed
                };

                // A warning icon appears only when ShowWarnings is on and either the record's
                // sample has warnings or, for a sample, any of its calibration files has them.
                // Hover handlers are attached only to these nodes.
                bool hasWarnings = ShowWarnings && record.EventRecord.DeSampleRecord.Warnings != null && record.EventRecord.DeSampleRecord.Warnings.Count > 0;
                if (!hasWarnings && ShowWarnings && record.IsSample && record.EventRecord.DeCalibrationFiles != null && record.EventRecord.DeCalibrationFiles.Count > 0)
                {
                    hasWarnings = record.EventRecord.DeCalibrationFiles.Any(calF => calF.DeSampleRecord.Warnings != null && calF.DeSampleRecord.Warnings.Count > 0);
                }

                if (hasWarnings)
                {
                    node.Image = Resources.Error_red;
                    node.NodeMouseHover += result_NodeMouseHover;
                    node.NodeMouseLeave += result_NodeMouseLeave;
                    node.ImageAlignment = eCellPartAlignment.NearCenter;
                }
                var cell = new Cell
                {
                    Text = record.EventRecord.DeSampleName,
                    TagString = "name"
                };
                node.Cells.Add(cell);

                cell = new Cell
                {
                    CheckBoxVisible = true,
                    CheckBoxStyle = eCheckBoxStyle.CheckBox,
                    CheckBoxAlignment = eCellPartAlignment.Default,
                    Checked = record.EventRecord.DeCalibrated,
                    TagString = "calibrated",
                    Enabled = !signed
                };
                node.Cells.Add(cell);
                cell = new Cell
                {
                    Text = record.EventRecord.DeLabel,
                    TagString = "label"
                };
                node.Cells.Add(cell);

                string fileName;
                try
                {
                    // If the archive path can't be parsed, an empty file name is shown.
                    fileName = System.IO.Path.GetFileName(record.ArchiveFile);
                }
                catch
                {
                    fileName = "";
                }

                cell = new Cell
                {
                    Text = fileName,
                    TagString = "FileName"
                };
                node.Cells.Add(cell);

                if (Part11Compliant)
                {
                    cell = new Cell
                    {
                        Text = record.EventRecord.DeID.ToString(),
                        TagString = "ID"
                    };
                    node.Cells.Add(cell);
                }
                // Fraction child nodes are added for sample records, or for every record when
                // _alpha is set.
                if ((_alpha || record.IsSample) && record.Fractions != null && record.Fractions.Count > 0)
                {
                    foreach (var fract in record.Fractions)
                    {
                        // Each fraction node has its fraction as Tag. Its radio button is shown
                        // only for the Other type.
                        var fnode = new Node
                        {
                            Tag = fract,
                            CheckBoxStyle = eCheckBoxStyle.RadioButton,
                            Checked = false,
                            Style = _normalStyle,
                            Editable = false,
                            Image = Resources.flow_chart_16,
                            CheckBoxVisible = fract.FractionType == BlockadeFractionType.Other
                        };
                        var text = "";
                        switch (fract.FractionType)
                        {
                            // Spike fractions show their magnitude range rounded to whole numbers.
                            // For example, bounds of 10.4 and 50.6 give "Calibration Spike
                            // Fraction:[10-51]".
                            case BlockadeFractionType.CalibrationSpike:
                                text = "Calibration Spike Fraction:[" +
                                       $"{fract.FractionFilter.BfMagnitude.LtGreaterThan:0}-{fract.FractionFilter.BfMagnitude.LtLessThan:0}]";
                                break;
                            case BlockadeFractionType.ConcentrationSizeFraction:
                                // Concentration-size fractions show a magnitude range with two
                                // decimals on calibration records and a whole-number size range on
                                // other records. If the needed filter or range is missing, the
                                // text stays empty.
                                if (record.EventRecord.DeSampleRecord.SrType == SaveRecordType.Calibration)
                                {
                                    if (fract.FractionFilter == null || fract.FractionFilter.BfMagnitude == null) break;
                                    text = "Calibration Fraction:[" +
                                           $"{fract.FractionFilter.BfMagnitude.LtGreaterThan:0.00}-{fract.FractionFilter.BfMagnitude.LtLessThan:0.00}]";
                                }
                                else
                                {
                                    if (fract.FractionFilter == null || fract.FractionFilter.BfSize == null) break;
                                    text = "Concentration Fraction:[" +
                                           $"{fract.FractionFilter.BfSize.LtGreaterThan:0}-{fract.FractionFilter.BfSize.LtLessThan:0}]";
                                }
                                break;
                            // Any other fraction type shows its own label.
                            default:
                                text = fract.Label;
                                break;
                        }

                        fnode.Text = text;
                        node.Nodes.Add(fnode);
                    }
                }
                return node;
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
                return null;
            }
        }

        /// <summary>
        /// Attached together with result_NodeMouseHover to nodes that show the warning icon;
        /// leaving such a node runs no code here.
        /// </summary>
        private void result_NodeMouseLeave(object sender, EventArgs e)
        {
        }
    }
}
