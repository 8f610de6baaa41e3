/*
 * Runs the remote-control session for courseware playback as a lazily created singleton.
 * InitialInfo fills an InitialRemoteData snapshot (local IP, port, login, player URL, course,
 * group and Wi-Fi data), starts a TCP server through NetManager.RemoteControl and attaches three
 * handlers. A client that logs in is sent the serialized snapshot and its user id goes into
 * ConnectedUserInfo; each incoming packet is routed by command to RemoteMediaCommand on the UI
 * thread; when the last user leaves, the remote-driven windows are closed. The two start methods
 * first tear down any earlier session and only start the server when
 * CommonParamter.Instance.IsNeedQrCode is set. StopRemoteControl tells clients the app is closing,
 * detaches the handlers and stops the server, and SendData pushes any command to the clients.
 */
using SELMELIO.Models;
using selmelio.NetBasis;
using SELMELIO.Networks;
using SELMELIO.LedDigital;
using SELMELIO.Logs;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.LantevanUtility;
using SELMELIO.Threading;
using lantevan.Brivenex.Commands;
using lantevan.Brivenex.RemoteControl.Data;
using lantevan.Brivenex.RemoteControl.Windows;
using lantevan.Brivenex.Windows;
using lantevan.sdk.reader.View;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using SELMELIO.Enums;

