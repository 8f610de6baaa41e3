/*
 * Static helpers that open class-activity content and geometry-board windows (Ggb_Windows) and
 * report user responses to statistics. PlayUserResCaData opens the board directly when the owner
 * is a PlayWindow. For any other owner it defers the work on timers: GetUserResCaData builds a
 * ClassActivityInfoModel, and PlayCaData gives the PlayWindow a fresh Canvas and hands the model
 * to LoadCaDataHelper. The edit and create entry points go through private OpenGGB, which
 * configures the window, adapts the caller's save callback and logs result codes. The static
 * DataStatistic and SaveGGBResCallback must be assigned before these calls for logging and saving
 * to happen.
 */
using System;
using System.Linq;
using System.Windows;
using System.IO;
using SELMELIO.Models;
using lantevan.sdk.utility;
using System.Windows.Threading;
using SELMELIO.Logs;
using System.Windows.Forms;
using SELMELIO.LocalDB;
using SELMELIO.Utilities;
using SELMELIO.DataAnalytics;
using SELMELIO.WinAPI;
using lantevan.sdk.utility.Interfaces;

namespace lantevan.sdk.reader.TextbookUtils
{
    /// <summary>
    /// 课堂活动帮助类(课堂活动编辑）
    /// </summary>
    public class ClassActivityHelper
    {
        /// <summary>
        /// 数据统计类接口
        /// </summary>
        public static IDataStatistic DataStatistic { get; set; }

        static string strIndexPath;
        static string strDomainPath;

        /// <summary>
        /// 保存几何画板回调
        /// </summary>
        public static Action<string, string, UserResourceModel, Window> SaveGGBResCallback { get; set; }

        /// <summary>
        /// 播放CA数据
        /// </summary>
        /// <param name="resid"></param>
        /// <param name="userRes"></param>
        /// <param name="filePath"></param>
        /// <param name="owner"></param>
        public static void PlayUserResCaData(string resid, UserResourceModel userRes, string filePath, Window owner)
        {
            // Without a resource id nothing is opened; userRes and filePath are not checked at
            // this point.
            if (resid == null)
            {
                return;
            }
            // With a PlayWindow owner the user resource's Path and Id are used when present,
            // otherwise resid stands in for both, and saves are routed to the static
            // SaveGGBResCallback.
            if (owner is PlayWindow)
            {
                try
                {
                    OpenGGB(filePath, (userRes == null) ? resid : userRes.Path, (userRes == null) ? resid : userRes.Id,
                        true, userRes, owner,
                        SaveGGBResCallback,
                        false);
                    return;
                }
                catch (Exception ex)
                {
                    // A failure while opening is logged and reported, and the method returns
                    // without falling back to the deferred class-activity path.
                    WriteLog.Write("PlayCaData", ex.Message, WeldeRo.ERROR);
                    MsgWindow msgWindow = MsgWindow.ShowWindow(new Window(), "失败", "无法打开", MessageBoxButton.OK, MessageBoxImage.Error, false, false);
                    // The box is owned by a newly created Window rather than by owner, so it is
                    // centred on the primary screen by hand.
                    msgWindow.Left = SystemParameters.PrimaryScreenWidth / 2.0 - msgWindow.Width / 2.0;
                    msgWindow.Top = SystemParameters.PrimaryScreenHeight / 2.0 - msgWindow.Height / 2.0;
                    return;
                }
            }

            // Two steps are each run through DispatcherTimer.Run with a 0.05 delay: the first
            // builds the model, then it schedules PlayCaData with resid, the model and owner as
            // its argument array.
            DispatcherTimer.Run(delegate()
            {
                var caData = GetUserResCaData(userRes, filePath);


                DispatcherTimer.Run(PlayCaData, 0.05, new object[]
                {
                    resid,
                    caData,
                    owner
                }, true);
                return false;
            }, 0.05);
        }

        /// <summary>
        /// Arguments arrive as plain objects from the timer's argument array, so their types are
        /// checked here and a mismatch throws ArgumentException; resId is not read.
        /// </summary>
        private static void PlayCaData(object resId, object caData, object owner)
        {
            if (!(caData is ClassActivityInfoModel))
            {
                throw new ArgumentException();
            }
            if (owner is Window == false)
            {
                throw new ArgumentException();
            }

            var window = owner as Window;

            var caDataModel = caData as ClassActivityInfoModel;


            // The canvas takes the owner window's current Width and Height and replaces the
            // player's TextbookCanvas before LoadCaDataHelper.LoadCaData is called with the model.
            var canvas = new System.Windows.Controls.Canvas()
                {
                    Width = window.Width,
                    Height = window.Height
                };

            //已给定播放器本身
            lantevan.sdk.reader.PlayWindow playerWin = window as lantevan.sdk.reader.PlayWindow;
            playerWin.TextbookCanvas = canvas;

            LoadCaDataHelper.LoadCaData(caDataModel, true);
        }

