using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using NLog;
using Student.Entity;

namespace Student
{
    /// <summary>
    /// The login history (GlobalData.UserLogs): the accounts signed in on this machine, the latest
    /// first, kept as JSON in the user's own folder.
    /// </summary>
    public static class AccountUtils
    {
        private static Logger logger = LogManager.GetLogger(typeof(AccountUtils).FullName);

        public static string FilePath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Student", "UserLogs.json");

        /// <summary>
        /// Reads the history; an absent or unreadable file gives an empty one.
        /// </summary>
        public static void Load()
        {
            List<LoginInfoModel> logs = null;
            try
            {
                if (File.Exists(FilePath))
                    logs = JsonConvert.DeserializeObject<List<LoginInfoModel>>(File.ReadAllText(FilePath));
            }
            catch (Exception ex)
            {
                logger.Error("登录历史读取失败：" + ex.Message);
            }
            GlobalData.UserLogs = logs ?? new List<LoginInfoModel>();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(GlobalData.UserLogs ?? new List<LoginInfoModel>()));
        }

        /// <summary>
        /// Puts the account signed in now at the head of the history with its password (empty when
        /// not remembered) and token, and saves it.
        /// </summary>
        public static void Update(string userName, string password, string token)
        {
            if (GlobalData.UserLogs == null)
                Load();
            LoginInfoModel log = GlobalData.UserLogs.Find(p => p.UserName == userName);
            if (log == null)
            {
                log = new LoginInfoModel(userName, password, token);
            }
            else
            {
                GlobalData.UserLogs.Remove(log);
                log.Password = password;
                log.Token = token;
                log.UpdateTime();
            }
            GlobalData.UserLogs.Insert(0, log);
            Save();
        }
    }
}
