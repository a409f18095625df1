/*
 * Collects blockade events into a fixed-capacity buffer and keeps running statistics on them as
 * they arrive. Add passes each event through the optional ChargeAnalyser filter. InternalAdd then
 * stores it, updates per-orientation counts, least-squares sums and histograms, raises
 * BlockadeStreamUpdated, and writes a CSV row when recording is on. The rate properties fit
 * cumulative count against start time from those sums, and the error properties scale the slope's
 * standard error by a TVal factor. Recording and SaveToCSV share one StreamWriter and separator
 * token that SetOutput sets up, so rows can only be written after a SetOutput call.
 */
using System;
using SyvoVik;
using SyvoVik.aData.Streams;

namespace SyvoVik;

public class BlockadeDataStream : CircularBuffer<Blockade>
{
    /// <summary>
    /// Carries no arguments, so subscribers read whatever counts, rates or histograms they need
    /// from the stream itself.
    /// </summary>
    public delegate void BlockadeStreamUpdatedEventHandler();

    /// <summary>
    /// A parameterless stream holds 1000 events.
    /// </summary>
    public BlockadeDataStream() : this(1000)
    {
    }

    /// <summary>
    /// Every slot gets an empty Blockade before any event arrives. InitializeStream must run before
    /// the first Add, because InternalAdd writes into the sums and histograms it creates.
    /// </summary>
    public BlockadeDataStream(int capacity) : base(capacity)
    {
        for (var i = 0; i < Capacity; i++)
            Data[i] = new Blockade();

        _engine = new BasicBlockadeStreamEngine(this);
        ChargeAnalyser = null;
        InitializeStream();
        IsPaused = false;
    }

    /// <summary>
    /// While true, Add drops incoming events outright, so they are neither buffered, counted nor
    /// recorded.
    /// </summary>
    public bool IsPaused { get; set; }
    /// <summary>
    /// Counts every conductive event accepted since construction, not only those still in the
    /// buffer. It is the n of the conductive fit, so setting it from outside without matching sums
    /// skews ConductiveRate and its error.
    /// </summary>
    public int ConductiveDataCount { get; set; }
    public DurationHistogram ConductiveDurationHistogram { get; private set; }
    public MagnitudeHistogram ConductiveMagnitudeHistogram { get; private set; }

    /// <summary>
    /// Slope of a least-squares fit of cumulative count (y) against blockade start time (x), using
    /// the sums with the mean correction. For events at times 1, 2 and 3 s the sums give n = 3,
    /// SX = SY = 6 and SXY = SXX = 14, so the rate is (42-36)/(42-36) = 1. Before any conductive
    /// event both terms are zero, giving NaN.
    /// </summary>
    public double ConductiveRate => (ConductiveDataCount * _conductiveSXY - _conductiveSX * _conductiveSY) /
                                    (ConductiveDataCount * _conductiveSXX - _conductiveSX * _conductiveSX);

    /// <summary>
    /// Optional filter consulted by Add. Null accepts every event, while a false result or any
    /// exception from Process rejects it.
    /// </summary>
    public Kinematics ChargeAnalyser { get; set; }

    public double ConductiveRateError
    {
        get
        {
            // With events at 1, 2 and 3 s the points sit exactly on the line: 3·14 − 36 − 1·1·6 =
            // 0, so the error is 0. Two or fewer events return 0, since df would be zero or
            // negative.
            if (ConductiveDataCount > 2)
            {
                var df = ConductiveDataCount - 2;
                return
                    TVal(df) *
                    Math.Sqrt((ConductiveDataCount * _conductiveSYY - _conductiveSY * _conductiveSY -
                               ConductiveRate *
                               ConductiveRate *
                               (ConductiveDataCount * _conductiveSXX - _conductiveSX * _conductiveSX)) /
                              (df * (ConductiveDataCount * _conductiveSXX - _conductiveSX * _conductiveSX)));
            }

            return 0;
        }
    }

    [System.Xml.Serialization.XmlIgnore]
    public BasicBlockadeStreamEngine Engine
    {
        get
        {
            try
            {
                return _engine;
            }
            catch
            {
                return null;
            }
        }
        set => _engine = value;
    }

    private string _projectDirectory = "C:\\SyvoVik\\";

    public string ProjectDirectory
    {
        get => _projectDirectory;
        set => _projectDirectory = value;
    }

