using System;
using Newtonsoft.Json.Linq;

namespace Rostrum.Util.HttpEngine
{
    /// <summary>
    /// Lesson plans and resource folders shared by a code: checking the code, then taking a copy
    /// into the teacher's own space.
    /// </summary>
    public static class SharePlanApi
    {
        /// <summary>
        /// Whether a (URL-encoded) lesson-plan share code is valid (GET /share/plan/check?code=).
        /// </summary>
        public static bool CheckCode(string code, ref string msg)
        {
            return HttpEngine.Send("/share/plan/check?code=" + code, null, out msg) != null;
        }

        /// <summary>
        /// Whether a folder share code is valid (GET /share/folder/check?code=).
        /// </summary>
        public static bool CheckFloderCode(string code, ref string msg)
        {
            return HttpEngine.Send("/share/folder/check?code=" + Uri.EscapeDataString(code), null, out msg) != null;
        }

        /// <summary>
        /// Copies the shared lesson plan of a (URL-encoded) code (POST
        /// /share/plan/extract?code=&amp;source=, data {id, name}).
        /// </summary>
        public static bool ExtractPlan(string code, string source, ref string id, ref string name, ref string msg)
        {
            return Extract("/share/plan/extract?code=" + code, source, ref id, ref name, ref msg);
        }

        /// <summary>
        /// Copies the shared folder (POST /share/folder/extract?code=&amp;source=, data {id, name}).
        /// </summary>
        public static bool ExtractFolder(string code, string source, ref string id, ref string name, ref string msg)
        {
            return Extract("/share/folder/extract?code=" + Uri.EscapeDataString(code), source, ref id, ref name, ref msg);
        }

        private static bool Extract(string path, string source, ref string id, ref string name, ref string msg)
        {
            JToken data = HttpEngine.Send(path + "&source=" + Uri.EscapeDataString(source ?? string.Empty), new JObject(), out msg);
            if (data == null)
                return false;
            id = (string)data["id"];
            name = (string)data["name"];
            return true;
        }
    }
}
