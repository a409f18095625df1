/*
 * Exposes a device through a server on the local host, over ZeroMQ. Each property get, set or
 * method call builds a RequestMessage with a new GUID string and an optional byte[][] payload, and
 * sends it protobuf-encoded on a REQ socket. The reply is decoded by GetResponse, according to the
 * command it carries, into a boxed value that the caller unboxes. Payloads are BitConverter bytes
 * in machine order, UTF-16 text or protobuf, and each setter's encoding must agree with how
 * GetResponse decodes the same command. The constructor separately starts a background thread that
 * subscribes to a PUB port on the same host, deserializes batches of EnigmaDataRecord and passes
 * them to SendData. The request path and the data path use separate contexts and sockets.
 */
using ProtoBuf;
using System;
using System.Collections;
using System.IO;
using System.Text;
using ZeroMQ;
using System.Threading;
using static EnigmaNET.Sampler;
using SyvoVik;

namespace LanleLix
{
    /// <summary>
    /// Apart from the four pressure offset and scale auto-properties, no value is cached here.
    /// Every get or call is one send and one receive of up to a second, so reading several
    /// properties costs several round trips.
    /// </summary>
    public class EnigmaZmq : EnigmaDeviceBase
    {
        /// <summary>
        /// REQ socket created and connected on the first SendRequest and then reused. ZeroMQ's REQ
        /// pattern needs each send to be followed by a receive, which is why SendRequest always
        /// pairs them.
        /// </summary>
        ZmqSocket _requester;
        /// <summary>
        /// Context that owns _requester. It is created lazily on the first SendRequest and kept for
        /// the object's lifetime.
        /// </summary>
        ZmqContext _requestContext;

        /// <summary>
        /// Runs ListenForNewData. It is started once, from the constructor.
        /// </summary>
        Thread _listenForDataThread;
        /// <summary>
        /// Loop condition for ListenForNewData. The loop rechecks it after every receive, and a
        /// receive returns within its one-second timeout, so clearing it stops the thread within
        /// about a second.
        /// </summary>
        private bool _listenForData;

        /// <summary>
        /// Context and SUB socket used only on the listener thread, kept apart from the request
        /// context and socket.
        /// </summary>
        ZmqContext _dataContext;
        ZmqSocket _dataSubscriber;

        /// <summary>
        /// Serializes the request, sends it as a single frame, waits up to a second for a reply,
        /// deserializes a ResponseMessage from the reply's first frame and returns GetResponse's
        /// decoding of it. Null comes back on a serialization failure, a timeout, a malformed
        /// reply, any other exception, or a command that GetResponse does not map, and callers
        /// cannot tell these cases apart.
        /// </summary>
        object SendRequest(RequestMessage requestMessage)
        {
            try
            {
                // The first call creates the context; every later call reuses it.
                if (_requestContext == null)
                {
                    _requestContext = ZmqContext.Create();
                }
                // The socket is connected only once. A ZeroMQ connect does not wait for the peer,
                // so the first send can sit queued until the server is listening.
                if (_requester == null)
                {
                    _requester = _requestContext.CreateSocket(SocketType.REQ);
                    _requester.Connect("tcp://localhost:" + Server.ReqRepPort);
                }
                // A server that has not replied within this second counts as lost: the reply is
                // null and so is the result.
                TimeSpan timeout = new TimeSpan(0, 0, 0, 1);
                // The whole serialized request goes into one frame of this message.
                ZmqMessage message = new ZmqMessage();
                try
                {
                    using (var ms = new MemoryStream())
                    {
                        Serializer.Serialize(ms, requestMessage);
                        // ToArray, not GetBuffer: bytes past ms.Length would be read as fields.
                        message.Append(ms.ToArray());
                    }
                }
                catch (Exception ex)
                {
                    // Only a serialization failure is logged. In that case nothing is sent, so the
                    // REQ socket stays ready for its next send.
                    Console.WriteLine(ex);
                    return null;
                }
                // Send comes before receive, the only order a REQ socket accepts.
                _requester.SendMessage(message);
                // Blocks the calling thread for up to the one-second timeout.
                ZmqMessage receivedMessage = _requester.ReceiveMessage(timeout);
                ResponseMessage responseMessage;
                // Only the first frame is read. A reply with extra frames has them ignored, and a
                // missing reply throws here, which the catch below turns into null.
                using (MemoryStream ms = new MemoryStream((byte[])receivedMessage.First))
                {
                    responseMessage = Serializer.Deserialize<ResponseMessage>(ms);
                }
                // GetResponse switches on the Command in the reply, not on the request's command,
                // so the decoded type follows what the server says it answered.
                return GetResponse(responseMessage);
            }
            catch (ThreadAbortException)
            {
                return null;
            }
            catch (Exception)
            {
                // Malformed replies, socket errors and timeouts all end here as null, the same
                // result as a failed serialization.
                return null;
            }
        }

