namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// 答案展示方式 (AnswerDisplayMode of an answer area): in a text window, by showing the answer
    /// fields, as an image, by showing the answer annotations, or as a PDF document.
    /// </summary>
    public static class AnswerDisplayModeConst
    {
        public const int TextContent = 1;
        public const int AnnotAreaToggle = 2;
        public const int ImageView = 3;
        public const int AnnotContentToggle = 4;
        public const int AnswerDocView = 5;
    }
}
