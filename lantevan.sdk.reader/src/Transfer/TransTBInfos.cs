using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.CalveNix;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;
using lantevan.sdk.utility.Paramter;

namespace lantevan.sdk.reader.Transfer
{
    /// <summary>
    /// Fetches a textbook's info, chapters and resources from the web API for a download, stores
    /// them through the data-access classes and builds the chapter tree.
    /// </summary>
    public class TransTBInfos
    {
        private readonly JsonHelper mJsonOperate = new JsonHelper();
        private readonly TextbooksDataAccess mTextbookDataOperate = new TextbooksDataAccess();
        private readonly ChaptersDataAccess mChaptersDataOperate = new ChaptersDataAccess();
        private readonly ResourcesDataAccess mResourcesDataOperate = new ResourcesDataAccess();

        /// <summary>
        /// 从web获取课本信息; null unless the reply has code 110.
        /// </summary>
        public TextBookDownloadResult GetTextbookInfoFromWeb(string tbId)
        {
            return Request("api/v2/product_transfers/{0}/json", tbId);
        }

        /// <summary>
        /// 从web获取章节信息
        /// </summary>
        public List<ChaptersModel> GetChaptersInfoFromWeb(string tbId)
        {
            return Request("api/v2/product_transfers/{0}/chapters", tbId)?.ChapterInfoList;
        }

        /// <summary>
        /// 从web获取资源信息
        /// </summary>
        public List<YResourcesModel> GetResourcesInfoFromWeb(string tbId)
        {
            return Request("api/v2/product_transfers/{0}/assets", tbId)?.ResourceInfoList;
        }

        private TextBookDownloadResult Request(string path, string tbId)
        {
            string json = HttpHelper.HttpGet(ConfigHelper.WebServerUrl + string.Format(path, Uri.EscapeDataString(tbId)), null, true, SecurityConst.SecurityKey);
            TextBookDownloadResult result = mJsonOperate.JsonsDeserialize<TextBookDownloadResult>(json);
            return result == null || result._APP_RESULT_OPT_CODE != 110 ? null : result;
        }

        /// <summary>
        /// 保存课本模型
        /// </summary>
        public void SaveTextbook(TextbookModel tbModel)
        {
            mTextbookDataOperate.SaveTextbook(tbModel, true);
        }

        /// <summary>
        /// 把章节信息入库
        /// </summary>
        public void SaveChaptersByTbid(string strTbid, IEnumerable<ChaptersModel> srcLstChapters)
        {
            mChaptersDataOperate.SaveChaptersByTbid(strTbid, srcLstChapters);
        }

        /// <summary>
        /// 保存资源信息: the book's rows are replaced by the list, each with its book and the page
        /// its tree position names (the second field of OriTreePos; a position without a number
        /// there leaves the page, and the later resources are still filled in).
        /// </summary>
        public void SaveResources(string tbId, IEnumerable<YResourcesModel> srcLstResources)
        {
            var lstRes = srcLstResources.ToList();
            try
            {
                foreach (YResourcesModel resModel in lstRes)
                {
                    resModel.TbId = tbId;
                    string[] arrPos = (resModel.OriTreePos ?? string.Empty).Split(',');
                    int pageNum;
                    if (arrPos.Length >= 2 && int.TryParse(arrPos[1], out pageNum))
                    {
                        resModel.PageNum = pageNum;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("设置资源补充信息出错 -> " + ex.Message);
            }
            mResourcesDataOperate.DelResourcesByTbid(tbId);
            mResourcesDataOperate.InsertResources(lstRes, false);
        }

        /// <summary>
        /// 根据tbid获得章节信息
        /// </summary>
        public ChaptersModelList GetChaptersByTbId(string strTbId)
        {
            return mChaptersDataOperate.GetChaptersByTbId(strTbId);
        }

        /// <summary>
        /// 根据tbid获得资源信息 (never null)
        /// </summary>
        public ResourcesModelList GetResourcesByTbid(string strTbId)
        {
            var lstTbRes = new ResourcesModelList();
            var rows = mResourcesDataOperate.GetResourcesInfoByTbid(strTbId);
            if (rows != null)
            {
                foreach (var row in rows)
                {
                    lstTbRes.Add(row);
                }
            }
            return lstTbRes;
        }

        /// <summary>
        /// The chapters whose parent is not in the list are the roots; every other chapter gets its
        /// ParentChapter.
        /// </summary>
        public ChaptersModelList GetChaptersListTree(ChaptersModelList lstChapters)
        {
            if (lstChapters == null)
            {
                return null;
            }
            ChaptersModelList tree = new ChaptersModelList();
            foreach (ChaptersModel chapter in lstChapters)
            {
                if (chapter == null)
                {
                    continue;
                }
                ChaptersModel parent = GetParentChapterByPId(lstChapters, chapter.PId);
                if (parent == null)
                {
                    tree.Add(chapter);
                }
                else
                {
                    chapter.ParentChapter = parent;
                }
            }
            return tree;
        }

        private ChaptersModel GetParentChapterByPId(ChaptersModelList chapterList, string strPId)
        {
            if (chapterList == null || string.IsNullOrEmpty(strPId) || strPId == "0")
            {
                return null;
            }
            foreach (ChaptersModel item in chapterList)
            {
                if (item.ID == strPId)
                {
                    return item;
                }
                if (item.SubChaptersList != null && item.SubChaptersList.Count > 0)
                {
                    ChaptersModel sub = GetParentChapterByPId(item.SubChaptersList, strPId);
                    if (sub != null)
                    {
                        return sub;
                    }
                }
            }
            return null;
        }
    }
}
