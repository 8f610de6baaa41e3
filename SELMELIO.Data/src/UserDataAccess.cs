using SELMELIO.LocalDB;
using SELMELIO.Models;
using SELMELIO.Utilities;

namespace SELMELIO.Data
{
    /// <summary>
    /// 用户的数据访问类.
    /// </summary>
    public class UserDataAccess
    {
        /// <summary>
        /// Stays null unless assigned elsewhere in the assembly.
        /// </summary>
        internal static UserDataAccess Instance = null;

        /// <summary>
        /// 根据用户ID，查询用户数据.
        /// </summary>
        public UserModel GetUserInfoByUserId(string userId)
        {
            return this.GetModel<UserModel>((x, o) => 0, x => x.UserId == userId);
        }

        /// <summary>
        /// 根据账号，密码查询用户数据.
        /// </summary>
        /// <param name="regName">用户注册账号</param>
        /// <param name="psw">用户密码</param>
        public UserModel GetUserInfo(string regName, string psw)
        {
            // Null unless the stored account has exactly this password.
            return this.GetModel<UserModel>((x, o) => 0, x => x.RegName == regName && x.Pwd == psw);
        }

        /// <summary>
        /// 根据账号查询用户数据.
        /// </summary>
        /// <param name="regName">用户注册账号</param>
        public UserModel GetUserInfo(string regName)
        {
            // Lookup by account alone.
            return this.GetModel<UserModel>((x, o) => 0, x => x.RegName == regName);
        }

        /// <summary>
        /// 获得第一笔记录.
        /// </summary>
        /// <returns></returns>
        public UserModel GetFirstUser()
        {
            // Null only when the table is empty.
            return this.GetModel<UserModel>((x, o) => 0, x => true);
        }

        /// <summary>
        /// 插入用户数据.
        /// </summary>
        /// <param name="userModel">用户数据</param>
        public void InsertUser(UserModel userModel)
        {
            this.Update(userModel, x => x.UserId == userModel.UserId);
        }

        /// <summary>
        /// 删除用户.
        /// </summary>
        /// <param name="userId"></param>
        public void DelUser(string userId)
        {
            this.Delete<UserModel>(x => x.UserId == userId);
        }

        /// <summary>
        /// 删除所有用户信息.
        /// </summary>
        public void DelAllUsers()
        {
            this.Delete<UserModel>(x => true);
        }

        /// <summary>
        /// 保存用户的手机号码
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="phonenumber"></param>
        public void UpdateUserPhoneNumber(string userid, string phonenumber)
        {
            UserModel user = GetUserInfoByUserId(userid);
            if (user != null)
            {
                user.Phone = phonenumber;
                InsertUser(user);
            }
        }

        /// <summary>
        /// All three values are accepted without checks; an unknown user is left absent.
        /// </summary>
        public void UpdateUserXdXkName(string userid, string xd, string xk, string name)
        {
            UserModel user = GetUserInfoByUserId(userid);
            if (user != null)
            {
                user.XDId = xd;
                user.XkIds = xk;
                user.Name = name;
                InsertUser(user);
            }
        }
    }
}
