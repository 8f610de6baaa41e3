namespace LANTEVANCommon
{
    /// <summary>
    /// 课程资源来源 (a course resource's "type"): where a resource put in a course comes from.
    /// </summary>
    public static class Consts
    {
        /// <summary>
        /// 自己的资源
        /// </summary>
        public const string MyRes = "1";

        /// <summary>
        /// 公共备课的资源
        /// </summary>
        public const string ShareRes = "2";

        /// <summary>
        /// 名卷的资源
        /// </summary>
        public const string NqRes = "3";

        /// <summary>
        /// 人教(官方)的资源
        /// </summary>
        public const string LantevanRes = "4";
    }
}
