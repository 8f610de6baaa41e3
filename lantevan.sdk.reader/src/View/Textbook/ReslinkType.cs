namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// The media kind of a textbook resource (LinkType) and the gallery of dictionary
    /// translations (Gallery).
    /// </summary>
    public enum ReslinkType
    {
        Img = 1,
        Audio = 2,
        Video = 3,
        DictTranslate = 5
    }
}
