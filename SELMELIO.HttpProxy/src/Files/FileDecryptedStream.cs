/*
 * Wraps a stream as a read-only view that hides the protected-file header and decrypts content as
 * it is read. The constructor without metadata probes the start of a seekable stream with
 * FileChecker and builds an EncryptorHelper only when a header is found; the other constructor
 * takes the metadata directly. Positions are shifted by HeaderLength so callers see offset 0 at
 * the first content byte. Read picks a plain pass-through or a decrypting path depending on
 * whether an EncryptorHelper exists. Reads, seeks and disposal all lock on the underlying stream.
 */
using System;
using System.IO;
using System.Collections.Concurrent;
using System.Runtime.InteropServices;

using SELMELIO.Utilities;
using SELMELIO.LocalDB;
using SELMELIO.HttpProxy.Bootstrap;


namespace SELMELIO.HttpProxy.Files
{
    public sealed partial class FileDecryptedStream : Stream
    {
        private Stream mUnderlyingStream;
        private EncryptorHelper mEncryptorHelper;
        private bool mDisposed;

        /// <summary>
        /// Throws NullReferenceException when no header was found, because mEncryptorHelper is then
        /// null.
        /// </summary>
        internal FileMeta FileMeta
        {
            get { return this.mEncryptorHelper.Meta; }
        }

        /// <summary>
        /// 文件头长度，没有元数据时为0
        /// </summary>
        private long HeaderLength
        {
            get { return this.mEncryptorHelper == null ? 0 : this.mEncryptorHelper.Meta.HeaderLength; }
        }

        internal EncryptorHelper Encryptor
        {
            get { return this.mEncryptorHelper; }
            set { this.mEncryptorHelper = value; }
        }

        /// <summary>
        /// A seekable stream at its start is checked for the protected-file header, so a protected
        /// file opened whole is decrypted; otherwise (no header) reads go through unchanged.
        /// </summary>
        public FileDecryptedStream(Stream underlyingStream)
        {
            this.mUnderlyingStream = underlyingStream;
            this.mEncryptorHelper = null;
            if (underlyingStream.CanSeek && underlyingStream.Position == 0)
            {
                var meta = FileChecker.Check(underlyingStream, 0, underlyingStream.Length);
                if (meta != null)
                    this.mEncryptorHelper = new EncryptorHelper(meta);
                // FileChecker.Check consumed bytes from the stream, so this rewinds it: to 0 when
                // no header was found, or to the first content byte past the header.
                underlyingStream.Seek(this.HeaderLength, SeekOrigin.Begin);
            }
        }

        /// <summary>
        /// Uses the given metadata without probing the header and leaves the stream where it is;
        /// the first Seek from Begin then adds HeaderLength.
        /// </summary>
        public FileDecryptedStream(Stream underlyingStream, FileMeta meta)
        {
            this.mUnderlyingStream = underlyingStream;
            this.mEncryptorHelper = new EncryptorHelper(meta);
        }

        /// <summary>
        /// Copies count content bytes starting at logical offset start. A count below the chunk
        /// size uses a regular pooled buffer and a larger count uses a big one. Each Read asks for
        /// at most the bytes still owed, so the loop ends once count is reached (a zero-length Read
        /// returns 0) or the source runs dry.
        /// </summary>
        public void CopyTo(Stream dst, long start, long count)
        {
            this.Seek(start, SeekOrigin.Begin);

            byte[] buffer;
            if (count < CommonConstant.Memory_Chunk_Size)
                buffer = MemoryChunks.GetMemoryChunks();
            else
                buffer = BigMemoryChunks.GetMemoryChunks();

            int read, readed = 0;
            while ((read = this.Read(buffer, 0, (int)Math.Min(buffer.LongLength, count - readed))) > 0)
            {
                dst.Write(buffer, 0, read);
                readed += read;
            }
        }

        public override bool CanRead
        {
            get { return true; }
        }

        public override bool CanSeek
        {
            get { return true; }
        }

        public override bool CanWrite
        {
            get { return true; }
        }

        public override long Length
        {
            get { return this.mUnderlyingStream.Length; }
        }

        public override long Position
        {
            // Maps the underlying position to a content offset: with a 16-byte header, underlying
            // position 116 reads as 100.
            get { return this.mUnderlyingStream.Position - this.HeaderLength; }
            set { this.Seek(value, SeekOrigin.Begin); }
        }

        public override void Flush()
        {
            this.mUnderlyingStream.Flush();
        }

        public override long Seek(long offset, SeekOrigin origin)
        {
            this.CheckDisposed();

            lock (mUnderlyingStream)
            {
                switch (origin)
                {
                    case SeekOrigin.Begin:
                        // Only Begin adds HeaderLength; Current and End pass the offset through
                        // unchanged.
                        this.mUnderlyingStream.Seek(this.HeaderLength + offset, SeekOrigin.Begin);
                        break;
                    case SeekOrigin.Current:
                        this.mUnderlyingStream.Seek(offset, SeekOrigin.Current);
                        break;
                    case SeekOrigin.End:
                        this.mUnderlyingStream.Seek(offset, SeekOrigin.End);
                        break;
                }

                return this.Position;
            }
        }

        /// <summary>
        /// Without an EncryptorHelper the bytes are returned exactly as stored.
        /// </summary>
        public override int Read([In, Out] byte[] buffer, int offset, int count)
        {
            if (this.mEncryptorHelper == null)
                return ReadE11(buffer, offset, count);
            else
                return ReadE12(buffer, offset, count);
        }

        private int ReadE11(byte[] buffer, int offset, int count) {
            this.CheckDisposed();

            lock (mUnderlyingStream)
            {
                return this.mUnderlyingStream.Read(buffer, offset, count);
            }
        }
        private int ReadE12(byte[] buffer, int offset, int count)
        {
            this.CheckDisposed();

            lock (mUnderlyingStream)
            {
                long totalRead = 0;
                // Keeps reading until count bytes are filled or the underlying stream returns 0,
                // so a short result means end of stream.
                while (totalRead < count)
                {
                    long stepRead = this.mUnderlyingStream.Read(buffer, offset + (int)totalRead, count - (int)totalRead);
                    if (stepRead == 0)
                        return (int)totalRead;

                    // Decrypts in place only the span this step added, using the same buffer as
                    // source and destination.
                    this.mEncryptorHelper.OffsetEncrypt(buffer, offset + (int)totalRead, buffer, offset + (int)totalRead, (int)stepRead);
                    totalRead += stepRead;
                }

                return (int)totalRead;
            }
        }

        public override void Write(byte[] buffer, int offset, int count)
        {
            throw new IOException("该类不支持写操作！\n");
        }

        public override void SetLength(long value)
        {
            throw new IOException("该类不支持写操作！\n");
        }

        protected override void Dispose(bool disposing)
        {
            lock (mUnderlyingStream)
            {
                // The flag makes repeated Dispose calls do nothing more, and later reads and seeks
                // throw through CheckDisposed.
                if (!this.mDisposed)
                {
                    // 此处不能依赖对象的Finalize Method，因为其可能已经被CLR释放！
                    this.mUnderlyingStream.Dispose();
                    this.mDisposed = true;
                }
            }
        }

        private void CheckDisposed()
        {
            if (this.mDisposed)
                throw new IOException("该对象已被释放！");
        }
    }
}
