namespace SELMELIO.HttpProxy
{
    /// <summary>
    /// 读写用的内存块
    /// </summary>
    static class MemoryChunks
    {
        public static byte[] GetMemoryChunks()
        {
            // A new array every call; nothing is pooled or shared.
            return new byte[CommonConstant.Memory_Chunk_Size];
        }
    }
}
