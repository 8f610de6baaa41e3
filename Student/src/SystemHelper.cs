using System.Diagnostics;
using System.Linq;
using System.Net.NetworkInformation;
using System.Reflection;
using Student.Entity;

namespace Student
{
    public class SystemHelper
    {
        /// <summary>
        /// What the web pages and the QR sign-in are told of the client (Analyse-Agent): a PC
        /// student client, this machine's network address as its id, the system and the version.
        /// </summary>
        public static Agent Agent
        {
            get
            {
                Assembly program = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();
                NetworkInterface nic = NetworkInterface.GetAllNetworkInterfaces()
                    .FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length > 0);
                return new Agent
                {
                    ClientType = "pc",
                    ClientID = nic?.GetPhysicalAddress().ToString(),
                    Os = System.Environment.OSVersion.VersionString,
                    EquipmentType = "PC",
                    AppVersion = FileVersionInfo.GetVersionInfo(program.Location).ProductVersion,
                    NetworkType = nic?.NetworkInterfaceType.ToString(),
                    Platform = "学生端",
                    ProductName = program.GetName().Name
                };
            }
        }
    }
}
