/*
 * Handles textbook files and resource lists. It builds a book's zip name from its id and checks
 * whether a book exists through BookVerificationManage. It filters a book's resources down to one
 * page, leaving out HTML5-style module paths, and picks a display name for each resource type. It
 * also removes a book's unpacked folder, its zip and its thumbnail folder, all under
 * SystemDomains.ResourcesPath.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Models;
using System.IO;
using SELMELIO.Utilities;
using SELMELIO.Enums;
using SELMELIO.Data;
using lantevan.sdk.utility;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// 教材文件辅助类
    /// </summary>
    public partial class TextBookFileHelper
    {
        SELMELIO.Data.TransferChaptersDataAccess mTransChaptersDAOper = new SELMELIO.Data.TransferChaptersDataAccess();

        /// <summary>
        /// 根据手册id获取该手册的压缩文件名称
        /// </summary>
        /// <param name="textBookId"></param>
        /// <returns></returns>
        public string GetTextBookZipName(string textBookId)
        {            
            // For example, id "b1" gives "b1.zip", the same name DeleteTextbookFiles builds for
            // the zip it deletes.
            return string.Format("{0}.zip", textBookId);
        }

        /// <summary>
        /// 校验手册是否存在
        /// </summary>
        /// <param name="bookId"></param>
        /// <returns></returns>
        public static bool IsLocalBookFileExist(string bookId)
        {
            bool isBookExist = false;
            BookVerificationManage manage = new BookVerificationManage();
            if ((manage.isBookExist(bookId)))
            {
                isBookExist = true;
            }
            return isBookExist;
        }
        /// <summary>
        /// 分页获取教材中的资源文件
        /// </summary>
        /// <param name="pageNum"></param>
        /// <param name="lstResources"></param>
        /// <returns></returns>
        public IEnumerable<ResourcesModel> GetPageResources(int pageNum, IEnumerable<ResourcesModel> lstResources)
        {            
            // Enumerable.Where throws at once on a null list, but the filtering itself is deferred
            // and runs again on each enumeration of the result. Resources with a null or empty
            // path are kept, because IsHtml5 returns false for them.
            var pageResources = from mResource in lstResources
                                where mResource.ResourcePageIndex == pageNum 
                                where !IsHtml5(mResource.ResourcePath)
                                select mResource;
            
            return pageResources;
        }
        /// <summary>
        /// 得到资源名称
        /// </summary>
        /// <param name="resModel"></param>
        /// <returns></returns>
        public string GetResourceName(ResourcesModel resModel)
        {
            // Type matching is exact and case-sensitive, so "Video" or a null Type falls to
            // ResourceName. For a file type, path "res\\p1\\a.mp4" yields "a.mp4", and a null path
            // falls back to ResourceFileName.
            if (resModel.Type == "document" || resModel.Type == "flash"
                || resModel.Type == "picture" || resModel.Type == "video"
                || resModel.Type == "audio" || resModel.Type == "md5")
            {
                if (resModel.ResourcePath != null)
                    return System.IO.Path.GetFileName(resModel.ResourcePath);
                else
                    return resModel.ResourceFileName;
            }
            else
            {
                return resModel.ResourceName;
            }
        }

        /// <summary>
        /// 判断是否是Html5
        /// </summary>
        /// <param name="fileExt"></param>
        /// <returns></returns>
        private bool IsHtml5(string fileExt)
        {
            if (string.IsNullOrEmpty(fileExt))
            {
                return false;
            }
            // The match is a lower-cased substring test anywhere in the path, so upper-case
            // variants match too. Only backslash separators are tested, so a path written with
            // forward slashes does not match the two folder patterns.
            if (fileExt.ToLower().Contains(@"ydeval\index.html") || fileExt.ToLower().Contains("y10024") || fileExt.ToLower().Contains(@"modules\"))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 删除书本对应文件
        /// </summary>
        /// <param name="tbId"></param>
        public void DeleteTextbookFiles(string tbId)
        {
            #region 删除手册主文件    
            string appPath = SystemDomains.ResourcesPath;
            // The parts are joined with no separator check, so ResourcesPath is expected to end in
            // a backslash; DeleteThumbnail relies on the same thing.
            string lantevanFolder = appPath + Utilities.GetLantevanMainFolderPath().Trim() + "\\" ;
            string textbookZip = lantevanFolder + tbId + ".zip";

            // Neither delete result is checked, so the thumbnail folder is removed even when the
            // folder or zip deletion reports false.
            Boolean textboolFolder = FileHelper.DeleteFolder(lantevanFolder + tbId);
            Boolean textboolzip = FileHelper.DeleteFile(textbookZip);
            #endregion

            DeleteThumbnail(tbId);  //3, 删除缩略图
        }
        /// <summary>
        /// 删除缩略图
        /// </summary>
        /// <param name="tbId"></param>
        public void DeleteThumbnail(string tbId)
        {
            // For id "b1" this is ResourcesPath + "thumbnail\\b1_imgs".
            string textbookPath = SystemDomains.ResourcesPath + "thumbnail\\" + tbId + "_imgs";
            FileHelper.DeleteFolder(textbookPath);
        }
    }
}
