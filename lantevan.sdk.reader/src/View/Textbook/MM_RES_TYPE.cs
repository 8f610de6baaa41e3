namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// Resource types (ResType of an annotation's content) that are no media: a page-answer
    /// area and the logos of handwritten answers (typed or handwritten fill-in).
    /// </summary>
    public static class MM_RES_TYPE
    {
        public const int ANSWER_ACTIVITY = 2000;
        public const int HANDWRITING = 2001;
        public const int HANDWRITING_MF = 2002;
    }
}
