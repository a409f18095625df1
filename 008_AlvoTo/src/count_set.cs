namespace AlvoTo
{
    /// <summary>
    /// The back-stage CSV export split into val files of equal length ("run1.CSV" to "runN.CSV",
    /// the last one taking the remainder); the button allows 2 to 10.
    /// </summary>
    public class count_set
    {
        public active_file activeFile;

        public int val;

        public void ProcessRepeated()
        {
            activeFile.Export(recorder => recorder.OutputToCSV(activeFile.inFile, activeFile.outFile, val));
        }
    }
}
