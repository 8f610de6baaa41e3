using System;
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.Player.Players.UserControls
{
    /// <summary>
    /// PdfPlayerControl.xaml 的交互逻辑
    /// </summary>
    public partial class PdfPlayerControl : PlayerBaseControl
    {
        private int mTotalPageNum = 0;
        private int InitZoomLevel = 1;
       
        private string mPdfPath;
        
        public PdfPlayerControl()
        {
            InitializeComponent();
        }

        #region 初始化
        public void Init(string url, bool showCloseBtn = true, bool showMinimizeBtn = true)
        {
            // Tag and mPdfPath both hold the document path passed to Init.
            this.Tag = url;
            mPdfPath = url;
            
            ucToolBar.ToolBarShow(showCloseBtn, showMinimizeBtn);
        }
        protected override void InitToolBar()
        {
            // Sets mInitCtrl before loading the toolbar icons.
            this.mInitCtrl = true;
            ucToolBar.InitIcon();
        }
        /// <summary>
        /// 缩小
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZoomout_Click(object sender, EventArgs e)
        {
            // Each click moves the level by exactly one before ZoomPdf applies it.
            InitZoomLevel += -1;
            ZoomPdf();
        }

        /// <summary>
        /// 放大
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnZoomin_Click(object sender, EventArgs e)
        {
            // Zoom in stops at level 5. From the starting level 1 that allows four steps up.
            if (InitZoomLevel >= 5)
            { 
                return;
            }
            InitZoomLevel += 1;
            ZoomPdf();
        }
        #endregion



    }
}
