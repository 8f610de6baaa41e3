/*
 * Extension methods that tag WPF windows with a string ID and a closed flag, both kept in attached
 * properties, and that store analytics data through BookResProperty. The closed flag and
 * NotifyWinClosed depend on WatchClosed: its Closed handler unsubscribes itself, sets IsClosed and
 * raises the event with the window's ID. AnimateClose fades opacity to zero over one second before
 * closing. GetWindows returns an empty sequence for a null app or when the lookup throws.
 */
using lantevan.sdk.models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media.Animation;
using SELMELIO.Utilities;
using lantevan.sdk.reader.TextbookUtils;

namespace lantevan.sdk.reader.Common
{
    public static class WinStateHelper
    {
        #region ---Property
        /// <summary>
        /// Default is an empty string, so GetId on an untagged window returns "" rather than null.
        /// </summary>
        public static readonly DependencyProperty WinIdProperty =
            DependencyProperty.RegisterAttached("WinId",
                                                typeof(string),
                                                typeof(FrameworkElement),
                                                new PropertyMetadata(string.Empty));

        /// <summary>
        /// Set to true only by Win_Closed, so it stays false for windows never passed to
        /// WatchClosed.
        /// </summary>
        public static readonly DependencyProperty IsClosedProperty =
            DependencyProperty.RegisterAttached("IsClosed",
                                                typeof(bool),
                                                typeof(FrameworkElement),
                                                new PropertyMetadata(false));

        /// <summary>
        /// Raised with a null sender and the closed window's ID as the argument.
        /// </summary>
        public static event SELMELIO.Utilities.EventHandler<string> NotifyWinClosed;

        public static void SetId(this Window win, string id)
        {
            if (win == null) return;

            win.SetValue(WinIdProperty, id);
        }

        public static string GetId(this Window win)
        {
            if (win == null) return string.Empty;

            return (string)win.GetValue(WinIdProperty);
        }

        public static BookResAnalyticsData GetAData(this Window win)
        {
            if (win == null) return null;

            return BookResProperty.GetAnalyticsData(win);
        }

        public static void SetAData(this Window win, BookResAnalyticsData ad)
        {
            if (win == null) return;

            BookResProperty.SetAnalyticsData(win, ad);
        }

        /// <summary>
        /// Calling this twice on one window subscribes twice, so the event would fire twice for
        /// that window.
        /// </summary>
        public static void WatchClosed(this Window win)
        {
            if (win == null) return;

            win.Closed += Win_Closed;
        }

        private static void Win_Closed(object sender, EventArgs e)
        {
            var win = sender as Window;
            // Unsubscribing drops the static handler's hold on the window once it is closed.
            win.Closed -= Win_Closed;
            win.SetValue(IsClosedProperty, true);

            if (NotifyWinClosed != null) NotifyWinClosed(null, win.GetId());
        }

        /// <summary>
        /// A null window counts as closed.
        /// </summary>
        public static bool IsClosed(this Window win)
        {
            if (win == null)
                return true;

            return (bool)win.GetValue(IsClosedProperty);
        }

        /// <summary>
        /// DoubleAnimation(0, duration) starts from the current opacity. The handler removes itself
        /// before closing; if BeginAnimation throws, the window closes at once.
        /// </summary>
        public static void AnimateClose(this Window w)
        {
            System.EventHandler eh = null;
            var ani = new DoubleAnimation(0, new Duration(TimeSpan.FromSeconds(1)));

            try
            {
                eh = (s, e) =>
                {
                    ani.Completed -= eh;
                    w.Close();
                };
                ani.Completed += eh;

                w.BeginAnimation(Window.OpacityProperty, ani);
            }
            catch
            {
                ani.Completed -= eh;
                w.Close();
            }
        }

        /// <summary>
        /// OfType skips non-Window items instead of throwing. It is deferred, so the try only
        /// covers getting the sequence, not the caller's enumeration of it.
        /// </summary>
        public static IEnumerable<Window> GetWindows(this Application app)
        {
            IEnumerable<Window> res = Enumerable.Empty<Window>();

            try
            {
                if (app == null)
                    return res;

                //! Enumerable.Cast maybe throw InvalidCastException exception while to using with Kid integration.
                return app.Windows.OfType<Window>();
            }
            catch
            {
                return res;
            }
        }
        #endregion
    }
}
