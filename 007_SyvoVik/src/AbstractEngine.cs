/*
 * Publishes engine output through two events, one for finished blockades and one for each batch of
 * processed records. The Handle properties report whether anything is subscribed, and AddBlockade
 * and SendData raise their event only then, so callers can skip building data nobody will receive.
 */
namespace SyvoVik
{
    using SyvoVik.aData.Filters;
    
    public abstract class AbstractEngine : AbstractFilter
    {
        public event NewBlockadeEventHandler OnBlockadeEvent;
        public delegate void NewBlockadeEventHandler(Blockade data);
        public event ProcessedDataEventHandler OnProcessedData;
        public delegate void ProcessedDataEventHandler(EnigmaDataRecord[] data);

        public bool HandleBlockadeEvents => OnBlockadeEvent == null ? false : true;

        public bool HandleProcessedDataEvents => OnProcessedData == null ? false : true;

        public void AddBlockade(Blockade data)
        {
            if (HandleBlockadeEvents)
            {
                OnBlockadeEvent(data);
            }
        }
        public void SendData(EnigmaDataRecord[] data)
        {
            if (HandleProcessedDataEvents)
            {
                OnProcessedData(data);
            }
        }

        protected AbstractEngine() { }
    }
}
