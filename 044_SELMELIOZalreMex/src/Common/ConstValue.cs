using SELMELIO.ZalreMex.Paramter;
using System;
using System.IO;

namespace SELMELIO.ZalreMex.Common
{
    public class ConstValue
    {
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
