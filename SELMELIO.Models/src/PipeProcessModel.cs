/*
 * Bundles the identity and state of a client process: product, app key, version, active user,
 * client id, States value, window handle, process name, organization and group id.
 */
using SELMELIO.Enums;

namespace SELMELIO.Models
{
    public class PipeProcessModel
    {
        public string ProductId { get; set; }
        public string AppKey { get; set; }
        public string ProductVersion { get; set; }
        public string ActiveUser { get; set; }
        public int ClientId { get; set; }
        public States States { get; set; }
        public long WinHandle { get; set; }
        public string ProcessName { get; set; }
        public string Organization { get; set; }
        public string GroupId { get; set; }
    }
}
