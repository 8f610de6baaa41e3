using System;

namespace lantevan.sdk.models.Event.Pub
{
    /// <summary>
    /// A window is maximised or restored (published through SELMELIO.Utilities.MessageBus), with
    /// its sender and arguments.
    /// </summary>
    public class OnMaximiz
    {
        public OnMaximiz(object sender, EventArgs args)
        {
            Sender = sender;
            Args = args;
        }

        public object Sender { get; private set; }

        public EventArgs Args { get; private set; }
    }
}
