/*
 * A small user control that acts as a resize handle. Setting PosionType stores the position and
 * picks a matching resize cursor: corners get diagonal arrows and edge midpoints get straight
 * ones. ControlPoint stores a point and has no behavior attached here. Two static handler fields,
 * together with ChildrenDragMoveEventArgs (which carries a drag offset vector), let code outside
 * the control signal handle moves and child drags.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SELMELIO.SpotLightLib.SpotLight.Enums;

namespace SELMELIO.SpotLightLib.SpotLight.UserControls
{
    /// <summary>
    /// PointControl.xaml 的交互逻辑
    /// </summary>
    public partial class PointControl : UserControl
    {
        private PointControlPosionEnum posionType;

        public PointControl()
        {
            InitializeComponent();
        }

        public Point ControlPoint { get; set; }

        public PointControlPosionEnum PosionType
        {
            get => posionType;
            set
            {
                posionType = value;
                // Opposite corners share a cursor: top-left and bottom-right use NW–SE, while
                // top-right and bottom-left use NE–SW. A value outside the eight cases is stored
                // but leaves the cursor unchanged.
                switch (posionType)
                {
                    case PointControlPosionEnum.LeftTopCorner:
                        Cursor = Cursors.SizeNWSE;
                        break;
                    case PointControlPosionEnum.TopMiddle:
                        Cursor = Cursors.SizeNS;
                        break;
                    case PointControlPosionEnum.RightTopCorner:
                        Cursor = Cursors.SizeNESW;
                        break;
                    case PointControlPosionEnum.RightMiddle:
                        Cursor = Cursors.SizeWE;
                        break;
                    case PointControlPosionEnum.RightBottomCorner:
                        Cursor = Cursors.SizeNWSE;
                        break;
                    case PointControlPosionEnum.BottomMiddle:
                        Cursor = Cursors.SizeNS;
                        break;
                    case PointControlPosionEnum.LeftBottomCorner:
                        Cursor = Cursors.SizeNESW;
                        break;
                    case PointControlPosionEnum.LeftMiddle:
                        Cursor = Cursors.SizeWE;
                        break;
                }
            }
        }

        /// <summary>
        /// These are static fields rather than events, so a single handler is shared by every
        /// PointControl and any code may invoke it. Assigning with = replaces earlier handlers.
        /// </summary>
        public static EventHandler<MouseEventArgs> WhenPointControlMovedHandler;
        public static EventHandler<ChildrenDragMoveEventArgs> WhenChildrenDragMoveEventArgsMovedHandler;
    }

    public class ChildrenDragMoveEventArgs:EventArgs
    {
        public Vector OffsetVector { get; set; }

        public ChildrenDragMoveEventArgs(Vector offsetVector)
        {
            this.OffsetVector = offsetVector;
        }

    }
}
