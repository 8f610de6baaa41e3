/*
 * Collection of UserResourceModel items whose Clone builds a new list of per-item clones.
 */
using System.Collections.Generic;


namespace SELMELIO.Models
{
    /// <summary>
    /// 用户资源集合类
    /// </summary>
    public class UserResourceModelList : List<UserResourceModel>
    {
        #region 方法
        public UserResourceModelList Clone()
        {
            UserResourceModelList cfolder = new UserResourceModelList();
            foreach (UserResourceModel item in this)
            {
                // Elements keep their order, and a null element throws NullReferenceException
                // because Clone is called on it.
                cfolder.Add(item.Clone());
            }
            return cfolder;
        }
        #endregion
    }
}
