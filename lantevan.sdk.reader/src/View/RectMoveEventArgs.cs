/*
 * Defines an event-argument type for rectangle-move events, built from a System.Drawing
 * RectangleF.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using lantevan.sdk.reader.View;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Interop;
using SELMELIO.Logs;
using SELMELIO.Reader;
using SELMELIO.Enums;
using SELMELIO.Utilities;

namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// With no access modifier this class is internal, so only this assembly can use it.
    /// </summary>
    class RectMoveEventArgs : EventArgs
    {
        public RectMoveEventArgs(RectangleF rect)
        {
        }
    }
}
