/*
 * Holds bindable state for a textbook operator window: a page-number entry, visibility flags for
 * the operator panel, the reader and the previous/next page controls, and three button captions.
 * Each setter writes its backing field and then calls OnPropertyChanged with a lambda naming the
 * property, so bound views learn of the change. No setter compares the old and new values, so
 * assigning the same value still notifies. The constructor hides the reader and loads the captions
 * from the settings store, while the other visibility fields keep the enum's zero value, Visible.
 */
using System.Runtime.CompilerServices;
using SELMELIO.Models;

namespace SELMELIO.ZalreMex.ViewModel
{
    public class TextBookOperatorWinViewModel : BaseModel
    {
        private string mShowPageNum;
        public string ShowPageNum
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mShowPageNum; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // Only a null, empty or int-parseable string is stored; anything else is dropped
                // with no notification. int.TryParse with default styles accepts a sign and
                // surrounding spaces, so "-3" and " 5 " pass, while "1a" or "99999999999" (beyond
                // Int32) are rejected.
                int iPageNum;
                if (!string.IsNullOrEmpty(value) && !int.TryParse(value, out iPageNum))
                {
                    return;
                }
                // The original text is kept, not the parsed number, so " 5 " is stored with its
                // spaces and any reader of ShowPageNum must parse it again.
                this.mShowPageNum = value;
                this.OnPropertyChanged(() => ShowPageNum);
            }
        }

        /// <summary>
        /// The constructor never assigns this field, so it starts as Visible, the zero value of
        /// Visibility; the same holds for the previous and next page flags.
        /// </summary>
        private System.Windows.Visibility mBookOperatorVisible;
        public System.Windows.Visibility BookOperatorVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mBookOperatorVisible; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mBookOperatorVisible = value;
                this.OnPropertyChanged(() => BookOperatorVisible);
            }
        }

        private System.Windows.Visibility mReaderVisible;
        public System.Windows.Visibility ReaderVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mReaderVisible; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mReaderVisible = value;
                this.OnPropertyChanged(() => ReaderVisible);
            }
        }

        private string mResSwitchText;
        public string ResSwitchText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mResSwitchText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mResSwitchText = value;
                this.OnPropertyChanged(() => ResSwitchText);
            }
        }
        private System.Windows.Visibility mPrePageVisible;
        public System.Windows.Visibility PrePageVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mPrePageVisible; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mPrePageVisible = value;
                this.OnPropertyChanged(() => PrePageVisible);
            }
        }
        private System.Windows.Visibility mNextPageVisible;
        public System.Windows.Visibility NextPageVisible
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mNextPageVisible; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mNextPageVisible = value;
                this.OnPropertyChanged(() => NextPageVisible);
            }
        }
        private string mLayoutImageText;
        public string LayoutImageText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mLayoutImageText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mLayoutImageText = value;
                this.OnPropertyChanged(() => LayoutImageText);
            }
        }
        private string mFullScreenImageText;
        public string FullScreenImageText
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return this.mFullScreenImageText; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mFullScreenImageText = value;
                this.OnPropertyChanged(() => FullScreenImageText);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public TextBookOperatorWinViewModel()
        {
            // Hidden, unlike Collapsed, still reserves the reader's layout space while it is
            // invisible. The field is written directly rather than through the property, so no
            // change notification is raised during construction.
            this.mReaderVisible = System.Windows.Visibility.Hidden;
            // Captions come from the settings store keys StateKeys.H1, H3 and H5; whatever it returns
            // is stored unchecked.
            this.mResSwitchText = SELMELIO.Configuration.ConfigManager.AppSettings.GetValueOrDefault("StateKeys.H1", "资源切换");
            this.mLayoutImageText = SELMELIO.Configuration.ConfigManager.AppSettings.GetValueOrDefault("StateKeys.H3", "双页");
            this.mFullScreenImageText = SELMELIO.Configuration.ConfigManager.AppSettings.GetValueOrDefault("StateKeys.H5", "全屏");
        }
    }
}
