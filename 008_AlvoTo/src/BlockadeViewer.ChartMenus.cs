/*
 * Handles the menu and toolbar clicks of the blockade viewer's chart windows and its record
 * navigator. Most chart handlers follow one of four patterns: pass a chart to SaveImage, which
 * writes it to a file in a format picked in a save dialog; pass it to ExportImage, which copies it
 * to the clipboard; forward to that chart's print manager; or open a CSV file on the shared
 * _output writer, call an export routine and close the writer again. SaveImage and ExportImage
 * both get their pixel size and resolution from CopyImageSize and CopyResolution, which read the
 * user's image export settings. The remaining handlers change data: they remove records,
 * permanently delete excluded blockades, or close an analysis group with audit entries, and then
 * refresh the views. Most handlers pass exceptions to HandleError instead of letting them escape
 * the event.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel.Design;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.IO;
using System.Data.SqlServerCe;
using System.Management;
using System.Security;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar.Controls;
using Nevron.Chart.WinForm;
using Nevron.Chart;
using Nevron.GraphicsCore;
using ExConfig;
using SignalProcessor;
using SyvoVik;
using Ionic.Zip;
using SmartAssembly.ReportUsage;

namespace AlvoTo
{
    public partial class BlockadeViewer:Office2007Form
    {

        /// <summary>
        /// Keeps the navigator label, and optionally the trace zoom, in step with the binding
        /// source's current blockade. The label is always updated when the source has items, but
        /// the zoom only moves when the settings and plot visibility checked below allow it.
        /// </summary>
        private void blockadeDataStreamBindingSource_CurrentItemChanged(object sender, EventArgs e)
        {

            try
            {
                // With an empty source, Position has no meaningful value, so the else branch shows
                // the fixed text "0 of 0" instead.
                if (blockadeDataStreamBindingSource.Count > 0)
                {
                    // Position is zero-based, so it is shown plus one. Example: Position 0 in a
                    // source of 12 items reads "1 of 12", and Position 11 reads "12 of 12".
                    labelItem5.Text = (blockadeDataStreamBindingSource.Position + 1).ToString() + " of " + blockadeDataStreamBindingSource.Count.ToString();
                    // Zoom work needs every one of these: updates not suppressed by
                    // _ignoreblockadeDataUpdates, a zoom object and a current item, at least one
                    // of the two trace settings switched on, and either the zoom trace plot or the
                    // RMS trace plot created and visible. Each null check comes before the member
                    // it guards, so the && short-circuit stops at the first missing object.
                    if (!_ignoreblockadeDataUpdates && CurrentTraceZoom != null && blockadeDataStreamBindingSource != null && blockadeDataStreamBindingSource.Current != null && (Properties.Settings.Default.CenterTraceZoomOnCurrentBlockade || Properties.Settings.Default.HighlightCurrentBlockadeInTracePlot) && ((_zoomTracePlot != null && _zoomTracePlotDocument != null && _zoomTracePlotDocument.Visible) || (_rmsTracePlot!=null && _rmsTracePlotDocument!=null && _rmsTracePlotDocument.Visible)))
                    {
                        if (Properties.Settings.Default.CenterTraceZoomOnCurrentBlockade)
                        {
                            // Moves the zoom window so that the current blockade's time of maximum
                            // sits in the centre. The cast assumes every item in this binding
                            // source is a Blockade.
                            CurrentTraceZoom.CenterOn(((Blockade)blockadeDataStreamBindingSource.Current).BlockadeTimeOfMaximum); ;
                        }
                        // Only the zoom trace plot is redrawn here. When only the RMS plot is
                        // visible, the zoom is re-centred but this handler redraws nothing.
                        if (_zoomTracePlot != null && _zoomTracePlotDocument != null && _zoomTracePlotDocument.Visible)
                        {
                            DrawZoomTracePlot();
                        }
                    }
                }
                else
                {
                    labelItem5.Text = "0 of 0";
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        private void buttonItem100_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Takes the active group's current record out of that group, and only then deletes empty
        /// groups, so a group emptied by this removal is cleared in the same click. DataChanged is
        /// called before UpdateDataView refreshes the display.
        /// </summary>
        private void buttonItem101_Click(object sender, EventArgs e)
        {
            //Remove selected data from its current analysis group (that is the current _targetanalysisgroup)
            try
            {
                RemoveFromExistingAnalysisGroup(_targetAnalysisGroup.CurrentRecord, true);
                DeleteEmptyAnalysisGroups();
                DataChanged();
                UpdateDataView();
                // Usage is counted only after every removal step has succeeded. If any step
                // throws, control jumps to the catch and nothing is reported.
                if (Properties.Settings.Default.CollectImprovementData)
                {
                    UsageCounter.ReportUsage(Features.Remove_Data_1.ToString());
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }


        }




        #region analysis bar methods


        /// <summary>
        /// Closes the active analysis group. It removes the group from _analysisGroups, writes one
        /// audit entry for the group and one for each data record in it, switches to another group,
        /// and then refreshes the data view, the graphs and the tree.
        /// </summary>
        private void CloseGroupsButtonClick(object sender, EventArgs e)
        {
            // Because this guard returns early for the group at index 0, that group is still in
            // the list after the removal below. The fallback switch to _analysisGroups[0] further
            // down depends on that.
            if (_targetAnalysisGroup == _analysisGroups[0]) //analysisGroup[0] is the primary analysis group which cannot be closed
                return;
            _analysisGroups.Remove(_targetAnalysisGroup);
            //report the closing of the group and of each record in the _targetAnalysisGroup
            string details;
            // The group's audit entry records whether the group still held unsaved changes when it
            // was closed. The entry is written against the group's ID.
            if (_targetAnalysisGroup.ContainsModifiedData)
                details = "Group closed without saving data changes";
            else
                details = "Group closed";
            Audit.WriteEvent(Login.UserID, DateTime.Now, details, "user", _targetAnalysisGroup.ID);
            // Each record in the closed group gets its own audit entry, keyed by its DeID and
            // worded according to its DeModified flag. A group holding three files therefore
            // produces four entries in total.
            foreach (var item in _targetAnalysisGroup.Data)
            {
                if (item.EventRecord.DeModified)
                    details = "Data file unloaded without saving data changes";
                else
                    details = "Data file unloaded";
                Audit.WriteEvent(Login.UserID, DateTime.Now, details, "user", item.EventRecord.DeID);
            }

            //if other analysis groups with data are present, set _targetanalysisgroup to first of these
            bool otherdatapresent = true;
            // The closed group has already been removed, so this scan sees only the other groups,
            // in list order. It switches to the first one that holds data, clears the flag and
            // stops.
            foreach (var item in _analysisGroups)
            {
                if (item.Data.Count > 0) //if the target analysis group is empty then switching to it will do nothing
                {

                    ChangeAnalysisGroupTo(item);
                    otherdatapresent = false;
                    break;
                }
            }
            // The flag is still set only when no remaining group has data. In that case the
            // primary group becomes the target and all graph windows are closed.
            if (otherdatapresent)
            {
                ChangeAnalysisGroupTo(_analysisGroups[0]); //switch to zeroth analysis group
                CloseAllGraphs();
            }
            // These refreshes run on both paths, so the views and the tree are rebuilt from the
            // group list without the closed group.
            DataChanged();
            UpdateDataView();
			UpdateGraphs();
            RenderTree(true);
            if (Properties.Settings.Default.CollectImprovementData)
            {
                UsageCounter.ReportUsage(Features.Remove_Group_7.ToString());
            }
        }
        #endregion

        #region Navigator methods

        /// <summary>
        /// Steps the navigator to the next blockade. At the last item the BindingSource keeps its
        /// position where it is.
        /// </summary>
        private void buttonItem10_Click(object sender, EventArgs e)
        {
            blockadeDataStreamBindingSource.MoveNext();
        }

        /// <summary>
        /// Jumps to the last blockade in the binding source. On an empty source the position stays
        /// unset.
        /// </summary>
        private void buttonItem11_Click(object sender, EventArgs e)
        {
            blockadeDataStreamBindingSource.MoveLast();
        }


        /// <summary>
        /// After an OK/Cancel confirmation, permanently removes every blockade whose
        /// BlockadeIncludeInAnalysis flag is false from the binding source. It then saves the group
        /// and refreshes the views.
        /// </summary>
        private void buttonItem12_Click(object sender, EventArgs e)
        {
            //delete datapoints that are not included in the analysis - deleted permanently, not just excluded
            try
            {
                // Usage is reported before the confirmation, so the counter also increases when
                // the user cancels or the source is empty.
                if (Properties.Settings.Default.CollectImprovementData)
                {
                    UsageCounter.ReportUsage(Features.Delete_datapoints_marked_as_not_included_in_analysis.ToString());
                }
                // The null and count checks come before the dialog, so a missing or empty source
                // never prompts. Only an OK answer goes on to delete.
                if (blockadeDataStreamBindingSource != null && blockadeDataStreamBindingSource.Count > 0 && MessageBoxEx.Show("Are you sure you want to permanently delete datapoints from this data set", "Permanent Delete", MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    // Example: with four items where indices 1 and 2 are excluded, i=3 is kept,
                    // i=2 is removed, i=1 is removed and i=0 is kept. Walking forward instead
                    // would shift the item at index 2 down into index 1 after the first removal,
                    // and the loop would skip it.
                    for (int i = blockadeDataStreamBindingSource.Count - 1; i >= 0; i--)//iterate backwards through the data so that we can change the collection as we go
                    {
                        if (!((Blockade)blockadeDataStreamBindingSource[i]).BlockadeIncludeInAnalysis)
                        {
                            blockadeDataStreamBindingSource.RemoveAt(i);
                        }
                    }

                    //changes will not be saved unless we call savecurrentgroup
                    SaveCurrentGroup(true);
                    // The views are refreshed only after the group has been saved, so the charts
                    // and tables are redrawn once, from the trimmed data set.
                    UpdateViews();

                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }


        #endregion

        #region Tools

        /// <summary>
        /// Writes the current record's blockades to a file named blockades.csv beside that record's
        /// data file. The field separator is chosen so it cannot clash with the decimal separator:
        /// Convert.ToString uses the current culture, so where 11.245 is rendered as "11,245" the
        /// separator becomes ';', and otherwise it is ','.
        /// </summary>
        private void buttonItem16_Click(object sender, EventArgs e)
        {
            string filename = "";
            // The record is taken from the active group's CurrentRecord. The separator goes into
            // the shared _token field rather than being passed to the writer call.
            BlockadeViewerRecord B = _targetAnalysisGroup.CurrentRecord;
            //Determine authorative delimiter
            if (Convert.ToString(11.245).Contains(","))
                _token = ';';
            else
                _token = ',';
            //Get original file directory and then write the blockades.csv file to that directory
            string fullfilenamepath = System.IO.Path.GetDirectoryName(B.EventRecord.DeFileName);
            // The file name is fixed, so every export for data files in the same folder targets
            // the same blockades.csv path. GetDirectoryName drops the data file's own name, and
            // DirectorySeparatorChar joins the folder to the new name.
            filename = fullfilenamepath + Path.DirectorySeparatorChar + "blockades.csv";
            FileProcessor.OuputBlockadeFileData(B, filename);
            return;
        }

        /// <summary>
        /// Performs the same export as the CSV handler above, but tab-separated and into
        /// blockades.tab. A tab never appears in a formatted number, so no culture check is needed
        /// before setting _token.
        /// </summary>
        private void buttonItem17_Click(object sender, EventArgs e)
        {
            string filename = "";
            BlockadeViewerRecord B = _targetAnalysisGroup.CurrentRecord;
            string fullfilenamepath = Path.GetDirectoryName(B.EventRecord.DeFileName);
            filename = fullfilenamepath + Path.DirectorySeparatorChar + "blockades.tab";
            _token = '\t';
            FileProcessor.OuputBlockadeFileData(B, filename);
            return;
        }

        #endregion
        #region Duration vs Size/FWHM plot methods
        /// <summary>
        /// Sends the duration-vs-size chart straight to the printer through its print manager. Any
        /// failure is passed to HandleError instead of leaving the click handler.
        /// </summary>
        private void buttonItem18_Click(object sender, EventArgs e)
        {
            try
            {
                _durationVSizePrintManager.Print();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Saves the duration-vs-size chart to an image file via SaveImage. A dialog cancel simply
        /// returns.
        /// </summary>
        private void buttonItem19_Click(object sender, EventArgs e)
        {
            try
            {
                SaveImage(_durationVsizePlot);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Copies the duration-vs-size chart to the clipboard via ExportImage, with no dialog.
        /// </summary>
        private void buttonItem20_Click(object sender, EventArgs e)
        {
            try
            {
                ExportImage(_durationVsizePlot);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Writes a CSV file through ExportSizevDurationCSV, using the shared _output writer, to a
        /// path the user picks.
        /// </summary>
        private void buttonItem21_Click(object sender, EventArgs e)
        {
            // Declared outside the try so that the catch blocks can include the path in their
            // messages. It is still empty if an exception occurs before the dialog returns a name.
            string filename = "";
            try
            {
                // The one saveFileDialog1 is shared by every save handler, so its file name and
                // filter are reset on each use.
                saveFileDialog1.FileName = "";
                saveFileDialog1.Filter = "CSV | *.csv";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    filename = saveFileDialog1.FileName;
                    string extension = Path.GetExtension(filename);
                    // Any extension other than ".csv" gets ".csv" appended. Example: "results"
                    // becomes "results.csv", and "results.txt" becomes "results.txt.csv".
                    if (extension != ".csv") //add extension if user has not entered it
                    {
                        filename = filename + ".csv";
                    }
                    // Any writer still held in _output is closed before a new one replaces it. It
                    // is closed again after the export, which flushes the buffered stream and
                    // releases the file.
                    CloseOutput();
                    // FileMode.Create creates a new file or truncates an existing file of the same
                    // name.
                    _output = new StreamWriter(new BufferedStream(new FileStream(filename, FileMode.Create, System.IO.FileAccess.Write)));
                    ExportSizevDurationCSV(_output);
                    CloseOutput();
                }

            }
            catch (System.UnauthorizedAccessException)
            {
                // UnauthorizedAccessException and IOException get their own messages. They are
                // listed before the general Exception clause, which sends everything else to
                // HandleError.
                MessageBoxEx.Show("The application cannot save to the current file location (" + Path.GetDirectoryName(filename) + ") please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.IO.IOException)
            {
                MessageBoxEx.Show("The application cannot save to the selected file(" + filename + ") please check that this file is not locked or already open", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the page setup dialog for the duration-vs-size chart's print manager.
        /// </summary>
        private void buttonItem22_Click(object sender, EventArgs e)
        {
            try
            {
                _durationVSizePrintManager.ShowPageSetupDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Shows the print preview for the duration-vs-size chart.
        /// </summary>
        private void buttonItem23_Click(object sender, EventArgs e)
        {
            try
            {
                _durationVSizePrintManager.ShowPrintPreview();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the print dialog for the duration-vs-size chart, so the printer and copies can be
        /// picked before printing.
        /// </summary>
        private void buttonItem24_Click(object sender, EventArgs e)
        {
            try
            {
                _durationVSizePrintManager.ShowPrintDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Saves the size histogram to an image file via SaveImage.
        /// </summary>
        private void buttonItem25_Click(object sender, EventArgs e)
        {
            try
            {
                SaveImage(_sizeHistogram);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Saves a chart to an image file. The dialog opens on the format named by the
        /// ImageExportFormat setting, but the filter entry the user leaves selected decides which
        /// format is actually written.
        /// </summary>
        private void SaveImage(NChartControl chart)
        {
            saveFileDialog1.FileName = "";
            saveFileDialog1.Filter = "JPEG | *.jpg | PNG | *.png | GIF | *.gif | TIFF | *.tif | BMP | *.bmp| EMF | *.emf | PDF | *.pdf";

            // FilterIndex is one-based and follows the order of the filter entries: JPG 1, PNG 2,
            // GIF 3, TIFF 4, BMP 5, EMF 6. Any other setting value opens the dialog on JPEG.
            switch (Properties.Settings.Default.ImageExportFormat)
            {
                case "JPG":
                    saveFileDialog1.FilterIndex = 1;
                    break;
                case "PNG":
                    saveFileDialog1.FilterIndex = 2;
                    break;
                case "GIF":
                    saveFileDialog1.FilterIndex = 3;
                    break;
                case "TIFF":
                    saveFileDialog1.FilterIndex = 4;
                    break;
                case "BMP":
                    saveFileDialog1.FilterIndex = 5;
                    break;
                case "EMF":
                    saveFileDialog1.FilterIndex = 6;
                    break;
                default:
                    saveFileDialog1.FilterIndex = 1;
                    break;
            }

            if (saveFileDialog1.ShowDialog() == DialogResult.OK)
            {
                string fileName = saveFileDialog1.FileName;

                string extension = Path.GetExtension(fileName);

                // Create the corresponding format class
                NImageFormat format = null;
                // The format object is built from the selected index, not from the extension typed
                // in the name. For example, "chart.png" saved with the JPEG entry selected is
                // written as JPEG data.
                switch (saveFileDialog1.FilterIndex)
                {
                    case 1:
                        // JPEG quality is fixed at 90 here; no setting is read for it.
                        format = new NJpegImageFormat();
                        ((NJpegImageFormat)format).Quality = 90;
                        break;
                    case 2:
                        format = new NPngImageFormat();
                        break;
                    case 3:
                        format = new NGifImageFormat();
                        break;
                    case 4:
                        format = new NTiffImageFormat();
                        break;
                    case 5:
                        format = new NBitmapImageFormat();
                        break;
                    case 6:
                        format = new NEmfImageFormat();
                        break;
                    case 7:
                        // PDF output is written with its content stream compressed.
                        format = new NPdfImageFormat();
                        ((NPdfImageFormat)format).CompressContentStream = true;
                        break;
                }

                // Check if the format was successfully created
                if (format != null)
                {
                    // EMF and PDF are saved without the size and resolution arguments. The saved
                    // file is then opened with the program the system associates with its type,
                    // via Process.Start.
                    if (format is NEmfImageFormat || format is NPdfImageFormat)
                    {
                        chart.ImageExporter.SaveToFile(fileName, (INImageFormat)format);
                        System.Diagnostics.Process.Start(fileName);
                    }
                    else
                    {
                        // Save the current chart to the file, using the "Default Image Size" and
                        // the "Default Resolution" specific for the current platform when creating images
                        chart.ImageExporter.SaveToFile(fileName, CopyImageSize(chart.ImageExporter), CopyResolution(), (INImageFormat)format);

                    }
                }
                else
                    MessageBoxEx.Show("invalid save format");
            }
        }


        #endregion

        #region FWHM Vs Size Plot
        /// <summary>
        /// Saves the FWHM-vs-size chart to an image file via SaveImage.
        /// </summary>
        private void buttonItem26_Click(object sender, EventArgs e)
        {
            try
            {
                SaveImage(_fwhmVsizePlot);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Copies the FWHM-vs-size chart to the clipboard via ExportImage.
        /// </summary>
        private void buttonItem27_Click(object sender, EventArgs e)
        {
            try
            {
                ExportImage(_fwhmVsizePlot);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Prints the FWHM-vs-size chart through _fwhmVSizePrintManager without a dialog.
        /// </summary>
        private void buttonItem28_Click(object sender, EventArgs e)
        {
            try
            {
                _fwhmVSizePrintManager.Print();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Writes a CSV file through ExportSizevFwhmCsv. It follows the same dialog, extension and
        /// writer steps as the other CSV handlers.
        /// </summary>
        private void buttonItem29_Click(object sender, EventArgs e)
        {
            string filename = "";
            try
            {
                saveFileDialog1.FileName = "";
                saveFileDialog1.Filter = "CSV | *.csv";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    filename = saveFileDialog1.FileName;
                    string extension = Path.GetExtension(filename);
                    if (extension != ".csv") //add extension if user has not entered it
                    {
                        filename = filename + ".csv";
                    }
                    // Closes any earlier writer first, then closes the new one after the export so
                    // the buffered rows reach the file.
                    CloseOutput();
                    _output = new StreamWriter(new BufferedStream(new FileStream(filename, FileMode.Create, System.IO.FileAccess.Write)));
                    ExportSizevFwhmCsv(_output);
                    CloseOutput();
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                MessageBoxEx.Show("The application cannot save to the current file location (" + Path.GetDirectoryName(filename) + ") please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.IO.IOException)
            {
                MessageBoxEx.Show("The application cannot save to the selected file(" + filename + ") please check that this file is not locked or already open", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Shows the print preview for the FWHM-vs-size chart.
        /// </summary>
        private void buttonItem30_Click(object sender, EventArgs e)
        {
            try
            {
                _fwhmVSizePrintManager.ShowPrintPreview();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the print dialog for the FWHM-vs-size chart.
        /// </summary>
        private void buttonItem31_Click(object sender, EventArgs e)
        {
            try
            {
                _fwhmVSizePrintManager.ShowPrintDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the page setup dialog for the FWHM-vs-size chart.
        /// </summary>
        private void buttonItem32_Click(object sender, EventArgs e)
        {
            try
            {
                _fwhmVSizePrintManager.ShowPageSetupDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Although it sits in this region, this handler copies the size histogram, not the
        /// FWHM-vs-size chart, to the clipboard.
        /// </summary>
        private void buttonItem33_Click(object sender, EventArgs e)
        {
            try
            {
                ExportImage(_sizeHistogram);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }
        #endregion


        #region Size Histogram methods

        /// <summary>
        /// Copies a chart to the clipboard instead of a file. No dialog is shown, so the size,
        /// resolution and format all come from the settings, through the same helpers SaveImage
        /// uses plus CopyImageFormat.
        /// </summary>
        private void ExportImage(NChartControl chart)
        {
            NSize imagesize = CopyImageSize(chart.ImageExporter);
            NResolution resolution = CopyResolution();
            INImageFormat imageformat = CopyImageFormat();
            chart.ImageExporter.CopyToClipboard(imagesize, resolution, imageformat);
            return;
        }


        /// <summary>
        /// Chooses the pixel size for an exported image. Example: with the display option off and
        /// settings of width 1200 and height 800, the result is 1200×800 whatever the chart's size
        /// on screen.
        /// </summary>
        private NSize CopyImageSize(NImageExporter exporter)
        {
            if (Properties.Settings.Default.ImageExportUseDisplayDimensions)
            {
                return exporter.DefaultImageSize;
            }
            else //if user has set display size, use it.
            {
                NSize imagesize = new NSize(Properties.Settings.Default.ImageExportWidth, Properties.Settings.Default.ImageExportHeight);
                return imagesize;
            }
        }

        /// <summary>
        /// Returns a resolution with the same DPI on both axes. With the display option on, the
        /// screen's vertical DPI is used for both, so a 96 DPI screen gives 96×96.
        /// </summary>
        private NResolution CopyResolution()
        {
            NResolution resolution;
            if (Properties.Settings.Default.ImageExportUseDisplayDimensions)
            {
                resolution = NResolution.ScreenResolution;
                float dpi = resolution.DpiY;
                return new NResolution(dpi, dpi);
            }
            else //if user has set imageresolution, use it
            {
                float dpi = Properties.Settings.Default.ImageExportResolution;
                // A zero or negative setting counts as unset and is replaced by the screen DPI. On
                // a 96 DPI screen, a setting of 0 gives 96×96, while a setting of 300 gives
                // 300×300.
                if (dpi <= 0)
                {
                    resolution = NResolution.ScreenResolution;
                    dpi = resolution.DpiY;
                }
                return new NResolution(dpi, dpi);
            }
        }

        /// <summary>
        /// Prints the size histogram through _sizeHistogramPrintManager.
        /// </summary>
        private void buttonItem34_Click(object sender, EventArgs e)
        {
            try
            {
                _sizeHistogramPrintManager.Print();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Writes a CSV file through ExportSizeHistCsv, using the same path handling and error
        /// messages as the other CSV exports.
        /// </summary>
        private void buttonItem35_Click(object sender, EventArgs e)
        {
            string filename = "";
            try
            {
                saveFileDialog1.FileName = "";
                saveFileDialog1.Filter = "CSV | *.csv";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    filename = saveFileDialog1.FileName;
                    string extension = Path.GetExtension(filename);
                    if (extension != ".csv") //add extension if user has not entered it
                    {
                        filename = filename + ".csv";
                    }
                    // The shared _output writer is closed before reuse and again once the
                    // histogram rows are written.
                    CloseOutput();
                    _output = new StreamWriter(new BufferedStream(new FileStream(filename, FileMode.Create, System.IO.FileAccess.Write)));
                    ExportSizeHistCsv(_output);
                    CloseOutput();
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                MessageBoxEx.Show("The application cannot save to the current file location (" + Path.GetDirectoryName(filename) + ") please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.IO.IOException)
            {
                MessageBoxEx.Show("The application cannot save to the selected file(" + filename + ") please check that this file is not locked or already open", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }

        }

        /// <summary>
        /// Shows the print preview for the size histogram.
        /// </summary>
        private void buttonItem36_Click(object sender, EventArgs e)
        {
            try
            {
                _sizeHistogramPrintManager.ShowPrintPreview();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the print dialog for the size histogram.
        /// </summary>
        private void buttonItem37_Click(object sender, EventArgs e)
        {
            try
            {
                _sizeHistogramPrintManager.ShowPrintDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the page setup dialog for the size histogram.
        /// </summary>
        private void buttonItem38_Click(object sender, EventArgs e)
        {
            try
            {
                _sizeHistogramPrintManager.ShowPageSetupDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }


        #endregion
        #region Duration Histogram methods

        /// <summary>
        /// Saves the duration histogram to an image file via SaveImage.
        /// </summary>
        private void buttonItem39_Click(object sender, EventArgs e)
        {
            try
            {
                SaveImage(_durationHistogram);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the FWHM histogram. This handler has no try/catch of its own, so an exception from
        /// ShowFwhmHistogram leaves the event.
        /// </summary>
        private void buttonItem3_Click(object sender, EventArgs e)
        {
            ShowFwhmHistogram();
        }

        /// <summary>
        /// Copies the duration histogram to the clipboard via ExportImage.
        /// </summary>
        private void buttonItem40_Click(object sender, EventArgs e)
        {
            try
            {
                ExportImage(_durationHistogram);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Prints the duration histogram through _durationHistogramPrintManager.
        /// </summary>
        private void buttonItem41_Click(object sender, EventArgs e)
        {
            try
            {
                _durationHistogramPrintManager.Print();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Writes a CSV file through ExportDurationHistCsv. Access and IO failures get their own
        /// messages, and other failures go to HandleError.
        /// </summary>
        private void buttonItem42_Click(object sender, EventArgs e)
        {
            string filename = "";
            try
            {
                saveFileDialog1.FileName = "";
                saveFileDialog1.Filter = "CSV | *.csv";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    filename = saveFileDialog1.FileName;
                    string extension = Path.GetExtension(filename);
                    if (extension != ".csv") //add extension if user has not entered it
                    {
                        filename = filename + ".csv";
                    }
                    CloseOutput();
                    _output = new StreamWriter(new BufferedStream(new FileStream(filename, FileMode.Create, System.IO.FileAccess.Write)));
                    ExportDurationHistCsv(_output);
                    CloseOutput();
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                MessageBoxEx.Show("The application cannot save to the current file location (" + Path.GetDirectoryName(filename) + ") please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.IO.IOException)
            {
                MessageBoxEx.Show("The application cannot save to the selected file(" + filename + ") please check that this file is not locked or already open", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Shows the print preview for the duration histogram.
        /// </summary>
        private void buttonItem43_Click(object sender, EventArgs e)
        {
            try
            {
                _durationHistogramPrintManager.ShowPrintPreview();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the print dialog for the duration histogram.
        /// </summary>
        private void buttonItem44_Click(object sender, EventArgs e)
        {
            try
            {
                _durationHistogramPrintManager.ShowPrintDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the page setup dialog for the duration histogram.
        /// </summary>
        private void buttonItem45_Click(object sender, EventArgs e)
        {
            try
            {
                _durationHistogramPrintManager.ShowPageSetupDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }
        #endregion
        #region FWHM Histogram methods

        /// <summary>
        /// Saves the FWHM histogram to an image file via SaveImage.
        /// </summary>
        private void buttonItem46_Click(object sender, EventArgs e)
        {
            try
            {
                SaveImage(_fwhmHistogram);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Copies the FWHM histogram to the clipboard via ExportImage.
        /// </summary>
        private void buttonItem47_Click(object sender, EventArgs e)
        {
            try
            {
                ExportImage(_fwhmHistogram);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Prints the FWHM histogram through _fwhmHistogramPrintManager.
        /// </summary>
        private void buttonItem48_Click(object sender, EventArgs e)
        {
            try
            {
                _fwhmHistogramPrintManager.Print();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Writes a CSV file through ExportFwhmHistCsv, after resetting the shared save dialog and
        /// closing any earlier writer.
        /// </summary>
        private void buttonItem49_Click(object sender, EventArgs e)
        {
            string filename = "";
            try
            {
                saveFileDialog1.FileName = "";
                saveFileDialog1.Filter = "CSV | *.csv";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    filename = saveFileDialog1.FileName;
                    string extension = Path.GetExtension(filename);
                    if (extension != ".csv") //add extension if user has not entered it
                    {
                        filename = filename + ".csv";
                    }
                    CloseOutput();
                    _output = new StreamWriter(new BufferedStream(new FileStream(filename, FileMode.Create, System.IO.FileAccess.Write)));
                    ExportFwhmHistCsv(_output);
                    CloseOutput();
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                MessageBoxEx.Show("The application cannot save to the current file location (" + Path.GetDirectoryName(filename) + ") please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.IO.IOException)
            {
                MessageBoxEx.Show("The application cannot save to the selected file(" + filename + ") please check that this file is not locked or already open", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the size histogram through ShowSizeHistogram, with no local error handling.
        /// </summary>
        private void buttonItem4_Click(object sender, EventArgs e)
        {
            ShowSizeHistogram();
        }

        /// <summary>
        /// Shows the print preview for the FWHM histogram.
        /// </summary>
        private void buttonItem50_Click(object sender, EventArgs e)
        {
            try
            {
                _fwhmHistogramPrintManager.ShowPrintPreview();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the print dialog for the FWHM histogram.
        /// </summary>
        private void buttonItem51_Click(object sender, EventArgs e)
        {
            try
            {
                _fwhmHistogramPrintManager.ShowPrintDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the page setup dialog for the FWHM histogram.
        /// </summary>
        private void buttonItem52_Click(object sender, EventArgs e)
        {
            try
            {
                _fwhmHistogramPrintManager.ShowPageSetupDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }
        #endregion
        #region Blockade Plot methods

        /// <summary>
        /// Saves the blockade trace plot to an image file via SaveImage.
        /// </summary>
        private void buttonItem53_Click(object sender, EventArgs e)
        {
            try
            {
                SaveImage(_blockadeTracePlot);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Copies the blockade trace plot to the clipboard via ExportImage.
        /// </summary>
        private void buttonItem54_Click(object sender, EventArgs e)
        {
            try
            {
                ExportImage(_blockadeTracePlot);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Prints the blockade trace plot through _blockadePlotPrintManager.
        /// </summary>
        private void buttonItem55_Click(object sender, EventArgs e)
        {
            try
            {
                _blockadePlotPrintManager.Print();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Shows the print preview for the blockade trace plot.
        /// </summary>
        private void buttonItem56_Click(object sender, EventArgs e)
        {
            try
            {
                _blockadePlotPrintManager.ShowPrintPreview();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the print dialog for the blockade trace plot.
        /// </summary>
        private void buttonItem57_Click(object sender, EventArgs e)
        {
            try
            {
                _blockadePlotPrintManager.ShowPrintDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the page setup dialog for the blockade trace plot.
        /// </summary>
        private void buttonItem58_Click(object sender, EventArgs e)
        {
            try
            {
                _blockadePlotPrintManager.ShowPageSetupDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }
        #endregion

        /// <summary>
        /// Calls RemoveData only when DataRecordCount reports at least one record, so on an empty
        /// data set the click does nothing.
        /// </summary>
        private void buttonItem59_Click(object sender, EventArgs e)
        {
            try
            {
                if (DataRecordCount() > 0)
                {
                    RemoveData();
                }
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        #region DurationVsSize Plot methods

        /// <summary>
        /// Opens the duration-vs-size plot through ShowDurationvsSizePlot, with no local error
        /// handling.
        /// </summary>
        private void buttonItem5_Click(object sender, EventArgs e)
        {
            ShowDurationvsSizePlot();
        }

        /// <summary>
        /// Although it sits in this region, this handler saves the particle rate chart, not the
        /// duration-vs-size chart, to an image file.
        /// </summary>
        private void buttonItem60_Click(object sender, EventArgs e)
        {
            try
            {
                SaveImage(_particleRatePlot);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }


        /// <summary>
        /// Saves the duration-vs-FWHM chart to an image file via SaveImage.
        /// </summary>
        private void buttonItem61_Click(object sender, EventArgs e)
        {
            try
            {
                SaveImage(_durationVFwhmPlot);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Copies the duration-vs-FWHM chart to the clipboard via ExportImage.
        /// </summary>
        private void buttonItem62_Click(object sender, EventArgs e)
        {
            try
            {
                ExportImage(_durationVFwhmPlot);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Prints the duration-vs-FWHM chart through _durationVFwhmPrintManager.
        /// </summary>
        private void buttonItem63_Click(object sender, EventArgs e)
        {
            try
            {
                _durationVFwhmPrintManager.Print();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Writes a CSV file through ExportDurationvFwhm. A name without the ".csv" extension has
        /// it appended before the file is created.
        /// </summary>
        private void buttonItem64_Click(object sender, EventArgs e)
        {
            string filename = "";
            try
            {
                saveFileDialog1.FileName = "";
                saveFileDialog1.Filter = "CSV | *.csv";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    filename = saveFileDialog1.FileName;
                    string extension = Path.GetExtension(filename);
                    if (extension != ".csv") //add extension if user has not entered it
                    {
                        filename = filename + ".csv";
                    }
                    CloseOutput();
                    _output = new StreamWriter(new BufferedStream(new FileStream(filename, FileMode.Create, System.IO.FileAccess.Write)));
                    ExportDurationvFwhm(_output);
                    CloseOutput();
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                MessageBoxEx.Show("The application cannot save to the current file location (" + Path.GetDirectoryName(filename) + ") please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.IO.IOException)
            {
                MessageBoxEx.Show("The application cannot save to the selected file(" + filename + ") please check that this file is not locked or already open", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Shows the print preview for the duration-vs-FWHM chart.
        /// </summary>
        private void buttonItem65_Click(object sender, EventArgs e)
        {
            try
            {
                _durationVFwhmPrintManager.ShowPrintPreview();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the print dialog for the duration-vs-FWHM chart.
        /// </summary>
        private void buttonItem66_Click(object sender, EventArgs e)
        {
            try
            {
                _durationVFwhmPrintManager.ShowPrintDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the page setup dialog for the duration-vs-FWHM chart.
        /// </summary>
        private void buttonItem67_Click(object sender, EventArgs e)
        {
            try
            {
                _durationVFwhmPrintManager.ShowPageSetupDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }
        #endregion
        #region Particle Rate plot methods
        /// <summary>
        /// Copies the particle rate chart to the clipboard via ExportImage.
        /// </summary>
        private void buttonItem68_Click(object sender, EventArgs e)
        {
            try
            {
                ExportImage(_particleRatePlot);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Prints the particle rate chart through _particleRatePlotPrintManager.
        /// </summary>
        private void buttonItem69_Click(object sender, EventArgs e)
        {
            try
            {
                _particleRatePlotPrintManager.Print();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }

        /// <summary>
        /// Opens the FWHM-vs-size plot through ShowFWHMvsSizePlot, with no local error handling.
        /// </summary>
        private void buttonItem6_Click(object sender, EventArgs e)
        {
            ShowFWHMvsSizePlot();
        }

        /// <summary>
        /// Writes a CSV file through ExportPlotRateCsv. The writer is closed before and after the
        /// export, as in the other CSV handlers.
        /// </summary>
        private void buttonItem70_Click(object sender, EventArgs e)
        {
            string filename = "";
            try
            {
                saveFileDialog1.FileName = "";
                saveFileDialog1.Filter = "CSV | *.csv";
                if (saveFileDialog1.ShowDialog() == DialogResult.OK)
                {
                    filename = saveFileDialog1.FileName;
                    string extension = Path.GetExtension(filename);
                    if (extension != ".csv") //add extension if user has not entered it
                    {
                        filename = filename + ".csv";
                    }
                    CloseOutput();
                    _output = new StreamWriter(new BufferedStream(new FileStream(filename, FileMode.Create, System.IO.FileAccess.Write)));
                    ExportPlotRateCsv(_output);
                    CloseOutput();
                }
            }
            catch (System.UnauthorizedAccessException)
            {
                MessageBoxEx.Show("The application cannot save to the current file location (" + Path.GetDirectoryName(filename) + ") please check that this is not a read only location (e.g. DVD-ROM) and/or that you have access rights to this location", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (System.IO.IOException)
            {
                MessageBoxEx.Show("The application cannot save to the selected file(" + filename + ") please check that this file is not locked or already open", "Cannot save files", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }
        /// <summary>
        /// Opens the print dialog for the particle rate chart. Failures go to HandleError.
        /// </summary>
        private void buttonItem72_Click(object sender, EventArgs e)
        {
            try
            {
                _particleRatePlotPrintManager.ShowPrintDialog();
            }
            catch (Exception ex)
            {
                HandleError("", ex, false);
            }
        }
        #endregion
    }
}
