/*
 * Fetches a textbook's metadata, chapters and resources from the web server as JSON, and saves or
 * reads them through the local data-access classes. Each Get...FromWeb method requests a URL under
 * ConfigHelper.WebServerUrl, deserializes the reply into TextBookDownloadResult, and returns null
 * unless the result code is 110. The save methods for the catalog and for resources delete what is
 * stored for the textbook id before inserting, so saving the same book again replaces its rows.
 * The chapter helpers link a flat chapter list into a tree by PId, then add up resource file sizes
 * from the leaves to the roots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using SELMELIO.Models;
using SELMELIO.Logs;
using SELMELIO.Utilities;
using SELMELIO.OsInfo;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.ViewModel;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.CalveNix;
using SELMELIO.Data;
using System.Windows;

namespace SELMELIO.ZalreMex.Transfer
{
    public class TransTBInfos
    {
        /// <summary>
        /// The helpers and data-access objects are created once per instance and shared by every
        /// method below.
        /// </summary>
        private HttpHelper mHttpOperate;
        private JsonHelper mJsonOperate;
        private TextbooksDataAccess mTextbookDataOperate;
        private ChaptersDataAccess mChaptersDataOperate;
        private ResourcesDataAccess mResourcesDataOperate;

        #region 构造函数
        /// <summary>
        /// 默认构造函数
        /// </summary>
        public TransTBInfos()
        {
            mHttpOperate = new HttpHelper();
            mJsonOperate = new JsonHelper();
            mTextbookDataOperate = new TextbooksDataAccess();
            mChaptersDataOperate = new ChaptersDataAccess();
            mResourcesDataOperate = new ResourcesDataAccess();
        }
        #endregion 构造函数

        #region 公有函数
        /// <summary>
        /// 从web获取课本信息
        /// </summary>
        /// <returns></returns>
        public TextBookDownloadResult GetTextbookInfoFromWeb(string tbId)
        {
            string jsonResult = RequestTextbookInfo(tbId);
            TextBookDownloadResult tbInfoResult = DeserializeTbInfos(jsonResult);
            // A reply that cannot be deserialized and a reply with a code other than 110 both give
            // null, so callers cannot tell them apart.
            if (tbInfoResult == null || tbInfoResult._APP_RESULT_OPT_CODE != 110)
            {
                return null;
            }

            return tbInfoResult;
        }

        /// <summary>
        /// 从web获取章节信息
        /// </summary>
        /// <param name="tbId"></param>
        /// <returns></returns>
        public List<ChaptersModel> GetChaptersInfoFromWeb(string tbId)
        {
            string jsonResult = RequestChaptersInfo(tbId);
            TextBookDownloadResult tbInfoResult = DeserializeTbInfos(jsonResult);
            if (tbInfoResult == null || tbInfoResult._APP_RESULT_OPT_CODE != 110)
            {
                return null;
            }

            // Only the result code is checked; the chapter list is returned as it came from the
            // reply.
            return tbInfoResult.ChapterInfoList;
        }

        /// <summary>
        /// 从web获取资源信息
        /// </summary>
        /// <param name="tbId"></param>
        /// <returns></returns>
        public List<YResourcesModel> GetResourcesInfoFromWeb(string tbId)
        {
            string jsonResult = RequestResourcesInfo(tbId);
            TextBookDownloadResult tbInfoResult = DeserializeTbInfos(jsonResult);
            if (tbInfoResult == null || tbInfoResult._APP_RESULT_OPT_CODE != 110)
            {
                return null;
            }

            // Same check as for chapters; the resource list is returned as deserialized.
            return tbInfoResult.ResourceInfoList;
        }
        #endregion 公有函数

        #region 私有函数
        /// <summary>
        /// 请求课本信息
        /// </summary>
        /// <param name="tbId"></param>
        /// <returns></returns>
        private string RequestTextbookInfo(string tbId)
        {
            string webserverUrl = ConfigHelper.WebServerUrl;
            // For tbId "42" this gives "api/v2/product_transfers/42/json", which is joined to the
            // configured server URL.
            string reqUrl = string.Format(@"api/v2/product_transfers/{0}/json", tbId);
            // reqUrl is relative, so Path.Combine keeps the base URL and adds a platform separator
            // only when the base does not already end in one.
            string reqWebUrl = Path.Combine(webserverUrl, reqUrl);

            return mHttpOperate.HttpGet(reqWebUrl);
        }

        private string RequestChaptersInfo(string tbId)
        {
            string webserverUrl = ConfigHelper.WebServerUrl;
            // Same pattern as the textbook request, on the "chapters" endpoint.
            string reqUrl = string.Format(@"api/v2/product_transfers/{0}/chapters", tbId);
            string reqWebUrl = Path.Combine(webserverUrl, reqUrl);

            return mHttpOperate.HttpGet(reqWebUrl);
        }

        private string RequestResourcesInfo(string tbId)
        {
            string webserverUrl = ConfigHelper.WebServerUrl;
            // Same pattern again, on the "assets" endpoint.
            string reqUrl = string.Format(@"api/v2/product_transfers/{0}/assets", tbId);
            string reqWebUrl = Path.Combine(webserverUrl, reqUrl);

            return mHttpOperate.HttpGet(reqWebUrl);
        }

        private TextBookDownloadResult DeserializeTbInfos(string resultContent)
        {
            TextBookDownloadResult tbInfo = mJsonOperate.JsonsDeserialize<TextBookDownloadResult>(resultContent);
            // BookSize is taken from FilePC.Size only when the textbook and FilePC parts are both
            // present; the cast throws InvalidCastException if TextbookInfo is not a
            // TextbookModel.
            if (tbInfo != null && tbInfo.TextbookInfo != null && tbInfo.FilePC != null)
            {
                ((TextbookModel)tbInfo.TextbookInfo).BookSize = tbInfo.FilePC.Size;
            }

            return tbInfo;
        }

        /// <summary>
        /// 保存课本模型
        /// </summary>
        /// <param name="tbModel"></param>
        public void SaveTextbook(TextbookModel tbModel)
        {
            mTextbookDataOperate.SaveTextbook(tbModel, true);
        }

        /// <summary>
        /// 保存课本目录
        /// </summary>
        /// <param name="lstCatalogModel"></param>
        public void SaveTextbookCatalog(List<TextbookCatalogModel> lstCatalogModel, string stbid)
        {
            TextBookCatalogDataAccess textbooktDataAccess = new TextBookCatalogDataAccess();
            // Existing catalog annotations for stbid are removed first so that repeated saves do
            // not add duplicates; the inserted models themselves are not checked against stbid.
            textbooktDataAccess.DeleteTextbookCatalogAnnotsInfoByTextbookId(stbid);
            textbooktDataAccess.InsertTextbookCatalogAnnots(lstCatalogModel);
        }

        /// <summary>
        /// 把章节信息入库
        /// </summary>
        /// <param name="srcLstChapters"></param>
        public void SaveChaptersByTbid(string strTbid, IEnumerable<ChaptersModel> srcLstChapters)
        {
            // A null source becomes a null list, which is passed on to the overload as it is.
            ChaptersModelList lstAllChapters = ConvertToChaptersModelList(srcLstChapters);
            SaveChaptersByTbid(strTbid, lstAllChapters);
        }

        /// <summary>
        /// 把章节信息入库
        /// </summary>
        /// <param name="lstAllChapters"></param>
        public void SaveChaptersByTbid(string strTbid, ChaptersModelList lstAllChapters)
        {
            mChaptersDataOperate.SaveChaptersByTbid(strTbid, lstAllChapters);
        }

        /// <summary>
        /// 保存资源信息
        /// </summary>
        /// <param name="srcLstResources"></param>
        public void SaveResources(string tbId, IEnumerable<YResourcesModel> srcLstResources)
        {
            // Order matters: TbId and PageNum are filled in before saving. A null source makes
            // SetResourcesMoreInfos log the resulting error, and SaveResources then receives null.
            YResourcesModelList resModelList = ConvertToResourcesModelList(srcLstResources);
            SetResourcesMoreInfos(tbId, resModelList);
            SaveResources(tbId, resModelList);
        }

        /// <summary>
        /// 保存资源信息
        /// </summary>
        /// <param name="resModelList"></param>
        public void SaveResources(string tbId, YResourcesModelList resModelList)
        {
            //18-02-20  修改资源更新方式，在此直接按课本覆盖，不作考虑删除的资源文件问题（若下载后删除资源记录，重新下载时即为覆盖下载）
            mResourcesDataOperate.DelResourcesByTbid(tbId);
            // Runs only after the delete, so the textbook ends up with exactly the rows in
            // resModelList.
            mResourcesDataOperate.InsertResources(resModelList, false);
        }

        /// <summary>
        /// 设置资源补充信息
        /// </summary>
        /// <param name="lstResModel"></param>
        public void SetResourcesMoreInfos(string tbId, IEnumerable<YResourcesModel> lstResModel)
        {
            try
            {
                foreach (YResourcesModel resModel in lstResModel)
                {
                    // Every resource is stamped with the given textbook id, whatever the server
                    // sent.
                    resModel.TbId = tbId;
                    string[] arrReCodeSplitStr = (resModel.OriTreePos ?? string.Empty).Split(',');
                    // A position that is missing, has no comma or no number in its second field
                    // leaves PageNum unchanged, and the next resources are still filled in.
                    int pageNum;
                    // Worked example: "3,12,5" splits into three fields, the second is "12", and
                    // PageNum becomes 12; "7" gives one field, so PageNum is left as it was.
                    if (arrReCodeSplitStr != null && arrReCodeSplitStr.Count() >= 2 && int.TryParse(arrReCodeSplitStr[1], out pageNum))
                    {
                        resModel.PageNum = pageNum;
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; resources processed before the error keep their new
                // values.
                LogHelper.Instance.Error("设置资源补充信息出错 -> " + ex.Message);
            }
        }

        /// <summary>
        /// 将IEnumerable<ChaptersModel>类型的参数转换成ChaptersModelList类型
        /// </summary>
        /// <param name="srcLstChapters"></param>
        /// <returns></returns>
        public ChaptersModelList ConvertToChaptersModelList(IEnumerable<ChaptersModel> srcLstChapters)
        {
            // Null input gives null, and empty input gives an empty list.
            if (srcLstChapters == null)
            {
                return null;
            }

            ChaptersModelList dstLstChapters = new ChaptersModelList();

            foreach (ChaptersModel chapter in srcLstChapters)
            {
                dstLstChapters.Add(chapter);
            }

            return dstLstChapters;
        }

        /// <summary>
        /// 将IEnumerable<YResourcesModel>类型的参数转换成YResourcesModelList类型
        /// </summary>
        /// <param name="srcLstResources"></param>
        /// <returns></returns>
        public YResourcesModelList ConvertToResourcesModelList(IEnumerable<YResourcesModel> srcLstResources)
        {
            // Same contract as the chapter conversion: null in, null out.
            if (srcLstResources == null)
            {
                return null;
            }
            YResourcesModelList dstLstResources = new YResourcesModelList();

            foreach (YResourcesModel resModel in srcLstResources)
            {
                dstLstResources.Add(resModel);
            }

            return dstLstResources;
        }

        /// <summary>
        /// 根据tbid获得章节树信息
        /// </summary>
        /// <param name="strTbId"></param>
        /// <returns></returns>
        public ChaptersModelList GetChaptersByTbId(string strTbId)
        {
            return mChaptersDataOperate.GetChaptersByTbId(strTbId);
        }

        /// <summary>
        /// 根据tbid获得资源信息
        /// </summary>
        /// <param name="strTbId"></param>
        /// <returns></returns>
        public YResourcesModelList GetResourcesByTbid(string strTbId)
        {
            YResourcesModelList lstTbRes = mResourcesDataOperate.GetResourcesInfoByTbid(strTbId);
            // Callers always get a list; nothing stored for the id gives an empty one.
            if (lstTbRes == null)
            {
                lstTbRes = new YResourcesModelList();
            }

            return lstTbRes;
        }

        /// <summary>
        /// Chapters whose parent cannot be found become roots of the returned list; the others only
        /// have ParentChapter set and are left out of it. Example: A with PId "0" and B with PId
        /// equal to A.ID return [A], with B.ParentChapter set to A. Null entries are skipped.
        /// </summary>
        public ChaptersModelList GetChaptersListTree(ChaptersModelList lstChapters)
        {
            if (lstChapters == null)
            {
                return null;
            }

            ChaptersModelList tbchaptertree = new ChaptersModelList();
            for (int i = 0; i < lstChapters.Count; i++)
            {
                ChaptersModel chapter = lstChapters[i];
                if (chapter == null)
                {
                    continue;
                }

                ChaptersModel parentModel = GetParentChapterByPId(lstChapters, chapter.PId);
                if (parentModel == null)
                {
                    tbchaptertree.Add(chapter);
                }
                else
                {
                    chapter.ParentChapter = parentModel;
                }
            }

            return tbchaptertree;
        }

        /// <summary>
        /// 根据pid获得父章节
        /// </summary>
        /// <param name="chapterList"></param>
        /// <param name="strPId"></param>
        /// <returns></returns>
        public ChaptersModel GetParentChapterByPId(ChaptersModelList chapterList, string strPId)
        {
            // An empty PId or "0" marks a top-level chapter, so no search is made.
            if (chapterList == null || string.IsNullOrEmpty(strPId) || strPId == "0")
            {
                return null;
            }

            // Depth-first search through each chapter's SubChaptersList; the first chapter whose
            // ID matches is returned.
            foreach (ChaptersModel item in chapterList)
            {
                if (item.ID == strPId)
                {
                    return item;
                }

                if (item.SubChaptersList.Count > 0)
                {
                    ChaptersModel subModel = GetParentChapterByPId(item.SubChaptersList, strPId);
                    if (subModel != null)
                    {
                        return subModel;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 设置章节树的大小
        /// </summary>
        /// <param name="lstChapters"></param>
        /// <param name="lstTbRes"></param>
        public void SetChaptersTreeResourcesSize(IEnumerable<ChaptersModel> lstChapters, YResourcesModelList lstTbRes)
        {
            // Post-order: the subchapters' totals are computed by the recursive call before they
            // are summed into the parent. Example: subchapters of 100 and 200 bytes plus 50 bytes
            // of the chapter's own resources give 350.
            foreach (ChaptersModel chapter in lstChapters)
            {
                long curChapterSize = 0;
                if (chapter != null && chapter.SubChaptersList != null)
                {
                    SetChaptersTreeResourcesSize(chapter.SubChaptersList, lstTbRes);

                    foreach (ChaptersModel subchapter in chapter.SubChaptersList)
                    {
                        curChapterSize += subchapter.TotalSize;
                    }
                }

                // Resources attached directly to this chapter are added on top of its subchapters'
                // totals.
                curChapterSize += GetChapterResourcesSizeById(chapter, lstTbRes);

                chapter.TotalSize = curChapterSize;
            }
        }

        /// <summary>
        /// 获得当前章节的资源大小
        /// </summary>
        /// <param name="chapter"></param>
        /// <param name="lstTbRes"></param>
        /// <returns></returns>
        public long GetChapterResourcesSizeById(ChaptersModel chapter, YResourcesModelList lstTbRes)
        {
            long CurChapterResourcesSize = 0;
            // Resources belong to a chapter when their OriTreeCode equals the chapter ID; lstTbRes
            // must not be null.
            IEnumerable<YResourcesModel> lstChapterRes = lstTbRes.Where(o => o.OriTreeCode == chapter.ID);
            if (lstChapterRes == null || lstChapterRes.Count() <= 0)
            {
                return CurChapterResourcesSize;
            }

            // Sums FileSize over the matches, e.g. files of 10 and 30 bytes give 40; no match
            // gives 0 through the early return above.
            CurChapterResourcesSize = lstChapterRes.Sum(o => o.FileSize);

            return CurChapterResourcesSize;
        }
        #endregion 私有函数
    }
}
