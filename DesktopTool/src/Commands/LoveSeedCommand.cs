/*
 * Launches an external classroom application through its registered URL scheme once the user has
 * agreed to share account data, and offers to download its installer when the scheme is not
 * registered. Execute starts isNeedShowISeed, which checks or requests authorization and then
 * calls OpenSeed. OpenSeed encodes the user token into the launch URL and reads the registered
 * command from the registry. UpLoad hands the installer download to a separate RostrumDownload.exe
 * process.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using DigiBook.DataTrack;
using Microsoft.Win32;
using Newtonsoft.Json;
using Rostrum.Controls;
using Rostrum.Entity;
using Rostrum.Entity.DataTrack;
using MyMessageHub;
using Rostrum.Util;
using Rostrum.Util.HttpEngine;
using SystemPlugin;

namespace DesktopTool.Commands
{
    class LoveSeedCommand : ICommand
    {
        private AuthorizeWin authorizeWinforiseed;

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // isNeedShowISeed is async void, so this call returns at its first await. The click is
            // therefore tracked before authorization or launch finishes.
            isNeedShowISeed();

            DigiBook.DataTrack.TrackService.SingleTon.TrackDataOnce(new RecClikIseed(), DateTime.Now.ToString("yyyyMMddHHmmssff"));
        }

        /// <summary>
        /// Splits a registered command line into the program path and the rest of its arguments.
        /// </summary>
        private static void SplitCommand(string command, out string fileName, out string arguments)
        {
            // For "C:\App\a.exe" "%1", the closing quote is searched from index 1, giving fileName
            // C:\App\a.exe and arguments "%1". For a.exe %1, the first space splits it into a.exe
            // and %1. With no space, or with a quote that is never closed, the whole string
            // without quotes becomes fileName and arguments is empty.
            command = command.Trim();
            bool quoted = command.StartsWith("\"");
            int end = quoted ? command.IndexOf('"', 1) : command.IndexOf(' ');
            if (end < 0)
            {
                fileName = command.Trim('"');
                arguments = "";
                return;
            }
            fileName = quoted ? command.Substring(1, end - 1) : command.Substring(0, end);
            arguments = command.Substring(end + 1).Trim();
        }

        private void OpenSeed()
        {
            try
            {
                Dictionary<string, object> par = new Dictionary<string, object>
                {
                    {"model", ""}
                };
                Dictionary<string, object> param = new Dictionary<string, object>();
                string token = GlobalData.User.Token;

                param["token"] = token;
                par["params"] = param;
                // The payload is {"model":"","params":{"token":...},"date":ms}. The date is the
                // number of milliseconds since the Unix epoch, taken from DateTime.Now.
                var furl = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalMilliseconds;
                par["date"] = furl;
                string json = JsonConvert.SerializeObject(par);
                // The JSON is percent-escaped first, and the escaped text is then Base64-encoded
                // from UTF-8, so the part after the scheme holds only Base64 characters.
                json = Uri.EscapeDataString(json);
                json = Convert.ToBase64String(Encoding.UTF8.GetBytes(json));
                // The default value of this Classes Root key holds the command line the shell runs
                // for the scheme. A missing key is treated as not installed, while a key with no
                // default value does nothing.
                using (RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"tzktgdtextbook\shell\Open\command"))
                {
                    if (key != null)
                    {
                        object o = key.GetValue(null);

                        if (o != null)
                        {
                            // The program path is taken from the registered command, and the
                            // scheme URL is put in place of its "%1" placeholder.
                            string fileName, arguments;
                            SplitCommand(o.ToString(), out fileName, out arguments);
                            string url = "tzktgdtextbook://" + json;
                            // If the arguments contain %1, it is replaced by the URL; otherwise
                            // the URL is appended after a space.
                            Process.Start(fileName, arguments.Contains("%1") ? arguments.Replace("%1", url) : (arguments + " " + url).Trim());
                            MessageHub.Execute("HideToolBar");
                        }
                    }
                    else
                    {
                        //询问是否安装
                        if (MessageBoxWindow.DgShow("本地未安装爱种子课堂，请确认是否下载安装？", "安装成功后，请再次点击【工具栏-爱种子】启动应用", null, default(DialogMode), default(DialogSize), "取消", "确认安装", "提示", default(DialogType), null, false, true) != default(DialogResultEx))
                        {
                            // Only a dialog result equal to default(DialogResultEx) continues to
                            // the download; any other result returns without downloading.
                            return;
                        }
                        //下载安装包
                        string dlPath = AppDomain.CurrentDomain.BaseDirectory + "Cache\\Packages\\download\\LoveSeed.exe";
                        string dlUrl = "https://downloads.example/client/win_gd/release/LoveSeedSetup.exe";
                        UpLoad(dlPath,dlUrl);

                    }
                }
            }
            catch (Exception ex)
            {
                string s = ex.Message;

                    // Any exception while building the payload, reading the registry or starting
                    // the process leads to the same install prompt and download as a missing key.
                    if (MessageBoxWindow.DgShow("本地未安装爱种子课堂，请确认是否下载安装？", "安装成功后，请再次点击【工具栏-爱种子】启动应用", null, default(DialogMode), default(DialogSize), "取消", "确认安装", "提示", default(DialogType), null, false, true) != default(DialogResultEx))
                    {
                        return;
                    }

                    //下载安装包
                    string dlPath = AppDomain.CurrentDomain.BaseDirectory + "Cache\\Packages\\download\\LoveSeed.exe";
                    string dlUrl = "https://downloads.example/client/win_gd/release/LoveSeedSetup.exe";
                    UpLoad(dlPath, dlUrl);
            }
        }

        /// <summary>
        /// Stops every running RostrumDownload process, ignoring failures to kill it, and removes
        /// any earlier installer at dlPath. It then makes sure the folder exists and starts
        /// RostrumDownload.exe with the URL and the quoted target path. Errors here are swallowed.
        /// </summary>
        private void UpLoad(string dlPath,string dlUrl)
        {
            ProcessStartInfo start = new ProcessStartInfo();

            Process[] pro = Process.GetProcessesByName("RostrumDownload");
            foreach (var p in pro)
            {
                try
                {
                    p.Kill();
                }
                catch (Exception exx) { }
            }
            try
            {
                if (File.Exists(dlPath))
                {
                    File.Delete(dlPath);
                }
                // The folder is dlPath with its \LoveSeed.exe ending removed, so this works only
                // for paths that end in that file name.
                if (!Directory.Exists(dlPath.Replace("\\LoveSeed.exe", "")))
                    Directory.CreateDirectory(dlPath.Replace("\\LoveSeed.exe", ""));
                start.FileName = "\"" + AppDomain.CurrentDomain.BaseDirectory + "RostrumDownload.exe\"";
                start.Arguments = dlUrl + " \"" + dlPath + "\"";
                start.CreateNoWindow = true;
                start.UseShellExecute = false;
                start.WindowStyle = ProcessWindowStyle.Normal;
                Process.Start(start);
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// 判断是否需要显示显示爱种子（20200417）
        /// </summary>
        private async void isNeedShowISeed()
        {
            try
            {
               int code = 0;
               bool data = false;
               string msg = "";

                //爱种子OpenAPI接口授权  
                if (!GlobalData.IseedAuthorize)
                {
                    // The check runs on a worker thread. code, data and msg are locals captured by
                    // the lambda, so the values written through ref are visible here after the
                    // await.
                    bool result = await Task.Run(() => {
                        return ISeedApi.CheckISeedAuthorize(ref code, ref data, ref msg);
                    });


                    //是否授权爱种子使用
                    if (result == false)
                    {
                        return;
                    }

                    // A false result from the check has already returned silently. data being
                    // false means access has not been granted yet, so any earlier consent window
                    // is closed and a new modal one is shown.
                    if (data == false)
                    {
                        if (authorizeWinforiseed != null)
                        {
                            authorizeWinforiseed.Close();
                        }

                        string txtDetails = "爱种子模式能够提供创新的教学应用服务支撑。您需要授权将您的部分账户信息传递给爱种子模式，来用于为您提供服务。授权字段通过加密通道传递给爱种子模式。爱种子模式承诺会依法使用您的信息，并对您的信息保密。\n       " +
                        "传输字段包括：用户id、用户姓名、用户手机、用户头像、用户所在组织名称及其相关信息，用户任教班级列表，班级内的学生用户id，学生用户姓名。";
                        authorizeWinforiseed = new AuthorizeWin(txtDetails);
                        authorizeWinforiseed.ShowDialog();

                        if (authorizeWinforiseed.result == false)
                        {
                            return;
                        }
                        else  //同意爱种子平台使用
                        {
                            //授权
                            if (ISeedApi.Confirm_access(ref msg) == true)
                            {
                                // The flag is set only when confirmation succeeds. A failed
                                // confirmation still opens the app, but the check repeats on the
                                // next click.
                                GlobalData.IseedAuthorize = true;
                                //打开爱种子
                                OpenSeed();
                            }
                            else
                            { 
                                //打开爱种子
                                OpenSeed();
                            }
                        }
                    }
                    else
                    {
                        //打开爱种子
                        OpenSeed();
                    }
                }
                else
                {
                    //打开爱种子
                    OpenSeed();
                }
            }
            catch(Exception ex)
            {

            }

           

        }
    }
}
