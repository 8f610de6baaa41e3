/*
 * Holds one selectable item with display text, a checked flag and an id, each kept in a private
 * field behind a property. The setters only assign their field and call nothing on BaseModel, so a
 * change made here raises no event from this class.
 */
using SELMELIO.Models;

namespace SELMELIO.SelvaRa.Model
{
    /// <summary>
    /// 作业类型
    /// </summary>
    public class ZyTypeModel : BaseModel
    {
        private string mShowText;

        /// <summary>
        /// Defaults to false, so a new item starts unchecked until IsChecked is set.
        /// </summary>
        private bool mIsChecked;

        private string mId;

        /// <summary>
        /// 显示文本
        /// </summary>
        public string ShowText
        {
            get
            {
                return this.mShowText;
            }

            set
            {
                this.mShowText = value;
            }
        }

        /// <summary>
        /// 选中值
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return this.mIsChecked;
            }

            set
            {
                this.mIsChecked = value;
            }
        }

        /// <summary>
        /// Id
        /// </summary>
        public string Id
        {
            get
            {
                return this.mId;
            }

            set
            {
                this.mId = value;
            }
        }
    }
}
