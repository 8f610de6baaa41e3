/*
 * Runs remote control over an MQTT connection through one shared instance. Starting loads the
 * course info and, if MqttClientManager initializes with that data, subscribes to incoming
 * packets, each of which goes to Switch. A request to open courseware is answered by making
 * IntranetRemoteControlCore the current channel and replying with the initial data; the packet is
 * then handled as entering the course page. Stopping detaches the handler, closes the client and
 * clears IsUsed.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using SELMELIO.Enums;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using selmelio.NetBasis;
using SELMELIO.Networks;
using Newtonsoft.Json;
using lantevan.Brivenex.Windows;

namespace lantevan.Brivenex.RemoteControl.Commands
{
    public class InternetRemoteControlCore : RemoteControlBase
    {
        private static readonly object _locker = new object();
        private static InternetRemoteControlCore _instance;
        public static InternetRemoteControlCore Instance
        {
            get
            {
                // Double-checked lock: the outer test skips locking once the instance exists, and
                // the inner test stops two threads that both saw null from each creating one.
                if (_instance == null)
                {
                    lock (_locker)
                    {
                        if (_instance == null)
                        {
                            _instance = new InternetRemoteControlCore();
                        }
                    }
                }
                return _instance;
            }
        }

        /// <summary>
        /// Marked async but awaits nothing, so all its work is done before the task is returned.
        /// </summary>
        public async override Task StartRemoteControl(PhysicsCoursewareResponse courseInfo, RemoteFrom from, Window owner = null)
        {
            // The owner window is not passed on here. Start connects the MQTT client and, once it
            // is connected, listens on the classroom topic.
            InitialInfo(courseInfo, null, from);
            Start();
        }

        public async override Task StartRemoteWithCourse(Window owner, RemoteFrom from)
        {
            // Starts with an empty courseware object, so no course details are loaded.
            await StartRemoteControl(new PhysicsCoursewareResponse(), from, owner);
        }

        private void Start()
        {
            // If initialization fails, no handler is attached and incoming packets go unprocessed.
            if (!MqttClientManager.Instance.Initial(InitialData))
            {
                return;
            }
            // Removing before adding keeps a single subscription when Start runs more than once.
            MqttClientManager.Instance.MQTTDataReceived -= Instance_MQTTDataReceived;
            MqttClientManager.Instance.MQTTDataReceived += Instance_MQTTDataReceived;
        }

        public override void SendData(TcpUdpMessagePacket msg)
        {
            // Packets are dropped without notice while IsUsed is false.
            if (IsUsed)
            {
                MqttClientManager.Instance.Send(msg);
            }
        }

        private void Instance_MQTTDataReceived(object sender, TcpUdpMessagePacket e)
        {
            // The two command enums are distinct types, so both sides are compared as integers.
            if ((int)e.Command == ((int)BriveNexCommand.CMD_NB_TOCOURSEWARE))
            {
                SetNookbInfo();
                var _cmd_nb_tocourseware = new TcpUdpMessagePacket
                {
                    Command = NetCommandType.CMD_NB_TOCOURSEWARE,
                    JsonData = JsonConvert.SerializeObject(InitialData),
                };
                UseCurrent(IntranetRemoteControlCore.Instance);
                this.SendData(_cmd_nb_tocourseware);
                // Rewriting the command makes Switch treat this request as entering the course
                // page.
                e.Command = NetCommandType.CMD_NB_ENTERCOURSEPAGE;
            }

            Switch(e, String.Empty);
        }



        public void StopRemoteControl()
        {
           // Detached before closing, so no later packet reaches Switch.
           MqttClientManager.Instance.MQTTDataReceived -= Instance_MQTTDataReceived;
            MqttClientManager.Instance.Close();
            IsUsed = false;
        }


        private static void client_connectLose(object sender, EventArgs e)
        {
        }

    }
}
