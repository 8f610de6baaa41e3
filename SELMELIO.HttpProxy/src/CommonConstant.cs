using System.IO;
using SELMELIO.HttpProxy.Bootstrap;

namespace SELMELIO.HttpProxy
{
    /// <summary>
    /// 公共常量
    /// </summary>
    static class CommonConstant
    {
        /// <summary>
        /// 64 KB per chunk; MemoryChunks allocates a new one on every call.
        /// </summary>
        public const int Memory_Chunk_Size = 64 * 1024;

        public const int Big_Memory_Chunk_Size = 1024 * 1024;

        public const int Http_Status_200 = 200;

        public const bool Http_Default_Keep_Alive = true;

        public const string Http_Header_Accept_Ranges = "Accept-Ranges";

        public const string Http_Header_Accept_Ranges_Default_Value = "bytes";

        public const string Http_Header_Server = "Server";

        public const string Http_Header_Server_Default_Value = "SELMELIO.HttpProxy";

        public const string Http_Header_Keep_Alive = "Keep-Alive";

        /// <summary>
        /// Formatted with the timeout in seconds, so 60 gives "timeout=60".
        /// </summary>
        public const string Http_Header_Keep_Alive_Default_Value = "timeout={0}";

        public const int Http_Keep_Alive_TimeStamp = 60;

        /// <summary>
        /// 缓存文件路径
        /// </summary>
        public static string Local_Cache_File_Name(CacheSetting setting, object id)
        {
            // The id becomes part of the file name as it is, so "abc" maps to CacheDir/abc.cache;
            // StartDownload truncates this file.
            return Path.Combine(setting.CacheDir, id + ".cache");
        }
    }
}
