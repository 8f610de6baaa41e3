/*
 * Loads a journal JSON document by ID and file name and deserializes it into T or List<T>.
 * GetEntityContent reads it from the ID's folder in the local JSON cache when present, otherwise
 * from Commonhelper.GetDecryptionBackJson under the front-page space directory; GetEntity expects
 * an entityData wrapper, GetEntityList a bare JSON array.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using lantevan.sdk.utility;
using System;
using System.Collections.Generic;
using System.IO;

namespace lantevan.sdk.journal.Common
{
    public static class RequestJsonHelper<T>
    {
        private static string RelParentDir;

        static RequestJsonHelper()
        {

            RelParentDir = Constant.Space_Json_Frontpage;
        }

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <param name="id"></param>
        /// <param name="jsonName"></param>
        /// <returns></returns>
        public static T GetEntity(string id, string jsonName)
        {

            string result = GetEntityContent(id, jsonName);
            // The text must be a JSON object with an entityData property: a non-object throws on
            // the cast, and a missing property makes o["entityData"] null so ToString throws.
            JObject o = (JObject)JsonConvert.DeserializeObject(result);

            string jsonData = o["entityData"].ToString();
            T data = JsonConvert.DeserializeObject<T>(jsonData);

            return data;
        }

        /// <summary>
        /// 获取对象
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="jsonName">jsonName</param>
        /// <returns>String</returns>
        public static String GetEntityContent(string id, string jsonName)
        {
            var json = string.Empty;
            // With id "12" and jsonName "journal.json" the path is jsonCacheDir followed by
            // 12\journal.json; the final empty format argument adds nothing.
            var jsonPath = string.Format("{0}{1}{2}{3}{4}", Io.LocalPath.jsonCacheDir, id, "\\", jsonName, "");
            if (File.Exists(jsonPath))
                json = File.ReadAllText(jsonPath);
            else
                json = Commonhelper.GetDecryptionBackJson(RelParentDir, id, jsonName);

            return json;
        }

        public static List<T> GetEntityList(string id, string jsonName)
        {
            string result = GetEntityContent(id, jsonName);

            List<T> list = JsonConvert.DeserializeObject<List<T>>(result);

            return list;
        }

    }
}
