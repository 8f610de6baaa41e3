/*
 * Holds a type id, a title and a selection flag as bindable state. Each setter stores the new
 * value and then raises a Prism property change notification for that property.
 */
using Microsoft.Practices.Prism.ViewModel;

namespace SELMELIO.ZalreMex.ViewModel.Series
{
    public class HotSeriesViewModel : NotificationObject
    {
        #region Private Properties

        private string mTypeId;
        private string mTitle;
        private bool mSelected;

        #endregion 

        #region Public Properties

        public string TypeId
        {
            get { return mTypeId; }
            set
            {
                mTypeId = value;
                RaisePropertyChanged(() => TypeId);
            }
        }

        public string Title
        {
            get { return mTitle; }
            set
            {
                mTitle = value;
                RaisePropertyChanged(() => Title);
            }
        }

        public bool Selected
        {
            get { return mSelected; }
            set
            {
                // There is no equality check, so every assignment raises a notification, even one
                // that repeats the current value.
                mSelected = value;
                RaisePropertyChanged(() => Selected);
            }
        }

        #endregion 
    }
}
