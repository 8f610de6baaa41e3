namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>One image of a resource viewed online.</summary>
    public class ViewResOnlineImage
    {
        public string url { get; set; }
    }
}
