/*
 * Fetches paged resource lists from the web server's BareaderData endpoint for three kinds of
 * query: by series, by subject or activity, and hot recommendations. Each method builds its form
 * fields and posts them through HttpHelper. It then parses the JSON into BResultModel and returns
 * ResData only when ErrorCode is 1. Any other code, or any exception, gives back a freshly created
 * empty BResResultModel; an exception is logged first.
 */
using System;
using SELMELIO.ZalreMex.Model.BRecite;
using SELMELIO.ZalreMex.Model.Series;
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.Commands
{
    public class BeautifulReciteCommand
    {
        /// <summary>
        /// 阅读、单词卡资源列表查询
        /// </summary>
        /// <param name="seriesModel"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static BResResultModel ReadingOrWkcResource(SeriesModel seriesModel, int currentPage = 1, int pageSize = 12, string subjectid = "")
        {
            // Created before the try so that both the error-code path and the catch path return
            // this empty model rather than null.
            var result = new BResResultModel();
            try
            {
                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("seriesid", seriesModel.Id);
                // The enum is cast to int so the server receives its numeric value; a member whose
                // value is 2 is sent as "2".
                postData.Add("type", ((int)seriesModel.SerieType).ToString());
                // Paging goes as decimal strings; with the defaults a call asks for page 1 holding
                // 12 items.
                postData.Add("pageno", currentPage.ToString());
                postData.Add("pagecount", pageSize.ToString());
                var http = new Common.HttpHelper();
                var json = http.HttpPost(Common.ConfigHelper.WebServerUrl + "/Bright2015/BareaderData", postData);
                var responseData = Newtonsoft.Json.JsonConvert.DeserializeObject<BResultModel>(json);
                // Only ErrorCode 1 counts as success; any other code, such as 0, returns the empty
                // model from above and discards ResData.
                if (responseData.ErrorCode != 1)
                {
                    return result;
                }
                result = responseData.ResData;
                return result;
            }
            catch (Exception ex)
            {
                // A null seriesModel, an exception from the request, or a null parse result all
                // land here. The full exception text is logged and the empty model is returned, so
                // callers never see the exception.
                SELMELIO.Logs.LogHelper.Instance.Error("BeautifulReciteCommand ReadingOrWkcResource  error:  " + ex.ToString());
                return result;
            }
        }
        /// <summary>
        /// 学科或活动产生的资源列表
        /// </summary>
        /// <param name="subjectid"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static BResResultModel SubjectOrActivityResource(string subjectid,string type, int currentPage = 1, int pageSize = 12)
        {
            var result = new BResResultModel();
            try
            {
                Dictionary<string, string> postData = new Dictionary<string, string>();
                postData.Add("subjectid", subjectid);
                // The type string is sent unchanged, whereas the series query derives it from the
                // series enum.
                postData.Add("type", type);
                postData.Add("pageno", currentPage.ToString());
                postData.Add("pagecount", pageSize.ToString());
                var http = new Common.HttpHelper();
                var json = http.HttpPost(Common.ConfigHelper.WebServerUrl + "/Bright2015/BareaderData", postData);
                var responseData = Newtonsoft.Json.JsonConvert.DeserializeObject<BResultModel>(json);
                if (responseData.ErrorCode != 1)
                {
                    return result;
                }
                result = responseData.ResData;
                return result;
            }
            catch(Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("BeautifulReciteCommand SubjectOrActivityResource error:  " + ex.ToString());
                return result;
            }
        }
        /// <summary>
        /// 热点推荐资源列表查询
        /// </summary>
        /// <param name="type"></param>
        /// <param name="currentPage"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public static BResResultModel HotResource(string type,int currentPage = 1, int pageSize = 12)
        {
            var result = new BResResultModel();
            try
            {
                Dictionary<string, string> postData = new Dictionary<string, string>();
                // Only the type and paging fields are sent, so no series or subject id narrows
                // this list.
                postData.Add("type", type);
                postData.Add("pageno", currentPage.ToString());
                postData.Add("pagecount", pageSize.ToString());
                var http = new Common.HttpHelper();
                var json = http.HttpPost(Common.ConfigHelper.WebServerUrl + "/Bright2015/BareaderData", postData);
                var responseData = Newtonsoft.Json.JsonConvert.DeserializeObject<BResultModel>(json);
                if (responseData.ErrorCode != 1)
                {
                    return result;
                }
                result = responseData.ResData;
                return result;
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("BeautifulReciteCommand HotResource  error:  " + ex.ToString());
                return result;
            }
        }
    }
}
