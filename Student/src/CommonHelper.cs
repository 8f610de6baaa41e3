using System;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace Student
{
    public class CommonHelper
    {
        /// <summary>
        /// A picture from its encoded bytes (PNG, JPEG, ...), frozen so any thread may show it.
        /// </summary>
        public static BitmapImage BytesToBitmapImage(byte[] bytes)
        {
            var image = new BitmapImage();
            using (var stream = new MemoryStream(bytes))
            {
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.StreamSource = stream;
                image.EndInit();
            }
            image.Freeze();
            return image;
        }

        /// <summary>
        /// The window's handle (made now when the window has none yet).
        /// </summary>
        public static IntPtr GetCurrenthWnd(Window window)
        {
            return new WindowInteropHelper(window).EnsureHandle();
        }

        /// <summary>
        /// Tells the user what a web page reports, such as a service being down.
        /// </summary>
        public static void MsgBoxCreate(string msg)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var box = new MsgBoxWinN();
                box.ShowInformation(msg);
                if (Application.Current.MainWindow != null && Application.Current.MainWindow.IsVisible)
                    box.Owner = Application.Current.MainWindow;
                box.ShowDialog();
            }));
        }
    }
}
