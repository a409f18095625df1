/*
 * Creates a native monitor for one vendor and product ID pair and frees it on managed disposal.
 * The null check makes a second disposal do nothing.
 */
namespace Velmezo.Windows
{
    public unsafe partial class UsbDeviceMonitor
    {
        public UsbDeviceMonitor(uint vid, uint pid)
        {
            mMonitor = impl.UsbDeviceMonitor.Create(vid, pid);
        }

        private void DisposeManaged()
        {
            if (mMonitor != null)
            {
                impl.UsbDeviceMonitor.Free(mMonitor);
                mMonitor = null;
            }
        }
    }
}