        /// <summary>
        /// Maps the reply's Command to the CLR type the matching property getter casts to. A
        /// getter's cast must agree with the group its command sits in here. For example, moving
        /// Position to the double group would make its (float) unbox throw InvalidCastException.
        /// Commands not listed, such as Connect, Reset and StartRecording, fall through and return
        /// null.
        /// </summary>
        object GetResponse(ResponseMessage responseMessage)
        {
            // Starts as null. Commands with no case, and the AvailableConnections and SampleRate
            // cases whose catch leaves it unset, therefore return null.
            object response = null;
            switch (responseMessage.Command)
            {
                // Boolean group: ToBoolean reads only Data[0], and any nonzero byte is true, so
                // {0x02} gives true. Null or empty Data throws and falls back to false, so a
                // malformed reply looks the same as a server answering false.
                case EnigmaCommand.CommsSpeedTest:
                case EnigmaCommand.Connected:
                case EnigmaCommand.GetStatus:
                case EnigmaCommand.LowerPositionLimitReached:
                case EnigmaCommand.MoveToPosition:
                case EnigmaCommand.PerformCalibration:
                case EnigmaCommand.Ping:
                case EnigmaCommand.PositionCalibrated:
                case EnigmaCommand.ReplayEnabled:
                case EnigmaCommand.ReplayLoop:
                case EnigmaCommand.Sampling:
                case EnigmaCommand.SetCurrentPositionTo:
                case EnigmaCommand.SetZeroPosition:
                case EnigmaCommand.StartSampling:
                case EnigmaCommand.StopSampling:
                case EnigmaCommand.UploadImage:
                case EnigmaCommand.UpperPositionLimitReached:
                    try
                    {
                        response = BitConverter.ToBoolean(responseMessage.Data, 0);
                    }
                    catch
                    {
                        // The fallback is a boxed bool, so the getters' (bool) unbox still
                        // succeeds and a bad reply reads as false.
                        response = false;
                    }
                    break;

                // UInt16 group: the first two bytes are read in machine order, so on a
                // little-endian machine {0x34, 0x12} gives 4660. Extra bytes are ignored, and
                // fewer than two bytes throw and fall back to zero.
                case EnigmaCommand.AnalogInput1:
                case EnigmaCommand.AnalogInput2:
                case EnigmaCommand.AnalogInput3:
                case EnigmaCommand.AnalogInput4:
                case EnigmaCommand.AnalogInput5:
                case EnigmaCommand.AnalogInput6:
                case EnigmaCommand.InputVoltageMonitor:
                case EnigmaCommand.TemperatureSensor:
                    try
                    {
                        response = BitConverter.ToUInt16(responseMessage.Data, 0);
                    }
                    catch
                    {
                        // The (ushort) cast matters here. A bare 0 would box as Int32, and the
                        // getters' (ushort) unbox of it would throw InvalidCastException.
                        response = (ushort)0;
                    }
                    break;

                // The server's list is protobuf-encoded as List<string>. It is copied into an
                // ArrayList because the AvailableConnections property returns the non-generic
                // type.
                case EnigmaCommand.AvailableConnections:
                    try
                    {
                        using (MemoryStream ms = new MemoryStream(responseMessage.Data))
                        {
                            response = new ArrayList(Serializer.Deserialize<System.Collections.Generic.List<string>>(ms));
                        }
                    }
                    catch
                    {
                    }
                    break;

                // UInt32 group: four bytes in machine order, so on a little-endian machine {0xE8,
                // 0x03, 0x00, 0x00} gives 1000. Fewer than four bytes fall back to zero.
                case EnigmaCommand.Bandwidth:
                case EnigmaCommand.CacheExpiry:
                case EnigmaCommand.DroppedData:
                case EnigmaCommand.FPGAInterruptRate:
                case EnigmaCommand.ReceivedData:
                case EnigmaCommand.ReceivedBytes:
                case EnigmaCommand.TransmittedBytes:
                    try
                    {
                        response = BitConverter.ToUInt32(responseMessage.Data, 0);
                    }
                    catch
                    {
                        // The fallback is typed UInt32 to match the (UInt32) and (uint) unboxes in
                        // the getters; a bare 0 would box as Int32 and fail them.
                        response = (UInt32)0;
                    }
                    break;

                // Int32 group: the same four-byte read as the UInt32 group, but signed, so {0xFF,
                // 0xFF, 0xFF, 0xFF} gives -1 rather than 4294967295.
                case EnigmaCommand.GetDroppedPackets:
                case EnigmaCommand.GetUploadProgress:
                case EnigmaCommand.ReplayCsvColumn:
                case EnigmaCommand.ReplayPosition:
                case EnigmaCommand.ReplayRate:
                case EnigmaCommand.ReplaySize:
                    try
                    {
                        response = BitConverter.ToInt32(responseMessage.Data, 0);
                    }
                    catch
                    {
                        response = (Int32)0;
                    }
                    break;

                // Single group: four bytes as an IEEE float. Too few bytes give NaN rather than an
                // exception, and NaN compares unequal to every value, itself included, so callers
                // must test it with float.IsNaN.
                case EnigmaCommand.BiquadCoefficientA1:
                case EnigmaCommand.BiquadCoefficientA2:
                case EnigmaCommand.BiquadCoefficientB0:
                case EnigmaCommand.BiquadCoefficientB1:
                case EnigmaCommand.BiquadCoefficientB2:
                case EnigmaCommand.CalibrationPosition:
                case EnigmaCommand.CountDebounceTime:
                case EnigmaCommand.CPULoad:
                case EnigmaCommand.FirmwareToneFrequency:
                case EnigmaCommand.HardwareToneFrequency:
                case EnigmaCommand.Position:
                case EnigmaCommand.SystemTime:
                    try
                    {
                        response = BitConverter.ToSingle(responseMessage.Data, 0);
                    }
                    catch
                    {
                        response = Single.NaN;
                    }
                    break;

                // Double group: eight bytes as an IEEE double. A reply of fewer than eight bytes,
                // such as a four-byte float, throws and reads as NaN.
                case EnigmaCommand.Bias:
                case EnigmaCommand.Channel1Resistor:
                case EnigmaCommand.Channel2Resistor:
                case EnigmaCommand.DataConversion:
                case EnigmaCommand.HighPressureInput:
                case EnigmaCommand.LowPressureInput:
                case EnigmaCommand.MaxBiasRange:
                case EnigmaCommand.MinBiasRange:
                case EnigmaCommand.ScaleFactor:
                    try
                    {
                        response = BitConverter.ToDouble(responseMessage.Data, 0);
                    }
                    catch
                    {
                        response = Double.NaN;
                    }
                    break;

                // String group: the whole of Data is decoded as UTF-16 little-endian, so an empty
                // Data array gives an empty string. Null Data throws and gives null.
                case EnigmaCommand.BootloaderVersionNumber:
                case EnigmaCommand.CurrentConnection:
                case EnigmaCommand.DeviceID:
                case EnigmaCommand.FirmwareVersionNumber:
                case EnigmaCommand.FPGAVersionNumber:
                case EnigmaCommand.HardwareVersionNumber:
                case EnigmaCommand.OIVersionNumber:
                case EnigmaCommand.ReplayFile:
                case EnigmaCommand.ReplayVariableName:
                case EnigmaCommand.SafeImageVersionNumber:
                    try
                    {
                        response = Encoding.Unicode.GetString(responseMessage.Data);
                    }
                    catch
                    {
                        response = null;
                    }
                    break;

                // The three cases below deserialize protobuf objects from Data. Each must name the
                // same type the matching setter serializes, or the read throws and gives null.
                case EnigmaCommand.CalibrationSettings:
                    try
                    {
                        using (MemoryStream ms = new MemoryStream(responseMessage.Data))
                        {
                            response = Serializer.Deserialize<CalibrationProperties>(ms);
                        }
                    }
                    catch
                    {
                        response = null;
                    }
                    break;

                case EnigmaCommand.CapacitiveTransientCompensation:
                    try
                    {
                        using (MemoryStream ms = new MemoryStream(responseMessage.Data))
                        {
                            response = Serializer.Deserialize<CapacativeTransientCompensation>(ms);
                        }
                    }
                    catch
                    {
                        response = null;
                    }
                    break;

                case EnigmaCommand.CurrentRanges:
                    try
                    {
                        using (MemoryStream ms = new MemoryStream(responseMessage.Data))
                        {
                            response = Serializer.Deserialize<CurrentRange>(ms);
                        }
                    }
                    catch
                    {
                        response = null;
                    }
                    break;

                // Unlike the neighbouring cases, there is no try here. Null or empty Data throws
                // out of GetResponse, SendRequest returns null, and the FilterEnabled getter's
                // unbox then throws NullReferenceException.
                case EnigmaCommand.FilterEnabled:
                    bool filterEnabled = BitConverter.ToBoolean(responseMessage.Data, 0);
                    // Nonzero Data[0] maps to kOn and zero to kOff, mirroring the setter, which
                    // sends a single true or false byte.
                    response = filterEnabled ? OnOffType.kOn : OnOffType.kOff;
                    break;

                // A cast from int to an enum does not check the value, so an Int32 with no
                // matching GainSettings member still comes back as a GainSettings.
                case EnigmaCommand.Gain:
                    try
                    {
                        // An Int32, as the server writes it.
                        response = (GainSettings)BitConverter.ToInt32(responseMessage.Data, 0);
                    }
                    catch
                    {
                        // The null fallback makes the Gain getter's (GainSettings) unbox throw
                        // NullReferenceException instead of returning a default.
                        response = null;
                    }
                    break;

                // The empty catch below leaves response null when the protobuf read fails, just as
                // the AvailableConnections case does.
                case EnigmaCommand.SampleRate:
                    try
                    {
                        using (MemoryStream ms = new MemoryStream(responseMessage.Data))
                        {
                            response = Serializer.Deserialize<SampleRate>(ms);
                        }
                    }
                    catch
                    {
                    }
                    break;

                // The wire values are 0 for kNormalMode and 1 for kSoftwareTestMode. Any other value
                // reads as kHardwareTestMode, matching the TestMode setter, which sends 2 for it. Empty Data throws with no
                // local catch here, so it ends up as null from SendRequest.
                case EnigmaCommand.TestMode:
                    Int32 requestedMode = BitConverter.ToInt32(responseMessage.Data, 0);
                    switch (requestedMode)
                    {
                        case 0:
                            response = TestModeType.kNormalMode;
                            break;

                        case 1:
                            response = TestModeType.kSoftwareTestMode;
                            break;

                        default:
                            response = TestModeType.kHardwareTestMode;
                            break;
                    }
                    break;

                // The wire values are 0 for kRawInt32 and 1 for kLowGainCurrent. Anything else reads
                // as kHighGainCurrent, mirroring the ReplayCsvContent setter, which sends 2 for any other
                // value.
                case EnigmaCommand.ReplayCsvContent:
                    // As with TestMode, there is no try here, so null or too-short Data throws out
                    // and SendRequest returns null.
                    Int32 requestedContent = BitConverter.ToInt32(responseMessage.Data, 0);
                    switch (requestedContent)
                    {
                        case 0:
                            response = ReplayContentType.kRawInt32;
                            break;

                        case 1:
                            response = ReplayContentType.kLowGainCurrent;
                            break;

                        default:
                            response = ReplayContentType.kHighGainCurrent;
                            break;
                    }
                    break;
            }
            // The boxed result's runtime type is fixed by the case taken above, and the caller's
            // cast must match it exactly.
            return response;
        }

