/*
 * A WPF view model that holds the on/off state of a drawing tool menu: whiteboard, timer,
 * magnifier, side bar, pen, rubber, clear, revert and a long set of shape buttons. Each flag is a
 * field behind a property whose setter stores the value and then raises a change notification. The
 * audit button's visibility is worked out from a shared setting each time it is read. The
 * more-tools list starts empty until IniToolList loads it from common constant data. The class
 * also exposes an embedded-resource view model and the shared collection view model.
 */
using SELMELIO.Models;
using SELMELIO.SelvaRa.Common;
using SELMELIO.SelvaRa.Model;
using SELMELIO.SelvaRa.Paramter;
using lantevan.sdk.reader.Common;
using System.Windows;

namespace lantevan.sdk.reader.ViewModel
{
    /// <summary>
    /// Derives from BaseModel, whose OnPropertyChanged takes a lambda naming the property; each
    /// hand-written setter below relies on it so bound controls refresh.
    /// </summary>
    public class ToolsMenuViewModel :SELMELIO.Models.BaseModel
    {
        //白板
        private bool isWriteBordeChecked;

        /// <summary>
        /// The setter does not compare the new value with the old one, so assigning the same value
        /// still raises a change notification; the same holds for every flag setter in this class.
        /// </summary>
        public bool IsWriteBordeChecked
        {
            get { return isWriteBordeChecked; }
            set
            {
                // The field is set before OnPropertyChanged so that listeners reading the property
                // in response to the notification see the new value.
                isWriteBordeChecked = value; 
                OnPropertyChanged(() => IsWriteBordeChecked);
            }
        }

        //倒计时
        private bool isTimerChecked;

        /// <summary>
        /// Stored on its own: turning the timer on or off leaves the whiteboard, magnifier and side
        /// bar flags as they were.
        /// </summary>
        public bool IsTimerChecked
        {
            get { return isTimerChecked; }
            set
            {
                isTimerChecked = value; 
                OnPropertyChanged(() => IsTimerChecked);
            }
        }

        //放大镜 
        private bool isMagnifierChecked;

        public bool IsMagnifierChecked
        {
            get { return isMagnifierChecked; }
            set
            {
                isMagnifierChecked = value; 
                OnPropertyChanged(() => IsMagnifierChecked);
            }
        }

        //侧边栏
        private bool isSideBarChecked;

        public bool IsSideBarChecked
        {
            get { return isSideBarChecked; }
            set
            {
                isSideBarChecked = value; 
                OnPropertyChanged(() => IsSideBarChecked);
            }
        }

        //其它工具按钮是否显示
        private bool isOtherToolsChecked;

        public bool IsOtherToolsChecked
        {
            get { return isOtherToolsChecked; }
            set
            {
                isOtherToolsChecked = value; 
                OnPropertyChanged(() => IsOtherToolsChecked);
            }
        }

        //放大镜是否可用
        private bool isMagnifierEnabled = true;

        /// <summary>
        /// Starts true, unlike the checked flags, which start false, so the magnifier control is
        /// usable until something sets this to false. It is separate from IsMagnifierChecked, so
        /// the magnifier can be checked and disabled at the same time.
        /// </summary>
        public bool IsMagnifierEnabled
        {
            get { return isMagnifierEnabled; }
            set
            {
                isMagnifierEnabled = value;
                OnPropertyChanged(() => IsMagnifierEnabled);
            }
        }

        //画笔
        private bool isDrawPenChecked;

        /// <summary>
        /// Nothing here clears the rubber, clear or shape flags when the pen is checked; each
        /// drawing mode flag changes only when it is set itself.
        /// </summary>
        public bool IsDrawPenChecked
        {
            get { return isDrawPenChecked; }
            set
            {
                isDrawPenChecked = value;
                OnPropertyChanged(() => IsDrawPenChecked);
            }
        }

        //橡皮
        private bool isDrawRubberChecked;

        /// <summary>
        /// Uses its own field, isDrawRubberChecked, and not the field behind IsDrawClearChecked, so
        /// the two states never change together.
        /// </summary>
        public bool IsDrawRubberChecked
        {
            get { return isDrawRubberChecked; }
            set
            {
                isDrawRubberChecked = value;
                OnPropertyChanged(() => IsDrawRubberChecked);
            }
        }

