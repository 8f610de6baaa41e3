/*
 * Carries the index of a turned page to event handlers; handlers can also overwrite it through its
 * public setter.
 */
using System;
using System.Windows;

namespace lantevan.sdk.reader.View.UserControls
{
    public class PageTurnedEventArgs : EventArgs
    {
        
        public PageTurnedEventArgs(int pageIndex)
        {
            PageIndex = pageIndex;
        }
        public int PageIndex { get; set; }
    }
}
