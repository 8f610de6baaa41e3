namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// 页面作答的题型 (TopicType of a topic resource): choice questions and true/false are judged,
    /// fill-in, open questions and drawing are answered through the answer menu, matching and
    /// writing are answered in their operation areas.
    /// </summary>
    public static class TopicTypeConst
    {
        public const int Choice = 1;
        public const int MultipleChoice = 2;
        public const int TrueFalse = 3;
        public const int Fill = 5;
        public const int Question = 6;
        public const int Drawing = 25;
        public const int Matching = 30;
        public const int WriteBoard = 34;
    }
}
