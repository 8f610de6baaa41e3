using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using SELMELIO.Logs;

namespace lantevan.sdk.books.Common
{
    public static class EncryptHelper
    {
        /// <summary>
        /// The text of an AES-encrypted file; null when the file, the key or the IV is missing, or
        /// when it does not decrypt with them.
        /// </summary>
        public static string LoadContentFromFile(string path, byte[] key, byte[] iv)
        {
            if (key == null || iv == null || !File.Exists(path))
            {
                return null;
            }
            try
            {
                using (Aes aes = Aes.Create())
                using (ICryptoTransform decryptor = aes.CreateDecryptor(key, iv))
                {
                    byte[] data = File.ReadAllBytes(path);
                    return Encoding.UTF8.GetString(decryptor.TransformFinalBlock(data, 0, data.Length));
                }
            }
            catch (CryptographicException ex)
            {
                LogHelper.Instance.Error("解密失败：" + path + " " + ex.Message);
                return null;
            }
        }
    }
}
