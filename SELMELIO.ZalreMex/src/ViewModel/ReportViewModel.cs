using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Model;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// 举报: the reported item's parameters and the reason the user types, posted to
    /// api/index.php?service=Student.ReportMessage.
    /// </summary>
    public class ReportViewModel : BaseModel
    {
        private readonly Dictionary<string, string> mParameters = new Dictionary<string, string>();
        private string mReportContent;
        private string mErrorInfo;

        /// <summary>
        /// 举报理由
        /// </summary>
        public string ReportContent
        {
            get { return mReportContent; }
            set { SetProperty(ref mReportContent, value); }
        }

        public string ErrorInfo
        {
            get { return mErrorInfo; }
            set { SetProperty(ref mErrorInfo, value); }
        }

        /// <summary>The reported item's parameters ("id", "fromPos", ...).</summary>
        public IDictionary<string, string> DicParameters
        {
            get { return mParameters; }
        }

        private bool mBadContentIsChecked;
        /// <summary>The user marks the item as bad content; sent as badcontent=1.</summary>
        public bool BadContentIsChecked
        {
            get { return mBadContentIsChecked; }
            set { SetProperty(ref mBadContentIsChecked, value); }
        }

        /// <summary>The reason as logged (the typed text).</summary>
        public string Description
        {
            get { return ReportContent; }
        }

        /// <summary>
        /// Resets the model for the next report and clears any previous validation message.
        /// </summary>
        public void ClearData()
        {
            mParameters.Clear();
            ReportContent = string.Empty;
            BadContentIsChecked = false;
            ErrorInfo = null;
        }

        public void InitData(IDictionary<string, string> parameters)
        {
            // A null argument adds nothing. Existing keys are overwritten, and keys from earlier
            // calls remain until ClearData.
            foreach (var pair in parameters ?? new Dictionary<string, string>())
            {
                mParameters[pair.Key] = pair.Value;
            }
        }

        /// <summary>
        /// 举报理由必填
        /// </summary>
        public bool CheckInputData()
        {
            // Text made only of whitespace counts as empty.
            if (string.IsNullOrWhiteSpace(ReportContent))
            {
                ErrorInfo = "请输入举报理由";
                return false;
            }
            ErrorInfo = null;
            return true;
        }

        public HttpContent GetPostParameter()
        {
            // Copied so that "content" and "badcontent" never end up in mParameters. A
            // caller-supplied "content" key is replaced by the typed reason.
            var parameters = new Dictionary<string, string>(mParameters);
            parameters["content"] = ReportContent;
            // When unchecked, the key is left out rather than sent as 0.
            if (BadContentIsChecked)
            {
                parameters["badcontent"] = "1";
            }
            return new FormUrlEncodedContent(parameters);
        }

        public async Task<ReportResultModel> PostDataAsync(HttpContent content)
        {
            using (var client = new HttpClient())
            {
                var response = await client.PostAsync(ConfigHelper.WebServerUrl + "api/index.php?service=Student.ReportMessage", content);
                string json = await response.Content.ReadAsStringAsync();
                // An empty body makes JsonConvert return null, so callers get a default
                // ReportResultModel, never null.
                return JsonConvert.DeserializeObject<ReportResultModel>(json) ?? new ReportResultModel();
            }
        }
    }
}
