/*
 * Holds the state a WPF view binds to for a drawing and masking tool: pen width and brushes, a
 * border thickness, and a set of Visibility flags for toolbar buttons. Every property setter
 * stores its value and then calls OnPropertyChanged from BaseModel with a lambda naming the
 * property, so bound controls refresh. IsShowMode is the one property with logic: its setter
 * rewrites most of the Visibility flags before announcing its own change. No setter compares
 * against the old value, so assigning an equal value still raises a notification.
 */
using SELMELIO.Models;
using System.Windows;
using System.Windows.Media;
using System.Windows.Ink;
using System.Windows.Controls;
using SELMELIO.Enums;

namespace SELMELIO.Magnifier.SpotLight.ViewModels
{
    public class MaskProViewModel : BaseModel
    {
        #region 画线

        /// <summary>
        /// Starts at 5; the setter stores any double as given, with no clamping or range check, so
        /// zero or negative widths pass through unchanged.
        /// </summary>
        private double lineWidth = 5d;

        //画笔大小
        public double LineWidth
        {
            get { return lineWidth; }
            set
            {
                this.lineWidth = value;
                this.OnPropertyChanged(() => LineWidth);
            }
        }

        /// <summary>
        /// Each view model gets its own white SolidColorBrush, separate from the one behind
        /// StrokeBrush, so replacing one property leaves the other untouched.
        /// </summary>
        private Brush selectColor = new SolidColorBrush(Colors.White);
        /// <summary>
        /// 画笔颜色
        /// </summary>
        public Brush SelectedColor
        {
            get { return selectColor; }
            set
            {
                this.selectColor = value;
                this.OnPropertyChanged(() => SelectedColor);
            }
        }

        private Brush selectStrokeColor = new SolidColorBrush(Colors.White);
        /// <summary>
        /// 线条颜色
        /// </summary>
        public Brush StrokeBrush
        {
            get { return selectStrokeColor; }
            set
            {
                this.selectStrokeColor = value;
                this.OnPropertyChanged(() => StrokeBrush);
            }
        }

        /// <summary>
        /// Starts at 0, the default for double, until a caller sets it.
        /// </summary>
        private double borderThickness;
        /// <summary>
        /// 高亮边框选中效果
        /// </summary>
        public double ColorBorderThickness
        {
            get { return borderThickness; }
            set
            {
                this.borderThickness = value;
                this.OnPropertyChanged(() => ColorBorderThickness);
            }
        }



        #endregion

        #region 模糊

        private Visibility mMoHuVisibility2;
        public Visibility MoHuVisibility2
        {
            get { return mMoHuVisibility2; }
            set
            {
                mMoHuVisibility2 = value;
                this.OnPropertyChanged(() => MoHuVisibility2);
            }
        }

        private Visibility mToolbarOperateVisibility;
        public Visibility ToolbarOperateVisibility
        {
            get { return mToolbarOperateVisibility; }
            set
            {
                mToolbarOperateVisibility = value;
                this.OnPropertyChanged(() => ToolbarOperateVisibility);
            }
        }
        #endregion

        #region 是否显示模式

        /// <summary>
        /// Starts false without running the setter, so the initial visibilities come from field
        /// defaults instead. Visibility's default value is Visible, which leaves every flag Visible
        /// except ShowModelPlayVisibility and SelectVisibility; that matches what the false branch
        /// below would set.
        /// </summary>
        private bool isShowMode;
        /// <summary>
        /// 是否显示模式
        /// </summary>
        public bool IsShowMode
        {
            get { return isShowMode; }
            set
            {
                this.isShowMode = value;


                // Setting true runs the branch below, which sets 12 flags to Collapsed and 2 to
                // Visible; setting false reverses most of them.
                if (isShowMode)
                {
                    // The chained assignment runs right to left, so ColorVisibility's setter runs
                    // first and ToolbarOperateVisibility's last; each setter receives Collapsed
                    // and raises its own notification. ToolBarVisibility and
                    // TextbookControlVisibility appear in neither chain and keep whatever value
                    // they had.
                    ToolbarOperateVisibility = RubberVisibility = SaveVisibility = RevertVisibility = DragMoveVisibility = ScaleVisibility = BackOrderVisibility = FontOrderVisibility = SelectVisibility = MoHuVisibility2 = MoHuVisibility = ColorVisibility = Visibility.Collapsed;
                    // PlayVisibility is also set Visible in the false branch, so it ends Visible
                    // whichever way IsShowMode is set.
                    ShowModelPlayVisibility = PlayVisibility = Visibility.Visible;
                }
                else
                {
                    // Leaving show mode makes 12 flags Visible, restoring everything the true
                    // branch collapsed except SelectVisibility.
                    ToolbarOperateVisibility = MoHuVisibility2 = RubberVisibility = PlayVisibility = SaveVisibility = RevertVisibility = DragMoveVisibility = ScaleVisibility = BackOrderVisibility = FontOrderVisibility = MoHuVisibility = ColorVisibility = Visibility.Visible;
                    // SelectVisibility is Collapsed in both branches, so toggling IsShowMode never
                    // shows it; ShowModelPlayVisibility is the only flag that is Visible solely
                    // while IsShowMode is true.
                    ShowModelPlayVisibility = SelectVisibility = Visibility.Collapsed;
                }

              

                // Raised after the dependent flags are set, so a handler reacting to IsShowMode
                // already sees the new visibilities.
                this.OnPropertyChanged(() => IsShowMode);
            }
        }

