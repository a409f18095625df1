/*
 * Wraps an ExoidMessage with a Sent flag, initially false, and exposes the message's correlation
 * id.
 */
namespace SolvaNex
{
    public class CommandData
    {
        public byte CorrelationId => Message.CorrelationId;

        public ExoidMessage Message { get; set; }

        public bool Sent { get; set; }

        public CommandData()
        {
            Sent = false;
        }
    }
}
