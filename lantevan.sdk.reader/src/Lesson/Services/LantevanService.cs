/*
 * Calls the web server for resource data. EmbedResInfo fetches one resource's details and converts
 * them into a ResourcesModel. SharedResourcesService builds a paged search query from a
 * ShareResParam and reads back the result list. Both send the request through HttpHelper.HttpGet
 * with the security key and return null or an empty response on failure.
 */
using SELMELIO.ZalreMex.Common;
using System;
using System.Linq;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using lantevan.sdk.models;
using lantevan.sdk.reader.Lesson.Services.Param;
using lantevan.sdk.reader.Lesson.Services.Reponse;
using lantevan.sdk.utility.Paramter;
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.WinAPI;

namespace lantevan.sdk.reader.Lesson.Services
{
    public class LantevanService
    {
        /// <summary>
        /// Returns null when the request or parsing throws, or when the reply has no res_info. A
        /// missing token leaves access_token empty in the URL.
        /// </summary>
        public static EmbedResourceInfoReponse EmbedResInfo(string resId, bool reLinkType = true)
        {
            try
            {

                EmbedResourceInfoReponse resp = JsonConvert.DeserializeObject<EmbedResourceInfoReponse>(
                        HttpHelper.HttpGet(ConfigHelper.WebServerUrl +
                                           "resource/resInfo.json?id=" + resId + "&access_token=" +
                                           CommonParamter.Instance.AccToken?.Token,
                            null, true, SecurityConst.SecurityKey));
                Res_Info resinfo = resp.ResInfo2;
                if (resinfo == null)
                {
                    return null;
                }
                // Set before the conversion so that the value carries into the ResourcesModel.
                if (reLinkType) resinfo.ex_linktype = 1;
                // Renames keys in the serialized text so that id fills the resid field and
                // images_url is not read as it is; the image list is joined separately below.
                var rm = JsonConvert.DeserializeObject<ResourcesModel>
                        (JsonConvert.SerializeObject(resinfo).
                        Replace("\"id\":", "\"resid\":").
                        Replace("\"images_url\":", "\"images_url_ignore\":"));
                if (resinfo.images_url != null)
                    rm.ImagesUrl = string.Join(";", resinfo.images_url.Select(p => p.url).ToList());
                resp.ResInfo = rm;
                return resp;
            }
            catch (Exception ex)
            {
                return null;
            }
        }

        /// <summary>
        /// 查询资源: one page of the resources matching the search (the parameters' JSON names in
        /// the query of resuser/shareRes.json). An empty list when the server can't be asked or
        /// answers nothing readable.
        /// </summary>
        public static EmbedResourceReponse SharedResourcesService(ShareResParam param)
        {
            try
            {
                // JObject.FromObject uses the JsonProperty names, so Keywords goes out as title.
                // Null values become empty, and each value is URL-encoded, so "a b" becomes "a+b".
                var query = string.Join("&", JObject.FromObject(param).Properties()
                    .Select(p => p.Name + "=" + HttpUtility.UrlEncode((string)p.Value ?? string.Empty)));
                var json = HttpHelper.HttpGet(ConfigHelper.WebServerUrl + "resuser/shareRes.json?" + query, null, true, SecurityConst.SecurityKey);
                // A null or empty reply deserializes to null, which is then replaced by an empty
                // response.
                return JsonConvert.DeserializeObject<EmbedResourceReponse>(json ?? string.Empty) ?? new EmbedResourceReponse();
            }
            catch (Exception ex)
            {
                SELMELIO.Logs.LogHelper.Instance.Error("查询资源失败:" + ex);
                return new EmbedResourceReponse();
            }
        }
    }
}