namespace lantevan.Brivenex.RemoteControl.Commands
{
    public class RemoteControlCore
    {
        private static readonly object _locker = new object();
        private static RemoteControlCore _instance;
        /// <summary>
        /// Double-checked locking: the outer null test avoids taking the lock once the instance
        /// exists, and the inner test stops two threads that both saw null from each creating an
        /// instance.
        /// </summary>
        public static RemoteControlCore Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_locker) {
                        if (_instance == null)
                        {
                            _instance = new RemoteControlCore();
                        }
                    }
                }
                return _instance;
            }
        }
        /// <summary>
        /// Snapshot sent to each client on login; InitialInfo fills it, StopRemoteControl replaces
        /// it with a fresh empty one, and CurrentPage is refreshed on every login.
        /// </summary>
        public InitialRemoteData InitialData { get; set; } = new InitialRemoteData();
        /// <summary>
        /// User ids of connected remotes. A bag accepts duplicates, so the login handler checks
        /// Contains before Add; the disconnect handler closes the remote windows when this becomes
        /// empty.
        /// </summary>
        public ConcurrentBag<string> ConnectedUserInfo { get; set; } = new ConcurrentBag<string>();

        /// <summary>
        /// e.Item1 carries a ReceiveTcpMessage as JSON with the user's id and name; the reply is
        /// TcpCommandAckLogIn holding InitialData. Any exception, including a deserialization
        /// failure, is logged and not rethrown.
        /// </summary>
        private void Instance_TcpConnected(object sender, Tuple<TcpUdpMessagePacket, Action<string>> e)
        {
            try
            {
                var client = sender as Helios.Net.IConnection;
                var receiveMessage = JsonConvert.DeserializeObject<ReceiveTcpMessage>(e.Item1.JsonData);
                LogHelper.Instance.Info("用户[Id:" + receiveMessage.UserId + " Name:" + receiveMessage.UserName + "]加入遥控器 Start");
                // Copies the page currently shown into the snapshot, so a remote joining
                // mid-lesson starts on the right page.
                InitialData.NbAuth.CurrentPage = BriveNexJsCommand.CurrentPage;
                var msg = new TcpUdpMessagePacket() { Command = NetCommandType.TcpCommandAckLogIn, JsonData = JsonConvert.SerializeObject(InitialData) };
                // When the send fails the method returns before recording the user, so the user is
                // not counted and the e.Item2 callback does not run.
                if (!NetManager.RemoteControl.SendTcpData(client, msg)) return;
                if (!ConnectedUserInfo.Contains(receiveMessage.UserId))
                {
                    ConnectedUserInfo.Add(receiveMessage.UserId);
                }
                e.Item2?.Invoke(receiveMessage.UserId);
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("用户状态上线下线回调错误。" + ex);
            }
        }

        /// <summary>
        /// ConcurrentBag has no remove, so the bag is rebuilt without the id. Example: {"a","b"}
        /// minus "b" leaves {"a"} and the windows stay open; a later "a" leaves it empty and the
        /// windows close. Null, empty or unknown ids are ignored.
        /// </summary>
        private void Instance_OnTcpDisconnected(object sender, string userId)
        {
            string userid = userId;
            if(string.IsNullOrEmpty(userid) || !ConnectedUserInfo.Contains(userid))return;
            ConnectedUserInfo = new ConcurrentBag<string>(ConnectedUserInfo.Where(u => u != userid));
            if (ConnectedUserInfo.IsEmpty)
            {
                // BeginInvoke queues the closing on the UI thread without blocking the network
                // thread that raised the event; windows can only be closed from the UI thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    Application.Current.Windows.OfType<PhotoShowsWindow>().FirstOrDefault()?.Close();
                    Application.Current.Windows.OfType<TimerWindow>().FirstOrDefault()?.Close();
                    Application.Current.Windows.OfType<RemoteMaskWindow>().FirstOrDefault()?.Close();
                    Application.Current.Windows.OfType<RemoteRayPenWindow>().FirstOrDefault()?.Close();
                    Application.Current.Windows.OfType<WpfVideoPlayer>().FirstOrDefault()?.Close();
                }));
            }
            LogHelper.Instance.Info("用户[Id:" + userid + " ]离开遥控器 Start");
            LogHelper.Instance.Info("用户[Id:" + userid + " ]离开遥控器 End");
        }

        /// <summary>
        /// Routes a packet by its command. Each branch uses Dispatcher.Invoke, so this thread waits
        /// until the UI work finishes. Commands matching no branch are ignored.
        /// </summary>
        private void Instance_TcpDataReceived(object sender, TcpUdpMessagePacket e)
        {
            if (e.Command == NetCommandType.TcpCommandDby)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => RemoteMediaCommand.ShowCompareImage(e.JsonData, e.RawData)));
            }
            else if (e.Command == NetCommandType.TcpCommandRotateTo)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => RemoteMediaCommand.ScaleCompareImageRotate(e.JsonData)));
            }
            else if (e.Command == NetCommandType.TcpCommandRotate)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => RemoteMediaCommand.RotateCompareImage(e.JsonData)));
            }
            else if (e.Command == NetCommandType.TcpCommandSelectPictureIndex)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => RemoteMediaCommand.SelectCompareImage(e.JsonData)));
            }
            else if (e.Command == NetCommandType.TcpCommandPreviewImg)
            {
                Application.Current.Dispatcher.Invoke(new Action(RemoteMediaCommand.ViewedCompareImage));
            }
            else if (e.Command == NetCommandType.TcpCommandClientResetPanInkInteractive)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => RemoteMediaCommand.DrawInkCompareImage(e.JsonData)));
            }
            else if (e.Command == NetCommandType.TcpCommandClearImageInk)
            {
                Application.Current.Dispatcher.Invoke(new Action(RemoteMediaCommand.CleanInkCompareImage));
            }
            else if (e.Command == NetCommandType.TcpCommandClosePicture)
            {
                Application.Current.Dispatcher.Invoke(new Action(RemoteMediaCommand.ExitCompareImage));
            }
            else if (e.Command == NetCommandType.TcpCommandMg)
            {
                // The live video is opened from the IP stored in InitialData, not from anything in
                // the packet.
                Application.Current.Dispatcher.Invoke(new Action(() => RemoteMediaCommand.ShowLiveVideo(InitialData.IP)));
            }
            else if (e.Command == NetCommandType.TcpCommandCameraRotate)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => RemoteMediaCommand.RotateLiveVideo(e.JsonData)));
            }
            else if (e.Command == NetCommandType.TcpCommandCameraPause)
            {
                Application.Current.Dispatcher.Invoke(new Action(RemoteMediaCommand.PauseLiveVideo));
            }
            else if (e.Command == NetCommandType.TcpCommandCameraClose)
            {
                Application.Current.Dispatcher.Invoke(new Action(RemoteMediaCommand.ExitLiveVideo));
            }
            else if (e.Command == NetCommandType.CommandCloseQrcode)
            {
                Application.Current.Dispatcher.Invoke(new Action(RemoteMediaCommand.CloseQrcode));
            }
            else if (e.Command == NetCommandType.TcpCommandTs)
            {     
                Application.Current.Dispatcher.Invoke(new Action(RemoteMediaCommand.ShowTimerWindow));
            }
            else if(e.Command >= NetCommandType.TcpCommandTsStart && e.Command <= NetCommandType.TcpCommandTsZero)
            {     
                Application.Current.Dispatcher.Invoke(new Action(() => RemoteMediaCommand.ControlTimerWindow(e.Command)));
            }
            else if (e.Command >= NetCommandType.ToCourse && e.Command <= NetCommandType.ToNote)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => RemoteMediaCommand.ToCourseOrNoteBook(e.Command)));
            }
            else if (e.Command >= NetCommandType.TcpCommandHl && e.Command <= NetCommandType.TcpCommandCloseHl)
            {     
                Application.Current.Dispatcher.Invoke(new Action(() => RemoteMediaCommand.SplotLight(e.Command, e.JsonData)));
            }
            else if (e.Command >= NetCommandType.TcpCommandRayPenRoam && e.Command <= NetCommandType.TcpCommandCloseRayPen)
            {     
                Application.Current.Dispatcher.Invoke(new Action(() => RemoteMediaCommand.RayPen(e.Command, e.JsonData)));
            }
            else if (e.Command == NetCommandType.TcpCommandMouseRoam)
            {
                Application.Current.Dispatcher.Invoke(new Action(() => RemoteMediaCommand.MouseEvent(e.Command, e.RawData)));
            }
        }
        
        /// <summary>
        /// Address initialization must come first because the IP is read from LocalIPAddress right
        /// after; if it fails nothing else is set and no server starts.
        /// </summary>
        private void InitialInfo(PhysicsCoursewareResponse courseInfo, GroupInfoModel? groupInfo, bool isContainsNb)
        {
            WifiHelper.Instance.Init();
            if (!NetManager.RemoteControl.InitializeNetAddress()) return;
            
            InitialData.IP = NetManager.RemoteControl.LocalIPAddress.ToString();
            InitialData.NbAuth.LoginInfo = BrivenexService.Login();
            InitialData.NbAuth.PlayerUrl = ConstValues.BrivenexResourceUrl + "#" + BrivenexService.PlayerUrl(courseInfo.Id, false) + "&mobile=true";
            InitialData.NbAuth.CourseTitle = courseInfo.Title;
            InitialData.ChaptersInfo = courseInfo.CoursesInfo;
            InitialData.GroupInfo = groupInfo;
            InitialData.NbAuth.Pages = courseInfo.PageNum;
            InitialData.WifiName = WifiHelper.Instance.WifiName;
            InitialData.IsContainsNb = isContainsNb;
            
            var canBind = true;
            // StartTcp returns a success flag and the port in use; the port is stored before the
            // flag is checked.
            var result = NetManager.RemoteControl.StartTcp(22122, canBind);
            InitialData.Port = result.Item2;
            // On failure the server is stopped and the method returns before the handlers are
            // attached.
            if (!result.Item1) { NetManager.RemoteControl.StopTcpServer(); return; }
            
            // Detaching before attaching keeps each handler attached once even if InitialInfo runs
            // again; removing a handler that is not attached does nothing.
            NetManager.RemoteControl.TcpConnected -= Instance_TcpConnected;
            NetManager.RemoteControl.TcpDisconnected -= Instance_OnTcpDisconnected;
            NetManager.RemoteControl.TcpDataReceived -= Instance_TcpDataReceived;
            NetManager.RemoteControl.TcpConnected += Instance_TcpConnected;
            NetManager.RemoteControl.TcpDisconnected += Instance_OnTcpDisconnected;
            NetManager.RemoteControl.TcpDataReceived+= Instance_TcpDataReceived;
        }

        /// <summary>
        /// Unlike StartRemoteControl, the group comes from the caller, PlayerUrl is built with
        /// true, and isContainsNb is passed on to NavigateTo.
        /// </summary>
        public async Task StartRemoteControlOnLantevanClass(PhysicsCoursewareResponse courseInfo,GroupInfoModel? groupInfo,bool isContainsNb = true)
        {
            if (CommonParamter.Instance.IsNeedQrCode)
            {
                await StopRemoteControl();
                // Only a group with a non-empty GroupID is marked non-empty; a null groupInfo
                // reaches InitialInfo as null.
                if (!string.IsNullOrEmpty(groupInfo?.GroupID))
                {
                    groupInfo!.IsEmpty = false;
                }
                InitialInfo(courseInfo, groupInfo, isContainsNb);
            }

            StatisticsCourseWareCommand.StatisticsUsed(courseInfo.Id);
            CefWindow.Instance.NavigateTo(BrivenexService.PlayerUrl(courseInfo.Id, true), courseInfo.CoursesInfo, isContainsNb);
        }
        
        /// <summary>
        /// Wi-Fi is initialized here so the group dialog can show the network name; InitialInfo
        /// initializes it again.
        /// </summary>
        public async Task StartRemoteControl(PhysicsCoursewareResponse courseInfo, bool isContainsNb)
        {
            WifiHelper.Instance.Init();
            if (CommonParamter.Instance.IsNeedQrCode)
            {
                await StopRemoteControl();
            }
            GroupInfoModel? groupInfo = null;
            // For these branches, or without IsAllPower, no dialog is shown and a placeholder
            // group marked non-empty is used.
            if (SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.BeiJiao || SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.BeiJiao_Single || !CommonParamter.Instance.IsAllPower || SdkConstants.PROJECT_BRANCH_TYPE == ProjectBranchEnum.CADALX)
            {
                groupInfo = new GroupInfoModel
                {
                    IsEmpty = false
                };
            }
            else
            {
                var selectGroupWindow = new SelectGroupWindow
                {
                    WifiTb = { Text = "已加入WIFI:" + WifiHelper.Instance.WifiName }
                };
                // Cancelling returns before the server is started and before navigation, although
                // an earlier session has already been stopped.
                if (selectGroupWindow.ShowDialog() != true) return;
            
                groupInfo = selectGroupWindow.Selected;
                groupInfo.IsEmpty = false;
                // Hands the lesson to InteractiveMainWindow and returns, skipping the server
                // start, the usage statistics and the navigation below.
                if (selectGroupWindow.IsStartLantevanClass)
                {
                    InteractiveMainWindow.StartLantevanClass(courseInfo, groupInfo, selectGroupWindow.StudentInfo,selectGroupWindow.IsSharedScreen);
                    return;
                }
            }
            if (CommonParamter.Instance.IsNeedQrCode)
            {
                InitialInfo(courseInfo, groupInfo, isContainsNb);
            }

            StatisticsCourseWareCommand.StatisticsUsed(courseInfo.Id);
            CefWindow.Instance.NavigateTo(BrivenexService.PlayerUrl(courseInfo.Id, false), courseInfo.CoursesInfo, false);
        }

        /// <summary>
        /// InitialData is reset even when no server is running. With clients connected,
        /// TcpCommandAppClose is queued and the method waits 2000 ms to give the queued message
        /// time to go out before the server stops. Exceptions are logged and swallowed, so start
        /// methods awaiting this still go on.
        /// </summary>
        public async Task StopRemoteControl()
        {
            try
            {
                InitialData = new InitialRemoteData();
                if (NetManager.RemoteControl.TcpServer != null && NetManager.RemoteControl.TcpServer.IsActive)
                {
                    if (NetManager.RemoteControl.ConnectedTcpClients != null && !NetManager.RemoteControl.ConnectedTcpClients.IsEmpty)
                    {
                        var msg = new TcpUdpMessagePacket() { Command = NetCommandType.TcpCommandAppClose, JsonData = string.Empty };
                        NetManager.RemoteControl.EnqueueTcpData(msg);
                        await TaskEx.Delay(2000);
                    }
                    NetManager.RemoteControl.TcpDisconnected -= Instance_OnTcpDisconnected;
                    NetManager.RemoteControl.TcpDataReceived -= Instance_TcpDataReceived;
                    NetManager.RemoteControl.TcpConnected -= Instance_TcpConnected;
                    ConnectedUserInfo = new ConcurrentBag<string>();
                    NetManager.RemoteControl.StopTcpServer();
                }
            }
            catch (Exception exception)
            {
                LogHelper.Instance.Error(exception); 
            }
        }
        
        /// <summary>
        /// A null payload becomes empty JsonData, otherwise the object is serialized to JSON; the
        /// packet is queued through EnqueueTcpData, the same path StopRemoteControl uses.
        /// </summary>
        public void SendData(NetCommandType command, object? data = null)
        {
            var msg = new TcpUdpMessagePacket() { Command = command, JsonData = data == null ? string.Empty : JsonConvert.SerializeObject(data) };
            NetManager.RemoteControl.EnqueueTcpData(msg);
        }
    }
}
