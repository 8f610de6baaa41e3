using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// A cursor made from a bitmap; the icon handle is freed with the cursor.
    /// </summary>
    public class BitmapCursor : SafeHandle
    {
        [DllImport("user32")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        protected BitmapCursor(Bitmap cursorBitmap) : base((IntPtr)(-1), true)
        {
            handle = cursorBitmap.GetHicon();
        }

        public override bool IsInvalid => handle == (IntPtr)(-1);

        protected override bool ReleaseHandle()
        {
            var result = DestroyIcon(handle);
            handle = (IntPtr)(-1);
            return result;
        }

        public static Cursor CreateBmpCursor(Bitmap cursorBitmap)
        {
            return CursorInteropHelper.Create(new BitmapCursor(cursorBitmap));
        }

        /// <summary>
        /// Loads the image at the address into a GDI+ bitmap.
        /// </summary>
        public static Bitmap BitmapSourceToBitmap(Uri uri)
        {
            var source = new BitmapImage(uri);
            using (var ms = new MemoryStream())
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(source));
                encoder.Save(ms);
                return new Bitmap(new MemoryStream(ms.ToArray()));
            }
        }
    }
}
