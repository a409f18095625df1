namespace TestFrameWork
{
    /// <summary>
    /// An object a test can query for its named counters.
    /// </summary>
    public interface ITestObject
    {
        ulong GetCounterValue(string name);
    }
}
