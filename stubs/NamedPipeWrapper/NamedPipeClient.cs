// Stand-in for NamedPipeWrapper (typed messages over named pipes, not served by any registry here):
// a small working replacement over System.IO.Pipes with the members this code base calls.
using System;
using System.IO.Pipes;
using System.Threading;

namespace NamedPipeWrapper
{
    /// <summary>
    /// Connects to a server's pipe in the background; ReconnectOnTimeout waits for that connection.
    /// </summary>
    public class NamedPipeClient<TReadWrite>
    {
        private readonly string serverName;
        private readonly ManualResetEvent connected = new ManualResetEvent(false);
        private NamedPipeConnection<TReadWrite, TReadWrite> connection;
        private volatile bool running;

        public NamedPipeClient(string pipeName, string serverName = ".")
        {
            PipeName = pipeName;
            this.serverName = serverName == "localhost" ? "." : serverName;
        }

        public string PipeName { get; }

        /// <summary>
        /// How long ReconnectOnTimeout keeps trying, in milliseconds.
        /// </summary>
        private const int ConnectTimeout = 3000;

        public event ConnectionMessageEventHandler<TReadWrite, TReadWrite> ServerMessage;
        public event ConnectionEventHandler<TReadWrite, TReadWrite> Disconnected;
        public event PipeExceptionEventHandler Error;

        public void Start()
        {
            running = true;
            new Thread(ConnectLoop) { IsBackground = true, Name = "NamedPipeClient " + PipeName }.Start();
        }

        private void ConnectLoop()
        {
            var deadline = DateTime.Now.AddMilliseconds(ConnectTimeout);
            while (running)
            {
                var stream = new NamedPipeClientStream(serverName, PipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
                try
                {
                    stream.Connect(200);
                }
                catch (Exception ex)
                {
                    stream.Dispose();
                    if (DateTime.Now >= deadline)
                    {
                        Error?.Invoke(ex);
                        return;
                    }
                    Thread.Sleep(100);
                    continue;
                }
                connection = new NamedPipeConnection<TReadWrite, TReadWrite>(1, PipeName, stream);
                connection.ReceiveMessage += (c, message) => ServerMessage?.Invoke(c, message);
                connection.Error += e => Error?.Invoke(e);
                connection.Disconnected += c =>
                {
                    connected.Reset();
                    Disconnected?.Invoke(c);
                };
                connected.Set();
                connection.Open();
                return;
            }
        }

        /// <summary>
        /// Waits until the connection is made or ConnectTimeout runs out; true when connected.
        /// </summary>
        public bool ReconnectOnTimeout()
        {
            return connected.WaitOne(ConnectTimeout + 500);
        }

        public void PushMessage(TReadWrite message)
        {
            connection?.PushMessage(message);
        }

        public void Stop()
        {
            running = false;
            connection?.Close();
        }
    }
}