    /// <summary>
    /// Assigned from outside and never computed here, yet RateError uses it as the slope of the
    /// total fit.
    /// </summary>
    public double Rate { get; set; }

    private int TotalDataCount => ResistiveDataCount + ConductiveDataCount;

    public double RateError
    {
        get
        {
            if (TotalDataCount > 2)
            {
                var df = TotalDataCount - 2;
                // Same slope-error formula as the per-orientation rates, but driven by the total
                // event count and the _total sums. Rate itself is never derived from those sums
                // here; it is whatever a caller sets.
                return TVal(df) *
                       Math.Sqrt((TotalDataCount * _totalSYY - _totalSY * _totalSY -
                                  Rate * Rate * (TotalDataCount * _totalSXX - _totalSX * _totalSX)) /
                                 (df * (TotalDataCount * _totalSXX - _totalSX * _totalSX)));
            }

            return 0;
        }
    }

    private bool _recordBlockades;

    public bool RecordBlockades
    {
        set
        {
            // Turning recording on always opens a fresh numbered file. Turning it off closes the
            // writer.
            if (value) SetOutput();
            else CloseOutput();
            // Assigned after SetOutput, so if opening the file throws, the flag keeps its previous
            // value.
            _recordBlockades = value;
        }
        get => _recordBlockades;
    }

    private string _recording;

    public string Recording
    {
        set
        {
            // Swaps the characters Windows forbids in file names for underscores, because the
            // value becomes part of the name GetSaveFile builds; "run:1/a" becomes "run_1_a".
            var dummy = new System.Text.StringBuilder(value);
            char target = ':';
            var replacement = '_';
            for (var i = 0; i < 9; i++)
            {
                switch (i)
                {
                    case 0:
                        target = '\\';
                        break;
                    case 2:
                        target = '/';
                        break;
                    case 3:
                        target = ':';
                        break;
                    case 4:
                        target = '*';
                        break;
                    case 5:
                        target = '?';
                        break;
                    case 6:
                        target = '<';
                        break;
                    case 7:
                        target = '>';
                        break;
                    case 8:
                        target = '|';
                        break;
                }

                dummy.Replace(target, replacement);
            }

            _recording = Convert.ToString(dummy);
            // While recording, a new name closes the current file and opens a fresh numbered one
            // straight away.
            if (_recordBlockades) SetOutput();
        }
        get => _recording;
    }

    public int ResistiveDataCount { get; set; }
    public DurationHistogram ResistiveDurationHistogram { get; private set; }
    public FWHMHistogram ResistiveFWHMHistogram { get; private set; }
    public MagnitudeHistogram ResistiveMagnitudeHistogram { get; private set; }

    /// <summary>
    /// Same fit as ConductiveRate over the resistive sums. With no events, one event, or two events
    /// at the same start time, numerator and denominator are both zero and the result is NaN.
    /// </summary>
    public double ResistiveRate => (ResistiveDataCount * _resistiveSXY - _resistiveSX * _resistiveSY) /
                                   (ResistiveDataCount * _resistiveSXX - _resistiveSX * _resistiveSX);

    public double ResistiveRateError
    {
        get
        {
            // Needs at least three resistive events, so TVal is never asked for a df below 1.
            if (ResistiveDataCount > 2)
            {
                var df = ResistiveDataCount - 2;
                return TVal(df) * Math.Sqrt((ResistiveDataCount * _resistiveSYY - _resistiveSY * _resistiveSY -
                                             ResistiveRate *
                                             ResistiveRate *
                                             (ResistiveDataCount * _resistiveSXX - _resistiveSX * _resistiveSX)) /
                                            (df * (ResistiveDataCount * _resistiveSXX - _resistiveSX * _resistiveSX)));
            }

            return 0;
        }
    }

    public void Add(Blockade data)
    {
        if (IsPaused) return;
        // Events the analyser rejects never reach the buffer, the counts, the histograms or the
        // file.
        if (ProcessBlockade(data)) InternalAdd(data);
    }

    private bool ProcessBlockade(Blockade data)
    {
        if (ChargeAnalyser == null) return true;
        try
        {
            return ChargeAnalyser.Process(data);
        }
        catch
        {
            return false;
        }
    }

