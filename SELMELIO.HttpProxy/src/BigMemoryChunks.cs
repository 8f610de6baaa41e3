namespace SELMELIO.HttpProxy
{
    /// <summary>
    /// 大块读写用的内存块
    /// </summary>
    static class BigMemoryChunks
    {
        public static byte[] GetMemoryChunks()
        {
            // A new array each call; nothing is pooled or shared.
            return new byte[CommonConstant.Big_Memory_Chunk_Size];
        }
    }
}
