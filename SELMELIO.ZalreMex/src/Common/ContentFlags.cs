namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// Two-digit codes: the first digit is the group (0 media quality, 1 thumbnail or preview size,
    /// 2 resource kind) and the second digit is the variant.
    /// </summary>
    public class ContentFlags
    {
        /// <summary>
        /// 高清课件媒体
        /// </summary>
        public const string HdMaterial = "00";
        /// <summary>
        /// 标清课件媒体 600码率
        /// </summary>
        public const string SdMaterial600 = "01";
        /// <summary>
        /// 标清课件媒体 300码率
        /// </summary>
        public const string SdMaterial300 = "02";

        /// <summary>
        /// 720P 中尺寸缩略图
        /// </summary>
        public const string Thumbnail720 = "10";
        /// <summary>
        /// 1080P 中尺寸缩略图
        /// </summary>
        public const string Thumbnail1280 = "11";
        /// <summary>
        /// 1024 360 大尺寸预览图
        /// </summary>
        public const string Preview1024 = "12";

        /// <summary>
        /// 公用资源
        /// </summary>
        public const string ResourceCommons = "20";
        /// <summary>
        /// 嵌入资源
        /// </summary>
        public const string ResourceEmbedded = "21";
        /// <summary>
        /// 预設情境
        /// </summary>
        public const string ResourcePreset = "22";
    }
}
