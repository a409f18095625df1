/*
 * Keeps the saved state of a guided measurement run. It holds the list of measurements with their
 * recordings, the sample and calibration analyte records, the electrical settings, and a cursor
 * made of a measurement index and a recording index. Most property setters call Save, which uses
 * protobuf-net to write the whole object into the RecordName file inside the SolFS archive, but
 * only when RespondToChanges is true and an active archive is attached. The navigation methods
 * move the cursor. When a recording slot is revisited or discarded, they delete its raw data files
 * from the archive's RawData folder and reset its ID to Guid.Empty, which is how an unrecorded
 * slot is recognised. AnalysisGroup1_2, AnalyteRecord and ApertureStore are separate protobuf
 * contracts for analysis-tab tree state, analyte details and a code-keyed list of pores.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DevComponents.AdvTree;
using ProtoBuf;


namespace SyvoVik
{
    /// <summary>
    /// The ProtoMember numbers, not the property names or their order, identify each value in
    /// stored data. A number must therefore stay unchanged once data exists, and new members need a
    /// number not used here, such as 80.
    /// </summary>
    [ProtoContract]
    public class AnalysisGroup1_2
        //This class is used to store the tree structure and associated data of the analysis tab
    {
        [ProtoMember(30)] public bool CalibrationExpanded { get; set; }

        [ProtoMember(15)]
        public List<DetectedEventRecord> Data { get; set; }
        [ProtoMember(35)] public List<CSDataColours> DataStyle { get; set; }
        [ProtoMember(40)] public ChartStyle DurationHistogramStyle { get; set; }
        [ProtoMember(75)] public ChartStyle DurationVFwhmStyle { get; set; }
        [ProtoMember(65)] public ChartStyle DurationVSizeStyle { get; set; }
        [ProtoMember(45)] public ChartStyle FwhmHistogramStyle { get; set; }
        [ProtoMember(70)] public ChartStyle FwhmVSizeStyle { get; set; }
        [ProtoMember(10)] public string Label { get; set; }
        [ProtoMember(60)] public ChartStyle MeanDurationPlotStyle { get; set; }
        [ProtoMember(55)] public ChartStyle MeanSizePlotStyle { get; set; }
        [ProtoMember(5)] public string Name { get; set; }
        [ProtoMember(20)] public bool NodeExpanded { get; set; }
        [ProtoMember(50)] public ChartStyle ParticleRateStyle { get; set; }
        [ProtoMember(25)] public bool SamplesExpanded { get; set; }
        [ProtoMember(38)] public ChartStyle SizeHistogramStyle { get; set; }
    }

    [ProtoContract]
    public class AnalyteRecord
        //This class is used to store the data and associated information of analyte
    {
        /// <summary>
        /// A new record starts marked valid and gets a fresh random AnalyteRecordId; when
        /// protobuf-net reads a stored record, the stored Guid replaces this one.
        /// </summary>
        public AnalyteRecord()
        {
            ValidandUpdated = true;
            AnalyteRecordId = Guid.NewGuid();
        }

        [ProtoMember(65)] public Guid AnalyteRecordId { get; set; }

        [ProtoMember(85)] public double Concentration { get; set; }

        [ProtoMember(35)] public double Dilution { get; set; }

        [ProtoMember(95)] public double Diameter { get; set; }

        [ProtoMember(5)] public string Notes { get; set; }

        [ProtoMember(25)] public string Electrolyte { get; set; }

        [ProtoMember(55)] public PoreSettings Pore { get; set; }

        /// <summary>
        /// RangeMin and RangeMax are shown together through Range.
        /// </summary>
        [ProtoMember(115)] public int RangeMin { get; set; }


        [ProtoMember(125)] public int RangeMax { get; set; }

        [ProtoMember(15)] public string SampleID { get; set; }

        [ProtoMember(75)] public bool ValidandUpdated { get; set; }

        [ProtoMember(105)]
        public string QevNumber { get; set; }

        [ProtoMember(45)] public string Batch { get; set; }

        /// <summary>
        /// Has no ProtoMember, so it is not serialized and reads false after a clone or load.
        /// </summary>
        public bool LoadedFromTemplate { get; set; }

        /// <summary>
        /// Joins the bounds with a hyphen: RangeMin 200 and RangeMax 800 give "200-800".
        /// </summary>
        public string Range => string.Format("{0}-{1}", RangeMin, RangeMax);
    }


    [ProtoContract]
    //This class is used to store the Broadband specific pore aperture settings
    public class ApertureStore
    {
        /// <summary>
        /// Snapshot of the pore codes, built only by UpdateCodes. It is null until that is first
        /// called, Add, Delete and Update do not refresh it, and it is not serialized.
        /// </summary>
        private List<string> _codes;


        public ApertureStore()
        {
        }

        /// <summary>
        /// Only this list is serialized; Add and Delete each replace it with a new list ordered by
        /// Code.
        /// </summary>
        [ProtoMember(10)] public List<Pore> Apertures { get; set; }

        public List<string> Codes => _codes;

        public void UpdateCodes()
        {
            GenerateCodes();
        }

        /// <summary>
        /// Returns the first pore whose Code equals the given code exactly, or null when none
        /// matches.
        /// </summary>
        public Pore Get(string code)
        {
            return Apertures.FirstOrDefault(pore => pore.Code == code);
        }

        public void Add(Pore pore)
        {
            Apertures.Add(pore);
            SortApertures();
        }


        private void GenerateCodes()
        {
            _codes = Apertures.Select(pore => pore.Code).ToList();
        }

        private void SortApertures()
        {
            // OrderBy builds a new list, so a reference to the old Apertures list held elsewhere
            // keeps its previous contents and order.
            Apertures = Apertures.OrderBy(element => element.Code).ToList();
        }

        /// <summary>
        /// Matches by Code, not by reference, so a different instance with an equal code is enough.
        /// A null or unknown pore removes nothing, but the list is still re-sorted.
        /// </summary>
        public void Delete(Pore dPore)
        {
            if (dPore != null)
            {
                var delPore = Apertures.FirstOrDefault(pore => pore.Code == dPore.Code);
                if (delPore != null)
                {
                    Apertures.Remove(delPore);
                }
            }

            SortApertures();
        }

        /// <summary>
        /// Replaces the stored pore that has the same Code: Delete removes the old entry by code,
        /// then Add inserts this object and sorts. If no entry has that code, the pore is just
        /// added.
        /// </summary>
        public void Update(Pore pore)
        {
            Delete(pore);
            Add(pore);
        }
    }


    [ProtoContract]
    public class AssistantStateRecord
        //This class is used to store recording and analysis settings and associated data
    {
        /// <summary>
        /// Static and not serialized; Save writes a file of this name into the archive and
        /// DeleteMeasurementRecord removes it.
        /// </summary>
        public static string RecordName = "MeasurementPlan.mpx";
        [ProtoMember(5)] public string ArchiveFileName;

        [ProtoMember(10)] public double _appliedVoltage;

        [ProtoMember(15)] public List<CalibrationSet> _calibrationSets;

        [ProtoMember(20)] public int _currentMeasurementIndex;

        [ProtoMember(25)] public int _currentRecordingIndex;

        [ProtoMember(30)] public string _investigation;

        [ProtoMember(35)] public List<Measurement> _measurementList;

        [ProtoMember(55)] public string _rawfileName;

        [ProtoMember(60)] public string _recordingNotes;

        [ProtoMember(65)] public double _referenceResistance;

        [ProtoMember(70)] public double _v1;

        [ProtoMember(75)] public List<AnalyteRecord> _sampleList;

        [ProtoMember(80)] public List<AnalyteRecord> _calibrationList;

        [ProtoMember(85)] public string _nanopore;

        [ProtoMember(95)] private PoreSettings _currentPore;

        [ProtoMember(105)] private string _electrolyte;

        /// <summary>
        /// These members, through _poreResistance, carry no ProtoMember. Clone and a load from the
        /// archive leave them at their defaults.
        /// </summary>
        private SolFS.SolFSStorage _archive;
        private DetectedEventRecord _blockadeRecord;
        private Guid _currentGuid;

        private AssistantStates _currentState;

        private double _poreResistance;

        [ProtoMember(110)] private List<double> _pressures;

        [ProtoMember(120)] private float _stretch;

        /// <summary>
        /// RespondToChanges starts false so that setters do not write while the object is set up.
        /// It has no ProtoMember, so clones and loaded copies also start with it false, and it must
        /// be set before any change is saved.
        /// </summary>
        public AssistantStateRecord()
        {
            RespondToChanges = false;
            Assistant = AssistantType.None;
        }

        /// <summary>
        /// Like most setters here, this stores the value and then calls Save. Assistant,
        /// PoreResistance, ArchiveStream, MeasurementFinished and RespondToChanges do not save, and
        /// neither do direct writes to the public fields.
        /// </summary>
        public double AppliedVoltage
        {
            get => _appliedVoltage;
            set
            {
                _appliedVoltage = value;
                Save();
            }
        }

        [ProtoMember(115)] public AssistantType Assistant { get; set; }

        public string Nanopore
        {
            get => _nanopore;
            set
            {
                _nanopore = value;
                Save();
            }
        }

        /// <summary>
        /// Attaching an archive writes the current state into it at once; assigning null only drops
        /// the reference.
        /// </summary>
        public SolFS.SolFSStorage Archive
        {
            get => _archive;
            set
            {
                _archive = value;
                if (_archive != null)
                {
                    Save();
                }
            }
        }

        public SolFS.SolFSStream ArchiveStream { get; set; }

        public DetectedEventRecord BlockadeRecord
        {
            get => _blockadeRecord;
            set
            {
                _blockadeRecord = value;
                Save();
            }
        }

        public List<CalibrationSet> CalibrationSets
        {
            get => _calibrationSets;
            set
            {
                _calibrationSets = value;
                Save();
            }
        }

        /// <summary>
        /// Works from the raw _currentMeasurementIndex, unlike CurrentMeasurement, which clamps it.
        /// Returns the first calibration set of that measurement, or null when the index is past
        /// the end or the measurement has no sets.
        /// </summary>
        public CalibrationSet CurrentCalibrationSet
        {
            get
            {
                if (_currentMeasurementIndex >= MeasurementList.Count)
                {
                    return null;
                }

                if (MeasurementList[_currentMeasurementIndex].CalibrationSets == null)
                {
                    return null;
                }

                return MeasurementList[_currentMeasurementIndex].CalibrationSets.Count > 0
                    ? MeasurementList[_currentMeasurementIndex].CalibrationSets[0]
                    : null;
            }
        }

        /// <summary>
        /// Also stamps the value onto the current recording's ID, which DeleteRecording uses as the
        /// file name prefix under RawData; DeleteCurrentRecording deletes by this stored value.
        /// </summary>
        public Guid CurrentGuid
        {
            get => _currentGuid;
            set
            {
                _currentGuid = value;
                CurrentRecording.ID = value;
                Save();
            }
        }

        /// <summary>
        /// Clamps the stored index into range instead of failing: with three measurements, index 5
        /// returns the third and -1 returns the first. Returns null only for a null or empty list.
        /// </summary>
        public Measurement CurrentMeasurement
        {
            get
            {
                if (MeasurementList == null || MeasurementList.Count < 1)
                {
                    return null;
                }

                if (_currentMeasurementIndex < 0)
                {
                    return MeasurementList[0];
                }

                if (_currentMeasurementIndex >= MeasurementList.Count)
                {
                    return MeasurementList[MeasurementList.Count - 1];
                }

                return MeasurementList[_currentMeasurementIndex];
            }
        }

        /// <summary>
        /// A measurement counts as a sample unless its MeasurementType contains "calibrationV1";
        /// with no current measurement the result is false.
        /// </summary>
        public bool CurrentMeasurementIsSample
        {
            get
            {
                if (CurrentMeasurement == null)
                {
                    return false;
                }

                if (CurrentMeasurement.MeasurementType.Contains("calibrationV1"))
                {
                    return false;
                }

                return true;
            }
        }

        /// <summary>
        /// Null when there is no current measurement; otherwise the Measurement decides which
        /// recording is current, and MoveRecordingTo keeps that in step through its
        /// CurrentRecordingIndex.
        /// </summary>
        public Recording CurrentRecording
        {
            get
            {
                if (CurrentMeasurement == null)
                {
                    return null;
                }

                return CurrentMeasurement.CurrentRecording;
            }
        }

        public int CurrentRecordingIndex => _currentRecordingIndex;

        public int CurrentMeasurementIndex => _currentMeasurementIndex;

        public AssistantStates CurrentState
        {
            get => _currentState;
            set
            {
                _currentState = value;
                Save();
            }
        }

        public string Electrolyte
        {
            get => _electrolyte;
            set
            {
                _electrolyte = value;
                Save();
            }
        }

        public string Investigation
        {
            get => _investigation;
            set
            {
                _investigation = value;
                Save();
            }
        }

        public List<AnalyteRecord> SampleList
        {
            get => _sampleList;
            set
            {
                _sampleList = value;
                Save();
            }
        }

        public float Stretch
        {
            get => _stretch;
            set
            {
                _stretch = value;
                Save();
            }
        }

        public List<AnalyteRecord> CalibrationList
        {
            get => _calibrationList;
            set
            {
                _calibrationList = value;
                Save();
            }
        }

        public bool MeasurementFinished { get; set; }

        /// <summary>
        /// Subscribes to OnValueChanged on each measurement in the new list, so changes made inside
        /// a measurement also reach Save. protobuf-net fills the _measurementList field directly,
        /// so a loaded or cloned record has no such subscriptions until this setter is used.
        /// </summary>
        public List<Measurement> MeasurementList
        {
            get => _measurementList;
            set
            {
                _measurementList = value;
                foreach (var m in _measurementList)
                {
                    m.OnValueChanged += measurement_OnValueChanged;
                }

                Save();
            }
        }

        /// <summary>
        /// Set true only by MoveToNextMeasurement when it runs past the last measurement; cleared
        /// by Reset and DeleteCurrentMeasurement.
        /// </summary>
        public bool MeasurementsComplete { get; private set; }

        public double PoreResistance
        {
            get => _poreResistance;
            set => _poreResistance = value;
        }

        public List<double> Pressures
        {
            get => _pressures;
            set
            {
                _pressures = value;
                Save();
            }
        }

        /// <summary>
        /// Uses the raw index: null at index 0 or below, otherwise the measurement just before it.
        /// </summary>
        public Measurement PreviousMeasurement
        {
            get
            {
                if (_currentMeasurementIndex > 0)
                {
                    return MeasurementList[_currentMeasurementIndex - 1];
                }

                return null;
            }
        }

        public string RawFileName
        {
            get => _rawfileName;
            set
            {
                _rawfileName = value;
                Save();
            }
        }

        public string RecordingNotes
        {
            get => _recordingNotes;
            set
            {
                _recordingNotes = value;
                Save();
            }
        }

        public double ReferenceResistance
        {
            get => _referenceResistance;
            set
            {
                _referenceResistance = value;
                Save();
            }
        }

        public bool RespondToChanges { get; set; }

        public double V1
        {
            get => _v1;
            set
            {
                _v1 = value;
                Save();
            }
        }

        /// <summary>
        /// Makes a deep copy by serializing to memory and reading it back, so only ProtoMember
        /// members carry over. The archive, current state, Guid, blockade record, pore resistance,
        /// finished flags and RespondToChanges take defaults in the copy. Any exception yields
        /// null.
        /// </summary>
        public AssistantStateRecord Clone()
        {
            try
            {
                AssistantStateRecord assistantStateRecord;
                using (var stream = new MemoryStream())
                {
                    Serializer.Serialize(stream, this);
                    // Rewinds so that deserialization reads from the start of what was just
                    // written.
                    stream.Position = 0;
                    assistantStateRecord = Serializer.Deserialize<AssistantStateRecord>(stream);
                }

                return assistantStateRecord;
            }
            catch (Exception e)
            {
                HandleError(e);
                return null;
            }
        }

        private void HandleError(Exception crap)
        {
        }

        /// <summary>
        /// Marks the current recording done, then advances the recording index until it reaches a
        /// slot to use. In a sample measurement, slots that already hold data (a non-empty ID) are
        /// skipped. In any other measurement the next slot is taken, and MoveRecordingTo clears any
        /// data it holds. Past the last slot, the measurement's Completed flag and
        /// MeasurementFinished both take the completed argument, and the cursor moves to the next
        /// measurement. Example: a sample measurement with four slots, at slot 0, with slot 1
        /// recorded and slot 2 empty, stops at slot 2.
        /// </summary>
        public void MoveToNextRecording(bool completed)
        {
            MeasurementFinished = false;
            CurrentRecording.Completed = true;
            var done = false;
            while (!done)
            {
                _currentRecordingIndex++;
                if (_currentRecordingIndex >= CurrentMeasurement.Recordings.Count)
                {
                    done = true;
                    CurrentMeasurement.Completed = MeasurementFinished = completed;
                    MoveToNextMeasurement();
                }
                else if (!CurrentMeasurement.IsSample() || MeasurementEmpty(_currentRecordingIndex))
                {
                    done = true;
                    MoveRecordingTo(_currentRecordingIndex);
                }
            }
        }

        /// <summary>
        /// Only rewinds the cursor; unlike Reset, it keeps completion flags and recorded data.
        /// </summary>
        public void MoveToStartOfMeasurements()
        {
            _currentMeasurementIndex = 0;
            _currentRecordingIndex = 0;
            Save();
        }

        /// <summary>
        /// Returns true only after the whole object has been written. It returns false when saving
        /// is switched off, when no active archive is attached, or when writing throws, in which
        /// case the exception text is shown in a message box. FileMode.Create replaces any earlier
        /// record file of the same name.
        /// </summary>
        public bool Save()
        {
            try
            {
                if (!RespondToChanges)
                {
                    return false;
                }

                if (Archive == null || !Archive.Active)
                {
                    return false;
                }

                using (var stream = new SolFS.SolFSStream(Archive, RecordName, FileMode.Create))
                {
                    Serializer.Serialize(stream, this);
                }

                return true;
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());

                return false;
            }
        }

        /// <summary>
        /// Rewinds the cursor and clears every completion flag on measurements and recordings, but
        /// leaves their IDs and archive data in place. It does not call Save, so the change is
        /// written by the next save.
        /// </summary>
        public void Reset()
        {
            _currentMeasurementIndex = 0;
            _currentRecordingIndex = 0;
            MeasurementFinished = false;
            MeasurementsComplete = false;
            if (MeasurementList != null && MeasurementList.Count > 0)
            {
                foreach (var m in MeasurementList)
                {
                    m.Completed = false;
                    m.CurrentRecordingIndex = 0;
                    if (m.Recordings != null && m.Recordings.Count > 0)
                    {
                        foreach (var r in m.Recordings)
                        {
                            r.Completed = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the archived raw data of every recorded slot in the current measurement, resets
        /// those slots and the measurement's progress, and clears MeasurementsComplete.
        /// MeasurementFinished is left as it is, and errors are shown in a message box.
        /// </summary>
        public void DeleteCurrentMeasurement()
        {
            try
            {
                if (CurrentMeasurement == null)
                {
                    return;
                }

                //Delete all recordings stored in the archive;
                foreach (var recording in CurrentMeasurement
                             .Recordings
                             .Where(recording => !recording.ID.Equals(Guid.Empty)))
                {
                    DeleteRecording(recording.ID.ToString());
                    recording.Completed = false;
                    recording.ID = Guid.Empty;
                }

                // The chained assignment sets both the measurement's own index and this record's
                // index to 0.
                CurrentMeasurement.CurrentRecordingIndex = _currentRecordingIndex = 0;
                CurrentMeasurement.Completed = false;
                MeasurementsComplete = false;
                Save();
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
        }

        /// <summary>
        /// Deletes by the stored CurrentGuid and then clears CurrentRecording, so both must refer
        /// to the same recording; CurrentGuid itself keeps its value.
        /// </summary>
        public void DeleteCurrentRecording()
        {
            DeleteRecording(CurrentGuid.ToString());
            CurrentRecording.Completed = false;
            CurrentRecording.ID = Guid.Empty;
            Save();
        }

        /// <summary>
        /// An out-of-range index is ignored. Otherwise the cursor moves to the start of that
        /// measurement, and it and every later measurement lose their recorded data and completion,
        /// so moving back discards everything from there on. Earlier measurements are untouched,
        /// and this method does not call Save.
        /// </summary>
        public void MoveMeasurementTo(int index)
        {
            if (_measurementList == null || _measurementList.Count < 1 || index < 0 ||
                index >= _measurementList.Count)
            {
                return;
            }

            _currentMeasurementIndex = index;
            _currentRecordingIndex = 0;
            for (var i = index; i < _measurementList.Count; i++)
            {
                var measurement = _measurementList[i];
                //Delete recordings that fall outside of the range of this measurement

                foreach (var recording in measurement
                             .Recordings
                             .Where(recording => !recording.ID.Equals(Guid.Empty)))
                {
                    DeleteRecording(recording.ID.ToString());
                    recording.Completed = false;
                    recording.ID = Guid.Empty;
                }

                measurement.Completed = false;
                measurement.CurrentRecordingIndex = 0;
                //Move all subsequent recordings to their inital positions.
            }
        }


        /// <summary>
        /// Moves the cursor to one slot of the current measurement and discards that slot's data so
        /// it can be recorded again; later slots keep their data. An invalid index leaves
        /// everything unchanged.
        /// </summary>
        public void MoveRecordingTo(int index)
        {
            if (_measurementList == null || _measurementList.Count < 1 || CurrentMeasurement == null ||
                CurrentMeasurement.Recordings == null || CurrentMeasurement.Recordings.Count < 1 || index < 0 ||
                index >= CurrentMeasurement.Recordings.Count)
            {
                return;
            }

            _currentRecordingIndex = index;
            CurrentMeasurement.CurrentRecordingIndex = index;
            CurrentMeasurement.CurrentRecordingIndex = _currentRecordingIndex;
            var recording = CurrentMeasurement.Recordings[index];
            if (!recording.ID.Equals(Guid.Empty))
            {
                DeleteRecording(recording.ID.ToString());
                recording.Completed = false;
                recording.ID = Guid.Empty;
            }

            Save();
        }

        /// <summary>
        /// True when the slot has no recording (its ID is Guid.Empty), and also for a missing list
        /// or an out-of-range index.
        /// </summary>
        public bool MeasurementEmpty(int index)
        {
            if (_measurementList == null || _measurementList.Count < 1 || CurrentMeasurement?.Recordings == null ||
                CurrentMeasurement.Recordings.Count < 1 || index < 0 || index >= CurrentMeasurement.Recordings.Count)
            {
                return true;
            }

            return CurrentMeasurement.Recordings[index].ID.Equals(Guid.Empty);
        }

        /// <summary>
        /// Clears the current measurement, then steps back one and clears that one too, leaving the
        /// cursor at its first recording. Example: at measurement 2, both 2 and 1 are cleared and
        /// the cursor ends at 1; at 0, only measurement 0 is cleared and the cursor stays there.
        /// </summary>
        public void MoveToPreviousMeasurement()
        {
            //Get rid of all recordings to the end
            DeleteCurrentMeasurement();
            _currentRecordingIndex = 0;

            //Get rid of all recordings from the new measurement
            if (_currentMeasurementIndex > 0)
            {
                _currentMeasurementIndex--;
                DeleteCurrentMeasurement();
            }
            else if (_currentMeasurementIndex < 0)
            {
                _currentMeasurementIndex = 0;
            }

            CurrentMeasurement.CurrentRecordingIndex = 0;
            _currentRecordingIndex = 0;
            Save();
        }

        /// <summary>
        /// Deletes every archive file whose path starts with RawData followed by the recording id,
        /// so one recording may own several files. Any exception from the search or deletion is
        /// discarded, and the caller goes on to reset the recording.
        /// </summary>
        private void DeleteRecording(string id)
        {
            var sfind = new SolFS.StorageSearch();
            try
            {
                string filterspec = $"{Path.Combine("RawData", id)}*";
                if (Archive.FindFirstEx(filterspec, 1, ref sfind, 1u))
                {
                    Archive.DeleteFile(sfind.FullName);
                    while (Archive.FindNext(ref sfind))
                    {
                        Archive.DeleteFile(sfind.FullName);
                    }
                }

                Archive.FindClose(ref sfind);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Moves to the first recording of the next measurement. Past the last one, it stays on the
        /// last measurement, points it at its final recording and sets MeasurementsComplete: with
        /// three measurements, leaving index 2 gives 3, which is clamped back to 2.
        /// </summary>
        private void MoveToNextMeasurement()
        {
            _currentRecordingIndex = 0;
            _currentMeasurementIndex++;
            if (_currentMeasurementIndex >= MeasurementList.Count)
            {
                _currentMeasurementIndex = MeasurementList.Count - 1;
                CurrentMeasurement.CurrentRecordingIndex = CurrentMeasurement.Recordings.Count - 1;
                MeasurementsComplete = true;
            }
            else
            {
                CurrentMeasurement.CurrentRecordingIndex = 0;
            }

            Save();
        }

        /// <summary>
        /// Handler attached by the MeasurementList setter; saves whenever a measurement reports a
        /// change.
        /// </summary>
        private void measurement_OnValueChanged()
        {
            if (RespondToChanges)
            {
                Save();
            }
        }

        /// <summary>
        /// Removes the stored record file from the archive if a search finds it; errors are shown
        /// in a message box.
        /// </summary>
        public void DeleteMeasurementRecord()
        {
            var sfind = new SolFS.StorageSearch();
            try
            {
                string filterspec = RecordName;
                if (Archive.FindFirstEx(filterspec, 1, ref sfind, 1u) == false)
                {
                    return;
                }

                Archive.DeleteFile(RecordName);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.ToString());
            }
        }

        public PoreSettings CurrentPore
        {
            get => _currentPore;
            set
            {
                _currentPore = value;
                Save();
            }
        }
    }
}
