/*
 * Wraps a GDI icon handle made from a System.Drawing bitmap in a SafeHandle so WPF can use it as a
 * cursor, and converts a WPF BitmapSource into a System.Drawing bitmap. CreateBmpCursor builds the
 * handle and hands it to CursorInteropHelper; when the SafeHandle is released, DestroyIcon frees
 * the icon.
 */
using System;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace VirtualWhiteboard.Model
{
    public class BitmapCursor : SafeHandle
    {
        public static Cursor CreateBmpCursor(Bitmap cursorBitmap)
        {
            return CursorInteropHelper.Create(new BitmapCursor(cursorBitmap));
        }


        [DllImport("user32")]
        private static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// Passing -1 marks that value as the invalid handle, and true makes this object own the
        /// icon, so ReleaseHandle runs when it is released.
        /// </summary>
        protected BitmapCursor(Bitmap cursorBitmap) : base((IntPtr)(-1), true)
        {
            this.handle = cursorBitmap.GetHicon();
        }

        protected override bool ReleaseHandle()
        {
            bool result = DestroyIcon(this.handle);
            // Resetting to -1 makes IsInvalid report true after release.
            this.handle = (IntPtr)(-1);
            return result;
        }

        public override bool IsInvalid
        {
            get { return this.handle == (IntPtr)(-1); }
        }

        /// <summary>  
        /// bitmapsource转bitmap  
        /// </summary>  
        /// <param name="bi"></param>  
        /// <returns></returns>  
        public static Bitmap BitmapSource2Bitmap(BitmapSource bi)
        {
            Bitmap bitmap = null;
            MemoryStream ms = null;
            if (bi == null) return bitmap;

            try
            {
                ms = new MemoryStream();
                PngBitmapEncoder image_encode_tmp = new PngBitmapEncoder();
                image_encode_tmp.Frames.Add(BitmapFrame.Create(bi));
                image_encode_tmp.Save(ms);
                // Copying into a second Bitmap detaches the result from the stream, which GDI+
                // needs open for as long as a stream-backed bitmap lives; ms is then disposed in
                // finally.
                using (Bitmap streamBitmap = new Bitmap(ms))
                {
                    bitmap = new Bitmap(streamBitmap);
                }
            }
            catch (Exception)
            {
                // Any failure while encoding or decoding yields null, the same result as a null
                // input.
                bitmap = null;
            }
            finally
            {
                ms.Dispose();
            }
            return bitmap;
        }
    }
}
