namespace RostrumLauncher.Models
{
    /// <summary>
    /// 版本更新接口的返回：Data.IfUpdate 为 1 时 DownloadMes 列出要依次安装的补丁包
    /// </summary>
    public class VersionInfo
    {
        public VersionData Data { get; set; }

        public class VersionData
        {
            /// <summary>1：需要更新</summary>
            public int IfUpdate { get; set; }
            /// <summary>1：强制更新</summary>
            public int IsMandatory { get; set; }
            /// <summary>1：增量更新</summary>
            public int IfIncremental { get; set; }
            /// <summary>
            /// Installed in array order; each TargetNumber must exceed the local version number or
            /// installing stops.
            /// </summary>
            public DLM[] DownloadMes { get; set; }
        }

        /// <summary>
        /// 一个补丁包
        /// </summary>
        public class DLM
        {
            public string DownloadLink { get; set; }
            public string TargetVersion { get; set; }
            /// <summary>
            /// Compared with the local version number parsed from the launch argument.
            /// </summary>
            public int TargetNumber { get; set; }
            public string UpdateDescribe { get; set; }
        }
    }
}
