using System;
using System.Configuration;
using System.IO;
using System.Text;
using lantevan.sdk.utility;
using Newtonsoft.Json;
using SELMELIO.Logs;
using SELMELIO.Security;

namespace SELMELIO.SelvaRa.Common
{
    /// <summary>
    /// The system config: JSON, XXTEA-encrypted with the skey, in SystemConfigPath (default
    /// config\system.cfg beside the program). The channel id and the server-time address come from
    /// appSettings ChannelId and ServerNowDateTimeUrl; the version is the SDK's.
    /// </summary>
    public static class SystemConfigHelper
    {
        private static readonly object mLock = new object();

        public static string SystemConfigPath { get; set; } = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "system.cfg");

        /// <summary>
        /// Where GetServerTime asks for the server's time (appSettings ServerNowDateTimeUrl).
        /// </summary>
        public static string GetServerNowDateTimeUrl { get; set; } = ConfigurationManager.AppSettings["ServerNowDateTimeUrl"];

        public static SystemConfig GetSystemConfig()
        {
            lock (mLock)
            {
                SystemConfig config = null;
                try
                {
                    if (File.Exists(SystemConfigPath))
                    {
                        byte[] plain = XxteaHelper.Decrypt(File.ReadAllBytes(SystemConfigPath), BaseDataHelper.SKEY);
                        if (plain != null)
                            config = JsonConvert.DeserializeObject<SystemConfig>(Encoding.UTF8.GetString(plain));
                    }
                }
                catch (Exception ex)
                {
                    FileLogger.WriteLog("读取系统配置失败:" + ex.Message);
                }
                config = config ?? new SystemConfig();
                config.VERSION = SdkHelper.GetVersion();
                config.CHANNEL_ID = ConfigurationManager.AppSettings["ChannelId"] ?? "";
                return config;
            }
        }

        /// <summary>
        /// Stores the signed-in user and token ("" clears them).
        /// </summary>
        public static void ConvertCryptSystemConfig(string user, string token)
        {
            lock (mLock)
            {
                SystemConfig config = GetSystemConfig();
                config.USER = user;
                config.TOKEN = token;
                Save(config);
            }
        }

        /// <summary>
        /// Starts the config anew: the stored file is deleted, and with it the user and token.
        /// </summary>
        public static void ResetSystemConfig()
        {
            lock (mLock)
            {
                if (File.Exists(SystemConfigPath))
                    File.Delete(SystemConfigPath);
                BaseDataHelper.TOKEN = "";
            }
        }

        /// <summary>
        /// Sets one value of the config by its name and stores it.
        /// </summary>
        public static void UpdateConfigValue(string key, string value)
        {
            lock (mLock)
            {
                SystemConfig config = GetSystemConfig();
                var property = typeof(SystemConfig).GetProperty(key);
                if (property == null)
                    throw new ArgumentException("no such config value: " + key);
                property.SetValue(config, value);
                Save(config);
            }
        }

        private static void Save(SystemConfig config)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(SystemConfigPath));
            File.WriteAllBytes(SystemConfigPath, XxteaHelper.Encrypt(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(config)), BaseDataHelper.SKEY));
        }
    }
}
