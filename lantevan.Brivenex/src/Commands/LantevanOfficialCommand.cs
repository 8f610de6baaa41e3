/*
 * Answers two account questions for a login name with static checks: each returns false for a null
 * or empty name, otherwise returns a flag read from NbParameters.Instance, and returns false if
 * reading throws. The name is only tested for emptiness and never compared.
 */
using System;

namespace lantevan.Brivenex.Commands
{
    /// <summary>
    /// 官方命令
    /// </summary>
    public class LantevanOfficialCommand
    {
        /// <summary>
        /// 是否是官方账号
        /// </summary>
        /// <param name="loginUserName"></param>
        /// <returns></returns>
        public static bool IsOfficial(string loginUserName)
        {
            try
            {
                if (string.IsNullOrEmpty(loginUserName))
                {
                    return false;
                }
                // Any non-empty name gives the same answer, because the flag is global rather than
                // per name.
                return NbParameters.Instance.IsLantevanOfficalUser;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// 是否是共享用户
        /// </summary>
        /// <param name="loginUserName"></param>
        /// <returns></returns>
        public static bool IsSharedTeacher(string loginUserName)
        {
            try
            {
                if (string.IsNullOrEmpty(loginUserName))
                {
                    return false;
                }
                return NbParameters.Instance.IsLantevanSharedUser;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
