/*
 * Loads the list of operation books as JSON, either from the course URL on the server or from a
 * locally cached file, and turns it into OperationBookModel items. Both paths apply the same area
 * filter: when the configured area id is 1 the full list is returned, otherwise only books whose
 * AreaIds contain that id. Empty or missing input gives null rather than an empty list, so callers
 * must check for null.
 */
using SELMELIO.Models;
using SELMELIO.OSS;
using SELMELIO.UI.Service.Client.Proxy;
using SELMELIO.Utilities;
using lantevan.sdk.utility.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using static lantevan.sdk.utility.Utilities.Contracts;

namespace lantevan.sdk.utility.Common
{
    public class OperationBookHelper
    {
        /// <summary>
        /// 获取书本列表
        /// </summary>
        /// <returns></returns>
        public static async Task<List<OperationBookModel>> GetBookList()
        {
            // GetBookList goes only to the server, and the local cache read by GetOssData is not
            // used here.
            var serverList = await GetServerData();
            return serverList;
        }

        /// <summary>
        /// 获取本地OSSCache中内容
        /// </summary>
        /// <returns></returns>
        public static async Task<List<OperationBookModel>> GetOssData()
        {
            string path = OSSAccessHelper.GetLocalFilePath("x509.json");
            // With no local path nothing is cached, so null is returned before any read.
            if (String.IsNullOrWhiteSpace(path))
                return null;
            var json = await FileHelper.ReadText(path);
            if (!String.IsNullOrWhiteSpace(json))
            {
                //xb不等于1
                var list = json.ToObject<List<OperationBookModel>>();
                if (Config.GlobalConfig.AreaId != 1)
                {
                    return list.Where(it => it.AreaIds.Contains(Config.GlobalConfig.AreaId)).ToList();
                }
                else
                {
                    return list.ToList();
                }
            }
            return null;
        }

        /// <summary>
        /// 从服务器请求书本数据
        /// </summary>
        private static async Task<List<OperationBookModel>> GetServerData()
        {
            var url = Contracts.CourseUrl;
            var json = WebHelper.GetS(url);
            if (!String.IsNullOrWhiteSpace(json))
            {
                // Only a FormatException from deserialization is caught; it is logged and turned
                // into a null result.
                try
                {
                    var list = json.ToObject<List<OperationBookModel>>();
                    //特殊处理一下
                    if (Config.GlobalConfig.AreaId != 1)
                    {
                        return list.Where(it => it.AreaIds.Contains(Config.GlobalConfig.AreaId)).ToList();
                    }
                    else
                    {
                        return list.ToList();
                    }
                }
                catch (FormatException ex)
                {
                    Logs.Log.Warn("OperationCouseExtreme", ex.Message);
                    return null;
                }
            }
            return null;
        }

        public static void SaveBookDataToOssAsync(string bookid, int pageNum = 0)
        {
        }


    }
}
