using System;
using System.IO;
using AlvoTo.Properties;

namespace AlvoTo
{
    /// <summary>
    /// Reads the update notice the update server gives at Settings.UpdateAddress. The notice is
    /// plain text: a line "version=" with the newest version, a line "installer=" with the address
    /// of its installer, and any other lines are notes for the user.
    /// </summary>
    public static class Updater
    {
        public static string DownloadString
        {
            get { return Settings.Default.UpdateAddress; }
        }

        /// <summary>
        /// True only when both versions read and the notice's is the newer.
        /// </summary>
        public static bool VersionNeedsUpdating(string currentVersion, string updates)
        {
            Version current, newest;
            return Version.TryParse(currentVersion, out current) && Version.TryParse(Value(updates, "version"), out newest) && newest > current;
        }

        /// <summary>
        /// The installer's address, or null when there is nothing to update to.
        /// </summary>
        public static string RemoteInstaller(string currentVersion, string updates)
        {
            return VersionNeedsUpdating(currentVersion, updates) ? Value(updates, "installer") : null;
        }

        /// <summary>
        /// Where the installer is downloaded to: its own file name in a Belvonia folder under the
        /// temporary folder; null when there is nothing to update to.
        /// </summary>
        public static string LocalInstaller(string currentVersion, string updates)
        {
            Uri address;
            if (!Uri.TryCreate(RemoteInstaller(currentVersion, updates), UriKind.Absolute, out address))
                return null;
            return Path.Combine(Path.GetTempPath(), "Belvonia", Path.GetFileName(address.LocalPath));
        }

        private static string Value(string updates, string name)
        {
            foreach (var line in (updates ?? "").Split('\n'))
            {
                var equals = line.IndexOf('=');
                if (equals > 0 && line.Substring(0, equals).Trim().Equals(name, StringComparison.OrdinalIgnoreCase))
                    return line.Substring(equals + 1).Trim();
            }
            return null;
        }
    }
}
