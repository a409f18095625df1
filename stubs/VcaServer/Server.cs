// Stand-in for the VCA server program (not in the tree), the peer of VCA.ZMQ.VcaZmq: answers the
// VcaServerCommands on VcaZmq.CommandUrl from the state it was given (settings, calibration,
// connected, sampling) and, while sampling, publishes VcaServerMessages on VcaZmq.MessageUrl and
// float32 trace frames on VcaZmq.TraceUrl: the current of a 10 MOhm pore at the clamp voltage,
// with a little noise. It drives no amplifier.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.Json;
using NetMQ;
using NetMQ.Sockets;
using VCA;
using VCA.ZMQ;
using static VCA.ZMQ.VcaServerCommand;

namespace VcaServer
{
    public class Server
    {
        public const string DeviceName = "VCA server stand-in";

        private VcaSettings _settings = VcaSettings.DefaultSettings();
        private VcaCalibration _calibration = new VcaCalibration();
        private bool _connected;
        private bool _sampling;
        private long _samplesSent;
        private readonly Stopwatch _clock = new Stopwatch();
        private readonly Random _random = new Random();
        private volatile bool _running = true;

        public void Stop() => _running = false;

        /// <summary>
        /// Serves until Stop: answers each command as it comes and sends the samples due since
        /// sampling started at the sample rate (kHz).
        /// </summary>
        public void Run()
        {
            using (var commands = new ResponseSocket())
            using (var messages = new PublisherSocket())
            using (var trace = new PublisherSocket())
            {
                commands.Bind(VcaZmq.CommandUrl);
                messages.Bind(VcaZmq.MessageUrl);
                trace.Bind(VcaZmq.TraceUrl);
                while (_running)
                {
                    if (commands.TryReceiveFrameBytes(TimeSpan.FromMilliseconds(10), out var request))
                    {
                        var command = Deserialize<VcaServerCommand>(request);
                        var reply = new VcaServerCommand { Command = command.Command, ArgumentBytes = Answer(command, messages) };
                        commands.SendFrame(Serialize(reply));
                    }

                    var due = (long)(_clock.Elapsed.TotalSeconds * _settings.SampleRate.GetValueOrDefault() * 1000) - _samplesSent;
                    if (_sampling && due > 0)
                    {
                        var frame = new float[due];
                        for (var i = 0; i < due; i++)
                        {
                            frame[i] = _settings.ClampVoltage.GetValueOrDefault() / 10f + (float)(_random.NextDouble() - 0.5) * 0.1f;
                        }
                        var bytes = new byte[frame.Length * sizeof(float)];
                        Buffer.BlockCopy(frame, 0, bytes, 0, bytes.Length);
                        trace.SendFrame(bytes);
                        _samplesSent += due;
                    }
                }
            }
        }

        private byte[] Answer(VcaServerCommand command, PublisherSocket messages)
        {
            var value = command.ArgumentBytes?.Length >= 4 ? BitConverter.ToInt32(command.ArgumentBytes, 0) : 0;
            switch (command.Command)
            {
                case CommandType.AvailableDeviceCount:
                    return BitConverter.GetBytes(1);
                case CommandType.Connect:
                case CommandType.ConnectAvailableDevice:
                    _connected = true;
                    Publish(messages, VcaServerMessage.MessageType.VcaConnected, DeviceName);
                    return new byte[] { 1 };
                case CommandType.Disconnect:
                    _connected = _sampling = false;
                    Publish(messages, VcaServerMessage.MessageType.VcaDisconnected, DeviceName);
                    break;
                case CommandType.IsConnected:
                    return new[] { (byte)(_connected ? 1 : 0) };
                case CommandType.IsSampling:
                    return new[] { (byte)(_sampling ? 1 : 0) };
                case CommandType.GetClampVoltage:
                    return BitConverter.GetBytes(_settings.ClampVoltage.GetValueOrDefault());
                case CommandType.SetClampVoltage:
                    _settings.ClampVoltage = value;
                    break;
                case CommandType.GetBackgroundCurrent:
                    return BitConverter.GetBytes(_settings.BackgroundCurrValue.GetValueOrDefault());
                case CommandType.SetBackgroundCurrent:
                    _settings.BackgroundCurrValue = value;
                    break;
                case CommandType.GetBackgroundCurrentRange:
                    return BitConverter.GetBytes(_settings.BackgroundCurrRange.GetValueOrDefault());
                case CommandType.SetBackgroundCurrentRange:
                    _settings.BackgroundCurrRange = value;
                    break;
                case CommandType.GetBackgroundSampleRate:
                    return BitConverter.GetBytes(_settings.BackgroundSampleRate.GetValueOrDefault());
                case CommandType.SetBackgroundSampleRate:
                    _settings.BackgroundSampleRate = value;
                    break;
                case CommandType.GetSignalCurrentRange:
                    return BitConverter.GetBytes(_settings.SignalCurrRange.GetValueOrDefault());
                case CommandType.SetSignalCurrentRange:
                    _settings.SignalCurrRange = value;
                    break;
                case CommandType.GetSampleRate:
                    return BitConverter.GetBytes(_settings.SampleRate.GetValueOrDefault());
                case CommandType.SetSampleRate:
                    _settings.SampleRate = value;
                    break;
                case CommandType.GetDeviceSettings:
                    return Serialize(_settings);
                case CommandType.SetDeviceSettings:
                    _settings = Deserialize<VcaSettings>(command.ArgumentBytes);
                    break;
                case CommandType.GetDeviceCalibration:
                    return Serialize(_calibration);
                case CommandType.SetDeviceCalibration:
                    _calibration = Deserialize<VcaCalibration>(command.ArgumentBytes);
                    break;
                case CommandType.ListUnopenDevices:
                    return Encoding.Unicode.GetBytes(JsonSerializer.Serialize(_connected ? new string[0] : new[] { DeviceName }));
                case CommandType.UpdateDevices:
                    return Encoding.Unicode.GetBytes(JsonSerializer.Serialize(new[] { DeviceName }));
                case CommandType.StartSampling:
                    _sampling = _connected;
                    _samplesSent = 0;
                    _clock.Restart();
                    Publish(messages, VcaServerMessage.MessageType.VcaMessage, _sampling ? "Sampling started" : "Not connected");
                    break;
                case CommandType.StopSampling:
                    _sampling = false;
                    Publish(messages, VcaServerMessage.MessageType.VcaMessage, "Sampling stopped");
                    break;
                case CommandType.RequestFirmwareVersion:
                    Publish(messages, VcaServerMessage.MessageType.VcaFirmware, "1.0");
                    break;
            }
            return null;
        }

        private static void Publish(PublisherSocket messages, VcaServerMessage.MessageType type, string text)
        {
            messages.SendFrame(Serialize(new VcaServerMessage(type, text)));
        }

        private static byte[] Serialize<T>(T value)
        {
            using (var stream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(stream, value);
                return stream.ToArray();
            }
        }

        private static T Deserialize<T>(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes ?? new byte[0]))
            {
                return ProtoBuf.Serializer.Deserialize<T>(stream);
            }
        }
    }
}
