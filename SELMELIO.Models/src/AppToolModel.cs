/*
 * Extends the app-center model with icon text, an icon text font size and a checked flag for the
 * view. Each setter goes through SetProperty instead of assigning the backing field directly.
 */
using SELMELIO.Utilities;

namespace SELMELIO.Models
{
    public class AppToolModel : AppCenterModel
    {
        private string mIconText;
        private double mIconTextFontSize;
        private bool mIsChecked = false;

        public string IconText
        {
            get { return mIconText; }
            set { this.SetProperty(ref mIconText, value); }
        }

        public double IconTextFontSiz
        {
            get { return mIconTextFontSize; }
            set { this.SetProperty(ref mIconTextFontSize, value); }
        }

        public bool IsChecked
        {
            get { return mIsChecked; }
            set { this.SetProperty(ref mIsChecked, value); }
        }
    }
}
