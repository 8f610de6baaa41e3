using System;

namespace SELMELIO.Models.Interface
{
    /// <summary>
    /// 播放器特性
    /// </summary>
    [Flags]
    public enum PlayerFeatures
    {
        /// <summary>
        /// Values are powers of two so features combine with bitwise OR, for example Navigation |
        /// Zoom = 3.
        /// </summary>
        None = 0,
        Navigation = 1,
        Zoom = 2,
        Rotation = 4,
        BookOperation = 8,

        /// <summary>
        /// The players' usual toolbar: page navigation, zoom and rotation.
        /// </summary>
        Default = Navigation | Zoom | Rotation,

        // The reader's player toolbar (lantevan.sdk.reader's ToolbarDataModel and PlayerWinManager): its buttons.
        Prv = 16,
        Next = 32,
        PREV_NEXT = Prv | Next,
        ROTATE = Rotation,
        ZOOM = Zoom,
        FULL_IMAGE = 64,
        Close = 128,
        Forward = 256,
        Mirror = 512,
        Magnifier = 1024,
        PlayControl = 2048,
        /// <summary>The toolbar's teaching tools (pen, spotlight) with no power to use them.</summary>
        NoPower = 4096,
        /// <summary>Previous and next shown but both disabled.</summary>
        SetBtnBothDisabled = 8192,
        AudioTool = 16384,
        Teacher = 32768,
        DefaultWithTeacher = Default | Teacher | AudioTool,
        DefaultWithoutAudioTool = Default | Teacher
    }

    /// <summary>
    /// Values are implicit ordinals from Close = 0, so inserting a member shifts every later
    /// number.
    /// </summary>
    public enum PlayerCommand
    {
        Close,
        Minimize,
        ZoomIn,
        ZoomOut,
        RotationLeft,
        RotationRight,
        Previous,
        Next,
        BookOperation,
        MaskDrag,

        // The commands of the reader's player toolbar (lantevan.sdk.reader's PlayerWinManager).
        AnticlockwiseRotate90,
        ClockwiseRotate90,
        BOOK_OPERATION,
        CLOSE_AND_NEXT,
        NEXT,
        PRE,
        NextPage,
        PreviousPage,
        ROTATE_LEFT,
        ROTATE_RIGHT,
        ZOOM_IN,
        ZOOM_OUT,
        ResCloseAll,
        ResPlayNext,
        ResPlayPrevious,
        SwitchModule,
        Execute
    }
}
