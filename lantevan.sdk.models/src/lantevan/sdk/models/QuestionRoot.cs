/*
 * Wraps one Question with an integer result code; with no JsonProperty attributes, Newtonsoft.Json
 * uses the property names _APP_RESULT_OPT_CODE and question as keys.
 */
using Newtonsoft.Json;

namespace lantevan.sdk.models
{
    /// <summary>
    /// 题目存储为文件的json格式
    /// </summary>
    public class QuestionRoot
    {
        private int _appResultOptCode;
        private Question _question;

        public int _APP_RESULT_OPT_CODE
        {
            get { return _appResultOptCode; }
            set { _appResultOptCode = value; }
        }

        public Question question
        {
            get { return _question; }
            set { _question = value; }
        }
    }
}
