/*
 * View model holding image paths for a player's play, sound and maximize-window buttons, each in a
 * normal and a hover state, for the view to bind to.
 */
using SELMELIO.Models;

namespace SELMELIO.SelvaRa.ViewModel
{
    public class MVPlayerViewModel : BaseModel
    {
        private string mPalyNoramlImage;

        /// <summary>
        /// Each setter stores the value and then calls RaisePropertyChanged with the property's own
        /// name, without comparing against the old value, so every assignment notifies. The name
        /// string has to match the property name exactly for bindings to see the change.
        /// </summary>
        public string PalyNormalImage
        {
            get { return mPalyNoramlImage; }
            set { mPalyNoramlImage = value; RaisePropertyChanged("PalyNormalImage"); }
        }

        private string mPalyHoverImage;

        public string PalyHoverImage
        {
            get { return mPalyHoverImage; }
            set { mPalyHoverImage = value; RaisePropertyChanged("PalyHoverImage"); }
        }

        private string mSoundNormalImage;

        public string SoundNormalImage
        {
            get { return mSoundNormalImage; }
            set { mSoundNormalImage = value; RaisePropertyChanged("SoundNormalImage"); }
        }


        private string mSoundHoverImage;

        public string SoundHoverImage
        {
            get { return mSoundHoverImage; }
            set { mSoundHoverImage = value; RaisePropertyChanged("SoundHoverImage"); }
        }

        private string mMaxWindowNormalImage;

        public string MaxWindowNormalImage
        {
            get { return mMaxWindowNormalImage; }
            set { mMaxWindowNormalImage = value; RaisePropertyChanged("MaxWindowNormalImage"); }
        }

        private string mMaxWindowHoverImage;

        public string MaxWindowHoverImage
        {
            get { return mMaxWindowHoverImage; }
            set { mMaxWindowHoverImage = value; RaisePropertyChanged("MaxWindowHoverImage"); }
        }
    }
}