    private void InternalAdd(Blockade data)
    {
        // Any exception ends work on this event silently, and steps already done before it, such
        // as buffering or counting, stay in place.
        try
        {
            base.Add(data);
            if (data.BlockadeIsResistive)
            {
                // The count is incremented before the sums, so the k-th resistive event adds the
                // point (start time, k). Events at 0.5, 1.0 and 2.0 s give SX = 3.5, SY = 6 and
                // SXY = 0.5 + 2 + 6 = 8.5.
                ResistiveDataCount++;
                _resistiveSX += data.BlockadeStartTime;
                _resistiveSXX += data.BlockadeStartTime * data.BlockadeStartTime;
                _resistiveSY += ResistiveDataCount;
                _resistiveSYY += ResistiveDataCount * ResistiveDataCount;
                _resistiveSXY += ResistiveDataCount * data.BlockadeStartTime;
                // Only resistive events feed an FWHM histogram; the conductive branch has none.
                ResistiveDurationHistogram.Add(data);
                ResistiveMagnitudeHistogram.Add(data);
                ResistiveFWHMHistogram.Add(data);
            }
            else
            {
                ConductiveDataCount++;
                _conductiveSX += data.BlockadeStartTime;
                _conductiveSXX += data.BlockadeStartTime * data.BlockadeStartTime;
                _conductiveSY += ConductiveDataCount;
                _conductiveSYY += ConductiveDataCount * ConductiveDataCount;
                _conductiveSXY += ConductiveDataCount * data.BlockadeStartTime;
                ConductiveDurationHistogram.Add(data);
                ConductiveMagnitudeHistogram.Add(data);
            }

            _totalSX += data.BlockadeStartTime;
            _totalSXX += data.BlockadeStartTime * data.BlockadeStartTime;
            // The y value here is the running total of events across both orientations, so the
            // total fit tracks a cumulative count even after the ring is full.
            _totalSY += TotalDataCount;
            _totalSYY += (double)TotalDataCount * TotalDataCount;
            _totalSXY += TotalDataCount * data.BlockadeStartTime;
            // Subscribers run on the thread that called Add, before the CSV row for this event is
            // written.
            InvokeBlockadeStreamUpdated();
            // Rows go to whichever file SetOutput last opened, using the separator chosen there.
            if (_recordBlockades && _output != null) SaveBlockade(data);
        }
        catch
        {
        }
    }

    public void CloseOutput()
    {
        // _output is not cleared after closing, so whether rows are written is decided by
        // _recordBlockades.
        if (_output != null)
            try
            {
                _output.Flush();
                _output.Close();
            }
            catch
            {
            }
    }

    public void SaveToCSV(string _file)
    {
        // Closing first ends any recording file in progress, and it is not reopened here.
        CloseOutput();
        SetOutput(_file);
        // The rows use the token chosen in SetOutput. If opening the file fails, SetOutput throws.
        foreach (Blockade blockade in this) SaveBlockade(blockade);
        CloseOutput();
    }

    public event BlockadeStreamUpdatedEventHandler BlockadeStreamUpdated;

    #region T Distribution Helpers

