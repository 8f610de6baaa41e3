/*
 * A bindable model that extends AppCenterModel with an image source and a user id; only
 * ImageSource raises a change notification when it is assigned.
 */
namespace SELMELIO.ZalreMex.Model
{
    using SELMELIO.Models;
    using System.Runtime.CompilerServices;

    public class AppToolsModel : AppCenterModel
    {
        private string mImageSource;
        private string mUserId;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppToolsModel()
        {
        }

        public string ImageSource
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mImageSource;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.mImageSource = value;
                // The lambda names the property for the base class's notification, so bound views
                // refresh after every assignment, even when the value is unchanged.
                base.OnPropertyChanged<string>(() => this.ImageSource);
            }
        }

        public string UserId
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mUserId;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // No notification is raised here, so a view bound to UserId does not see later
                // changes.
                this.mUserId = value;
            }
        }
    }
}