        public override Double PressureInput
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        public override void UpdateHighPressureOffset(float offset)
        {
            throw new NotImplementedException();
        }

        public override void UpdateLowPressureOffset(float offset)
        {
            throw new NotImplementedException();
        }

        public override bool PressureModuleConnected
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// These four auto-properties only hold values in this object; no request is sent when they
        /// are read or written.
        /// </summary>
        public override float HighPressureOffset
        {
            get;
            set;
        }

        public override float HighPressureScale
        {
            get;
            set;
        }

        public override float LowPressureOffset
        {
            get;
            set;
        }

        public override float LowPressureScale
        {
            get;
            set;
        }

        /// <summary>
        /// The listener starts here, so records can reach SendData before any request is made, and
        /// even if the request server is never contacted.
        /// </summary>
        public EnigmaZmq()
        {
            SetDataListenerThread();
        }

        /// <summary>
        /// _listenForData is set to true before Start, so the new thread's first loop check already
        /// sees true.
        /// </summary>
        private void SetDataListenerThread()
        {
            _listenForDataThread = new Thread(ListenForNewData);
            // As a background thread it does not keep the process alive once every foreground
            // thread has ended.
            _listenForDataThread.IsBackground = true;
            _listenForData = true;
            _listenForDataThread.Start();
        }

