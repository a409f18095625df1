using System;
using System.Windows.Forms;

namespace AlvoTo
{
    /// <summary>
    /// Holds the keyboard off the program while it lives: MainForm.IdleTime keeps one for as long
    /// as files load on a worker thread, so keys cannot act on its windows meanwhile. It is a
    /// message filter that swallows the program's key messages. Mono keeps one filter list for
    /// all its message loops, so it holds whichever thread makes it; under .NET a filter belongs
    /// to the loop of the thread that adds it.
    /// </summary>
    public sealed class KeyboardHook : IMessageFilter, IDisposable
    {
        // WM_KEYFIRST..WM_KEYLAST: key down/up, characters, system keys and dead keys.
        private const int FirstKeyMessage = 0x0100;
        private const int LastKeyMessage = 0x0109;

        public KeyboardHook()
        {
            Application.AddMessageFilter(this);
        }

        public bool PreFilterMessage(ref Message m)
        {
            return m.Msg >= FirstKeyMessage && m.Msg <= LastKeyMessage;
        }

        public void Dispose()
        {
            Application.RemoveMessageFilter(this);
        }
    }
}
