/*
 * Stores six icon paths, one normal and one hover for each button, each in a private field behind
 * a property. Each setter stores the new value and then calls BaseModel's OnPropertyChanged with a
 * lambda that names the property. The constructor fills every field from CommonParamter constants,
 * so the icons have paths before any binding reads them.
 */
using SELMELIO.Models;
using SELMELIO.Networks;
using SELMELIO.ZalreMex.Paramter;
using SELMELIO.ZalreMex.Common;
using System;
using SELMELIO.CalveNix;
using System.Windows;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// Holds the icon paths for the player's play, sound and maximise buttons, in normal and hover
    /// states, and raises change notifications so bound images update.
    /// </summary>
    public class MVPlayerViewModel : BaseModel
    {
        /// <summary>
        /// Each field backs exactly one property below, and only writes made through that
        /// property's setter raise a notification.
        /// </summary>
        private String mPalyNoramlImage;
        private String mPalyHoverImage;
        private String mSoundNormalImage;
        private String mSoundHoverImage;
        private String mMaxWindowNormalImage;
        private String mMaxWindowHoverImage;
        public String PalyNormalImage
        {
            get
            {
                return mPalyNoramlImage;
            }
            set
            {
                mPalyNoramlImage = value;
                // No equality check is made, so assigning the same path again still raises the
                // notification.
                OnPropertyChanged(() => PalyNormalImage);
            }
        }

        public String PalyHoverImage
        {
            get
            {
                return mPalyHoverImage;
            }
            set
            {
                mPalyHoverImage = value;
                OnPropertyChanged(() => PalyHoverImage);
            }
        }

        public String SoundNormalImage
        {
            get
            {
                return mSoundNormalImage;
            }
            set
            {
                mSoundNormalImage = value;
                OnPropertyChanged(() => SoundNormalImage);
            }
        }

        public String SoundHoverImage
        {
            get
            {
                return mSoundHoverImage;
            }
            set
            {
                mSoundHoverImage = value;
                OnPropertyChanged(() => SoundHoverImage);
            }
        }

        public String MaxWindowNormalImage
        {
            get
            {
                return mMaxWindowNormalImage;
            }
            set
            {
                mMaxWindowNormalImage = value;
                OnPropertyChanged(() => MaxWindowNormalImage);
            }
        }

        public String MaxWindowHoverImage
        {
            get
            {
                return mMaxWindowHoverImage;
            }
            set
            {
                mMaxWindowHoverImage = value;
                OnPropertyChanged(() => MaxWindowHoverImage);
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public MVPlayerViewModel()
        {
            // Fields are set directly, so no change notification is raised during construction.
            this.mPalyNoramlImage = CommonParamter.CONTROL_PALY_NORMAL;
            this.mPalyHoverImage = CommonParamter.CONTROL_PALY_HOVER;
            this.mSoundNormalImage = CommonParamter.CONTROL_SOUND_NORMAL;
            this.mSoundHoverImage = CommonParamter.CONTROL_SOUND_HOVER;
            // The normal maximise icon comes from CONTROL_MAXWND, the one constant used here that
            // has no NORMAL suffix.
            this.mMaxWindowNormalImage = CommonParamter.CONTROL_MAXWND;
            this.mMaxWindowHoverImage = CommonParamter.CONTROL_MAXWND_HOVER;
        }
    }
}
