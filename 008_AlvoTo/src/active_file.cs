using System;
using SyvoVik;

namespace AlvoTo
{
    /// <summary>
    /// One raw recording (.irbd) written out as CSV, run on its own thread by the back-stage
    /// export button. EnigmaDataStreamRecorder numbers the output: "run.CSV" is written as
    /// "run1.CSV".
    /// </summary>
    public class active_file
    {
        public string inFile;

        public string outFile;

        public void Process()
        {
            Export(recorder => recorder.OutputToCSV(inFile, outFile));
        }

        /// <summary>
        /// Runs one export and closes the recording it read; an error is reported, not thrown,
        /// since nothing waits for the thread.
        /// </summary>
        internal void Export(Action<EnigmaDataStreamRecorder> output)
        {
            var recorder = new EnigmaDataStreamRecorder();
            try
            {
                output(recorder);
            }
            catch (Exception e)
            {
                ErrorHandler.HandleError("The raw data could not be exported", e, false, true);
            }
            finally
            {
                recorder.CloseReader();
            }
        }
    }
}
