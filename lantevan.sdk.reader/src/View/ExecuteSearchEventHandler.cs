/*
 * A delegate receiving a TextSearchViewModel; a same-named delegate also exists under
 * UserControls.
 */
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.View
{
    public delegate void ExecuteSearchEventHandler(TextSearchViewModel vm);
}
