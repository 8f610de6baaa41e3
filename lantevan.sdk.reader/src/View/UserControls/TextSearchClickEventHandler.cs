/*
 * A delegate passing a SearchTextControl, unlike the View delegate, which passes a SearchWindow.
 */
namespace lantevan.sdk.reader.View.UserControls
{
    public delegate void TextSearchClickEventHandler(SearchTextControl control);
}
