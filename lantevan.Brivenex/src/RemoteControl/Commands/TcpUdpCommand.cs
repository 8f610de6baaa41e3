using SELMELIO.Networks;

namespace lantevan.Brivenex.RemoteControl.Commands
{
    /// <summary>
    /// 遥控命令: the commands a phone sends, as the packet's NetCommandType. Those the older
    /// controller (RemoteControlCore) already handled keep its commands; the groups that Switch
    /// tests by range keep their members together. The others follow NetCommandType's values.
    /// </summary>
    public static class TcpUdpCommand
    {
        // 对比图片
        public const NetCommandType CMD_Compare_Show = NetCommandType.TcpCommandDby;
        public const NetCommandType CMD_Compare_Scale_Rotate = NetCommandType.TcpCommandRotateTo;
        public const NetCommandType CMD_Compare_Rotate = NetCommandType.TcpCommandRotate;
        public const NetCommandType CMD_Compare_Select = NetCommandType.TcpCommandSelectPictureIndex;
        public const NetCommandType CMD_Compare_Marking = NetCommandType.TcpCommandPreviewImg;
        public const NetCommandType CMD_Compare_Draw_Ink = NetCommandType.TcpCommandClientResetPanInkInteractive;
        public const NetCommandType CMD_Compare_Clean_Ink = NetCommandType.TcpCommandClearImageInk;
        public const NetCommandType CMD_Compare_Hide = NetCommandType.TcpCommandClosePicture;
        public const NetCommandType CMD_Compare_Show_Json = (NetCommandType)100;

        // 实时视频
        public const NetCommandType CMD_Live_Video = NetCommandType.TcpCommandMg;
        public const NetCommandType CMD_Live_Orientation = NetCommandType.TcpCommandCameraRotate;
        public const NetCommandType CMD_Live_Pause = NetCommandType.TcpCommandCameraPause;
        public const NetCommandType CMD_Live_Exit = NetCommandType.TcpCommandCameraClose;
        public const NetCommandType CMD_Live_CloseQrcode = NetCommandType.CommandCloseQrcode;

        // 计时器: START opens it, RESUME..STOP control it
        public const NetCommandType CMD_ATHLETIC_START = NetCommandType.TcpCommandTs;
        public const NetCommandType CMD_ATHLETIC_RESUME = NetCommandType.TcpCommandTsStart;
        public const NetCommandType CMD_ATHLETIC_STOP = NetCommandType.TcpCommandTsZero;

        // 课件/笔记切换
        public const NetCommandType CMD_ANIMATION_RETURN = NetCommandType.ToCourse;
        public const NetCommandType CMD_ANIMATION_DETAIL = NetCommandType.ToNote;

        // 聚光灯
        public const NetCommandType CMD_ANIMATION_SPOTLIGHT = NetCommandType.TcpCommandHl;
        public const NetCommandType CMD_ANIMATION_SPOTLIGHT_RECTANGLE_OFF = NetCommandType.TcpCommandCloseHl;

        // 激光笔
        public const NetCommandType CMD_RAY_PEN_BEGIN = NetCommandType.TcpCommandRayPenRoam;
        public const NetCommandType CMD_RAY_PEN_EXIT = NetCommandType.TcpCommandCloseRayPen;

        // 鼠标、按键
        public const NetCommandType CMD_MOUSE_EVENT = NetCommandType.TcpCommandMouseRoam;
        public const NetCommandType CMD_KEY_BACKWARD = (NetCommandType)101;
        public const NetCommandType CMD_KEY_FORWARD = (NetCommandType)102;

        // 课件播放
        public const NetCommandType CMD_REMOTE_BRIVENEX_PREV = (NetCommandType)103;
        public const NetCommandType CMD_REMOTE_BRIVENEX_NEXT = (NetCommandType)104;
        public const NetCommandType CMD_REMOTE_BRIVENEX_GOTO = (NetCommandType)105;
        public const NetCommandType CMD_REMOTE_BRIVENEX_CURRENT = (NetCommandType)106;
        public const NetCommandType CMD_REMOTE_BRIVENEX_PEN_INFO = (NetCommandType)107;
        public const NetCommandType CMD_REMOTE_BRIVENEX_PEN_LOCUS = (NetCommandType)108;
    }
}