        /// <summary>
        /// Runs on the listener thread for the object's lifetime. It connects a SUB socket to
        /// Server.DataSubPubPort, receives multi-frame messages and forwards each decoded batch of
        /// records.
        /// </summary>
        private void ListenForNewData()
        {
            // An exception from creating the context or socket, or from subscribing, lands in the
            // outer catch and ends the thread. Nothing restarts it.
            try
            {
                if (_dataContext == null)
                {
                    _dataContext = ZmqContext.Create();
                }
                if (_dataSubscriber == null)
                {
                    _dataSubscriber = _dataContext.CreateSocket(SocketType.SUB);
                    _dataSubscriber.Connect("tcp://localhost:" + Server.DataSubPubPort);
                }
                // The receive timeout lets the loop recheck _listenForData at least once a second
                // when no data arrives.
                TimeSpan timeout = new TimeSpan(0, 0, 0, 1);
                byte[] emptyBytes = new byte[0];
                // An empty prefix matches every published message. A SUB socket with no
                // subscription at all would receive nothing.
                _dataSubscriber.Subscribe(emptyBytes);
                while (_listenForData)
                {
                    // Returns null on timeout, and the loop simply goes round again.
                    ZmqMessage receivedMessage = _dataSubscriber.ReceiveMessage(timeout);
                    // A data message needs at least two frames: frame 0 holds an Int32 count and
                    // frame 1 a protobuf array of EnigmaDataRecord. Single-frame messages are
                    // skipped.
                    if (receivedMessage != null && receivedMessage.FrameCount > 1)
                    {
                        try
                        {
                            // A frame 0 shorter than four bytes throws here, and the empty catch
                            // drops the whole message without stopping the loop.
                            Int32 messageCount = BitConverter.ToInt32(receivedMessage[0].Buffer, 0);
                            EnigmaDataRecord[] data;
                            using (MemoryStream ms  = new MemoryStream(receivedMessage[1].Buffer))
                            {
                                // Any protobuf failure on frame 1 is swallowed the same way, so
                                // one bad message costs only that batch.
                                data = Serializer.Deserialize<EnigmaDataRecord[]>(ms);
                            }
                            // Delivery happens on the listener thread, so whatever SendData calls
                            // runs there and not on the caller's thread.
                            ProcessIncomingData(data);
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // Normal abort behaviour, nothing to do
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// A single forwarding step between decoding and SendData, running on the listener thread.
        /// </summary>
        private void ProcessIncomingData(EnigmaDataRecord[] data)
        {
            SendData(data);
        }

        /// <summary>
        /// The reply is decoded by the UInt16 group. A null from SendRequest, after a timeout or a
        /// lost server, makes the (ushort) unbox throw NullReferenceException to the caller.
        /// </summary>
        public override ushort AnalogInput1
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.AnalogInput1, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (ushort)response;
            }
        }

        /// <summary>
        /// Same round trip and UInt16 decoding as AnalogInput1, for the second input.
        /// </summary>
        public override ushort AnalogInput2
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.AnalogInput2, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (ushort)response;
            }
        }

        /// <summary>
        /// Same round trip and UInt16 decoding as AnalogInput1, for the third input.
        /// </summary>
        public override ushort AnalogInput3
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.AnalogInput3, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (ushort)response;
            }
        }

