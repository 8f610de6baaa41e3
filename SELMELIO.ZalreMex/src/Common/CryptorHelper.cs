/*
 * Encrypts and decrypts files through one shared EncryptorHelper instance. DecryptFile2Path
 * creates the target directory, renames a .lantevan file to .pdf and passes the pair to
 * DecryptFile. DecryptPath2Path walks a source tree and calls DecryptFile2Path for each file,
 * recursing into subdirectories so the destination mirrors the source layout.
 */
using System;
using System.IO;
using SELMELIO.Utilities;

namespace SELMELIO.ZalreMex.Common
{
    public class CryptorHelper
    {
        /// <summary>
        /// Created once with the type and shared by every static method; the class keeps no other
        /// state.
        /// </summary>
        static EncryptorHelper mEncryptorOper = new EncryptorHelper();

        
        /// <summary>
        /// 文件加密
        /// </summary>
        /// <param name="strSrcFile">原文件完整性名：地址＋文件名＋｜扩展名</param>
        /// <param name="strDestFile">生成密文文件完整性名：地址＋文件名＋密文扩展名.lantevan</param>
        public static void FileEncrypt(string strSrcFile,string strDestFile)
        {
            mEncryptorOper.FileEncrypt(strSrcFile, strDestFile);
        }

        /// <summary>
        /// 解密文件
        /// </summary>
        /// <param name="srcFileFullName"></param>
        /// <param name="destFilePath"></param>
        public static void DecryptFile2Path(string srcFileFullName, string destFilePath)
        {
            // The destination directory is created before decrypting, missing parents included, so
            // the decryptor can write into a path that did not exist yet.
            DirectoryInfo directInfo = new DirectoryInfo(destFilePath);
            if (!directInfo.Exists)
                directInfo.Create();

            //得到解密后的文件名字
            string fileName = Path.GetFileName(srcFileFullName);

            //密文文件情况，则解密后的文件名替换扩展名
            if (fileName.EndsWith(".lantevan",StringComparison.CurrentCultureIgnoreCase))
            {
                // The check ignores case and only the last extension is replaced: a.b.LANTEVAN
                // becomes a.b.pdf, while any other name, such as notes.txt, is kept unchanged.
                fileName = Path.GetFileNameWithoutExtension(fileName) + ".pdf";
            }

            string destFullName = Path.Combine(destFilePath, fileName);
            CryptorHelper.DecryptFile(srcFileFullName, destFullName);
        }

        /// <summary>
        /// 解密文件到指定目录
        /// </summary>
        /// <param name="srcFileFullName"></param>
        /// <param name="destFileFullName"></param>
        public static void DecryptFile(string srcFileFullName,string destFileFullName)
        {
            mEncryptorOper.FileDecrypt(srcFileFullName, destFileFullName);
        }

        /// <summary>
        /// 解密一个目录下的文件到另外一个目录下(目录的结构，逐级解密生成)
        /// </summary>
        /// <param name="srcPath"></param>
        /// <param name="destPath"></param>
        public static void DecryptPath2Path(string srcPath, string destPath)
        {
            // Only the source path is trimmed. A source directory that does not exist does nothing
            // and throws nothing.
            DirectoryInfo directInfo = new DirectoryInfo(srcPath.Trim());
            if (directInfo.Exists)
            {
                FileInfo[] fileInfo = directInfo.GetFiles();
                foreach (FileInfo item in fileInfo)
                {
                    // Files at this level go straight into destPath.
                    DecryptFile2Path(item.FullName, destPath);
                }

                //获取目标目录（引用的绝对路径）中的文件列表和目录下级目录//对于子目录，进行递归调用
                DirectoryInfo[] subdirsArray = directInfo.GetDirectories();
                if (subdirsArray != null)
                {
                    foreach (DirectoryInfo directoryInfo in subdirsArray)
                    {
                        string subSrcPath = Path.Combine(srcPath, directoryInfo.Name);
                        string subDestPath = Path.Combine(destPath, directoryInfo.Name);
                        // Each subdirectory maps to the same name under destPath, so
                        // src\a\x.lantevan ends up as dest\a\x.pdf. An empty source subdirectory
                        // creates no destination directory, because only DecryptFile2Path creates
                        // them.
                        DecryptPath2Path(subSrcPath, subDestPath);
                    }
                }
            }                     
        }
    }
}