        private static void PlayerWin_Closed(object sender, EventArgs e)
        {
            // Senders other than PlayWindow are ignored; for a player, the Canvas held in
            // TextbookCanvas is emptied.
            if (sender is PlayWindow == false)
            {
                return;
            }
            var window = sender as PlayWindow;

            var cavnas = window.TextbookCanvas as System.Windows.Controls.Canvas;

            cavnas.Children.Clear();
        }

        /// <summary>
        /// 课堂活动编辑
        /// </summary>
        /// <param name="userRes">个人资源数据</param>
        /// <param name="owner">主窗体</param>
        /// <param name="SaveCallBack"></param>
        public static void EditeCaData(UserResourceModel userRes, Window owner, Action<ClassActivityInfoModel, UserResourceModel, Window> SaveCallBack)
        {
            //获取CA数据
            var caData = GetUserResCaData(userRes, userRes.Id);
            // The model was built with userRes.Id as its file path; userRes must not be null
            // because its Id is read before any check.
            EditeResCaData(caData, userRes, owner, SaveCallBack);
        }

        /// <summary>
        /// 课堂活动编辑
        /// </summary>
        /// <param name="caData"></param>
        /// <param name="res"></param>
        /// <param name="owner"></param>
        /// <param name="SaveCallBack"></param>
        public static void EditeResCaData(ClassActivityInfoModel caData, UserResourceModel res, Window owner, Action<ClassActivityInfoModel, UserResourceModel, Window> SaveCallBack, bool saveClose = false)
        {
            //后续版本打开几何画板
            OpenGGB(strIndexPath, res.Path, res.Id, true, res, owner,
                            (path, id, user, win) =>
                            {
                                // The board's save reports a path and id, which are dropped; the
                                // caller instead receives the caData captured when editing began,
                                // together with the user resource and window.
                                if (SaveCallBack!=null)
                                    SaveCallBack(caData, user, win);
                            }, saveClose);
            return;
        }

        public static ClassActivityInfoModel GetUserResCaData(UserResourceModel res, string filePath)
        {
            // This model is returned in every case, including after a parse failure.
            var caData = new ClassActivityInfoModel();
            //根据Id判断资源类型
            if (res != null && res.Id.StartsWith("game"))
            {
                //游戏类型资源
                DirectoryInfo di = new DirectoryInfo(filePath);
                // Game resources are not parsed: one content entry is built from the path, e.g.
                // filePath C:\res\game01 gives ContentName and Src both "game01", TypeId the
                // resource id and GameConfig as its configuration.
                CaContentModel caContent = new CaContentModel();
                caContent.ContentName = di.Name;
                caContent.TypeId = res.Id;
                caContent.ConfigModel = res.GameConfig;
                caContent.Src = Path.GetFileName(filePath);
                caData.Content.Add(caContent);
                return caData;
            }

            try
            {
                caData.Parse2(filePath);
            }
            catch (Exception exc)
            {
                // The error is shown with a display name, which is the file name when res is null
                // and the FileRésourceMap entry for res.Id otherwise; a message containing 非PEP格式
                // is shown as it is, any other error as the generic open-failed text.
                WriteLog.Write(exc.ToString());
                string resName = res == null ? Path.GetFileName(filePath) : BookShelfBehavior.FileRésourceMap[res.Id];
                ContorlHelper.ShowMessageBox(
                    exc.Message.Contains("非PEP格式")
                        ? string.Format("{0}：{1}", resName, exc.Message)
                        : string.Format("{0}：{1}", resName, resName + "打开失败！"));
            }

            return caData;
        }

