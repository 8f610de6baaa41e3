namespace SELMELIO.Utilities
{
    /// <summary>
    /// A notification that carries a piece of content.
    /// </summary>
    public class NotificationMessage<T> : GenericMessage<T>
    {
        public NotificationMessage(T content, string notification)
            : base(content)
        {
            Notification = notification;
        }

        public string Notification { get; private set; }
    }
}
