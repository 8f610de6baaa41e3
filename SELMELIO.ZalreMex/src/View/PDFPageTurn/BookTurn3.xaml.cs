/*
 * Plays page-turn animations defined in this control's XAML resources. The constructor loads the
 * TurnLeft and TurnRight storyboards and attaches Completed handlers. TurnLeft and TurnRight start
 * them, and when each one finishes its handler hides the matching image, turnLeftImg or
 * turnRightImg.
 */
using System.Windows.Media.Animation;
using System;
using System.Windows;
using System.Windows.Controls;


namespace SELMELIO.ZalreMex.View.PDFPageTurn
{
    /// <summary>
    /// Interaction logic for BookTurn3.xaml
    /// </summary>
    public partial class BookTurn3 : UserControl
    {
        private Storyboard turnLeftSb;
        private Storyboard turnRightSb;

        public BookTurn3()
        {         
            this.InitializeComponent();
            // This must follow InitializeComponent so the XAML resources exist. FindResource
            // throws if the key is missing, and the cast fails if the resource is not a
            // Storyboard.
            this.turnRightSb = (Storyboard)base.FindResource("TurnRight");
            this.turnRightSb.Completed += new EventHandler(TurnRightSb_Completed);
            this.turnLeftSb = (Storyboard)base.FindResource("TurnLeft");
            this.turnLeftSb.Completed += new EventHandler(TurnLeftSb_Completed);
        }

        /// <summary>
        /// 在这里隐藏左翻页（普通教材）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TurnLeftSb_Completed(object sender, EventArgs e)
        {
            // Nothing in this class sets the image back to visible.
            this.turnLeftImg.Visibility = Visibility.Hidden;
        }
        /// <summary>
        /// 在这里隐藏右翻页（普通教材）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TurnRightSb_Completed(object sender, EventArgs e)
        {
            this.turnRightImg.Visibility = Visibility.Hidden;
        }

        /// <summary>
        /// 页面向左翻页
        /// </summary>
        public void TurnLeft()
        {            
            this.turnLeftSb.Begin();
        }

        /// <summary>
        ///  页面向右翻页
        /// </summary> 
        public void TurnRight()
        {
            this.turnRightSb.Begin();
        }
    }
}
