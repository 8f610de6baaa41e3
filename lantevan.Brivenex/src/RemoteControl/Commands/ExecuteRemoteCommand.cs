/*
 * Fans remote-control operations out to both the intranet and the internet controller singletons.
 * Send serializes an optional payload once and hands the same packet to both. StartRemoteControl
 * starts the intranet side first and seeds the internet side with the intranet side's InitialData.
 * It then starts the internet side and copies that side's resulting InitialData back, so both
 * singletons end up holding one object. A QR window follows unless the session comes from
 * Brivenex. StopRemoteControl awaits the intranet stop before stopping the internet side.
 */
using selmelio.NetBasis;
using SELMELIO.Models;
using SELMELIO.Networks;
using Newtonsoft.Json;
using lantevan.Brivenex.RemoteControl.ViewModels;
using lantevan.Brivenex.RemoteControl.Windows;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace lantevan.Brivenex.RemoteControl.Commands
{
    public class ExecuteRemoteCommand
    {
        public static void Send(NetCommandType command, object data = null)
        {
            // A null payload becomes an empty JsonData string, not the JSON text "null".
            var msg = new TcpUdpMessagePacket()
            {
                Command = command,
                JsonData = data == null ? string.Empty : JsonConvert.SerializeObject(data)
            };

            InternetRemoteControlCore.Instance.SendData(msg);
            IntranetRemoteControlCore.Instance.SendData(msg);
        }

        public static async Task StartRemoteControl(PhysicsCoursewareResponse courseInfo, RemoteFrom from, Window owner = null)
        {
            await IntranetRemoteControlCore.Instance.StartRemoteControl(courseInfo, from, owner);
            // The internet start must see what the intranet start produced, so the intranet call
            // is awaited first.
            InternetRemoteControlCore.Instance.InitialData = IntranetRemoteControlCore.Instance.InitialData;
            await InternetRemoteControlCore.Instance.StartRemoteControl(courseInfo, from, owner);
            var info = InternetRemoteControlCore.Instance.InitialData;
            // After this line both singletons reference the same InitialData instance that the
            // internet start left behind.
            InternetRemoteControlCore.Instance.InitialData = IntranetRemoteControlCore.Instance.InitialData = info;
            // Brivenex sessions open the player instead, so no QR window is shown for them.
            if (from != RemoteFrom.Brivenex)
                ShowQrcode(owner);
        }

        /// <summary>
        /// 展示二维码窗体
        /// </summary>
        /// <param name="owner"></param>
        public static void ShowQrcode(Window owner = null)
        {
            // Only one QR window may exist; if one is already open, it is left as it is and its
            // code is not regenerated.
            var hasShow = Application.Current.Windows.OfType<RemoteControlQrWindow>().FirstOrDefault();
            if (hasShow != null)
                return;

            var qrWindow = new RemoteControlQrWindow() { Topmost = false, Owner = owner };
            var qrViewModel = new RemoteControlQrViewModel();
            qrWindow.DataContext = qrViewModel;
            // The QR content comes from the internet core's InitialData, which StartRemoteControl
            // has just made shared with the intranet core.
            qrViewModel.GenericQrCode(InternetRemoteControlCore.Instance.InitialData);
            qrWindow.Show();
        }

        public static async Task StartRemoteWithCourse(Window owner, RemoteFrom from)
        {
            // Starts with an empty course response instead of a real course.
            await StartRemoteControl(new PhysicsCoursewareResponse(), from, owner);
        }

        public static async Task StopRemoteControl()
        {
            await IntranetRemoteControlCore.Instance.StopRemoteControl();
            // Called only after the intranet stop has finished.
            InternetRemoteControlCore.Instance.StopRemoteControl();
        }
    }
}
