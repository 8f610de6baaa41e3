namespace SELMELIO.Models
{
    /// <summary>
    /// 老版课本播放参数
    /// </summary>
    public class TextBookFileInfoParamters
    {
        /// <summary>
        /// 书本ID
        /// </summary>
        public string BookID { get; set; }

        /// <summary>
        /// PDF文件名称
        /// </summary>
        public string PdfFileName { get; set; }

        /// <summary>
        /// PDF页码
        /// </summary>
        public int PageNum { get; set; }
    }
}
