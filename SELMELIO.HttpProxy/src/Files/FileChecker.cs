/*
 * Recognises a protected file by its first byte. If that byte matches the magic value, it reads
 * the next four bytes and hands them to FileMeta.Deserialize. A mismatch, end of stream or short
 * read yields null. The stream is left advanced past whatever was read, so callers must reposition
 * it.
 */
using System.IO;

namespace SELMELIO.HttpProxy.Files
{
    abstract class FileChecker
    {
        // 对文件进行安全检测，不是目标文件则返回null
        public static FileMeta Check(object fileStream, long startPosition, long streamLength)
        {
            Stream stream = (Stream)fileStream;
            int b, len;
            b = stream.ReadByte();
            if (b == -1)
                return null;

            // 5. Magic码匹配
            byte magic = EncryptContant.Magic;
            if (b != magic)
                return null;

            // 返回文件元数据
            byte[] lenBuff = new byte[4];
            // Read can return fewer than four bytes near the end of the stream; that case is
            // treated as not a protected file.
            len = stream.Read(lenBuff, 0, 4);
            if (len != 4)
                return null;

            return FileMeta.Deserialize(lenBuff);
        }
    }
}
