// Stand-in for the SolFS single-file storage library (not served by any registry), written from
// its callers in this tree. A storage really keeps folders and files inside one file on disk, in
// this stand-in's own format:
//   header   "SFSC" (ASCII), int32 format version (1), int32 page size, int32 entry count
//   entries  path (BinaryWriter string, '/'-separated), byte kind (0 file, 1 folder),
//            int64 length, then that many bytes of content
// Open reads the index; a file's content is read from disk when a stream first opens it. Changes
// are kept in memory and the whole container is written anew (to "<file>.tmp", which then
// replaces the storage file) on Close, Dispose and Compact. Paths may use '\' or '/' and are
// case-insensitive; missing parent folders are created as needed. The registration key,
// passwords, encryption and compression arguments are accepted and not applied; PageSize is only
// stored in the header. Search results are taken when FindFirst/FindFirstEx runs, so deleting the
// found files while walking them with FindNext is safe.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SolFS
{
    public enum StorageOpenMode
    {
        // Opens an existing storage for reading and writing; fails with error -8 when it is missing.
        OpenExisting = 0,
        omOpenExisting = OpenExisting,
        somOpenExisting = OpenExisting,
        smOpen = OpenExisting,
        ReadWriteExisting = OpenExisting,
        OpenForReadWrite = OpenExisting,
        // Creates a new empty storage; fails when the file already exists.
        CreateNew = 1,
        omCreateNew = CreateNew,
        // Creates a new empty storage, replacing an existing file.
        CreateAlways = 2,
        // Opens the storage for update, creating it when it is missing.
        Update = 3
    }

    // Used by FindFirstEx; the values are the attribute numbers the callers also pass as ints.
    public enum StorageSearchKind
    {
        FilesOnly = 1,
        FoldersOnly = 2
    }

    public enum SolFSEncryption
    {
        None = 0,
        NoEncryption = None,
        ecNoEncryption = None,
        ecNone = None,
        solfsENone = None
    }

    public enum SolFSCompression
    {
        None = 0,
        solfsCompNone = None
    }

    public class ESolFSError : Exception
    {
        internal const int StorageDamaged = -1;
        internal const int FileNotFound = -8;
        internal const int PathNotFound = -9;
        internal const int AccessDenied = -10;
        internal const int AlreadyExists = -20;
        internal const int FolderNotEmpty = -21;
        internal const int NotOpen = -22;

        public ESolFSError(int errorCode, string message) : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; }
    }

    // State of one search: the matches found by FindFirst/FindFirstEx and the current one.
    public struct StorageSearch
    {
        private List<string> _matches;
        private int _next;

        internal StorageSearch(List<string> matches)
        {
            _matches = matches;
            _next = 0;
            FullName = null;
            FileName = null;
        }

        // Path inside the storage, folders separated by Path.DirectorySeparatorChar.
        public string FullName { get; private set; }

        public string FileName { get; private set; }

        internal bool MoveNext()
        {
            if (_matches == null || _next >= _matches.Count)
            {
                return false;
            }
            string path = _matches[_next++];
            FullName = path.Replace('/', Path.DirectorySeparatorChar);
            FileName = path.Substring(path.LastIndexOf('/') + 1);
            return true;
        }
    }

    public class SolFSStorage : IDisposable
    {
        private const string Magic = "SFSC";
        private const int FormatVersion = 1;

        internal sealed class Entry
        {
            public string Path;     // '/'-separated, as given when the entry was made
            public bool IsFolder;
            public byte[] Data;     // null while the content still lies at Offset in the file
            public long Offset;
            public long Length;
        }

        private readonly object _sync = new object();
        private readonly Dictionary<string, Entry> _entries = new Dictionary<string, Entry>(StringComparer.OrdinalIgnoreCase);
        private readonly List<SolFSStream> _streams = new List<SolFSStream>();
        private FileStream _file;
        private bool _modified;

        public string FileName { get; set; }

        public int PageSize { get; set; }

        public bool Active { get; private set; }

        public bool Closed => !Active;

        // True when the index read by Open names a file or folder whose parent folder is missing
        // or is a file; CheckAndRepair puts that right.
        public bool IsCorrupted { get; private set; }

        public static void SetRegistrationKey(string key)
        {
        }

        public void Open(StorageOpenMode mode)
        {
            lock (_sync)
            {
                Close();
                bool exists = File.Exists(FileName);
                if (!exists && mode == StorageOpenMode.OpenExisting)
                {
                    throw new ESolFSError(ESolFSError.FileNotFound, "Storage file not found: " + FileName);
                }
                if (exists && mode == StorageOpenMode.CreateNew)
                {
                    throw new ESolFSError(ESolFSError.AlreadyExists, "Storage file already exists: " + FileName);
                }
                _entries.Clear();
                if (exists && mode != StorageOpenMode.CreateAlways)
                {
                    Load(false);
                    _modified = false;
                    IsCorrupted = _entries.Values.Any(entry => !ParentIsFolder(entry.Path));
                }
                else
                {
                    IsCorrupted = false;
                    Save();
                }
                Active = true;
            }
        }

        public void Close()
        {
            lock (_sync)
            {
                if (!Active)
                {
                    return;
                }
                foreach (SolFSStream stream in _streams.ToArray())
                {
                    stream.Commit();
                }
                _streams.Clear();
                if (_modified)
                {
                    Save();
                }
                _file?.Dispose();
                _file = null;
                _entries.Clear();
                Active = false;
            }
        }

        public void Dispose()
        {
            Close();
        }

        // Writes the storage out now; the container has no unused space to give back.
        public void Compact()
        {
            lock (_sync)
            {
                CheckActive();
                foreach (SolFSStream stream in _streams.ToArray())
                {
                    stream.Commit();
                }
                if (_modified)
                {
                    Save();
                }
            }
        }

        // Works on a closed storage: keeps every complete entry, adds missing parent folders and
        // writes the file anew. A file whose header is not this format cannot be repaired.
        public void CheckAndRepair(int flags)
        {
            lock (_sync)
            {
                if (Active)
                {
                    throw new ESolFSError(ESolFSError.AccessDenied, "The storage must be closed to check it.");
                }
                if (!File.Exists(FileName))
                {
                    throw new ESolFSError(ESolFSError.FileNotFound, "Storage file not found: " + FileName);
                }
                _entries.Clear();
                try
                {
                    Load(true);
                    foreach (string path in _entries.Keys.ToList())
                    {
                        EnsureFolder(Parent(path));
                    }
                    Save();
                }
                finally
                {
                    _file?.Dispose();
                    _file = null;
                    _entries.Clear();
                }
            }
        }

        public bool FileExists(string fileName)
        {
            lock (_sync)
            {
                CheckActive();
                return _entries.TryGetValue(Clean(fileName), out Entry entry) && !entry.IsFolder;
            }
        }

        public void DeleteFile(string fileName)
        {
            lock (_sync)
            {
                CheckActive();
                string key = Clean(fileName);
                if (!_entries.TryGetValue(key, out Entry entry) || entry.IsFolder)
                {
                    throw new ESolFSError(ESolFSError.FileNotFound, "File not found in storage: " + fileName);
                }
                _entries.Remove(key);
                _modified = true;
            }
        }

        // Gives the file oldName the name newName, deleting a file already called newName.
        public void DeleteAndRenameFile(string oldName, string newName)
        {
            lock (_sync)
            {
                CheckActive();
                string oldKey = Clean(oldName), newKey = Clean(newName);
                if (!_entries.TryGetValue(oldKey, out Entry entry) || entry.IsFolder)
                {
                    throw new ESolFSError(ESolFSError.FileNotFound, "File not found in storage: " + oldName);
                }
                if (_entries.TryGetValue(newKey, out Entry existing) && existing.IsFolder)
                {
                    throw new ESolFSError(ESolFSError.AlreadyExists, "A folder has the name " + newName);
                }
                EnsureFolder(Parent(newKey));
                _entries.Remove(oldKey);
                entry.Path = newKey;
                _entries[newKey] = entry;
                _modified = true;
            }
        }

        public void CreateDirectory(string directory)
        {
            ForceCreateDirectories(directory);
        }

        public void ForceCreateDirectories(string directory)
        {
            lock (_sync)
            {
                CheckActive();
                EnsureFolder(Clean(directory));
            }
        }

        public void DeleteDirectory(string directory)
        {
            lock (_sync)
            {
                if (!IsDirectoryEmpty(directory))
                {
                    throw new ESolFSError(ESolFSError.FolderNotEmpty, "Folder is not empty: " + directory);
                }
                _entries.Remove(Clean(directory));
                _modified = true;
            }
        }

        public bool IsDirectoryEmpty(string directory)
        {
            lock (_sync)
            {
                CheckActive();
                string key = Clean(directory);
                if (!_entries.TryGetValue(key, out Entry entry) || !entry.IsFolder)
                {
                    throw new ESolFSError(ESolFSError.PathNotFound, "Folder not found in storage: " + directory);
                }
                return !_entries.Keys.Any(path => Parent(path).Equals(key, StringComparison.OrdinalIgnoreCase));
            }
        }

        public bool FindFirst(string mask, int attributes, ref StorageSearch search)
        {
            return FindFirstEx(mask, attributes, ref search, 0);
        }

        public bool FindFirstEx(string mask, StorageSearchKind kind, ref StorageSearch search, uint flags)
        {
            return FindFirstEx(mask, (int)kind, ref search, flags);
        }

        // mask is a path, or a folder path whose last part has the wildcards * and ?. attributes:
        // 1 files, 2 folders, 3 or 0 both. flags (the callers pass 1) are not used.
        public bool FindFirstEx(string mask, int attributes, ref StorageSearch search, uint flags)
        {
            lock (_sync)
            {
                CheckActive();
                string path = Clean(mask);
                string folder = Parent(path);
                string pattern = folder.Length == 0 ? path : path.Substring(folder.Length + 1);
                IEnumerable<Entry> found;
                if (pattern.IndexOfAny(new[] { '*', '?' }) < 0)
                {
                    found = _entries.TryGetValue(path, out Entry entry) ? new[] { entry } : new Entry[0];
                }
                else
                {
                    var regex = new Regex("^" + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".") + "$",
                        RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
                    found = _entries.Values.Where(entry =>
                        Parent(entry.Path).Equals(folder, StringComparison.OrdinalIgnoreCase)
                        && regex.IsMatch(entry.Path.Substring(entry.Path.LastIndexOf('/') + 1)));
                }
                bool files = (attributes & 3) == 0 || (attributes & 1) != 0;
                bool folders = (attributes & 3) == 0 || (attributes & 2) != 0;
                search = new StorageSearch(found
                    .Where(entry => entry.IsFolder ? folders : files)
                    .Select(entry => entry.Path)
                    .OrderBy(name => name, StringComparer.OrdinalIgnoreCase)
                    .ToList());
                return search.MoveNext();
            }
        }

        public bool FindNext(ref StorageSearch search)
        {
            return search.MoveNext();
        }

        public void FindClose(ref StorageSearch search)
        {
            search = default(StorageSearch);
        }

        // Finds or makes the file entry a stream opens, following FileMode's meaning.
        internal Entry OpenEntry(string fileName, FileMode mode)
        {
            lock (_sync)
            {
                CheckActive();
                string key = Clean(fileName);
                if (key.Length == 0)
                {
                    throw new ESolFSError(ESolFSError.FileNotFound, "No file name given.");
                }
                if (_entries.TryGetValue(key, out Entry entry))
                {
                    if (entry.IsFolder)
                    {
                        throw new ESolFSError(ESolFSError.AccessDenied, "A folder has the name " + fileName);
                    }
                    if (mode == FileMode.CreateNew)
                    {
                        throw new ESolFSError(ESolFSError.AlreadyExists, "File already exists in storage: " + fileName);
                    }
                    if (mode == FileMode.Create || mode == FileMode.Truncate)
                    {
                        Store(entry, new byte[0]);
                    }
                    return entry;
                }
                if (mode == FileMode.Open || mode == FileMode.Truncate)
                {
                    throw new ESolFSError(ESolFSError.FileNotFound, "File not found in storage: " + fileName);
                }
                EnsureFolder(Parent(key));
                entry = new Entry { Path = key, Data = new byte[0] };
                _entries[key] = entry;
                _modified = true;
                return entry;
            }
        }

        internal byte[] ReadContent(Entry entry)
        {
            lock (_sync)
            {
                if (entry.Data == null)
                {
                    var data = new byte[entry.Length];
                    _file.Seek(entry.Offset, SeekOrigin.Begin);
                    int done = 0;
                    while (done < data.Length)
                    {
                        int read = _file.Read(data, done, data.Length - done);
                        if (read <= 0)
                        {
                            throw new ESolFSError(ESolFSError.StorageDamaged, "Storage file is damaged: " + FileName);
                        }
                        done += read;
                    }
                    entry.Data = data;
                }
                return entry.Data;
            }
        }

        internal void Store(Entry entry, byte[] data)
        {
            lock (_sync)
            {
                entry.Data = data;
                entry.Length = data.Length;
                _modified = true;
            }
        }

        internal void Attach(SolFSStream stream)
        {
            lock (_sync)
            {
                _streams.Add(stream);
            }
        }

        internal void Detach(SolFSStream stream)
        {
            lock (_sync)
            {
                _streams.Remove(stream);
            }
        }

        private void CheckActive()
        {
            if (!Active)
            {
                throw new ESolFSError(ESolFSError.NotOpen, "The storage is not open.");
            }
        }

        private void EnsureFolder(string path)
        {
            if (path.Length == 0)
            {
                return;
            }
            if (_entries.TryGetValue(path, out Entry entry))
            {
                if (!entry.IsFolder)
                {
                    throw new ESolFSError(ESolFSError.AlreadyExists, "A file has the name " + path);
                }
                return;
            }
            EnsureFolder(Parent(path));
            _entries[path] = new Entry { Path = path, IsFolder = true, Data = new byte[0] };
            _modified = true;
        }

        private bool ParentIsFolder(string path)
        {
            string parent = Parent(path);
            return parent.Length == 0 || (_entries.TryGetValue(parent, out Entry entry) && entry.IsFolder);
        }

        private static string Clean(string path)
        {
            return string.Join("/", (path ?? "").Split(new[] { '\\', '/' }, StringSplitOptions.RemoveEmptyEntries)
                .Where(part => part != "."));
        }

        private static string Parent(string cleanPath)
        {
            int slash = cleanPath.LastIndexOf('/');
            return slash < 0 ? "" : cleanPath.Substring(0, slash);
        }

        // Reads the index. With salvage set, reading stops at the first damaged entry instead of
        // failing, keeping the entries before it.
        private void Load(bool salvage)
        {
            FileStream file;
            try
            {
                file = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            }
            catch (UnauthorizedAccessException e)
            {
                throw new ESolFSError(ESolFSError.AccessDenied, e.Message);
            }
            var reader = new BinaryReader(file, Encoding.UTF8);
            try
            {
                if (file.Length < 16 || Encoding.ASCII.GetString(reader.ReadBytes(4)) != Magic
                    || reader.ReadInt32() != FormatVersion)
                {
                    throw new ESolFSError(ESolFSError.StorageDamaged, "Not a storage file: " + FileName);
                }
                reader.ReadInt32();
                int count = reader.ReadInt32();
                for (int i = 0; i < count; i++)
                {
                    try
                    {
                        var entry = new Entry { Path = Clean(reader.ReadString()), IsFolder = reader.ReadByte() == 1 };
                        entry.Length = reader.ReadInt64();
                        entry.Offset = file.Position;
                        if (entry.Length < 0 || entry.Offset + entry.Length > file.Length || entry.Path.Length == 0)
                        {
                            throw new ESolFSError(ESolFSError.StorageDamaged, "Storage file is damaged: " + FileName);
                        }
                        file.Seek(entry.Length, SeekOrigin.Current);
                        _entries[entry.Path] = entry;
                    }
                    catch (Exception e) when (e is IOException || e is FormatException || e is ESolFSError)
                    {
                        if (!salvage)
                        {
                            throw new ESolFSError(ESolFSError.StorageDamaged, "Storage file is damaged: " + FileName);
                        }
                        break;
                    }
                }
            }
            catch
            {
                file.Dispose();
                _entries.Clear();
                throw;
            }
            _file = file;
        }

        // Writes every entry to "<file>.tmp", puts it in place of the storage file and keeps it
        // open for contents read later.
        private void Save()
        {
            string temp = FileName + ".tmp";
            var offsets = new Dictionary<Entry, long>();
            using (var output = new FileStream(temp, FileMode.Create, FileAccess.Write))
            using (var writer = new BinaryWriter(output, Encoding.UTF8))
            {
                writer.Write(Encoding.ASCII.GetBytes(Magic));
                writer.Write(FormatVersion);
                writer.Write(PageSize);
                writer.Write(_entries.Count);
                foreach (Entry entry in _entries.Values.OrderBy(e => e.Path, StringComparer.OrdinalIgnoreCase))
                {
                    writer.Write(entry.Path);
                    writer.Write((byte)(entry.IsFolder ? 1 : 0));
                    writer.Write(entry.Length);
                    writer.Flush();
                    offsets[entry] = output.Position;
                    if (entry.Data != null)
                    {
                        output.Write(entry.Data, 0, entry.Data.Length);
                    }
                    else
                    {
                        CopyFromFile(entry, output);
                    }
                }
            }
            _file?.Dispose();
            File.Delete(FileName);
            File.Move(temp, FileName);
            _file = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete);
            foreach (KeyValuePair<Entry, long> written in offsets)
            {
                written.Key.Data = null;
                written.Key.Offset = written.Value;
            }
            _modified = false;
        }

        private void CopyFromFile(Entry entry, Stream output)
        {
            var buffer = new byte[1 << 20];
            _file.Seek(entry.Offset, SeekOrigin.Begin);
            for (long left = entry.Length; left > 0;)
            {
                int read = _file.Read(buffer, 0, (int)Math.Min(buffer.Length, left));
                if (read <= 0)
                {
                    throw new ESolFSError(ESolFSError.StorageDamaged, "Storage file is damaged: " + FileName);
                }
                output.Write(buffer, 0, read);
                left -= read;
            }
        }
    }
}
