namespace SELMELIO.Utilities
{
    /// <summary>
    /// 消息的基类
    /// </summary>
    public class MessageBase
    {
        /// <summary>
        /// Null unless a constructor taking a sender is used. The parameterless constructor leaves
        /// both Sender and Target null.
        /// </summary>
        private object sender;

        private object target;

        /// <summary>
        /// Gets the sender of the message, if specified.
        /// </summary>
        ///
        /// <value>
        /// Gets or sets the sender.
        /// </value>
        public object Sender
        {
            get
            {
                return sender;
            }

            // The setter is protected, so only this class and derived messages can assign Sender.
            // Receivers get a read-only view.
            protected set
            {
                sender = value;
            }
        }

        /// <summary>
        /// Gets the target of the message, if specified.
        /// </summary>
        ///
        /// <value>
        /// Gets or sets the target.
        /// </value>
        public object Target
        {
            get
            {
                return target;
            }

            // Same rule as Sender: only derived messages assign Target. Null is allowed because
            // the target is only an indication.
            protected set
            {
                target = value;
            }
        }
        /// <summary>
        /// Initializes a new instance of the MessageBase class.
        /// </summary>
        public MessageBase()
        {
        }

        /// <summary>
        /// Initializes a new instance of the MessageBase class.
        /// </summary>
        /// 
        /// <param name="sender">The message's sender.</param>
        public MessageBase(object sender)
        {
            Sender = sender;
        }

        /// <summary>
        /// Initializes a new instance of the MessageBase class.
        /// </summary>
        /// 
        /// <param name="sender">The message's sender.</param>
        /// <param name="target">The message's intended target. This parameter can be used
        /// to give an indication as to whom the message was intended for. Of course
        /// this is only an indication, amd may be null.</param>
        public MessageBase(object sender, object target)
            : this(sender)
        {
            // Runs after the chained this(sender) constructor, so Sender is already set when
            // Target is assigned.
            Target = target;
        }
    }

    /// <summary>
    /// 带内容的消息
    /// </summary>
    /// <typeparam name="T">消息内容类型</typeparam>
    public class GenericMessage<T> : MessageBase
    {
        /// <summary>
        /// Holds default(T) until a constructor assigns it. Every constructor does assign it.
        /// </summary>
        private T content;

        /// <summary>
        /// Initializes a new instance of the GenericMessage class.
        /// </summary>
        /// 
        /// <param name="content">The message content.</param>
        public GenericMessage(T content)
            : base()
        {
            // Chains to the parameterless base constructor, so Sender and Target stay null and
            // only Content carries data.
            Content = content;
        }

        /// <summary>
        /// Initializes a new instance of the GenericMessage class.
        /// </summary>
        /// 
        /// <param name="sender">The message's sender.</param>
        /// <param name="content">The message content.</param>
        public GenericMessage(object sender, T content)
            : base(sender)
        {
            Content = content;
        }

        /// <summary>
        /// Initializes a new instance of the GenericMessage class.
        /// </summary>
        /// 
        /// <param name="sender">The message's sender.</param>
        /// <param name="target">The message's intended target. This parameter can be used
        /// to give an indication as to whom the message was intended for. Of course
        /// this is only an indication, amd may be null.</param>
        /// <param name="content">The message content.</param>
        public GenericMessage(object sender, object target, T content)
            : base(sender, target)
        {
            Content = content;
        }

        /// <summary>
        /// Gets the message content or payload.
        /// </summary>
        ///
        /// <value>
        /// Gets or sets the content.
        /// </value>
        public T Content
        {
            get
            {
                return content;
            }

            // Protected, so a derived message may replace its payload after construction. Null or
            // default(T) content is stored without any check.
            protected set
            {
                content = value;
            }
        }
    }

    /// <summary>
    /// Represents the simplest form of a Messenger message. The message does not contain
    /// any parameters and only serves as a notification to the receiver that a particular
    /// event has occurred.<br />
    /// This type can also be used as a base class for other messages. See also GenericMessage.
    /// </summary>
    public class NotificationMessage : MessageBase
    {
        /// <summary>
        /// Initializes a new instance of the NotificationMessage class.
        /// </summary>
        /// 
        /// <param name="notification">A string describing the notification.</param>
        public NotificationMessage(string notification)
            : base()
        {
            // Nothing checks for null or empty, so the string is stored as given.
            Notification = notification;
        }

        /// <summary>
        /// Initializes a new instance of the NotificationMessage class.
        /// </summary>
        /// 
        /// <param name="sender">The message's sender.</param>
        /// <param name="notification">A string describing the notification.</param>
        public NotificationMessage(object sender, string notification)
            : base(sender)
        {
            Notification = notification;
        }

        /// <summary>
        /// Initializes a new instance of the NotificationMessage class.
        /// </summary>
        /// 
        /// <param name="sender">The message's sender.</param>
        /// <param name="target">The message's intended target. This parameter can be used
        /// to give an indication as to whom the message was intended for. Of course
        /// this is only an indication, amd may be null.</param>
        /// <param name="notification">A string describing the notification.</param>
        public NotificationMessage(object sender, object target, string notification)
            : base(sender, target)
        {
            Notification = notification;
        }

        /// <summary>
        /// Gets the notification describing the message.
        /// </summary>
        ///
        /// <value>
        /// Gets or sets the notification.
        /// </value>
        public string Notification
        {
            get;
            // Private rather than protected. Derived message types therefore cannot change the
            // notification once a constructor has set it.
            private set;
        }
    }
}
