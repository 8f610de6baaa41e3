using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using lantevan.Brivenex.Commands;
using lantevan.Brivenex.Extensions;
using lantevan.Brivenex.RemoteControl.Data;
using lantevan.Brivenex.RemoteControl.ViewModels;
using lantevan.Brivenex.RemoteControl.Windows;
using lantevan.Brivenex.Windows;
using lantevan.sdk.reader.View;
using Newtonsoft.Json;
using SELMELIO.LedDigital;
using SELMELIO.Networks;
using SELMELIO.WinAPI;
using Application = System.Windows.Application;

namespace lantevan.Brivenex.RemoteControl.Commands
{
    /// <summary>
    /// 遥控动作: what a phone's commands do on this machine (RemoteControlBase.Switch runs them on
    /// the UI thread): show and mark photos side by side, play its live camera, run the timer, move
    /// between the courseware and the desktop, spotlight and laser pointer, mouse and keys, and
    /// turn the courseware's pages and pen.
    /// </summary>
    public static class RemoteMediaCommand
    {
        /// <summary>
        /// 遥控所属窗口: the window the remote acts for (the player, or the window that started it).
        /// </summary>
        public static Window Onwer { get; set; }

        /// <summary>
        /// 实时视频地址: the stream the phone pushes its camera to on this machine.
        /// </summary>
        public const string LIVE_VIDEO_URL_FORMAT = "rtsp://{0}:8554/live";

        #region 照片对比

        /// <summary>
        /// A picture sent with the packet (raw bytes) takes its place on the board.
        /// </summary>
        public static void ShowCompareImage(string json, byte[] rawData)
        {
            if (rawData == null || rawData.Length == 0) return;
            var data = Read<RomteCompareData>(json);
            var file = PhotoFile(data.Index);
            File.WriteAllBytes(file, rawData);
            ShowPhoto(data.Index, file);
        }

        /// <summary>
        /// A picture sent by its address takes its place on the board.
        /// </summary>
        public static void ShowCompareImage(string json)
        {
            var data = Read<RomteCompareData>(json);
            if (string.IsNullOrEmpty(data.Url)) return;
            var file = PhotoFile(data.Index);
            HttpHelper.Download(data.Url, file);
            ShowPhoto(data.Index, file);
        }

        public static void ScaleCompareImageRotate(string json)
        {
            var data = Read<RomteCompareData>(json);
            var silder = PhotoWindow()?.FindSilder(data.Index);
            if (silder == null) return;
            silder.RotateTo(data.Angle);
            silder.ZoomTo(data.Scale, data.X, data.Y, data.Width, data.Height);
        }

        public static void RotateCompareImage(string json)
        {
            var data = Read<RomteCompareData>(json);
            PhotoWindow()?.FindSilder(data.Index)?.Rotate(data.Angle);
        }

        public static void SelectCompareImage(string json)
        {
            var data = Read<RomteCompareData>(json);
            PhotoWindow()?.ViewModel.BoardViewModel.Select(data.Indexes);
        }

        /// <summary>
        /// The shown pictures go back to viewing (pan and zoom) from marking.
        /// </summary>
        public static void ViewedCompareImage()
        {
            var window = PhotoWindow();
            if (window == null) return;
            foreach (var item in window.ViewModel.BoardViewModel.ShowSilders)
            {
                window.FindSilder(item.Index)?.ViewPictureMode();
            }
        }

        /// <summary>
        /// A stroke drawn on the phone over its picture (its size width x height) is drawn on the
        /// same picture here.
        /// </summary>
        public static void DrawInkCompareImage(string json)
        {
            var data = Read<RomteCompareData>(json);
            var silder = PhotoWindow()?.FindSilder(data.Index);
            if (silder == null || data.Points.Count == 0 || data.Width <= 0 || data.Height <= 0) return;
            var xRatio = silder.MainInk.ActualWidth / data.Width;
            var yRatio = silder.MainInk.ActualHeight / data.Height;
            var points = new StylusPointCollection(data.Points.Select(p => new StylusPoint(p.X * xRatio, p.Y * yRatio)));
            var attributes = new DrawingAttributes { Color = PhotoSilderViewModel.STROKE_COLOR, Width = 6, Height = 6 };
            silder.MainInk.Strokes.Add(new Stroke(points, attributes));
        }

        public static void CleanInkCompareImage()
        {
            var window = PhotoWindow();
            if (window == null) return;
            foreach (var item in window.ViewModel.BoardViewModel.ShowSilders)
            {
                window.FindSilder(item.Index)?.MainInk.Strokes.Clear();
            }
        }

        public static void ExitCompareImage()
        {
            PhotoWindow()?.Close();
        }