        /// <summary>
        /// Backing field for IsDrawClearChecked despite its name; it starts false like the other
        /// checked flags.
        /// </summary>
        bool isDrawRubberChecked2 = false;
        public bool IsDrawClearChecked
        {
            get { return isDrawRubberChecked2; }
            set
            {
                isDrawRubberChecked2 = value;
                OnPropertyChanged(() => IsDrawClearChecked);
            }
        }

        //回退
        private bool isDrawRevertChecked;

        /// <summary>
        /// The setter is private, so only code inside this class can assign this state; other code
        /// can only read it or be notified of it.
        /// </summary>
        public bool IsDrawRevertChecked
        {
            get { return isDrawRevertChecked; }
            private set
            {
                isDrawRevertChecked = value;
                OnPropertyChanged(() => IsDrawRevertChecked);
            }
        }

        //图形
        private bool isDrawShapeChecked;

        /// <summary>
        /// Not derived from the individual shape flags in the region below; checking a single shape
        /// leaves this flag unchanged, and the reverse is also true.
        /// </summary>
        public bool IsDrawShapeChecked
        {
            get { return isDrawShapeChecked; }
            set
            {
                isDrawShapeChecked = value;
                OnPropertyChanged(() => IsDrawShapeChecked);
            }
        }

        /// <summary>
        /// 审核按钮是否显示
        /// </summary>
        private Visibility isAuditButtonVisible = Visibility.Collapsed;

        /// <summary>
        /// Visible when CommonParamter.Instance.IsInternalUse is true, Collapsed otherwise,
        /// evaluated on every read.
        /// </summary>
        public Visibility IsAuditButtonVisible
        {
            get
            {
                // Overwrites the backing field on each get, so a value assigned through the setter
                // lasts only until the next read. For example, setting Visible while IsInternalUse
                // is false still yields Collapsed on the next read.
                isAuditButtonVisible = CommonParamter.Instance.IsInternalUse
                    ? Visibility.Visible
                    : Visibility.Collapsed;
                return isAuditButtonVisible;
            }
            set
            {
                isAuditButtonVisible = value;
                // Because bindings re-read through the getter, this notification refreshes the
                // button from the current IsInternalUse value rather than from the value just
                // assigned.
                this.OnPropertyChanged(() => IsAuditButtonVisible);
            }
        }



        private bool mResSwitch;//素材切换是否显示

        /// <summary>
        /// A plain bool that starts false; like HotZoneSwitch, it raises a notification on every
        /// assignment.
        /// </summary>
        public bool ResSwitch
        {
            get { return mResSwitch; }
            set
            {
                mResSwitch = value; OnPropertyChanged(() => ResSwitch);
            }
        }

        private bool mHotZoneSwitch;//热区切换是否显示

        public bool HotZoneSwitch
        {
            get { return mHotZoneSwitch; }
            set
            {
                mHotZoneSwitch = value; OnPropertyChanged(() => HotZoneSwitch);
            }
        }

        #region 图形按钮选中及可用状态
        /// <summary>
        /// 更多工具栏是否显示
        /// </summary>
        private bool isMoreToolsVisible;

        /// <summary>
        /// A bool, not a Visibility like IsAuditButtonVisible, so a view that binds it to a
        /// Visibility property needs a converter.
        /// </summary>
        public bool IsMoreToolsVisible
        {
            get { return isMoreToolsVisible; }
            set
            {
                isMoreToolsVisible = value; OnPropertyChanged(() => IsMoreToolsVisible);
            }
        }
        /// <summary>
        /// Each shape flag in this region is stored on its own field. Setting one to true leaves
        /// all the others as they were, so this class does not by itself keep a single shape
        /// selected.
        /// </summary>
        private bool isTriangleChecked;
        /// <summary>
        /// 三角按钮是否选中
        /// </summary>
        public bool IsTriangleChecked
        {
            get { return isTriangleChecked; }
            set
            {
                isTriangleChecked = value; OnPropertyChanged(() => IsTriangleChecked);
            }
        }

