namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 接口的参数名
    /// </summary>
    public static class ConfigurationHelper
    {
        /// <summary>
        /// Used as a parameter name, so the literal must match the receiving side.
        /// </summary>
        public const string UpHB = "data";
    }
}