    /// <summary>
    /// Returns a fixed multiplier for df 1 to 100 from the table, and 1.96 for any other df,
    /// including every value above 100. The callers guard on more than two events, so they pass df
    /// of 1 or more.
    /// </summary>
    private static double TVal(int df)
    {
        switch (df)
        {
            case 1: return 12.70620473;
            case 2: return 4.30265273;
            case 3: return 3.182446305;
            case 4: return 2.776445105;
            case 5: return 2.570581835;
            case 6: return 2.446911846;
            case 7: return 2.364624251;
            case 8: return 2.306004133;
            case 9: return 2.262157158;
            case 10: return 2.228138842;
            case 11: return 2.200985159;
            case 12: return 2.178812827;
            case 13: return 2.160368652;
            case 14: return 2.144786681;
            case 15: return 2.131449536;
            case 16: return 2.119905285;
            case 17: return 2.109815559;
            case 18: return 2.100922037;
            case 19: return 2.09302405;
            case 20: return 2.085963441;
            case 21: return 2.079613837;
            case 22: return 2.073873058;
            case 23: return 2.068657599;
            case 24: return 2.063898547;
            case 25: return 2.059538536;
            case 26: return 2.055529418;
            case 27: return 2.051830493;
            case 28: return 2.048407115;
            case 29: return 2.045229611;
            case 30: return 2.042272449;
            case 31: return 2.039513438;
            case 32: return 2.036933334;
            case 33: return 2.034515287;
            case 34: return 2.032244498;
            case 35: return 2.030107915;
            case 36: return 2.028093987;
            case 37: return 2.026192447;
            case 38: return 2.024394147;
            case 39: return 2.022690901;
            case 40: return 2.02107537;
            case 41: return 2.019540948;
            case 42: return 2.018081679;
            case 43: return 2.016692173;
            case 44: return 2.015367547;
            case 45: return 2.014103359;
            case 46: return 2.012895567;
            case 47: return 2.01174048;
            case 48: return 2.010634722;
            case 49: return 2.009575199;
            case 50: return 2.008559072;
            case 51: return 2.007583728;
            case 52: return 2.006646761;
            case 53: return 2.005745949;
            case 54: return 2.004879275;
            case 55: return 2.004044769;
            case 56: return 2.003240704;
            case 57: return 2.002465444;
            case 58: return 2.001717468;
            case 59: return 2.000995361;
            case 60: return 2.000297804;
            case 61: return 1.999623567;
            case 62: return 1.998971498;
            case 63: return 1.998340522;
            case 64: return 1.997729633;
            case 65: return 1.997137887;
            case 66: return 1.996564396;
            case 67: return 1.996008331;
            case 68: return 1.995468907;
            case 69: return 1.99494539;
            case 70: return 1.994437086;
            case 71: return 1.993943341;
            case 72: return 1.993463539;
            case 73: return 1.992997097;
            case 74: return 1.992543466;
            case 75: return 1.992102124;
            case 76: return 1.991672579;
            case 77: return 1.991254363;
            case 78: return 1.990847036;
            case 79: return 1.990450177;
            case 80: return 1.990063387;
            case 81: return 1.989686288;
            case 82: return 1.989318521;
            case 83: return 1.988959743;
            case 84: return 1.988609629;
            case 85: return 1.988267868;
            case 86: return 1.987934166;
            case 87: return 1.987608241;
            case 88: return 1.987289823;
            case 89: return 1.986978657;
            case 90: return 1.986674497;
            case 91: return 1.98637711;
            case 92: return 1.986086272;
            case 93: return 1.985801768;
            case 94: return 1.985523395;
            case 95: return 1.985250956;
            case 96: return 1.984984263;
            case 97: return 1.984723136;
            case 98: return 1.984467404;
            case 99: return 1.9842169;
            case 100: return 1.983971466;
            default: return 1.96;
        }
    }

    #endregion

    #region Private Helper Methods

    private string GetSaveFile()
    {
        // The folder is created first so that both the existence checks and the later FileStream
        // have a directory to work in.
        if (!System.IO.Directory.Exists(_projectDirectory))
            System.IO.Directory.CreateDirectory(_projectDirectory);
        var prefix = $"{_projectDirectory}\\{_recording}_";
        var suffix = 1;
        var _file = $"{prefix}{Convert.ToString(suffix)}.csv";
        var looping = true;
        // Counts the suffix up from 1 and takes the first name not yet on disk. With run_1.csv and
        // run_2.csv present, the result is run_3.csv, so earlier recordings are not overwritten by
        // this path.
        while (looping)
        {
            if (System.IO.File.Exists(_file))
                _file = $"{prefix}{Convert.ToString(suffix += 1)}.csv";
            else
                looping = false;
        }

        return _file;
    }

    private void InitializeStream()
    {
        // Zeroes all fifteen running sums and replaces the histograms, so every statistic starts
        // empty. The event counts are not reset here.
        _resistiveSX = _resistiveSXX = _resistiveSY = _resistiveSYY = _resistiveSXY = 0;
        _conductiveSX = _conductiveSXX = _conductiveSY = _conductiveSYY = _conductiveSXY = 0;
        _totalSX = _totalSXX = _totalSY = _totalSYY = _totalSXY = 0;
        ConductiveMagnitudeHistogram = new MagnitudeHistogram();
        ResistiveMagnitudeHistogram = new MagnitudeHistogram();
        ConductiveDurationHistogram = new DurationHistogram();
        ResistiveDurationHistogram = new DurationHistogram();
        ResistiveFWHMHistogram = new FWHMHistogram();
        // The flags are set to match the orientation that InternalAdd routes into each histogram.
        ConductiveDurationHistogram.UsesResistiveBlockades = false;
        ConductiveMagnitudeHistogram.UsesResistiveBlockades = false;
        ResistiveDurationHistogram.UsesResistiveBlockades = true;
        ResistiveMagnitudeHistogram.UsesResistiveBlockades = true;
        ResistiveFWHMHistogram.UsesResistiveBlockades = true;
    }

