using System.Windows;
using SELMELIO.Models;

namespace miviTo.ViewModel
{
    /// <summary>
    /// 系统设置: which page shows (system, about, help: one at a time) and the settings' values,
    /// which the window reads from and writes to app.config.
    /// </summary>
    public class SystemConfigViewModel : BaseModel
    {
        /// <summary>
        /// The system page shows first.
        /// </summary>
        private bool mIsSystemSelected = true;
        private bool mIsAboutSelected;
        private bool mIsHelpSelected;
        private bool mAutoStartUp;
        private bool mAutoUpdateClient = true;
        private bool mMinisizeToPallet;
        private bool mIsRemindSyncRes = true;
        private bool mAutoLockClient;
        private Visibility mUpdateVisibility = Visibility.Collapsed;

        public bool IsSystemSelected
        {
            get { return mIsSystemSelected; }
            // Setting one page flag clears the other two. For example, IsAboutSelected = true
            // gives system false, about true, help false. Setting a flag to false leaves no page
            // selected.
            set { SelectPage(value, false, false); }
        }

        public bool IsAboutSelected
        {
            get { return mIsAboutSelected; }
            set { SelectPage(false, value, false); }
        }

        public bool IsHelpSelected
        {
            get { return mIsHelpSelected; }
            set { SelectPage(false, false, value); }
        }

        public bool AutoStartUp
        {
            get { return mAutoStartUp; }
            set { mAutoStartUp = value; OnPropertyChanged(() => AutoStartUp); }
        }

        public bool AutoUpdateClient
        {
            get { return mAutoUpdateClient; }
            set { mAutoUpdateClient = value; OnPropertyChanged(() => AutoUpdateClient); }
        }

        public bool MinisizeToPallet
        {
            get { return mMinisizeToPallet; }
            set { mMinisizeToPallet = value; OnPropertyChanged(() => MinisizeToPallet); }
        }

        public bool IsRemindSyncRes
        {
            get { return mIsRemindSyncRes; }
            set { mIsRemindSyncRes = value; OnPropertyChanged(() => IsRemindSyncRes); }
        }

        public bool AutoLockClient
        {
            get { return mAutoLockClient; }
            set { mAutoLockClient = value; OnPropertyChanged(() => AutoLockClient); }
        }

        /// <summary>The update button and its red dot: visible when an update is ready.</summary>
        public Visibility UpdateVisibility
        {
            get { return mUpdateVisibility; }
            set { mUpdateVisibility = value; OnPropertyChanged(() => UpdateVisibility); }
        }

        /// <summary>
        /// All three fields change before any notification, so a binding never sees two pages
        /// selected. All three are raised so the cleared pages update too.
        /// </summary>
        private void SelectPage(bool system, bool about, bool help)
        {
            mIsSystemSelected = system;
            mIsAboutSelected = about;
            mIsHelpSelected = help;
            OnPropertyChanged(() => IsSystemSelected);
            OnPropertyChanged(() => IsAboutSelected);
            OnPropertyChanged(() => IsHelpSelected);
        }
    }
}
