using System;
using System.Collections.Generic;

namespace SELMELIO.NetBasisLib.Net
{
    /// <summary>
    /// HTTP监听，交由System.Net.HttpListener处理
    /// </summary>
    public sealed class HttpListener
    {
        /// <summary>
        /// One System.Net listener per wrapper; every member passes straight through to it.
        /// </summary>
        private readonly System.Net.HttpListener mListener = new System.Net.HttpListener();

        public ICollection<string> Prefixes
        {
            get { return mListener.Prefixes; }
        }

        public bool IsListening
        {
            get { return mListener.IsListening; }
        }

        public void Start()
        {
            mListener.Start();
        }

        public void Stop()
        {
            mListener.Stop();
        }

        public void Close()
        {
            mListener.Close();
        }

        public IAsyncResult BeginGetContext(AsyncCallback callback, object state)
        {
            return mListener.BeginGetContext(callback, state);
        }

        /// <summary>
        /// A new wrapper is made for each context, so handlers see only this library's request and
        /// response types.
        /// </summary>
        public HttpListenerContext EndGetContext(IAsyncResult asyncResult)
        {
            return new HttpListenerContext(mListener.EndGetContext(asyncResult));
        }
    }
}
