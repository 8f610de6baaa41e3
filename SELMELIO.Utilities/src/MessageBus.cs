using System;
using System.Collections.Generic;
using System.Linq;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// 消息总线: recipients register for a message type (and optionally a token); Send hands a
    /// message to each recipient registered for its type and token, in registration order.
    /// </summary>
    public class MessageBus
    {
        private class Registration
        {
            public object Recipient;
            public object Token;
            public Type MessageType;
            public bool ReceiveDerived;
            public Action<object> Action;
            public Delegate Handler;
        }

        private readonly List<Registration> mRegistrations = new List<Registration>();
        private readonly object mLock = new object();

        public static MessageBus Default { get; } = new MessageBus();

        public void Register<T>(object recipient, Action<T> action, bool receiveDerivedMessagesToo = false)
        {
            Add<T>(recipient, null, action, receiveDerivedMessagesToo);
        }

        public void Register<T>(object recipient, object token, Action<T> action, bool keepTargetAlive = false)
        {
            Add<T>(recipient, token, action, false);
        }

        public void Unregister(object recipient)
        {
            lock (mLock)
            {
                mRegistrations.RemoveAll(r => r.Recipient == recipient);
            }
        }

        public void Unregister<T>(object recipient)
        {
            lock (mLock)
            {
                mRegistrations.RemoveAll(r => r.Recipient == recipient && r.MessageType == typeof(T));
            }
        }

        public void Unregister<T>(object recipient, object token)
        {
            lock (mLock)
            {
                mRegistrations.RemoveAll(r => r.Recipient == recipient && r.MessageType == typeof(T) && Equals(r.Token, token));
            }
        }

        public void Unregister<T>(object recipient, object token, Action<T> action)
        {
            lock (mLock)
            {
                mRegistrations.RemoveAll(r => r.Recipient == recipient && r.MessageType == typeof(T) && Equals(r.Token, token) && Equals(r.Handler, action));
            }
        }

        /// <summary>
        /// Delivers the message to the recipients registered without a token.
        /// </summary>
        public void Send<T>(T message)
        {
            Deliver(message, null);
        }

        /// <summary>
        /// Delivers the message to the recipients registered with this token.
        /// </summary>
        public void Send<T>(T message, object token)
        {
            Deliver(message, token);
        }

        private void Add<T>(object recipient, object token, Action<T> action, bool receiveDerived)
        {
            lock (mLock)
            {
                mRegistrations.Add(new Registration
                {
                    Recipient = recipient,
                    Token = token,
                    MessageType = typeof(T),
                    ReceiveDerived = receiveDerived,
                    Action = m => action((T)m),
                    Handler = action
                });
            }
        }

        private void Deliver<T>(T message, object token)
        {
            Type type = message == null ? typeof(T) : message.GetType();
            List<Registration> targets;
            lock (mLock)
            {
                targets = mRegistrations.Where(r => Equals(r.Token, token)
                    && (r.MessageType == type || (r.ReceiveDerived && r.MessageType.IsAssignableFrom(type)))).ToList();
            }
            foreach (var registration in targets)
            {
                registration.Action(message);
            }
        }
    }
}
