/*
 * Three immutable value types each hold a fixed set of ushort fields that only the constructor
 * assigns: a firmware major, minor and build triple, hardware versions for four boards, and serial
 * numbers for the same four boards.
 */
using SolvaNex;
using ExoidLogger;

using System.IO.Ports;
using System.Threading;
using System.Timers;

using Timer = System.Timers.Timer;

namespace SolvaNex.Delta
{
	/// <summary>
	/// Public readonly fields cannot be changed after construction, and default(FirmwareVersion)
	/// holds 0, 0, 0.
	/// </summary>
	public struct FirmwareVersion
	{

        public readonly ushort _major;
        public readonly ushort _minor;
        public readonly ushort _build;

		public FirmwareVersion(ushort maj, ushort min, ushort build)
		{
			_major = maj;
			_minor = min;
			_build = build;
		}
    }

    /// <summary>
    /// The four fields follow the constructor's parameter order: delta, control, exoid board, fluid
    /// cell.
    /// </summary>
    public struct HardwareVersion
	{

        public readonly ushort _deltaVersion;
        public readonly ushort _controlVersion;
        public readonly ushort _exoidBoardVersion;
        public readonly ushort _fluidCellVersion;

		public HardwareVersion(ushort deltaVer, ushort controlVer, ushort exoidVer, ushort fluidCellVer)
		{
            _deltaVersion = deltaVer;
            _controlVersion = controlVer;
            _exoidBoardVersion = exoidVer;
            _fluidCellVersion = fluidCellVer;
		}
    }

	/// <summary>
	/// Same layout as HardwareVersion; each board's serial number is one ushort, from 0 to 65535.
	/// </summary>
	public struct SerialNumber
	{
        public readonly ushort _deltaSerial;
        public readonly ushort _controlSerial;
        public readonly ushort _exoidSerial;
        public readonly ushort _fluidCellSerial;

		public SerialNumber(ushort deltaSerial, ushort controlSerial, ushort exoidSerial, ushort fluidCellSerial)
		{
            _deltaSerial = deltaSerial;
            _controlSerial = controlSerial;
            _exoidSerial = exoidSerial;
            _fluidCellSerial = fluidCellSerial;
		}
    }
}
