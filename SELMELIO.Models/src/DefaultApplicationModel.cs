namespace SELMELIO.Models
{
    /// <summary>
    /// 文件类型的默认打开程序
    /// </summary>
    public class DefaultApplicationModel
    {
        public string Extension { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 程序完整路径
        /// </summary>
        public string Path { get; set; }
    }
}
