/*
 * Lists the serial ports Windows reports as present through SetupAPI, giving for each its port
 * name, device description and bus-reported description. GetAllComPorts resolves the "Ports" setup
 * class to its GUIDs, opens a device set for each GUID and walks it by index until enumeration
 * fails. Each field comes from a different source: the name from the device's registry key, the
 * description from a registry property, and the bus description from a device property whose key
 * the static constructor builds. Only entries whose name contains "COM" are kept, and each device
 * set is destroyed even when a read throws.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace SolvaNex
{
    /// <summary>
    /// A failed read of a name or description throws, while a missing bus description becomes
    /// "N/A".
    /// </summary>
    public class Win32DeviceMgmt
    {
        /// <summary>
        /// Byte size of every property buffer, enough for 511 UTF-16 characters plus a terminator;
        /// a longer value makes the read fail.
        /// </summary>
        private const int BufferSize = 1024;
        private const uint DicsFlagGlobal = 0x00000001;
        private const uint DiregDev = 0x00000001; // Open/Create/Delete device key
        private const uint KeyQueryValue = 0x0001;
        /// <summary>
        /// One UTF-16 null character; it is subtracted from returned byte counts so the terminator
        /// is not decoded into the string.
        /// </summary>
        private const int Utf16TerminatorSizeBytes = 2;
        /// <summary>
        /// Set by the static constructor and passed by ref to SetupDiGetDevicePropertyW; it cannot
        /// be readonly because ref needs an assignable variable outside the constructor.
        /// </summary>
        private static Devpropkey _devpkeyDeviceBusReportedDeviceDesc;

        /// <summary>
        /// One entry of GetAllComPorts' result; BusDescription is "N/A" when the device has no such
        /// property.
        /// </summary>
        public struct DeviceInfo
        {
            public string Name;
            public string Description;
            public string BusDescription;
        }

        /// <summary>
        /// Mirrors the native property key: a format GUID followed by a property id, in that field
        /// order.
        /// </summary>
        private struct Devpropkey
        {
            public Guid fmtid;
            public uint pid;
        }

        //Represents a structure that defines a device information element in a device information set.
        // https://msdn.microsoft.com/en-us/library/windows/hardware/ff550996(v=vs.85).aspx
        private struct SpDevinfoData
        {
            /// <summary>
            /// Must hold the struct's own marshaled size before each enumeration call;
            /// GetAllComPorts sets it on every pass.
            /// </summary>
            public uint cbSize;
            /// <summary>
            /// Field order and types follow the native layout, because the struct is passed by ref
            /// to native calls that fill these fields.
            /// </summary>
            public readonly Guid ClassGuid;
            public readonly uint DevInst;
            public readonly UIntPtr Reserved;
        }

        /// <summary>
        /// The values are registry property codes for SetupDiGetDeviceRegistryProperty; this class
        /// only uses SpdrpDevicedesc.
        /// </summary>
        public enum Spdrp : uint
        {
            /// <summary>Device Description</summary>
            SpdrpDevicedesc = 0, // DeviceDesc (R/W)
            /// <summary>Hardware ID</summary>
            SpdrpHardwareid = 1, // HardwareID (R/W)
            /// <summary>Compatible IDs</summary>
            SpdrpCompatibleids = 2, // CompatibleIDs (R/W)
            /// <summary>unused</summary>
            SpdrpUnused0 = 3, // unused

            /// <summary>Service</summary>
            SpdrpService = 4, // Service (R/W)
            /// <summary>unused</summary>
            SpdrpUnused1 = 5, // unused
            /// <summary>unused</summary>
            SpdrpUnused2 = 6, // unused
            /// <summary>Class</summary>
            SpdrpClass = 7, // Class (R--tied to ClassGUID)

            /// <summary>Class GUID</summary>
            SpdrpClassguid = 8, // ClassGUID (R/W)
            /// <summary>Driver</summary>
            SpdrpDriver = 9, // Driver (R/W)
            /// <summary>Config Flags</summary>
            SpdrpConfigflags = 10, // ConfigFlags (R/W)
            /// <summary>Mfg</summary>
            SpdrpMfg = 11, // Mfg (R/W)

            /// <summary>Friendly Name</summary>
            SpdrpFriendlyname = 12, // FriendlyName (R/W)
            /// <summary>Location Information</summary>
            SpdrpLocationInformation = 13, // LocationInformation (R/W)
            /// <summary>Physical Device Object Name</summary>
            SpdrpPhysicalDeviceObjectName = 14, // PhysicalDeviceObjectName (R)
            /// <summary>Capabilities</summary>
            SpdrpCapabilities = 15, // Capabilities (R)
            /// <summary>UI Number</summary>
            SpdrpUiNumber = 16, // UiNumber (R)

            /// <summary>Upper Filters</summary>
            SpdrpUpperfilters = 17, // UpperFilters (R/W)
            /// <summary>Lower Filters</summary>
            SpdrpLowerfilters = 18, // LowerFilters (R/W)
            /// <summary>Bus Type GUID</summary>
            SpdrpBustypeguid = 19, // Bus Type Guid, GUID_BUS_TYPE_XXX (R)
            /// <summary>Legacy Bus Type</summary>
            SpdrpLegacybustype = 20, // Legacy Bus Type, INTERFACE_TYPE (R)
            /// <summary>Bus Number</summary>
            SpdrpBusnumber = 21, // Bus Number (R)

            /// <summary>Enumerator Name</summary>
            SpdrpEnumeratorName = 22, // Enumerator Name (R)
            /// <summary>Security</summary>
            SpdrpSecurity = 23, // Security (R/W, binary form)
            /// <summary>Security (SDS Form)</summary>
            SpdrpSecuritySds = 24, // Security (W, SDS form)
            /// <summary>Device Type</summary>
            SpdrpDevtype = 25, // Device Type (R/W)
            /// <summary>Exclusive</summary>
            SpdrpExclusive = 26, // Device is exclusive-access (R/W)

            /// <summary>Characteristics</summary>
            SpdrpCharacteristics = 27, // Device Characteristics (R/W)
            /// <summary>Address</summary>
            SpdrpAddress = 28, // Device Address (R)
            /// <summary>UiNumberDescFormat</summary>
            SpdrpUiNumberDescFormat = 29, // UiNumberDescFormat (R/W)
            /// <summary>Device Power Data</summary>
            SpdrpDevicePowerData = 30, // Device Power Data (R)
            /// <summary>Removal Policy</summary>
            SpdrpRemovalPolicy = 31, // Removal Policy (R)

            /// <summary>Hardware Removal Policy</summary>
            SpdrpRemovalPolicyHwDefault = 32, // Hardware Removal Policy (R)
            /// <summary>Removal Policy Override</summary>
            SpdrpRemovalPolicyOverride = 33, // Removal Policy Override (RW)
            /// <summary>Install State</summary>
            SpdrpInstallState = 34, // Device Install State (R)
            /// <summary>Location Paths</summary>
            SpdrpLocationPaths = 35, // Device Location Paths (R)
        }

        /// <summary>
        /// Combinable flags for SetupDiGetClassDevs; GetAllComPorts passes DigcfPresent alone, so
        /// only devices currently present are listed.
        /// </summary>
        [Flags]
        public enum DiGetClassFlags : uint
        {
            DigcfDefault = 0x00000001, // only valid with DIGCF_DEVICEINTERFACE
            DigcfPresent = 0x00000002,
            DigcfAllclasses = 0x00000004,
            DigcfProfile = 0x00000008,
            DigcfDeviceinterface = 0x00000010,
        }

        /// <summary>
        /// Builds the property key once, before any static method can read it.
        /// </summary>
        static Win32DeviceMgmt()
        {
            _devpkeyDeviceBusReportedDeviceDesc = new Devpropkey
            {
                fmtid = new Guid(0x540b947e, 0x8b40, 0x45bc, 0xa8, 0xa2, 0x6a, 0x0b, 0x89, 0x4c, 0xbd, 0xa2),
                pid = 4
            };
        }

        [DllImport("kernel32.dll")]
        private static extern int GetLastError();

        [DllImport("advapi32.dll", CharSet = CharSet.Ansi, SetLastError = true, ExactSpelling = true)]
        private static extern int RegCloseKey(IntPtr hKey);

        /// <summary>
        /// The Unicode charset binds the wide entry point, so string data comes back as UTF-16,
        /// matching the Encoding.Unicode decode in GetDeviceName.
        /// </summary>
        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern int RegQueryValueEx(IntPtr hKey, string lpValueName, int lpReserved, out uint lpType, byte[] lpData, ref uint lpcbData);

        // https://msdn.microsoft.com/en-us/library/windows/hardware/ff551069(v=vs.85).aspx
        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiClassGuidsFromName(string className, ref Guid classGuidArray1Stitem,
            uint classGuidArraySize, out uint requiredSize);

        //https://docs.microsoft.com/en-us/windows/win32/api/setupapi/nf-setupapi-setupdiclassnamefromguidexa
        [DllImport("setupapi.dll")]
        private static extern int SetupDiClassNameFromGuid(ref Guid classGuid, StringBuilder className,
            int classNameSize, ref int requiredSize);

        //https://msdn.microsoft.com/en-us/library/windows/hardware/ff550805(v=vs.85).aspx
        [DllImport("setupapi.dll")]
        private static extern int SetupDiDestroyDeviceInfoList(IntPtr deviceInfoSet);
        

        // https://msdn.microsoft.com/en-us/library/windows/hardware/ff551120(v=vs.85).aspx
        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiEnumDeviceInfo(IntPtr deviceInfoSet, uint memberIndex,
            ref SpDevinfoData deviceInterfaceData);

        /// <summary>
        /// GetAllComPorts passes 0 for the enumerator and the parent, so only the class GUID and
        /// the flags filter the set.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern IntPtr SetupDiGetClassDevs(ref Guid gClass, uint iEnumerator, uint hParent,
            DiGetClassFlags nFlags);

        /// <summary>
        /// The explicit W entry point fills the buffer with UTF-16 text for string properties.
        /// </summary>
        [DllImport("setupapi.dll", SetLastError = true)]
        private static extern bool SetupDiGetDevicePropertyW(IntPtr deviceInfoSet,
            [In] ref SpDevinfoData deviceInfoData, [In] ref Devpropkey propertyKey, out uint propertyType,
            byte[] propertyBuffer, uint propertyBufferSize, out uint requiredSize, uint flags);

        // https://msdn.microsoft.com/en-us/library/windows/hardware/ff551967(v=vs.85).aspx
        [DllImport("setupapi.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool SetupDiGetDeviceRegistryProperty(IntPtr deviceInfoSet,
            ref SpDevinfoData deviceInfoData, Spdrp property,
            out uint propertyRegDataType, byte[] propertyBuffer, uint propertyBufferSize,
            out uint requiredSize);

        // https://msdn.microsoft.com/en-us/library/windows/hardware/ff551070(v=vs.85).aspx
        [DllImport("Setupapi", SetLastError = true, CharSet = CharSet.Auto)]
        private static extern IntPtr SetupDiOpenDevRegKey(IntPtr hDeviceInfoSet, ref SpDevinfoData deviceInfoData,
            uint scope, uint hwProfile, uint parameterRegistryValueKind, uint samDesired);

        /// <summary>
        /// Results are ordered by class GUID, then by each set's enumeration index. A read error on
        /// any one device aborts the whole call with an exception, and no partial list is returned.
        /// </summary>
        public static List<DeviceInfo> GetAllComPorts()
        {
            var guidDeviceInterfaceComPort = GetClassGuiDs("Ports");

            List<DeviceInfo> deviceInfoList = new List<DeviceInfo>();

            for (int i = 0; i < guidDeviceInterfaceComPort.Length; i++)
            {
                var deviceInfoSet = SetupDiGetClassDevs(ref guidDeviceInterfaceComPort[i], 0, 0,
                    DiGetClassFlags.DigcfPresent);
                // A zero handle throws; this check comes before the try, so this path has no set
                // to destroy.
                if (deviceInfoSet == IntPtr.Zero)
                    throw new Exception("Failed to get device information set for the COM ports");

                try
                {
                    var deviceInfoData = new SpDevinfoData();
                    // Index into the current set; SetupDiEnumDeviceInfo returning false ends the
                    // loop, and besides an exception that is the only way out.
                    uint i2 = 0;
                    while (true)
                    {
                        // Reset on every pass because the native call requires cbSize to equal the
                        // struct size before it fills the other fields.
                        deviceInfoData.cbSize = (uint)Marshal.SizeOf(typeof(SpDevinfoData));
                        if (!SetupDiEnumDeviceInfo(deviceInfoSet, i2, ref deviceInfoData))
                            break;

                        DeviceInfo devInfo = new DeviceInfo();

                        devInfo.Name = GetDeviceName(deviceInfoSet, deviceInfoData);
                        devInfo.Description = GetDeviceDescription(deviceInfoSet, deviceInfoData);
                        devInfo.BusDescription = GetDeviceBusDescription(deviceInfoSet, deviceInfoData);

                        // A substring test: "COM3" and "COM12" pass, while a port named, for
                        // example, "LPT1" is dropped.
                        if (devInfo.Name.Contains("COM"))
                        {
                            deviceInfoList.Add(devInfo);
                        }

                        i2 += 1;
                    }
                }
                finally
                {
                    // Runs on the normal break and on exceptions from the readers, so the set is
                    // always released.
                    SetupDiDestroyDeviceInfoList(deviceInfoSet);
                }
            }
            return deviceInfoList;
        }

        /// <summary>
        /// First asks with room for one GUID. If that succeeds but reports more, for example
        /// requiredSize 2, it reallocates a two-element array and asks again; with a requiredSize
        /// of 0 or 1 the one-element array is returned as it is. A failed first call throws
        /// Win32Exception, which carries the last Win32 error.
        /// </summary>
        private static Guid[] GetClassGuiDs(string className)
        {
            var pClassGuidArray = new Guid[1];
            if (SetupDiClassGuidsFromName(className, ref pClassGuidArray[0], 1, out uint requiredSize))
            {
                if (1 < requiredSize)
                {
                    pClassGuidArray = new Guid[requiredSize];
                    SetupDiClassGuidsFromName(className, ref pClassGuidArray[0], requiredSize, out requiredSize);
                }
            }
            else
            {
                throw new Win32Exception();
            }

            return pClassGuidArray;
        }

        /// <summary>
        /// Cuts the string using requiredSize, the byte count the call reports: a value "ABCD" plus
        /// its terminator is 10 bytes, so 8 bytes decode to four characters. Any failure, such as a
        /// device without this property, gives "N/A".
        /// </summary>
        private static string GetDeviceBusDescription(IntPtr hDeviceInfoSet, SpDevinfoData deviceInfoData)
        {
            var propertyBuffer = new byte[BufferSize];
            if (!SetupDiGetDevicePropertyW(hDeviceInfoSet, ref deviceInfoData, ref _devpkeyDeviceBusReportedDeviceDesc,
                out _, propertyBuffer, BufferSize, out uint requiredSize, 0))
            {
                return "N/A";
            }

            return Encoding.Unicode.GetString(propertyBuffer, 0, (int)(requiredSize - Utf16TerminatorSizeBytes));
        }

        /// <summary>
        /// Decodes the same way as the bus description, but a failed read throws instead of
        /// returning a fallback.
        /// </summary>
        private static string GetDeviceDescription(IntPtr hDeviceInfoSet, SpDevinfoData deviceInfoData)
        {
            var propertyBuffer = new byte[BufferSize];
            if (!SetupDiGetDeviceRegistryProperty(hDeviceInfoSet, ref deviceInfoData, Spdrp.SpdrpDevicedesc, out _,
                propertyBuffer, BufferSize,
                out uint requiredSize))
            {
                throw new Exception("Can not read registry value PortName for device " + deviceInfoData.ClassGuid.ToString());
            }

            return Encoding.Unicode.GetString(propertyBuffer, 0, (int)(requiredSize - Utf16TerminatorSizeBytes));
        }

        /// <summary>
        /// Reads the PortName value from the device's own registry key, opened for query only.
        /// propertyBufferSize goes in as the buffer capacity and comes back as the number of bytes
        /// written, terminator included, and that number sets the decode length.
        /// </summary>
        private static string GetDeviceName(IntPtr pDevInfoSet, SpDevinfoData deviceInfoData)
        {
            var hDeviceRegistryKey = SetupDiOpenDevRegKey(pDevInfoSet, ref deviceInfoData, DicsFlagGlobal, 0, DiregDev,
                KeyQueryValue);
            // A zero handle means the key could not be opened, and the method throws before any
            // buffer work.
            if (hDeviceRegistryKey == IntPtr.Zero)
            {
                throw new Exception("Failed to open a registry key for device-specific configuration information");
            }

            var propertyBuffer = new byte[BufferSize];
            var propertyBufferSize = (uint)propertyBuffer.Length;

            try
            {
                if (RegQueryValueEx(hDeviceRegistryKey, "PortName", 0, out _, propertyBuffer, ref propertyBufferSize) != 0)
                {
                    throw new Exception("Can not read registry value PortName for device " + deviceInfoData.ClassGuid.ToString());
                }
            }
            finally
            {
                // The key is closed on both the success path and the throw path.
                RegCloseKey(hDeviceRegistryKey);
            }

            return Encoding.Unicode.GetString(propertyBuffer, 0, (int)(propertyBufferSize - Utf16TerminatorSizeBytes));
        }
    }
}
