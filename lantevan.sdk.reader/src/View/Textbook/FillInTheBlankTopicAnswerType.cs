namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// How a fill-in answer was given (FillInTheBlankAnswerType): typed, or handwritten.
    /// </summary>
    public enum FillInTheBlankTopicAnswerType
    {
        Typed = 0,
        SchoolNetFillInTheBlank = 1
    }
}
