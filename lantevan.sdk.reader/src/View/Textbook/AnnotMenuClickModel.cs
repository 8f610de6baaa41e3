namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// The ResType of a handwritten answer's logo annotation: the answer of an input field, or
    /// one written on the handwriting board.
    /// </summary>
    public enum AnnotMenuClickModel
    {
        Answer = MM_RES_TYPE.HANDWRITING,
        HandwritingAnswer = MM_RES_TYPE.HANDWRITING_MF
    }
}
