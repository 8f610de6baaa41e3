using System;

namespace SELMELIO.HttpProxy.Files
{
    /// <summary>
    /// 文件信息
    /// </summary>
    public struct FileMeta
    {
        /// <summary>
        /// 加密类型
        /// </summary>
        public EncryptionType EnryptionType { get; set; }

        /// <summary>
        /// 文件类型
        /// </summary>
        public string FileTypeStr { get; set; }

        /// <summary>
        /// 文件描述
        /// </summary>
        public string Desc { get; set; }

        /// <summary>
        /// Header长度
        /// </summary>
        public int HeaderLength { get; set; }

        /// <summary>
        /// 实际文件长度
        /// </summary>
        public long ActualFileSize { get; set; }

        /// <summary>
        /// 文件最后编辑时间
        /// </summary>
        public DateTime LastModified { get; set; }
    }
}
