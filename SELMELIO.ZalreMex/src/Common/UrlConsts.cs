namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 接口地址，相对于WebServerUrl
    /// </summary>
    public static class UrlConsts
    {
        /// <summary>
        /// 删除笔记: {0}为笔记资源ID
        /// </summary>
        public const string USER_NOTE = "api/User/DeleteNote?id={0}";
    }
}
