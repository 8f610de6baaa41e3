using SELMELIO.ZalreMex.Paramter;
using System;
using System.IO;

namespace SELMELIO.ZalreMex.Common
{
    public class ConstValue
    {
        /// <summary>
        /// Address (relative to the web server) that counts one play of a reading item: {0} item
        /// id, {1} its user id. The address is not in the code; it is read from the appSettings
        /// key "ReadBookRecordUrl" (empty: nothing is sent).
        /// </summary>
        public static string READBOOK_RECORD
        {
            get { return System.Configuration.ConfigurationManager.AppSettings["ReadBookRecordUrl"] ?? string.Empty; }
        }

        //播放数据文件目录
        public static string HISTORY_PLAYER_DIRECTORY
        {
            get
            {
                // Each user gets a separate folder, for example <app base>\History\<LoginUserId>.
                // This depends on LoginUserId being set before access.
                var directory 
                    = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "History", CommonParamter.Instance.LoginUserId);
                return directory;
            }
        }
    }
}
