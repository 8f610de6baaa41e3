using SELMELIO.NetBasisLib.Net;

using System;
using System.Threading.Tasks.Dataflow;
using System.Threading;

namespace SELMELIO.HttpProxy.Server;

/// <summary>
/// Define Http(s) server.
/// </summary>
internal class HttpServer : System.IDisposable
{
    private readonly HttpListener mListener;
    /// <summary>
    /// Not readonly, so the client queue can be replaced after construction.
    /// </summary>
    private ActionBlock<HttpListenerContext> mClientQueue;
    /// <summary>
    /// Readonly, so one token source serves the whole lifetime of this server instance.
    /// </summary>
    private readonly CancellationTokenSource mCancellationTokenSource;

    /// <summary>
    /// Client connected event handler.
    /// </summary>
    public delegate void ClientConnectedHandler(HttpListenerContext client);
    /// <summary>
    /// Client rejected event handler.
    /// </summary>
    public delegate void ClientRejectedHanller(HttpListenerContext client, string reason);
    /// <summary>
    /// Server for client connected.
    /// </summary>
    public event ClientConnectedHandler OnClientConnected;

    /// <summary>
    /// Server for client rejected.
    /// </summary>
    public event ClientRejectedHanller OnClientRejected;

    /// <summary>
    /// Server error event handler.
    /// </summary>
    /// <param name="reason">Server reason title.</param>
    /// <param name="description">Server reason description.</param>
    public delegate void ServerErrorHandler(string reason, string description);
    /// <summary>
    /// On server error event.
    /// </summary>
    public event ServerErrorHandler OnServerError;


    public HttpServer(string prefix)
    {
    }


    /// <summary>
    /// Starts accepting client connection.
    /// </summary>
    public void Start()
    {
    }


    /// <summary>
    /// Stop accepting client connection.
    /// </summary>
    public void Stop()
    {
    }

    /// <summary>
    /// Public entry of the dispose pattern for callers and using blocks.
    /// </summary>
    public void Dispose()
    {
    }

    private void CreateClientQueue()
    {
    }

    private void ResetClientQueue()
    {
    }

    /// <summary>
    /// Signature matches AsyncCallback, so it can serve as the completion callback of an
    /// asynchronous accept.
    /// </summary>
    private void AcceptClients(System.IAsyncResult ar)
    {
    }

    private void ClientConnected(HttpListenerContext client)
    {
    }

    /// <summary>
    /// Dispose pattern: disposing is true when called through Dispose and false from a finalizer
    /// path, where managed members must not be touched.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
    }

    private void ReleaseResources()
    {
    }
}
