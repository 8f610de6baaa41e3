/*
 * Reads a package's personal-resource data so it can be compared with what the signed-in user
 * already has. InitData reads the book-state file and records the package's owner id and textbook
 * id. GetPackUserResourcesInfo loads the package's resource list, and GetExistUserResources
 * intersects it with the login user's resources for that textbook to find entries that already
 * exist. GetPageFdfFiles lists files in the package's Fdf folder. Apart from GetPageFdfFiles,
 * errors are caught, so callers get false, null or an empty list rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SELMELIO.Models;
using SELMELIO.CalveNix;
using Newtonsoft.Json;
using SELMELIO.Logs;
using SELMELIO.ZalreMex.Common;
using SELMELIO.ZalreMex.Comparer;
using SELMELIO.ZalreMex.Paramter;

namespace SELMELIO.ZalreMex.PackPorts
{
    /// <summary>
    /// 导入zip文件夹中信息处理方法
    /// </summary>
    public class ImportUserResesFiles
    {
        #region 私有字段

        private TextbooksDataAccess mTbDAOper = null;//教材操作类
        private UserResourceDataAccess mUserResDA = null;//个人资源操作类
        private PackHelper mPackOper = null;
        /// <summary>
        /// The owner id recorded in the package. GetExistUserResources queries by the login user,
        /// not by this value.
        /// </summary>
        private string mResSrcUserId;
        private string mTextBookId = null;
        private bool mIsCancel = false;//是否取消
        private string mTbName = null;//教材名称
        #endregion 私有字段

        #region 公共属性

        /// <summary>
        /// 获取或设置压缩包文件中的教材对应的用户Id
        /// </summary>
        public string SrcUserId
        {
            get { return mResSrcUserId; }
            set { mResSrcUserId = value; }
        }
        /// <summary>
        /// 获取或设置书本Id
        /// </summary>
        public string TextBookId
        {
            get { return mTextBookId; }
            set { mTextBookId = value; }
        }
        /// <summary>
        /// 获取或设置是否取消
        /// </summary>
        public bool IsCancel
        {
            get { return mIsCancel; }
            set { mIsCancel = value; }
        }
        /// <summary>
        /// 教材名称
        /// </summary>
        public string TbName
        {
            get { return mTbName; }
            set { mTbName = value; }
        }
        #endregion 公共属性

        #region 公共方法
        /// <summary>
        /// 构造方法中初始化数据操作类实例
        /// </summary>
        public ImportUserResesFiles()
        {
            mTbDAOper = new TextbooksDataAccess();
            mUserResDA = new UserResourceDataAccess();
            mPackOper = new PackHelper();
        }
        /// <summary>
        /// 初始化根据bookstateInfo初始化用户名和书本id；
        /// </summary>
        /// <param name="bookStateJsonFile"></param>
        /// <returns></returns>
        public bool InitData(string bookStateJsonFile)
        {
            bool result = false;
            // Any exception yields false. A null deserialization result also ends here through the
            // member access, and in that case the earlier ids are left unchanged.
            try
            {
                string val = mPackOper.ReadFile2Json(bookStateJsonFile);
                TransferTextbookModel bookStateInfo = JsonConvert.DeserializeObject<TransferTextbookModel>(val);
                this.SrcUserId = bookStateInfo.UserID;
                this.TextBookId = bookStateInfo.TextBookId;
                result = true;
            }

            catch (Exception)
            {
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 导入个人资源生成的数据
        /// </summary>
        /// <param name="jsonFullName"></param>
        /// <returns></returns>
        public UserResourceModelList GetPackUserResourcesInfo(string jsonFullName)
        {
            // Stays null when reading or parsing fails; the message is logged, and callers must
            // check for null.
            UserResourceModelList lstUserRes = null;
            try
            {
                string json = mPackOper.ReadFile2Json(jsonFullName);
                lstUserRes = JsonConvert.DeserializeObject<UserResourceModelList>(json);

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("ImportUserResesFiles-->GetPackUserResourcesInfo:" + ex.Message);
            }
            return lstUserRes;
        }
        /// <summary>
        /// 获取已经存在的个人资源
        /// </summary>
        /// <param name="lstPackUserReses"></param>
        /// <returns></returns>
        public List<UserResourceModel> GetExistUserResources(UserResourceModelList lstPackUserReses)
        {
            List<UserResourceModel> lstExistUserResources = new List<UserResourceModel>();
            try
            {
                string curLoginUserId = CommonParamter.Instance.LoginUserId;
                // Returns an empty list without querying when no user is logged in or InitData has
                // not set TextBookId.
                if (!string.IsNullOrEmpty(curLoginUserId) && !string.IsNullOrEmpty(this.TextBookId))
                {
                    var lstCurUserReses = mUserResDA.GetAllUserResourcesByTbIdAndUserID(this.TextBookId, curLoginUserId);
                    if (lstCurUserReses != null && lstCurUserReses.Count > 0
                        && lstPackUserReses != null && lstPackUserReses.Count > 0)
                    {
                        // Intersect keeps the distinct package entries (the first sequence) that
                        // UserResourceComparer matches against the user's current ones. The result
                        // therefore holds the package's objects, not the database ones.
                        var lstExistReses = lstPackUserReses.Intersect(lstCurUserReses, new UserResourceComparer());
                        lstExistUserResources.AddRange(lstExistReses);
                    }
                }

            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("ImportUserResesFiles-->GetExistUserResources:" + ex.Message);
            }
            return lstExistUserResources;
        }
        /// <summary>
        /// 获取Fdf目录中的文件
        /// </summary>
        /// <param name="parentPath"></param>
        public List<string> GetPageFdfFiles(string parentPath)
        {
            // No existence check or catch here. Whatever GetChildFiles returns for the Fdf folder
            // under parentPath is handed back as is.
            var lstFileFullName = ExplorerHelper.GetChildFiles(Path.Combine(parentPath,ExplorerHelper.PackFdfDir),true);
            return lstFileFullName;
        }
        #endregion 公共方法
    }
}
