namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// The ResType of a textbook's own resource markers: a picture icon, or a hyperlink frame.
    /// </summary>
    public enum ResTypeEnums
    {
        图片 = 2,
        超链接 = 7
    }
}
