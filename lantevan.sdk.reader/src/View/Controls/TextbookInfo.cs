namespace lantevan.sdk.reader.View.Controls
{
    /// <summary>
    /// A selected textbook item (SdkCommand.TextbookitemSelected): its id and its picture.
    /// </summary>
    public class TextbookInfo
    {
        public string ID { get; set; }

        public string ImageName { get; set; }
    }
}
