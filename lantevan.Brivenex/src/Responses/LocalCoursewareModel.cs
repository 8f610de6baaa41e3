namespace lantevan.Brivenex.Responses
{
    /// <summary>
    /// 下载到本地的官方资源: the still-encrypted file's name and the extension of the resource.
    /// </summary>
    public class LocalCoursewareModel
    {
        public string FileRealName { get; set; } = string.Empty;

        public string FileExtensions { get; set; } = string.Empty;
    }
}
