using System;
using System.IO;
using System.Text;
using Newtonsoft.Json;

namespace lantevan.sdk.utility.Package
{
    /// <summary>
    /// A course package file: a header (the magic "LCPK", the length of the meta as a 4-byte
    /// little-endian number, the meta as UTF-8 JSON) and then the zip. Writing through this stream
    /// writes the header first; reading skips it (Meta holds what it said).
    /// </summary>
    public class PackageStream : Stream
    {
        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("LCPK");
        private readonly Stream mInner;
        private readonly long mDataStart;

        /// <summary>Starts a package in <paramref name="inner"/> and writes its header.</summary>
        public PackageStream(Stream inner, PackageMeta meta)
        {
            mInner = inner;
            Meta = meta;
            var json = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(meta));
            mInner.Write(Magic, 0, Magic.Length);
            mInner.Write(BitConverter.GetBytes(json.Length), 0, 4);
            mInner.Write(json, 0, json.Length);
            mDataStart = mInner.CanSeek ? mInner.Position : 0;
        }

        /// <summary>Opens a package for reading: reads its header, leaving the stream at the zip.</summary>
        public PackageStream(Stream inner)
        {
            mInner = inner;
            var head = new byte[8];
            ReadFully(head);
            for (int i = 0; i < Magic.Length; i++)
            {
                if (head[i] != Magic[i])
                {
                    throw new InvalidDataException("Not a course package.");
                }
            }
            var json = new byte[BitConverter.ToInt32(head, 4)];
            ReadFully(json);
            Meta = JsonConvert.DeserializeObject<PackageMeta>(Encoding.UTF8.GetString(json));
            mDataStart = mInner.CanSeek ? mInner.Position : 0;
        }

        public PackageMeta Meta { get; }

        public override bool CanRead => mInner.CanRead;
        public override bool CanSeek => mInner.CanSeek;
        public override bool CanWrite => mInner.CanWrite;
        public override long Length => mInner.Length - mDataStart;

        public override long Position
        {
            get { return mInner.Position - mDataStart; }
            set { mInner.Position = value + mDataStart; }
        }

        public override void Flush() => mInner.Flush();

        public override int Read(byte[] buffer, int offset, int count) => mInner.Read(buffer, offset, count);

        public override void Write(byte[] buffer, int offset, int count) => mInner.Write(buffer, offset, count);

        public override void SetLength(long value) => mInner.SetLength(value + mDataStart);

        public override long Seek(long offset, SeekOrigin origin)
        {
            return origin == SeekOrigin.Begin ? mInner.Seek(offset + mDataStart, SeekOrigin.Begin) - mDataStart : mInner.Seek(offset, origin) - mDataStart;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                mInner.Dispose();
            }
            base.Dispose(disposing);
        }

        private void ReadFully(byte[] buffer)
        {
            int read = 0;
            while (read < buffer.Length)
            {
                int n = mInner.Read(buffer, read, buffer.Length - read);
                if (n <= 0)
                {
                    throw new InvalidDataException("Not a course package.");
                }
                read += n;
            }
        }
    }
}
