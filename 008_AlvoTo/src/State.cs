namespace AlvoTo
{
    /// <summary>
    /// The main window's states (MainForm.CurrentState).
    /// </summary>
    public enum State
    {
        Disconnected,
        Idle,
        SamplingData,
        AquiringData,
        ChargeAnalysis
    }
}
