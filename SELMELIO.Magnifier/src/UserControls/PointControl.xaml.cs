/*
 * Defines a handle control for one of eight edge or corner positions. Setting PosionType stores
 * the position and picks a matching resize cursor. ControlPoint and ElementId are plain stored
 * values with no behaviour attached. The two static handlers are fields shared by every instance;
 * other code assigns and invokes them.
 */
using SELMELIO.SpotLightLib.SpotLight.UserControls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using SELMELIO.SpotLightLib.SpotLight.Enums;

namespace SELMELIO.Magnifier.SpotLight.UserControls
{
    /// <summary>
    /// 聚焦控件
    /// </summary>
    public partial class PointControl : UserControl
    {
        #region Events

        /// <summary>
        /// 当移动时执行
        /// </summary>
        public static EventHandler<MouseEventArgs> WhenPointControlMovedHandler;

        /// <summary>
        /// Being a static field, it is null until assigned, and a plain assignment replaces any
        /// handler already held rather than adding to it.
        /// </summary>
        public static EventHandler<ChildrenDragMoveEventArgs> WhenChildrenDragMoveEventArgsMovedHandler;

        #endregion

        #region Properties

        public string ElementId { get; set; }

        /// <summary>
        /// 控制点
        /// </summary>
        public Point ControlPoint { get; set; }

        private PointControlPosionEnum posionType;
        /// <summary>
        /// 控制点位置类型
        /// </summary>
        public PointControlPosionEnum PosionType
        {
            get
            {
                return posionType;
            }
            set
            {
                // Stored before the switch so the getter returns the new value even when the
                // default branch leaves the cursor alone.
                posionType = value;
                // Corners on the same diagonal share a cursor: LeftTopCorner and RightBottomCorner
                // get SizeNWSE, while RightTopCorner and LeftBottomCorner get SizeNESW. Top and
                // bottom middles get SizeNS, and left and right middles get SizeWE.
                switch (posionType)
                {
                    case PointControlPosionEnum.LeftTopCorner:
                        this.Cursor = Cursors.SizeNWSE;
                        break;
                    case PointControlPosionEnum.TopMiddle:
                        this.Cursor = Cursors.SizeNS;
                        break;
                    case PointControlPosionEnum.RightTopCorner:
                        this.Cursor = Cursors.SizeNESW;
                        break;
                    case PointControlPosionEnum.RightMiddle:
                        this.Cursor = Cursors.SizeWE;
                        break;
                    case PointControlPosionEnum.RightBottomCorner:
                        this.Cursor = Cursors.SizeNWSE;
                        break;
                    case PointControlPosionEnum.BottomMiddle:
                        this.Cursor = Cursors.SizeNS;
                        break;
                    case PointControlPosionEnum.LeftBottomCorner:
                        this.Cursor = Cursors.SizeNESW;
                        break;
                    case PointControlPosionEnum.LeftMiddle:
                        this.Cursor = Cursors.SizeWE;
                        break;
                    // Any other enum value keeps whatever cursor the control already had.
                    default:
                        break;
                }
            }
        }

        #endregion

        #region Construct

        public PointControl()
        {
            InitializeComponent();
        
        }

        #endregion
        
       
    }
}
