namespace lantevan.sdk.models
{
    /// <summary>
    /// _APP_RESULT_OPT_CODE : "200071",返回信息编码（200071、游客、200072、授权用户）
    /// minutes : "143", 游客剩余 试用分钟数。(-1 代表不限制)
    /// nopermit : 0,可写次数。-1代表没有限制
    /// returnFlag : 1               -1代表没有授权，0 游客， 1授权用户
    /// </summary>
    public class AuthoriseObject
    {
        /// <summary>
        /// -1 means not authorised, 0 a guest, 1 an authorised user.
        /// </summary>
        private int _returnFlag;

        public int returnFlag {
            get { return _returnFlag; }
            set { _returnFlag = value; }
        }

        private int _appResultOptCode;
        /// <summary>
        /// 200071 marks a guest, 200072 an authorised user.
        /// </summary>
        public int _APP_RESULT_OPT_CODE {
            get { return _appResultOptCode; }
            set { _appResultOptCode = value; }
        }
    }
}
