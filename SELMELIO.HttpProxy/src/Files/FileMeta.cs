/*
 * Holds the details of an encrypted file's header together with its cache record and download
 * state. Deserialize builds an instance from the header bytes that follow the magic, reading only
 * the encryption type and the one-byte key; the other properties are set by callers. CacheData
 * must be assigned before CacheToLocalDB or CacheFromLocalDB runs, because both hand it, or its
 * Id, to the CacheDAO singleton. Data is created with each instance and cannot be replaced.
 */
using System;
using SELMELIO.HttpProxy.Cache;

namespace SELMELIO.HttpProxy.Files
{
    /// <summary>
    /// 文件信息
    /// </summary>
    public class FileMeta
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

        /// <summary>
        /// 异或密钥(随文件头)
        /// </summary>
        internal byte Key { get; set; }

        /// <summary>
        /// 源文件长度
        /// </summary>
        public long StreamLength { get; set; }

        /// <summary>
        /// 源文件开始位置
        /// </summary>
        public long StreamPosition { get; set; }

        /// <summary>
        /// 源文件类型
        /// </summary>
        public string StreamContentType { get; set; }

        /// <summary>
        /// 源文件修改时间
        /// </summary>
        public DateTime FileModifyDate { get; set; }

        /// <summary>
        /// 缓存记录
        /// </summary>
        internal CacheData CacheData { get; set; }

        /// <summary>
        /// 下载状态
        /// </summary>
        internal FileData Data { get; } = new FileData();

        /// <summary>
        /// 保存缓存记录
        /// </summary>
        internal void CacheToLocalDB()
        {
            CacheDAO.Instance.Set(this.CacheData);
        }

        /// <summary>
        /// 从数据库重新读取缓存记录
        /// </summary>
        internal void CacheFromLocalDB()
        {
            // The record is looked up by the Id of the current CacheData; if no stored row exists,
            // the in-memory values stay as they are.
            CacheData data = CacheDAO.Instance.Get(this.CacheData.Id);
            if (data == null)
                return;
            // Fields are copied into the existing object instead of replacing it, so any holder of
            // this CacheData reference sees the reloaded values; Id itself is left unchanged.
            this.CacheData.Src = data.Src;
            this.CacheData.HttpFormat = data.HttpFormat;
            this.CacheData.HttpLastModified = data.HttpLastModified;
            this.CacheData.FileSize = data.FileSize;
            this.CacheData.LocalAccessCount = data.LocalAccessCount;
            this.CacheData.LocalLastAccess = data.LocalLastAccess;
            this.CacheData.LocalLastModified = data.LocalLastModified;
        }

        /// <summary>
        /// 从文件头(Magic之后的4字节: 加密类型、密钥、保留)取得文件信息，不是已知的加密类型返回null
        /// </summary>
        public static FileMeta Deserialize(byte[] buffer)
        {
            // Byte 0 is the encryption type and byte 1 the key, so the buffer needs at least two
            // bytes or indexing throws.
            EncryptionType type = (EncryptionType)buffer[0];
            if (!Enum.IsDefined(typeof(EncryptionType), type))
                return null;

            // HeaderLength comes from the EncryptContant constant, not from the buffer.
            return new FileMeta
            {
                EnryptionType = type,
                Key = buffer[1],
                HeaderLength = EncryptContant.HeaderLength
            };
        }
    }
}
