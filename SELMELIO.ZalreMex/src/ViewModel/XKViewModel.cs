/*
 * Holds a selection flag and an Id and Value string pair as bindable state. Each setter stores the
 * value and then calls OnPropertyChanged from BaseModel with a property expression.
 */
using SELMELIO.Models;

namespace SELMELIO.ZalreMex.ViewModel
{
    public class XKViewModel : BaseModel
    {
        #region Private Properties

        private bool mSelected;

        #endregion 

        #region Public Properties

        public bool Selected
        {
            get { return mSelected; }
            set
            {
                // There is no equality check, so every assignment notifies, even when the value is
                // unchanged.
                mSelected = value;
                OnPropertyChanged(() => Selected);
            }
        }

        private string mId;

        public string Id
        {
            get { return mId; }
            set
            {
                mId = value;
                OnPropertyChanged(() => Id);
            }
        }

        private string mValue;

        public string Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                OnPropertyChanged(() => Value);
            }
        }

        #endregion 
    }
}
