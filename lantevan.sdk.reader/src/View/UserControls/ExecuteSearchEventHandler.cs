/*
 * Has the same signature as the View namespace delegate, but C# treats the two as distinct types.
 */
using lantevan.sdk.reader.ViewModel;

namespace lantevan.sdk.reader.View.UserControls
{
    public delegate void ExecuteSearchEventHandler(TextSearchViewModel vm);
}
