using System;

namespace lantevan.sdk.books.View.Models.EventHander
{
    /// <summary>
    /// A book the user asks to activate (with a code).
    /// </summary>
    public class ActiveHandlerEventArgs : EventArgs
    {
        public string BookId { get; set; }
    }
}
