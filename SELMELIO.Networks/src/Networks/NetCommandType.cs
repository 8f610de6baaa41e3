namespace SELMELIO.Networks
{
    /// <summary>
    /// 网络命令: the command field of a packet header (2 bytes). Groups that receivers test by range
    /// (TcpCommandTsStart..TcpCommandTsZero, ToCourse..ToNote, TcpCommandHl..TcpCommandCloseHl,
    /// TcpCommandRayPenRoam..TcpCommandCloseRayPen) keep their members together.
    /// </summary>
    public enum NetCommandType : short
    {
        /// <summary>
        /// Values count from 0 in declaration order, so Discovery is 1 and TcpCommandAckLogIn 2.
        /// Inserting or moving a member renumbers every later one on the wire.
        /// </summary>
        None = 0,
        Discovery,

        TcpCommandAckLogIn,
        TcpCommandAppClose,

        TcpCommandDby,
        TcpCommandRotateTo,
        TcpCommandRotate,
        TcpCommandSelectPictureIndex,
        TcpCommandPreviewImg,
        TcpCommandClientResetPanInkInteractive,
        TcpCommandClearImageInk,
        TcpCommandClosePicture,

        TcpCommandMg,
        TcpCommandCameraRotate,
        TcpCommandCameraPause,
        TcpCommandCameraClose,
        CommandCloseQrcode,

        TcpCommandTs,
        /// <summary>
        /// TcpCommandTs lies just before this range and is not part of it.
        /// </summary>
        TcpCommandTsStart,
        TcpCommandTsZero,

        ToCourse,
        ToNote,

        TcpCommandHl,
        TcpCommandCloseHl,

        TcpCommandRayPenRoam,
        TcpCommandCloseRayPen,

        TcpCommandMouseRoam,

        LastPage,
        ShowPhotoShowsBoard,
        ClosePhotoShowsBoard,
        RequestStatusBrivenexPage,
        BrivenexPenContent,
        BrivenexPenOpenOrClose,
        RemoteControlInitial,
        RemoteControlExit,
        CMD_NB_TOCOURSEWARE,
        CMD_NB_ENTERCOURSEPAGE
    }
}
