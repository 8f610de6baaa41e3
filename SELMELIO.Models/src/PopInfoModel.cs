/*
 * Describes one row of the "popInfo" table through the SELMELIO.Attributes marks. Each property
 * names its column, and TypeFlg and UserId carry NotNull while Comment does not. The properties
 * only pass values to their backing fields, so the class itself accepts null in every setter and
 * checks nothing.
 */
using SELMELIO.Attributes;

namespace SELMELIO.Models
{
    /// <summary>
    /// 弹出信息数据模型
    /// </summary>
    [Table("popInfo")]
    public class PopInfoModel
    {
        #region 字段

        /// <summary>
        /// 类型，确认框、弹出框
        /// </summary>
        private string typeFlg;

        /// <summary>
        /// 用户ID
        /// </summary>
        private string userId;

        /// <summary>
        /// 弹出信息
        /// </summary>
        private string comment;

        #endregion

        #region 显示信息属性
        /// <summary>
        /// 类型，确认框、弹出框
        /// </summary>
        [NotNull]
        [Column("type")]
        public string TypeFlg
        {
            get { return typeFlg; }
            set { typeFlg = value; }
        }

        /// <summary>
        /// 用户ID
        /// </summary>
        [NotNull]
        [Column("userid")]
        public string UserId
        {
            get { return userId; }
            set { userId = value; }
        }

        /// <summary>
        /// 弹出信息
        /// </summary>
        [Column("comment")]
        public string Comment
        {
            get { return comment; }

            // With no NotNull mark, Comment is the one column here that a row may leave without a
            // value.
            set { comment = value; }
        } 
        #endregion
    }
}
