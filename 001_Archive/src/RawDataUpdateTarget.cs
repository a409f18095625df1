namespace Archive;


using SyvoVik.aData.Dialogs;

using SolFS;

/// <summary>
/// Holds the archive to change and the progress display to report to during a raw data update.
/// </summary>
public class RawDataUpdateTarget
{
    /// <summary>
    /// I actually know what this is... it's the SolFS archive file we're operating on
    /// </summary>
    public SolFSStorage Archive { get; set; }



    /// <summary>
    /// Receives progress reports while the update runs.
    /// </summary>
    public IProgressCallback ProgressWindow { get; set; }
}
