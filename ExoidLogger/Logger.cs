using System;
using System.Collections.Generic;
using System.IO;

namespace ExoidLogger
{
    /// <summary>
    /// The application a log belongs to; each has its own log file.
    /// </summary>
    public enum LoggerAppEnum
    {
        AlvoTo
    }

    /// <summary>
    /// Writes lines of time, group and text to one log file per application, under the user's
    /// application data. Several loggers of one application share its file.
    /// </summary>
    public class Logger
    {
        private static readonly Dictionary<string, object> FileLocks = new Dictionary<string, object>();

        private readonly string _logFile;
        private readonly object _fileLock;

        public LoggerAppEnum LoggerApp { get; }

        /// <summary>
        /// newLogFile starts the application's log afresh; the loggers that parts of the program
        /// make for an application already logging pass false and add to its file.
        /// </summary>
        public Logger(LoggerAppEnum app, bool newLogFile)
        {
            LoggerApp = app;
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Belvonia", "Logs");
            Directory.CreateDirectory(folder);
            _logFile = Path.Combine(folder, app + ".log");
            lock (FileLocks)
            {
                if (!FileLocks.TryGetValue(_logFile, out _fileLock))
                {
                    _fileLock = new object();
                    FileLocks.Add(_logFile, _fileLock);
                }
            }
            if (newLogFile)
            {
                lock (_fileLock)
                {
                    File.WriteAllText(_logFile, "");
                }
            }
        }

        public void Log(string message)
        {
            Write("", "", message);
        }

        public void Log(string message, string group)
        {
            Write("", group, message);
        }

        public void LogTrace(string message, string group)
        {
            Write("TRACE", group, message);
        }

        public void LogError(Exception ex)
        {
            Write("ERROR", "", ex.ToString());
        }

        public void LogError(Exception ex, string group)
        {
            Write("ERROR", group, ex.ToString());
        }

        public void LogError(string message, string group)
        {
            Write("ERROR", group, message);
        }

        public void LogError(string message, Exception ex)
        {
            Write("ERROR", "", message + ": " + ex);
        }

        public void LogError(string message, Exception ex, string group)
        {
            Write("ERROR", group, message + ": " + ex);
        }

        private void Write(string level, string group, string message)
        {
            string line = string.Format("{0:yyyy-MM-dd HH:mm:ss.fff}\t{1}\t{2}\t{3}{4}",
                DateTime.Now, level, group ?? "", message, Environment.NewLine);
            lock (_fileLock)
            {
                using (var stream = new FileStream(_logFile, FileMode.Append, FileAccess.Write, FileShare.ReadWrite))
                using (var writer = new StreamWriter(stream))
                {
                    writer.Write(line);
                }
            }
        }
    }
}
