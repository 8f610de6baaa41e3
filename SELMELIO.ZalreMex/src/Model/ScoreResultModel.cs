/*
 * Carries an operation code and an integer score that Json.NET reads from the _APP_RESULT_OPT_CODE
 * and _APP_RESULT keys.
 */
using Newtonsoft.Json;

namespace SELMELIO.ZalreMex.Model
{
    public class ScoreResultModel
    {
        private string code;
        private int score;

        [JsonProperty("_APP_RESULT_OPT_CODE")]
        public string Code
        {
            get { return code; }
            set { code = value; }
        }

        /// <summary>
        /// Because this is an int, a non-numeric _APP_RESULT value makes Json.NET deserialization
        /// throw.
        /// </summary>
        [JsonProperty("_APP_RESULT")]
        public int Score
        {
            get { return score; }
            set { score = value; }
        }
    }
}