        private static PhotoShowsWindow PhotoWindow()
        {
            return Application.Current.Windows.OfType<PhotoShowsWindow>().FirstOrDefault();
        }

        private static void ShowPhoto(int index, string file)
        {
            var window = PhotoWindow() ?? new PhotoShowsWindow { Owner = Onwer };
            window.ViewModel.CreateOrReplace(index, file);
            window.ChangePhotoShowsState(WindowState.Maximized);
        }

        private static string PhotoFile(int index)
        {
            var folder = Path.Combine(Path.GetTempPath(), "RemotePhotos");
            Directory.CreateDirectory(folder);
            return Path.Combine(folder, $"{InitialRemoteData.ClassRoomId}_{index}_{DateTime.Now.Ticks}.jpg");
        }

        #endregion

        #region 实时视频

        public static void ShowLiveVideo(string ip)
        {
            ExitLiveVideo();
            var player = new WpfVideoPlayer(string.Format(LIVE_VIDEO_URL_FORMAT, ip), "实时视频") { IsLivePlayer = true, Owner = Onwer };
            player.Show();
            player.RtspPlay();
        }

        public static void RotateLiveVideo(string json)
        {
            var player = LivePlayer();
            if (player == null) return;
            player.VideoRotate = Read<RomteVideoData>(json).Rotate;
            if (player.Content is FrameworkElement content)
            {
                content.LayoutTransform = new RotateTransform(player.VideoRotate);
            }
        }

        /// <summary>
        /// Pauses the live video, or plays it again.
        /// </summary>
        public static void PauseLiveVideo()
        {
            LivePlayer()?.btnPlay_Click(null, null);
        }

        public static void ExitLiveVideo()
        {
            var player = LivePlayer();
            player?.StopPlayMedia();
            player?.Close();
        }

        private static WpfVideoPlayer LivePlayer()
        {
            return Application.Current.Windows.OfType<WpfVideoPlayer>().FirstOrDefault(p => p.IsLivePlayer);
        }

        #endregion

        public static void CloseQrcode()
        {
            Application.Current.Windows.OfType<RemoteControlQrWindow>().ToList().ForEach(p => p.Close());
        }

        #region 计时器

        public static void ShowTimerWindow()
        {
            if (Timer() != null) return;
            new TimerWindow { Owner = Onwer, Topmost = true }.Show();
        }

        /// <summary>
        /// CMD_ATHLETIC_RESUME starts (or pauses) the timer; CMD_ATHLETIC_STOP sets it back to zero.
        /// </summary>
        public static void ControlTimerWindow(NetCommandType command)
        {
            var timer = Timer();
            if (timer == null) return;
            if (command == TcpUdpCommand.CMD_ATHLETIC_RESUME)
            {
                timer.ledTimer.btn_start_Click(null, null);
            }
            else if (command == TcpUdpCommand.CMD_ATHLETIC_STOP)
            {
                timer.ledTimer.btn_reset_Click(null, null);
            }
        }

        private static TimerWindow Timer()
        {
            return Application.Current.Windows.OfType<TimerWindow>().FirstOrDefault();
        }

        #endregion

        /// <summary>
        /// CMD_ANIMATION_RETURN brings the courseware back; CMD_ANIMATION_DETAIL sets it aside
        /// (minimised) for the desktop and its notes.
        /// </summary>
        public static void ToCourseOrNoteBook(NetCommandType command)
        {
            if (Onwer == null) return;
            if (command == TcpUdpCommand.CMD_ANIMATION_RETURN)
            {
                Onwer.WindowState = WindowState.Maximized;
                Onwer.Activate();
            }
            else if (command == TcpUdpCommand.CMD_ANIMATION_DETAIL)
            {
                Onwer.WindowState = WindowState.Minimized;
            }
        }

        /// <summary>
        /// 聚光灯: the screen is masked but for the region the phone marks; off closes the mask.
        /// </summary>
        public static void SplotLight(NetCommandType command, string json)
        {
            var mask = Application.Current.Windows.OfType<RemoteMaskWindow>().FirstOrDefault();
            if (command == TcpUdpCommand.CMD_ANIMATION_SPOTLIGHT_RECTANGLE_OFF)
            {
                mask?.Close();
                return;
            }
            if (mask == null)
            {
                mask = new RemoteMaskWindow();
                mask.Show();
            }
            mask.HilightRegion(Read<RomteSpotLightData>(json));
        }

        /// <summary>
        /// 激光笔: the pointer follows the phone's stroke; exit closes it.
        /// </summary>
        public static void RayPen(NetCommandType command, string json)
        {
            var pen = Application.Current.Windows.OfType<RemoteRayPenWindow>().FirstOrDefault();
            if (command == TcpUdpCommand.CMD_RAY_PEN_EXIT)
            {
                pen?.Close();
                return;
            }
            if (pen == null)
            {
                pen = new RemoteRayPenWindow();
                pen.Show();
            }
            pen.Go(Read<RayPenData>(json));
        }

