namespace AlvoTo
{
    /// <summary>
    /// A recording in the list BlockadeViewer.GetFiles gives; that list is always empty and nothing
    /// reads it, so the record carries nothing.
    /// </summary>
    public class SampledRecord
    {
    }
}
