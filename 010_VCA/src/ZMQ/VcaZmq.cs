/*
 * Implements the device interface as a client of a local server over three ZeroMQ endpoints:
 * request/reply for commands, and two publish channels for status messages and trace samples.
 * Every property and command method builds a VcaServerCommand, passes it to SendCommand and
 * decodes the reply bytes: integers with BitConverter, settings and calibration as protobuf, lists
 * as UTF-16 JSON. The constructor starts two background threads that subscribe to the publish
 * channels and turn what arrives into base-class events. Close only clears the two flags those
 * loops poll.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Threading;
using NetMQ;
using NetMQ.Sockets;
using ProtoBuf;
// ReSharper disable UnusedMember.Global

namespace VCA.ZMQ
{
    public class VcaZmq : VcaDevice
    {
        private bool _listenForMessages;
        private bool _listenForTrace;

        private Thread _listenThread;
        private Thread _traceThread;
        
        /// <summary>
        /// These are static, so a change applies to every instance. CommandUrl is read on each
        /// command, while the two listener URLs are read only when their threads connect during
        /// construction, so later changes to them reach only instances built afterwards.
        /// </summary>
        public static string CommandUrl = "tcp://127.0.0.1:6667";
        public static string MessageUrl = "tcp://127.0.0.1:6666";
        public static string TraceUrl = "tcp://127.0.0.1:6668";


        /// <summary>
        /// Each read sends a command to the server synchronously, so with no server running it
        /// blocks for the full retry time in SendCommand.
        /// </summary>
        public override VcaConnectState ConnectState => 
            IsConnected ? VcaConnectState.Connected : VcaConnectState.Disconnected;

        public override VcaSamplingState SamplingState => IsSampling ? VcaSamplingState.Sampling : VcaSamplingState.Idle;

        public override int AvailableDeviceCount
        {
            get
            {
                var command = new VcaServerCommand { Command = VcaServerCommand.CommandType.AvailableDeviceCount };
                var result = SendCommand(command);
                // Reads the first four reply bytes in machine byte order. For example, bytes 10 00
                // 00 00 give 16 on a little-endian machine. When there is no reply, ArgumentBytes
                // is null and ToInt32 throws.
                var count = BitConverter.ToInt32(result.ArgumentBytes, 0);
                return count;
            }
        }

        public override int BackgroundCurrent
        {
            get
            {
                var command = new VcaServerCommand { Command = VcaServerCommand.CommandType.GetBackgroundCurrent };
                var result = SendCommand(command);
                var current = BitConverter.ToInt32(result.ArgumentBytes, 0);
                return current;
            }
            set
            {
                // Encodes the value with BitConverter.GetBytes, the same four-byte layout the
                // getter decodes. The reply is not read, so the caller gets no sign of whether the
                // server applied the value.
                var command = new VcaServerCommand
                { 
                    Command = VcaServerCommand.CommandType.SetBackgroundCurrent,
                    ArgumentBytes = BitConverter.GetBytes(value)
                };
                SendCommand(command);
            }
        }

        public override int BackgroundCurrentRange
        {
            get
            {
                var command = new VcaServerCommand { Command = VcaServerCommand.CommandType.GetBackgroundCurrentRange };
                var result = SendCommand(command);
                var backgroundCurrentRange = BitConverter.ToInt32(result.ArgumentBytes, 0);
                return backgroundCurrentRange;
            }
            set
            {
                var command = new VcaServerCommand
                {
                    Command = VcaServerCommand.CommandType.SetBackgroundCurrentRange,
                    ArgumentBytes = BitConverter.GetBytes(value)
                };
                SendCommand(command);
            }
        }

        public override int BackgroundSampleRate
        {
            get
            {
                var command = new VcaServerCommand { Command = VcaServerCommand.CommandType.GetBackgroundSampleRate };
                var result = SendCommand(command);
                var sampleRate = BitConverter.ToInt32(result.ArgumentBytes, 0);
                return sampleRate;
            }
            set
            {
                var command = new VcaServerCommand
                {
                    Command = VcaServerCommand.CommandType.SetBackgroundSampleRate,
                    ArgumentBytes = BitConverter.GetBytes(value)
                };
                SendCommand(command);
            }
        }

        public override int ClampVoltage
        {
            get
            {
                var command = new VcaServerCommand { Command = VcaServerCommand.CommandType.GetClampVoltage };
                var result = SendCommand(command);
                var clampVoltage = BitConverter.ToInt32(result.ArgumentBytes, 0);
                return clampVoltage;
            }
            set
            {
                var command = new VcaServerCommand
                {
                    Command = VcaServerCommand.CommandType.SetClampVoltage,
                    ArgumentBytes = BitConverter.GetBytes(value)
                };
                SendCommand(command);
            }
        }

        public override VcaCalibration DeviceCalibration
        {
            get
            {
                var command = new VcaServerCommand
                { Command = VcaServerCommand.CommandType.GetDeviceCalibration };
                var result = SendCommand(command);
                VcaCalibration cal;
                // Decodes the reply as protobuf, the same encoding the setter sends.
                using (var ms = new MemoryStream(result.ArgumentBytes))
                {
                    cal = ProtoBuf.Serializer.Deserialize<VcaCalibration>(ms);
                }
                return cal;
            }
            set
            {
                using (var ms = new MemoryStream())
                {
                    // Serialized with protobuf so the server and the getter can decode it
                    // symmetrically.
                    ProtoBuf.Serializer.Serialize(ms, value);
                    var command = new VcaServerCommand
                    {
                        Command = VcaServerCommand.CommandType.SetDeviceCalibration,
                        ArgumentBytes = ms.ToArray()
                    };
                    SendCommand(command);
                }
            }
        }
        /// <summary>
        /// Unlike the other device properties this is not an override, so it can be reached only
        /// through a VcaZmq reference.
        /// </summary>
        public VcaSettings DeviceSettings
        {
            get
            {
                var command = new VcaServerCommand { Command = VcaServerCommand.CommandType.GetDeviceSettings };
                var result = SendCommand(command);
                VcaSettings settings;
                using (var ms = new MemoryStream(result.ArgumentBytes))
                {
                    settings = ProtoBuf.Serializer.Deserialize<VcaSettings>(ms);
                }
                return settings;
            }
            set
            {
                using (var ms = new MemoryStream())
                {
                    ProtoBuf.Serializer.Serialize(ms, value);
                    var command = new VcaServerCommand
                    {
                        Command = VcaServerCommand.CommandType.SetDeviceSettings,
                        ArgumentBytes = ms.ToArray()
                    };
                    SendCommand(command);
                }
            }
        }

        public override bool IsConnected
        {
            get
            {
                var command = new VcaServerCommand { Command = VcaServerCommand.CommandType.IsConnected };
                var result = SendCommand(command);
                // True only when the first reply byte is 1. A missing reply or any other byte
                // reads as false, so an absent server looks like a disconnected device.
                var isConnected = result.ArgumentBytes != null && result.ArgumentBytes.Length > 0 && result.ArgumentBytes[0] == 1;
                return isConnected;
            }
        }

        public override bool IsSampling
        {
            get
            {
                var command = new VcaServerCommand { Command = VcaServerCommand.CommandType.IsSampling };
                var result = SendCommand(command);
                var isConnected = result.ArgumentBytes != null && result.ArgumentBytes.Length > 0 && result.ArgumentBytes[0] == 1;
                return isConnected;
            }

            // Empty, so assignments through the base class have no effect; the value always comes
            // from the server.
            protected set
            {
                
            }
        }

        public override int SampleRate
        {
            get
            {
                var command = new VcaServerCommand { Command = VcaServerCommand.CommandType.GetSampleRate };
                var result = SendCommand(command);
                var sampleRate = BitConverter.ToInt32(result.ArgumentBytes, 0);
                return sampleRate;
            }
            set
            {
                var command = new VcaServerCommand
                {
                    Command = VcaServerCommand.CommandType.SetSampleRate,
                    ArgumentBytes = BitConverter.GetBytes(value)
                };
                SendCommand(command);
            }
        }

        public override int SignalCurrentRange
        {
            get
            {
                var command = new VcaServerCommand { Command = VcaServerCommand.CommandType.GetSignalCurrentRange };
                var result = SendCommand(command);
                var signalCurrentRange = BitConverter.ToInt32(result.ArgumentBytes, 0);
                return signalCurrentRange;
            }
            set
            {
                var command = new VcaServerCommand
                {
                    Command = VcaServerCommand.CommandType.SetSignalCurrentRange,
                    ArgumentBytes = BitConverter.GetBytes(value)
                };
                SendCommand(command);
            }
        }

        public VcaZmq()
        {
            SetZmqSockets();
        }

        /// <summary>
        /// Does not join the listener threads, so they can still raise events after this returns.
        /// </summary>
        public void Close()
        {
            CloseZmqSockets();
        }

        public override bool Connect()
        {
            var command = new VcaServerCommand { Command = VcaServerCommand.CommandType.Connect };
            var result = SendCommand(command);
            // Returns false when the server gives no reply, because the NoResponse result has no bytes.
            return result.ArgumentBytes != null && result.ArgumentBytes.Length > 0 && result.ArgumentBytes[0] == 1;
        }

        public override void ConnectAvailableDevice()
        {
            var command = new VcaServerCommand { Command = VcaServerCommand.CommandType.ConnectAvailableDevice };
            // The reply is not read; DeviceName changes only when a VcaConnected message arrives
            // in ListenForMessages.
            SendCommand(command);
        }

        public override void Disconnect()
        {
            var command = new VcaServerCommand { Command = VcaServerCommand.CommandType.Disconnect };
            SendCommand(command);
        }
        public override List<object> ListUnopenDevices(uint flags)
        {
            var command = new VcaServerCommand
            {
                Command = VcaServerCommand.CommandType.ListUnopenDevices,
                ArgumentBytes = BitConverter.GetBytes(flags)
            };
            var result = SendCommand(command);
            // The reply is a UTF-16 JSON array. Deserialized into List<object>, each element comes
            // back as a JsonElement rather than a typed value.
            var list = JsonSerializer.Deserialize<List<object>>(Encoding.Unicode.GetString(result.ArgumentBytes));
            return list;
        }

        public override void Purge()
        {
            var command = new VcaServerCommand
            {
                Command = VcaServerCommand.CommandType.Purge
            };
            SendCommand(command);
        }

        public override void RequestFirmwareVersion()
        {
            var command = new VcaServerCommand
            {
                Command = VcaServerCommand.CommandType.RequestFirmwareVersion
            };
            SendCommand(command);
        }

        public override void StartSampling(int mode, bool otf, string dataFilePrefix = "")
        {
            var command = new VcaServerCommand
            {
                Command = VcaServerCommand.CommandType.StartSampling
            };
            SendCommand(command);
        }
        public override bool StopSampling()
        {
            var command = new VcaServerCommand
            {
                Command = VcaServerCommand.CommandType.StopSampling
            };
            SendCommand(command);
            return true;
        }

        public override void UpdateDevices()
        {
            var command = new VcaServerCommand
            {
                Command = VcaServerCommand.CommandType.UpdateDevices
            };
            var result = SendCommand(command);
            // Replaces the base-class _deviceList with the string array decoded from the UTF-16
            // JSON reply. A missing reply leaves null bytes, and GetString throws on them.
            _deviceList = JsonSerializer.Deserialize<List<string>>(Encoding.Unicode.GetString(result.ArgumentBytes));
        }

        /// <summary>
        /// Runs on the background thread the constructor starts. It subscribes to every topic and
        /// dispatches each published message by its type to the matching event until the flag is
        /// cleared.
        /// </summary>
        public void ListenForMessages()
        {
            _listenForMessages = true;
            using (var subSocket = new SubscriberSocket())
            {
                // Caps queued incoming messages at 1000; beyond that, ZeroMQ drops new
                // publications for this subscriber.
                subSocket.Options.ReceiveHighWatermark = 1000;
                subSocket.Connect(MessageUrl);
                // An empty prefix matches every topic, so nothing is filtered out.
                subSocket.Subscribe("");
                Console.WriteLine("Subscriber socket connecting...");
                while (_listenForMessages)
                {
                    // The 4 is only a frame-capacity hint. Only the first frame is decoded, and
                    // any further frames are ignored.
                    var message = subSocket.ReceiveMultipartMessage(4).First;
                    VcaServerMessage result;
                    using (var ms = new MemoryStream(message.Buffer))
                    {
                        result = ProtoBuf.Serializer.Deserialize<VcaServerMessage>(ms);
                    }

                    switch (result.Type)
                    {
                        case VcaServerMessage.MessageType.VcaConnected:
                            // DeviceName is set before the event is raised, so handlers already
                            // see the new name.
                            DeviceName = Encoding.ASCII.GetString(result.Message);
                            ThreadSafe.InvokeConnected(DeviceName);
                            break;
                        case VcaServerMessage.MessageType.VcaDisconnected:
                            ThreadSafe.InvokeDisconnected();
                            break;
                        case VcaServerMessage.MessageType.VcaFirmware:
                            // Firmware text and general messages are decoded as ASCII, matching
                            // the VcaServerMessage string constructor.
                            OnFirmwareEvent(Encoding.ASCII.GetString(result.Message));
                            break;
                        case VcaServerMessage.MessageType.VcaMessage:
                            OnMessage(Encoding.ASCII.GetString(result.Message));
                            break;
                    }
                }
            }
        }

        public void ListenForTrace()
        {
            // Runs on its own background thread and blocks in each receive, so a flag change takes
            // effect only after the next frame arrives.
            _listenForTrace = true;
            using (var subSocket = new SubscriberSocket())
            {
                subSocket.Options.ReceiveHighWatermark = 1000;
                subSocket.Connect(TraceUrl);
                subSocket.Subscribe("");
                Console.WriteLine("Trace socket connecting...");
                // Loop stops on _listenForTrace, which Close clears along with the message
                // listener's flag.
                while (_listenForTrace)
                {
                    // Each frame holds packed 32-bit floats in machine byte order; for example, a
                    // 12-byte frame yields three samples.
                    var frame = subSocket.ReceiveFrameBytes();
                    // Wrapped as a one-channel jagged array, the shape OnNewData receives.
                    var dataBuffer = new float[1][];
                    // The frame length is expected to be a multiple of four. Otherwise integer
                    // division leaves the array short of the bytes copied, and BlockCopy throws.
                    dataBuffer[0] = new float[frame.Length / 4];
                    Buffer.BlockCopy(frame, 0, dataBuffer[0], 0, frame.Length);
                    OnNewData(dataBuffer);
                }
            }
        }

        /// <summary>
        /// Serializes the command into one frame and sends it to CommandUrl on a new request socket
        /// for each attempt. The first reply frame is decoded back into a VcaServerCommand. With
        /// two attempts of 2.5 seconds each, a missing server blocks the caller for about five
        /// seconds.
        /// </summary>
        public VcaServerCommand SendCommand(VcaServerCommand command)
        {
            
            // The 4 is the initial frame capacity; only one frame is appended.
            var outmsg = new NetMQ.NetMQMessage(4);
            using (var memstream = new MemoryStream())
            {
                ProtoBuf.Serializer.Serialize(memstream, command);
                outmsg.Append(memstream.ToArray());
            }

            var inmsg = RequestSocket.RequestResponseMultipartMessageWithRetry(CommandUrl, outmsg, 2, TimeSpan.FromMilliseconds(2500));
            if (inmsg != null)
            {
                VcaServerCommand result;
                using (var ms = new MemoryStream(inmsg[0].Buffer))
                {
                    result = ProtoBuf.Serializer.Deserialize<VcaServerCommand>(ms);
                }
                return result;
            }

            // After every attempt fails, returns a NoResponse command whose ArgumentBytes is null.
            // The boolean getters read that as false, while the integer getters throw in
            // BitConverter.
            return new VcaServerCommand { Command = VcaServerCommand.CommandType.NoResponse };
        }        
        private void CloseZmqSockets()
        {
            // Only clears the flags; sockets close when each loop exits after its next receive.
            _listenForMessages = false;
            _listenForTrace = false;
        }
        /// <summary>
        /// Called from the constructor, so creating a VcaZmq starts both listeners at once. As
        /// background threads, they do not keep the process alive on exit.
        /// </summary>
        private void SetZmqSockets()
        {
            _listenThread = new Thread(ListenForMessages) { IsBackground = true };
            _listenThread.Start();

            _traceThread = new Thread(ListenForTrace) { IsBackground = true };
            _traceThread.Start();
        }
    }
}
