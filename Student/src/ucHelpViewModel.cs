/*
 * Backs the help and feedback form. A feedback type picked through FeedbackTypeCmd switches the
 * hint texts. CommitCmd marks the main view busy, starts a 120-second watchdog and builds the
 * request fields, which UploadFeedbackLogsStart sends through BuryDataApi.UploadLogFiles. Its
 * callback uploads the zipped logs as a single storage object; once that succeeds, it posts the
 * feedback record with the zip's file name through FeedbackAdd. Both the success path and the
 * message-hub "ClearucHelpInfo" handler reset the form to type "1".
 */
using Student.Entity;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using NLog;
using Newtonsoft.Json;
using MyMessageHub;
using Student.Util;
using Student.Util.Download;
using Student.Util.Download.Entity;
using System;
using WeldeRo;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Student
{
    public class ucHelpViewModel : ViewModelBase
    {


        public ucHelpInfo HelpInfo { get; set; } = new ucHelpInfo();
        static NLog.Logger logger = LogManager.GetLogger(typeof(ucHelpViewModel).FullName);

        /// <summary>
        /// Local busy flag behind IsBusy; in the upload flow only the FeedbackAdd exception path
        /// sets it, while everything else drives AppViewModel.Main.IsBusy.
        /// </summary>
        bool _IsBusy = false;

        public ucHelpViewModel()
        {
            // Registering here lets a "ClearucHelpInfo" message from the hub reset this form at
            // any time.
            MyMessageHub.MessageHub.Register("ClearucHelpInfo", ClearucHelpInfo);
        }

        public ICommand FeedbackTypeCmd
        {
            get
            {
                return new RelayParameterizedCommand(par =>
                {
                    // The command parameter is turned into a string and compared exactly with "1".
                    // Type "1" gets hints marking every field as optional; any other value gets
                    // the same hints without that mark.
                    this.HelpInfo.FeedbackType = par.ToString();

                    if (HelpInfo.FeedbackType.Equals("1"))
                    {
                        HelpInfo.TipFeedbackContent = "请填写您的意见(并在左下角点击复制ID，通过粤教翔云数字教材公众号提交给客服，以协助排查)(选填)";
                        HelpInfo.TipPhoneNumber = "请填写您的电话(选填)";
                        HelpInfo.TipEmailAddress = "请填写您的邮箱(选填)";
                    }
                    else
                    {
                        HelpInfo.TipFeedbackContent = "请填写您的意见(并在左下角点击复制ID，通过粤教翔云数字教材公众号提交给客服，以协助排查)";
                        HelpInfo.TipPhoneNumber = "请填写您的电话";
                        HelpInfo.TipEmailAddress = "请填写您的邮箱";
                    }

                 
                });
            }
        }

        public void timeCycle(object sender, EventArgs e)
        {
            // Runs once, from the 120-second timer, and reports failure only if the busy state is
            // still set, so an upload that already finished and cleared it shows nothing.
            if (AppViewModel.Main.IsBusy)
            {
                AppViewModel.Main.IsBusy = false;
                AppViewModel.Main.LoadingMsg = "";
                AppViewModel.ShowInformation("反馈上传失败");
            }
        }

        public ICommand CommitCmd
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    AppViewModel.Main.IsBusy = true;
                    AppViewModel.Main.LoadingMsg = "日志上传中...";
                    // Past the upload's own time limit (100 s), a feedback still busy has failed.
                    var timer = new System.Windows.Threading.DispatcherTimer { Interval = TimeSpan.FromSeconds(120) };
                    timer.Tick += (s, e) =>
                    {
                        // Stopping first makes the timer one-shot.
                        timer.Stop();
                        timeCycle(s, e);
                    };
                    timer.Start();
                    // The timer is started before the upload begins, so a stalled upload still
                    // gets its busy state cleared.
                    this.UpLoadLog();
                });
            }
        }

        void UpLoadLog()
        {

            var _type = "";
            var _email = "";
            var _phoneNumber = "";
            // For type "1", every empty field is filled with a fixed default: content becomes a
            // fixed error label, and email and phone take fixed values. Other types send the
            // entered text unchanged.
            if (HelpInfo.FeedbackType.Equals("1"))
            {
                if (string.IsNullOrEmpty(HelpInfo.FeedbackContent))
                {
                    _type = "程序错误";
                }else
                {
                    _type = HelpInfo.FeedbackContent;
                }

                if (string.IsNullOrEmpty(HelpInfo.EmailAddress))
                {
                    _email = "feedback@support.example";
                }
                else
                {
                    _email = HelpInfo.EmailAddress;
                }

                if (string.IsNullOrEmpty(HelpInfo.PhoneNumber))
                {
                    _phoneNumber = "10000000000";
                }
                else
                {
                    _phoneNumber = HelpInfo.PhoneNumber;
                }

            }else
            {
                _type = HelpInfo.FeedbackContent;
                _email = HelpInfo.EmailAddress;
                _phoneNumber = HelpInfo.PhoneNumber;
            }
            // clientType is always the same fixed label, and the type sent is the raw FeedbackType
            // string.
            UploadFeedbackLogsStart(new Dictionary<string, object>() { { "content", _type.Trim() }, { "email", _email.Trim() }, { "telephone", _phoneNumber.Trim() }, { "type", this.HelpInfo.FeedbackType }, { "clientType", "pc学生端" } });
        }


        public ICommand CopyIDCmd
        {
            get
            {
                return new RelayCommand(async () =>
                {
                    try
                    {
                        AppViewModel.ShowInformation("复制成功！");
                        // Passing true to SetDataObject keeps the user's Uuid on the clipboard
                        // after the application exits; any exception from the copy is caught and
                        // ignored.
                        Clipboard.SetDataObject(GlobalData.User.Uuid, true);
                    }
                    catch (Exception)
                    {
                    }
                });
            }
        }


        public bool IsBusy { get { return _IsBusy; } set { _IsBusy = value; RaisePropertyChanged(() => IsBusy); } }

        void UploadFeedbackLogsStart(Dictionary<string, object> content)
        {
            
            // A null dictionary throws before any upload starts. A userId the caller supplied is
            // kept; otherwise the current user's Uuid is added.
            if (content == null)
            {
                throw new Exception("error args.data");
            }
            if (!content.ContainsKey("userId"))
            {
                content.Add("userId", GlobalData.User.Uuid);
            }

            // The callback receives the folder and name of the zipped logs. It returns false when
            // the file is missing, and true once the storage upload has been started, before that
            // upload finishes.
            Util.HttpEngine.BuryDataApi.UploadLogFiles(JsonConvert.SerializeObject(content), (folder, zipname) =>
            {
                // Example: folder C:\logs and zipname a.zip give C:\logs\a.zip.
                var filePath = folder + "\\" + zipname;

                if (!System.IO.File.Exists(filePath))
                {
                    logger.Error(filePath + " doesnot exits");
                    return false;
                }

                List<BookObject> bookObjects = new List<BookObject>();
                var bookObject = new BookObject();
                bookObject.UserData = GlobalData.User.Uuid;
                bookObject.ObsInfo = new ObsInfo();
                bookObject.ObsInfo.BucketName = DigiContants.ApplicationBucketName;
                // The key nests the zip under the log prefix, the user's Uuid and "PC"; for Uuid
                // u1 and a.zip it is LogFilesBucketName/u1/PC/a.zip.
                bookObject.ObsInfo.ObjectKey = DigiContants.LogFilesBucketName + "/" + GlobalData.User.Uuid + "/" + "PC" + "/" + zipname;
                bookObject.ObsInfo.DownloadUploadFile = filePath;
                bookObjects.Add(bookObject);
                var work = BookDownloadEngine.CreateBookObjectUploadWithoutProgressReport("logfile", bookObjects);

                async void OnLogUploadCompleted(object sender, DownloadUploadCompletedEventArgs e)//async 避免丢失界面请求
                {
                    // Completion states other than Success and Failed change nothing here, which
                    // leaves the 120-second timer to clear the busy state.
                    if (e.State == DownloadUploadCompleteState.Success)
                    {
                        logger.Info("---上传obs日志成功开始上传数据---");

                        // fileName ties the feedback record to the uploaded zip; it is added only
                        // if absent, so an existing entry wins.
                        if (!content.ContainsKey("fileName"))
                        {
                            content.Add("fileName", zipname);
                        } 

                        try
                        {
                            object data;
                            string msg;
                            if (Util.HttpEngine.BuryDataApi.FeedbackAdd(content, out data, out msg))
                            {
                                AppViewModel.Main.LoadingMsg = "感谢您的反馈，我们将尽快处理！";
                                logger.Info("---上传反馈数据成功---");
                            }
                            else
                            {
                                AppViewModel.Main.LoadingMsg = "提交反馈失败！";
                                logger.Info("---上传反馈数据失败=>" + msg + "---");
                            }

                            // The result message stays on the busy overlay for three seconds
                            // before the overlay is cleared and the form is reset to type "1".
                            await Task.Delay(3000);
                            AppViewModel.Main.IsBusy = false;
                            AppViewModel.Main.LoadingMsg = "";
                            this.HelpInfo.FeedbackContent = "";
                            this.HelpInfo.PhoneNumber = "";
                            this.HelpInfo.EmailAddress = "";
                            this.HelpInfo.FeedbackType = "1";
                            this.HelpInfo.RIsChecked = true;
                        }
                        catch (Exception ex)
                        {
                            // If FeedbackAdd throws, the form keeps its entries so they can be
                            // resubmitted; only the busy state and the message are cleared.
                            logger.Error(string.Format("---上传反馈数据失败=>{0}---", ex));
                            this.IsBusy = false;
                            AppViewModel.Main.IsBusy = false;
                            AppViewModel.Main.LoadingMsg = "";
                        }

                    }
                    else if (e.State == DownloadUploadCompleteState.Failed)
                    {
                        AppViewModel.Main.IsBusy = false;
                        AppViewModel.Main.LoadingMsg = "";
                        Application.Current.Dispatcher.Invoke(() =>
                        {
                            AppViewModel.ShowInformation("反馈上传失败");
                        });
                    }
                }

                work.DownloadUploadCompleted += OnLogUploadCompleted;//async 避免丢失界面请求
                work.Start();
                return true;
            });
        }

        /// <summary>
        /// Resets the fields, type, radio check state and hints to the type "1" defaults and
        /// ignores any exception. It returns true every time, and the message arguments are not
        /// used.
        /// </summary>
        bool ClearucHelpInfo(params object[] i)
        {
            try
            {
                HelpInfo.FeedbackContent = "";
                HelpInfo.PhoneNumber = "";
                HelpInfo.EmailAddress = "";
                HelpInfo.FeedbackType = "1";
                HelpInfo.RIsChecked = true;
                HelpInfo.TipFeedbackContent = "请填写您的意见(并在左下角点击复制ID，通过粤教翔云数字教材公众号提交给客服，以协助排查)(选填)";
                HelpInfo.TipPhoneNumber = "请填写您的电话(选填)";
                HelpInfo.TipEmailAddress = "请填写您的邮箱(选填)";
            }
            catch (Exception)
            {
            }
            return true;
        }
    }
}
