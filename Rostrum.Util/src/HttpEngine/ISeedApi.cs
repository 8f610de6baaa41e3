using Newtonsoft.Json.Linq;

namespace Rostrum.Util.HttpEngine
{
    /// <summary>
    /// The teacher's consent to hand account data to the partner classroom app.
    /// </summary>
    public static class ISeedApi
    {
        /// <summary>
        /// Whether the teacher has consented (GET /iseed/authorize, data true or false); code is the
        /// answer's code.
        /// </summary>
        public static bool CheckISeedAuthorize(ref int code, ref bool data, ref string msg)
        {
            JToken reply = HttpEngine.Send("/iseed/authorize", null, out code, out msg);
            if (reply == null)
                return false;
            data = reply.Type == JTokenType.Boolean && (bool)reply;
            return true;
        }

        /// <summary>
        /// Records the teacher's consent (POST /iseed/authorize/confirm).
        /// </summary>
        public static bool Confirm_access(ref string msg)
        {
            return HttpEngine.Send("/iseed/authorize/confirm", new JObject(), out msg) != null;
        }
    }
}
