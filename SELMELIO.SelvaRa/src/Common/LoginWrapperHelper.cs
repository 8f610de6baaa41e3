/*
 * Keeps a user's login details between runs as an encrypted JSON file. Saving serializes a
 * LoginInfoModel and writes it encrypted alongside a separate key file; loading decrypts it and
 * deserializes it back. Both methods build the same two paths under the AES directory and share
 * one static LoginHelper and JsonHelper.
 */
using SELMELIO.Logs;
using SELMELIO.LantevanLr.Common;
using SELMELIO.LantevanUtility;
using UtilityHelper = SELMELIO.LantevanLr.Common.UtilityHelper;
using SELMELIO.Utilities;
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// 登陆-帮助
    /// </summary>
    public class LoginWrapperHelper
    {
        #region 登陆数据-保存本地/获取本地
        private static LoginHelper mLogin = new LoginHelper();
        private static JsonHelper mJsonOper = new JsonHelper();

        /// <summary>
        /// 从本地获取登陆信息
        /// </summary>
        /// <returns></returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LoginInfoModel GetLoginDataFromLocal()
        {
            try
            {
                string dir = UtilityHelper.GetAesEncDir();
                string strKeyFile = Path.Combine(dir, "file03");
                string strFile = Path.Combine(dir, "file04");
                // Takes the data file first and the key file second, the reverse of the order
                // SaveEncryptFile receives them in.
                string strJson = mLogin.GetDecryptFileContent(strFile, strKeyFile);

                // Null or empty content gives null rather than an empty model.
                if (string.IsNullOrEmpty(strJson))
                    return null;

                return mJsonOper.JsonsDeserialize<LoginInfoModel>(strJson);

            }
            catch(Exception e)
            {
                // A failure while reading, decrypting or parsing is logged and returned as null,
                // so callers see it the same as having no saved login.
                LogHelper.Instance.Error("从本地获取登陆信息error:" + e);
                return null;
            }
        }


        /// <summary>
        /// 登陆信息保存到本地
        /// </summary>
        /// <param name="loginData"></param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SaveLoginData(LoginInfoModel loginData)
        {

            string dir = UtilityHelper.GetAesEncDir();
            string strKeyFile = Path.Combine(dir, "file03");
            string strFile = Path.Combine(dir, "file04");

 
            // A null model clears the saved login by deleting only the data file; the key file
            // stays.
            if (loginData == null)
            {
                ExplorerHelper.DeleteFile(strFile);
                return;
            }

            // This path has no catch, unlike loading, so serialization or write errors reach the
            // caller.
            string strContent = mJsonOper.ScriptSerialize(loginData);
            mLogin.SaveEncryptFile(strKeyFile, strFile, strContent);

        }

        #endregion
    }

    /// <summary>
    /// 登陆-信息
    /// </summary>
    public class LoginInfoModel
    {
        /// <summary>
        /// 密码
        /// </summary>
        public string Pwd { get; set; }
       
        /// <summary>
        /// 用户名
        /// </summary>
        public string UserName { get; set; }

        /// <summary>
        /// 是否自动登录
        /// </summary>
        public bool AutoLogin { get; set; }

        /// <summary>
        /// 令牌token
        /// </summary>
        public string Token { get; set; }

        /// <summary>
        /// 登录来源：1：手机2：pc
        /// </summary>
        public int SourceFlg { get; set; }
    }
}
