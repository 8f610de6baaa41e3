/*
 * Accepts HTTP requests on a single listener prefix, lets only loopback clients through, and
 * passes each accepted context to OnClientConnected through a bounded dataflow queue that limits
 * how many handlers run in parallel. The accept callback re-arms itself after each context.
 * Clients that are not local, or that arrive while the queue is full, get a 503 and raise
 * OnClientRejected. Stop swaps in a fresh queue so the server can start again, while Dispose
 * cancels the shared token.
 */
using SELMELIO.NetBasisLib.Net;

using System;
using System.Threading.Tasks.Dataflow;
using System.Threading;
using SELMELIO.HttpProxy.Constant;
using SELMELIO.HttpProxy.Context;

namespace SELMELIO.HttpProxy.Server;

/// <summary>
/// Define Http(s) server.
/// </summary>
internal class HttpServer : System.IDisposable
{
    private readonly HttpListener mListener;
    /// <summary>
    /// Not readonly because ResetClientQueue replaces it with a new block after each Stop.
    /// </summary>
    private ActionBlock<HttpListenerContext> mClientQueue;
    /// <summary>
    /// Lives as long as the server and is attached to every queue created, so cancelling it stops
    /// the current queue's pending work.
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
        mListener = new HttpListener();
        mListener.Prefixes.Add(prefix);
        mCancellationTokenSource = new CancellationTokenSource();
        // The queue must exist before Start, because ClientConnected posts into it from the first
        // request.
        CreateClientQueue();
    }


    /// <summary>
    /// Starts accepting client connection.
    /// </summary>
    public void Start()
    {
        mListener.Start();
        mListener.BeginGetContext(AcceptClients, null);
    }


    /// <summary>
    /// Stop accepting client connection.
    /// </summary>
    public void Stop()
    {
        mListener.Stop();
        ResetClientQueue();
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    private void CreateClientQueue()
    {
        // With BoundedCapacity set, Post returns false instead of waiting when the block is full,
        // and ClientConnected turns that into a rejection.
        mClientQueue = new ActionBlock<HttpListenerContext>(client => OnClientConnected?.Invoke(client), new ExecutionDataflowBlockOptions
        {
            MaxDegreeOfParallelism = HttpConstants.SERVER_MAX_CONCURRENT_COUNT,
            BoundedCapacity = HttpConstants.MAX_CONNECTIONS,
            CancellationToken = mCancellationTokenSource.Token
        });
    }

    private void ResetClientQueue()
    {
        // Complete lets clients already queued finish but refuses new posts; the new block takes
        // connections after a restart.
        mClientQueue.Complete();
        CreateClientQueue();
    }

    private void AcceptClients(System.IAsyncResult ar)
    {
        try
        {
            ClientConnected(mListener.EndGetContext(ar));
        }
        catch (Exception ex)
        {
            // Errors are only reported while listening, so a shutdown does not surface as a server
            // error.
            if (mListener.IsListening)
                OnServerError?.Invoke(ex.Message, ex.ToString());
        }

        try
        {
            // Re-armed even after a failed context, so one bad request does not end the accept
            // loop.
            if (mListener.IsListening)
                mListener.BeginGetContext(AcceptClients, null);
        }
        catch (Exception ex)
        {
            OnServerError?.Invoke(ex.Message, ex.ToString());
        }
    }

    private void ClientConnected(HttpListenerContext client)
    {
        string reason = null;
        if (!System.Net.IPAddress.IsLoopback(client.Request.RemoteEndPoint.Address))
            reason = "非本机地址";
        else if (!mClientQueue.Post(client))
            reason = "连接数已满";
        if (reason == null)
            return;

        OnClientRejected?.Invoke(client, reason);
        // No handler owns a rejected context, so the 503 response is closed here.
        client.Response.Status503().Close();
    }

    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
            ReleaseResources();
    }

    private void ReleaseResources()
    {
        // Cancelling before Complete drops buffered clients instead of letting them run.
        mCancellationTokenSource.Cancel();
        mClientQueue.Complete();
        mListener.Close();
    }
}