    private void InvokeBlockadeStreamUpdated()
    {
        // Copying the delegate first means a subscriber removed on another thread between the null
        // check and the call cannot cause a null reference.
        var hand = BlockadeStreamUpdated;
        hand?.Invoke();
    }

    private void SaveBlockade(Blockade data)
    {
        try
        {
            var orientation = data.BlockadeIsResistive ? "Resistive" : "Conductive";
            // Numbers use the current culture's decimal mark with five decimals. The 13 numeric
            // columns plus the orientation text line up with the 14 header names. A failed write
            // is swallowed, so that row is lost without notice.
            _output.WriteLine(string.Format(
                "{0}" + token + "{1:0.00000}" + token + "{2:0.00000}" + token + "{3:0.00000}" + token + "{4:0.00000}" +
                token + "{5:0.00000}" + token + "{6:0.00000}" + token + "{7:0.00000}" + token + "{8:0.00000}" + token +
                "{9:0.00000}" + token + "{10:0.00000}" + token + "{11:0.00000}" + token + "{12:0.00000}" + token +
                orientation, data.BlockadeStartTime, data.BlockadeDuration, data.BlockadeFwhmStartTime,
                data.BlockadeFwhmDuration, data.BlockadeFwqmStartTime, data.BlockadeFwqmDuration,
                data.BlockadeTimeOfMaximum, data.BlockadeMagnitude, data.BlockadeBaseline, data.BlockadeBias,
                data.BlockadeDeltaX, data.BlockadeSignalRms, data.BlockadeForcedResets));
        }
        catch
        {
        }
    }

    private void SetOutput()
    {
        SetOutput(GetSaveFile());
    }

    private void SetOutput(string _file)
    {
        try
        {
            CloseOutput();
            // Convert.ToString uses the current culture. A culture that writes 11.245 as "11,245"
            // therefore switches the separator to a semicolon, which keeps decimal commas from
            // splitting columns.
            if (Convert.ToString(11.245).Contains(","))
                token = ';';
            else
                token = ',';
            // FileMode.Create replaces any file of that name. Only GetSaveFile's numbering keeps
            // recordings apart, while SaveToCSV writes to whatever path it is given.
            _output = new System.IO.StreamWriter(new System.IO.BufferedStream(new System.IO.FileStream(_file,
                System.IO.FileMode.Create,
                System.IO.FileAccess.Write)));
            _output.WriteLine(string.Format("{0}" + token + "{1}" + token + "{2}" + token + "{3}" + token + "{4}" +
                                            token + "{5}" + token + "{6}" + token + "{7}" + token + "{8}" + token +
                                            "{9}" + token + "{10}" + token + "{11}" + token + "{12}" + token + "{13}",
                "StartTime", "Duration", "FWHM Start Time", "Duration FWHM", "FWQM Start Time", "FWQM Duration",
                "Time of Maximum", "Magnitude", "Baseline", "Bias", "DeltaX", "SignalRMS", "Forced Resets",
                "Blockade Orientation"));
        }
        catch
        {
            // Failures reach the caller, so RecordBlockades, Recording while recording, and
            // SaveToCSV all throw when the file cannot be opened.
            throw;
        }
    }

    #endregion

    #region Private Fields

    /// <summary>
    /// CSV separator, assigned only in SetOutput, which every path that writes rows calls first.
    /// </summary>
    private char token;
    /// <summary>
    /// Running sums for each fit: X is a blockade start time and Y the cumulative count at that
    /// event. They cover every accepted event since construction, not just those still in the
    /// buffer.
    /// </summary>
    private double _conductiveSX;
    private double _conductiveSXX;
    private double _conductiveSXY;
    private double _conductiveSY;
    private double _conductiveSYY;
    /// <summary>
    /// Built in the constructor around this stream and replaceable through Engine.
    /// </summary>
    private BasicBlockadeStreamEngine _engine;
    private System.IO.StreamWriter _output;
    private double _resistiveSX;
    private double _resistiveSXX;
    private double _resistiveSXY;
    private double _resistiveSY;
    private double _resistiveSYY;
    private double _totalSX;
    private double _totalSXX;
    private double _totalSXY;
    private double _totalSY;
    private double _totalSYY;

    #endregion
}
