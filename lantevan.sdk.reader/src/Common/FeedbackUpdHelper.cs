using System;
using System.Collections.Generic;
using System.IO;
using SELMELIO.Logs;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using SELMELIO.ZalreMex.Common;
using lantevan.sdk.models;

namespace lantevan.sdk.reader.Common
{
    /// <summary>
    /// Sends the reader's feedback in the background: the pictures go to the user's cloud folder
    /// (my_cloud/&lt;org&gt;/&lt;user&gt;/sys/feedback/&lt;id&gt;), then the text, the book, page and
    /// chapter and the pictures' cloud paths to the web server (WebApiConstants.FEEDBACK_SAVE_URL).
    /// </summary>
    public class FeedbackUpdHelper
    {
        private readonly UpLoadHelper mUpload = new UpLoadHelper();
        private readonly JsonHelper mJsonHelper = new JsonHelper();

        public static FeedbackUpdHelper Instance { get; } = new FeedbackUpdHelper();

        public void Upload(FeedbackUpdModel model)
        {
            ThreadEx.Run(() =>
            {
                try
                {
                    if (!Send(model))
                    {
                        LogHelper.Instance.Error("反馈提交失败。");
                    }
                }
                catch (Exception ex)
                {
                    LogHelper.Instance.Error("反馈提交失败！" + ex);
                }
            });
        }

        /// <summary>
        /// Uploads the pictures and reports the feedback; true when the server takes it.
        /// </summary>
        internal bool Send(FeedbackUpdModel model)
        {
            model.Id = Guid.NewGuid().ToString("N");
            string folder = string.Format("/my_cloud/{0}/{1}/sys/feedback/{2}", CommonParamter.Instance.OrgsPath, CommonParamter.Instance.LoginUserId, model.Id);
            model.ImgList = new List<string>();
            foreach (var img in model.LocalImgs ?? new List<string>())
            {
                string name = Path.GetFileName(img);
                if (File.Exists(img) && mUpload.UploadFile2(img, folder, name))
                {
                    model.ImgList.Add(folder + "/" + name);
                }
            }
            var reqParam = new Dictionary<string, string> { { "feedback", mJsonHelper.ScriptSerialize(model) } };
            var result = mJsonHelper.JsonsDeserialize<ReturnJsonUserResourcesModel>(HttpHelper.HttpPost(ConfigHelper.WebServerUrl + WebApiConstants.FEEDBACK_SAVE_URL, reqParam));
            return result?.Result == "110";
        }
    }
}
