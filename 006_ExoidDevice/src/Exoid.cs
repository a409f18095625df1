using ExoidDevice.Properties;
using ExoidDevice.Simulator;
using SolvaNex;
using SolvaNex.APS;
using SolvaNex.Delta;
using SyvoVik;
using SyvoVik.aData;
using NetMQ;
using NetMQ.Sockets;
using SignalProcessor.IO;
using SignalProcessor.Processing;
using SignalProcessor.Settings;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Management;
using System.Threading;
using System.Timers;
using VCA;
using ExoidLogger;
using Blockade = SignalProcessor.Processing.Blockade;

namespace ExoidDevice
{
    public class Exoid
    {
        /// <summary>
        /// Parameterless signature shared by the connection, mode, firmware and device-list
        /// notifications declared below.
        /// </summary>
        public delegate void ExoidEvent();

        public delegate void ExoidException(Exception crap);

        public delegate void IntParameterUpdated(int val);

        public delegate void PressureReport(float pressure);

        public delegate void VcaDataEvent(float[][] data);

        public delegate void VcaEvent();

        public delegate void VcaResult(string str);

        /// <summary>
        /// Last known all-connected state. Disconnect handlers check it to decide whether to raise
        /// ExoidDisconnected. Every read of AllDevicesConnected also overwrites it, so reading that
        /// property changes what later checks see.
        /// </summary>
        private bool _allDevicesConnected;

        /// <summary>
        /// Port names last listed by the Aps object. SetupAps fills it, and UpdateDeviceList
        /// refreshes it only while the APS is not connected. ApsDevices exposes it, and
        /// AutoConnectAps chooses a port from it.
        /// </summary>
        protected List<string> ApsPorts;

        /// <summary>
        /// Port names last listed by the Delta object. Like ApsPorts, it is refreshed only while
        /// Delta is not connected, and AutoConnectDelta chooses a port from it through
        /// DeltaDevices.
        /// </summary>
        protected List<string> DeltaPorts;

        /// <summary>
        /// Device names copied from Vca.Devices by UpdateDeviceList. The public VcaDevices property
        /// does not read this field; it asks the device directly.
        /// </summary>
        protected List<string> VcaPorts;
        private readonly Logger _logger;
        /// <summary>
        /// WMI watcher for device-arrival events. The constructor creates and starts it through
        /// SetConnectionWatcher, and it triggers Watcher_EventArrived.
        /// </summary>
        private ManagementEventWatcher _connectWatcher;
        /// <summary>
        /// WMI watcher for device-removal events. Only SetDisconnectionWatcher creates it, and it
        /// triggers DisconnectWatcher_EventArrived.
        /// </summary>
        private ManagementEventWatcher _disconnectWatcher;
        /// <summary>
        /// Loop condition for TraceThread. The publisher socket stays bound for as long as this is
        /// true.
        /// </summary>
        private bool _continueBroadcastingTrace;
        /// <summary>
        /// Loop condition for CommandThread, set to true by InitialiseZmq. Clearing it lets the
        /// thread leave its loop, which disposes the response socket.
        /// </summary>
        private bool _processCommands;
        private Thread _commandThread;
        private Thread _traceThread;
        private SignalProcessor.Processing.SignalProcessor _signalProcessor;
        /// <summary>
        /// Controls whether processed samples are passed on to VcaNewData. StartVcaSampling sets it
        /// and StopVcaSampling clears it. Pause and resume leave it unchanged, so forwarding goes
        /// on across a pause.
        /// </summary>
        private bool _broadcastVcaData;
        /// <summary>
        /// Firmware string from the VCA's latest FirmwareEvent. Each StartRecording overload copies
        /// it into ExoidSettings. It stays null until such an event has arrived.
        /// </summary>
        private string _firmwareVersion;
        /// <summary>
        /// The current VCA device, either a VcaControl or a VcaSimulator as chosen by
        /// IsVcaSimulated. SetupVca replaces it, and the Vca property returns the same instance.
        /// </summary>
        private VcaDevice _vca;

        public bool ApsAvailable => Aps != null;

        /// <summary>
        /// Dereferences Aps without a null check, so a read while ApsAvailable is false throws.
        /// </summary>
        public string ApsFirmware => Aps.FirmwareVersion;

        /// <summary>
        /// The port most recently saved by a successful ConnectAps. It is read from persisted
        /// settings, not from the device.
        /// </summary>
        public string ApsPort => Settings.Default.APSPort;

        /// <summary>
        /// Changed only by message code 7 from the APS, and only when the new mode differs from the
        /// stored one.
        /// </summary>
        public ApsMode CurrentApsMode { get; private set; }

        /// <summary>
        /// Holds the latest code 2 pressure report after it has been scaled to tenths.
        /// </summary>
        public float CurrentPressure { get; private set; }

        public bool IsApsConnected => Aps != null && Aps.IsConnected;

        public bool IsApsSimulated { get; private set; }

        /// <summary>
        /// Local record of the last value passed to SetPressure. Recording settings store it as
        /// AppliedPressure. Device messages do not update it.
        /// </summary>
        public int TargetPressure { get; set; }

        private Aps Aps { get; set; }

        public event ExoidEvent ApsConnected;

        public event ExoidEvent ApsDisconnected;

        public event ExoidException ApsException;

        public event ExoidEvent ApsFirmwareReport;

        public event ExoidSerialDevice.Alert ApsNotWorking;

        public event ExoidEvent LeakDetected;

        public event ExoidEvent NewApsMode;

        public event PressureReport NewPressureReport;

        public event ExoidEvent NewTargetPressure;

        /// <summary>
        /// Starts the existing Aps on the given port, saves that port, asks the device for its
        /// firmware and raises ApsConnected. Returns false if there is no Aps, if Start refuses, or
        /// if anything throws.
        /// </summary>
        public bool ConnectAps(string port)
        {
            try
            {
                // If Aps is null or Start returns false, settings are left as they were and no
                // events fire.
                if (Aps != null && Aps.Start(port))
                {
                    // Saving the port lets AutoConnectAps prefer it the next time the device list
                    // is scanned.
                    Settings.Default.APSPort = port;
                    Settings.Default.Save();
                    // The firmware reply comes back later as a code 3 message, and that message
                    // raises ApsFirmwareReport.
                    Aps.GetFirmwareVersion();
                    OnApsConnected();
                    return true;
                }

                return false;
            }
            catch (Exception crap)
            {
                // The exception is logged and also passed to ApsException listeners. It is not
                // rethrown; the caller gets false instead.
                HandleError(crap);
                OnApsException(crap);
                return false;
            }
        }

