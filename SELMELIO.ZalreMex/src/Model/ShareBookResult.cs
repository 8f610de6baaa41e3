/*
 * Wraps a single integer result code from a share-package HTTP request; with no JSON attributes,
 * Json.NET can map it only by the name ResultFlag.
 */
using Newtonsoft.Json.Linq;

namespace SELMELIO.ZalreMex.Model
{
   /// <summary>
    /// 分享包结果对象
    /// </summary>
    public class ShareBookResult
    {
        private int _resultFlag;

        /// <summary>
        /// HTTP请求返回结果码
        /// </summary>
        public int ResultFlag
        {
            get { return _resultFlag; }
            set { _resultFlag = value; }
        }
    }
}
