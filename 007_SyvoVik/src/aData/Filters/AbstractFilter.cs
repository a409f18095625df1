namespace SyvoVik.aData.Filters
{
    /// <summary>
    /// A stage of the processing chain: engines start, stop, pause and process the data pushed
    /// into them.
    /// </summary>
    public abstract class AbstractFilter
    {
        public abstract void Start();

        public abstract void Stop();

        public virtual void Pause()
        {
        }

        public abstract void Process();
    }
}