        /// <summary>
        /// Acts only when the current Aps is an ApsSimulator. With real hardware the call does
        /// nothing.
        /// </summary>
        public void CreateApsLeak()
        {
            try
            {
                if (Aps is ApsSimulator simulator)
                {
                    simulator.CreateLeak();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void DisconnectAps()
        {
            try
            {
                // OnApsDisconnected runs even when Aps is null. It re-evaluates the combined state
                // and raises ExoidConnected or ExoidDisconnected.
                Aps?.Stop();
                OnApsDisconnected();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public virtual void GetCurrentApsMode()
        {
            try
            {
                Aps?.GetCurrentMode();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void PauseAps()
        {
            try
            {
                Aps?.Pause();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void ResumeAps()
        {
            try
            {
                Aps?.Resume();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void SetApsToStandby()
        {
            try
            {
                Aps?.GoToStandby();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void SetPressure(int pressure)
        {
            try
            {
                Aps?.SetPressure(pressure);
                // TargetPressure is recorded even when Aps is null, because the null-conditional
                // call above is then skipped. An exception from the device stops execution before
                // this assignment.
                TargetPressure = pressure;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void SetCalibration()
        {
            try
            {
                Aps?.SetCalibration();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Switches between a real APS and the simulator. If the requested mode is already active,
        /// the call returns without doing anything. Otherwise it disconnects the current instance
        /// if it is connected, flips IsApsSimulated and rebuilds through SetupAps, which also
        /// auto-connects the new instance.
        /// </summary>
        public void SimulateAps(bool simulate)
        {
            try
            {
                if (simulate)
                {
                    if (IsApsSimulated)
                    {
                        return;
                    }

                    // Errors while disconnecting the old instance are ignored here, so the switch
                    // always continues to the rebuild.
                    try
                    {
                        if (Aps?.IsConnected ?? false)
                        {
                            DisconnectAps();
                        }
                    }
                    catch
                    {
                    }

                    // The flag has to change before SetupAps is called, because SetupAps reads it
                    // to choose between ApsSimulator and Aps.
                    IsApsSimulated = true;
                    SetupAps();
                }
                else
                {
                    if (!IsApsSimulated)
                    {
                        return;
                    }

                    try
                    {
                        if (Aps?.IsConnected ?? false)
                        {
                            DisconnectAps();
                        }
                    }
                    catch
                    {
                    }

                    IsApsSimulated = false;
                    SetupAps();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Raises ApsConnected first and then checks all three devices. That check always raises
        /// either ExoidConnected or ExoidDisconnected.
        /// </summary>
        protected virtual void OnApsConnected()
        {
            try
            {
                ApsConnected?.Invoke();

                CheckIfExoidConnected();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnApsDisconnected()
        {
            try
            {
                ApsDisconnected?.Invoke();
                CheckIfExoidConnected();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnApsException(Exception crap)
        {
            try
            {
                ApsException?.Invoke(crap);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnApsFirmwareReport()
        {
            try
            {
                ApsFirmwareReport?.Invoke();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnApsNotWorking(string alert)
        {
            try
            {
                ApsNotWorking?.Invoke(alert);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnLeakDetected()
        {
            try
            {
                LeakDetected?.Invoke();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnNewApsMode()
        {
            try
            {
                NewApsMode?.Invoke();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnNewPressureReport(float pressure)
        {
            try
            {
                // CurrentPressure is stored before the listeners run, so a handler that reads the
                // property sees the new value.
                CurrentPressure = pressure;
                NewPressureReport?.Invoke(pressure);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnNewTargetPressure()
        {
            try
            {
                NewTargetPressure?.Invoke();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Translates APS messages into events. Only Target 1 is handled, and the Message code
        /// picks the action. Codes other than 2, 7 and 3 are ignored.
        /// </summary>
        private void _aps_NewMessage(ExoidMessage message)
        {
            try
            {
                if (message.Target == 1)
                {
                    switch (message.Message)
                    {
                        case 2:
                            // Arg1 carries tenths. Dividing by 10.0 makes the result floating
                            // point before the cast, so Arg1 253 gives 25.3.
                            OnNewPressureReport((float)(message.Arg1 / 10.0));
                            break;
                        case 7:
                            // A report that repeats the current mode raises nothing. This keeps
                            // listeners from getting a NewApsMode event for every report.
                            if (CurrentApsMode == (ApsMode)message.Arg1)
                            {
                                break;
                            }

                            CurrentApsMode = (ApsMode)message.Arg1;

                            // LeakDetected fires before NewApsMode, so leak listeners run first
                            // and then see the mode change.
                            if (CurrentApsMode == ApsMode.LeakDetected)
                            {
                                OnLeakDetected();
                            }

                            OnNewApsMode();
                            break;
                        case 3:
                            OnApsFirmwareReport();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Handles the APS losing its port. It refreshes the port lists for devices that are not
        /// connected, raises ApsDisconnected and raises ExoidDisconnected if the cached flag still
        /// says everything was connected.
        /// </summary>
        private void APS_ComPortsDisconnected(string port)
        {
            try
            {
                UpdateDeviceList();
                OnApsDisconnected();

                if (_allDevicesConnected)
                {
                    _allDevicesConnected = false;
                    OnExoidDisconnected();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void APS_DeviceStoppedWorking(string alert)
        {
            try
            {
                OnApsNotWorking(alert);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Uses the serial error type's name as the exception message. For example,
        /// SerialError.Frame becomes the message "Frame".
        /// </summary>
        private void APS_NewException(SerialErrorReceivedEventArgs crap)
        {
            try
            {
                OnApsException(new Exception($"{crap.EventType}"));
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// The alert text is ignored, and TargetPressure is not changed here. Listeners only learn
        /// that the device reported a target change.
        /// </summary>
        private void APS_NewTargetPressure(string alert)
        {
            try
            {
                OnNewTargetPressure();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Reconnects the APS without any user input. It does nothing if the APS is already
        /// connected. A simulator is started straight away; real hardware goes through ConnectAps,
        /// using a port chosen from the last enumerated list.
        /// </summary>
        private void AutoConnectAps()
        {
            try
            {
                // If Aps is null, this line throws and the catch logs the error.
                if (Aps.IsConnected)
                {
                    return;
                }

                if (IsApsSimulated)
                {
                    // The simulator is started under the saved port name. ApsConnected is raised
                    // before the firmware and mode requests, which is the reverse of the order
                    // used in ConnectAps.
                    Aps.Start(Settings.Default.APSPort);
                    OnApsConnected();
                    Aps.GetFirmwareVersion();
                    Aps.GetCurrentMode();
                }
                else
                {
                    // The saved port is preferred when it names a COM port that is still listed.
                    // For example, saved "COM7" with the list ["COM3","COM7"] connects COM7. Saved
                    // "COM9" with the same list falls through to COM3. An empty or null list
                    // connects nothing.
                    if (Settings.Default.APSPort.StartsWith("COM") && (ApsDevices?.Contains(Settings.Default.APSPort) ?? false))
                    {
                        ConnectAps(Settings.Default.APSPort);
                    }
                    else if (ApsDevices?.Count > 0)
                    {
                        ConnectAps(ApsDevices[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Builds a fresh APS object of the kind set by IsApsSimulated, wires its events, lists its
        /// ports, tells listeners the list changed and tries to connect.
        /// </summary>
        private void SetupAps()
        {
            try
            {
                // Each device gets its own Logger, built from the shared logger's LoggerApp.
                var aLog = new Logger(_logger.LoggerApp, false);
                Aps = IsApsSimulated ? new ApsSimulator(aLog) : new Aps(aLog);

                // Handlers are attached before AutoConnectAps, so messages sent during connection
                // are not missed.
                SetupApsEventHandlers();
                // Ports have to be listed before AutoConnectAps runs, because it chooses from
                // ApsDevices, which returns this list.
                ApsPorts = Aps?.AvailableDevices(false, false);
                OnApsDeviceListUpdated();

                AutoConnectAps();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void SetupApsEventHandlers()
        {
            try
            {
                Aps.ComPortsDisconnected += APS_ComPortsDisconnected;
                Aps.NewMessage += _aps_NewMessage;
                Aps.DeviceStoppedWorking += APS_DeviceStoppedWorking;
                Aps.NewException += APS_NewException;
                Aps.NewTargetPressure += APS_NewTargetPressure;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        #region Main Exoid Settings

        /// <summary>
        /// True only when the Aps, Delta and VCA objects all exist and each reports IsConnected.
        /// Every read stores the result in _allDevicesConnected. If an exception occurs it is
        /// logged, false is returned and the flag keeps its previous value.
        /// </summary>
        public bool AllDevicesConnected
        {
            get
            {
                try
                {
                    if (Aps != null && Aps.IsConnected && Delta != null && Delta.IsConnected &&
                        Vca != null && Vca.IsConnected)
                    {
                        _allDevicesConnected = true;
                        return true;
                    }

                    _allDevicesConnected = false;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the same list instance as ApsPorts, so a caller that holds it sees no later
        /// refresh, which assigns a new list.
        /// </summary>
        public List<string> ApsDevices => ApsPorts;

        public float Baseline
        {
            get
            {
                try
                {
                    // Returns 0 when no signal processor exists.
                    return (float)(_signalProcessor?.Baseline ?? 0);
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }

                return 0;
            }
        }

        /// <summary>
        /// Built from the user's roaming application data folder plus three fixed subfolder names.
        /// The path is recomputed on every read, and the folder is not created here.
        /// </summary>
        public static string CalFolder => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Belvonia",
                    "Exoid", "Calibration");

        /// <summary>
        /// One-shot connection check. The constructor starts it with a 1000 ms interval, its
        /// Elapsed handler stops it, and Watcher_EventArrived starts it again after each device
        /// arrival.
        /// </summary>
        public System.Timers.Timer ConnectTimer { get; set; }

        /// <summary>
        /// The effective data rate: the device rate times 1000, unless decimation is on with a
        /// lower cutoff. Falls back to 1000 when nothing can be read or a lookup throws.
        /// </summary>
        public int DataSampleRate
        {
            get
            {
                try
                {
                    // For example, with SampleRate 10 the device rate is 10000. With decimation on
                    // and a cutoff of 5000 the result is 5000. A cutoff of 20000 is not lower, so
                    // 10000 is returned.
                    if (_signalProcessor.IsDecimating && _signalProcessor.DecimationCutoff < _vca.SampleRate * 1000)
                    {
                        return _signalProcessor.DecimationCutoff;
                    }

                    if (_vca != null)
                    {
                        return _vca.SampleRate * 1000;
                    }
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }

                return 1000;
            }
        }

        public List<string> DeltaDevices => DeltaPorts;

        public float Rms
        {
            get
            {
                try
                {
                    return (float)(_signalProcessor?.RMS ?? 0);
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }

                return 0;
            }
        }

        public VcaDevice Vca
        {
            get
            {
                try
                {
                    return _vca;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                    return null;
                }
            }
        }

        /// <summary>
        /// Builds and connects all parts in a fixed order: settings upgrade, APS, Delta, VCA,
        /// signal processor, a device-list refresh, the optional ZMQ thread, the connection timer
        /// and finally the WMI arrival watcher. Any exception stops the remaining steps and is
        /// logged.
        /// </summary>
        public Exoid(Logger log, bool simulate)
        {
            try
            {
                // ApplicationSettingsBase.Upgrade carries forward values stored for an earlier
                // build of the application. Clearing the flag and saving means this runs only
                // once.
                if (Settings.Default.UpdateRequired)
                {
                    Settings.Default.Upgrade();
                    Settings.Default.UpdateRequired = false;
                    Settings.Default.Save();
                }

                // The simulate argument applies only to APS and Delta. IsVcaSimulated keeps its
                // default false, so the VCA starts as a VcaControl; SimulateVca changes that
                // later.
                IsDeltaSimulated = IsApsSimulated = simulate;

                // _logger must be assigned before the Setup calls, because they build per-device
                // loggers from it and send their errors through HandleError.
                _logger = log;
                log.Log("Exoid startup=>Update Device List");
                log.Log("Exoid startup=>Setup APS");
                SetupAps();
                log.Log("Exoid startup=>Setup Delta");
                SetupDelta();
                log.Log("Exoid startup=>Setup VCA");
                SetupVca();
                log.Log("Exoid startup=>Setup Signal Processor");
                SetupSignalProcessor();

                // Refreshes all three device lists after setup. VcaPorts is filled here, because
                // SetupVca does not list devices.
                UpdateDeviceList();

                // InitialiseZmq reads this flag, so the command thread starts only if the flag is
                // true at that moment.
                UseZmq = false;

                InitialiseZmq();
                ConnectTimer = new System.Timers.Timer(1000);
                ConnectTimer.Elapsed += ConnectTimer_Elapsed;
                ConnectTimer.Start();
                // Only device arrivals are watched from here. Removals reach this class through
                // each device's own disconnect callbacks.
                SetConnectionWatcher();

                log.Log("Exoid startup=>finish");
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public event ExoidEvent ApsDeviceListUpdated;

        public event ExoidEvent DeltaDeviceListUpdated;

        public event ExoidEvent ExoidConnected;

        public event ExoidEvent ExoidDisconnected;

        public event ExoidEvent VcaDeviceListUpdated;

        public void CancelRecording()
        {
            try
            {
                _signalProcessor.CancelRecording();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Shuts down in this order: VCA, signal processor, APS, halo, Delta. The halo colour is
        /// sent through Delta, so it must be set before Delta is stopped.
        /// </summary>
        public void Close()
        {
            try
            {
                _vca?.Disconnect();
                _signalProcessor?.Stop();
                Aps?.Stop();
                SetHaloColorToError();
                Delta?.Stop();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void DeleteRecording(string archiveFile, string recording)
        {
            try
            {
                // The using block disposes the DataEditor even when DeleteFile throws, and the
                // outer catch then logs the error.
                using (var dataEditor = new DataEditor(archiveFile, _logger))
                {
                    dataEditor.DeleteFile(recording);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void PauseRecording(bool pause)
        {
            try
            {
                _signalProcessor.PauseRecording(pause);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Starts a recording through the signal processor with a snapshot of the current device
        /// settings, then starts Delta analysis. Works only with a real VcaControl.
        /// </summary>
        public bool StartRecording(SaveRecord dataFile)
        {
            try
            {
                var result = true;
                // The snapshot holds the cached VCA firmware string, the VCA device name, the
                // locally recorded TargetPressure and the last reported DeltaPosition, all as they
                // are at this moment.
                var settings = new ExoidSettings
                {
                    VcaFirmware = _firmwareVersion,
                    VcaSerialNumber = _vca.DeviceName,
                    ApsSettings = new ApsSettings { AppliedPressure = TargetPressure },
                    DeltaSettings = new DeltaSettings { AppliedStretch = DeltaPosition }
                };

                // A simulator or any other device type returns false before anything has started.
                if (_vca is VcaControl vca)
                {
                    settings.VcaSettings = vca.DeviceSettings;
                }
                else
                {
                    return false;
                }

                if (!_signalProcessor.StartRecording(dataFile, settings))
                {
                    result = false;
                }

                // Delta analysis starts even if the processor refused to record. The return value
                // reports only the processor's result.
                Delta.StartAnalysis();

                return result;
            }
            catch (Exception ex)
            {
                HandleError(ex);
                return false;
            }
        }
        /// <summary>
        /// Like the single-argument overload, but records into the named archive and also accepts a
        /// VcaSimulator. With any other device type, VcaSettings stays unset and recording still
        /// goes ahead.
        /// </summary>
        public bool StartRecording(string archiveFileName, SaveRecord dataFile)
        {
            try
            {
                var result = true;
                var settings = new ExoidSettings
                {
                    VcaFirmware = _firmwareVersion,
                    VcaSerialNumber = _vca.DeviceName,
                    ApsSettings = new ApsSettings { AppliedPressure = TargetPressure },
                    DeltaSettings = new DeltaSettings { AppliedStretch = DeltaPosition }
                };

                if (_vca is VcaControl vca)
                {
                    settings.VcaSettings = vca.DeviceSettings;
                }
                else if (_vca is VcaSimulator simulator)
                {
                    settings.VcaSettings = simulator.DeviceSettings;
                }

                if (!_signalProcessor.StartRecording(archiveFileName, dataFile, settings))
                {
                    result = false;
                }

                Delta.StartAnalysis();

                return result;
            }
            catch (Exception ex)
            {
                HandleError(ex);
                return false;
            }
        }

        /// <summary>
        /// Same settings snapshot and VcaControl-only rule as StartRecording. The processor's
        /// StartRecordingVcax outcome is not checked, so the method returns true whenever no
        /// exception is thrown.
        /// </summary>
        public bool StartRecordingVcax(string dataFile, SaveRecord record)
        {
            try
            {
                var result = true;
                var settings = new ExoidSettings
                {
                    VcaFirmware = _firmwareVersion,
                    VcaSerialNumber = _vca.DeviceName,
                    ApsSettings = new ApsSettings { AppliedPressure = TargetPressure },
                    DeltaSettings = new DeltaSettings { AppliedStretch = DeltaPosition }
                };

                if (_vca is VcaControl vca)
                {
                    settings.VcaSettings = vca.DeviceSettings;
                }
                else
                {
                    return false;
                }

                _signalProcessor.StartRecordingVcax(dataFile, record, settings);

                Delta.StartAnalysis();

                return result;
            }
            catch (Exception ex)
            {
                HandleError(ex);
                return false;
            }
        }

        /// <summary>
        /// Stops the processor's recording before Delta analysis. If the first call throws, Delta
        /// analysis keeps running.
        /// </summary>
        public void StopRecording()
        {
            try
            {
                _signalProcessor.StopRecording();
                Delta.StopAnalysis();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnApsDeviceListUpdated()
        {
            ApsDeviceListUpdated?.Invoke();
        }

        protected virtual void OnDeltaDeviceListUpdated()
        {
            DeltaDeviceListUpdated?.Invoke();
        }

        protected virtual void OnExoidConnected()
        {
            ExoidConnected?.Invoke();
        }

        protected virtual void OnExoidDisconnected()
        {
            ExoidDisconnected?.Invoke();
        }

        protected virtual void OnVcaDeviceListUpdated()
        {
            VcaDeviceListUpdated?.Invoke();
        }

        /// <summary>
        /// Raises one of the two events on every call and does not compare with the previous state,
        /// so listeners can receive repeated ExoidConnected or ExoidDisconnected events.
        /// </summary>
        private void CheckIfExoidConnected()
        {
            try
            {
                if (AllDevicesConnected)
                {
                    OnExoidConnected();
                }
                else
                {
                    OnExoidDisconnected();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Runs on a thread-pool thread, because System.Timers.Timer raises Elapsed that way.
        /// ExoidConnected listeners called from here therefore run off the caller's thread.
        /// </summary>
        private void ConnectTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // Stopping first makes the timer fire once per Start, rather than every 1000 ms.
                ConnectTimer.Stop();

                if (AllDevicesConnected)
                {
                    _allDevicesConnected = true;
                    OnExoidConnected();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Handles a WMI device-removal event. When not all devices are connected, it raises
        /// ExoidDisconnected if the cached flag was set and refreshes the device lists.
        /// </summary>
        private void DisconnectWatcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            try
            {
                if (!AllDevicesConnected)
                {
                    if (_allDevicesConnected)
                    {
                        _allDevicesConnected = false;
                        OnExoidDisconnected();
                    }

                    UpdateDeviceList();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Every catch block in the class ends up here. It only logs, so callers continue with
        /// default values and are not told that anything failed.
        /// </summary>
        private void HandleError(Exception exception)
        {
            _logger.LogError("Exoid Exception", exception);
        }

        /// <summary>
        /// Watches WMI Win32_DeviceChangeEvent with EventType 2, which is device arrival. Each
        /// event runs Watcher_EventArrived on a WMI callback thread.
        /// </summary>
        private void SetConnectionWatcher()
        {
            try
            {
                // EventType 2 is the arrival code of Win32_DeviceChangeEvent. Without the filter,
                // removals would also trigger a reconnect attempt.
                var query = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 2");
                _connectWatcher = new ManagementEventWatcher();
                _connectWatcher.EventArrived += Watcher_EventArrived;
                _connectWatcher.Query = query;
                _connectWatcher.Start();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Same pattern as SetConnectionWatcher, with EventType 3, which is device removal, and
        /// handled by DisconnectWatcher_EventArrived.
        /// </summary>
        private void SetDisconnectionWatcher()
        {
            try
            {
                _disconnectWatcher = new ManagementEventWatcher();
                var query = new WqlEventQuery("SELECT * FROM Win32_DeviceChangeEvent WHERE EventType = 3");
                _disconnectWatcher.EventArrived += DisconnectWatcher_EventArrived;
                _disconnectWatcher.Query = query;
                _disconnectWatcher.Start();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Re-lists the available devices for APS, Delta and VCA, skipping any device that is
        /// currently connected, and raises the matching list-updated event after each refresh.
        /// </summary>
        private void UpdateDeviceList()
        {
            try
            {
                if (!IsApsConnected)
                {
                    ApsPorts = Aps?.AvailableDevices(false, false);
                    OnApsDeviceListUpdated();
                }

                if (!IsDeltaConnected)
                {
                    DeltaPorts = Delta?.AvailableDevices(false, false);
                    OnDeltaDeviceListUpdated();
                }

                if (!IsVcaConnected)
                {
                    // The VCA step runs last, so an error here cannot undo the APS and Delta
                    // refreshes above.
                    Vca.UpdateDevices();
                    VcaPorts = Vca.Devices;

                    OnVcaDeviceListUpdated();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Reacts to any device arrival while the class is not fully connected. It refreshes the
        /// lists, tries to connect each missing device in the order VCA, Delta, APS, and restarts
        /// ConnectTimer so the combined state is checked again one second later.
        /// </summary>
        private void Watcher_EventArrived(object sender, EventArrivedEventArgs e)
        {
            try
            {
                // Reading AllDevicesConnected here also updates _allDevicesConnected before the
                // second test runs.
                if (!AllDevicesConnected || !_allDevicesConnected)
                {
                    UpdateDeviceList();

                    if (!_vca.IsConnected)
                    {
                        _vca.ConnectAvailableDevice();
                    }

                    if (!Delta.IsConnected)
                    {
                        AutoConnectDelta();
                    }

                    if (!Aps.IsConnected)
                    {
                        AutoConnectAps();
                    }

                    // The timer gives the new connections time to settle before ExoidConnected is
                    // raised.
                    ConnectTimer.Start();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        #endregion Main Exoid Settings

        #region Delta Stuff

        public bool DeltaAvailable => Delta != null;

        /// <summary>
        /// Dereferences Delta without a check. A firmware of major 1, minor 4 and build 12 is
        /// formatted as "1.4.12".
        /// </summary>
        public string DeltaFirmware => $"{Delta.FirmwareVer._major}.{Delta.FirmwareVer._minor}.{Delta.FirmwareVer._build}";

        public string DeltaPort => Settings.Default.DeltaPort;
        /// <summary>
        /// Position taken from code 10 Delta reports and scaled by one hundredth. SetupDelta resets
        /// it, and recordings store it as AppliedStretch.
        /// </summary>
        public float DeltaPosition { get; private set; }

        public bool IsDeltaConnected => Delta != null && Delta.IsConnected;

        public bool IsDeltaSimulated { get; private set; }

        private Delta Delta { get; set; }

        public event ExoidSerialDevice.Alert DeltaComsPortChanged;

        public event ExoidEvent DeltaConnected;

        public event ExoidEvent DeltaDisconnected;

        public event ExoidException DeltaException;

        public event ExoidEvent DeltaFirmwareReport;

        public event ExoidEvent DeltaPositionUpdated;

        public event ExoidSerialDevice.Message NewDeltaMessage;

        /// <summary>
        /// Delta counterpart of ConnectAps. It starts on the port, saves the port, requests
        /// firmware (answered by message code 22) and raises DeltaConnected. On an exception it
        /// logs the error, notifies DeltaException and returns false.
        /// </summary>
        public bool ConnectDelta(string port)
        {
            try
            {
                if (Delta != null && Delta.Start(port))
                {
                    Settings.Default.DeltaPort = port;
                    Settings.Default.Save();
                    Delta.ReportFirmware();
                    OnDeltaConnected();
                    return true;
                }

                return false;
            }
            catch (Exception crap)
            {
                HandleError(crap);
                OnDeltaException(crap);
                return false;
            }
        }

        /// <summary>
        /// Turns the halo to its error colour before stopping, since the colour command is sent
        /// through the Delta device and cannot be sent once it has stopped.
        /// </summary>
        public void DisconnectDelta()
        {
            try
            {
                SetHaloColorToError();
                Delta?.Stop();
                OnDeltaDisconnected();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Has no try/catch, so exceptions from Delta.GoTo reach the caller. When Delta is null the
        /// call does nothing.
        /// </summary>
        public void MoveTo(float val)
        {
            Delta?.GoTo(val);
        }

        /// <summary>
        /// The four status methods map device states onto the colour methods below: error to red,
        /// idle to white, running to purple and waiting for user input to blue.
        /// </summary>
        public void SetHaloColorToError()
        {
            SetHaloColorToRed();
        }

        public void SetHaloColorToIdle()
        {
            SetHaloColorToWhite();
        }

        public void SetHaloColorToRunning()
        {
            SetHaloColorToPurple();
        }

        public void SetHaloColorToUserInput()
        {
            SetHaloColorToBlue();
        }

        /// <summary>
        /// Each colour method sends fixed component values through Delta.SetHaloColor, so it does
        /// nothing when no Delta exists and logs any error from the device.
        /// </summary>
        public void SetHaloColorToGreen()
        {
            try
            {
                Delta?.SetHaloColor(0, 255, 0, 255);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void SetHaloColorToWhite()
        {
            try
            {
                Delta?.SetHaloColor(255, 255, 255, 255);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void SetHaloColorToRed()
        {
            try
            {
                Delta?.SetHaloColor(255, 0, 0, 255);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void SetHaloColorToPurple()
        {
            try
            {
                Delta?.SetHaloColor(200, 0, 255, 255);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void SetHaloColorToBlue()
        {
            try
            {
                Delta?.SetHaloColor(45, 54, 143, 255);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Delta counterpart of SimulateAps. If the requested mode is already active, nothing
        /// happens. Otherwise it disconnects the current instance if connected, ignoring errors,
        /// flips IsDeltaSimulated before SetupDelta reads it, and rebuilds.
        /// </summary>
        public void SimulateDelta(bool simulate)
        {
            try
            {
                if (simulate)
                {
                    if (IsDeltaSimulated)
                    {
                        return;
                    }

                    try
                    {
                        if (Delta?.IsConnected ?? false)
                        {
                            DisconnectDelta();
                        }
                    }
                    catch
                    {
                    }

                    IsDeltaSimulated = true;
                    SetupDelta();
                }
                else
                {
                    if (!IsDeltaSimulated)
                    {
                        return;
                    }

                    try
                    {
                        if (Delta?.IsConnected ?? false)
                        {
                            DisconnectDelta();
                        }
                    }
                    catch
                    {
                    }

                    IsDeltaSimulated = false;
                    SetupDelta();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnDeltaConnected()
        {
            try
            {
                DeltaConnected?.Invoke();

                CheckIfExoidConnected();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnDeltaDisconnected()
        {
            try
            {
                DeltaDisconnected?.Invoke();
                CheckIfExoidConnected();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnDeltaException(Exception crap)
        {
            try
            {
                DeltaException?.Invoke(crap);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnDeltaFirmwareReport()
        {
            try
            {
                DeltaFirmwareReport?.Invoke();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnDeltaPositionUpdated()
        {
            try
            {
                DeltaPositionUpdated?.Invoke();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnNewDeltaMessage(ExoidMessage message)
        {
            try
            {
                NewDeltaMessage?.Invoke(message);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Handles the Delta losing its port. It refreshes the lists, raises DeltaDisconnected and
        /// raises ExoidDisconnected if the cached flag was still set.
        /// </summary>
        private void _delta_ComPortsDisconnected(string port)
        {
            try
            {
                UpdateDeviceList();
                OnDeltaDisconnected();

                if (_allDevicesConnected)
                {
                    _allDevicesConnected = false;
                    OnExoidDisconnected();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Translates Delta messages sent to Target 3. Code 10 updates the position and code 22
        /// reports firmware. Other codes and targets are ignored.
        /// </summary>
        private void _delta_NewMessage(ExoidMessage message)
        {
            try
            {
                if (message.Target == 3)
                {
                    switch (message.Message)
                    {
                        case 10:
                            // Arg1 carries hundredths, so Arg1 4110 gives a position of 41.1.
                            DeltaPosition = (float)(message.Arg1 / 100.0);
                            // A simulated VCA is given the new position, so that its simulated
                            // output follows the Delta.
                            if (_vca is VcaSimulator simulator)
                            {
                                simulator.SetStretch(DeltaPosition);
                            }

                            OnDeltaPositionUpdated();
                            break;
                        case 22:
                            OnDeltaFirmwareReport();
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Connects Delta without any user input if it is not already connected. A simulator starts
        /// straight away; otherwise the saved COM port is preferred if it is listed, then the first
        /// listed port, the same rule AutoConnectAps uses.
        /// </summary>
        private void AutoConnectDelta()
        {
            try
            {
                if (Delta.IsConnected)
                {
                    return;
                }

                if (IsDeltaSimulated)
                {
                    // The simulator is started under a fixed name, not the saved port, and
                    // connection is announced before firmware is requested.
                    Delta.Start("simulated");
                    OnDeltaConnected();
                    Delta.ReportFirmware();
                }
                else
                {
                    if (Settings.Default.DeltaPort.StartsWith("COM") && (DeltaDevices?.Contains(Settings.Default.DeltaPort) ?? false))
                    {
                        ConnectDelta(Settings.Default.DeltaPort);
                    }
                    else if (DeltaDevices?.Count > 0)
                    {
                        ConnectDelta(DeltaDevices[0]);
                    }
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Builds a fresh Delta or DeltaSimulator as chosen by IsDeltaSimulated, resets the
        /// position, wires handlers, lists ports and auto-connects, in the same order as SetupAps
        /// for the same reasons.
        /// </summary>
        private void SetupDelta()
        {
            try
            {
                var aLog = new Logger(_logger.LoggerApp, false);
                Delta = IsDeltaSimulated
                    ? (Delta)new DeltaSimulator(aLog)
                    : new Delta(aLog);
                // The position is reset to a fixed starting value and keeps it until the first
                // code 10 report arrives.
                DeltaPosition = 41.1f;

                SetupDeltaEventHandlers();
                DeltaPorts = Delta?.AvailableDevices(false, false);
                OnDeltaDeviceListUpdated();

                AutoConnectDelta();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void SetupDeltaEventHandlers()
        {
            try
            {
                Delta.NewMessage += _delta_NewMessage;
                Delta.ComPortsDisconnected += _delta_ComPortsDisconnected;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        #endregion Delta Stuff

        #region ZMQ Stuff

        public bool UseZmq { get; set; }

        public event IntParameterUpdated SampleRateUpdated;

        /// <summary>
        /// Starts the background command thread only when UseZmq is true. It sets _processCommands
        /// first, so the thread's loop does not end as soon as it starts.
        /// </summary>
        public void InitialiseZmq()
        {
            if (!UseZmq) return;
            _processCommands = true;
            _commandThread = new Thread(CommandThread) { IsBackground = true };
            _commandThread.Start();
        }

        protected virtual void OnSampleRateUpdated(int val)
        {
            SampleRateUpdated?.Invoke(val);
        }

        /// <summary>
        /// The @ prefix in a NetMQ address means bind. The response socket is bound on all
        /// interfaces at port 5555 and held open while the loop repeats on _processCommands; the
        /// using block closes it once the flag is cleared.
        /// </summary>
        private void CommandThread()
        {
            using (new ResponseSocket("@tcp://*:5555"))
            {
                do
                {
                } while (_processCommands);
            }
        }

        /// <summary>
        /// Binds a publisher socket on all interfaces at port 12345 and keeps it open while
        /// _continueBroadcastingTrace stays true. Disposing it on exit releases the port.
        /// </summary>
        private void TraceThread()
        {
            using (var publisher = new PublisherSocket())
            {
                // Limits the number of messages queued per subscriber to 1000, beyond which a
                // ZeroMQ publisher drops further messages rather than blocking.
                publisher.Options.SendHighWatermark = 1000;
                publisher.Bind("tcp://*:12345");

                do
                {
                }
                while (_continueBroadcastingTrace);
            }
        }

        #endregion ZMQ Stuff

        #region SignalProcessor Stuff

        /// <summary>
        /// These pass-through members use _signalProcessor without null checks, so they throw if
        /// SetupSignalProcessor failed.
        /// </summary>
        public double BlockadeAnalysisDuration => _signalProcessor.Blockades.Duration;

        public int BlockadeCount => _signalProcessor.Blockades.Count;

        public Histogram BlockadeHistogram => _signalProcessor.Blockades.Histogram;

        public double BlockadeRate => _signalProcessor.Blockades.Rate;

        /// <summary>
        /// Together with IsDecimating, this decides what DataSampleRate reports.
        /// </summary>
        public int DecimationCutoff
        {
            get => _signalProcessor.DecimationCutoff;
            set => _signalProcessor.DecimationCutoff = value;
        }

        public bool IsDecimating
        {
            get => _signalProcessor.IsDecimating;
            set => _signalProcessor.IsDecimating = value;
        }

        public event SignalProcessor.Processing.SignalProcessor.NewBlockade OnNewBlockade;

        public void PauseBlockadeAnalysis()
        {
            try
            {
                _signalProcessor.Blockades.Pause();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Turns blockade analysis on, passing the caller's reset flag on to AnalyseBlockades, and
        /// then starts the blockade collection.
        /// </summary>
        public void ResetBlockades(bool resetBlockadeTime)
        {
            try
            {
                _signalProcessor.AnalyseBlockades(true, resetBlockadeTime);
                _signalProcessor.Blockades.Start();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void ResetSignalProcessor(bool resetBlockadeTime)
        {
            try
            {
                _signalProcessor.Reset(resetBlockadeTime);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Same AnalyseBlockades call as ResetBlockades, but followed by Resume rather than Start
        /// on the blockade collection.
        /// </summary>
        public void ResumeBlockadeAnalysis(bool resetBlockadeTime)
        {
            try
            {
                _signalProcessor.AnalyseBlockades(true, resetBlockadeTime);
                _signalProcessor.Blockades.Resume();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        public void StopBlockadeAnalysis()
        {
            try
            {
                // Turns analysis off, always passing true for the reset flag.
                _signalProcessor.AnalyseBlockades(false, true);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnOnNewBlockade(Blockade blockade)
        {
            try
            {
                OnNewBlockade?.Invoke(blockade);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Only forwards processed data while _broadcastVcaData is set, so listeners of VcaNewData
        /// receive nothing outside StartVcaSampling and StopVcaSampling.
        /// </summary>
        private void _signalProcessor_NewData(float[][] data)
        {
            try
            {
                if (_broadcastVcaData)
                {
                    OnVcaData(data);
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void _signalProcessor_OnNewBlockade(Blockade blockade)
        {
            try
            {
                OnOnNewBlockade(blockade);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Creates the processor and subscribes to its blockade and data events. Every VCA sample
        /// reaches it through _vca_NewData, and results come back through the two handlers above.
        /// </summary>
        private void SetupSignalProcessor()
        {
            try
            {
                _signalProcessor = new SignalProcessor.Processing.SignalProcessor(_logger.LoggerApp);
                _signalProcessor.Blockades.OnNewBlockade += _signalProcessor_OnNewBlockade;
                _signalProcessor.NewData += _signalProcessor_NewData;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        #endregion SignalProcessor Stuff

        #region VCA Stuff

        public bool IsVcaAvailable => _vca != null;

        public bool IsVcaConnected => _vca != null && _vca.IsConnected;

        /// <summary>
        /// Reads Vca without a null check, so this throws when no VCA device exists.
        /// </summary>
        public bool IsVcaSampling => Vca.IsSampling;

        public bool IsVcaSimulated { get; private set; }

        /// <summary>
        /// Returns int.MinValue when there is no device or the read fails. Callers can tell that
        /// from a real value.
        /// </summary>
        public int VcaBackgroundCurrent
        {
            get
            {
                try
                {
                    return _vca?.BackgroundCurrent ?? int.MinValue;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                    return int.MinValue;
                }
            }
            set
            {
                try
                {
                    if (_vca != null)
                    {
                        _vca.BackgroundCurrent = value;
                    }
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
            }
        }

        public int VcaBackgroundCurrentRange
        {
            get
            {
                try
                {
                    return _vca?.BackgroundCurrentRange ?? int.MinValue;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                    return int.MinValue;
                }
            }
            // This setter has no try/catch, so an exception from the device reaches the caller.
            set
            {
                if (_vca != null)
                {
                    _vca.BackgroundCurrentRange = value;
                }
            }
        }

        public int VcaBackgroundSampleRate
        {
            get
            {
                try
                {
                    return _vca?.BackgroundSampleRate ?? int.MinValue;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                    return int.MinValue;
                }
            }
            set
            {
                try
                {
                    if (_vca != null)
                    {
                        _vca.BackgroundSampleRate = value;
                    }
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
            }
        }

        public int VcaClampVoltage
        {
            get
            {
                try
                {
                    // Has no null check. A missing device throws, and the catch turns that into
                    // int.MinValue.
                    return _vca.ClampVoltage;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                    return int.MinValue;
                }
            }
            set
            {
                try
                {
                    _vca.ClampVoltage = value;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
            }
        }

        public VcaCalibration VcaDeviceCalibration
        {
            get
            {
                try
                {
                    return _vca?.DeviceCalibration;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                    return null;
                }
            }
            set
            {
                try
                {
                    if (_vca != null)
                    {
                        _vca.DeviceCalibration = value;
                    }
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
            }
        }

        public uint VcaDeviceIndex
        {
            get
            {
                try
                {
                    return _vca.DeviceIndex;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                    // uint.MinValue is 0, so a failed read cannot be told apart from device index
                    // 0.
                    return uint.MinValue;
                }
            }
            set
            {
                try
                {
                    _vca.DeviceIndex = value;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
            }
        }

        public string VcaDeviceName
        {
            get
            {
                try
                {
                    return _vca.DeviceName;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                    // Returns an empty string if the device is missing or the read fails.
                    return "";
                }
            }
            set
            {
                try
                {
                    _vca.DeviceName = value;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
            }
        }

        /// <summary>
        /// Asks the device to re-list on every read, so repeated reads cost a new scan each time.
        /// Returns null when there is no device or the scan fails.
        /// </summary>
        public List<string> VcaDevices
        {
            get
            {
                try
                {
                    if (_vca == null) return null;
                    _vca.UpdateDevices();
                    return _vca.Devices;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                    return null;
                }
            }
        }

        public int VcaSampleRate
        {
            get
            {
                try
                {
                    return _vca?.SampleRate ?? 0;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                    return 0;
                }
            }
            set
            {
                try
                {
                    if (_vca != null)
                    {
                        _vca.SampleRate = value;
                    }

                    // SampleRateUpdated is raised even when no device exists to take the value.
                    OnSampleRateUpdated(value);
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
            }
        }

        public int VcaSignalCurrentRange
        {
            get
            {
                try
                {
                    return _vca?.SignalCurrentRange ?? int.MinValue;
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                    return int.MinValue;
                }
            }
            set
            {
                try
                {
                    if (_vca != null)
                    {
                        _vca.SignalCurrentRange = value;
                    }
                }
                catch (Exception ex)
                {
                    HandleError(ex);
                }
            }
        }

        public event VcaEvent SamplingStarted;
        public event VcaEvent SamplingStopped;

        public event VcaEvent VcaAvailable;

        public event VcaEvent VcaConnected;

        public event VcaEvent VcaDisconnected;

        public event VcaResult VcaFirmwareEvent;

        public event VcaResult VcaMessage;

        public event VcaDataEvent VcaNewData;

        public void ConnectAvailableVca()
        {
            try
            {
                _vca?.ConnectAvailableDevice();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Stops device sampling only. The processor and _broadcastVcaData are left as they are,
        /// and no SamplingStopped event is raised.
        /// </summary>
        public void PauseVcaSampling()
        {
            try
            {
                Vca.StopSampling();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Restarts device sampling and then resets the processor with resetBlockadeTime false, so
        /// analysis starts over without resetting the blockade time.
        /// </summary>
        public void ResumeVcaSampling()
        {
            try
            {
                Vca.StartSampling(1, false, "");
                _signalProcessor.Reset(false);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Swaps the VCA between real hardware and the simulator. If the requested mode is already
        /// active, nothing happens; otherwise it disconnects, flips the flag and rebuilds through
        /// SetupVca. The numbered log lines trace how far the switch got.
        /// </summary>
        public void SimulateVca(bool simulate, PoreTypes pore)
        {
            try
            {
                _logger.Log($"Exoid SimulateVca 1");
                if (simulate == IsVcaSimulated)
                {
                    return;
                }

                _logger.Log($"Exoid SimulateVca 2");
                VcaDisconnect();
                _logger.Log($"Exoid SimulateVca 3");
                IsVcaSimulated = simulate;
                _logger.Log($"Exoid SimulateVca 4");
                SetupVca();
                _logger.Log($"Exoid SimulateVca 5");

                // The simulator is given the chosen pore class, the Aps object's own
                // TargetPressure rather than this class's TargetPressure, the current Delta
                // position and a bias of zero. If Aps is null, this throws after the swap is
                // already done.
                if (IsVcaSimulated)
                {
                    ((VcaSimulator)_vca).SetNanoporeClass(pore);
                    ((VcaSimulator)_vca).SetPressure(Aps.TargetPressure);
                    ((VcaSimulator)_vca).SetStretch(DeltaPosition);
                    ((VcaSimulator)_vca).SetBias(0);
                }
                _logger.Log($"Exoid SimulateVca 6");
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Turns on data forwarding before sampling starts, so the first batch reaches VcaNewData.
        /// Then it starts the processor at the device rate and raises SamplingStarted.
        /// </summary>
        public void StartVcaSampling()
        {
            try
            {
                _broadcastVcaData = true;
                Vca.StartSampling(1, false, "");
                // The processor expects the device rate multiplied by 1000. For example,
                // SampleRate 10 starts it at 10000.
                _signalProcessor.Start(_vca.SampleRate * 1000);
                OnStartSampling();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Clears forwarding first, so no samples reach listeners while sampling shuts down. It
        /// then stops the device and the processor and raises SamplingStopped.
        /// </summary>
        public void StopVcaSampling()
        {
            try
            {
                _broadcastVcaData = false;
                Vca.StopSampling();
                _signalProcessor?.Stop();
                OnStopSampling();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Uses the port argument as the device name and connects. Returns false when there is no
        /// device or an exception occurs.
        /// </summary>
        public bool VcaConnect(string port)
        {
            try
            {
                if (_vca != null)
                {
                    _vca.DeviceName = port;
                    return _vca.Connect();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }

            return false;
        }

        public void VcaDisconnect()
        {
            try
            {
                _vca?.Disconnect();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnStartSampling()
        {
            try
            {
                SamplingStarted?.Invoke();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        protected virtual void OnStopSampling()
        {
            try
            {
                SamplingStopped?.Invoke();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Every connect, including reconnects, stops sampling first. The device therefore starts
        /// idle, and SamplingStopped is raised before VcaConnected.
        /// </summary>
        private void _vca_Connected(string str)
        {
            try
            {
                StopVcaSampling();
                OnVcaConnected();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Handles VCA disconnection. It refreshes the lists, raises VcaDisconnected and, if the
        /// cached flag was set, raises ExoidDisconnected.
        /// </summary>
        private void _vca_Disconnected()
        {
            try
            {
                UpdateDeviceList();
                OnVcaDisconnected();

                if (_allDevicesConnected)
                {
                    _allDevicesConnected = false;
                    OnExoidDisconnected();
                }
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void _vca_FirmwareEvent(string str)
        {
            try
            {
                // The string is cached before listeners run; the StartRecording overloads read it
                // later.
                _firmwareVersion = str;
                OnVcaFirmwareEvent(str);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void _vca_Message(string str)
        {
            try
            {
                OnVcaMessage(str);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void _vca_NewData(float[][] data)
        {
            try
            {
                // Only the first array, data[0], is passed to the processor. Any further arrays in
                // the batch are dropped here.
                _signalProcessor.ProcessData(data[0]);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void OnVcaAvailable()
        {
            try
            {
                VcaAvailable?.Invoke();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void OnVcaConnected()
        {
            try
            {
                VcaConnected?.Invoke();
                CheckIfExoidConnected();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void OnVcaData(float[][] data)
        {
            try
            {
                VcaNewData?.Invoke(data);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void OnVcaDisconnected()
        {
            try
            {
                VcaDisconnected?.Invoke();
                CheckIfExoidConnected();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void OnVcaFirmwareEvent(string str)
        {
            try
            {
                VcaFirmwareEvent?.Invoke(str);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void OnVcaMessage(string str)
        {
            try
            {
                VcaMessage?.Invoke(str);
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        /// <summary>
        /// Disconnects any existing device, creates a VcaSimulator or VcaControl as IsVcaSimulated
        /// says, wires its events and tries to connect the first available device. Handlers on the
        /// previous instance are not removed here.
        /// </summary>
        private void SetupVca()
        {
            try
            {
                if (_vca != null)
                {
                    VcaDisconnect();
                }

                if (IsVcaSimulated)
                {
                    _vca = new VcaSimulator(_logger);
                }
                else
                {
                    _vca = new VcaControl(_logger);
                }

                SetVcaEventHandlers();
                ConnectAvailableVca();
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        private void SetVcaEventHandlers()
        {
            try
            {
                // Connect and disconnect notifications come from the device's VcaThread, while
                // firmware, messages and data come from the device object itself.
                _vca.VcaThread.Connected += _vca_Connected;
                _vca.VcaThread.Disconnected += _vca_Disconnected;
                _vca.FirmwareEvent += _vca_FirmwareEvent;
                _vca.Message += _vca_Message;
                _vca.NewData += _vca_NewData;
            }
            catch (Exception ex)
            {
                HandleError(ex);
            }
        }

        #endregion VCA Stuff
    }
}
