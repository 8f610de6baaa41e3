/*
 * Derives names for a textbook's zip file and its resources, filters resources by page, and
 * removes a textbook's local folders. DeleteTextbookFiles runs the four delete methods in turn,
 * and each one passes ExplorerHelper.DeleteDir a folder path built from a category name and the
 * textbook id.
 */
using SELMELIO.Data;
using SELMELIO.Logs;
using SELMELIO.ZalreMex.Model;
using SELMELIO.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SELMELIO.ZalreMex.Common
{
    public class TextBookFileHelper
    {
        private TransferChaptersDataAccess mTransChaptersDAOper = null;

        public TextBookFileHelper()
        {
            mTransChaptersDAOper = new TransferChaptersDataAccess();
        }
        /// <summary>
        /// 获取教材的压缩名称
        /// </summary>
        /// <param name="textBookId"></param>
        /// <returns></returns>
        public string GetTextBookZipName(string textBookId)
        {
            // The id and the zip extension constant are joined with no separator, so the extension
            // value must carry its own leading dot if one is wanted.
            return string.Format("{0}{1}", textBookId, FileExtNames.ZipTextBook);
        }

        /// <summary>
        /// 从资源列表里获取某一页下资源
        /// </summary>
        /// <param name="pageNum">页码</param>
        /// <param name="lstResources">资源列表</param>
        public IEnumerable<YResourcesModel> GetPageResources(int pageNum, IEnumerable<YResourcesModel> lstResources)
        {
            // Filtering is deferred: the query runs each time the result is enumerated, so later
            // changes to lstResources show up in it.
            return lstResources.Where(o => o.PageNum == pageNum);
        }

        /// <summary>
        /// 获取资源文件的名称
        /// </summary>
        /// <param name="resModel">资源文件实体</param>
        /// <returns></returns>
        public string GetResourceName(YResourcesModel resModel)
        {
            string resName = resModel.FilePath;
            // For an HTML5 resource the containing folder stands for the resource, so the name
            // becomes its directory with a trailing backslash; for example a\b\index.html becomes
            // a\b\.
            if (IsHtml5(resModel.FileFormat))
            {
                resName = Path.GetDirectoryName(resName) + "\\";
            }
            return resName;
        }

        /// <summary>
        /// 是否Html5类型
        /// </summary>
        /// <param name="fileExt">文件的拓展名称</param>
        /// <returns></returns>
        private bool IsHtml5(string fileExt)
        {
            bool isHtml5 = false;
            // Only the exact extension .html matches, ignoring case; .htm or html without the dot
            // do not, and a null FileFormat throws.
            if (fileExt.ToLower() == ".html")//文件后缀名为html
            {
                isHtml5 = true;
            }
            return isHtml5;
        }

        /// <summary>
        /// 删除教材的相关文件：包括缩略图、页面资源、嵌入文件资源、预设资源
        /// </summary>
        /// <param name="tbId">教材id</param>
        public void DeleteTextbookFiles(string tbId)
        {
            DeleteThumbnail(tbId);
            DeleteTextBookPages(tbId);
            DeleteEmbeddedResources(tbId);
            DeletePresetResources(tbId);
        }

        public void DeleteThumbnail(string tbId)
        {
            // Thumbnails are located through GetDataFolderPath, unlike the other three categories,
            // which use GetAesEncPath.
            ExplorerHelper.DeleteDir(SELMELIO.ZaldeNix.UtilityHelper.GetDataFolderPath("Thumbnail", tbId));
        }

        public void DeleteTextBookPages(string tbId)
        {
            ExplorerHelper.DeleteDir(SELMELIO.ZaldeNix.UtilityHelper.GetAesEncPath("Pages", tbId));
            ExplorerHelper.DeleteDir(SELMELIO.ZaldeNix.UtilityHelper.GetAesEncPath("VirtualPages", tbId));
        }

        public void DeleteEmbeddedResources(string tbId)
        {
            ExplorerHelper.DeleteDir(SELMELIO.ZaldeNix.UtilityHelper.GetAesEncPath("EmbededRes", tbId));
        }

        public void DeletePresetResources(string tbId)
        {
            ExplorerHelper.DeleteDir(SELMELIO.ZaldeNix.UtilityHelper.GetAesEncPath("BuiltRes", tbId));
        }
    }
}
