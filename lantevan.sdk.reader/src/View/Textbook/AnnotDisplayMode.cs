namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// The answer display modes that put the answer on the page, as text fields or as image
    /// annotations (the values of AnswerDisplayModeConst).
    /// </summary>
    public enum AnnotDisplayMode
    {
        TextWindow = AnswerDisplayModeConst.AnnotAreaToggle,
        ImageWindow = AnswerDisplayModeConst.AnnotContentToggle
    }
}
