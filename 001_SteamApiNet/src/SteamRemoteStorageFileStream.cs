/*
 * Exposes one Steam cloud file as a Stream backed by an in-memory buffer. OpenRead checks that the
 * file exists, reads it whole through SteamRemoteStorage.FileRead and wraps the bytes in a
 * read-only MemoryStream; Create starts from an empty, growable MemoryStream. Reads, writes, seeks
 * and length changes all go to that buffer, so nothing reaches Steam until Dispose, which in write
 * mode sends the whole buffer in one FileWrite call. Clearing buffer_ in Dispose is what closes
 * the stream: the Can* properties then return false, and members that go through the Buffer
 * property throw ObjectDisposedException.
 */
using System;
using System.IO;

namespace SteamApiNet
{
    /// <summary>
    /// A file in the Steam cloud, read whole on opening or written whole on closing.
    /// </summary>
    public sealed class SteamRemoteStorageFileStream : Stream
    {
        private readonly SteamRemoteStorage storage_;
        private readonly string fileName_;
        private readonly bool writing_;
        /// <summary>
        /// Null once disposed; it is the only state that tells an open stream from a closed one.
        /// </summary>
        private MemoryStream buffer_;

        private SteamRemoteStorageFileStream(SteamRemoteStorage storage, string fileName, bool writing, MemoryStream buffer)
        {
            storage_ = storage;
            fileName_ = fileName;
            writing_ = writing;
            buffer_ = buffer;
        }

        public static SteamRemoteStorageFileStream OpenRead(string fileName)
        {
            SteamRemoteStorage storage = GetStorage();
            // A missing file is reported before any read, so a failed OpenRead never builds a
            // stream.
            if (!storage.FileExists(fileName))
            {
                throw new FileNotFoundException("Steam cloud file not found.", fileName);
            }
            // The MemoryStream is created non-writable, a second guard besides writing_, and it
            // starts at position 0.
            return new SteamRemoteStorageFileStream(storage, fileName, false, new MemoryStream(storage.FileRead(fileName), false));
        }

        public static SteamRemoteStorageFileStream Create(string fileName)
        {
            // Nothing is written to the cloud until the returned stream is disposed, so a stream
            // that is never disposed writes nothing.
            return new SteamRemoteStorageFileStream(GetStorage(), fileName, true, new MemoryStream());
        }

        private static SteamRemoteStorage GetStorage()
        {
            // A null storage object becomes an IOException, so callers see an I/O failure rather
            // than a NullReferenceException.
            SteamRemoteStorage storage = SteamApi.SteamRemoteStorage;
            if (storage == null)
            {
                throw new IOException("Steam cloud storage is not available.");
            }
            return storage;
        }

        public override bool CanRead
        {
            get { return buffer_ != null && !writing_; }
        }

        public override bool CanSeek
        {
            // Seeking works in both modes while the stream is open, so a writer can go back and
            // overwrite earlier bytes before the file is sent.
            get { return buffer_ != null; }
        }

        public override bool CanWrite
        {
            get { return buffer_ != null && writing_; }
        }

        public override long Length
        {
            get { return Buffer.Length; }
        }

        public override long Position
        {
            get { return Buffer.Position; }
            set { Buffer.Position = value; }
        }

        private MemoryStream Buffer
        {
            get
            {
                if (buffer_ == null)
                {
                    throw new ObjectDisposedException(GetType().Name);
                }
                return buffer_;
            }
        }

        /// <summary>
        /// There is nothing to flush, because the file is only written whole in Dispose.
        /// </summary>
        public override void Flush()
        {
        }

        public override int Read(byte[] buffer, int offset, int count)
        {
            if (writing_)
            {
                throw new NotSupportedException();
            }
            return Buffer.Read(buffer, offset, count);
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            return Buffer.Seek(offset, origin);
        }

        public override void SetLength(long value)
        {
            if (!writing_)
            {
                throw new NotSupportedException();
            }
            Buffer.SetLength(value);
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            if (!writing_)
            {
                throw new NotSupportedException();
            }
            Buffer.Write(buffer, offset, count);
        }

        protected override void Dispose(bool disposing)
        {
            // May run twice: only the first call writes the file
            MemoryStream buffer = buffer_;
            buffer_ = null;
            try
            {
                // The write happens only when disposing is true and in write mode; the disposing
                // false path never sends data.
                if (disposing && buffer != null && writing_)
                {
                    // GetBuffer returns the MemoryStream's internal array, which can be longer
                    // than the data (for example, 10 bytes in a 256-byte array), so Length is
                    // passed as the byte count.
                    if (!storage_.FileWrite(fileName_, buffer.GetBuffer(), (int)buffer.Length))
                    {
                        // The finally block still closes the stream, and because buffer_ is
                        // already null the bytes cannot be resent through this instance.
                        throw new IOException("Writing the Steam cloud file " + fileName_ + " failed.");
                    }
                }
            }
            finally
            {
                base.Dispose(disposing);
            }
        }
    }
}
