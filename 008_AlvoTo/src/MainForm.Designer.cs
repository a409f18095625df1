using System;
namespace AlvoTo
{
    public partial class MainForm : DevComponents.DotNetBar.Office2007RibbonForm
    {
#region " Methods "
        private void UserReport(object state)
        {
            if (!(state is SyvoVik.aData.Dialogs.ProgressWindow))
            {
                return;
            }
            SyvoVik.aData.Dialogs.ProgressWindow _state = (SyvoVik.aData.Dialogs.ProgressWindow)state;
            _state.Begin();
            _state.SetMarquee(true);
            _state.SetTitle("System Report");
            _state.SetText("Sending system report to Fabrikam Support...");
            ErrorHandler.SendReport("User initiated report");
            _state.End();
        }

        private bool ValidCsvFile(string fileName)
        {
            bool functionReturnValue = false;
            try
            {
                System.IO.StreamReader sr = System.IO.File.OpenText(fileName);
                string header = sr.ReadLine();
                sr.Close();
                if (string.IsNullOrEmpty(header))
                {
                    return false;
                }
                char sep = Convert.ToString(7.1106).Contains(",") ? ';' : ',';
                string[] fields = header.Split(new[] { sep });
                if (fields.Length < 4)
                {
                    return false;
                }
                int i = 0;
                int timeIndex = -1;
                int signalIdx = -1;
                int biasIndex = -1;
                int deltaXIndex = -1;
                foreach (string f in fields)
                {
                    switch (f)
                    {
                        case "Time":
                            {
                                timeIndex = i;
                                break;
                            }

                        case "Signal":
                            {
                                signalIdx = i;
                                break;
                            }

                        case "Bias":
                            {
                                biasIndex = i;
                                break;
                            }

                        case "DeltaX":
                            {
                                deltaXIndex = i;
                                break;
                            }
                    }
                    i += 1;
                }
                if (timeIndex < 0 | biasIndex < 0 | deltaXIndex < 0 | signalIdx < 0)
                {
                    return false;
                }
                return true;
            }

            catch
            {
                return false;
            }
        }

