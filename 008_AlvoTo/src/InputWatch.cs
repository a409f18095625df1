using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace AlvoTo
{
    /// <summary>
    /// The time of the program's last keyboard or mouse input, for the idle lock-out of Part 11
    /// mode: a message filter, as KeyboardHook, that lets every message on. It watches while its
    /// container (the main window's components) lives.
    /// </summary>
    public sealed class InputWatch : Component, IMessageFilter
    {
        // WM_KEYFIRST..WM_KEYLAST and WM_MOUSEFIRST..WM_MOUSELAST.
        private const int FirstKeyMessage = 0x0100;
        private const int LastKeyMessage = 0x0109;
        private const int FirstMouseMessage = 0x0200;
        private const int LastMouseMessage = 0x020E;

        public InputWatch(IContainer container)
        {
            container.Add(this);
            Application.AddMessageFilter(this);
        }

        public DateTime LastInput { get; private set; } = DateTime.Now;

        public bool PreFilterMessage(ref Message m)
        {
            if ((m.Msg >= FirstKeyMessage && m.Msg <= LastKeyMessage) || (m.Msg >= FirstMouseMessage && m.Msg <= LastMouseMessage))
                LastInput = DateTime.Now;
            return false;
        }

        protected override void Dispose(bool disposing)
        {
            Application.RemoveMessageFilter(this);
            base.Dispose(disposing);
        }
    }
}
