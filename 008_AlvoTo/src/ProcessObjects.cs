using System.Collections.Generic;
using SyvoVik;
using SyvoVik.aData.Dialogs;

namespace AlvoTo
{
    /// <summary>
    /// This bundles what loading several files needs: the paths and the progress window to report
    /// to (MainForm.IdleTime).
    /// </summary>
    public class FileProcessObject
    {
        public string[] DataItem { get; }

        public ProgressWindow StatusWindow { get; }

        public FileProcessObject(string[] files, ProgressWindow status)
        {
            DataItem = files;
            StatusWindow = status;
        }
    }

    /// <summary>
    /// This bundles what loading one file needs: its path and the progress window to report to
    /// (MainForm.IdleTime).
    /// </summary>
    public class CsvProcessObject
    {
        public string DataItem { get; }

        public ProgressWindow StatusWindow { get; }

        public CsvProcessObject(string file, ProgressWindow status)
        {
            DataItem = file;
            StatusWindow = status;
        }
    }

    /// <summary>
    /// This bundles what processing raw recordings needs: their records and the progress window to
    /// report to (MainForm.ProcessRawFiles).
    /// </summary>
    public class ListProcessObject
    {
        public List<SaveRecord> DataItems { get; }

        public ProgressWindow StatusWindow { get; }

        public ListProcessObject(List<SaveRecord> records, ProgressWindow status)
        {
            DataItems = records;
            StatusWindow = status;
        }
    }
}
