using System;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// Drag source of a resource or a tool: the main window puts the provider into the DataObject
    /// and the drop target asks it for the dragged object (GetDataObject). The base gives the
    /// tool description itself; MyResDataObjectProvider and SharedResDataObjectProvider give a
    /// UserResourceModel.
    /// </summary>
    public class ResDataObjectProvider
    {
        /// <summary>The dragged tool (its id).</summary>
        public string CurTool { get; set; }
        public string CurSrcId { get; set; }
        /// <summary>"CloudToolkits" or "CustomTools" for tools.</summary>
        public string CurSrcType { get; set; }
        public string CurUserId { get; set; }

        /// <summary>The object dropped; the base returns the provider itself.</summary>
        public virtual object GetDataObject(object paras)
        {
            return this;
        }

        /// <summary>
        /// Fetches one resource of the resource centre as a UserResourceJsonModel through the
        /// single-resource address of the user-resource service; null on any error or when the
        /// server does not answer "true". With forDownload the resource's ResSourceType is set to
        /// resFlg, so that UserResourcesManager picks the right device for the download.
        /// </summary>
        public UserResourceJsonModel GetCenterResData(string resId, string resFlg, bool forDownload)
        {
            if (string.IsNullOrEmpty(resId))
            {
                return null;
            }
            try
            {
                string userId = string.IsNullOrEmpty(CurUserId) ? Paramter.CommonParamter.Instance.LoginUserId : CurUserId;
                string url = ConfigHelper.WebServerUrl + string.Format("data/userresources/GetSingleUserRes/{0}/{1}", userId, resId);
                string json = new HttpHelper().HttpGet(url);
                var result = new JsonHelper().JsonsDeserialize<UserResourceJsonModel>(json);
                if (result == null || result.Result != "true")
                {
                    return null;
                }
                if (forDownload && result.UserResourcesList != null)
                {
                    foreach (var res in result.UserResourcesList)
                    {
                        res.ResSourceType = resFlg;
                    }
                }
                return result;
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("获取资源中心资源失败：" + ex.Message);
                return null;
            }
        }
    }
}
