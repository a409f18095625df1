/*
 * Opens an existing SolFS archive for read-write so that single entries can be removed from it.
 * Opening problems are logged rather than thrown, and DeleteFile only acts while the storage is
 * active. Dispose closes the storage and ignores any errors.
 */
using System;
using System.IO;
using SolFS;
using ExoidLogger;

namespace SignalProcessor.IO
{
    public class DataEditor : IDisposable
    {
        private string _archive;
        private readonly Logger _logger;
        private SolFSStorage _storage;

        public DataEditor(string archive, Logger log)
        {
            _logger = log;
            Initialise(archive);
        }

        public void Dispose()
        {
            try
            {
                _storage.Close();
                _storage.Dispose();
                return;
            } catch { }
        }

        public void DeleteFile(string file)
        {
            try
            {
                // When the archive could not be opened, Active is false and the call does nothing.
                if (_storage.Active && _storage.FileExists(file)) _storage.DeleteFile(file);
            } catch (Exception e)
            {
                _logger.LogError(e);
            }
        }

        /// <summary>
        /// Open the required SR file for editing
        /// </summary>
        /// <param name="archive"></param>
        private void Initialise(string archive)
        {
            _logger.Log("DataEditor-Initialise");
            _archive = archive;

            // The registration key is set before the storage object is created and opened.
            SolFSStorage.SetRegistrationKey(FileProcessor.SolKey);
            _storage = new SolFSStorage
            {
                FileName = _archive,
                PageSize = 65536
            };

            // A missing archive is only logged, so the storage stays unopened.
            if (File.Exists(_archive))
            {
                try
                {
                    _storage.Open(StorageOpenMode.OpenForReadWrite);
                    _logger.Log("DataEditor:-Opened " + _archive);
                } catch (Exception e)
                {
                    _logger.Log("DataEditor:-Could not open the archive for editing as " + e.Message);
                }

            }
            else _logger.Log("DataEditor:-Could Not Open " + _archive);
        }
    }
}
