using System;
using System.IO;
using System.Text;
using SELMELIO.Logs;
using SELMELIO.Security;

namespace SELMELIO.LantevanLr.Common
{
    /// <summary>
    /// Keeps text in an encrypted file: it is written to a scratch file, encrypted into the
    /// destination (XXTEA with a key of this machine and user) and the scratch file deleted; reading
    /// decrypts into the scratch file, reads it and deletes it.
    /// </summary>
    public class LoginHelper
    {
        private static string FileKey
        {
            get { return Environment.MachineName + "\\" + Environment.UserName; }
        }

        public void SaveEncryptFile(string srcFile, string destFile, string content)
        {
            try
            {
                Directory.CreateDirectory(Path.GetDirectoryName(srcFile));
                File.WriteAllText(srcFile, content ?? "", Encoding.UTF8);
                File.WriteAllBytes(destFile, XxteaHelper.Encrypt(File.ReadAllBytes(srcFile), FileKey));
                File.Delete(srcFile);
            }
            catch (Exception e)
            {
                LogHelper.Instance.Error("SaveEncryptFile:" + e.Message);
            }
        }

        /// <summary>
        /// The text of the encrypted file srcFile, through the scratch file destFile; null when it
        /// is missing or does not decrypt.
        /// </summary>
        public string GetDecryptFileContent(string srcFile, string destFile)
        {
            try
            {
                if (!File.Exists(srcFile))
                    return null;
                byte[] plain = XxteaHelper.Decrypt(File.ReadAllBytes(srcFile), FileKey);
                if (plain == null)
                    return null;
                File.WriteAllBytes(destFile, plain);
                string content = File.ReadAllText(destFile, Encoding.UTF8);
                File.Delete(destFile);
                return content;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("从指定文件中获取加密后的内容并解密:" + ex.Message);
                return null;
            }
        }
    }
}
