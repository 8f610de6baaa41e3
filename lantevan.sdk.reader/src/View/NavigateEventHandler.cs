/*
 * A delegate passing a PDFTextSearchResult; a same-named delegate also exists under UserControls.
 */
using lantevan.sdk.reader.View.UserControls;
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.View
{
    public delegate void NavigateEventHandler(PDFTextSearchResult vm);
}
