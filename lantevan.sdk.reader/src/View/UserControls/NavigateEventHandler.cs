/*
 * Has the same signature as View.NavigateEventHandler, but the two delegate types do not convert
 * into each other.
 */
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.View.UserControls
{
    public delegate void NavigateEventHandler(PDFTextSearchResult vm);
}
