// Stand-in for the SolFS single-file storage library (not served by any registry): the stream over
// one file inside a SolFSStorage. It works on an in-memory copy of the file's content; what was
// written is handed to the storage when the stream is closed (or when the storage is closed or
// compacted while the stream is still open), and reaches the disk when the storage is closed or
// compacted.
using System;
using System.IO;

namespace SolFS
{
    public class SolFSStream : Stream
    {
        private readonly SolFSStorage _storage;
        private readonly SolFSStorage.Entry _entry;
        private readonly MemoryStream _buffer;
        private readonly bool _writable;
        private bool _dirty;
        private bool _closed;

        // The callers read with (create false, read true, write false) and write with (create
        // true, read false or true, write true); the four-argument form is (create, read).
        // create makes the file, emptying one that exists; otherwise the file must exist. The
        // stream can be written when create or write is set. The remaining arguments (two flags
        // the callers always pass as true, password, encryption, compression and their settings)
        // are accepted and not used.
        public SolFSStream(SolFSStorage storage, string fileName, bool create, bool read, bool write = false,
            bool option4 = true, bool option5 = true, string password = "",
            SolFSEncryption encryption = SolFSEncryption.None, int encryptionParameter = 0,
            SolFSCompression compression = SolFSCompression.None, int compressionLevel = 0, short pagesPerCluster = 0)
            : this(storage, fileName, create ? FileMode.Create : FileMode.Open, create || write)
        {
        }

        public SolFSStream(SolFSStorage storage, string fileName, FileMode mode)
            : this(storage, fileName, mode, true)
        {
        }

        private SolFSStream(SolFSStorage storage, string fileName, FileMode mode, bool writable)
        {
            _storage = storage ?? throw new ArgumentNullException(nameof(storage));
            _entry = storage.OpenEntry(fileName, mode);
            byte[] content = storage.ReadContent(_entry);
            _writable = writable;
            if (writable)
            {
                _buffer = new MemoryStream();
                _buffer.Write(content, 0, content.Length);
                _buffer.Position = mode == FileMode.Append ? _buffer.Length : 0;
            }
            else
            {
                _buffer = new MemoryStream(content, false);
            }
            storage.Attach(this);
        }

        public override bool CanRead => !_closed;

        public override bool CanSeek => !_closed;

        public override bool CanWrite => !_closed && _writable;

        public override long Length => _buffer.Length;

        public override long Position
        {
            get => _buffer.Position;
            set => _buffer.Position = value;
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            return _buffer.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return _buffer.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            CheckWritable();
            _buffer.SetLength(value);
            _dirty = true;
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            CheckWritable();
            _buffer.Write(buffer, offset, count);
            _dirty = true;
        }

        public override void Flush()
        {
        }

        internal void Commit()
        {
            if (_dirty)
            {
                _storage.Store(_entry, _buffer.ToArray());
                _dirty = false;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && !_closed)
            {
                Commit();
                _storage.Detach(this);
                _buffer.Dispose();
                _closed = true;
            }
            base.Dispose(disposing);
        }

        private void CheckWritable()
        {
            if (!CanWrite)
            {
                throw new NotSupportedException("The storage file was opened for reading only.");
            }
        }
    }
}
