/*
 * Holds a window's state, position and size as plain settable values.
 */
using System.Windows;

namespace lantevan.sdk.reader.Common
{
    class WinStateInfo
    {
        public WindowState State { get; set; }

        public double Top { get; set; }

        public double Left { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }
}
