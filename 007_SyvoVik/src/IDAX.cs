/*
 * Removes raw-data entries from a zip archive with DotNetZip and saves the archive back to the
 * same path. Both overloads return false when the archive file does not exist or when any
 * exception is thrown. They return true otherwise, even when no entry matched.
 */
using System;
using System.IO;
using Ionic.Zip;

namespace SyvoVik
{
    public class Idax
    {
        public static string RawDataFolder
        {
            get { return "RawData"; }
        }

        public static bool DeleteRawData(string archive)
        {
            if (!File.Exists(archive))
                return false;
            try
            {
                using (ZipFile zip = ZipFile.Read(archive))
                {
                    // Zip64 extensions are forced when the archive is saved.
                    zip.UseZip64WhenSaving = Zip64Option.Always;

                    // Selects every entry whose name falls under the RawData folder.
                    var selection = String.Format("name = {0}/*", RawDataFolder);
                    var entries = zip.SelectEntries(selection);
                    if (entries.Count > 0)
                    {
                        foreach (var v in entries)
                        {
                            zip.RemoveEntry(v);
                        }
                    }
                    // Save is called whether or not anything was removed.
                    zip.Save();    
                }
            }
            catch (Exception exception)
            {
                // HandleError has an empty body, so the exception is dropped and the false result
                // is the only sign of failure.
                HandleError(exception);
                return false;
            }
            return true;
        }

        private static void HandleError(Exception exception)
        {
        }

        public static bool DeleteRawData(string archive, string file)
        {
            if (!File.Exists(archive))
                return false;
            try
            {
                using (ZipFile zip = ZipFile.Read(archive))
                {
                    zip.UseZip64WhenSaving = Zip64Option.Always;

                    // The trailing wildcard matches every name that starts with the given file
                    // name inside RawData. For example, "run1" also matches "run10".
                    var selection = String.Format("name = '{0}/{1}*'", RawDataFolder, file);
                    var entries = zip.SelectEntries(selection);
                    if (entries.Count > 0)
                    {
                        foreach (var v in entries)
                        {
                            zip.RemoveEntry(v);
                        }
                    }
                    zip.Save();
                }
            }
            catch (Exception exception)
            {
                HandleError(exception);
                return false;
            }
            return true;
        }
    }
}
