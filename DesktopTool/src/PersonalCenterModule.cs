/*
 * Handles messages from the personal-center page. The base implementation runs first for every
 * message. WM_JSTOCSHARP tags then update the avatar from a fresh user-info query, clear
 * saved-password data, open application-market entries, update the unread online-message count or
 * forward roll-call navigation. Exceptions in any branch are logged, and zero is returned.
 */
using Rostrum.Entity;
using Rostrum.Entity.Account;
using Rostrum.Entity.HrefLink;
using MyMessageHub;
using Rostrum.Util;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Xilium.CefGlue;
using Newtonsoft.Json;
using Util.DB.Entity;
using Rostrum.Entity.DataTrack;
using DigiBook.DataTrack;
using Rostrum.Controls;
using Rostrum.BusinessContext;

namespace DesktopTool
{
    public class PersonalCenterModule : CefModuleBase
    {
        private static NLog.Logger logger = NLog.LogManager.GetLogger(typeof(PersonalCenterModule).FullName);
        public PersonalCenterModule(string startUpSite)
            : base(startUpSite)
        {
        }
        public override IntPtr MainWindowProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
        {
            try
            {
                // Calling the base first means it handles each message even when a tag below also
                // matches.
                base.MainWindowProc(hwnd, msg, wParam, lParam, ref handled);
                if (msg == Constant.WM_JSTOCSHARP)
                {
                    CustomMsg cm = Marshal.PtrToStructure<CustomMsg>(lParam);
                    TagContent tagContent = JsonConvert.DeserializeObject<TagContent>(cm.lpData);
                    if (String.IsNullOrEmpty(tagContent.tag))
                        return IntPtr.Zero;
                    tagContent.tag = tagContent.tag.Trim().ToLower();
                    if (tagContent.tag == "reopenpep".ToLower())
                    {
                        Account account = null;
                        string errorMsg = "";
                        // QueryUserInfo runs synchronously on this thread. On success,
                        // SetAvatarUrl is sent through Dispatcher.Invoke, which blocks until the
                        // UI thread has run it. On failure nothing happens.
                        AuthApi api = new AuthApi();
                        if (api.QueryUserInfo(GlobalData.User.Uuid, out account, out errorMsg))
                        {
                            System.Windows.Application.Current.Dispatcher.Invoke(() =>
                            {
                                MyMessageHub.MessageHub.Execute("SetAvatarUrl", account.AvatarUrl);
                            });
                        }
                    }
                    else if (tagContent.tag == "userChangePwd".ToLower())
                    {
                        MyMessageHub.MessageHub.Execute("ClearPWDMethods");
                    }
                    //转到应用详情页
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.ApplicationMarketClick, tagContent.tag))
                    {
                        // The content must be a JSON object of strings containing moduleKey and
                        // relativePath. A missing key throws KeyNotFoundException, which the outer
                        // catch logs.
                        Dictionary<string, string> dictionaryDetail = JsonConvert.DeserializeObject<Dictionary<string, string>>(tagContent.content);

                        string moduleKey = dictionaryDetail["moduleKey"];
                        string path = dictionaryDetail["relativePath"];
                        string text = "请在其他客户端打开此链接";

                        if (moduleKey == IndividuationTag.SmartEducation)
                        {
                            // The SmartEducation module is tracked once and opened in the resource
                            // center. The yyyyMMddHHmmssff format gives a 16-digit stamp that ends
                            // in hundredths of a second.
                            TrackService.SingleTon.TrackDataOnce(new RecScienceGame()
                            {
                                str1 = "1",
                                str2 = "5",
                            }, DateTime.Now.ToString("yyyyMMddHHmmssff"));
                            MyMessageHub.MessageHub.Execute("ResCenterNav", BusinessUrl.Smarteducation);
                        }
                        else if (!GlobalToolBarData.OnlineMsgNavDlg(moduleKey, path))
                        {
                            // When OnlineMsgNavDlg returns false, the text is shown as a centered
                            // toast over ParetnWin for 2000 ms.
                            Toast.Show(ParetnWin, text, new ToastOptions()
                            {
                                Location = ToastLocation.Center,
                                Time = 2 * 1000,
                                FontSize = 17,
                                HorizontalContentAlignment = System.Windows.HorizontalAlignment.Center,
                                Width = 220
                            });
                        }
                    }
                    else if (CefMethod.IsMatch(CefMethod.CefMethods.UpdateMessages, tagContent.tag))
                    {
                        int n = -1;
                        // Numeric content such as "12" calls CheckOnlineMsgUnread(12). Non-numeric
                        // content is ignored.
                        if (int.TryParse(tagContent.content, out n))
                        {
                            GlobalToolBarData.VToolBarViewModelInstance.CheckOnlineMsgUnread(n);
                        }
                    } else if (CefMethod.IsMatch(CefMethod.CefMethods.RollCallNav, tagContent.tag)) {
                        // The roll-call content is forwarded unchanged to the RollCallNav hub
                        // message.
                        MyMessageHub.MessageHub.Execute("RollCallNav", tagContent.content);
                    }
                }
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
            return IntPtr.Zero;
        }
    }
}
