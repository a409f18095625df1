using System;
using System.IO;
using ExoidLogger;

namespace ExConfig
{
    /// <summary>
    /// Keeps where the program's data directory is: one line in ExoidData.txt in the user's
    /// Belvonia folder (where the logs are kept too), read again on the next start.
    /// </summary>
    public class ExoidData
    {
        private readonly Logger _logger;

        private readonly string _file = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Belvonia", "ExoidData.txt");

        public ExoidData(Logger logger)
        {
            _logger = logger;
        }

        public void SetDataDirectory(string directory)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(_file));
            File.WriteAllText(_file, directory);
            _logger?.Log("Data directory set to " + directory, "ExoidData");
        }

        /// <summary>
        /// The directory last set, or "" when none has been.
        /// </summary>
        public string DataDirectory()
        {
            return File.Exists(_file) ? File.ReadAllText(_file).Trim() : "";
        }
    }
}
