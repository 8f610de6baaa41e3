using SELMELIO.Models;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 笔记资源的业务类型（UserResourceModel.PvtbizType）
    /// </summary>
    public static class PptConst
    {
        /// <summary>
        /// Aliases PvtbizType.PRIVATE_NOTE. Being a const, it is compiled into callers, which must
        /// be rebuilt if it changes.
        /// </summary>
        public const string RESOURCE_SUBJECT_TYPE_Y = PvtbizType.PRIVATE_NOTE;
    }
}
