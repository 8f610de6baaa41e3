using Newtonsoft.Json.Linq;

namespace Rostrum.Util.HttpEngine
{
    public static class FeedbackApi
    {
        /// <summary>
        /// Sends the user's feedback with a way to reach them (POST /feedback/add {type, content,
        /// phone, email}).
        /// </summary>
        public static bool FeedbackAdd(string type, string content, string phone, string email, out string errMsg)
        {
            var body = new JObject { ["type"] = type, ["content"] = content, ["phone"] = phone, ["email"] = email };
            return HttpEngine.Send("/feedback/add", body, out errMsg) != null;
        }
    }
}