        /// <summary>
        /// Same round trip and UInt16 decoding as AnalogInput1, for the fourth input.
        /// </summary>
        public override ushort AnalogInput4
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.AnalogInput4, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (ushort)response;
            }
        }

        /// <summary>
        /// Same round trip and UInt16 decoding as AnalogInput1, for the fifth input.
        /// </summary>
        public override ushort AnalogInput5
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.AnalogInput5, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (ushort)response;
            }
        }

        /// <summary>
        /// Same round trip and UInt16 decoding as AnalogInput1, for the sixth input.
        /// </summary>
        public override ushort AnalogInput6
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.AnalogInput6, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (ushort)response;
            }
        }

        /// <summary>
        /// This is the one getter that checks the result's type. A timeout, a failed decode or any
        /// value that is not an ArrayList gives null instead of an exception.
        /// </summary>
        public override ArrayList AvailableConnections
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.AvailableConnections, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                if (response != null && response is ArrayList)
                {
                    return (ArrayList)response;
                }
                return null;
            }
        }

        /// <summary>
        /// The getter unboxes the UInt32 group's result. The setter sends the same four-byte width,
        /// so one value round-trips unchanged.
        /// </summary>
        public override UInt32 Bandwidth
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.Bandwidth, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (UInt32)response;
            }
            // The value goes as four BitConverter bytes in machine order, for example 1000 as E8
            // 03 00 00 on a little-endian machine. The reply is discarded, so a failed or
            // timed-out set is not reported.
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.Bandwidth, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// Decoded by the Single group. A short reply gives NaN, while a timeout makes the unbox
        /// throw.
        /// </summary>
        public override float Position
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.Position, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (float)response;
            }
        }

        /// <summary>
        /// Decoded by the Double group, and unboxed as Double to match that group.
        /// </summary>
        public override double HighPressureInput
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.HighPressureInput, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (Double)response;
            }
        }

        /// <summary>
        /// Decoded by the Double group, like HighPressureInput.
        /// </summary>
        public override double LowPressureInput
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.LowPressureInput, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (Double)response;
            }
        }

        /// <summary>
        /// The getter and setter both use eight-byte doubles, matching the Double group in
        /// GetResponse.
        /// </summary>
        public override double Bias
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.Bias, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (Double)response;
            }
            // BitConverter.GetBytes(double) gives eight bytes in machine order.
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.Bias, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// The getter reads the Single group, and the setter sends the same four-byte float width,
        /// so a coefficient written and read back keeps its value.
        /// </summary>
        public override float BiquadCoefficientA1
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.BiquadCoefficientA1, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (float)response;
            }
            // Four bytes from BitConverter.GetBytes(float). The reply is discarded.
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.BiquadCoefficientA1, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// The same float round trip as BiquadCoefficientA1.
        /// </summary>
        public override float BiquadCoefficientA2
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.BiquadCoefficientA2, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (float)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.BiquadCoefficientA2, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// The same float round trip as BiquadCoefficientA1.
        /// </summary>
        public override float BiquadCoefficientB0
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.BiquadCoefficientB0, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (float)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.BiquadCoefficientB0, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// The same float round trip as BiquadCoefficientA1.
        /// </summary>
        public override float BiquadCoefficientB1
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.BiquadCoefficientB1, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (float)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.BiquadCoefficientB1, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// The same float round trip as BiquadCoefficientA1.
        /// </summary>
        public override float BiquadCoefficientB2
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.BiquadCoefficientB2, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (float)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.BiquadCoefficientB2, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// A reference cast, so a null from a timeout or a failed decode passes through as null
        /// rather than throwing.
        /// </summary>
        public override string BootloaderVersionNumber
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.BootloaderVersionNumber, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (string)response;
            }
        }

        /// <summary>
        /// The getter uses the UInt32 group, and the setter sends four bytes of the same type.
        /// </summary>
        public override UInt32 CacheExpiry
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.CacheExpiry, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (UInt32)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.CacheExpiry, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// A float both ways: the getter uses the Single group, and the setter sends four bytes.
        /// </summary>
        public override float CalibrationPosition
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.CalibrationPosition, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (float)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.CalibrationPosition, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// The getter casts to a reference type, so a null result from a timeout or a failed
        /// protobuf read comes back as null.
        /// </summary>
        public override CalibrationProperties CalibrationSettings
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.CalibrationSettings, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (CalibrationProperties)response;
            }
            // Serialize runs outside SendRequest's try, so an exception thrown while serializing
            // reaches the caller and nothing is sent.
            set
            {
                byte[][] settings = new byte[1][];
                using (MemoryStream ms = new MemoryStream())
                {
                    Serializer.Serialize(ms, value);
                    settings[0] = ms.ToArray();
                }
                RequestMessage request = new RequestMessage(EnigmaCommand.CalibrationSettings, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// Same protobuf round trip as CalibrationSettings, using the
        /// CapacativeTransientCompensation type on both sides.
        /// </summary>
        public override CapacativeTransientCompensation CapacitiveTransientCompensation
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.CapacitiveTransientCompensation, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (CapacativeTransientCompensation)response;
            }
            // As in the CalibrationSettings setter, a serialization exception here reaches the
            // caller before any send.
            set
            {
                byte[][] settings = new byte[1][];
                using (MemoryStream ms = new MemoryStream())
                {
                    Serializer.Serialize(ms, value);
                    settings[0] = ms.ToArray();
                }
                RequestMessage request = new RequestMessage(EnigmaCommand.CapacitiveTransientCompensation, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// Decoded by the Boolean group. A malformed reply reads as false, but a timeout gives null
        /// and the (bool) unbox throws.
        /// </summary>
        public override bool Connected
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.Connected, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (bool)response;
            }
        }

        /// <summary>
        /// A float in both directions, four bytes each way.
        /// </summary>
        public override float CountDebounceTime
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.CountDebounceTime, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (float)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.CountDebounceTime, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// Read-only, decoded by the Single group.
        /// </summary>
        public override float CPULoad
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.CPULoad, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (float)response;
            }
        }

        /// <summary>
        /// The getter decodes UTF-16, and the setter encodes with the same Encoding.Unicode, so
        /// text round-trips.
        /// </summary>
        public override string CurrentConnection
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.CurrentConnection, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (string)response;
            }
            // For example, "ab" is sent as four bytes, 61 00 62 00. A null value throws
            // ArgumentNullException in GetBytes before anything is sent.
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = Encoding.Unicode.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.CurrentConnection, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// Protobuf CurrentRange both ways. A null result from the getter means either a timeout or
        /// an undecodable reply.
        /// </summary>
        public override CurrentRange CurrentRanges
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.CurrentRanges, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (CurrentRange)response;
            }
            // A serialization exception here reaches the caller, because it happens before
            // SendRequest is called.
            set
            {
                byte[][] settings = new byte[1][];
                using (MemoryStream ms = new MemoryStream())
                {
                    Serializer.Serialize(ms, value);
                    settings[0] = ms.ToArray();
                }
                RequestMessage request = new RequestMessage(EnigmaCommand.CurrentRanges, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// An eight-byte double both ways, matching the Double group.
        /// </summary>
        public override double ScaleFactor
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.ScaleFactor, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (Double)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.ScaleFactor, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// Read-only, decoded by the Double group.
        /// </summary>
        public override double DataConversion
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.DataConversion, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (double)response;
            }
        }

        /// <summary>
        /// An eight-byte double both ways, matching the Double group.
        /// </summary>
        public override double Channel1Resistor
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.Channel1Resistor, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (Double)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.Channel1Resistor, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// The same double round trip as Channel1Resistor.
        /// </summary>
        public override double Channel2Resistor
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.Channel2Resistor, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (Double)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.Channel2Resistor, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// Decoded as UTF-16. An empty reply gives an empty string and a failure gives null.
        /// </summary>
        public override string DeviceID
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.DeviceID, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (string)response;
            }
        }

        /// <summary>
        /// The getter uses the UInt32 group and unboxes it as uint, which is the same type as
        /// UInt32.
        /// </summary>
        public override UInt32 DroppedData
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.DroppedData, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (uint)response;
            }
            protected set
            {

            }
        }

        /// <summary>
        /// GetResponse has already turned the reply byte into kOn or kOff, so this cast only fails
        /// when the result is null.
        /// </summary>
        public override OnOffType FilterEnabled
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.FilterEnabled, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (OnOffType)response;
            }
            // kOn becomes the single byte 01, and every other OnOffType value becomes 00.
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = (value == OnOffType.kOn) ? BitConverter.GetBytes(true) : BitConverter.GetBytes(false);
                RequestMessage request = new RequestMessage(EnigmaCommand.FilterEnabled, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// A float both ways, four bytes each way.
        /// </summary>
        public override float FirmwareToneFrequency
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.FirmwareToneFrequency, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (float)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.FirmwareToneFrequency, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// Decoded as UTF-16, with null on timeout or failure.
        /// </summary>
        public override string FirmwareVersionNumber
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.FirmwareVersionNumber, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (string)response;
            }
        }

        
        /// <summary>
        /// Read-only, decoded by the UInt32 group.
        /// </summary>
        public override UInt32 FPGAInterruptRate
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.FPGAInterruptRate, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (UInt32)response;
            }
        }

        /// <summary>
        /// Decoded as UTF-16, with null on timeout or failure.
        /// </summary>
        public override string FPGAVersionNumber
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.FPGAVersionNumber, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (string)response;
            }
        }

        /// <summary>
        /// GetResponse returns null when a reply is shorter than four bytes, and SendRequest
        /// returns null on a timeout; either way this unbox throws NullReferenceException.
        /// </summary>
        public override GainSettings Gain
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.Gain, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (GainSettings)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                // An Int32, as the server reads it.
                settings[0] = BitConverter.GetBytes((int)value);
                RequestMessage request = new RequestMessage(EnigmaCommand.Gain, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// A float both ways, four bytes each way.
        /// </summary>
        public override float HardwareToneFrequency
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.HardwareToneFrequency, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (float)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.HardwareToneFrequency, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// Decoded as UTF-16, with null on timeout or failure.
        /// </summary>
        public override string HardwareVersionNumber
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.HardwareVersionNumber, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (string)response;
            }
        }

        /// <summary>
        /// Read-only, decoded by the UInt16 group, with the same null unboxing rule as
        /// AnalogInput1.
        /// </summary>
        public override ushort InputVoltageMonitor
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.InputVoltageMonitor, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (ushort)response;
            }
        }

        /// <summary>
        /// A malformed reply reads as false through the Boolean group's fallback, but a timeout
        /// throws NullReferenceException at this unbox.
        /// </summary>
        public override bool LowerPositionLimitReached
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.LowerPositionLimitReached, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (bool)response;
            }
        }

        /// <summary>
        /// Read-only, decoded by the Double group.
        /// </summary>
        public override double MaxBiasRange
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.MaxBiasRange, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (Double)response;
            }
        }

        /// <summary>
        /// Read-only, decoded by the Double group.
        /// </summary>
        public override double MinBiasRange
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.MinBiasRange, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (Double)response;
            }
        }

        /// <summary>
        /// Decoded as UTF-16, with null on timeout or failure.
        /// </summary>
        public override string OIVersionNumber
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.OIVersionNumber, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (string)response;
            }
        }

        /// <summary>
        /// Decoded by the Boolean group, with the same timeout behaviour as
        /// LowerPositionLimitReached.
        /// </summary>
        public override bool PositionCalibrated
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.PositionCalibrated, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (bool)response;
            }
        }



        /// <summary>
        /// The getter uses the UInt32 group.
        /// </summary>
        public override uint ReceivedData
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.ReceivedData, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (uint)response;
            }
            protected set
            {

            }
        }

        /// <summary>
        /// Sends the ReceivedBytes command, which GetResponse decodes in the UInt32 group.
        /// </summary>
        public override UInt32 RecievedBytes
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.ReceivedBytes, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (uint)response;
            }
        }

        /// <summary>
        /// A signed Int32 both ways, four bytes each way.
        /// </summary>
        public override int ReplayCsvColumn
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayCsvColumn, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (int)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayCsvColumn, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// GetResponse has already mapped the wire Int32 to a ReplayContentType, so this unbox
        /// fails only on null.
        /// </summary>
        public override ReplayContentType ReplayCsvContent
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayCsvContent, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (ReplayContentType)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                Int32 requestedContent;
                // This encoding must stay the reverse of the ReplayCsvContent case in GetResponse:
                // 0 for kRawInt32, 1 for kLowGainCurrent, 2 otherwise.
                switch (value)
                {
                    case ReplayContentType.kRawInt32:
                        requestedContent = 0;
                        break;

                    case ReplayContentType.kLowGainCurrent:
                        requestedContent = 1;
                        break;

                    default:
                        requestedContent = 2;
                        break;
                }

                // Four bytes, so 2 goes as 02 00 00 00 on a little-endian machine.
                settings[0] = BitConverter.GetBytes(requestedContent);
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayCsvContent, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// BitConverter.GetBytes(bool) yields a single byte, 01 or 00, which the Boolean group
        /// reads back from Data[0].
        /// </summary>
        public override bool ReplayEnabled
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayEnabled, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (bool)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayEnabled, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// UTF-16 both ways. A null value throws ArgumentNullException in GetBytes before anything
        /// is sent.
        /// </summary>
        public override string ReplayFile
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayFile, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (string)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = Encoding.Unicode.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayFile, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// A one-byte bool both ways, like ReplayEnabled.
        /// </summary>
        public override bool ReplayLoop
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayLoop, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (bool)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayLoop, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// A signed Int32 both ways.
        /// </summary>
        public override int ReplayPosition
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayPosition, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (Int32)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayPosition, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// A signed Int32 both ways.
        /// </summary>
        public override int ReplayRate
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayRate, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (int)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = BitConverter.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayRate, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// Read-only, decoded by the Int32 group.
        /// </summary>
        public override int ReplaySize
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplaySize, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (int)response;
            }
        }

        /// <summary>
        /// UTF-16 both ways. A null value throws in GetBytes before anything is sent.
        /// </summary>
        public override string ReplayVariableName
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayVariableName, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (string)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                settings[0] = Encoding.Unicode.GetBytes(value);
                RequestMessage request = new RequestMessage(EnigmaCommand.ReplayVariableName, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// Decoded as UTF-16, with null on timeout or failure.
        /// </summary>
        public override string SafeImageVersionNumber
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.SafeImageVersionNumber, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (string)response;
            }
        }

        /// <summary>
        /// Protobuf SampleRate both ways. The GetResponse case leaves null on a failed read, so the
        /// cast here sees null.
        /// </summary>
        public override SampleRate SampleRate
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.SampleRate, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (SampleRate)response;
            }
            // Serialization happens before SendRequest, so a serialization exception reaches the
            // caller.
            set
            {
                byte[][] settings = new byte[1][];
                using (MemoryStream ms = new MemoryStream())
                {
                    Serializer.Serialize(ms, value);
                    settings[0] = ms.ToArray();
                }
                RequestMessage request = new RequestMessage(EnigmaCommand.SampleRate, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// Read-only, decoded by the Boolean group.
        /// </summary>
        public override bool Sampling
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.Sampling, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (bool)response;
            }
        }

        /// <summary>
        /// Read-only, decoded by the Single group.
        /// </summary>
        public override float SystemTime
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.SystemTime, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (float)response;
            }
        }

        /// <summary>
        /// Read-only, decoded by the UInt16 group.
        /// </summary>
        public override ushort TemperatureSensor
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.TemperatureSensor, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (ushort)response;
            }
        }

        /// <summary>
        /// GetResponse has already mapped the wire Int32 to a TestModeType, so only a null result
        /// makes this unbox throw.
        /// </summary>
        public override TestModeType TestMode
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.TestMode, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (TestModeType)response;
            }
            set
            {
                byte[][] settings = new byte[1][];
                Int32 requestedMode;
                // This must stay the reverse of the TestMode case in GetResponse: 0 for kNormalMode,
                // 1 for kSoftwareTestMode, 2 for anything else, which reads back as kHardwareTestMode.
                switch (value)
                {
                    case TestModeType.kNormalMode:
                        requestedMode = 0;
                        break;

                    case TestModeType.kSoftwareTestMode:
                        requestedMode = 1;
                        break;

                    default:
                        requestedMode = 2;
                        break;
                }

                // Four bytes in machine order, so 1 goes as 01 00 00 00 on a little-endian
                // machine.
                settings[0] = BitConverter.GetBytes(requestedMode);
                RequestMessage request = new RequestMessage(EnigmaCommand.TestMode, Guid.NewGuid().ToString(), settings);
                SendRequest(request);
            }
        }

        /// <summary>
        /// Read-only, decoded by the UInt32 group.
        /// </summary>
        public override UInt32 TransmittedBytes
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.TransmittedBytes, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (uint)response;
            }
        }

        /// <summary>
        /// Decoded by the Boolean group, with the same timeout behaviour as
        /// LowerPositionLimitReached.
        /// </summary>
        public override bool UpperPositionLimitReached
        {
            get
            {
                RequestMessage request = new RequestMessage(EnigmaCommand.UpperPositionLimitReached, Guid.NewGuid().ToString(), null);
                object response = SendRequest(request);
                return (bool)response;
            }
        }

        /// <summary>
        /// The result is the server's boolean reply. The test itself takes no longer than the
        /// one-second receive timeout, because SendRequest gives up after that.
        /// </summary>
        public override bool CommsSpeedTest()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.CommsSpeedTest, Guid.NewGuid().ToString(), null);
            object response = SendRequest(request);
            return (bool)response;
        }

        /// <summary>
        /// GetResponse has no case for Connect, so the reply always decodes to null and is dropped.
        /// A timeout is not reported either.
        /// </summary>
        public override void Connect()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.Connect, Guid.NewGuid().ToString(), null);
            SendRequest(request);
        }

        /// <summary>
        /// Decoded by the Int32 group; a reply shorter than four bytes gives 0.
        /// </summary>
        public override int GetDroppedPackets()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.GetDroppedPackets, Guid.NewGuid().ToString(), null);
            object response = SendRequest(request);
            return (Int32)response;
        }

        /// <summary>
        /// Decoded by the Boolean group. A malformed reply gives false, and a timeout throws at the
        /// unbox.
        /// </summary>
        public override bool GetStatus()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.GetStatus, Guid.NewGuid().ToString(), null);
            object response = SendRequest(request);
            return (bool)response;
        }

        /// <summary>
        /// Decoded by the Int32 group. Polling it costs one full round trip per call.
        /// </summary>
        public override int GetUploadProgress()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.GetUploadProgress, Guid.NewGuid().ToString(), null);
            object response = SendRequest(request);
            return (Int32)response;
        }

        /// <summary>
        /// The position goes as an eight-byte double, wider than the float that the Position getter
        /// reads back. The boolean result is the server's reply.
        /// </summary>
        public override bool MoveToPosition(double position)
        {
            byte[][] settings = new byte[1][];
            settings[0] = BitConverter.GetBytes(position);
            RequestMessage request = new RequestMessage(EnigmaCommand.MoveToPosition, Guid.NewGuid().ToString(), settings);
            object response = SendRequest(request);
            return (bool)response;
        }

        /// <summary>
        /// The reply is dropped, and GetResponse has no case for this command. Failures and
        /// timeouts are silent.
        /// </summary>
        public override void PauseRecording()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.PauseRecording, Guid.NewGuid().ToString(), null);
            SendRequest(request);
        }

        /// <summary>
        /// Decoded by the Boolean group. A timeout throws rather than returning false.
        /// </summary>
        public override bool PerformCalibration()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.PerformCalibration, Guid.NewGuid().ToString(), null);
            object response = SendRequest(request);
            return (bool)response;
        }

        /// <summary>
        /// True only when the reply's first byte is nonzero. A timeout gives null, so the unbox
        /// throws instead of returning false.
        /// </summary>
        public override bool Ping()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.Ping, Guid.NewGuid().ToString(), null);
            object response = SendRequest(request);
            return (bool)response;
        }

        /// <summary>
        /// The reply is dropped, and GetResponse has no case for Reset, so nothing tells the caller
        /// whether it happened.
        /// </summary>
        public override void Reset()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.Reset, Guid.NewGuid().ToString(), null);
            SendRequest(request);
        }

        /// <summary>
        /// The reply is dropped, and GetResponse has no case for this command.
        /// </summary>
        public override void RestartReplay()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.RestartReplay, Guid.NewGuid().ToString(), null);
            SendRequest(request);
        }

        /// <summary>
        /// Sends an eight-byte double, like MoveToPosition, and returns the server's boolean reply.
        /// </summary>
        public override bool SetCurrentPositionTo(double position)
        {
            byte[][] settings = new byte[1][];
            settings[0] = BitConverter.GetBytes(position);
            RequestMessage request = new RequestMessage(EnigmaCommand.SetCurrentPositionTo, Guid.NewGuid().ToString(), settings);
            object response = SendRequest(request);
            return (bool)response;
        }

        /// <summary>
        /// Takes no payload. The result comes from the Boolean group.
        /// </summary>
        public override bool SetZeroPosition()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.SetZeroPosition, Guid.NewGuid().ToString(), null);
            object response = SendRequest(request);
            return (bool)response;
        }

        /// <summary>
        /// The reply is dropped, and GetResponse has no case for StartRecording.
        /// </summary>
        public override void StartRecording()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.StartRecording, Guid.NewGuid().ToString(), null);
            SendRequest(request);
        }

        /// <summary>
        /// Decoded by the Boolean group. A timeout throws at the unbox.
        /// </summary>
        public override bool StartSampling()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.StartSampling, Guid.NewGuid().ToString(), null);
            object response = SendRequest(request);
            return (bool)response;
        }

        /// <summary>
        /// The reply is dropped, and GetResponse has no case for this command.
        /// </summary>
        public override void StopRecording()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.StopRecording, Guid.NewGuid().ToString(), null);
            SendRequest(request);
        }

        /// <summary>
        /// Decoded by the Boolean group. A timeout throws at the unbox.
        /// </summary>
        public override bool StopSampling()
        {
            RequestMessage request = new RequestMessage(EnigmaCommand.StopSampling, Guid.NewGuid().ToString(), null);
            object response = SendRequest(request);
            return (bool)response;
        }

        /// <summary>
        /// Payload order is fixed: slot 0 holds the UTF-16 filename and slot 1 one byte for
        /// blocking, so "ab" with true gives 61 00 62 00 and 01. SendRequest's one-second reply
        /// timeout applies here as it does to every command.
        /// </summary>
        public override bool UploadImage(string filename, bool blocking)
        {
            byte[][] settings = new byte[2][];
            settings[0] = Encoding.Unicode.GetBytes(filename);
            settings[1] = BitConverter.GetBytes(blocking);
            RequestMessage request = new RequestMessage(EnigmaCommand.UploadImage, Guid.NewGuid().ToString(), settings);
            object response = SendRequest(request);
            return (bool)response;
        }
    }
}
