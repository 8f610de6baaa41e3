using System;
using SELMELIO.Utilities;

namespace SELMELIO.Windows
{
    /// <summary>
    /// Hands the toasts sent on the message bus (MessageBus.Default.Send(ToastInfo)) to receivers.
    /// </summary>
    public static class WindowTool
    {
        private static readonly object sToastReceiver = new object();

        public static void StartReceiveToastEvent(Action<ToastInfo> receiver)
        {
            MessageBus.Default.Register(sToastReceiver, receiver);
        }

        /// <summary>
        /// Stops handing toasts to every receiver started here.
        /// </summary>
        public static void CleanToastEvent()
        {
            MessageBus.Default.Unregister<ToastInfo>(sToastReceiver);
        }
    }
}
