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
        Default = Navigation | Zoom | Rotation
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
    }
}
