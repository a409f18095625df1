/*
 * Analyses a batch of raw data files and shows the resulting analysis groups in the blockade
 * viewer. ProcessRawFiles converts and analyses each file, adds each successful group to the
 * shared _processedFiles list, and reports progress through the task's callback. It then calls
 * ProcessFileEnded, which uses BeginInvoke to run SendProcessedFiles on the form's thread.
 * SendProcessedFiles moves the groups into the viewer, clears the list and sets ResultsLoaded.
 * Setting CurrentState runs the UI methods, which use ResultsLoaded and the viewer's signed flag
 * to decide which ribbon bars to enable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading;

using ExoidLogger;
using ExConfig;

using SignalProcessor;
namespace AlvoTo
{
    public partial class MainForm : DevComponents.DotNetBar.Office2007RibbonForm
    {


        #region PRIVATE MEMBERS
        #region STATE MANAGE
        private delegate void ProcessEnd();
        private event ProcessEnd onProcessEnd;
        private delegate void ShowReport();
        private delegate void ShowGroupReport(string name);
        #endregion
        #endregion

        #region PRIVATE_METHODS
        #region STATE MANAGING
        /// <summary>
        /// When called off the UI thread, BeginInvoke queues SendProcessedFiles and returns without
        /// waiting, so exceptions inside it are handled by its own catch, not this one.
        /// </summary>
        private void ProcessFileEnded()
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new MethodInvoker(delegate { SendProcessedFiles(); }));
                }
                else
                    SendProcessedFiles();
            }
            catch (Exception ee)
            {
                HandleError("", ee, false, true);
            }
        }

        /// <summary>
        /// The anonymous delegate captures the callback so that SendProcessedFiles can drive the
        /// progress window and close it.
        /// </summary>
        private void ProcessFileEnded(SyvoVik.aData.Dialogs.IProgressCallback callback)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    this.BeginInvoke(new MethodInvoker(delegate { SendProcessedFiles(callback); }));
                }
                else
                    SendProcessedFiles(callback);
            }
            catch (Exception ee)
            {
                HandleError("", ee, false, true);
            }
        }

        /// <summary>
        /// Does nothing unless taskInfo is a ListProcessObject. Unexpected exceptions still end in
        /// ProcessFileEnded, so the progress window is closed and any groups gathered so far are
        /// delivered.
        /// </summary>
        private void ProcessRawFiles(object taskInfo)
        {
            try
            {
                if (taskInfo is ListProcessObject)
                {
                    SyvoVik.aData.Dialogs.IProgressCallback callBack = ((ListProcessObject)taskInfo).StatusWindow;
                    // The items are copied into a list once, so the empty check and the loop see
                    // the same items.
                    List<SyvoVik.SaveRecord> dat = ((ListProcessObject)taskInfo).DataItems.ToList();
                    if (dat.Count > 0)
                    {

                        try
                        {

                            bool showFlag = true;
                            // The list is created lazily and not cleared here, so groups still
                            // waiting from an earlier run are sent along with this batch.
                            if (_processedFiles == null)
                                _processedFiles = new List<SyvoVik.AnalysisGroup>();
                            // If any of these progress calls throws, for example on a null
                            // callback, showFlag turns off and every later SetText in this method
                            // is skipped.
                            try
                            {
                                callBack.Begin(0, 100);
                                callBack.SetText("preparing");
                                callBack.SetMarquee(false);
                            }
                            catch
                            {
                                showFlag = false;
                            }
                            // One processor serves the whole batch, so LastRunSucessful and
                            // GroupRecord always describe the most recent ProcessDataFile call.
                            FileProcessor fp = new FileProcessor(_part11Compliant, _lsRate);

                            fp.OnProcessMessage += fileProcessor_OnProcessMessage;
                            SyvoVik.SettingsModel model = _analysisSettingsForm.AnalysisModel;
                            foreach (SyvoVik.SaveRecord dr in dat)
                            {
                                if (!string.IsNullOrEmpty(dr.SrFileName))
                                {
                                    // The comparison is exact and case-sensitive, so "run.IRBD" is
                                    // not converted and goes straight to analysis.
                                    if (System.IO.Path.GetExtension(dr.SrFileName) == ".irbd")
                                    {
                                        if (showFlag)
                                        {
                                            callBack.SetText("Updating File Format for " + dr.SrFileName);
                                        }
                                        // The record now points at the converted file. A null or
                                        // empty result skips the record without analysis or any
                                        // audit event.
                                        dr.SrFileName = Archive.IdfsFormatConverter.CreateIdfsFromIrbd(dr.SrFileName);
                                        if (string.IsNullOrEmpty(dr.SrFileName))
                                            continue;
                                    }
                                    if (showFlag)
                                    {
                                        callBack.SetText("Analysing " + dr.SrFileName);
                                    }
                                    try
                                    {
                                        fp.ProcessDataFile(dr.SrFileName, null, model, false, false, true);
                                    }
                                    catch (System.IO.FileNotFoundException ee)
                                    {
                                        // A missing file shows a modal box from this thread,
                                        // writes no audit event and moves on to the next record.
                                        DevComponents.DotNetBar.MessageBoxEx.Show("The system could not find the specified file (" + dr.SrFileName + ") on your computer", "File Missing", MessageBoxButtons.OK, MessageBoxIcon.Error);
                                        continue;
                                    }


                                    // A group is kept only when the run succeeded and GroupRecord
                                    // is non-null. In Part 11 mode, a success with a null group
                                    // writes no audit event, and a failed run writes the failure
                                    // event.
                                    if (fp.LastRunSucessful)
                                    {
                                        if (_part11Compliant && fp.GroupRecord != null)
                                        {
                                            _processedFiles.Add(fp.GroupRecord);
                                            _auditTrail.WriteEvent(_login.UserID, DateTime.Now, "Processed Raw Data File Sucessfully", "User", dr.SrGuid);
                                        }
                                        else if (fp.GroupRecord != null)
                                        {
                                            _processedFiles.Add(fp.GroupRecord);
                                        }
                                    }
                                    else
                                    {
                                        if (_part11Compliant)
                                        {
                                            _auditTrail.WriteEvent(_login.UserID, DateTime.Now, "Process Raw Data File Failed", "User", dr.SrGuid);
                                        }
                                    }

                                }
                            }
                            fp.OnProcessMessage -= fileProcessor_OnProcessMessage;

                            if (showFlag)
                            {
                                callBack.SetText("Analysis complete");
                            }
                            // The callback is handed on so that SendProcessedFiles can end the
                            // progress window once the groups are loaded.
                            ProcessFileEnded(callBack);
                        }
                        catch (OutOfMemoryException ee)
                        {
                            // This path does not call ProcessFileEnded, so the progress window is
                            // not ended here and collected groups stay in _processedFiles; thread
                            // abort and interrupt below are swallowed the same way.
                            DevComponents.DotNetBar.MessageBoxEx.Show("there is not enough available memory to complete this operation");
                        }
						catch (ThreadAbortException ee) { }
						catch (ThreadInterruptedException ee) { }
                    }
                    else
                    {
                        // With no records, the window is ended directly because SendProcessedFiles
                        // is never reached.
                        if (callBack != null)
                            callBack.End();
                        DevComponents.DotNetBar.MessageBoxEx.Show("No Files to process");
                    }
                }
            }
            catch (Exception ee)
            {
                // Keeps the low 16 bits of the HRESULT, which hold the Win32 code: 0x80070070 &
                // 0xFFFF gives 0x70, so the disk-full message is shown.
                int hr = System.Runtime.InteropServices.Marshal.GetHRForException(ee) & ((1 << 16) - 1);
                // ERROR_DISK_FULL     == 112 (0x70)
                // ERROR_HANDLE_DISK_FULL === 39 (0x27)
                if (hr == 0x27 || hr == 0x70)
                    DevComponents.DotNetBar.MessageBoxEx.Show("Your hard-drive is full so the current processing operation cannot complete.  Please clear some space on your hard-drive", "Disk Full", MessageBoxButtons.OK, MessageBoxIcon.Error);
                else
                    HandleError("", ee, false, true);
                if (taskInfo is ListProcessObject)
                    ProcessFileEnded(((ListProcessObject)taskInfo).StatusWindow);
            }
        }

        /// <summary>
        /// Returns early when nothing is waiting. The list is cleared and ResultsLoaded is set even
        /// if the viewer could not be created, so those groups are dropped.
        /// </summary>
        private void SendProcessedFiles()
        {
            try
            {
                if (_processedFiles == null || _processedFiles.Count < 1)
                    return;
                if (_blockadeViewer == null)
                    InitializeBlockadeViewer();
                if (_blockadeViewer != null)
                {
                    _blockadeViewer.Visible = true;
                    _blockadeViewer.Activate();
                    foreach (SyvoVik.AnalysisGroup g in _processedFiles)
                    {
                        _blockadeViewer.SafeAdd(g);
                    }
                }
                _processedFiles.Clear();
                // SetUIToDisconnected and SetUItoIdle read this flag to enable ribbonBar6 and
                // ribbonBar7.
                ResultsLoaded = true;
                if (!qMicro)
                {
                    this.ribbonControl1.SelectedRibbonTabItem = analyseRibbonTab;
                }
            }
            catch (Exception ee)
            {
                HandleError("", ee, false, true);
            }
        }

        /// <summary>
        /// Progress runs from 0 to 10 after the viewer is shown, then shares 80 across the groups,
        /// then goes to 95 and 100. The guard ensures Count is at least 1 before the division. The
        /// finally block ends the window even on the early return.
        /// </summary>
        private void SendProcessedFiles(SyvoVik.aData.Dialogs.IProgressCallback callback)
        {
            try
            {
                callback.SetTitle("Loading Analysis Files");
                callback.SetText("Please Wait");
                callback.SetMarquee(false);
                callback.StepTo(0);
                if (_processedFiles == null || _processedFiles.Count < 1)
                    return;
                if (_blockadeViewer == null)
                    InitializeBlockadeViewer();
                // Unlike the other overload, qMicro mode does not show or activate the viewer, but
                // the groups are still added to it.
                if (_blockadeViewer != null && !qMicro)
                {
                    _blockadeViewer.Visible = true;
                    _blockadeViewer.Activate();
                }
                callback.StepTo(10);
                // Integer division: 3 groups give stepSize 26, so the steps are 26, 52 and 78.
                // With more than 80 groups stepSize is 0, and the bar stays at 0 until it jumps to
                // 95.
                int stepSize = 80 / _processedFiles.Count;
                int step = 0;
                foreach (SyvoVik.AnalysisGroup g in _processedFiles)
                {
                    callback.StepTo(stepSize * ++step);
                    _blockadeViewer.SafeAdd(g);
                }
                callback.StepTo(95);
                _processedFiles.Clear();
                callback.StepTo(100);
                ResultsLoaded = true;
                if (!qMicro)
                {
                    this.ribbonControl1.SelectedRibbonTabItem = analyseRibbonTab;
                }
            }
            catch (Exception ee)
            {
                HandleError("", ee, false, true);
            }
            finally
            {
                callback.End();
            }
        }

        #endregion

        #region Session Data
        /// <summary>
        /// Post Event - Error:  Cross form InvokeRequired problems 
        /// </summary>
        /// 
        private void fileProcessor_OnProcessMessage(int progress, string mssg)
        {
            // Processor messages go to _stateWindow, not to the batch's callback, and are dropped
            // while it is null. A negative progress switches to marquee and keeps the last step. A
            // zero or positive progress sets the step directly.
            if (_stateWindow != null)
            {
                if (progress >= 0)
                {
                    _stateWindow.SetMarquee(false);
                    _stateWindow.StepTo(progress);
                    _stateWindow.SetText(mssg);
                }
                else
                {
                    _stateWindow.SetMarquee(true);
                    _stateWindow.SetText(mssg);
                }
            }
        }
        #endregion


        #endregion


        #region STATE MACHINE MANAGEMENT
        /// <summary>
        /// Only Disconnected, Idle and ChargeAnalysis store a new state. SamplingData, AquiringData
        /// and any value not listed leave _state and the UI unchanged.
        /// </summary>
        public State CurrentState
        {
            get { return _state; }
            set
            {
                switch (value)
                {
                    case State.Disconnected:
                        _state = State.Disconnected;
                        SetUIToDisconnected();
                        break;


                    case State.Idle:
                        // Runs before _state changes, so code in it still sees the previous state.
                        SetSystemToIdleState();
                        _state = State.Idle;
                        SetUItoIdle();
                        break;
                    case State.SamplingData:
                    case State.AquiringData:
                        break;
                    case State.ChargeAnalysis:
                        _state = State.ChargeAnalysis;
                        SetUIToChargeAnalysis();
                        break;

                }
            }
        }

        /// <summary>
        /// When true, SendProcessedFiles does not switch to the analyse tab, SetUItoIdle does not
        /// enable that tab, and the callback path does not show the viewer.
        /// </summary>
        public bool qMicro
        { get; set; }

        private void SetSystemToIdleState()
        {

        }

        private void SetUIToChargeAnalysis()
        {

        }

        /// <summary>
        /// Always enables the analyse tab, whatever qMicro is, and redraws the ribbon. ribbonBar7
        /// follows ResultsLoaded. ribbonBar6 is enabled only when results are loaded, a viewer
        /// exists and its current group is unsigned.
        /// </summary>
        private void SetUIToDisconnected()
        {
            try
            {
                analyseRibbonTab.Enabled = true;
                if (ResultsLoaded)
                {
                    ribbonBar7.Enabled = true;
                    if (_blockadeViewer != null && !_blockadeViewer.CurrentGroupSigned)
                    {
                        ribbonBar6.Enabled = true;
                    }
                    else
                    {
                        ribbonBar6.Enabled = false;
                    }
                }
                else
                {
                    ribbonBar6.Enabled = ribbonBar7.Enabled = false;
                }
                office2007StartButton1.Enabled = true;
                this.ribbonControl1.Refresh();
            }
            catch (Exception ee)
            {
                HandleError("", ee, false, true);
            }
        }

        /// <summary>
        /// Uses the same ribbon-bar rules as SetUIToDisconnected, but enables the analyse tab only
        /// outside qMicro mode and does not refresh the ribbon.
        /// </summary>
        private void SetUItoIdle()
        {
            try
            {

                office2007StartButton1.Enabled = true;

                if (!qMicro)
                {
                    analyseRibbonTab.Enabled = true;
                }
                if (ResultsLoaded)
                {
                    ribbonBar7.Enabled = true;
                    if (_blockadeViewer != null && !_blockadeViewer.CurrentGroupSigned)
                    {
                        ribbonBar6.Enabled = true;
                    }
                    else
                    {
                        ribbonBar6.Enabled = false;
                    }
                }
                else
                {
                    ribbonBar6.Enabled = ribbonBar7.Enabled = false;
                }
            }
            catch (Exception ee)
            {
                HandleError("", ee, false, true);
            }
        }
        #endregion

        #region CLASSES

        internal class Testmessage
        {
            internal bool Failed
            { get; set; }
            internal string FailMessage
            { get; set; }
        }
         
        public enum ReleaseStatus
        {
            Alpha,
            Beta,
            Release
        }
        #endregion
        #region DELEGATES

// delesgate used to setup invoking charge data
        public delegate void AddChargeCalibrationInvoker(ChargeCalibrationData calData);
        public delegate void FinishDataCapture(SyvoVik.SaveRecord data);
        #endregion  

        #region SetupForm'
        private void SetupBlankForm()
        {
        }

        #endregion

        private class cAr
        {
            public SyvoVik.aData.Dialogs.ProgressWindow progressWindow { get; set; }
            public string fileName { get; set; }
        }

        /// <summary>
        /// Its signature fits an EventHandler; when raised, it closes this form.
        /// </summary>
        private void bb(object s, EventArgs e)
        {
            this.Close();
        }
    }
}
