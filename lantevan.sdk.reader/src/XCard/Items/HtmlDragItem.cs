namespace lantevan.sdk.reader.XCard.Items
{
    /// <summary>
    /// An embedded animation (an H5 page).
    /// </summary>
    public class HtmlDragItem : MediaDragItem
    {
        public HtmlDragItem()
            : base("动画", "\u2605")
        {
        }
    }
}
