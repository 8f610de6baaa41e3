namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 用户批注的类别代码（批注内容中的类型）
    /// </summary>
    public static class AnnotDefaultCode
    {
        /// <summary>
        /// Plain and _SHARE codes are distinct strings, so a type check must test both.
        /// </summary>
        public const string TYPE_USER_NOTE = "TYPE_USER_NOTE";
        public const string TYPE_USER_NOTE_SHARE = "TYPE_USER_NOTE_SHARE";
        public const string TYPE_USER_LINE = "TYPE_USER_LINE";
        public const string TYPE_USER_LINE_SHARE = "TYPE_USER_LINE_SHARE";
    }
}
