/*
 * String constants for the messages of the module named by MODULE_ID. The CMD2SERVER prefix marks
 * commands sent to the server, and the CMD2CLIENT prefix marks commands sent to the client.
 */
namespace SELMELIO.Models
{
    public class LantevanClassCommand
    {
        public const string MODULE_ID = "LantevanClass";

        public const string CMD2SERVER_START = "start";
        public const string CMD2SERVER_SUCCESS = "success";
        public const string CMD2SERVER_STOP = "stop";
        public const string CMD2SERVER_FAIL = "fail";

        public const string CMD2CLIENT_PING = "ping";
        public const string CMD2CLIENT_DATA = "data";
        public const string CMD2CLIENT_EXIT = "exit";
        public const string CMD2CLIENT_CHAPTERS_INFO = "chaptersinfo";
        public const string CMD2CLIENT_UPLOAD_OSS = "uploadoss";

        /// <summary>
        /// These are more client-bound commands, kept apart from the group above.
        /// </summary>
        public const string CMD2CLIENT_OPEN_CHINESECARD = "openchinesecard";
        public const string CMD2CLIENT_COURSEWRE_PLAYER_CLOSED = "courseplayerclosed";
    }
}
