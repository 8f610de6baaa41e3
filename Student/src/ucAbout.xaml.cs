/*
 * An About panel bound to itself that shows the product version and offers an update check. The
 * first click calls CheckUpdateExNew synchronously, which fetches version info over HTTP and keeps
 * the first downloadLink found. A found link sets IsHasVersion to true, which switches the button
 * and message texts to the update state. A later click while an update is known sends CheckUpdate
 * with the main window through the message hub instead of checking again.
 */
using System.Windows;
using System.Windows.Controls;
using System.Diagnostics;
using Microsoft.Win32;

using Student.Entity;
using System.ComponentModel;
using JObject = Newtonsoft.Json.Linq.JObject;
using JArray = Newtonsoft.Json.Linq.JArray;
using NLog;
using Student.Util;
using Student.Util.HttpEngine;

namespace Student
{
    public partial class ucAbout : UserControl, INotifyPropertyChanged
    {
        private static Logger logger = NLog.LogManager.GetCurrentClassLogger();
        public string _BtnContent = "手动检查更新";
        /// <summary>
        /// Starting with an empty handler lets OnPropertyChanged invoke the event without a null
        /// check.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = (sender, e) => { };

        public string VersionNo
        {
            get
            {
                // The version is read from the running executable's file version resource on every
                // access.
                return FileVersionInfo.GetVersionInfo(System.Windows.Forms.Application.ExecutablePath).ProductVersion;
            }
        }
        public string BtnContent
        {
            get
            {
                return _BtnContent;
            }
            set
            {
                _BtnContent = value;
                OnPropertyChanged("BtnContent");
            }
        }

        public string _UpdateInfo;
        public string UpdateInfo
        {
            get
            {
                return _UpdateInfo;
            }
            set
            {
                _UpdateInfo = value;
                OnPropertyChanged("UpdateInfo");
            }
        }

        public bool? _IsHasVersion;

        // 版本是否更新
        public bool? IsHasVersion
        {
            get
            {
                return _IsHasVersion;
            }
            set
            {
                _IsHasVersion = value;
                // Both null and false give the up-to-date texts. The BtnContent and UpdateInfo
                // setters each raise their own change notification.
                if (value.HasValue && value.Value)
                {
                    BtnContent = "更新";
                    UpdateInfo = "存在新版本，请点击更新";
                }
                else
                {
                    BtnContent = "手动检查更新";
                    UpdateInfo = "当前程序已是最新版本";
                }
            }
        }
        
        public string NewVersionDownloadLink { get; set; }

        public ucAbout()
        {
            this.InitializeComponent();
            this.DataContext = this;
        }

        private void DownLoad_Click(object sender, RoutedEventArgs e)
        {
            if (IsHasVersion.HasValue && IsHasVersion.Value)
            {
                MyMessageHub.MessageHub.Execute("CheckUpdate", System.Windows.Application.Current.MainWindow);
                return;
            }
            CheckUpdateExNew();
            // The outcome depends only on NewVersionDownloadLink, which CheckUpdateExNew first
            // resets to null, so a failed or empty response shows the program as current.
            if (this.NewVersionDownloadLink != null)
            {
                IsHasVersion = true;
            }
            else
            {
                IsHasVersion = false;
            }

        }

        public void CheckUpdateExNew()
        {
            NewVersionDownloadLink = null;
            var jsonStr = string.Empty;
            try
            {
                if (HttpEngine.loginApi.GetVersionInfoNew(out jsonStr))
                {
                    var jsonObj = JObject.Parse(jsonStr);
                    if (jsonStr != string.Empty)
                    {
                        // downloadMes is itself a JSON string, so it is parsed a second time as an
                        // array.
                        string downloadMes = ((JObject)jsonObj["data"])["downloadMes"].ToString();
                        // Only the first element's downloadLink is kept, and an empty array leaves
                        // the link null.
                        foreach (JObject item in JArray.Parse(downloadMes))
                        {
                            this.NewVersionDownloadLink = item["downloadLink"].ToString();
                            break;
                        }
                    }
                }
                else
                {
                    logger.Log(NLog.LogLevel.Info, "获取更新信息失败");
                }
            }
            catch (System.Exception ex)
            {
                // Parse errors and missing keys are logged at Info level and leave the link null.
                logger.Log(NLog.LogLevel.Info, $"获取更新信息失败:{ex}");
            }
        }

        public void OnPropertyChanged(string name)
        {
            this.PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