        /// <summary>
        /// 打开几何画板
        /// </summary>
        /// <param name="strIndexPath"></param>
        /// <param name="strGGBFile"></param>
        /// <param name="resid"></param>
        /// <param name="isShowSave"></param>
        /// <param name="userRes"></param>
        /// <param name="owner"></param>
        /// <param name="SaveGGBRes">保存</param>
        /// <param name="saveClose"></param>
        private static void OpenGGB(object strIndexPath, string strGGBFile, string resid, bool isShowSave, UserResourceModel userRes, Window owner, Action<string, string, UserResourceModel, Window> SaveGGBRes = null, bool saveClose = false)
        {
            //几何画板
            Ggb_Windows mp = new Ggb_Windows(owner);
            // Only an empty resid attaches the user resource through LoginUserGgbRes and sets
            // _pageNum; CreateggbRes always takes this branch.
            if (string.IsNullOrEmpty(resid)) { mp.LoginUserGgbRes = userRes; mp._pageNum = 10000; }
            // PlaceFullByWnd is called here with false and again with its default once all
            // handlers are set.
            mp.PlaceFullByWnd(mp.Top, mp.Left, false);
            mp.IsShowSaveView = isShowSave;
            mp.IsSaveClose = saveClose;
            mp.DataStatistic = DataStatistic;
            // Adapts the window's three-argument save event to the caller's four-argument
            // callback, passing userRes.Path instead of the reported id and owner instead of the
            // reporting window; nothing is forwarded when userRes is null, as in CreateggbRes.
            mp.SaveGGBResCallback = (path, id, win) =>
            {
                if (SaveGGBRes != null && userRes != null && win != null)
                {
                    SaveGGBRes(path, userRes.Path, userRes, owner);
                }
            };

            if (userRes != null)
                userRes.Sort = -1;
            mp.SetData(resid, strGGBFile, true, userRes);

            mp.OnUserResp = isOk =>  //回调
            {
                // Maps the window's response to a statistics result code: -1 stays -1, 0 becomes
                // 3, 1 becomes 2 and 2 becomes 1, so a response of 2 is logged as ResultCode 1;
                // any other value keeps -1.
                int nRescode = -1;
                switch (isOk)
                {
                    case -1:
                        nRescode = -1;
                        break;

                    case 0:
                        nRescode = 3;
                        break;

                    case 1:
                        nRescode = 2;
                        break;

                    case 2:
                        nRescode = 1;
                        break;
                }
                // Nothing is recorded while the static DataStatistic is unassigned.
                if (DataStatistic != null)
                {
                    ResponseMark responseMark = new ResponseMark();
                    responseMark.ResourceType = ResourceType.GGB;
                    responseMark.ResultCode = nRescode;
                    DataStatistic.LogResult(responseMark);
                }
            };
            mp.PlaceFullByWnd(mp.Top, mp.Left);
        }

        /// <summary>
        /// .ggb打开
        /// </summary>
        /// <param name="strGGBFile"></param>
        /// <param name="resid"></param>
        /// <param name="isOnlineRes"></param>
        /// <param name="userRes"></param>
        /// <param name="owner"></param>
        /// <param name="showSave"></param>
        public static void OpenggbUserRes(string strGGBFile, string resid, bool isOnlineRes, UserResourceModel userRes, Window owner, bool showSave = true)
        {
            //几何画板打开
            Ggb_Windows mp = new Ggb_Windows(owner);
            if (string.IsNullOrEmpty(resid)) { mp.LoginUserGgbRes = userRes; mp._pageNum = 10000; }
            mp.IsShowSaveView = showSave;
            // Local resources get Global.g_StrYunComDir as SpeechUrl, online ones an empty string.
            mp.SpeechUrl = isOnlineRes ? string.Empty : Global.g_StrYunComDir;
            // Unlike OpenGGB, userRes is dereferenced without a check, so it must not be null; no
            // save callback is wired and PlaceFullByWnd runs once.
            userRes.Sort = -1;
            mp.SetData(resid, strGGBFile, true, userRes);
            mp.DataStatistic = DataStatistic;
            mp.OnUserResp = isOk =>
            {
                // Same response-to-result-code mapping and statistics logging as in OpenGGB.
                int nRescode = -1;
                switch (isOk)
                {
                    case -1:
                        nRescode = -1;
                        break;

                    case 0:
                        nRescode = 3;
                        break;

                    case 1:
                        nRescode = 2;
                        break;

                    case 2:
                        nRescode = 1;
                        break;
                }
                if (DataStatistic != null)
                {
                    ResponseMark responseMark = new ResponseMark();
                    responseMark.ResourceType = ResourceType.GGB;
                    responseMark.ResultCode = nRescode;
                    DataStatistic.LogResult(responseMark);
                }
            };
            mp.PlaceFullByWnd(mp.Top, mp.Left);
        }

        /// <summary>
        /// .ggb打开
        /// </summary>
        /// <param name="strGGBFile"></param>
        /// <param name="resid"></param>
        /// <param name="isOnlineRes"></param>
        /// <param name="owner"></param>
        public static void OpenggbNqRes(string strGGBFile, string resid, bool isOnlineRes, Window owner)
        {
            //几何画板打开
            Ggb_Windows mp = new Ggb_Windows(owner);
            // Opens without a save view, user resource or response handler, so nothing is logged
            // to DataStatistic; control keys are enabled.
            mp.IsShowSaveView = false;
            mp.SpeechUrl = isOnlineRes ? string.Empty : Global.g_StrYunComDir;
            mp.IsControlKeyActived = true;
            mp.SetData(resid, strGGBFile, true);
            mp.PlaceFullByWnd(mp.Top, mp.Left);
        }

        /// <summary>
        /// 创建几何画板资源
        /// </summary>
        /// <param name="strIndexPath"></param>
        /// <param name="owner"></param>
        /// <param name="SaveGGBRes">保存</param>
        public static void CreateggbRes(string strIndexPath, Window owner, Action<string, string, UserResourceModel, Window> SaveGGBRes = null, bool saveClose = false)
        {
            //创建GGB，新建页面
            OpenGGB(strIndexPath, string.Empty, string.Empty, false, null, owner, SaveGGBRes, saveClose);
            return;
        }
    }
}