        private bool isRectChecked;
        public bool IsRectChecked
        {
            get { return isRectChecked; }
            set
            {
                isRectChecked = value; OnPropertyChanged(() => IsRectChecked);
            }
        }

        /// <summary>
        /// Separate from isTrapezoidChecked below; the two trapezoid buttons can both be checked at
        /// the same time.
        /// </summary>
        bool isTrapezoid2Checked;

        public bool IsTrapezoid2Checked
        {
            get { return isTrapezoid2Checked; }
            set
            {
                isTrapezoid2Checked = value; OnPropertyChanged(() => IsTrapezoid2Checked);
            }
        }

        bool isTrapezoidChecked;

        public bool IsTrapezoidChecked
        {
            get { return isTrapezoidChecked; }
            set
            {
                isTrapezoidChecked = value; OnPropertyChanged(() => IsTrapezoidChecked);
            }
        }

        bool isLineChecked;

        /// <summary>
        /// 直线点状工具是否选中
        /// </summary>
        public bool IsLineChecked
        {
            get { return isLineChecked; }
            set
            {
                isLineChecked = value; OnPropertyChanged(() => IsLineChecked);
            }
        }

        /// <summary>
        /// Independent of IsLineChecked; the two line flags do not clear each other.
        /// </summary>
        bool isSpotLineChecked;

        public bool IsSpotLineChecked
        {
            get { return isSpotLineChecked; }
            set
            {
                isSpotLineChecked = value; OnPropertyChanged(() => IsSpotLineChecked);
            }
        }

        //菱形
        bool isDiamondChecked;

        public bool IsDiamondChecked
        {
            get { return isDiamondChecked; }
            set
            {
                isDiamondChecked = value; OnPropertyChanged(() => IsDiamondChecked);
            }
        }

        //圆形
        bool isCircularChecked;

        public bool IsCircularChecked
        {
            get { return isCircularChecked; }
            set
            {
                isCircularChecked = value; OnPropertyChanged(() => IsCircularChecked);
            }
        }

        //星形
        bool isStarChecked;

        public bool IsStarChecked
        {
            get { return isStarChecked; }
            set
            {
                isStarChecked = value; OnPropertyChanged(() => IsStarChecked);
            }
        }

        //箭头
        bool isArrowChecked;

        public bool IsArrowChecked
        {
            get { return isArrowChecked; }
            set
            {
                isArrowChecked = value; OnPropertyChanged(() => IsArrowChecked);
            }
        }

        //线段
        bool isLineSegmentChecked;

        public bool IsLineSegmentChecked
        {
            get { return isLineSegmentChecked; }
            set
            {
                isLineSegmentChecked = value; OnPropertyChanged(() => IsLineSegmentChecked);
            }
        }

        //线段加箭头
        bool isLineArrowChecked;

        public bool IsLineArrowChecked
        {
            get { return isLineArrowChecked; }
            set
            {
                isLineArrowChecked = value; OnPropertyChanged(() => IsLineArrowChecked);
            }
        }

        //双箭头
        bool isDoubleArrowChecked;

        public bool IsDoubleArrowChecked
        {
            get { return isDoubleArrowChecked; }
            set
            {
                isDoubleArrowChecked = value; OnPropertyChanged(() => IsDoubleArrowChecked);
            }
        }
        //弧线加箭头

        bool isArcChecked;

        public bool IsArcChecked
        {
            get { return isArcChecked; }
            set
            {
                isArcChecked = value; OnPropertyChanged(() => IsArcChecked);
            }
        }

        bool isAcuteTriangleChecked;
        /// <summary>
        /// 锐角三角形，直角三角形按钮
        /// </summary>
        public bool IsAcuteTriangleChecked
        {
            get { return isAcuteTriangleChecked; }
            set
            {
                isAcuteTriangleChecked = value; OnPropertyChanged(() => IsAcuteTriangleChecked);
            }
        }

        bool isQuadrilateralChecked;
        /// <summary>
        /// 四边形按钮
        /// </summary>
        public bool IsQuadrilateralChecked
        {
            get { return isQuadrilateralChecked; }
            set
            {
                isQuadrilateralChecked = value; OnPropertyChanged(() => IsQuadrilateralChecked);
            }
        }

