/*
 * Creates a native setup handle when the object is constructed and frees it on disposal. Setting
 * the field to null after the free makes a repeated disposal do nothing.
 */
using Velmezo.Windows.impl;

namespace Velmezo.Windows
{
    public unsafe partial class Devices
    {
        public Devices()
        {
            m_impl = SetupImpl.Create();
        }

        ~Devices()
        {
            this.Dispose(false);
        }

        private void DisposeManaged()
        {
            this.DisposeUnmanaged();
        }

        private void DisposeUnmanaged()
        {
            if (m_impl != null)
            {
                SetupImpl.Free(m_impl);
                m_impl = null;
            }
        }
    }
}
