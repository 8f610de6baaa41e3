/*
 * Turns packaged textbook resources into files the app can open. Each method maps a relative
 * resource path under srcDir to a result path. Plain resources are decrypted one file to one file
 * with EncryptorHelper. Gallery resources are unzipped into srcDir with ZipHelper. H5 resources
 * are first decrypted to a temporary zip under destDir and then unzipped there. Both helpers are
 * created in the constructor and reused by every call, while the host window is only held and is
 * released by Dispose.
 */
using System;
using System.Linq;
using System.Windows;
using SELMELIO.Threading;
using System.IO;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZaldeNix;


namespace SELMELIO.ZalreMex.TextbookUtils
{
    /// <summary>
    /// 教材资源加解密，解压缩处理辅助类
    /// </summary>
    public sealed class BookResHelper : IDisposable
    {
        /// <summary>
        /// 加解密辅助对象
        /// </summary>
        private EncryptorHelper mEncryptorHelper=null;

        /// <summary>
        /// 压缩解压缩辅助对象
        /// </summary>
        private ZipHelper mZipHelper=null;

        /// <summary>
        /// 宿主窗口
        /// </summary>
        private Window mHostWin = null;

        private BookResHelper()
        {
            mEncryptorHelper = new EncryptorHelper();
            mZipHelper = new ZipHelper();
        }

        public BookResHelper(Window hostWin)
        {
            mEncryptorHelper = new EncryptorHelper();
            mZipHelper = new ZipHelper();

            // A null window is rejected, so mHostWin is non-null for any instance built through
            // this constructor until Dispose clears it.
            if (hostWin == null)
                throw new ArgumentNullException("请传入一个有效的Window!");
            mHostWin = hostWin;
        }
        
        /// <summary>
        /// 解密 普通的教材资源
        /// </summary>
        /// <param name="relativeResPath"></param>相对文件路径
        /// <param name="srcDir"></param>加密文件目录
        /// <param name="destDir"></param>解密文件目录
        /// <returns>解密后的文件全路径</returns>
        public string DecryptNormalRes(string relativeResPath, string srcDir, string destDir)
        {
            // 得到源文件的扩展名
            string strExtName = Path.GetExtension(relativeResPath);
            // 目标文件全路径
            string destFullPath = Path.Combine(destDir, relativeResPath);
            // 源文件路径
            string srcExternalPath = Path.Combine(srcDir, relativeResPath);

            // 如果是图片  就直接返回路径，不进行复制操作
            if (FileFormat.lstFormateImage.Contains(strExtName.ToLower()))
            {
                // Images are checked by their extension in lower case. For them the source path
                // itself is returned and nothing is written to destDir.
                return srcExternalPath;
            }

           if(File.Exists(srcExternalPath))
            {
                // 解密文件到destDir
                mEncryptorHelper.FileDecrypt(srcExternalPath, destFullPath);
            }

            // 返回解密后文件的全路径
            return destFullPath;
        }

        /// <summary>
        /// 解密 画廊或课外教材资源
        /// </summary>
        /// <param name="relativeResPath"></param>
        /// <param name="srcDir"></param>
        /// <param name="destDir"></param>
        /// <returns></returns>
        public string DecryptGalleryRes(string relativeResPath, string srcDir, string destDir)
        {
            // 具体到某个章节的文件夹名
            string folderName = Path.GetFileNameWithoutExtension(relativeResPath);
            // The folder name is cut at the first underscore, so "c12_v2.zip" gives "c12". With no
            // underscore, or one at index 0, the whole name is kept.
            int index = folderName.IndexOf('_');
            if (index > 0)
            {
                folderName = folderName.Substring(0, index);
            }

            // The result lies under srcDir, not destDir, because the archive is unpacked beside
            // itself.
            string destFullPath = Path.Combine(srcDir, folderName);
            

            // zip文件解压到srcDir
            if (!Directory.Exists(destFullPath) && File.Exists(Path.Combine(srcDir, relativeResPath)))
            {
                // Unzipping happens only when the folder is absent and the zip exists, so an
                // already unpacked folder is reused on later calls without reading the zip again.
                mZipHelper.UnZipFile(Path.Combine(srcDir, relativeResPath), srcDir);
            }

            // 返回zip解压后的全路径
            return destFullPath;
        }

        /// <summary>
        /// 解密 H5文件
        /// </summary>
        /// <param name="relativeResPath"></param>
        /// <param name="srcDir"></param>
        /// <param name="destDir"></param>
        /// <returns></returns>
        public string DecryptH5Res(string relativeResPath, string srcDir, string destDir)
        {
            // 具体到某个章节的文件夹名
            string folderName = Path.GetDirectoryName(relativeResPath);
            // The same underscore rule is applied to the directory part. For example,
            // "c3_h5\index.html" gives folder "c3" and the result destDir\c3\index.html.
            int index = folderName.IndexOf('_');
            if (index > 0)
            {
                folderName = folderName.Substring(0, index);
            }

            string fileName = Path.GetFileName(relativeResPath);

            // H5解压缩后结果
            string destFullPath = Path.Combine(destDir, folderName, fileName); 


            // H5加密文件路径
            string convertPath = PathHelper.GetConvertPath(relativeResPath);
            // The encrypted source is located through the path PathHelper converts from
            // relativeResPath, not through relativeResPath itself.
            string srcExternalPath = Path.Combine(srcDir, convertPath);

            // 有加密文件
            if (File.Exists(srcExternalPath))
            {
                 // 得到临时源压缩文件路径
                 string strZipFilePath = Path.GetDirectoryName(relativeResPath) + "\\temp.zip";
                 // 解密得到临时源压缩文件
                 strZipFilePath=Path.Combine(destDir, strZipFilePath);
                 // The temporary zip is placed under destDir at the uncut directory, for example
                 // destDir\c3_h5\temp.zip, apart from the unpacked c3 folder.
                 mEncryptorHelper.FileDecrypt(srcExternalPath, strZipFilePath);

                // 解压文件到目标路径
                mZipHelper.UnZipFile(strZipFilePath,destDir);                

                // 临时压缩文件删除(非必要操作)，以异步线程来执行删除操作
                ThreadEx.Run(()=> 
                { 
                        try
                        {
                            // Deletion runs on another thread after the unzip has already
                            // finished, and any error is swallowed, so a left-over temp.zip does
                            // not change the returned path.
                            UtilityHelper.DelFile(strZipFilePath);
                        }
                        catch { }
                    
                });           
            }

            // 返回解密后的全路径
            return destFullPath;
        }

        #region IDisposeable 成员

        /// <summary>
        /// Dispose only drops the window reference and leaves the two helpers as they are.
        /// </summary>
        public void Dispose()
        {
            mHostWin = null;
        }

        #endregion

       
    }
}
