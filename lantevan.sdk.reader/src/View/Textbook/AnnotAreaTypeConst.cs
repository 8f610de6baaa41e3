namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// 页面作答的区域 (AnnotArea of a topic resource): 1001 opens the question menu, 2001 is where
    /// the student answers, 2002 the text fields typed into, 3001 the reference answer, 3002
    /// the judge marks.
    /// </summary>
    public static class AnnotAreaTypeConst
    {
        public const int Menu = 1001;
        public const int Operation = 2001;
        public const int True = 2002;
        public const int Answer = 3001;
        public const int Judge = 3002;
    }
}
