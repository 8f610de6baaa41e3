namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 美文诵读的当前设置
    /// </summary>
    public class VeryCDAppSetting
    {
        /// <summary>
        /// There is one shared instance. CurrentSubject starts as an empty string, not null.
        /// </summary>
        public static VeryCDAppSetting Instance { get; } = new VeryCDAppSetting();

        /// <summary>
        /// 当前专题类别（活动与专题列表的type）
        /// </summary>
        public string CurrentSubject { get; set; } = string.Empty;
    }
}
