using lantevan.sdk.utility.Events.Args;

namespace lantevan.sdk.utility.Events
{
    /// <summary>
    /// The SDK's published events, sent through SELMELIO.Utilities.MessageBus: each carries its
    /// sender and its arguments.
    /// </summary>
    public static class PubEvents
    {
        /// <summary>
        /// A web page (WebView) has finished showing.
        /// </summary>
        public class WebalbeOpenedEvent
        {
        }

        /// <summary>
        /// A player has opened a video.
        /// </summary>
        public class VideoOpenningEvent
        {
            public VideoOpenningEvent(object sender, VideoOpenningEventArgs args)
            {
                Sender = sender;
                Args = args;
            }

            public object Sender { get; private set; }

            public VideoOpenningEventArgs Args { get; private set; }
        }

        /// <summary>
        /// A player has stopped or closed a video.
        /// </summary>
        public class VideoClosedEvent
        {
            public VideoClosedEvent(object sender, VideoClosedEventArgs args)
            {
                Sender = sender;
                Args = args;
            }

            public object Sender { get; private set; }

            public VideoClosedEventArgs Args { get; private set; }
        }
    }
}
