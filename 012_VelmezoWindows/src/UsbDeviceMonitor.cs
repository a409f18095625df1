/*
 * Wraps a native USB monitor pointer and exposes device arrival and removal as DeviceAdded and
 * DeviceRemoved events that carry the device path. NotifyDeviceAdded and NotifyDeviceRemoved are
 * the public methods that raise them, and nothing happens when there are no subscribers. Dispose()
 * calls DisposeManaged and suppresses finalization.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.ExceptionServices;
using Velmezo.Windows.impl;

namespace Velmezo.Windows
{
    public partial class UsbDeviceMonitor : IDisposable
    {
        private unsafe impl.UsbDeviceMonitor* mMonitor;

        public delegate void DeviceChangeDelegate(System.String path);

        public event DeviceChangeDelegate DeviceAdded;
        protected void raise_DeviceAdded(System.String value0) { if (DeviceAdded != null) DeviceAdded(value0); }
        public event DeviceChangeDelegate DeviceRemoved;
        protected void raise_DeviceRemoved(System.String value0) { if (DeviceRemoved != null) DeviceRemoved(value0); }

        private void OnDeviceAdded()
        {
        }

        private void OnDeviceRemoved()
        {
        }

        /// <summary>
        /// The path is passed through unchanged, so every subscriber receives the same string,
        /// including null.
        /// </summary>
        public void NotifyDeviceAdded(string path)
        {
            if (DeviceAdded != null)
                DeviceAdded(path);
        }

        public void NotifyDeviceRemoved(string path)
        {
            if (DeviceRemoved != null)
                DeviceRemoved(path);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual unsafe void Dispose(bool disposing)
        {
            // Only the disposing path does any work; a call with false returns without releasing
            // anything.
            if (disposing)
            {
                this.DisposeManaged();
                return;
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);
        }
    }
}