        /// <summary>
        /// Initialized Collapsed, unlike most flags here, so this control stays hidden until
        /// IsShowMode is first set to true.
        /// </summary>
        private Visibility showModelPlayVisibility = Visibility.Collapsed;
        public Visibility ShowModelPlayVisibility
        {
            get { return showModelPlayVisibility; }
            set { showModelPlayVisibility = value; this.OnPropertyChanged(() => ShowModelPlayVisibility); }
        }
        private Visibility mRubberVisibility;

        public Visibility RubberVisibility
        {
            get { return mRubberVisibility; }
            set
            {
                mRubberVisibility = value;
                this.OnPropertyChanged(() => RubberVisibility);
            }
        }
        private Visibility mPlayVisibility;
        public Visibility PlayVisibility
        {
            get { return mPlayVisibility; }
            set { mPlayVisibility = value; this.OnPropertyChanged(() => PlayVisibility); }
        }
        #endregion

        #region 常用工具

        private Visibility mMoHuVisibility;
        /// <summary>
        /// 高亮
        /// </summary>
        public Visibility MoHuVisibility
        {
            get { return mMoHuVisibility; }
            set
            {
                mMoHuVisibility = value;
                this.OnPropertyChanged(() => MoHuVisibility);
            }
        }
        private Visibility mColorVisibility;

        public Visibility ColorVisibility
        {
            get { return mColorVisibility; }
            set
            {
                mColorVisibility = value;
                this.OnPropertyChanged(() => ColorVisibility);
            }
        }

        /// <summary>
        /// Also initialized Collapsed; with ShowModelPlayVisibility these are the only two flags
        /// that do not start at Visibility's default of Visible.
        /// </summary>
        private Visibility mSelectVisibility = Visibility.Collapsed;
        public Visibility SelectVisibility
        {
            get { return mSelectVisibility; }
            set
            {
                mSelectVisibility = value;
                this.OnPropertyChanged(() => SelectVisibility);
            }
        }
        private Visibility mFontOrderVisibility;
        //图层上移一层

        public Visibility FontOrderVisibility
        {
            get { return mFontOrderVisibility; }
            set
            {
                mFontOrderVisibility = value;
                this.OnPropertyChanged(() => FontOrderVisibility);
            }
        }

        private Visibility mBackOrderVisibility;
        /// <summary>
        /// 图层下移一层
        /// </summary>
        public Visibility BackOrderVisibility
        {
            get { return mBackOrderVisibility; }
            set
            {
                mBackOrderVisibility = value;
                this.OnPropertyChanged(() => BackOrderVisibility);
            }
        }
        private Visibility mScaleVisibility;

        public Visibility ScaleVisibility
        {
            get { return mScaleVisibility; }
            set
            {
                mScaleVisibility = value;
                this.OnPropertyChanged(() => ScaleVisibility);
            }
        }
        /// <summary>
        /// IsShowMode never touches this flag, so it starts Visible and changes only through a
        /// direct assignment.
        /// </summary>
        private Visibility mToolBarVisibility;
        public Visibility ToolBarVisibility
        {
            get { return mToolBarVisibility; }
            set
            {
                mToolBarVisibility = value;
                this.OnPropertyChanged(() => ToolBarVisibility);
            }
        }

        private Visibility mDragMoveVisibility;
        public Visibility DragMoveVisibility
        {
            get { return mDragMoveVisibility; }
            set
            {
                mDragMoveVisibility = value;
                this.OnPropertyChanged(() => DragMoveVisibility);
            }
        }
       

        private Visibility mRevertVisibility;
        public Visibility RevertVisibility
        {
            get { return mRevertVisibility; }
            set
            {
                mRevertVisibility = value;
                this.OnPropertyChanged(() => RevertVisibility);
            }
        }

        private Visibility mSaveVisibility;
        public Visibility SaveVisibility
        {
            get { return mSaveVisibility; }
            set
            {
                mSaveVisibility = value;
                this.OnPropertyChanged(() => SaveVisibility);
            }
        }
        /// <summary>
        /// Like ToolBarVisibility, left alone by IsShowMode and starting Visible.
        /// </summary>
        private Visibility mTextbookControlVisibility;
        public Visibility TextbookControlVisibility
        {
            get { return mTextbookControlVisibility; }
            set
            {
                mTextbookControlVisibility = value;
                this.OnPropertyChanged(() => TextbookControlVisibility);
            }
        }
        #endregion
    }
}
