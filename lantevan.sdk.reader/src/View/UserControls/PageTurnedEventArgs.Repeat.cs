/*
 * Event data carrying one page index for a page-turn event; the index stays settable after
 * construction.
 */
using System;

namespace lantevan.sdk.reader.View.UserControls
{
    public class PageTurnedEventArgs:EventArgs
    {
        public int PageIndex { get; set; }

        public PageTurnedEventArgs(int pageIndex)
        {
            this.PageIndex = pageIndex;
        }

    }


}
