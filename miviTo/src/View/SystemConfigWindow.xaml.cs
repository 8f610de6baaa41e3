/*
 * Code-behind for a settings window that reads and writes the client's options: the startup
 * shortcut, the MinisizeToPallet flag, auto update, auto lock and its interval, the sync-resource
 * reminder, log detail level, log export and a cache-clear flag. Each handler persists its value
 * through ConfigHelper.UpdateKeyValue and, for several options, also copies it into a static field
 * on MainWindow, so running code sees the change without re-reading config. The constructor sets
 * the startup checkbox state from the Startup folder. Window_Loaded then fills the remaining
 * options and the version text from config and from an update manifest.
 */
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.ZalreMex.Common;
using miviTo.ViewModel;
using log4net.Core;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.Win32;
using Newtonsoft.Json;
using lantevan.sdk.reader.TextbookUtils;
using lantevan.sdk.utility.View;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SELMELIO.Logs;

namespace miviTo.View
{
    /// <summary>
    /// SystemConfigWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SystemConfigWindow : Window
    {
        /// <summary>
        /// Name of the shortcut in the user's Startup folder; create, delete and the existence
        /// check all use it, so renaming it would orphan a shortcut made under the old name.
        /// </summary>
        string appName = "人教数字教材";
        /// <summary>
        /// Location of the running assembly, used as the shortcut target.
        /// </summary>
        string appFile = System.Reflection.Assembly.GetExecutingAssembly().Location;

        /// <summary>
        /// One view model instance serves as DataContext and is also written directly by the
        /// handlers, so both sides see the same state.
        /// </summary>
        SystemConfigViewModel systemConfigViewModel = new SystemConfigViewModel();
        public SystemConfigWindow()
        {
            InitializeComponent();
            this.DataContext = systemConfigViewModel;
            // Runs before Loaded so the auto-start checkbox already reflects the Startup-folder
            // shortcut when the window appears; registry entries are not consulted here.
            InitAutoStartupSetting();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Config values and the version text are loaded only after the window's visual tree
            // exists, since some of them are written straight into named controls.
            InitData();
        }
        private void Window_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // DragMove throws unless the left button is down, hence the guard.
            if (e.LeftButton == MouseButtonState.Pressed)
                DragMove();
        }
        private void grid_sys_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            systemConfigViewModel.IsSystemSelected = true;
        }
        private void grid_about_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            systemConfigViewModel.IsAboutSelected = true;
        }
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked is bool?, so a null state counts as unchecked; by the time Click fires the
            // box has already toggled, so on failure it is flipped back to keep the UI matching
            // the real shortcut state.
            if (startcheckbox.IsChecked == true)
            {
                if (!ShortcutTool.Create(Environment.GetFolderPath
                    (Environment.SpecialFolder.Startup), appName, appFile, null, null))
                {
                    SELMELIO.Windows.CustomMessageBox.Info("配置保存失败！", "确定", "", this, WindowStartupLocation.CenterOwner);
                    startcheckbox.IsChecked = false;

                    return;
                }
            }
            else
            {
                if (!ShortcutTool.Delete(Environment.GetFolderPath
                    (Environment.SpecialFolder.Startup), appName))
                {
                    SELMELIO.Windows.CustomMessageBox.Info("配置保存失败！", "确定", "", this, WindowStartupLocation.CenterOwner);
                    startcheckbox.IsChecked = true;

                    return;
                }
            }
        }
        /// <summary>
        /// Public delegate field rather than an event; subscribers get a null sender and the view
        /// model's MinisizeToPallet value.
        /// </summary>
        public EventHandler<ValueChangedEventArgs> MinisizeToPalletValueChangedHandled;
        private void minisize_Click(object sender, RoutedEventArgs e)
        {
            // IsChecked.Value throws if the box is ever indeterminate; the value is persisted
            // first, then mirrored to MainWindow, then announced.
            ConfigHelper.UpdateKeyValue("MiniSizeToPallet", this.minisize.IsChecked.Value.ToString(), false);
            MainWindow.MinisizeToPallet = this.minisize.IsChecked.Value;

            // The value sent is read from the view model, not the checkbox, so it matches the
            // click only if a binding has already pushed it into the view model.
            MinisizeToPalletValueChangedHandled?.Invoke(null, new ValueChangedEventArgs(systemConfigViewModel.MinisizeToPallet));
        }
        private void autoupdate_Click(object sender, RoutedEventArgs e)
        {
            // Same persist-and-mirror pattern as minisize_Click, without raising a notification.
            ConfigHelper.UpdateKeyValue("AutoUpdate", this.autoupdate.IsChecked.Value.ToString(), false);
            MainWindow.AutoUpdateClient = this.autoupdate.IsChecked.Value;
        }
        /// <summary>
        /// 通过写注册表，让程序开机自动启动(需要管理员权限)
        ///（不采用修改Software/Microsoft/Windows/CurrentVersion/RunOnce 
        ///这个是程序开机自动运行一次，然后自动删除的注册表，
        ///需要每次再添加，如果是因为第三方软件而后革，
        ///再想添加，操作还是很麻烦（需要做到非管理员权限成功添加），
        ///而采用修改Software/Microsoft/Windows/CurrentVersion/Run永久运行这个注册表）
        /// </summary>
        private bool SetAutoStartupToRegister()
        {
            // The registered command is this fixed file name joined to
            // Environment.CurrentDirectory, so the stored path depends on the working directory at
            // call time.
            string exeName = "MiviTo.exe";
            string valueName = "MiviTo";

            string reg = @"Software\Microsoft\Windows\CurrentVersion\Run";

            // Only the HKLM path switches to the Wow6432Node view on a 64-bit OS; the HKCU path
            // below always uses the plain Run key.
            if (Environment.Is64BitOperatingSystem)
                reg = @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Run";

            try
            {
                // HKLM is written before HKCU; writing HKLM normally needs elevation, and if it
                // throws the HKCU entry is never attempted, while a failure at HKCU leaves the
                // HKLM entry in place.
                RegistryKey LMachine = Registry.LocalMachine;
                RegistryKey machineRunKey = LMachine.CreateSubKey(reg);
                machineRunKey.SetValue(valueName, System.IO.Path.Combine(Environment.CurrentDirectory, exeName));
                machineRunKey.Close();
                LMachine.Close();

                RegistryKey CUser = Registry.CurrentUser;
                RegistryKey userRunKey = CUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                userRunKey.SetValue(valueName, System.IO.Path.Combine(Environment.CurrentDirectory, exeName));
                userRunKey.Close();
                CUser.Close();

            }
            catch
            {
                // Any exception in either hive shows the failure message and reports false.
                SELMELIO.Windows.CustomMessageBox.Info("配置保存失败！", "确定", "", this, WindowStartupLocation.CenterOwner);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 移除自动启动
        /// </summary>
        private bool RemoveAutoStartupFromRegister()
        {
            string valueName = "MiviTo";

            string reg = @"Software\Microsoft\Windows\CurrentVersion\Run";

            if (Environment.Is64BitOperatingSystem)
                reg = @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Run";

            try
            {
                RegistryKey LMachine = Registry.LocalMachine;
                RegistryKey machineRunKey = LMachine.CreateSubKey(reg);
                // Passing false makes DeleteValue a no-op when the value is absent, and
                // CreateSubKey opens or creates the key, so removing an entry that was never set
                // still succeeds.
                machineRunKey.DeleteValue(valueName, false);
                machineRunKey.Close();
                LMachine.Close();

                RegistryKey CUser = Registry.CurrentUser;
                RegistryKey userRunKey = CUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                userRunKey.DeleteValue(valueName, false);
                userRunKey.Close();
                CUser.Close();
            }
            catch
            {
                SELMELIO.Windows.CustomMessageBox.Info("配置保存失败！", "确定", "", this, WindowStartupLocation.CenterOwner);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 注册表判断是否有自动启动
        /// </summary>
        private void ReadAutoStartupFromRegister()
        {
            string valueName = "MiviTo";

            string reg = @"Software\Microsoft\Windows\CurrentVersion\Run";

            if (Environment.Is64BitOperatingSystem)
                reg = @"Software\Wow6432Node\Microsoft\Windows\CurrentVersion\Run";

            try
            {
                RegistryKey LMachine = Registry.LocalMachine;
                RegistryKey machineRunKey = LMachine.CreateSubKey(reg);
                // HKLM is checked first; if the value exists there the method returns early and
                // HKCU is not read.
                if (machineRunKey.GetValue(valueName) == null)
                {
                    systemConfigViewModel.AutoStartUp = false;
                }
                else
                {
                    systemConfigViewModel.AutoStartUp = true;
                }
                machineRunKey.Close();
                LMachine.Close();

                if (systemConfigViewModel.AutoStartUp)
                    return;

                RegistryKey CUser = Registry.CurrentUser;
                RegistryKey userRunKey = CUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Run");
                if (userRunKey.GetValue(valueName) == null)
                {
                    systemConfigViewModel.AutoStartUp = false;
                }
                else
                {
                    systemConfigViewModel.AutoStartUp = true;
                }
                userRunKey.Close();
                CUser.Close();
            }
            catch
            {
                // Any failure, such as denied access to HKLM, is treated as auto-start being off.
                systemConfigViewModel.AutoStartUp = false;
            }
        }

        private void InitAutoStartupSetting()
        {
            string path = Environment.GetFolderPath(Environment.SpecialFolder.Startup);
            // Auto-start is judged only by whether the named shortcut exists in the Startup
            // folder.
            systemConfigViewModel.AutoStartUp = ShortcutTool.IsExists(path, appName);
        }

        private void mRemindSyncRes_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                string key = ConfigHelper.RemindSyncResKeyName;
                // IsChecked?.ToString() yields "True" or "False", or null when the box is
                // indeterminate.
                ConfigHelper.UpdateKeyValue(key, this.mRemindSyncRes.IsChecked?.ToString(), false);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("设置提醒同步资源出错：" + ex.ToString());
            }
        }


        private void InitData()
        {
            InitConfigData();

            this.tb_version.Text = GetVersion();
            try
            {
                // The box is checked only when the level is exactly Debug; any other level shows
                // unchecked, and errors reading the level are ignored.
                this.chkOutputDetailLog.IsChecked = LogHelper.Instance.LogLevel == log4net.Core.Level.Debug;
            }
            catch
            {

            }
        }

        private void InitConfigData()
        {
            try
            {
                // Each setting is read in its own try block so one bad value skips only that
                // setting; a missing or empty value keeps the view model default, and
                // Convert.ToBoolean throws on anything but "True"/"False" (case-insensitive).
                string value = ConfigHelper.GetKeyValue(ConfigHelper.RemindSyncResKeyName);
                if (!string.IsNullOrEmpty(value))
                {
                    systemConfigViewModel.IsRemindSyncRes = Convert.ToBoolean(value);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("初始化配置信息出错：" + ex.Message);
            }

            try
            {
                string value = ConfigHelper.GetKeyValue("IsAutoLock");
                if (!string.IsNullOrEmpty(value))
                {
                    systemConfigViewModel.AutoLockClient = Convert.ToBoolean(value);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("初始化配置信息出错：" + ex.Message);
            }

            try
            {
                string value = ConfigHelper.GetKeyValue("MiniSizeToPallet");
                if (!string.IsNullOrEmpty(value))
                {
                    systemConfigViewModel.MinisizeToPallet = Convert.ToBoolean(value);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("初始化配置信息出错：" + ex.Message);
            }

            try
            {
                string value = ConfigHelper.GetKeyValue("AutoUpdate");
                if (!string.IsNullOrEmpty(value))
                {
                    systemConfigViewModel.AutoUpdateClient = Convert.ToBoolean(value);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("初始化配置信息出错：" + ex.Message);
            }

            try
            {
                // LockIntervalTime is stored in seconds and shown in minutes: "300" becomes 5,
                // "90" becomes 1 because integer division truncates, and a non-numeric value falls
                // back to 5; an empty value leaves the control untouched.
                string value = ConfigHelper.GetKeyValue("LockIntervalTime");
                if (!string.IsNullOrEmpty(value))
                {
                    int _maxLock = 0;
                    if (!int.TryParse(value, out _maxLock))
                    {
                        _maxLock = 5;
                    }
                    else
                    {
                        _maxLock = _maxLock / 60;
                    }

                    this.tb_LockTime.Value = _maxLock;
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("初始化配置信息出错：" + ex.Message);
            }

        }

        private string GetVersion()
        {
            // The version shown comes from the update manifest when it can be read, otherwise from
            // the application assembly.
            var model = LoadClientAutoUpdateConfig();

            if (model == null)
            {
                var version = System.Windows.Application.ResourceAssembly.GetName().Version;
                return string.Format("{0}.{1}.{2}.{3}", version?.Major, version?.Minor, version?.Build, version?.Revision);
            }

            // Only State 0 makes the update button visible; other states leave its visibility as
            // the view model set it.
            if (model.State == 0)
            {
                systemConfigViewModel.UpdateVisibility = System.Windows.Visibility.Visible;
            }

            return model.Version;
        }
        private SELMELIO.Models.UpdateModel LoadClientAutoUpdateConfig()
        {
            SELMELIO.Models.UpdateModel model = null;
            // The manifest path is resolved against the current working directory, so the file is
            // found only when the process runs from its install folder.
            var configPath = Path.Combine(Environment.CurrentDirectory, "update_list", "lastver.json");
            try
            {
                if (!System.IO.File.Exists(configPath))
                {
                    return model;
                }
                var reader = new StreamReader(configPath);
                var json = reader.ReadToEnd();
                reader.Close();
                reader.Dispose();
                var jsonPaser = new SELMELIO.Utilities.JsonHelper();
                // A read or parse exception is logged and the method returns null, which makes
                // GetVersion fall back to the assembly version.
                model = jsonPaser.JsonsDeserialize<SELMELIO.Models.UpdateModel>(json);
            }
            catch
            {
                SELMELIO.Logs.LogHelper.Instance.Error("客户端升级信息读取失败！");
            }
            return model;
        }

        private void btn_update_Click(object sender, RoutedEventArgs e)
        {
            // The update runs on a thread-pool task so the UI stays responsive; the AutoUpdate
            // flag is saved as "True" before the update call, and any exception is only logged.
            Task.Factory.StartNew(() =>
            {
                try
                {
                    ConfigHelper.UpdateKeyValue("AutoUpdate", "True", false);
                    systemConfigViewModel.AutoUpdateClient = true;
                    SELMELIO.Utilities.ClientUpdateHelper.AutoUpdate(AppConstants.PRODUCT_ID);
                }
                catch (Exception ex)
                {
                    SELMELIO.Logs.LogHelper.Instance.Error("执行自动更新出现错误：" + ex.ToString());
                }
            });
        }

        private void cbx_autoLock_Checked(object sender, RoutedEventArgs e)
        {
            // Checked and Unchecked both route through SetAutoLock, which saves IsAutoLock and
            // mirrors it to MainWindow.AutoLockClient.
            SetAutoLock(true);
        }
        private void SetAutoLock(bool isLock)
        {
            ConfigHelper.UpdateKeyValue("IsAutoLock", isLock.ToString(), false);
            MainWindow.AutoLockClient = isLock;
        }

        private void cbx_autoLock_Unchecked(object sender, RoutedEventArgs e)
        {
            SetAutoLock(false);
        }

        private void btn_ok_Click(object sender, RoutedEventArgs e)
        {
            string key = "LockIntervalTime";
            // Minutes are converted back to seconds, the inverse of InitConfigData: 5 becomes 300.
            // A null value stays null and is written as an empty string. The interval is saved
            // only by this button; closing the window any other way keeps the old stored value.
            int? value = this.tb_LockTime.Value * 60;

            ConfigHelper.UpdateKeyValue(key, value.ToString(), false);
            this.Close();
        }

        private async void btnSaveLog_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The button stays disabled while the archive is built and the dialog is open, and
                // the finally block re-enables it on every path.
                btnSaveLog.IsEnabled = false;
                string zipFile = string.Empty;

                await SELMELIO.Threading.TaskEx.Run(() =>
                {
                    var dir = new DirectoryInfo(Path.Combine(LogHelper.Instance.LogDir, "Log"));
                    if (!dir.Exists)
                    {
                        return;
                    }

                    // Takes the 60 most recently created non-empty .log files; the "*.log" filter
                    // also keeps earlier exported archives out of new ones.
                    var logs = dir.EnumerateFiles("*.log").OrderByDescending(item => item.CreationTimeUtc).Where(item => item.Length > 0).Take(60)
                               .Select(item => item.FullName).ToList();
                    if (logs.Count <= 0)
                    {
                        return;
                    }

                    // The archive name is the login user id plus a millisecond timestamp, e.g. an
                    // id followed by 20240101120000123 and ".zip", so repeated exports do not
                    // overwrite each other; it is written inside the log folder itself.
                    zipFile = CommonParamter.Instance.LoginUserId + DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".zip";
                    zipFile = Path.Combine(dir.FullName, zipFile);

                    SELMELIO.Utilities.DotZipHelper.CompressMulti(logs, zipFile, false);
                });


                // zipFile stays empty when the folder or the logs are missing, and File.Exists on
                // an empty path is false, so both cases end here.
                if (!File.Exists(zipFile))
                {
                    ShowInfo("没有找到日志文件");
                    return;
                }


                var save = new CommonSaveFileDialog();
                save.DefaultDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                save.DefaultFileName = Path.GetFileName(zipFile);
                save.AlwaysAppendDefaultExtension = true;
                save.DefaultExtension = ".zip";
                save.Title = "保存日志";
                save.Filters.Add(new CommonFileDialogFilter("日志包", "*.zip"));

                if (save.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    // The copy overwrites an existing file of the chosen name; the archive in the
                    // log folder is left in place.
                    File.Copy(zipFile, save.FileName, true);
                    ShowInfo("保存成功");
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error(ex);
                ShowInfo("保存失败");
            }
            finally
            {
                btnSaveLog.IsEnabled = true;
            }
        }

        private void btnClearCache_Click(object sender, RoutedEventArgs e)
        {
            // Nothing is deleted here; the method only stores the clearCacheOnStartup flag as "1"
            // and tells the user to restart.
            ConfigHelper.UpdateKeyValue("clearCacheOnStartup", "1", false);

            ShowInfo("清理完成,您需要重启教材客户端");
        }

        private void chkOutputDetailLog_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Unchecking always sets Error, not whatever level was active before; exceptions
                // from the level change are swallowed.
                if (this.chkOutputDetailLog.IsChecked.Value)
                {
                    LogHelper.Instance.LogLevel = Level.Debug;
                }
                else
                {
                    LogHelper.Instance.LogLevel = Level.Error;
                }
            }
            catch { }
        }

        private void ShowInfo(string message)
        {
            // Messages appear as an information toast inside the toastTarget element rather than
            // as a modal box.
            SELMELIO.Windows.ToastWin.GetToaster(this.toastTarget, true).ShowInfo(new SELMELIO.Windows.ToastInfo
            {
                Content = message,
                IconType = SELMELIO.Windows.ToastMessageIconType.Information
            });
        }

        private void grid_help_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            systemConfigViewModel.IsHelpSelected = true;
        }

        private void btnOnlineHelp_Click(object sender, RoutedEventArgs e)
        {
            BookResHelper bookResHelper = new BookResHelper(null);
            bookResHelper.OpenLocalFile("https://docs.example/help/manual.pdf", string.Empty, WindowObjectType.Global);
        }
    }

    /// <summary>
    /// Carries a single bool with the new state; used by MinisizeToPalletValueChangedHandled.
    /// </summary>
    public class ValueChangedEventArgs : EventArgs
    {
        public bool CurrentValue { get; set; }

        public ValueChangedEventArgs(bool currentValue)
        {
            this.CurrentValue = currentValue;
        }
    }
}
