// Stand-in for NamedPipeWrapper (typed messages over named pipes, not served by any registry here):
// a small working replacement over System.IO.Pipes with the members this code base calls.
using System;
using System.Collections.Concurrent;
using System.IO.Pipes;
using System.Linq;
using System.Threading;

namespace NamedPipeWrapper
{
    /// <summary>
    /// Accepts any number of clients on one pipe name; each client is a connection named "Client N".
    /// </summary>
    public class NamedPipeServer<TReadWrite>
    {
        private readonly int maxInstances, inBufferSize, outBufferSize;
        private readonly ConcurrentDictionary<int, NamedPipeConnection<TReadWrite, TReadWrite>> connections =
            new ConcurrentDictionary<int, NamedPipeConnection<TReadWrite, TReadWrite>>();
        private volatile bool running;
        private NamedPipeServerStream waiting;
        private int nextId;

        public NamedPipeServer(string pipeName, int maxInstances = NamedPipeServerStream.MaxAllowedServerInstances,
            int inBufferSize = 0, int outBufferSize = 0)
        {
            PipeName = pipeName;
            this.maxInstances = maxInstances;
            this.inBufferSize = inBufferSize;
            this.outBufferSize = outBufferSize;
        }

        public string PipeName { get; }

        public event ConnectionEventHandler<TReadWrite, TReadWrite> ClientConnected;
        public event ConnectionEventHandler<TReadWrite, TReadWrite> ClientDisconnected;
        public event ConnectionMessageEventHandler<TReadWrite, TReadWrite> ClientMessage;
        public event PipeExceptionEventHandler Error;

        public void Start()
        {
            running = true;
            new Thread(ListenLoop) { IsBackground = true, Name = "NamedPipeServer " + PipeName }.Start();
        }

        private void ListenLoop()
        {
            while (running)
            {
                try
                {
                    waiting = new NamedPipeServerStream(PipeName, PipeDirection.InOut, maxInstances, PipeTransmissionMode.Byte,
                        PipeOptions.Asynchronous, inBufferSize, outBufferSize);
                    waiting.WaitForConnectionAsync().Wait();
                }
                catch (Exception ex)
                {
                    if (running) Error?.Invoke(ex);
                    waiting?.Dispose();
                    if (running) Thread.Sleep(500);
                    continue;
                }
                if (!running) break;
                var id = Interlocked.Increment(ref nextId);
                var connection = new NamedPipeConnection<TReadWrite, TReadWrite>(id, "Client " + id, waiting);
                connection.ReceiveMessage += (c, message) => ClientMessage?.Invoke(c, message);
                connection.Error += ex => Error?.Invoke(ex);
                connection.Disconnected += c =>
                {
                    connections.TryRemove(c.Id, out _);
                    ClientDisconnected?.Invoke(c);
                };
                connections[id] = connection;
                ClientConnected?.Invoke(connection);
                connection.Open();
            }
        }

        /// <summary>
        /// An empty client name sends to every connected client.
        /// </summary>
        public void PushMessage(string clientName, TReadWrite message)
        {
            foreach (var connection in connections.Values.Where(c => string.IsNullOrEmpty(clientName) || c.Name == clientName))
            {
                connection.PushMessage(message);
            }
        }

        public void Stop()
        {
            running = false;
            waiting?.Dispose();
            foreach (var connection in connections.Values)
            {
                connection.Close();
            }
        }
    }
}
