namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 资源评价与举报的参数名
    /// </summary>
    public static class Constant
    {
        /// <summary>
        /// A parameter name, so keep its exact case.
        /// </summary>
        public const string RJResourceResId = "resId";
    }
}