        private void Log(string v)
        {
            try
            {
                if (_logger != null)
                {
                    _logger.Log(v);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        private void _blockadeViewer_OnBlockadePlotClose()
        {
        }
        private void _blockadeViewer_OnChargeDurationPlotClose()
        {
        }
        private void _blockadeViewer_OnChargeHistogramClose()
        {
            try
            {
                chargeHistogramCheckBox.Checked = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnChargeRatePlotClose()
        {
        }
        private void _blockadeViewer_OnChargevSizePlotClose()
        {
            try
            {
                chargevsSizeCheckBox.Checked = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnCumulativeChargePlotClose()
        {
        }
        private void _blockadeViewer_OnDurationHistogramClose()
        {
            try
            {
                baselineHistogramCheckbox.Checked = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnDurationVFwhmPlotClose()
        {
            try
            {
                fwhmvBaselineCheckbox.Checked = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnDurationvChargePlotClose()
        {
        }
        private void _blockadeViewer_OnFWHMHistogramClose()
        {
            try
            {
                fwhmHistogramCheckbox.Checked = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnFilterInverted(bool test)
        {
            try
            {
                buttonItem26.Checked = test;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnFilterOn(bool test)
        {
            try
            {
                buttonItem25.Checked = test;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnFiltersEnabled(bool test)
        {
            try
            {
                ribbonBar6.Enabled = test;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnGraphsOpenChange(bool flag)
        {
            SetGraphOptionsAvailable(flag);
        }
        private void _blockadeViewer_OnMeanDurationRatePlotClose()
        {
            try
            {
                durationRatePlotCheckbox.Checked = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnFullTracePlotClose()
        {
            try
            {
                fullTraceCheckBox.Checked = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnZoomTracePlotClose()
        {
            try
            {
                zoomTraceCheckBox.Checked = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnRMSTracePlotClose()
        {
            try
            {
                rmsTraceCheckBox.Checked = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnMeanSizeRatePlotClose()
        {
            try
            {
                sizeRatePlotCheckbox.Checked = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnParticleRatePlotClose()
        {
            try
            {
                ratePlotCheckbox.Checked = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnProcessList(System.Collections.Generic.List<SyvoVik.SaveRecord> list)
        {
            try
            {
                _stateWindow = new SyvoVik.aData.Dialogs.ProgressWindow();
                _stateWindow.Left = Location.X + 100;
                _stateWindow.Top = Location.Y + 100;
                var progressObject = new ListProcessObject(list, _stateWindow);
                _stateWindow.ButtonVisible(false);
                System.Threading.ThreadPool.QueueUserWorkItem(ProcessRawFiles, progressObject);
                _stateWindow.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                _stateWindow.DesktopLocation = new System.Drawing.Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
                _stateWindow.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnResultsLoadedChange(bool flag)
        {
            if (ResultsLoaded != flag)
            {
                ResultsLoaded = flag;
            }

            traceButton.Enabled = histogramButton.Enabled = dynamicsButton.Enabled = scatterChartButton.Enabled = reportPreviewButton.Enabled = flag;
            if (_status == ReleaseStatus.Release)
            {
                chargeButton.Enabled = flag;
            }
            else
            {
                chargeButton.Enabled = false;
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

                Refresh();
            }
            else
            {
                _blockadeViewer.GraphSettingsVisible = graphSettingsButton.Checked = false;
                ribbonBar6.Enabled = ribbonBar7.Enabled = false;
                Refresh();
            }
        }
        private void _blockadeViewer_OnSignChanged(bool flag)
        {
            ribbonBar6.Enabled = ribbonBar11.DialogLauncherVisible = !flag;
            Refresh();
        }
        private void _blockadeViewer_OnSizeHistogramClose()
        {
            try
            {
                sizeHistogramCheckbox.Checked = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnSizevDurationPlotClose()
        {
            try
            {
                baselinevSizeCheckbox.Checked = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnSizevFWHMPlotClose()
        {
            try
            {
                fwhmvSizeCheckbox.Checked = false;
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_OnUIOpen(bool test)
        {
            try
            {
                if (test)
                {
                    ribbonBar6.Enabled = ribbonBar7.Enabled = true;
                    ResultsLoaded = true;
                }
                else
                {
                    ribbonBar6.Enabled = ribbonBar7.Enabled = false;
                    ResultsLoaded = false;
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void _blockadeViewer_YAxisModeChanged()
        {
            if (_analysisSettingsForm != null && _blockadeViewer != null)
            {
                _analysisSettingsForm.YAxisMode = _blockadeViewer.HistogramYAxisMode;
            }
        }
        private void _openDialog_OnSyvoVikChange(string dataDirectory)
        {
            _openDialog.RefreshDialog();
            if (_blockadeViewer != null) _blockadeViewer.DataDirectory = dataDirectory;
            Properties.Settings.Default.DataDirectory = dataDirectory;
            Properties.Settings.Default.Save();
        }

        private void buttonItem17_Click(object sender, EventArgs e)
        {
            try
            {
                if (onShowSizeConcReport != null)
                {
                    onShowSizeConcReport.Invoke();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void buttonItem18_Click(object sender, EventArgs e)
        {
            Close();
        }
        private void buttonItem19_Click(object sender, EventArgs e)
        {
            try
            {
                if (onShowExtendedReport != null)
                {
                    onShowExtendedReport.Invoke();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void buttonItem1_Click(object sender, EventArgs e)
        {
            try
            {
                _dataSettings.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                _dataSettings.DesktopLocation = new System.Drawing.Point(DesktopLocation.X + 100, DesktopLocation.Y + 100);
                _dataSettings.ShowDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void buttonItem20_Click(object sender, EventArgs e)
        {
            try
            {
                if (onShowDynamicsReport != null)
                {
                    onShowDynamicsReport.Invoke();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        private void buttonX6_Click(object sender, EventArgs e)
        {
            SendUserReport();
        }
        private void checkBoxX2_CheckedChanged(object sender, EventArgs e)
        {
            Properties.Settings.Default.CheckForUpdatesOnStartup = checkBoxX2.Checked;
        }
        private void checkBoxX3_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxX3.Checked == Properties.Settings.Default.UseSignalFormII)
            {
                Properties.Settings.Default.UseSignalFormII = !checkBoxX3.Checked;
                Properties.Settings.Default.Save();
            }
        }
        /// <summary>
        /// Gets the public IP from one "checkip".
        /// </summary>
        /// <returns>The public IP.</returns>
        public string GetPublicIP()
        {
            string url = "";
            using (var response = System.Net.WebRequest.Create("http://checkip.dyndns.org/").GetResponse())
            using (var stream = new System.IO.StreamReader(response.GetResponseStream()))
                url = stream.ReadToEnd();
            var first = url.IndexOf("Address: ") + 9;
            var last = url.LastIndexOf("</body>");
            url = url.Substring(first, last - first);
            return url;
        }

        private void repairButton_Click(object sender, EventArgs e)
        {
            if (Properties.Settings.Default.CollectImprovementData)
            {
                SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.RepairButtonClick.ToString());
            }

            if (openFileDialog1.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                using (SyvoVik.aData.Dialogs.ProgressWindow p = new SyvoVik.aData.Dialogs.ProgressWindow())
                {
                    p.ButtonVisible(false);
                    cAr progressObject = new cAr() { fileName = openFileDialog1.FileName, progressWindow = p };
                    System.Threading.ThreadPool.QueueUserWorkItem(CheckAndRepairFile, progressObject);
                    p.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
                    p.ShowDialog();
                }
            }
        }
        private void CheckAndRepairFile(object state)
        {
            var progressObject = state as cAr;
            if (progressObject == null)
            {
                return;
            }

            var p = progressObject.progressWindow;
            try
            {
                var fileName = progressObject.fileName;
                p.Begin();
                p.SetMarquee(true);
                p.SetText("Checking and Repairing: " + System.IO.Path.GetFileName(fileName));
                p.SetTitle("Check and Repair");
                SolFS.SolFSStorage.SetRegistrationKey(SignalProcessor.FileProcessor.SolKey);
                try
                {
                    using (var stg = new SolFS.SolFSStorage())
                    {
                        stg.FileName = openFileDialog1.FileName;
                        stg.PageSize = 65536;
                        var _success = true;
                        stg.CheckAndRepair(2);
                        try
                        {
                            stg.Open(SolFS.StorageOpenMode.somOpenExisting);
                            if (stg.IsCorrupted)
                            {
                                _success = false;
                            }
                            else
                            {
                                SolFS.StorageSearch sr = default(SolFS.StorageSearch);
                                var pathToData = System.IO.Path.GetDirectoryName(SignalProcessor.FileProcessor.GroupItem);
                                try
                                {
                                    if (stg.FindFirstEx(pathToData, 2, ref sr, 1u) && stg.FileExists(SignalProcessor.FileProcessor.GroupItem))
                                    {
                                        stg.DeleteFile(SignalProcessor.FileProcessor.GroupItem);
                                    }

                                    stg.FindClose(ref sr);
                                }
                                catch
                                {
                                }
                            }
                        }
                        catch
                        {
                            _success = false;
                        }

                        p.SetMarquee(false);
                        if (_success)
                        {
                            p.SetText("All Good");
                        }
                        else
                        {
                            p.SetText("Sorry repair failed");
                        }

                        System.Threading.Thread.Sleep(3000);
                    }
                }
                catch
                {
                    p.Text = "Repair Failed";
                }
            }
            finally
            {
                p.End();
            }
        }

        private void traceButton_Click(object sender, EventArgs e)
        {
        }
        private void buttonItem6_Click_1(object sender, EventArgs e)
        {
            try
            {
                if (this.onShowSizeConcReport != null)
                {
                    this.onShowSizeConcReport.Invoke();
                }

                if (Properties.Settings.Default.CollectImprovementData)
                {
                    SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.SizeConcentrationHistogramClicked.ToString());
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }
        internal void LoadExternalFile(string[] args)
        {
            foreach (string f in args)
            {
                if (System.IO.File.Exists(f) && _blockadeViewer != null)
                {
                    try
                    {
                        SyvoVik.aData.Passwords.Passwords.Unblock(f);
                        SyvoVik.aData.Passwords.Passwords.AllowAccessToEveryone(f);
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }

                    LoadFile(f);
                }
            }
        }
        private void groupReportButton_Click(object sender, EventArgs e)
        {
            try
            {
                if (onShowGroupReport != null)
                {
                    onShowGroupReport.Invoke("GroupReport");
                }
                if (Properties.Settings.Default.CollectImprovementData)
                {
                    SmartAssembly.ReportUsage.UsageCounter.ReportUsage(SyvoVik.Features.SizeConcentrationHistogramClicked.ToString());
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex);
            }
        }

        private void archiveExplorerButton_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IDFSExplorer.exe"));
        }
        private void MainForm_Deactivate(object sender, EventArgs e)
        {
            if (_blockadeViewer != null)
            {
                _blockadeViewer.DeActivate();
            }
        }
        private void office2007StartButton1_Click(object sender, EventArgs e)
        {

        }
        private void office2007StartButton1_ExpandChange(object sender, EventArgs e)
        {
            BackStageOpen();
        }

        private void BackStageOpen()
        {
            var flag = office2007StartButton1.Expanded;
            superTabControl1.Visible = flag;
            if (flag) superTabControl1.BringToFront();
        }
        private void DataLocationButton_Click(object sender, EventArgs e)
        {
            ShowDataSettingsDialog();
        }
#endregion
#region " Dispose "
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
#endregion
    }
}
