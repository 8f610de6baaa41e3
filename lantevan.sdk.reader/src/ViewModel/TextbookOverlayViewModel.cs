/*
 * View model for the textbook overlay. It exposes the visibility of the book operator area, the
 * reader, and the previous and next page buttons, plus two caption strings, and each property
 * raises a change notification named after itself when set.
 */
using System.Windows;
using SELMELIO.Models;

namespace lantevan.sdk.reader.ViewModel
{
    public class TextbookOverlayViewModel : BaseModel
    {
        /// <summary>
        /// Visibility fields start at their default value, Visible, so these elements show until a
        /// caller sets them otherwise. The string fields start as null.
        /// </summary>
        private Visibility mBookOperatorVisible;

        public Visibility BookOperatorVisible
        {
            get { return mBookOperatorVisible; }
            set { mBookOperatorVisible = value; RaisePropertyChanged("BookOperatorVisible"); }
        }

        private Visibility mReaderVisible;

        public Visibility ReaderVisible
        {
            get { return mReaderVisible; }
            set
            {
                // Setters never compare with the old value, so assigning the same Visibility again
                // still raises a notification.
                mReaderVisible = value;
                RaisePropertyChanged("ReaderVisible");
            }
        }

        private string mResSwitchText;
        /// <summary>
        /// 同步跟读 切换资源  显示文字
        /// </summary>
        public string ResSwitchText
        {
            get { return mResSwitchText; }
            set { mResSwitchText = value; RaisePropertyChanged("ResSwitchText"); }
        }

        private Visibility mPrePageVisible;
        /// <summary>
        /// 上一页 显示
        /// </summary>
        public Visibility PrePageVisible
        {
            get { return mPrePageVisible; }
            set { mPrePageVisible = value; RaisePropertyChanged("PrePageVisible"); }
        }

        private Visibility mNextPageVisible;
        /// <summary>
        /// 下一页 显示
        /// </summary>
        public Visibility NextPageVisible
        {
            get { return mNextPageVisible; }
            set { mNextPageVisible = value; RaisePropertyChanged("NextPageVisible"); }
        }

        private string mLayoutImageText;
        /// <summary>
        /// 单双页交互 显示文字
        /// </summary>
        public string LayoutImageText
        {
            get { return mLayoutImageText; }
            set { mLayoutImageText = value; RaisePropertyChanged("LayoutImageText"); }
        }
    }
}