        /// <summary>
        /// 鼠标: the packet's raw bytes are the position on the phone's pad and the pad's size
        /// (x, y, width, height, four little-endian ints) and the action (a byte: 0 move, 1 left
        /// down, 2 left up, 3 click, 4 right click), mapped onto the primary screen.
        /// </summary>
        public static void MouseEvent(NetCommandType command, byte[] rawData)
        {
            if (rawData == null || rawData.Length < 17) return;
            var x = BitConverter.ToInt32(rawData, 0);
            var y = BitConverter.ToInt32(rawData, 4);
            var width = BitConverter.ToInt32(rawData, 8);
            var height = BitConverter.ToInt32(rawData, 12);
            if (width <= 0 || height <= 0) return;
            var screen = Screen.PrimaryScreen.Bounds;
            WinApi.SetCursorPos(screen.Left + x * screen.Width / width, screen.Top + y * screen.Height / height);
            switch (rawData[16])
            {
                case 1:
                    WinApi.mouse_event(WinApi.MOUSEEVENTF_LEFTDOWN, 0, 0, 0, IntPtr.Zero);
                    break;
                case 2:
                    WinApi.mouse_event(WinApi.MOUSEEVENTF_LEFTUP, 0, 0, 0, IntPtr.Zero);
                    break;
                case 3:
                    WinApi.mouse_event(WinApi.MOUSEEVENTF_LEFTDOWN | WinApi.MOUSEEVENTF_LEFTUP, 0, 0, 0, IntPtr.Zero);
                    break;
                case 4:
                    WinApi.mouse_event(WinApi.MOUSEEVENTF_RIGHTDOWN | WinApi.MOUSEEVENTF_RIGHTUP, 0, 0, 0, IntPtr.Zero);
                    break;
            }
        }

        /// <summary>
        /// A key press (down and up) for the window in front.
        /// </summary>
        public static void KeyEvent(Keys key)
        {
            WinApi.keybd_event((byte)key, 0, 0, IntPtr.Zero);
            WinApi.keybd_event((byte)key, 0, WinApi.KEYEVENTF_KEYUP, IntPtr.Zero);
        }

        #region 课件播放

        /// <summary>
        /// The player turns back or on a step, or goes to a page and step (RomteBrivenexPageData).
        /// </summary>
        public static void BrivenexSilder(NetCommandType command, string json)
        {
            if (command == TcpUdpCommand.CMD_REMOTE_BRIVENEX_PREV)
            {
                RunPlayerJs("window.winSlide('prev')");
            }
            else if (command == TcpUdpCommand.CMD_REMOTE_BRIVENEX_NEXT)
            {
                RunPlayerJs("window.winSlide('next')");
            }
            else if (command == TcpUdpCommand.CMD_REMOTE_BRIVENEX_GOTO)
            {
                var data = Read<RomteBrivenexPageData>(json);
                RunPlayerJs($"window.winSlideTo({data.Page.ToInt()},{data.Step.ToInt()})");
            }
        }

        /// <summary>
        /// Tells the phones which page and step the player is on.
        /// </summary>
        public static void NotifyCurrentSilder()
        {
            var state = BriveNexJsCommand.CurrentPageState.State;
            ExecuteRemoteCommand.Send(NetCommandType.RequestStatusBrivenexPage, new RomteBrivenexPageData
            {
                Info = JsonConvert.SerializeObject(new SendNbCurrentPageModel { State = state }),
                Step = state.Indexf.ToString(),
                Page = state.Indexh.ToString(),
            });
        }

        /// <summary>
        /// The phone's pen is opened or closed on the player.
        /// </summary>
        public static void BriveNexPenState(string json)
        {
            RunPlayerJs($"window.winOpenBrush('{Escape(json)}')");
        }

        /// <summary>
        /// A stroke of the phone's pen is drawn on the player.
        /// </summary>
        public static void BriveNexPenLocus(string json)
        {
            RunPlayerJs($"window.winSetPenData('{Escape(json)}')");
        }

        private static void RunPlayerJs(string script)
        {
            CefWindow.Instance.cefBrowser?.Browser?.GetMainFrame()?.ExecuteJavaScript(script, null, 0);
        }

        private static string Escape(string value)
        {
            return value?.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\r", "\\r").Replace("\n", "\\n");
        }

        #endregion

        private static T Read<T>(string json) where T : new()
        {
            return (string.IsNullOrEmpty(json) ? default(T) : JsonConvert.DeserializeObject<T>(json)) ?? new T();
        }
    }
}
