/*
 * Drives a firmware upgrade as two nested state machines that share the fields below under one
 * lock. The upgrade step is held in _state (Sync, Erase, Write, Go), and each packet has its own
 * send-and-acknowledge states, which Execute steps through. Begin must run first: until it
 * succeeds, GetCommandTask yields only NOP packets. A caller then takes a packet from
 * GetCommandTask, lets Execute move it after each exchange with the device, and asks for the next
 * packet once it leaves the queue. At that point the finished packet's state decides whether the
 * step advances, repeats or fails. Progress, state and text messages go out through the three
 * events.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using ExoidLogger;

namespace VCA
{
    /// <summary>
    /// Upgrades the firmware through the device's bootloader. Begin reads the Intel HEX file into
    /// blocks; GetCommandTask then hands out one packet per step (sync, erase, write memory in
    /// chunks of at most 256 bytes, go) and Execute moves each packet through its states from the
    /// byte the device returned. A step that does not end Done is sent again, up to 5 times.
    /// </summary>
    public class BootLoaderStateMachine
    {
        /// <summary>
        /// Upgrade steps in the order Advance moves through them; Idle is the starting state and
        /// the one Cancel sets, Error the one Fail sets.
        /// </summary>
        public enum BootState
        {
            Idle,
            Sync,
            Erase,
            Write,
            Go,
            Done,
            Error
        }

        public delegate void BootUpgradeProgress(int percent);
        public delegate void BootUpgradeState(BootState state);

        public event BootUpgradeProgress UpgradeProgress;
        public event BootUpgradeState UpgradeState;
        public event VcaDevice.Result Message;

        public string FirmwareFile { get; set; }

        /// <summary>
        /// Largest chunk one write packet carries, which keeps the count byte (chunk - 1) within 0
        /// to 255.
        /// </summary>
        private const int MAX_WRITE_BYTES = 256;
        private const int RETRIES = 5;
        private const string groupName = "VCA.BootLoader";

        private readonly Logger _log;
        private readonly object _lock = new object();
        /// <summary>
        /// One entry per run of contiguous addresses in the HEX file, rebuilt by every ReadHexFile
        /// call.
        /// </summary>
        private List<IntelHexBinaryStructure> _blocks = new List<IntelHexBinaryStructure>();
        private int _block;
        /// <summary>
        /// Size of the chunk in the packet now in flight; NewPacket sets it and Advance subtracts
        /// it from the block only once that packet ended Done, so a resent packet carries the same
        /// bytes.
        /// </summary>
        private int _chunk;
        /// <summary>
        /// Sum of all block lengths, the denominator of the progress percentage.
        /// </summary>
        private int _totalBytes;
        private int _writtenBytes;
        /// <summary>
        /// Attempts left for the current step; Begin and every Advance reset it to RETRIES.
        /// </summary>
        private int _retries;
        private bool _running;
        private BootState _state = BootState.Idle;
        /// <summary>
        /// Packet handed out by GetCommandTask and not yet judged; Execute compares against it to
        /// give only the write packet in flight its second data phase.
        /// </summary>
        private VcaBootloaderPacket _current;
        /// <summary>
        /// The second data phase of the current packet (count, bytes, checksum of a write).
        /// </summary>
        private byte[] _data2;

        public BootLoaderStateMachine(Logger log)
        {
            _log = log;
        }

        /// <summary>
        /// Resets the counters, loads FirmwareFile and, if it parses, starts at Sync with progress
        /// 0; a bad file ends in Error through Fail and leaves the upgrade stopped.
        /// </summary>
        public void Begin()
        {
            lock (_lock)
            {
                _current = null;
                _block = 0;
                _writtenBytes = 0;
                _totalBytes = 0;
                _retries = RETRIES;
                if (!ReadHexFile(FirmwareFile))
                {
                    Fail("Firmware file not valid: " + FirmwareFile);
                    return;
                }
                foreach (IntelHexBinaryStructure block in _blocks)
                {
                    _totalBytes += block.data.Length;
                }
                _running = true;
                OnMessage($"Firmware upgrade: {_totalBytes} bytes in {_blocks.Count} blocks");
                SetState(BootState.Sync);
                UpgradeProgress?.Invoke(0);
            }
        }

        /// <summary>
        /// Once _running is cleared, the next GetCommandTask returns a NOP; with no upgrade running
        /// nothing happens, so no message or state event is raised.
        /// </summary>
        public void Cancel()
        {
            lock (_lock)
            {
                if (!_running)
                {
                    return;
                }
                _running = false;
                OnMessage("Firmware upgrade cancelled");
                SetState(BootState.Idle);
            }
        }

        public bool IsRunning()
        {
            lock (_lock)
            {
                return _running;
            }
        }

        /// <summary>
        /// Called when the previous packet has left the queue. Returns the packet of the next step,
        /// or a NOP packet when the upgrade is not running.
        /// </summary>
        public VcaBootloaderPacket GetCommandTask()
        {
            lock (_lock)
            {
                // The previous packet is judged only here, when the next one is asked for: Done
                // moves to the next step, anything else costs one retry. _retries starts at 5, so
                // the sixth attempt that does not end Done takes it to -1 and fails the upgrade.
                if (_current != null)
                {
                    if (_current.State == VcaBootloaderPacket.BootTaskState.Done)
                    {
                        Advance();
                    }
                    else if (--_retries < 0)
                    {
                        Fail($"Bootloader {_state} failed");
                    }
                    // Cleared in every case, so a retry gets a packet rebuilt by NewPacket for the
                    // same step instead of the old one.
                    _current = null;
                }
                if (!_running)
                {
                    return new VcaBootloaderPacket();
                }
                _current = NewPacket();
                return _current;
            }
        }

        /// <summary>
        /// Moves the packet to its next state from the last byte the device returned.
        /// </summary>
        public void Execute(VcaBootloaderPacket packet)
        {
            lock (_lock)
            {
                // Read before the switch; the states that only mark a phase as sent ignore it.
                byte reply = packet.GetLastResponseByte();
                switch (packet.State)
                {
                    case VcaBootloaderPacket.BootTaskState.Command:
                        packet.State = VcaBootloaderPacket.BootTaskState.WaitForCommandAck;
                        break;
                    case VcaBootloaderPacket.BootTaskState.WaitForCommandAck:
                        // Acknowledged may leave the packet in WaitForCommandAck, so Execute
                        // handles the next reply in the same state.
                        packet.State = Acknowledged(reply, packet.State, VcaBootloaderPacket.BootTaskState.AcknowledgeCommand);
                        break;
                    case VcaBootloaderPacket.BootTaskState.AcknowledgeCommand:
                        // A sync packet (BOOT_BYTE) has no data, so its ack ends it; other
                        // commands go on to send their data.
                        packet.State = packet.GetBootCommand() == VcaBootloaderPacket.BootCommand.BOOT_BYTE
                            ? VcaBootloaderPacket.BootTaskState.Done
                            : VcaBootloaderPacket.BootTaskState.Data;
                        break;
                    case VcaBootloaderPacket.BootTaskState.Data:
                        packet.State = VcaBootloaderPacket.BootTaskState.WaitForDataAck;
                        break;
                    case VcaBootloaderPacket.BootTaskState.WaitForDataAck:
                        packet.State = Acknowledged(reply, packet.State, VcaBootloaderPacket.BootTaskState.AcknowledgeData);
                        break;
                    case VcaBootloaderPacket.BootTaskState.AcknowledgeData:
                        // Only the write packet still in flight has a second phase: its data bytes
                        // are replaced by _data2 and sent as Data2. Any other packet, or one that
                        // is no longer _current, ends after one data phase.
                        if (packet == _current && _data2 != null)
                        {
                            packet.SetDataBytes(_data2);
                            packet.State = VcaBootloaderPacket.BootTaskState.Data2;
                        }
                        else
                        {
                            packet.State = VcaBootloaderPacket.BootTaskState.Done;
                        }
                        break;
                    case VcaBootloaderPacket.BootTaskState.Data2:
                        packet.State = VcaBootloaderPacket.BootTaskState.WaitForDataAck2;
                        break;
                    case VcaBootloaderPacket.BootTaskState.WaitForDataAck2:
                        packet.State = Acknowledged(reply, packet.State, VcaBootloaderPacket.BootTaskState.AcknowledgeData2);
                        break;
                    case VcaBootloaderPacket.BootTaskState.AcknowledgeData2:
                        packet.State = VcaBootloaderPacket.BootTaskState.Done;
                        break;
                    // Reached by Nack and by every state not listed above; the packet ends in
                    // Error, so GetCommandTask counts a retry for it.
                    default:
                        _log.LogError(packet.Description() + " ended in " + packet.State, groupName);
                        OnMessage("Bootloader refused " + packet.GetBootCommand());
                        packet.State = VcaBootloaderPacket.BootTaskState.Error;
                        break;
                }
            }
        }

        /// <summary>
        /// ACK moves on, NACK is acknowledged and then fails, anything else means the device is
        /// still busy, so the wait goes on.
        /// </summary>
        private static VcaBootloaderPacket.BootTaskState Acknowledged(byte reply, VcaBootloaderPacket.BootTaskState waiting, VcaBootloaderPacket.BootTaskState next)
        {
            if (reply == (byte)VcaBootloaderPacket.BootByte.BOOT_ACK_BYTE)
            {
                return next;
            }
            if (reply == (byte)VcaBootloaderPacket.BootByte.BOOT_NACK_BYTE)
            {
                return VcaBootloaderPacket.BootTaskState.Nack;
            }
            return waiting;
        }

        /// <summary>
        /// Builds the packet for the current step from scratch, for the first attempt and each
        /// retry. _data2 is cleared first so only a write packet gets a second data phase.
        /// </summary>
        private VcaBootloaderPacket NewPacket()
        {
            VcaBootloaderPacket packet;
            _data2 = null;
            switch (_state)
            {
                case BootState.Sync:
                    return new VcaBootloaderPacket(VcaBootloaderPacket.BootByte.BOOT_SYNC_BYTE);
                case BootState.Erase:
                    // Global erase: the special page count 0xFFFF and its checksum.
                    packet = new VcaBootloaderPacket(VcaBootloaderPacket.BootCommand.BOOT_ERASE);
                    packet.SetDataBytes(new byte[] { 0xFF, 0xFF, 0x00 });
                    return packet;
                case BootState.Write:
                    IntelHexBinaryStructure block = _blocks[_block];
                    // Example: a 600-byte block goes out in chunks of 256, 256 and 88 bytes, as
                    // Advance lowers remaining_bytes after each write that ended Done.
                    _chunk = Math.Min(MAX_WRITE_BYTES, block.remaining_bytes);
                    packet = new VcaBootloaderPacket(VcaBootloaderPacket.BootCommand.BOOT_WRITE_MEMORY);
                    // First data phase: the 4-byte target address and its checksum.
                    packet.SetDataBytes(AddressBytes(block.write_address));
                    // Count - 1, the bytes, then the XOR of both.
                    _data2 = new byte[_chunk + 2];
                    _data2[0] = (byte)(_chunk - 1);
                    // The copy starts data.Length - remaining_bytes into the block, and Advance
                    // lowers remaining_bytes by each acknowledged chunk, so successive writes take
                    // successive parts of the data.
                    Array.Copy(block.data, block.data.Length - block.remaining_bytes, _data2, 1, _chunk);
                    // The checksum covers the count byte and all data bytes, indices 0 to _chunk;
                    // for a 256-byte chunk _data2 holds 258 bytes.
                    _data2[_chunk + 1] = Checksum(_data2, _chunk + 1);
                    return packet;
                // Reached for Go; the jump target is the base address of the first block in file
                // order.
                default:
                    packet = new VcaBootloaderPacket(VcaBootloaderPacket.BootCommand.BOOT_GO);
                    packet.SetDataBytes(AddressBytes(_blocks[0].base_address));
                    return packet;
            }
        }

        /// <summary>
        /// Runs only after the current packet ended Done, so the retry budget is refilled for the
        /// next step.
        /// </summary>
        private void Advance()
        {
            _retries = RETRIES;
            switch (_state)
            {
                case BootState.Sync:
                    SetState(BootState.Erase);
                    break;
                case BootState.Erase:
                    SetState(BootState.Write);
                    break;
                case BootState.Write:
                    IntelHexBinaryStructure block = _blocks[_block];
                    block.remaining_bytes -= _chunk;
                    _writtenBytes += _chunk;
                    // Example: with 600 bytes in total, the first 256-byte chunk reports 256 * 100
                    // / 600 = 42 percent, integer division rounding down.
                    UpgradeProgress?.Invoke(_writtenBytes * 100 / _totalBytes);
                    // _block moves on only once its block is used up, and Go follows only after
                    // the last block; otherwise _state stays Write and NewPacket takes the next
                    // chunk.
                    if (block.remaining_bytes <= 0 && ++_block == _blocks.Count)
                    {
                        SetState(BootState.Go);
                    }
                    break;
                case BootState.Go:
                    // Stopping here makes the following GetCommandTask return a NOP.
                    _running = false;
                    OnMessage("Firmware upgrade done");
                    SetState(BootState.Done);
                    break;
            }
        }

        /// <summary>
        /// Big-endian address followed by the XOR of its bytes.
        /// </summary>
        private static byte[] AddressBytes(uint address)
        {
            // Example: 0x08000000 gives 08 00 00 00 and the checksum 08.
            byte[] b = new byte[] { (byte)(address >> 24), (byte)(address >> 16), (byte)(address >> 8), (byte)address, 0 };
            b[4] = Checksum(b, 4);
            return b;
        }

        private static byte Checksum(byte[] b, int count)
        {
            byte x = 0;
            for (int i = 0; i < count; i++)
            {
                x ^= b[i];
            }
            return x;
        }

        /// <summary>
        /// Reads the records up to the end-of-file record into blocks of contiguous data. Any line
        /// that is not a valid record, or a missing end-of-file record, fails the file.
        /// </summary>
        private bool ReadHexFile(string file)
        {
            // Reset first, so a failed read never leaves blocks of an earlier file behind.
            _blocks = new List<IntelHexBinaryStructure>();
            if (!File.Exists(file))
            {
                return false;
            }
            List<List<byte>> blockData = new List<List<byte>>();
            // Upper address bits from the latest type 2 or 4 record, added to the 16-bit address
            // of every later data record.
            uint upperAddress = 0;
            foreach (string text in File.ReadAllLines(file))
            {
                string line = text.Trim();
                if (line.Length == 0)
                {
                    continue;
                }
                IntelHexStructure record = ParseRecord(line);
                if (record == null)
                {
                    _log.LogError("Bad Intel HEX line: " + line, groupName);
                    return false;
                }
                switch (record.type)
                {
                    case 0:
                        uint address = upperAddress + record.address;
                        int last = _blocks.Count - 1;
                        // A record joins the last block only when it starts exactly where that
                        // block ends; a gap, overlap or jump back starts a new block, even when it
                        // returns to an earlier region.
                        if (last < 0 || address != _blocks[last].base_address + (uint)blockData[last].Count)
                        {
                            _blocks.Add(new IntelHexBinaryStructure { base_address = address });
                            blockData.Add(new List<byte>());
                            last++;
                        }
                        blockData[last].AddRange(record.data);
                        break;
                    // End-of-file record: the byte lists become the blocks' arrays, and a file
                    // with no data records fails.
                    case 1:
                        for (int i = 0; i < _blocks.Count; i++)
                        {
                            _blocks[i].data = blockData[i].ToArray();
                        }
                        return _blocks.Count > 0;
                    case 2:
                    case 4:
                        if (record.dataLen != 2)
                        {
                            return false;
                        }
                        // Type 2 shifts the 16-bit value left by 4, type 4 by 16. Example: type 4
                        // with data 08 00 gives 0x08000000; type 2 with data 10 00 gives 0x10000.
                        upperAddress = (uint)(record.data[0] << 8 | record.data[1]) << (record.type == 2 ? 4 : 16);
                        break;
                    // Start address records carry nothing to write and are skipped.
                    case 3:
                    case 5:
                        break;
                    default:
                        return false;
                }
            }
            // The lines ran out before an end-of-file record.
            return false;
        }

        /// <summary>
        /// Parses ":LLAAAATT[DD...]CC"; returns null when the line is not hex, its length does not
        /// match LL or the bytes do not sum to zero.
        /// </summary>
        private static IntelHexStructure ParseRecord(string line)
        {
            // The shortest record, with no data, has 1 + 2 * 5 = 11 characters; an even length
            // cannot be ':' followed by whole byte pairs.
            if (line.Length < 11 || line[0] != ':' || line.Length % 2 != 1)
            {
                return null;
            }
            byte[] raw = new byte[(line.Length - 1) / 2];
            byte sum = 0;
            for (int i = 0; i < raw.Length; i++)
            {
                if (!byte.TryParse(line.Substring(1 + 2 * i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out raw[i]))
                {
                    return null;
                }
                // The byte sum wraps modulo 256, so a valid record including its checksum adds up
                // to 0: for ':00000001FF' the bytes 00 00 00 01 FF sum to 0x100, which wraps to 0.
                sum += raw[i];
            }
            // raw holds the count, two address bytes, the type, the data and the checksum, so its
            // length must be the count plus 5.
            if (raw.Length != raw[0] + 5 || sum != 0)
            {
                return null;
            }
            IntelHexStructure record = new IntelHexStructure
            {
                dataLen = raw[0],
                address = (UInt16)(raw[1] << 8 | raw[2]),
                type = raw[3],
                checksum = raw[raw.Length - 1],
                data = new byte[raw[0]]
            };
            Array.Copy(raw, 4, record.data, 0, raw[0]);
            return record;
        }

        /// <summary>
        /// Clearing _running makes GetCommandTask hand out only NOP packets until Begin runs again.
        /// </summary>
        private void Fail(string message)
        {
            _running = false;
            _log.LogError(message, groupName);
            OnMessage(message);
            SetState(BootState.Error);
        }

        /// <summary>
        /// Every state change is logged and published through UpgradeState; from the public methods
        /// this happens with _lock held.
        /// </summary>
        private void SetState(BootState state)
        {
            _state = state;
            _log.Log("Bootloader state " + state, groupName);
            UpgradeState?.Invoke(state);
        }

        private void OnMessage(string message)
        {
            Message?.Invoke(message);
        }
    }
}
