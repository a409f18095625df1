namespace SyvoVik
{
    /// <summary>
    /// Where an axis title sits along its axis, stored as an int in CSAxis.Position (the styles
    /// default to 1, the centre).
    /// </summary>
    public enum AxisLayoutAlignment
    {
        Near,
        Center,
        Far
    }
}
