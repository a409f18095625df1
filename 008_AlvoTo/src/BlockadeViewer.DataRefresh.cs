/*
 * Keeps the blockade viewer's record data consistent and on screen. It edits a record's filters
 * and copies them to the other records, swaps NaN and null fields for fixed fallback values, and
 * reports whether any record holds unsaved changes. It also writes sample details back into zip
 * archives, SolFS storages or loose XML files, and gives each record a chart colour. Other members
 * map tab names to charts, blank the form, and recompute the statistics shown in the summary
 * window. Most members act on _targetAnalysisGroup and its CurrentRecord, so they return early or
 * blank the UI when those are null. After a filter edit the code applies the filter, resets the
 * values that depend on it, then refreshes the UI; UpdateViews redraws histograms, statistics and
 * graphs before the UI.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Xml;
using System.Xml.Serialization;
using DevComponents.DotNetBar;
using DevComponents.DotNetBar.SuperGrid.Style;
using SyvoVik;
using SyvoVik.aData;
using Ionic.Zip;
using Nevron.Chart;
using Nevron.Chart.WinForm;
using System.Diagnostics;
using System.Data.SqlServerCe;
using Archive;
using DevComponents.DotNetBar.SuperGrid;
using Point = System.Drawing.Point;

namespace AlvoTo
{
    /// <summary>
    /// Form to display the output of the Belvonia Data Suite analysis algorithm
    /// as well as control the display of the data and export of pdf and txt
    /// reports for the individual files.
    /// </summary>
    public partial class BlockadeViewer : DevComponents.DotNetBar.Office2007Form
    {
        /// <summary>
        /// Opens the filter dialog form to allow the
        /// viewing and editing of the filters on the
        /// current record.
        /// </summary>
        public void LaunchFilterDialog()
        {
            // Any exception from the dialog, the conversions or the copy loop goes to HandleError,
            // so edits already made to the current record's filter list are kept.
            try
            {
                var record = _targetAnalysisGroup.CurrentRecord;
                // The snapshot is taken before the list is created or converted, and the check
                // after the dialog compares against it.
                var cloneFilters = CloneFilters(record.EventRecord.DeFilters);
                bool detectedEventSample = false;
                // The dialog receives this list and the check after it reads the same list, so a
                // null list must become a real list first for edits to have somewhere to land.
                if (record.EventRecord.DeFilters == null)
                {
                    record.EventRecord.DeFilters = new List<BlockadeFilter>();
                }

                // Filters are shown in the units the current view uses: magnitude when plotting
                // while some plot file is uncalibrated, size when this record is calibrated. Only
                // the size case sets detectedEventSample, which tells the copy step that the
                // filters must go back to magnitude before they are shared.
                if (record.EventRecord.DePlot && !AllPlotFilesCalibrated())
                {
                    ConvertFiltersToMagnitude(record);
                }
                else if (record.EventRecord.DeCalibrated)
                {
                    ConvertFiltersToSize(record);

                    detectedEventSample = true;
                }
                // Filters are only ever copied between records of the same kind: calibration
                // records to calibration records, and sample records to sample records.
                bool sampleisCalFile = record.EventRecord.DeSampleRecord.SrType == SaveRecordType.Calibration;

                // The dialog opens 100 pixels right of and below this form's top-left corner.
                _filterSettings = new BlockadeFilterForm(record.EventRecord.DeFilters, detectedEventSample, UseVolumeForSize, sampleisCalFile) { StartPosition = FormStartPosition.Manual, DesktopLocation = new Point((this.DesktopLocation.X + 100), (this.DesktopLocation.Y + 100)) };

                _filterSettings.ShowDialog();


                // Closing the dialog with an unchanged list returns here, so nothing is copied and
                // the data is not filtered again.
                if (BlockadeFilter.TheseFilterListsTheSame(cloneFilters, record.EventRecord.DeFilters))
                {
                    return;
                }

                if (_filterSettings.ApplySettingsToAllViewFiles)
                {
                    // _filterSet keeps the filters in the units they were edited in (size for a
                    // calibrated record), while the record's own list is converted to magnitude on
                    // the next step; the loop then hands each record whichever of the two copies
                    // matches its calibration state.
                    _filterSet = CloneFilters(record.EventRecord.DeFilters);

                    if (detectedEventSample)
                    {
                        ConvertFiltersToMagnitude(record);
                    }



                    // If the current record is in Data, it matches its own calibration state and
                    // gets a fresh clone of _filterSet, which undoes the magnitude conversion just
                    // made to its list.
                    var recList = _targetAnalysisGroup.Data.Where(temp => sampleisCalFile == (temp.EventRecord.DeSampleRecord.SrType == SaveRecordType.Calibration));
                    foreach (var temp in recList)
                    {
                        // Every record gets its own clone, so a later edit to one record's filters
                        // does not change the filters of the others.
                        if (record.EventRecord.DeCalibrated == temp.EventRecord.DeCalibrated)
                        {
                            temp.EventRecord.DeFilters = CloneFilters(_filterSet);
                        }
                        else if (record.EventRecord.DeCalibrated && !temp.EventRecord.DeCalibrated)
                        {
                            temp.EventRecord.DeFilters = CloneFilters(record.EventRecord.DeFilters);
                        }
                        else if (!record.EventRecord.DeCalibrated && temp.EventRecord.DeCalibrated)
                        {
                            // An uncalibrated source gives magnitude filters, so a calibrated
                            // target converts its clone to size after copying.
                            temp.EventRecord.DeFilters = CloneFilters(_filterSet);
                            ConvertFiltersToSize(temp);
                        }

                    }


                }


                // With the filter switched off, the new filters are only stored; they take effect
                // when the filter is switched on.
                if (record.EventRecord.DeFilterOn)
                {
                    // The order matters: filter the data, reset the values derived from the
                    // filtered set, then redraw the current record with position changes honoured
                    // (false).
                    ApplyFilter();
                    ResetFilterDependentValues();
                    UpdateUItoNewrecord(_targetAnalysisGroup.CurrentRecord, false);
                }
            }
            catch (Exception exc)
            {
                HandleError("", exc);
            }
        }

        /// <summary>
        /// Replaces NaN in a blockade's numeric fields with fallback values. Times and positions
        /// (DeltaX, the start times, TimeOfMaximum) become -1, and amounts become 0; for example,
        /// NaN BlockadeStartTime becomes -1 and NaN BlockadeDuration becomes 0. A null data list
        /// becomes an empty list, and an existing list has each of its points cleaned.
        /// </summary>
        private void MakeBlockadeNonAmbiguous(Blockade blockade)
        {
            if (Double.IsNaN(blockade.BlockadeBaseline))
            {
                blockade.BlockadeBaseline = 0;
            }
            if (Double.IsNaN(blockade.BlockadeBias))
            {
                blockade.BlockadeBias = 0;
            }
            if (blockade.BlockadeData == null)
            {
                blockade.BlockadeData = new List<EnigmaDataRecord>();
            }
            else
            {
                foreach (var record in blockade.BlockadeData)
                {
                    MakeDataRecordNonAmbiguous(record);
                }
            }

            if (Double.IsNaN(blockade.BlockadeDeltaX))
            {
                blockade.BlockadeDeltaX = -1;
            }
            if (Double.IsNaN(blockade.BlockadeDuration))
            {
                blockade.BlockadeDuration = 0;
            }
            if (Double.IsNaN(blockade.BlockadeFwhmDuration))
            {
                blockade.BlockadeFwhmDuration = 0;
            }
            if (Double.IsNaN(blockade.BlockadeFwhmStartTime))
            {
                blockade.BlockadeFwhmStartTime = -1;
            }
            if (Double.IsNaN(blockade.BlockadeFwqmDuration))
            {
                blockade.BlockadeFwqmDuration = 0;
            }
            if (Double.IsNaN(blockade.BlockadeFwqmStartTime))
            {
                blockade.BlockadeFwqmStartTime = -1;
            }
            if (Double.IsNaN(blockade.BlockadeMagnitude))
            {
                blockade.BlockadeMagnitude = 0;
            }
            if (Double.IsNaN(blockade.BlockadeSignalRms))
            {
                blockade.BlockadeSignalRms = 0;
            }
            if (Double.IsNaN(blockade.BlockadeSize))
            {
                blockade.BlockadeSize = 0;
            }
            if (Double.IsNaN(blockade.BlockadeVolume))
            {
                blockade.BlockadeVolume = 0;
            }
            if (Double.IsNaN(blockade.BlockadeStartTime))
            {
                blockade.BlockadeStartTime = -1;
            }
            if (Double.IsNaN(blockade.BlockadeTimeOfMaximum))
            {
                blockade.BlockadeTimeOfMaximum = -1;
            }
        }

        /// <summary>
        /// Sets each of the seven NaN fields of a data point to 0, including EdrDeltaX, which falls
        /// back to -1 at blockade level.
        /// </summary>
        private void MakeDataRecordNonAmbiguous(EnigmaDataRecord record)
        {
            if (Double.IsNaN(record.EdrBias))
            {
                record.EdrBias = 0;
            }
            if (Double.IsNaN(record.EdrDeltaX))
            {
                record.EdrDeltaX = 0;
            }
            if (Double.IsNaN(record.EdrFitted))
            {
                record.EdrFitted = 0;
            }
            if (Double.IsNaN(record.EdrResidual))
            {
                record.EdrResidual = 0;
            }
            if (Double.IsNaN(record.EdrRMS))
            {
                record.EdrRMS = 0;
            }
            if (Double.IsNaN(record.EdrSignal))
            {
                record.EdrSignal = 0;
            }
            if (Double.IsNaN(record.EdrTime))
            {
                record.EdrTime = 0;
            }
        }

        /// <summary>
        /// Cleans a detected-event record in depth. It recurses into each calibration file, each
        /// blockade, each filter, the sample record and the statistics, creating empty lists or
        /// objects where they are null. Histogram bin sizes fall back to -1, calibration factors
        /// and concentration to 0, and an empty description to a single space.
        /// </summary>
        private void MakeEventRecordNonAmbiguous(DetectedEventRecord detectedEvents)
        {
            if (String.IsNullOrEmpty(detectedEvents.DeDescription))
            {
                detectedEvents.DeDescription = " ";
            }
            if (Double.IsNaN(detectedEvents.DeConcentration))
            {
                detectedEvents.DeConcentration = 0;
            }
            if (Double.IsNaN(detectedEvents.DeConcentrationCalibrationFactor))
            {
                detectedEvents.DeConcentrationCalibrationFactor = 0;
            }
            if (detectedEvents.DeCalibrationFiles == null)
            {
                detectedEvents.DeCalibrationFiles = new List<DetectedEventRecord>();
            }
            else
            {
                foreach (var file in detectedEvents.DeCalibrationFiles)
                {
                    // Each calibration file is itself a DetectedEventRecord, so the same cleaning
                    // runs on it, including its own calibration files.
                    MakeEventRecordNonAmbiguous(file);
                }
            }


            if (detectedEvents.DeData == null)
            {
                detectedEvents.DeData = new List<Blockade>();
            }
            else
            {
                foreach (var blockade in detectedEvents.DeData)
                {
                    MakeBlockadeNonAmbiguous(blockade);
                }
            }


            if (Double.IsNaN(detectedEvents.DeDurationHistogramBinSize))
            {
                detectedEvents.DeDurationHistogramBinSize = -1;
            }
            if (detectedEvents.DeFileName == null)
            {
                detectedEvents.DeFileName = "";
            }

            if (detectedEvents.DeFilters == null)
            {
                detectedEvents.DeFilters = new List<BlockadeFilter>();
            }
            // This loop runs after the null check, so it never meets a null list.
            foreach (var filter in detectedEvents.DeFilters)
            {
                MakeFilterNonAmbiguous(filter);
            }

            if (Double.IsNaN(detectedEvents.DeFwhmHistogramBinSize))
            {
                detectedEvents.DeFwhmHistogramBinSize = -1;
            }

            // The label and the name fall back to the sample ID, made safe, or to "N/A". A missing
            // sample record is created first, since both steps read it.
            if (detectedEvents.DeSampleRecord == null)
            {
                detectedEvents.DeSampleRecord = new SaveRecord();
            }
            // Label and name are filled before the sample record is cleaned. An empty sample ID
            // therefore gives "N/A" directly, not MakeSafe of the "N/A" the sample record would
            // get later.
            if (String.IsNullOrEmpty(detectedEvents.DeLabel))
            {
                if (!String.IsNullOrEmpty(detectedEvents.DeSampleRecord.SrSampleID))
                {
                    detectedEvents.DeLabel = TextCoverter.MakeSafe(detectedEvents.DeSampleRecord.SrSampleID);
                }
                else
                {
                    detectedEvents.DeLabel = "N/A";
                }
            }
            if (String.IsNullOrEmpty(detectedEvents.DeName))
            {
                if (!String.IsNullOrEmpty(detectedEvents.DeSampleRecord.SrSampleID))
                {
                    detectedEvents.DeName = TextCoverter.MakeSafe(detectedEvents.DeSampleRecord.SrSampleID);
                }
                else
                {
                    detectedEvents.DeName = "N/A";
                }
            }

            if (detectedEvents.DeSampleRecord == null)
            {
                detectedEvents.DeSampleRecord = new SaveRecord();
            }
            // The sample record is cleaned after the label and name have read its raw sample ID.
            MakeSaveRecordNonAmbiguous(detectedEvents.DeSampleRecord);

            if (Double.IsNaN(detectedEvents.DeSizeCalibrationFactor))
            {
                detectedEvents.DeSizeCalibrationFactor = 0;
            }
            if (Double.IsNaN(detectedEvents.DeSizeHistogramBinSize))
            {
                detectedEvents.DeSizeHistogramBinSize = -1;
            }

            if (detectedEvents.DeStatistics == null)
            {
                // Statistics are created when missing, so the call below always receives an
                // object.
                detectedEvents.DeStatistics = new BlockadeStats();
            }
            makeBlockadeStatsNonAmbiguous(detectedEvents.DeStatistics);

        }

        private void MakeFilterNonAmbiguous(BlockadeFilter filter)
        {
        }

        /// <summary>
        /// Sets each of the three NaN bounds of a limit test to -1.
        /// </summary>
        private void MakeLimitTestNonAmbiguous(LimitTest limitTest)
        {
            if (Double.IsNaN(limitTest.LtEqual))
            {
                limitTest.LtEqual = -1;
            }
            if (Double.IsNaN(limitTest.LtGreaterThan))
            {
                limitTest.LtGreaterThan = -1;
            }
            if (Double.IsNaN(limitTest.LtLessThan))
            {
                limitTest.LtLessThan = -1;
            }
        }

        /// <summary>
        /// Fills empty text fields of a sample record with "N/A", except notes, which get a single
        /// space. Dilution falls back to 1 while the other numbers fall back to 0; for example, NaN
        /// SrDilution becomes 1 and NaN SrPressure becomes 0.
        /// </summary>
        private void MakeSaveRecordNonAmbiguous(SaveRecord saveRecord)
        {
            if (String.IsNullOrEmpty(saveRecord.SrAperture))
            {
                saveRecord.SrAperture = "N/A";
            }
            if (String.IsNullOrEmpty(saveRecord.SrElectrolyteID))
            {
                saveRecord.SrElectrolyteID = "N/A";
            }
            if (String.IsNullOrEmpty(saveRecord.SrExperiment))
            {
                saveRecord.SrExperiment = "N/A";
            }
            if (String.IsNullOrEmpty(saveRecord.SrFileName))
            {
                saveRecord.SrFileName = "N/A";
            }
            if (String.IsNullOrEmpty(saveRecord.SrNotes))
            {
                saveRecord.SrNotes = " ";
            }
            if (String.IsNullOrEmpty(saveRecord.SrPartNumber))
            {
                saveRecord.SrPartNumber = "N/A";
            }
            if (String.IsNullOrEmpty(saveRecord.SrSampleID))
            {
                saveRecord.SrSampleID = "N/A";
            }
            if (Double.IsNaN(saveRecord.SrDilution))
            {
                saveRecord.SrDilution = 1;
            }
            if (Double.IsNaN(saveRecord.SrPressure))
            {
                saveRecord.SrPressure = 0;
            }
            if (Double.IsNaN(saveRecord.SrRawConcentration))
            {
                saveRecord.SrRawConcentration = 0;
            }
            if (String.IsNullOrEmpty(saveRecord.SrSampleID))
            {
                saveRecord.SrSampleID = "N/A";
            }
            if (Double.IsNaN(saveRecord.SrSize))
            {
                saveRecord.SrSize = 0;
            }
            if (Double.IsNaN(saveRecord.SrMembraneCharge))
            {
                saveRecord.SrMembraneCharge = 0;
            }

        }

        /// <summary>
        /// This is to indicate whether there is any  data that needs saving
        /// </summary>
        /// <returns></returns>
        public bool ModifiedDataExists()
        {
            // With no groups loaded there is nothing to save.
            if (_analysisGroups == null)
            {
                return false;
            }

            try
            {
                Boolean modifiedDataExists = false;
                foreach (var ag in _analysisGroups)
                {
                    // && binds tighter than ||, so a group counts when it is not the first group
                    // and has ContainsModifiedData set, or when any of its records has DeModified
                    // set. The first group's own flag is therefore not read, but its records'
                    // flags are. For example, one group with one modified record gives true.
                    if (ag != _analysisGroups[0] && ag.ContainsModifiedData || ag.Data.Any(record => record.EventRecord.DeModified))
                    {
                        modifiedDataExists = true;
                    }

                    // The loop stops at the first group found to be modified.
                    if (modifiedDataExists)
                    {
                        break;
                    }
                }

                return modifiedDataExists;
            }
            catch (Exception exc)
            {
                // An error while checking is reported and taken as "nothing to save".
                HandleError("", exc);
                return false;
            }

        }

        /// <summary>
        /// Gives the chart colour for a record index. Indices 0 to 3 use the four-argument
        /// FromArgb, whose first value is alpha, so they are half-translucent (alpha 125); indices
        /// 4 to 18 are opaque. Any other index, negative ones included, gets an opaque colour from
        /// GetRandomNumber, which differs from call to call. For example, j = 2 gives alpha 125
        /// with RGB (127, 255, 0), and j = 5 gives opaque (255, 140, 0).
        /// </summary>
        private static Color PreDefinedColors(int j)
        {
            switch (j)
            {
                case 0:
                    return Color.FromArgb((125), (255), (0), (0));
                case 1:
                    return Color.FromArgb((125), (0), (0), (255));
                case 2:
                    return Color.FromArgb((125), (127), (255), (0));
                case 3:
                    return Color.FromArgb((125), (255), (0), (255));
                case 4:
                    return Color.FromArgb((128), (128), (128));
                case 5:
                    return Color.FromArgb((255), (140), (0));
                case 6:
                    return Color.FromArgb((100), (149), (237));
                case 7:
                    return Color.FromArgb((34), (139), (34));
                case 8:
                    return Color.FromArgb((192), (0), (0));
                case 9:
                    return Color.FromArgb((0), (0), (0));
                case 10:
                    return Color.FromArgb((255), (215), (0));
                case 11:
                    return Color.FromArgb((0), (255), (255));
                case 12:
                    return Color.FromArgb((153), (102), (0));
                case 13:
                    return Color.FromArgb((255), (153), (153));
                case 14:
                    return Color.FromArgb((153), (102), (255));
                case 15:
                    return Color.FromArgb((0), (153), (153));
                case 16:
                    return Color.FromArgb((189), (183), (107));
                case 17:
                    return Color.FromArgb((135), (206), (250));
                case 18:
                    return Color.FromArgb((128), (0), (128));
                default:
                    return Color.FromArgb(GetRandomNumber(0, 255), GetRandomNumber(0, 255), GetRandomNumber(0, 255));
            }
        }

        /// <summary>
        /// Removes the current record if one exists; the UI is not refreshed here.
        /// </summary>
        private void RemoveData()
        {
            if ((_targetAnalysisGroup != null) && (_targetAnalysisGroup.CurrentRecord != null))
            {
                RemoveData(_targetAnalysisGroup.CurrentRecord);
            }
        }

        /// <summary>
        /// Takes a record out of the active group's data. An out-of-memory error shows its own
        /// warning, and other errors go to HandleError.
        /// </summary>
        private void RemoveData(BlockadeViewerRecord record)
        {
            try
            {
                if (_targetAnalysisGroup != null && record != null)
                {
                    _targetAnalysisGroup.Data.Remove(record);
                }
            }
            catch (OutOfMemoryException)
            {
                MessageBoxEx.Show("The available memory on this PC is currently very low and this application cannot continue to run properly.  We advise you to shut down the application and resume the session with a smaller number of datasets, smaller datasets and/or fewer programs running", "Low Memory", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception e)
            {
                HandleError("Low Memory in Remove Data", e);
            }
        }

        /// <summary>
        /// Resolves both paths to full paths and treats them as related when they are equal or
        /// either contains the other as a substring. For example, C:\data and C:\data\run1 match,
        /// and so do C:\data and C:\data2, because no check is made at separator boundaries. A null
        /// or malformed path throws from GetFullPath, and this method does not catch it.
        /// </summary>
        private bool SameRoot(string one, string two)
        {
            String onePath = Path.GetFullPath(one);

            String theOtherPath = Path.GetFullPath(two);
            bool same = false;
            if (onePath == theOtherPath || onePath.Contains(theOtherPath) || theOtherPath.Contains(onePath))
            {
                same = true;
            }
            return same;
        }

        /// <summary>
        /// Serialises each unprocessed sample record to XML as a "_details.xml" file and writes it
        /// into the record's container. The extension picks the container: a .idax zip archive, a
        /// .idf2 SolFS storage, or a loose file beside the data file. An audit event is logged
        /// after each record. Any exception ends the whole loop and shows only the stack trace.
        /// </summary>
        private void SaveUnprocessedFileList()
        {
            try
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                // Entitize writes line breaks inside text as character references, so multi-line
                // notes survive a reload unchanged.
                settings.NewLineHandling = NewLineHandling.Entitize;
                foreach (var record in _unprocessedFiles)
                {
                    // The match is exact and case-sensitive, so ".IDAX" falls through to the
                    // loose-file branch.
                    if (Path.GetExtension(record.SrFileName) == ".idax")
                    {
                        using (var zip = ZipFile.Read(record.SrFileName))
                        {
                            // Zip64 and AES-256 settings take effect when the archive is saved;
                            // the password lets encrypted entries be read and rewritten.
                            zip.UseZip64WhenSaving = Zip64Option.Always;
                            zip.Encryption = EncryptionAlgorithm.WinZipAes256;
                            zip.Password = "<idax-archive-password>";

                            // The entry name comes from the raw file name, not from SrFileName,
                            // which is the archive itself.
                            var sampleDetailsFile =
                                Path.GetFileNameWithoutExtension(record.RawFile) +
                                "_details.xml";
                            var idaxSample = zip.SelectEntries(sampleDetailsFile);
                            // The entry is only replaced when it already exists; an archive
                            // without it is left unchanged.
                            if (zip.SelectEntries(sampleDetailsFile).Count > 0)
                            {
                                using (var memstream = new MemoryStream())
                                {
                                    XmlSerializer xmlSampleSerializer =
                                        new XmlSerializer(record.GetType());

                                    using (XmlWriter xmlWriter = XmlWriter.Create(memstream, settings))
                                    {
                                        xmlSampleSerializer.Serialize(xmlWriter, record);
                                    }

                                    // The stream is rewound so UpdateEntry reads the serialised
                                    // XML from its first byte.
                                    memstream.Seek(0, SeekOrigin.Begin);
                                    zip.UpdateEntry(idaxSample.ElementAt(0).FileName, memstream);

                                    // Save is called inside the memory stream's using block,
                                    // because the updated entry reads from that stream when the
                                    // archive is written.
                                    zip.Save();
                                }
                            }
                        }
                    }
                    else if (Path.GetExtension(record.SrFileName) == ".idf2")
                    {

                        // The registration key is set before any storage is created.
                        SolFS.SolFSStorage.SetRegistrationKey(SignalProcessor.FileProcessor.SolKey);
                        using (var storage = new SolFS.SolFSStorage()
                        {
                            FileName = record.SrFileName,
                            PageSize = 65536
                        })
                        {
                            storage.Open(SolFS.StorageOpenMode.Update);
                            // Inside the storage, the details file sits under RawDataDirectory and
                            // is named after the raw file.
                            var sampleDetailsFile =
                                SignalProcessor.FileProcessor.RawDataDirectory +
                                Path.DirectorySeparatorChar +
                                Path.GetFileNameWithoutExtension(record.RawFile) +
                                "_details.xml";
                            // Deleting the old file first means the new stream starts empty, so no
                            // bytes from a longer earlier version remain.
                            if (storage.FileExists(sampleDetailsFile))
                            {
                                storage.DeleteFile(sampleDetailsFile);
                            }

                            using (var solStream = new SolFS.SolFSStream(storage,
                                        sampleDetailsFile,
                                        true, false,
                                        true, true, true,
                                        "", SolFS.SolFSEncryption.None, 0))
                            {
                                XmlSerializer xmlSampleSerializer =
                                    new XmlSerializer(record.GetType());

                                using (XmlWriter xmlWriter = XmlWriter.Create(solStream, settings))
                                {
                                    xmlSampleSerializer.Serialize(xmlWriter, record);
                                }

                            }
                        }
                    }
                    else
                    {
                        // The loose file is named after SrFileName and placed beside it; for
                        // example, C:\runs\s1.idf gives C:\runs\s1_details.xml. FileMode.Create
                        // overwrites any existing file.
                        var file = Path.GetDirectoryName(record.SrFileName) + Path.DirectorySeparatorChar +
                                   Path.GetFileNameWithoutExtension(record.SrFileName) + "_details.xml";

                        XmlSerializer xmlSampleSerializer =
                            new XmlSerializer(record.GetType());

                        FileStream spSampleStream = new FileStream(file, FileMode.Create);
                        using (XmlWriter xmlWriter = XmlWriter.Create(spSampleStream, settings))
                        {
                            xmlSampleSerializer.Serialize(xmlWriter, record);
                        }

                        spSampleStream.Close();
                    }

                    // Audit failures are swallowed so that a logging error does not stop the
                    // remaining records from being saved.
                    try
                    {
                        Audit.WriteEvent(Login.UserID, DateTime.Now, "Data Record saved: " + record.SrGuid.ToString(), "data",
                            record.SrGuid);
                    }
                    catch
                    {
                    }
                }
            }
            catch (Exception exc)
            {
                MessageBoxEx.Show(exc.StackTrace);
            }
        }

        private void SetChartStyleList()
        {
            // The colour depends only on the record's position in Data, so after records are
            // removed or reordered, running this again changes the colours of the records that
            // follow.
            for (var j = 0; j < _targetAnalysisGroup.Data.Count; j++)
            {
                var dataStyle = new CSDataColours
                {
                    Colour = PreDefinedColors(j),
                    Translucency = PreDefinedColors(j).A,
                    DropLines = true,
                    BorderThickness = 1
                };
                _targetAnalysisGroup.Data[j].DataStyle = dataStyle;
            }
        }

        /// <summary>
        /// Rebuilds the data sources and then loads a single record, passing true to AddData.
        /// </summary>
        public void SetData(BlockadeViewerRecord detectedEvents)
        {

            try
            {
                InitialiseDataSources();
                AddData(detectedEvents, true);
            }
            catch (Exception exc)
            {

                HandleError("", exc);
            }
        }

        /// <summary>
        /// Loads a whole group into fresh data sources and then makes that group the active one, so
        /// that its records drive the UI.
        /// </summary>
        public void SetData(AnalysisGroup analysisGroup)
        {

            try
            {
                InitialiseDataSources();
                AddData(analysisGroup);
                ChangeAnalysisGroupTo(analysisGroup);
            }
            catch (Exception exc)
            {
                HandleError("", exc);
            }
        }

        /// <summary>
        /// Maps a dock document name or tab caption to the chart that edit commands act on.
        /// Matching is exact and case-sensitive, and an unknown name leaves CurrentEditChart
        /// unchanged. Both "chargevDurationPlotDocument" and "Charge Duration" map to
        /// _chargeDurationPlot.
        /// </summary>
        private void SetSelectedChartToTab(string p)
        {
            switch (p)
            {
                case "blockadePlotDocument":
                    CurrentEditChart = _blockadeTracePlot;
                    break;
                case "durationHistogramDocument":
                    CurrentEditChart = _durationHistogram;
                    break;
                case "chargeHistogramDocument":
                    CurrentEditChart = _chargeHistogram;
                    break;
                case "fWHMHistogramDocument":
                    CurrentEditChart = _fwhmHistogram;
                    break;
                case "sizeHistogramDocument":
                    CurrentEditChart = _sizeHistogram;
                    break;
                case "chargevSizePlotDocument":
                    CurrentEditChart = _chargevSizePlot;
                    break;
                case "durationVSizePlotDocument":
                    CurrentEditChart = _durationVsizePlot;
                    break;
                case "chargevDurationPlotDocument":
                    CurrentEditChart = _chargeDurationPlot;
                    break;
                case "durationVFwhmPlotDocument":
                    CurrentEditChart = _durationVFwhmPlot;
                    break;
                case "fwhmVSizePlotDocument":
                    CurrentEditChart = _fwhmVsizePlot;
                    break;
                case "Rate Plot":
                    CurrentEditChart = _particleRatePlot;
                    break;
                case "Mean Duration":
                    CurrentEditChart = _meanDurationRatePlot;
                    break;
                case "Mean Size":
                    CurrentEditChart = _meanSizeRatePlot;
                    break;
                case "Cumulative Charge":
                    CurrentEditChart = _cumulativeChargePlot;
                    break;
                case "Charge Duration":
                    CurrentEditChart = _chargeDurationPlot;
                    break;
                case "Charge Rate":
                    CurrentEditChart = _chargeRatePlot;
                    break;
                case "Zoom Trace":
                    CurrentEditChart = _zoomTracePlot;
                    break;
                case "Full Trace":
                    CurrentEditChart = _fullTracePlot;
                    break;
            }
        }

        /// <summary>
        /// Returns the form to its empty state when no record is left to show. Graphs are closed
        /// and DataChanged is raised before the active group is cleared.
        /// </summary>
        private void SetToBlankBDFBS()
        {
            try
            {
                CloseAllGraphs();

                DataChanged();

                QMicro = false;

                // Clearing the active group makes the methods that check it (UpdateStats,
                // RemoveData) do nothing until new data is loaded.
                _targetAnalysisGroup = null;

                blockadeDataStreamBindingSource.DataSource = null;
                blockadeDataStreamBindingSource.ResetBindings(true);

                // The save-record source gets a blank SaveRecord rather than null, so the controls
                // bound to it still have an object to show.
                saveRecordBindingSource.DataSource = new SaveRecord();
                saveRecordBindingSource.ResetBindings(false);

                bar6.Text = "Blockade Summary";
                dockContainerItem1.Text = "Blockade Summary";
                labelItem5.Text = "";

                SummaryWindow.Clear();

                // The magnitude column's grid filter is cleared and the filter button unchecked,
                // so the next data set opens unfiltered.
                superGridControl1.PrimaryGrid.Columns["BlockadeMagnitude"].FilterValue = "";
                superGridControl1.PrimaryGrid.Columns["BlockadeMagnitude"].FilterDisplayValue = "";
                filterButton.Checked = false;
                bar6.AutoHide = true;
                // The tree selection is cleared before it is rendered again, so no node stays
                // selected for a record that has gone.
                advTree1.SelectedIndex = -1;
                advTree1.SelectedNode = null;
                advTree1.Refresh();
                RenderTree(true);
                Refresh();
            }
            catch (Exception exc)
            {
                HandleError("", exc);
            }
        }

        public void ShowBinSizeDialog()
        {
            try
            {
                // Opens the view settings dialog modally, passing this form.
                ViewSettings bdfbsSettings = new ViewSettings(this);
                bdfbsSettings.ShowDialog();
            }
            catch (Exception exc)
            {
                HandleError("", exc);
            }
        }

        private void ShowOutOfMemoryMessage()
        {
            MessageBoxEx.Show("This system does not have enough available memory to complete the current operation.  This is most likely to be due to the translocation record file being too large for the system to handle.  To avoid this problem please re-process the raw data file without including trace data in the translocation data record and/or export the raw data file into smaller blocks", "Not enough available memory", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Removes the characters " / * : ; &lt; &gt; ? \ | and comma, then trims the ends; for
        /// example, " run:1/a " becomes "run1a". If anything throws, including a null input failing
        /// on Length, the error is reported and "A" is returned.
        /// </summary>
        private string StripToken(string p)
        {
            string x;
            try
            {
                string y = "";
                x = @p;
                for (var i = 0; i < x.Length; i++)
                {
                    switch (x[i])
                    {
                        case '"':
                        case '/':
                        case '*':
                        case ':':
                        case ';':
                        case '<':
                        case '>':
                        case '?':
                        case '\\':
                        case '|':
                        case ',':
                            continue;

                    }
                    y += x[i].ToString();
                }

                x = y.Trim();

            }
            catch (Exception exc)
            {

                HandleError("", exc);
                x = "A";
            }
            return x;
        }

        private void UpdateDataView()
        {
            // The UI is refreshed first. With no records this blanks the form, and the branch
            // below then clears the grid's binding.
            UpdateUItoNewrecord(true);
            if (DataRecordCount() > 0)
            {
                // The grid binds to a BlockadeBindingList built from the current record's blockade
                // list.
                var temp = new BlockadeBindingList<Blockade>(_targetAnalysisGroup.CurrentRecord.EventRecord.DeData);

                blockadeDataStreamBindingSource.DataSource = temp;
            }
            else
            {
                blockadeDataStreamBindingSource.DataSource = null;
                // Listeners are told the data view is closed when the last record has gone.
                if (OnUIOpen != null)
                {
                    OnUIOpen(false);
                }

            }

            RenderTree(true);
            ResetViews();
        }

        private void UpdateFiltersInBlockadeRecord(BlockadeViewerRecord temp)
        {
        }

        private void UpdateFiltersInBlockadeRecords()
        {
        }

        /// <summary>
        /// Turns automatic bin sizing back on for every size histogram in every group, so each one
        /// picks its own bin size again. Records without a size histogram are skipped.
        /// </summary>
        private void UpdateSizeBinSettingsForVolume()
        {
            try
            {
                foreach (var ag in _analysisGroups)
                {
                    foreach (var record in ag.Data)
                    {
                        if (record.BvrSizeHistogram != null)
                        {
                            if (!record.BvrSizeHistogram.AutoBinSize)
                            {
                                record.BvrSizeHistogram.AutoBinSize = true;
                            }
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                HandleError("", exc);
            }
        }

        /// <summary>
        /// Copies the form's UseVolumeForSize setting into every record of every group.
        /// </summary>
        private void UpdateSizeInBlockadeRecords()
        {
            try
            {
                foreach (var ag in _analysisGroups)
                {
                    foreach (var record in ag.Data)
                    {
                        record.EventRecord.DeUseVolumeForSize = UseVolumeForSize;
                    }
                }
            }
            catch (Exception exc)
            {

                HandleError("", exc);
            }
        }

        public void UpdateStats()
        {
            // Nothing to compute or show without an active group and current record.
            if (_targetAnalysisGroup == null || _targetAnalysisGroup.CurrentRecord == null)
            {
                return;
            }

            UpdateStats(_targetAnalysisGroup.CurrentRecord, true);
        }

        /// <summary>
        /// Recomputes statistics for every record in the active group, showing only the current
        /// one. The current record is then recomputed and shown once more, so the summary ends on
        /// it.
        /// </summary>
        public void UpdateAllStats()
        {
            if (_targetAnalysisGroup == null || _targetAnalysisGroup.Data == null)
            {
                return;
            }

            foreach (var record in _targetAnalysisGroup.Data)
            {
                UpdateStats(record, record == _targetAnalysisGroup.CurrentRecord);

            }

            UpdateStats(_targetAnalysisGroup.CurrentRecord, true);

        }

        public void UpdateStats(BlockadeViewerRecord record, bool display)
        {
            try
            {
                // The summary is cleared before the null check, so a null record leaves the
                // summary empty.
                if (display && SummaryWindow != null)
                {
                    SummaryWindow.Clear();
                }


                if (record == null)
                {
                    return;
                }

                // Statistics depend on whether all plot files are calibrated, the size-or-volume
                // setting and _lsRate, so they must be recomputed whenever any of these changes.
                record.UpdateStats(AllPlotFilesCalibrated(), UseVolumeForSize, _lsRate);

                if (display && SummaryWindow != null)
                {

                    record.EventRecord.DeStatistics.QMicro = QMicro;
                    // "Filter applied" is reported only when the filter is switched on and at
                    // least one filter exists.
                    record.EventRecord.DeStatistics.FilterApplied = record.EventRecord.DeFilterOn && record.EventRecord.DeFilters != null && record.EventRecord.DeFilters.Count > 0;

                    // A fresh list is built on each display, so calibration entries are never
                    // added twice. The list of calibration files is preferred; the single
                    // DeCalibrationFile is used only when that list is null or empty, giving one
                    // entry.
                    if (record.EventRecord.DeCalibrated && (record.EventRecord.DeCalibrationFile != null || record.EventRecord.DeCalibrationFiles != null && record.EventRecord.DeCalibrationFiles.Count > 0))
                    {
                        record.EventRecord.DeStatistics.DeCalibrationFiles = new List<DetectedEventRecord>();
                        if (record.EventRecord.DeCalibrationFiles != null && record.EventRecord.DeCalibrationFiles.Count > 0)
                        {
                            foreach (var detectedEventRecord in record.EventRecord.DeCalibrationFiles)
                            {
                                record.EventRecord.DeStatistics.DeCalibrationFiles.Add(detectedEventRecord);

                            }
                        }
                        else
                        {
                            record.EventRecord.DeStatistics.DeCalibrationFiles.Add(record.EventRecord.DeCalibrationFile);

                        }



                    }

                    record.EventRecord.DeStatistics.SampleSaveRecord = record.EventRecord.DeSampleRecord;


                    try
                    {
                        // If RTF rendering fails, the error is ignored and the summary stays
                        // cleared.
                        SummaryWindow.Rtf = record.EventRecord.DeStatistics.SrToRTF(ShowWarnings);
                    }
                    catch
                    {
                        // suppress this.
                    }
                }




            }
            catch (Exception exc)
            {

                HandleError("", exc);
            }
        }

        /// <summary>
        /// Shows the current record, or blanks the form when there are no records.
        /// </summary>
        private void UpdateUItoNewrecord(bool ignorePositionChange)
        {
            if (DataRecordCount() > 0)
            {
                UpdateUItoNewrecord(_targetAnalysisGroup.CurrentRecord, ignorePositionChange);
            }
            else
            {
                SetToBlankBDFBS();
            }

        }

        /// <summary>
        /// Histograms, statistics and graphs are all updated before the UI is pointed back at the
        /// current record; passing true means the record's position change is not handled again.
        /// </summary>
        private void UpdateViews()
        {
            UpdateHistograms();
            UpdateAllStats();
            UpdateGraphs();

            if (_targetAnalysisGroup != null)
            {
                UpdateUItoNewrecord(_targetAnalysisGroup.CurrentRecord, true);
            }

        }

        private void ValidateRawConcentrationInput()
        {
            try
            {

                try
                {
                    Convert.ToDouble(textBoxX9.Text);
                }
                catch (Exception)
                {

                    textBoxX9.Text = Double.NaN.ToString();
                }
                // Focus then moves to the dilution input, whether or not the value parsed.
                calibrationDilutionInput.Focus();
            }
            catch (Exception exc)
            {
                HandleError("", exc);
            }
        }

        private void blockadeDataFileBindingSource_PositionChanged(object sender, EventArgs e)
        {

        }
    }
}
