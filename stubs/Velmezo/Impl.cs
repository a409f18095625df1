// Stand-in for the native side of Velmezo.Windows (Velmezo.Windows.impl: SetupImpl and
// UsbDeviceMonitor), which watches Windows for USB device arrivals and removals. That host can't
// be had here: these are plain unmanaged structs made and freed through pointers, and they see no
// OS notifications.
using System.Runtime.InteropServices;

namespace Velmezo.Windows.impl
{
    public unsafe struct SetupImpl
    {
        public static SetupImpl* Create()
        {
            SetupImpl* impl = (SetupImpl*)Marshal.AllocHGlobal(sizeof(SetupImpl));
            *impl = new SetupImpl();
            return impl;
        }

        public static void Free(SetupImpl* impl)
        {
            Marshal.FreeHGlobal((System.IntPtr)impl);
        }
    }

    public unsafe struct UsbDeviceMonitor
    {
        public uint Vid;
        public uint Pid;

        public static UsbDeviceMonitor* Create(uint vid, uint pid)
        {
            UsbDeviceMonitor* monitor = (UsbDeviceMonitor*)Marshal.AllocHGlobal(sizeof(UsbDeviceMonitor));
            monitor->Vid = vid;
            monitor->Pid = pid;
            return monitor;
        }

        public static void Free(UsbDeviceMonitor* monitor)
        {
            Marshal.FreeHGlobal((System.IntPtr)monitor);
        }
    }
}
