using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using ExoidLogger;

namespace AlvoTo
{
    /// <summary>
    /// Where the program's handled errors end: each is logged, shown in an ErrorDialog when asked
    /// (its Send answer makes a report), and ends the program when it is fatal.
    /// </summary>
    public static class ErrorHandler
    {
        private const string LogGroup = "ErrorHandler";

        private static readonly Logger Log = new Logger(LoggerAppEnum.AlvoTo, false);

        public static void HandleError(Exception e, bool terminate, bool showDialog)
        {
            HandleError("", e, terminate, showDialog);
        }

        public static void HandleError(string message, Exception e, bool terminate, bool showDialog)
        {
            var text = string.IsNullOrEmpty(message) ? e?.Message ?? "" : message;
            if (e != null)
                Log.LogError(text, e, LogGroup);
            else
                Log.LogError(text, LogGroup);

            if (showDialog)
            {
                // The dialog reads as a fatal error by default; an error the program goes on
                // from gets its own upper text.
                try
                {
                    using (var dialog = new ErrorDialog())
                    {
                        if (!terminate)
                            dialog.SetForeText("This application has met an error and will go on: " + text);
                        if (dialog.ShowDialog() == DialogResult.Yes)
                            SendReport(text + Environment.NewLine + e);
                    }
                }
                catch (Exception dialogError)
                {
                    Log.LogError("The error dialog could not be shown", dialogError, LogGroup);
                }
            }

            if (terminate)
                Environment.Exit(1);
        }

        /// <summary>
        /// The support service that took these reports is not part of this build: the report
        /// (the description and the program's log) is written to the log folder instead, and the
        /// user is told where.
        /// </summary>
        public static void SendReport(string description)
        {
            // The folder ExoidLogger writes the program's log to.
            var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Belvonia", "Logs");
            Directory.CreateDirectory(folder);
            var reportFile = Path.Combine(folder, string.Format("ErrorReport_{0:yyyyMMdd_HHmmss_fff}.txt", DateTime.Now));

            var report = new StringBuilder();
            report.AppendLine("Error report");
            report.AppendLine(string.Format("Time: {0:yyyy-MM-dd HH:mm:ss}", DateTime.Now));
            report.AppendLine("Version: " + Application.ProductVersion);
            report.AppendLine("System: " + Environment.OSVersion);
            report.AppendLine();
            report.AppendLine(description);
            var logFile = Path.Combine(folder, LoggerAppEnum.AlvoTo + ".log");
            if (File.Exists(logFile))
            {
                report.AppendLine();
                report.AppendLine("Log:");
                using (var stream = new FileStream(logFile, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                using (var reader = new StreamReader(stream))
                {
                    report.Append(reader.ReadToEnd());
                }
            }
            File.WriteAllText(reportFile, report.ToString());

            Log.Log("Error report written to " + reportFile, LogGroup);
            MessageBoxEx.Show("The report could not be sent to support from here. It was written to " + reportFile, "Error report");
        }
    }
}
