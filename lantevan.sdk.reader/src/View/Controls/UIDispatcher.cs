using System.Windows;
using System.Windows.Threading;

namespace lantevan.sdk.reader.View.Controls
{
    /// <summary>
    /// The dispatcher of the application's UI thread.
    /// </summary>
    public static class UIDispatcher
    {
        public static Dispatcher AppDispatcher
        {
            get { return Application.Current != null ? Application.Current.Dispatcher : Dispatcher.CurrentDispatcher; }
        }
    }
}
