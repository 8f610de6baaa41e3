using System;
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using RisCaptureLib;

namespace SELMELIO.CaptureLib
{
    /// <summary>Receives the picked part of the screen; null when the capture failed.</summary>
    public delegate void GetCaptureImage(System.Drawing.Image image);

    /// <summary>
    /// Screen capture of the reader: RisCaptureLib's ScreenCaputre lets the user pick part of
    /// the screen; ShowDialog waits until the pick is made or cancelled and hands a picked region
    /// to GetCaptureImageCallBack as a System.Drawing image.
    /// </summary>
    public class CaptureImageTool
    {
        private readonly int mTimeOutSeconds;

        /// <param name="timeOutSeconds">Seconds without a choice before the capture is cancelled; 0 waits without limit.</param>
        public CaptureImageTool(int timeOutSeconds)
        {
            mTimeOutSeconds = timeOutSeconds;
        }

        public GetCaptureImage GetCaptureImageCallBack { get; set; }

        /// <summary>The window the capture was started from (the capture itself covers the whole screen).</summary>
        public System.Windows.Window Owner { get; set; }

        /// <summary>Raised when the capture ended (picked or cancelled).</summary>
        public event EventHandler Closed;

        /// <summary>True when a region was picked.</summary>
        public bool? ShowDialog()
        {
            var frame = new DispatcherFrame();
            bool? result = null;
            var capture = new ScreenCaputre();
            capture.ScreenCaputred += (s, e) =>
            {
                result = e.Bmp != null;
                GetCaptureImageCallBack?.Invoke(ToImage(e.Bmp));
                frame.Continue = false;
            };
            capture.ScreenCaputreCancelled += (s, e) =>
            {
                result = false;
                frame.Continue = false;
            };
            capture.StartCaputre(mTimeOutSeconds, null);
            Dispatcher.PushFrame(frame);
            Closed?.Invoke(this, EventArgs.Empty);
            return result;
        }

        /// <summary>A WPF bitmap as a System.Drawing image (PNG round trip); null for null.</summary>
        public static System.Drawing.Image ToImage(BitmapSource source)
        {
            if (source == null)
            {
                return null;
            }
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(source));
            var stream = new MemoryStream();
            encoder.Save(stream);
            stream.Position = 0;
            return System.Drawing.Image.FromStream(stream);
        }
    }
}
