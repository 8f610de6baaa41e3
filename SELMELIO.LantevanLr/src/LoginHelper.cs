using System;
using System.Collections.Generic;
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
                try
                {
                    File.WriteAllBytes(destFile, XxteaHelper.Encrypt(File.ReadAllBytes(srcFile), FileKey));
                }
                finally
                {
                    File.Delete(srcFile);
                }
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

        /// <summary>
        /// 把用户登录信息保存到文件: "user&amp;password&amp;autoLogin" in LoginRacRec.txt (encrypted) in
        /// the folder of the encrypted files; user and password are escaped, so an '&amp;' in them
        /// keeps its field.
        /// </summary>
        public void SaveLoginInfo(string username, string pwd, bool isAutoLogin)
        {
            string aesEncDir = UtilityHelper.GetAesEncDir();
            SaveEncryptFile(Path.Combine(aesEncDir, "LoginRec.txt"), Path.Combine(aesEncDir, "LoginRacRec.txt"), Uri.EscapeDataString(username ?? string.Empty) + "&" + Uri.EscapeDataString(pwd ?? string.Empty) + "&" + isAutoLogin);
        }

        /// <summary>
        /// 从文件中获取用户登录信息: [user, password, autoLogin] as saved (empty fields dropped);
        /// null when nothing is saved or it does not decrypt.
        /// </summary>
        public List<string> GetLoginInfoFromLocal()
        {
            string aesEncDir = UtilityHelper.GetAesEncDir();
            string content = GetDecryptFileContent(Path.Combine(aesEncDir, "LoginRacRec.txt"), Path.Combine(aesEncDir, "LoginRec.txt"));
            if (string.IsNullOrEmpty(content))
            {
                return null;
            }
            return new List<string>(content.Split(new[] { "&" }, StringSplitOptions.RemoveEmptyEntries)).ConvertAll(Uri.UnescapeDataString);
        }

        /// <summary>删除登录文件.</summary>
        public void DeleteLoginFile()
        {
            ExplorerHelper.DeleteFile(Path.Combine(UtilityHelper.GetAesEncDir(), "LoginRacRec.txt"));
        }
    }
}
