namespace SELMELIO.HttpProxy.Files
{
    /// <summary>
    /// 缓存下载状态: 2 下载中，1 完成，-2 失败，3 需要重新生成meta
    /// </summary>
    class FileData
    {
        public int Status { get; set; }

        public string Format { get; set; }

        public string RelativePath { get; set; }

        public int LocalAccessCount { get; set; }
    }
}
