using Newtonsoft.Json.Linq;

namespace Rostrum.Util.HttpEngine
{
    public static class OnlineMsgApi
    {
        /// <summary>
        /// The number of the user's unread messages (GET /message/unread/count, data a number); 0
        /// when the call fails or the answer has no number.
        /// </summary>
        public static bool QueryUnReadCount(out int count, ref string errMsg)
        {
            count = 0;
            var data = HttpEngine.Send("/message/unread/count", null, out errMsg);
            if (data == null)
                return false;
            count = (int?)(data as JValue) ?? 0;
            return true;
        }
    }
}
