/*
 * Describes one book's update state: an identifier plus flags for whether an update exists and
 * whether it is forced. Each property reads and writes only its own private backing field, with no
 * checks or side effects.
 */
using SELMELIO.Logs;

using SELMELIO.Models;

namespace lantevan.sdk.transfer
{
    /// <summary>
    /// 教材更新实体
    /// </summary>
    public class TextBookUpdateEntity : BaseModel
    {
        private string bookId;
        /// <summary>
        /// 书ID标示
        /// </summary>
        public string BookId
        {
            get { return bookId; }
            set { bookId = value; }
        }
        private bool isUpdate;
        /// <summary>
        /// 判断书是否更新,如果有更改返回ture，否则返回false;
        /// </summary>
        public bool IsUpdate
        {
            get { return isUpdate; }
            set { isUpdate = value; }
        }
        private bool isForceUpdate;
        /// <summary>
        /// 是否为强制升级，提示时如果强制升级单册会提示两个一同升级
        /// </summary>
        public bool IsForceUpdate
        {
            // The setters do not tie the two flags together, so IsForceUpdate can be true while
            // IsUpdate is false.
            get { return isForceUpdate; }
            set { isForceUpdate = value; }
        }

    }

}
