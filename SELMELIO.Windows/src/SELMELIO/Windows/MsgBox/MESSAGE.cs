namespace SELMELIO.Windows.MsgBox
{
    /// <summary>
    /// The texts of the message boxes.
    /// </summary>
    public static class MESSAGE
    {
        public static class TextDic
        {
            public static class 求助
            {
                public const string 求助添加教材加载异常 = "教材加载异常，是否向我们发送求助信息？";
            }
        }
    }
}
