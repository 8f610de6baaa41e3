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
    public partial class TextBookFileHelper
    {
        /// <summary>
        /// 清除教材页面数据
        /// </summary>
        /// <param name="tbId"></param>
        public void DeleteTextBookPages(string tbId)
        {
            // Any failure is logged and swallowed, so a throw partway leaves some pages or related
            // rows undeleted and the caller is not told.
            try
            {
                // New data-access objects are created on every call.
                PagesDataAccess pageOper = new PagesDataAccess();
                PagesCommentsDataAccess pagecommentOper = new PagesCommentsDataAccess();
                PagesExercisesDataAccess pageExeOper = new PagesExercisesDataAccess();
                PagesTestItemsDataAccess pageTestOper = new PagesTestItemsDataAccess();

                //删除页面数据
                List<PagesModel> pagesList = pageOper.GetPagesInfo(tbId);
                // Pages are removed one by one by page id. Comments, exercises and test items are
                // then removed by book id, not by the page ids just deleted.
                foreach (PagesModel page in pagesList)
                {
                    pageOper.delete(page.PageId.ToString());
                }
                //删除页面对应的其他数据
                pagecommentOper.delete(tbId);
                pageExeOper.delete(tbId);
                pageTestOper.deletebyTextBookId(tbId);
            }
            catch (Exception ex)
            {
                Logs.LogHelper.WriteError("TextBookFileHelper--DeleteTextBookPages()", ex);
            }
        }
        /// <summary>
        /// 清除教材资源数据
        /// </summary>
        /// <param name="tbId"></param>
        public void DeleteEmbeddedResources(string tbId)
        {
            // Failures are only logged, so the caller cannot tell whether any resource was
            // removed.
            try
            {
                IEmbeddedResourcesDAO embededResDAOper = new EmbeddedResourcesDataAccess();
                //删除嵌入式资源
                var embeddresList = embededResDAOper.ObtainAll(tbId);
                // Rows are deleted one by one; an exception stops the loop and leaves the
                // remaining rows in place.
                foreach (EmbeddedResourcesModel embede in embeddresList)
                {
                    // Each row is removed by its own id together with the book id.
                    embededResDAOper.DeleteEntityByBookId(embede.Id,tbId);
                }
            }
            catch (Exception ex)
            {
                Logs.LogHelper.WriteError("TextBookFileHelper--DeleteEmbeddedResources()", ex);
            }
        }
        /// <summary>
        /// 清除系统预置资源数据
        /// </summary>
        /// <param name="tbId"></param>
        public void DeletePresetResources(string tbId)
        {
            // Failures are only logged. A throw partway leaves the remaining preset resources in
            // place.
            try
            {
                PresetResourcesDataAccess presetOper = new PresetResourcesDataAccess();
                //删除预设资源
                List<PresetResourcesModel> presetList = presetOper.GetPresetResources(tbId);
                foreach (PresetResourcesModel present in presetList)
                {
                    // Rows are keyed by ResourceId together with the book id.
                    presetOper.DeleteEntityByBookId(present.ResourceId, tbId);
                }
            }
            catch (Exception ex)
            {
                Logs.LogHelper.WriteError("TextBookFileHelper--DeletePresetResources()", ex);
            }
        }
        /// <summary>
        /// 清除试答图数据
        /// </summary>
        /// <param name="tbId"></param>
        public void DeletePageAnswerRes(string tbId)
        {
            try
            {
                //删除试答项
                PagesAnswerResourcesDataAccess papgAnswerOper = new PagesAnswerResourcesDataAccess();
                // The rows are found by book id but deleted by answer-resource id alone.
                var pageAnswerList = papgAnswerOper.GetTestAnswerResourcesByTextBookId(tbId);
                foreach (PagesAnswerResourcesModel pageAnswer in pageAnswerList)
                {
                    papgAnswerOper.DeleteEntity(pageAnswer.AnswerResourceId);
                }
            }
            catch (Exception ex)
            {
                Logs.LogHelper.WriteError("TextBookFileHelper--DeletePageAnswerRes()", ex);
            }
        }
    }
}
