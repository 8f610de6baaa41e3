/*
 * Runs the LAN remote control as a lazily created singleton over the TCP server exposed by
 * NetManager.RemoteControl. InitialInfo starts the server and attaches the connect, disconnect and
 * data handlers. A connecting phone gets the current InitialData as its first reply and is then
 * recorded by user id. Received packets are passed to Switch, and when the last recorded user
 * leaves, the playback and overlay windows are closed on the UI thread. StopRemoteControl tells
 * any clients to exit, waits, detaches the handlers, clears the ids and stops the server.
 */
using selmelio.NetBasis;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.Networks;
using SELMELIO.SelvaRa.Paramter;
using SELMELIO.Threading;
using Newtonsoft.Json;
using lantevan.Brivenex.RemoteControl.Data;
using lantevan.Brivenex.RemoteControl.Windows;
using lantevan.sdk.reader.View;
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace lantevan.Brivenex.RemoteControl.Commands
{
    /// <summary>
    /// 局域网遥控器实现
    /// </summary>
    public class IntranetRemoteControlCore : RemoteControlBase
    {
        private static IntranetRemoteControlCore _instance;

        private static readonly object _locker = new object();

        /// <summary>
        /// Double-checked locking: the unlocked null test skips the lock once the instance exists,
        /// and the second test inside the lock stops two threads from both creating one.
        /// </summary>
        public static IntranetRemoteControlCore Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                            _instance = new IntranetRemoteControlCore();
                    }
                }

                return _instance;
            }
        }

        /// <summary>
        /// Holds user ids of phones that got the initial reply. A ConcurrentBag cannot remove one
        /// chosen item, so removal builds a new bag.
        /// </summary>
        public ConcurrentBag<string> ConnectedUserInfo { get; set; } = new ConcurrentBag<string>();

        /// <summary>
        /// Item1 is the packet the phone sent on connecting, and Item2 is an optional callback that
        /// receives the user id.
        /// </summary>
        private void Instance_TcpConnected(object sender, Tuple<TcpUdpMessagePacket, Action<string>> e)
        {
            var con = sender as Helios.Net.IConnection;
            try
            {
                // Bad JSON or a null JsonData throws here and ends in the catch below, which only
                // logs.
                var receiveTcpMsg = JsonConvert.DeserializeObject<ReceiveTcpMessage>(e.Item1.JsonData);
                LogHelper.Instance.Info($"用户[Id:{receiveTcpMsg.UserId} Name:{receiveTcpMsg.UserName}]加入遥控器 Start");
                // Called before InitialData is serialized into the reply on the next line.
                SetNookbInfo();
                var response = new TcpUdpMessagePacket() { Command = NetCommandType.RemoteControlInitial, JsonData = JsonConvert.SerializeObject(InitialData) };
                // The user is recorded and the callback runs only when the reply was actually
                // sent.
                if (NetManager.RemoteControl.SendTcpData(con, response))
                {
                    UseCurrent(InternetRemoteControlCore.Instance);
                    // Skips ids that are already present, so reconnecting with the same id does
                    // not add it twice.
                    if (!ConnectedUserInfo.Contains(receiveTcpMsg.UserId))
                        ConnectedUserInfo.Add(receiveTcpMsg.UserId);
                    e.Item2?.Invoke(receiveTcpMsg.UserId);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Instance.Error("用户状态上线下线回调错误。" + ex);
            }
        }

        private void Instance_OnTcpDisconnected(object sender, string userId)
        {
            // Removes the id of the phone that left; an id that was never recorded returns early.
            if (string.IsNullOrEmpty(userId) || !ConnectedUserInfo.Contains(userId))
                return;
            // For example, a bag of {a, b} with "a" leaving becomes a new bag of {b}.
            ConnectedUserInfo = new ConcurrentBag<string>(ConnectedUserInfo.Where(u => u != userId));
            //当没有人连接时结束播放
            if (ConnectedUserInfo.IsEmpty)
            {
                // Windows belong to the dispatcher thread, so the closing is queued there instead
                // of running on the network event's thread.
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    var photoShowWindow = Application.Current.Windows.OfType<PhotoShowsWindow>()?.FirstOrDefault();
                    photoShowWindow?.Close();

                    var timerWindow = Application.Current.Windows.OfType<SELMELIO.LedDigital.TimerWindow>()?.FirstOrDefault();
                    timerWindow?.Close();

                    var remoteMaskWindow = Application.Current.Windows.OfType<RemoteMaskWindow>()?.FirstOrDefault();
                    remoteMaskWindow?.Close();

                    var remoteRayPenWindow = Application.Current.Windows.OfType<RemoteRayPenWindow>()?.FirstOrDefault();
                    remoteRayPenWindow?.Close();
                    var wpfVideoPlayer = Application.Current.Windows.OfType<WpfVideoPlayer>()?.FirstOrDefault();
                    wpfVideoPlayer?.Close();
                }));
            }
            LogHelper.Instance.Info($"用户[Id:{userId} ]离开遥控器 Start");
            LogHelper.Instance.Info($"用户[Id:{userId} ]离开遥控器 End");
        }

        private void Instance_TcpDataReceived(object sender, selmelio.NetBasis.TcpUdpMessagePacket e)
        {
            // Every packet is dispatched with the IP stored in the current InitialData.
            Switch(e, InitialData.IP);
        }

        protected override void InitialInfo(PhysicsCoursewareResponse courseInfo, GroupInfoModel groupInfo, RemoteFrom from)
        {
            // The base setup runs before the server starts, so the port written next lands in the
            // InitialData it prepared.
            base.InitialInfo(courseInfo, groupInfo, from);
            var launch = true;
            // Port 22122 is requested. Item1 reports success and Item2 gives the port, which is
            // stored even when the start fails.
            var info = NetManager.RemoteControl.StartTcp(22122, launch);
            InitialData.Port = info.Item2;
            // On failure the server is stopped and no handlers are attached.
            if (!info.Item1)
            {
                NetManager.RemoteControl.StopTcpServer();
                return;
            }

            // Removing each handler before adding it keeps one subscription per event when
            // InitialInfo runs more than once.
            NetManager.RemoteControl.TcpConnected -= Instance_TcpConnected;
            NetManager.RemoteControl.TcpDisconnected -= Instance_OnTcpDisconnected;
            NetManager.RemoteControl.TcpDataReceived -= Instance_TcpDataReceived;

            NetManager.RemoteControl.TcpConnected += Instance_TcpConnected;
            NetManager.RemoteControl.TcpDisconnected += Instance_OnTcpDisconnected;
            NetManager.RemoteControl.TcpDataReceived += Instance_TcpDataReceived;
        }

        public async Task StartRemoteControlOnLantevanClass(PhysicsCoursewareResponse courseInfo, GroupInfoModel groupInfo)
        {
            // When IsNeedQrCode is false, the running server is left untouched and only the usage
            // record and navigation happen.
            if (CommonParamter.Instance.IsNeedQrCode)
            {
                await StopRemoteControl();
                // A group with a non-empty GroupID is marked as not empty. A null groupInfo is
                // passed on unchanged.
                if (!string.IsNullOrEmpty(groupInfo?.GroupID))
                    groupInfo.IsEmpty = false;
                InitialInfo(courseInfo, groupInfo, RemoteFrom.Brivenex);
            }
            lantevan.Brivenex.Commands.StatisticsCourseWareCommand.StatisticsUsed(courseInfo.Id);
            lantevan.Brivenex.Windows.CefWindow.Instance.NavigateTo(BrivenexService.PlayerUrl(courseInfo.Id, true), courseInfo.CoursesInfo);
        }

        public override async Task StartRemoteWithCourse(Window owner, RemoteFrom from)
        {
            // A new session starts only when no server exists or it is inactive. The media owner
            // is set in either case.
            if (NetManager.RemoteControl.TcpServer == null || !NetManager.RemoteControl.TcpServer.IsActive)
                await StartRemoteControl(new PhysicsCoursewareResponse(), from, owner);
            RemoteMediaCommand.Onwer = owner;
        }

        public override async Task StartRemoteControl(PhysicsCoursewareResponse courseInfo, RemoteFrom from, Window owner = null)
        {
            // Runs on every start, including when IsNeedQrCode is false.
            WifiHelper.Instance.Init();
            if (CommonParamter.Instance.IsNeedQrCode)
            {
                await StopRemoteControl();
                InitialInfo(courseInfo, null, from);
            }
            // Brivenex sessions play in the CEF window, which then becomes the media owner in
            // place of the passed owner.
            if (from == RemoteFrom.Brivenex)
            {
                lantevan.Brivenex.Commands.StatisticsCourseWareCommand.StatisticsUsed(courseInfo.Id);
                lantevan.Brivenex.Windows.CefWindow.Instance.NavigateTo(BrivenexService.PlayerUrl(courseInfo.Id), courseInfo.CoursesInfo);
                RemoteMediaCommand.Onwer = lantevan.Brivenex.Windows.CefWindow.Instance;
            }
            else
            {
                RemoteMediaCommand.Onwer = owner;
            }
        }

        public async Task StopRemoteControl()
        {
            try
            {
                // InitialData is reset first, even when no server is running.
                InitialData = new InitialRemoteData();
                if (NetManager.RemoteControl.TcpServer != null && NetManager.RemoteControl.TcpServer.IsActive)
                {
                    // The exit notice is queued only when clients are connected. The 2000 ms wait
                    // gives the queue time to deliver it before the server stops.
                    if (NetManager.RemoteControl.ConnectedTcpClients != null && !NetManager.RemoteControl.ConnectedTcpClients.IsEmpty)
                    {
                        TcpUdpMessagePacket msg = new TcpUdpMessagePacket()
                        {
                            Command = NetCommandType.RemoteControlExit,
                            JsonData = string.Empty
                        };
                        NetManager.RemoteControl.EnqueueTcpData(msg, null);
                        await TaskEx.Delay(2000);
                    }

                    // Handlers are detached before the server stops, so they do not run during
                    // shutdown.
                    NetManager.RemoteControl.TcpDisconnected -= Instance_OnTcpDisconnected;
                    NetManager.RemoteControl.TcpDataReceived -= Instance_TcpDataReceived;
                    NetManager.RemoteControl.TcpConnected -= Instance_TcpConnected;
                    ConnectedUserInfo = new ConcurrentBag<string>();
                    NetManager.RemoteControl.StopTcpServer();
                }
            }
            catch (Exception ex)
            {
                // Any failure is logged and not rethrown, so callers awaiting the stop always
                // continue.
                LogHelper.Instance.Error(ex);
            }
        }

        public override void SendData(TcpUdpMessagePacket msg)
        {
            // Packets are silently dropped while IsUsed is false.
            if (!IsUsed)
                return;
            NetManager.RemoteControl.EnqueueTcpData(msg, null);
        }
    }
}
