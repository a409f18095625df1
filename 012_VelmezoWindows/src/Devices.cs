/*
 * Wraps a native setup object in a managed class that raises a parameterless DeviceChange event
 * and creates UsbDeviceMonitor instances for a vendor and product ID; cleanup follows the
 * Dispose(bool) pattern.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Velmezo.Windows.impl;

namespace Velmezo.Windows
{
    public unsafe partial class Devices : IDisposable
    {
        private unsafe SetupImpl* m_impl;

        public delegate void VoidDelegte();
        public event VoidDelegte DeviceChange;
        protected void raise_DeviceChange() { if (DeviceChange != null) DeviceChange(); }

        public void NotifyDeviceChange()
        {
            if (DeviceChange != null)
                DeviceChange();
        }

        /// <summary>
        /// The new monitor is not stored here, so the caller owns it and must dispose it.
        /// </summary>
        public UsbDeviceMonitor CreateDeviceMonitor(uint vid, uint pid)
        {
            UsbDeviceMonitor um = new UsbDeviceMonitor(vid, pid);
            return um;
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(bool disposing)
        {
            // Managed cleanup returns early, so DisposeUnmanaged runs only when disposing is
            // false.
            if (disposing)
            {
                this.DisposeManaged();
                return;
            }
            this.DisposeUnmanaged();
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
