/*
 * Holds one selectable entry with display text, an id and a checked flag; each setter stores the
 * value and raises OnPropertyChanged from BaseModel, so a bound list shows edits to any of the
 * three, even repeated ones.
 */
using SELMELIO.Models;

namespace SELMELIO.ZalreMex.Model
{
    public class ZyTypeModel : BaseModel
    {
        private string mShowText;

        public string ShowText
        {
            get { return mShowText; }
            set 
            { 
                mShowText = value;
                OnPropertyChanged(() => ShowText);
            }
        }

        private bool mIsChecked;

        public bool IsChecked
        {
            get { return mIsChecked; }
            set 
            { 
                mIsChecked = value;
                OnPropertyChanged(() => IsChecked);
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
    }
}
