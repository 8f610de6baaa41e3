namespace SELMELIO.Models
{
    /// <summary>
    /// 文件转换预览的数据
    /// </summary>
    public class YZPreviewModel
    {
        /// <summary>
        /// 文件的hash值
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fileHash")]
        public string FileHash { get; set; }

        /// <summary>
        /// 转化文件的code编码标识
        /// </summary>
        [Newtonsoft.Json.JsonProperty("code")]
        public string Code { get; set; }

        /// <summary>
        /// 目标转化文件name
        /// </summary>
        [Newtonsoft.Json.JsonProperty("destFileName")]
        public string DestFileName { get; set; }

        /// <summary>
        /// 原文件的name
        /// </summary>
        [Newtonsoft.Json.JsonProperty("srcFileName")]
        public string SrcFileName { get; set; }

        /// <summary>
        /// 原文件的size
        /// </summary>
        [Newtonsoft.Json.JsonProperty("srcFilesize")]
        public string SrcFilesize { get; set; }

        /// <summary>
        /// 转化文件的size
        /// </summary>
        [Newtonsoft.Json.JsonProperty("destFilesize")]
        public string DestFilesize { get; set; }

        /// <summary>
        /// 转化类型
        /// </summary>
        [Newtonsoft.Json.JsonProperty("convertType")]
        public string ConvertType { get; set; }

        /// <summary>
        /// 原文件的存储路径
        /// </summary>
        [Newtonsoft.Json.JsonProperty("srcstoragePath")]
        public string SrcStoragePath { get; set; }

        /// <summary>
        /// 目标文件的存储路径
        /// </summary>
        [Newtonsoft.Json.JsonProperty("deststoragePath")]
        public string DestStoragePath { get; set; }

        /// <summary>
        /// 附加信息（文件信息）
        /// </summary>
        [Newtonsoft.Json.JsonProperty("fileAttributeVO")]
        public YZFileInfo FileInfo { get; set; }

        /// <summary>
        /// 需要进行转化的URL
        /// </summary>
        [Newtonsoft.Json.JsonProperty("viewUrl")]
        public string ViewUrl { get; set; }

        /// <summary>
        /// 预览的URL
        /// </summary>
        [Newtonsoft.Json.JsonProperty("indexUrl")]
        public string IndexUrl { get; set; }
    }

    /// <summary>
    /// 文件转换预览的文件信息
    /// </summary>
    public class YZFileInfo
    {
        /// <summary>
        /// This is read from the nested "fileAttributeVO" object. If the response omits
        /// "pageCount", the value is 0, so a zero here may mean the count is unknown rather than an
        /// empty document.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("pageCount")]
        public int PageCount { get; set; }
    }

    /// <summary>
    /// 文件转换预览的结果
    /// </summary>
    public class YZPreviewResultModel
    {
        /// <summary>
        /// This is null when the "data" key is missing or null in the response. Check ErrorCode and
        /// Message before reading YZData or its FileInfo.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("data")]
        public YZPreviewModel YZData { get; set; }

        /// <summary>
        /// Text returned by the service alongside ErrorCode. It is null when the key is absent.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("message")]
        public string Message { get; set; }

        /// <summary>
        /// If the key "errorcode" is absent, this defaults to 0. A missing code therefore looks the
        /// same as a response that reports 0.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("errorcode")]
        public int ErrorCode { get; set; }
    }

    /// <summary>
    /// 文件转换预览的页面加载记录
    /// </summary>
    public class YZPageModel
    {
        /// <summary>
        /// 页数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("pageCount")]
        public int PageCount { get; set; }

        /// <summary>
        /// 当前已经加载的页数
        /// </summary>
        [Newtonsoft.Json.JsonProperty("complete")]
        public int Complete { get; set; }

        /// <summary>
        /// 转换状态: "2" converted, "3" failed, anything else still converting
        /// </summary>
        [Newtonsoft.Json.JsonProperty("finished")]
        public string Finished { get; set; }

        /// <summary>
        /// 转换结果所在目录 ("P" under the user data directory)
        /// </summary>
        [Newtonsoft.Json.JsonProperty("resPath")]
        public string ResPath { get; set; }

        /// <summary>
        /// 资源名称
        /// </summary>
        [Newtonsoft.Json.JsonProperty("resName")]
        public string ResName { get; set; }
    }
}
