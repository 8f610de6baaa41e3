using System;
using SELMELIO.Attributes;

namespace SELMELIO.Models
{
    /// <summary>
    /// One row per chunked HTTP transfer, so an interrupted transfer can be picked up from its
    /// saved state.
    /// </summary>
    [Table("httptransferinfos")]
    public class HttpTransferInfosModel : BaseModel
    {
        /// <summary>
        /// 请求URL
        /// </summary>
        [Column("RequestUrl")]
        public string RequestUrl { get; set; }

        /// <summary>
        /// 文件存储目标路径（文件）
        /// </summary>
        [Column("FileDestPath")]
        public string FileDestPath { get; set; }

        /// <summary>
        /// 源文件
        /// </summary>
        [Column("SrcFile")]
        public string SrcFile { get; set; }
        /// <summary>
        /// 文件大小
        /// </summary>
        [Column("FileLength")]
        public long FileLength { get; set; }
        /// <summary>
        /// 文件最后修改时间
        /// </summary>
        [Column("FileLastWriteTime")]
        public DateTime FileLastWriteTime { get; set; }
        /// <summary>
        /// 文件分片后大小KB
        /// </summary>
        [Column("FilePartSizeK")]
        public long FilePartSizeK { get; set; }
        /// <summary>
        /// 文件分片后数量
        /// </summary>
        [Column("FilePartNum")]
        public int FilePartNum { get; set; }
        /// <summary>
        /// 传输类型0：下载更新1：服务器
        /// </summary>
        [Column("TransferType")]
        public int TransferType { get; set; }
        /// <summary>
        /// 标记此次传输文件的总大小--包括和服务器端本地端比较并上传的，
        /// 暂时用的不多（服务端比较可以在比较时传输这个参数过来）
        /// </summary>
        [Column("TransferFileSize")]
        public long TransferFileSize { get; set; }
    }
}
