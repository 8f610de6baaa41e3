namespace lantevan.sdk.reader.XCard.Items
{
    /// <summary>
    /// An embedded audio resource.
    /// </summary>
    public class AudioDragItem : MediaDragItem
    {
        public AudioDragItem()
            : base("音频", "\u266B")
        {
        }
    }
}
