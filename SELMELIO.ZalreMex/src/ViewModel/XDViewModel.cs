/*
 * Pairs an Id with a display Value for binding. Each setter stores the new value and then raises a
 * change notification for that property, so a bound view refreshes whenever either one is
 * assigned.
 */
using SELMELIO.Models;
using System.Linq.Expressions;
namespace SELMELIO.ZalreMex.ViewModel
{
    public class XDViewModel : BaseModel
    {
        private string mId;
        /// <summary>
        /// Id
        /// </summary>
        public string Id
        {
            get { return mId; }
            set
            {
                mId = value;
                OnPropertyChanged<string>(() => Id);
            }
        }

        private string mValue;
        /// <summary>
        /// Value
        /// </summary>
        public string Value
        {
            get { return mValue; }
            set
            {
                mValue = value;
                OnPropertyChanged<string>(() => Value);
            }
        }
    }
}
