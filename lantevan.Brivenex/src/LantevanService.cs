/*
 * Wraps a remote web service whose base address is read from
 * NbParameters.Instance.LantevanWebServerUrl on every call. Most methods build a form dictionary
 * or a query string and call HttpHelper.HttpPost or HttpGet. Some return the raw response text for
 * the caller to parse. The rest deserialize it with Newtonsoft.Json, compare a code field with
 * 110, and return the model, true, or an empty, false or null fallback. The methods share no state
 * beyond the singleton settings, so they need no call order; LantevanUserActivedITBooks reads
 * local textbook data instead of calling the service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SELMELIO.Models;
using lantevan.Brivenex.Responses;
using SELMELIO.SelvaRa.Common;
using HttpHelper = SELMELIO.SelvaRa.Common.HttpHelper;
using SELMELIO.Logs;
using lantevan.Brivenex.Models;
using Newtonsoft.Json;
using lantevan.Brivenex.Extensions;

namespace lantevan.Brivenex
{
    /// <summary>
    /// Holds no fields; every member is static, and the base URL is concatenated per call, so a
    /// change in NbParameters applies to the next request.
    /// </summary>
    public class LantevanService
    {
        /// <summary>
        /// 查询共享资源
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string SharedResourcesService(ShareResParam param)
        {
            // Form body for shareRes.json. A null property on param still adds its key, since
            // Dictionary accepts null values.
            Dictionary<string, string> post = new Dictionary<string, string>();
            // This endpoint gets the key userid in lower case, while MyResourcesService sends
            // userId.
            post.Add("userid", param.UserId);
            // SchResFlag is sent only here; MyResourcesService leaves it out.
            post.Add("sch_res_flag", param.SchResFlag);
            post.Add("tbId", param.TbId);
            post.Add("ori_tree_code", param.OriTreeCode);
            post.Add("title", param.Title);
            post.Add("pageno", param.PageNo);
            post.Add("pagesize", param.PageSize);
            post.Add("dzwjlx", param.Dzwjlx);
            // Sort order is fixed to s_modify_time whatever param holds.
            post.Add("orderby", "s_modify_time");
            // Returns the raw response text unparsed, so callers deserialize it themselves.
            return HttpHelper.HttpPost(NbParameters.Instance.LantevanWebServerUrl + "resuser/shareRes.json", post);
        }

        /// <summary>
        /// 查询我的资源
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static string MyResourcesService(ShareResParam param)
        {
            // Same fields as SharedResourcesService except sch_res_flag, posted to
            // resuser/list.json instead.
            Dictionary<string, string> post = new Dictionary<string, string>();
            post.Add("userId", param.UserId);
            post.Add("tbId", param.TbId);
            post.Add("ori_tree_code", param.OriTreeCode);
            post.Add("title", param.Title);
            post.Add("pageno", param.PageNo);
            post.Add("pagesize", param.PageSize);
            post.Add("dzwjlx", param.Dzwjlx);
            post.Add("orderby", "s_modify_time");
            return HttpHelper.HttpPost(NbParameters.Instance.LantevanWebServerUrl + "resuser/list.json", post);
        }


        /// <summary>
        /// 获取用户班级
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public static List<SharedGroupInfoModel> GroupList(string userId)
        {
            // Starts as an empty list, so every early exit returns an empty list rather than null.
            List<SharedGroupInfoModel> result = new List<SharedGroupInfoModel>();
            Dictionary<string, string> post = new Dictionary<string, string>
            {
                { "userId", userId },
            };
            // Passes 30000 as an extra argument, where most other calls here rely on the helper's
            // default.
            string response = SELMELIO.SelvaRa.Common.HttpHelper.HttpPost(NbParameters.Instance.LantevanWebServerUrl + "group/getMyGroups.json", post, 30000);
            if (string.IsNullOrEmpty(response))
            {
                return result;
            }

            // No try block here, so exceptions from the request or from deserializing propagate to
            // the caller.
            var model = Newtonsoft.Json.JsonConvert.DeserializeObject<GroupsInfoResult>(response);
            // A code other than "110", a missing list or an empty list all give the same empty
            // result.
            if (model.Code != "110" || model.LstGroups == null || model.LstGroups.Count == 0)
            {
                return result;
            }

            // Each entry of LstGroups is wrapped through the SharedGroupInfoModel constructor,
            // keeping the server's order.
            result = model.LstGroups.Select(parent => new SharedGroupInfoModel(parent)).ToList();

            return result;
        }

        ///  <summary>
        /// 获取教材资源
        ///  </summary>
        /// <param name="resId">教材ID</param>
        /// <returns></returns>
        public static OnlineResModel GetResInfo(string resId)
        {
            string apiUrl = NbParameters.Instance.LantevanWebServerUrl + "resource/yunRes.json";
            string result = SELMELIO.SelvaRa.Common.HttpHelper.HttpPost(apiUrl, new Dictionary<string, string>
            {
                { "id",resId}
            });
            // Every quoted "id" in the text becomes "resid" before parsing, so {"id":"abc"} is
            // read as {"resid":"abc"}. A null response stays null through ?. before reaching
            // DeserializeObject.
            var resultModel = JsonConvert.DeserializeObject<OnlineResResultModel>(result?.Replace("\"id\"", "\"resid\""));
            // ResultCode is compared as a number here, not as the string "110"; a null model also
            // falls to the null return.
            if (resultModel?.ResultCode == 110)
            {
                return resultModel.ResInfo;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// 在线播放器Token
        /// </summary>
        /// <returns></returns>
        public static OnlinePlayerTokenResponse OnlinePlayerAccessToken()
        {
            // GET with 10000 as the extra argument, and no request parameters.
            string result = HttpHelper.HttpGet(NbParameters.Instance.LantevanWebServerUrl + "p/user/accesstoken", 10000);
            if (string.IsNullOrEmpty(result))
            {
                // Gives a fresh default instance rather than null when the response is empty or
                // the code does not match.
                return new OnlinePlayerTokenResponse();
            }
            var model = JsonConvert.DeserializeObject<OnlinePlayerTokenResponse>(result);
            if (model.AppResultOptCode == 110)
            {
                return model;
            }
            return new OnlinePlayerTokenResponse();
        }

        /// <summary>
        /// 授权用户列表
        /// </summary>
        /// <returns></returns>
        public static LantevanOfficalUserResponse OfficalUserList()
        {
            try
            {
                // The body of the response is returned after parsing with no code check, so
                // callers see whatever code the server sent.
                string apiUrl = NbParameters.Instance.LantevanWebServerUrl + "config/getCourseInfo.json";
                string response = SELMELIO.SelvaRa.Common.HttpHelper.HttpGet(apiUrl, 5000);

                var responseModel = JsonConvert.DeserializeObject<LantevanOfficalUserResponse>(response);

                return responseModel;

            }
            catch (Exception e)
            {
                // Any exception, including a failed parse, yields an empty model; the exception is
                // not logged.
                return new LantevanOfficalUserResponse();
            }
        }

        /// <summary>
        /// 激活用书
        /// </summary>
        /// <returns></returns>
        public static ActivedBooksResponse LantevanUserActivedBooks(String usrid)
        {
            try
            {
                // User id and ClientId are concatenated into the query string without encoding.
                string apiUrl = NbParameters.Instance.LantevanWebServerUrl + "tbuser/authedList.json?user_id="
                                + usrid 
                                + "&appKey=" + SELMELIO.SelvaRa.Paramter.CommonParamter.Instance.ClientId;
                string response = SELMELIO.SelvaRa.Common.HttpHelper.HttpGet(apiUrl, 5000);

                var responseModel = JsonConvert.DeserializeObject<ActivedBooksResponse>(response);

                return responseModel;

            }
            catch (Exception exp)
            {
                // Unlike most methods here, failures are logged before the empty model is
                // returned.
                LogHelper.Instance.Error(string.Format("获取书籍列表发生错误.[Reason:{0}]", exp));
                return new ActivedBooksResponse();
            }
        }

        /// <summary>
        /// 教师用户书架上的IT书籍数组
        /// </summary>
        /// <returns></returns>
        public static List<string> LantevanUserActivedITBooks()
        {
            // Reads locally stored textbook records through TextBookInfoDataAccess; no HTTP call
            // is made.
            var books = new SELMELIO.Data.TextBookInfoDataAccess().GetAllTextBookInfo();
            if (books == null)
            {
                // Null signals that no data could be read, while an empty list means no id matched
                // the filter.
                return null;
            }

            // Keeps ids of exactly 13 characters whose second character is "4" and whose third and
            // fourth are "52"; for example "x452abcdefghi" passes and "x453abcdefghi" does not.
            // The length test runs first, so Substring never reads past a shorter id.
            var tbList = (from t in books
                          where t.Id.Length == 13 && t.Id.Substring(1, 1) == "4" && t.Id.Substring(2, 2) == "52"
                          select t.Id).ToList();

            return tbList;
        }

        /// <summary>
        /// 习题库资源列表
        /// </summary>
        /// <param name="chaptersId">章节ID数组</param>
        /// <param name="sysType">学段类型</param>
        /// <returns></returns>
        public static string ExerciseList(List<string> chaptersId,string sysType,int pageNo)
        {
            Dictionary<string, string> post = new Dictionary<string, string>();

            // Chapter ids are sent as one comma-joined string, e.g. ["a","b"] becomes "a,b".
            post.Add("ctreeId", string.Join(",", chaptersId));
            post.Add("sysType", sysType);
            // sState is always sent as "110"; callers cannot filter on another state.
            post.Add("sState", "110");
            // pageNo is passed through as given, with a fixed page size of 25 rows.
            post.Add("_APP_P_NO", pageNo.ToString());
            post.Add("_APP_P_ROW_SIZE", "25");

            return HttpHelper.HttpPost(NbParameters.Instance.LantevanWebServerUrl + "topic/topicList.json", post);
        }


        /// <summary>
        /// 习题类型
        /// </summary>
        /// <param name="xk">教材学科</param>
        /// <param name="xd">教材学段</param>
        /// <returns></returns>
        public static string ExerciseType(int xd,int xk)
        {
            // xd fills rkxd and xk fills zxxkc; xd=2, xk=3 gives
            // "topic/topicType.json?rkxd=2&zxxkc=3". Note the parameter order is (xd, xk) while
            // the XML docs list xk first.
            string exerciseUrl = NbParameters.Instance.LantevanWebServerUrl + string.Format("topic/topicType.json?rkxd={0}&zxxkc={1}", xd, xk);
            return HttpHelper.HttpGet(exerciseUrl);
        }

        ///  <summary>
        /// 获取班级用户列表
        ///  </summary>
        /// <param name="groupId">班级ID</param>
        /// <returns></returns>
        public static List<GroupUserInfoModel> GetUserInfo(string  groupId)
        {
            try
            {
                // A null or empty groupId returns an empty list without contacting the server.
                if (string.IsNullOrEmpty(groupId))
                {
                    return new List<GroupUserInfoModel>();
                }
                
                Dictionary<string, string> post = new Dictionary<string, string>
                {
                    { "groupId", groupId },
                };

                var response = HttpHelper.HttpPost(NbParameters.Instance.LantevanWebServerUrl + "group/getGroupUsers.json", post);

                var result = JsonConvert.DeserializeObject<GroupUserInfoResult>(response);
                // Any code other than "110", or an absent or empty LstUserInnfo, gives an empty
                // list instead of null.
                if (result.Code != "110" || result.LstUserInnfo == null || result.LstUserInnfo.Count == 0)
                {
                    return new List<GroupUserInfoModel>();
                }

                // Returns the deserialized list as it is, without copying.
                return result.LstUserInnfo;
            }

            catch (Exception e)
            {
                // Every failure path, including a thrown exception, returns an empty list.
                return new List<GroupUserInfoModel>();
            }
        }

        /// <summary>
        /// 资源开启授课统计
        /// </summary>
        /// <param name="id">资源ID</param>
        /// <param name="title">资源名</param>
        /// <param name="loginInfo">用户信息</param>
        /// <param name="createType">资源打开方式</param>
        /// <param name="chapterInfo">课件学科目录信息</param>
        /// <returns></returns>
        public static bool StatisticsCourseWareCreate(string id,string title, LoginResponse loginInfo, StatisticsCourseWareCreateType createType, CalbeVanwareInfoResponse chapterInfo)
        {
            try
            {
                // chapterInfo and loginInfo are dereferenced here; a null for either throws inside
                // the try, and the method returns false.
                Dictionary<string, string> post = new Dictionary<string, string>
                {
                    { "id", id },
                    { "ctree_id", chapterInfo.ChapterId },
                    { "ctree_name", chapterInfo.ChapterName },
                    { "name", title },
                    { "s_creator", loginInfo.Uid },
                    { "source_type", createType.Category() },
                };
                // org_id and s_creator_name are added only when non-empty, so the request omits
                // them rather than sending blanks.
                if (!string.IsNullOrEmpty(loginInfo.OrganId)) 
                {
                    post.Add("org_id", loginInfo.OrganId);
                }
                if (!string.IsNullOrEmpty(loginInfo.TeacherName))
                {
                    post.Add("s_creator_name", loginInfo.TeacherName);
                }
                
                var response = HttpHelper.HttpPost(NbParameters.Instance.LantevanWebServerUrl + "courseware/save.json", post);

                // Only the Code field of the parsed response is read, so the result type just
                // needs to expose Code.
                var result = JsonConvert.DeserializeObject<GroupUserInfoResult>(response);
                return result.Code == "110";
            }

            catch (Exception e)
            {
                return false;
            }
        }

        /// <summary>
        /// 资源关闭授课统计
        /// </summary>
        /// <param name="id">资源ID</param>
        /// <param name="state">资源状态</param>
        /// <returns></returns>
        public static bool StatisticsCourseWareState(string id, StatisticsCourseWareState state)
        {
            try
            {
                // The enum's integer value is sent as text, e.g. a member whose value is 1 becomes
                // "1".
                Dictionary<string, string> post = new Dictionary<string, string>
                {
                    { "id", id },
                    { "s_state", ((int)state).ToString() },
                };

                var response = HttpHelper.HttpPost(NbParameters.Instance.LantevanWebServerUrl + "courseware/updateState.json", post);

                var result = JsonConvert.DeserializeObject<GroupUserInfoResult>(response);
                return result.Code == "110";
            }

            catch (Exception e)
            {
                return false;
            }
        }



        /// <summary>
        /// 资源授课使用统计
        /// </summary>
        /// <param name="id">资源ID</param>
        /// <param name="loginInfo">用户信息</param>
        /// <returns></returns>
        public static bool StatisticsCourseWareUsed(string id,LoginResponse loginInfo)
        {
            try
            {
                // Unlike StatisticsCourseWareCreate, org_id is always included, even when OrganId
                // is null or empty.
                Dictionary<string, string> post = new Dictionary<string, string>
                {
                    { "courseware_id", id },
                    { "org_id", loginInfo.OrganId},
                    { "s_creator", loginInfo.Uid }
                };

                var response = HttpHelper.HttpPost(NbParameters.Instance.LantevanWebServerUrl + "courseware/saveTeachDetail.json", post);

                var result = JsonConvert.DeserializeObject<GroupUserInfoResult>(response);
                return result.Code == "110";
            }

            catch (Exception e)
            {
                return false;
            }
        }
        
        /// <summary>
        /// 将资源保存到MyResource
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static UserResourceModel SaveToMyResource(PhysicsCoursewareResponse source)
        {
            try
            {
                // Conversion to UserResourceModel happens inside the try, so a failure in
                // ToUserResource returns null like a failed request does.
                var model = source.ToUserResource();
                // The server's resList field takes a JSON array, so the single model is wrapped in
                // a one-element list.
                var jsonStr = JsonConvert.SerializeObject(new List<UserResourceModel> { model });
                Dictionary<string, string> post = new Dictionary<string, string>
                {
                    { "resList", jsonStr },
                };

                var response = HttpHelper.HttpPost(NbParameters.Instance.LantevanWebServerUrl + "resuser/save.json", post);

                var result = JsonConvert.DeserializeObject<SELMELIO.SelvaRa.Model.ReturnJsonUserResourcesModel>(response);
                if (result.Result == "110")
                {
                    // Returns the locally built model, not any data the server sent back.
                    return model;
                }
                else
                {
                    return null;
                }
            }

            catch (Exception e)
            {
                return null;
            }
        }

        /// <summary>
        /// 更新我的资源表
        /// </summary>
        /// <param name="source"></param>
        /// <returns></returns>
        public static bool UpdataMyResource(UserResourceModel source)
        {
            try
            {
                // Posts to the same save.json endpoint as SaveToMyResource, but sends the model
                // unchanged and reports only success or failure.
                var jsonStr = JsonConvert.SerializeObject(new List<UserResourceModel> { source });
                Dictionary<string, string> post = new Dictionary<string, string>
                {
                    { "resList", jsonStr },
                };

                var response = HttpHelper.HttpPost(NbParameters.Instance.LantevanWebServerUrl + "resuser/save.json", post);

                var result = JsonConvert.DeserializeObject<SELMELIO.SelvaRa.Model.ReturnJsonUserResourcesModel>(response);
                if (result.Result == "110")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            catch (Exception e)
            {
                return false;
            }
        }

        public static bool RemoveMyResource(string myResId)
        {
            try
            {
                // myResId is appended to the query string without encoding.
                var response = HttpHelper.HttpGet(NbParameters.Instance.LantevanWebServerUrl + "resuser/remove.json?id=" + myResId);
                // Success is a substring test on the raw response text, not a parsed field, so
                // "110" anywhere in the text counts.
                if (response.Contains("110"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            catch (Exception e)
            {
                return false;
            }
        }

        internal static bool OffCalbeVan(string calbeVanId)
        {

            try
            {
                // Builds the body {"id":"…","resState":70,"sState":2}, with fixed values for the
                // two state fields.
                var offModel = new { id = calbeVanId, resState = 70, sState = 2 };
                var jsonStr = JsonConvert.SerializeObject(offModel);
                Dictionary<string, string> post = new Dictionary<string, string>
                {
                    { "resList", jsonStr },
                };

                // Shares the saveMSKJ.json endpoint with UpCalbeVan, which sends a full model in
                // the same resList field.
                var response = HttpHelper.HttpPost(NbParameters.Instance.LantevanWebServerUrl + "resuser/saveMSKJ.json", post);

                var result = JsonConvert.DeserializeObject<SELMELIO.SelvaRa.Model.ReturnJsonUserResourcesModel>(response);
                if (result.Result == "110")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            catch (Exception exp)
            {
                return false;
            }
        }

        internal static bool UpCalbeVan(LantevanResourceModel source)
        {
            try
            {
                // Serializes the model as one object, not a one-element list, matching the shape
                // OffCalbeVan sends to the same endpoint.
                var jsonStr = JsonConvert.SerializeObject(source);
                Dictionary<string, string> post = new Dictionary<string, string>
                {
                    { "resList", jsonStr },
                };

                // Success follows the same Result == "110" rule as OffCalbeVan.
                var response = HttpHelper.HttpPost(NbParameters.Instance.LantevanWebServerUrl + "resuser/saveMSKJ.json", post);

                var result = JsonConvert.DeserializeObject<SELMELIO.SelvaRa.Model.ReturnJsonUserResourcesModel>(response);
                if (result.Result == "110")
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }

            catch (Exception exp)
            {
                return false;
            }
        }

        /// <summary>
        /// 广西激活用书
        /// </summary>
        /// <returns></returns>
        internal static ActivedBooksResponse GetActivityBooksGuangXi()
        {
            try
            {
                // GET with no parameters and the helper's default for the extra argument.
                string apiUrl = NbParameters.Instance.LantevanWebServerUrl + "textbook/list.json";
                string response = SELMELIO.SelvaRa.Common.HttpHelper.HttpGet(apiUrl);

                // Unlike LantevanUserActivedBooks, no user id or app key is sent, so the list is
                // not filtered by user.
                var responseModel = JsonConvert.DeserializeObject<ActivedBooksResponse>(response);

                return responseModel;

            }
            catch (Exception exp)
            {
                // Logs with the same message as LantevanUserActivedBooks, so the log text alone
                // does not show which of the two failed.
                LogHelper.Instance.Error(string.Format("获取书籍列表发生错误.[Reason:{0}]", exp));
                return new ActivedBooksResponse();
            }
        }
    }
}
