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
            // Always null, so a user id lookup never finds a user.
            return null;
        }

        /// <summary>
        /// 根据账号，密码查询用户数据.
        /// </summary>
        /// <param name="regName">用户注册账号</param>
        /// <param name="psw">用户密码</param>
        public UserModel GetUserInfo(string regName, string psw)
        {
            // Null for every account and password pair, so any login check built on it never
            // matches.
            return null;
        }

        /// <summary>
        /// 根据账号查询用户数据.
        /// </summary>
        /// <param name="regName">用户注册账号</param>
        public UserModel GetUserInfo(string regName)
        {
            // Lookup by account alone; returns null even after InsertUser with the same account.
            return null;
        }

        /// <summary>
        /// 获得第一笔记录.
        /// </summary>
        /// <returns></returns>
        public UserModel GetFirstUser()
        {
            // Null is returned even after inserts, so an empty table cannot be told from a filled
            // one.
            return null;
        }

        /// <summary>
        /// 插入用户数据.
        /// </summary>
        /// <param name="userModel">用户数据</param>
        public void InsertUser(UserModel userModel)
        {
        }

        /// <summary>
        /// 删除用户.
        /// </summary>
        /// <param name="userId"></param>
        public void DelUser(string userId)
        {
        }

        /// <summary>
        /// 删除所有用户信息.
        /// </summary>
        public void DelAllUsers()
        {
        }

        /// <summary>
        /// 保存用户的手机号码
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="phonenumber"></param>
        public void UpdateUserPhoneNumber(string userid, string phonenumber)
        {
        }

        /// <summary>
        /// All three values are accepted without checks and nothing is written.
        /// </summary>
        public void UpdateUserXdXkName(string userid, string xd, string xk, string name)
        {
        }
    }
}
