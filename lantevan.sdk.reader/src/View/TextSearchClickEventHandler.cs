/*
 * A delegate passing a SearchWindow; the UserControls delegate of the same name passes a
 * SearchTextControl.
 */
namespace lantevan.sdk.reader.View
{
    public delegate void TextSearchClickEventHandler(SearchWindow window);
}