        bool isPentagonChecked;
        /// <summary>
        /// 五边形按钮
        /// </summary>
        public bool IsPentagonChecked
        {
            get { return isPentagonChecked; }
            set
            {
                isPentagonChecked = value; OnPropertyChanged(() => IsPentagonChecked);
            }
        }

        //正五边形
        bool isRegularPentagonChecked;

        /// <summary>
        /// Distinct from IsPentagonChecked, with its own field, so the regular and the general
        /// pentagon can both be true at once.
        /// </summary>
        public bool IsRegularPentagonChecked
        {
            get { return isRegularPentagonChecked; }
            set
            {
                isRegularPentagonChecked = value; OnPropertyChanged(() => IsRegularPentagonChecked);
            }
        }

        bool isParallelogramChecked;
        /// <summary>
        /// 平行四边形按钮
        /// </summary>
        public bool IsParallelogramChecked
        {
            get { return isParallelogramChecked; }
            set
            {
                isParallelogramChecked = value; OnPropertyChanged(() => IsParallelogramChecked);
            }
        }

        bool isRegularHexagonChecked;
        /// <summary>
        /// 正六边形按钮
        /// </summary>
        public bool IsRegularHexagonChecked
        {
            get { return isRegularHexagonChecked; }
            set
            {
                isRegularHexagonChecked = value; OnPropertyChanged(() => IsRegularHexagonChecked);
            }
        }

        bool isRegularHeptagonChecked;
        /// <summary>
        /// 正七边形按钮
        /// </summary>
        public bool IsRegularHeptagonChecked
        {
            get { return isRegularHeptagonChecked; }
            set
            {
                isRegularHeptagonChecked = value; OnPropertyChanged(() => IsRegularHeptagonChecked);
            }
        }

        bool isRegularOctagonChecked;
        /// <summary>
        /// 正八边形按钮
        /// </summary>
        public bool IsRegularOctagonChecked
        {
            get { return isRegularOctagonChecked; }
            set
            {
                isRegularOctagonChecked = value; OnPropertyChanged(() => IsRegularOctagonChecked);
            }
        }
        #endregion
        /// <summary>
        /// Starts true, so tool buttons are enabled until something sets this to false. Setting it
        /// does not touch any checked flag.
        /// </summary>
        bool isToolButtonEnabled = true;

        public bool IsToolButtonEnabled
        {
            get { return isToolButtonEnabled; }
            set
            {
                isToolButtonEnabled = value;
                OnPropertyChanged(() => IsToolButtonEnabled);
            }
        }

        //更多工具
        MetaList mToolList = new MetaList();

        /// <summary>
        /// Starts as an empty MetaList from the field initializer, so bindings see a non-null list
        /// before IniToolList runs.
        /// </summary>
        public MetaList ToolList
        {
            get { return mToolList; }
            set
            {
                mToolList = value; OnPropertyChanged(() => ToolList);
            }
        }

        /// <summary>
        /// Replaces the whole list through the ToolList setter instead of filling the existing one.
        /// A change notification fires and bound views switch to the new instance, while code still
        /// holding the old list keeps its old contents. The contents come from
        /// CommonHandle.GetConstData, called with a numeric key and a label.
        /// </summary>
        internal void IniToolList()
        {
            //工具区
            ToolList = CommonHandle.GetConstData(2003, "更多工具");
        }

        /// <summary>
        /// Each ToolsMenuViewModel creates its own EmbedResMainViewModel when it is constructed.
        /// This auto-property raises no change notification, so replacing the instance later is not
        /// seen by bindings that already read it.
        /// </summary>
        public Lesson.Prepare.ViewModels.EmbedResMainViewModel EmbedResMainViewModel { get; set; } =
            new Lesson.Prepare.ViewModels.EmbedResMainViewModel();

        /// <summary>
        /// Takes MyCollectionViewModel.Instance when this object is constructed, so it refers to
        /// the same object as other readers of that Instance at that time. Assigning this property
        /// raises no change notification.
        /// </summary>
        public MyCollectionViewModel MyCollectionViewModelInstance { get; set; } = MyCollectionViewModel.Instance;
    }
}
