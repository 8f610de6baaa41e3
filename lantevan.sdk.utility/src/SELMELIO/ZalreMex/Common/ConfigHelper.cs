/*
 * Wraps the application configuration: the properties and GetKeyValue read appSettings through
 * ConfigurationManager, while UpdateKeyValue writes to the executable's config file. A write saves
 * the file and then refreshes the appSettings section, so later reads in the same process see the
 * new value. Writes are serialized by one static lock; reads take no lock.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using SELMELIO.Logs;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 对调用Config文件访问进行封装
    /// 对App.Config进行读写
    /// </summary>
    public class ConfigHelper
    {
        /// <summary>
        /// 云同步弹窗提示的Key
        /// </summary>
        public static readonly string RemindSyncResKeyName = "RemindSyncRes";

        /// <summary>
        /// 默认配置文件中的appSettings节点
        /// </summary>
        public static readonly string AppSettingsKeyName = "appSettings";

        /// <summary>
        /// 锁
        /// </summary>
        private static object objLock = new object();

        /// <summary>
        /// 云端地址
        /// </summary>
        public static string WebServerUrl
        {
            get
            {
                var slash = @"/";
                // The WebServerUrl setting must exist: a missing key gives null and EndsWith would
                // throw; a value without a trailing slash gets one added, so callers can append
                // relative paths.
                string strUrl = ConfigurationManager.AppSettings["WebServerUrl"];
                if (!strUrl.EndsWith(slash))
                {
                    strUrl += slash;
                }
                return strUrl;
            }
        }

        /// <summary>
        /// 本地sqlite数据库连接字符串
        /// </summary>
        public static string SQLiteConnectionString
        {
            get
            {
                return ConfigurationManager.AppSettings["SQLiteConnectionString"];
            }
        }

        /// <summary>
        /// 云同步资源的上传和下载地址
        /// </summary>
        public static string SyncUpdataAndDownloadWriteUrl
        {
            get { return ConfigurationManager.AppSettings["SyncUpdataAndDownloadWriteUrl"]; }
        }

        /// <summary>
        /// 云同步资源的上传和下载地址
        /// </summary>
        public static string SyncUpdataAndDownloadVisitUrl
        {
            get { return ConfigurationManager.AppSettings["SyncUpdataAndDownloadVisitUrl"]; }
        }

        /// <summary>
        /// 云端网址（和WebServerUrl是两个不同网站）
        /// </summary>
        public static string ShareWebServerUrl
        {
            get
            {
                return ConfigurationManager.AppSettings["ShareWebServerUrl"];
            }
        }


        /// <summary>
        /// 客户端日志上传URL
        /// </summary>
        public static string LogUploadUrl
        {
            get
            {
                return ConfigurationManager.AppSettings["LogUploadUrl"];
            }
        }


        /// <summary>
        /// 更新配置文件内key节点对应的值
        /// </summary>
        /// <param name="key">节点</param>
        /// <param name="value">节点对应的值</param>
        public static void UpdateKeyValue(string key, string value)
        {
            try
            {
                // A null or empty key is ignored and nothing is written.
                if(string.IsNullOrEmpty(key))
                {
                    return;
                }
                // objLock makes concurrent callers in this process open, change and save the file
                // one at a time, so one save does not overwrite another.
                lock (objLock)
                {
                    // 打开配置文件
                    var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);

                    // 读取所有键
                    KeyValueConfigurationCollection configSetting = config.AppSettings.Settings;
                    // A key not yet present is added first, so the indexer below finds an entry to
                    // set.
                    if (configSetting != null && configSetting.AllKeys.Contains(key) == false)
                    {
                        // 添加一个值为空的键
                        configSetting.Add(key, string.Empty);
                    }
                    configSetting[key].Value = value;      // 写入值
                    config.Save();       // 保存设置
                    // Without the refresh, ConfigurationManager.AppSettings keeps its cached
                    // values and GetKeyValue would return the old value.
                    ConfigurationManager.RefreshSection(AppSettingsKeyName);
                }
            }
            catch (Exception emsg)
            {
                // Any failure, such as a config file that cannot be written, is only logged; the
                // caller gets no signal that the write did not happen.
                LogHelper.Instance.Error("更新配置文件Config失败" + emsg.Message);
            }
        }

        /// <summary>
        /// The form the teacher client (miviTo) calls; its third argument, always false there, does
        /// not change how the value is written.
        /// </summary>
        public static void UpdateKeyValue(string key, string value, bool unused)
        {
            UpdateKeyValue(key, value);
        }

        /// <summary>
        /// 获取配置文件内key节点对应的值
        /// </summary>
        /// <param name="key">节点key</param>
        /// <returns>返回键key的值</returns>
        public static string GetKeyValue(string key)
        {
            string result = string.Empty;
            // Returns string.Empty for a null or empty key, an absent key, or a read that throws,
            // so callers cannot tell these cases from a stored empty value.
            if(string.IsNullOrEmpty(key))
            {
                return result;
            }
            try
            {
                NameValueCollection appSettings = ConfigurationManager.AppSettings;
                // Contains on AllKeys uses exact, case-sensitive string equality, so the key must
                // match its stored spelling to be read.
                if (appSettings.AllKeys.Contains(key))
                {
                    result = appSettings[key];
                }
            }
            catch (Exception emsg)
            {
                LogHelper.Instance.Error("根据键" + key + "获取配置文件Config该节点值失败," + emsg.Message);
            }
            return result;
        }
    }
}
