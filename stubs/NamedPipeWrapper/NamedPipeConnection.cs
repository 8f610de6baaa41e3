// Stand-in for NamedPipeWrapper (typed messages over named pipes, not served by any registry here):
// a small working replacement over System.IO.Pipes with the members this code base calls.
using System;
using System.IO;
using System.IO.Pipes;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace NamedPipeWrapper
{
    public delegate void ConnectionEventHandler<TRead, TWrite>(NamedPipeConnection<TRead, TWrite> connection);

    public delegate void ConnectionMessageEventHandler<TRead, TWrite>(NamedPipeConnection<TRead, TWrite> connection, TRead message);

    public delegate void PipeExceptionEventHandler(Exception exception);

    /// <summary>
    /// One end of a pipe: each message is written as a 4-byte length and the serialized object.
    /// </summary>
    public class NamedPipeConnection<TRead, TWrite>
    {
        private readonly PipeStream stream;
        private readonly object writeLock = new object();
        private readonly BinaryFormatter formatter = new BinaryFormatter();

        internal NamedPipeConnection(int id, string name, PipeStream stream)
        {
            Id = id;
            Name = name;
            this.stream = stream;
        }

        public int Id { get; }
        public string Name { get; }

        public event ConnectionEventHandler<TRead, TWrite> Disconnected;
        public event ConnectionMessageEventHandler<TRead, TWrite> ReceiveMessage;
        public event PipeExceptionEventHandler Error;

        internal void Open()
        {
            new Thread(ReadLoop) { IsBackground = true, Name = "NamedPipeConnection " + Name }.Start();
        }

        private void ReadLoop()
        {
            try
            {
                var header = new byte[4];
                while (ReadFully(header))
                {
                    var body = new byte[BitConverter.ToInt32(header, 0)];
                    if (!ReadFully(body)) break;
                    using (var ms = new MemoryStream(body))
                    {
                        ReceiveMessage?.Invoke(this, (TRead)formatter.Deserialize(ms));
                    }
                }
            }
            catch (Exception ex)
            {
                if (stream.IsConnected) Error?.Invoke(ex);
            }
            Close();
            Disconnected?.Invoke(this);
        }

        private bool ReadFully(byte[] buffer)
        {
            int offset = 0;
            while (offset < buffer.Length)
            {
                var read = stream.Read(buffer, offset, buffer.Length - offset);
                if (read <= 0) return false;
                offset += read;
            }
            return true;
        }

        public void PushMessage(TWrite message)
        {
            try
            {
                byte[] body;
                using (var ms = new MemoryStream())
                {
                    formatter.Serialize(ms, message);
                    body = ms.ToArray();
                }
                lock (writeLock)
                {
                    stream.Write(BitConverter.GetBytes(body.Length), 0, 4);
                    stream.Write(body, 0, body.Length);
                    stream.Flush();
                }
            }
            catch (Exception ex)
            {
                Error?.Invoke(ex);
            }
        }

        public void Close()
        {
            try
            {
                stream.Dispose();
            }
            catch (Exception)
            {
            }
        }
    }
}
