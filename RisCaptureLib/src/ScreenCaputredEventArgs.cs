using System;
using System.Windows.Media.Imaging;

namespace RisCaptureLib
{
    public class ScreenCaputredEventArgs : EventArgs
    {
        public ScreenCaputredEventArgs(BitmapSource bmp, string operation)
        {
            Bmp = bmp;
            Operation = operation;
        }

        /// <summary>
        /// The chosen part of the screen.
        /// </summary>
        public BitmapSource Bmp { get; }

        /// <summary>
        /// What to do with it: "Max" (full screen), "Save" (to a file), "Bookmark" (pin it on
        /// the desktop) or "Board" (put it on the blackboard).
        /// </summary>
        public string Operation { get; }
    }
}
