namespace SELMELIO.ZalreMex.Properties
{
    /// <summary>
    /// The program's fixed strings.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// 埋点参数: 资源未选共享范围（按全部共享记录）
        /// </summary>
        internal static string ParamLogResourceShareAll
        {
            get { return "ShareRange=all"; }
        }
    }
}
