using System;
using System.IO;
using System.Security.Cryptography;
using SELMELIO.HttpProxy.Files;

namespace SELMELIO.HttpProxy
{
    /// <summary>
    /// 受保护文件的解密: 文件头带来的偏移异或密钥，或M3u8的AES-128密钥(16字节密钥+16字节IV)
    /// </summary>
    public sealed class EncryptorHelper
    {
        /// <summary>
        /// 32 bytes: the key at offset 0 and the IV at offset 16. CheckKey requires at least this
        /// length.
        /// </summary>
        private readonly byte[] mKeyInfo;

        public EncryptorHelper(FileMeta meta)
        {
            // Leaves mKeyInfo null, so the AES methods throw for an instance built this way.
            this.Meta = meta;
        }

        public EncryptorHelper(byte[] keyInfo)
        {
            this.mKeyInfo = keyInfo;
        }

        internal FileMeta Meta { get; private set; }

        /// <summary>
        /// 按偏移解密(异或)，未加密的文件原样复制
        /// </summary>
        public void OffsetEncrypt(byte[] src, int srcOffset, byte[] dst, int dstOffset, int count)
        {
            // A key of 0 turns the XOR into a plain copy, so unencrypted files go through the same
            // loop.
            byte key = this.Meta.EnryptionType == EncryptionType.None ? (byte)0 : this.Meta.Key;
            for (int i = 0; i < count; i++)
            {
                dst[dstOffset + i] = (byte)(src[srcOffset + i] ^ key);
            }
        }

        /// <summary>
        /// 解密后的长度(按16字节块，不去填充)
        /// </summary>
        public long GetDecryptedLength(long length)
        {
            this.CheckKey();
            // Rounds down to whole 16-byte blocks, so 100 gives 96.
            return length - length % 16;
        }

        /// <summary>
        /// AES-128-CBC解密
        /// </summary>
        public void DecryptAESFile(Stream src, Stream dst)
        {
            this.CheckKey();
            using (var aes = Aes.Create())
            {
                aes.Mode = CipherMode.CBC;
                aes.Padding = PaddingMode.None;
                aes.Key = Sub(0);
                aes.IV = Sub(16);
                // Disposing the CryptoStream also disposes src.
                using (var cryptoStream = new CryptoStream(src, aes.CreateDecryptor(), CryptoStreamMode.Read))
                {
                    cryptoStream.CopyTo(dst, 1024 * 128);
                }
            }
        }

        private byte[] Sub(int start)
        {
            byte[] buffer = new byte[16];
            Array.Copy(this.mKeyInfo, start, buffer, 0, 16);
            return buffer;
        }

        private void CheckKey()
        {
            if (this.mKeyInfo == null || this.mKeyInfo.Length < 32)
                throw new InvalidOperationException("没有M3u8密钥");
        }
    }
}
