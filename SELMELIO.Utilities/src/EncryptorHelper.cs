using System;
using System.IO;
using System.Security.Cryptography;

namespace SELMELIO.Utilities
{
    /// <summary>
    /// 文件加密: a protected file is a five-byte header (magic 0xE5, scheme 11, a one-byte key, two
    /// reserved bytes) followed by the content XORed with the key, the header that the local media
    /// proxy (SELMELIO.HttpProxy's FileChecker) reads, so it can stream protected files as they are.
    /// A file without the header is plain and is copied as it is.
    /// </summary>
    public class EncryptorHelper
    {
        private const byte MAGIC = 0xE5;
        private const byte SCHEME = 11;
        private const int BUFFER_SIZE = 1024 * 128;

        public void FileEncrypt(string srcFile, string destFile)
        {
            byte[] key = new byte[1];
            using (var rng = RandomNumberGenerator.Create())
            {
                do
                {
                    rng.GetBytes(key);
                } while (key[0] == 0);
            }
            using (var src = File.OpenRead(srcFile))
            using (var dest = Create(destFile))
            {
                dest.Write(new byte[] { MAGIC, SCHEME, key[0], 0, 0 }, 0, 5);
                Copy(src, dest, key[0]);
            }
        }

        public void FileDecrypt(string srcFile, string destFile)
        {
            using (var src = File.OpenRead(srcFile))
            using (var dest = Create(destFile))
            {
                Decrypt(src, dest);
            }
        }

        /// <summary>The plain content of a protected (or plain) file, in memory.</summary>
        public byte[] FileDecrypt(string srcFile)
        {
            using (var src = File.OpenRead(srcFile))
            using (var dest = new MemoryStream())
            {
                Decrypt(src, dest);
                return dest.ToArray();
            }
        }

        private static void Decrypt(Stream src, Stream dest)
        {
            byte[] header = new byte[5];
            int read = src.Read(header, 0, 5);
            if (read == 5 && header[0] == MAGIC && header[1] == SCHEME)
            {
                Copy(src, dest, header[2]);
            }
            else
            {
                dest.Write(header, 0, read);
                Copy(src, dest, 0);
            }
        }

        private static FileStream Create(string path)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            if (!Directory.Exists(dir))
            {
                Directory.CreateDirectory(dir);
            }
            return new FileStream(path, FileMode.Create, FileAccess.Write);
        }

        private static void Copy(Stream src, Stream dest, byte key)
        {
            byte[] buffer = new byte[BUFFER_SIZE];
            int count;
            while ((count = src.Read(buffer, 0, buffer.Length)) > 0)
            {
                if (key != 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        buffer[i] ^= key;
                    }
                }
                dest.Write(buffer, 0, count);
            }
        }

        /// <summary>
        /// The text form of the same scheme: Base64 of the five-byte header and the UTF-8 text
        /// XORed with its key (packages keep their password in their head this way).
        /// </summary>
        public string StringEncrypt(string plainString)
        {
            using (var src = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(plainString ?? string.Empty)))
            using (var dest = new MemoryStream())
            {
                byte[] key = new byte[1];
                using (var rng = RandomNumberGenerator.Create())
                {
                    do
                    {
                        rng.GetBytes(key);
                    } while (key[0] == 0);
                }
                dest.Write(new byte[] { MAGIC, SCHEME, key[0], 0, 0 }, 0, 5);
                Copy(src, dest, key[0]);
                return Convert.ToBase64String(dest.ToArray());
            }
        }

        /// <summary>The text StringEncrypt protected; any other text comes back as it is.</summary>
        public string StringDecrypt(string cipherString)
        {
            byte[] data;
            try
            {
                data = Convert.FromBase64String(cipherString ?? string.Empty);
            }
            catch (FormatException)
            {
                return cipherString;
            }
            if (data.Length < 5 || data[0] != MAGIC || data[1] != SCHEME)
            {
                return cipherString;
            }
            using (var src = new MemoryStream(data, 5, data.Length - 5))
            using (var dest = new MemoryStream())
            {
                Copy(src, dest, data[2]);
                return System.Text.Encoding.UTF8.GetString(dest.ToArray());
            }
        }

        /// <summary>
        /// The password of a book's PDF (encryption type "00"). How it is derived from the book is
        /// one of the product's hidden secrets: none is derived here, so such a book opens only
        /// when its PDF has no password (see the README, hidden strings).
        /// </summary>
        public string GetTextBookPwd(string bookId)
        {
            return string.Empty;
        }
    }
}
