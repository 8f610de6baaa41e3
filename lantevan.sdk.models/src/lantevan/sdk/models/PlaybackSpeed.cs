/*
 * Bindable playback speed option; each setter stores the value and then calls OnPropertyChanged
 * with the property's name, even when the value is unchanged.
 */
using SELMELIO.Models;

namespace lantevan.sdk.models
{
    public class PlaybackSpeed : BaseModel
    {
        private string _caption;        //标题文字

        public string Caption
        {
            get { return _caption; }
            set
            {
                _caption = value;
                OnPropertyChanged("Caption");
            }
        }

        /// <summary>
        /// Defaults to 1.0 rather than 0 until a value is assigned.
        /// </summary>
        private double _value = 1.0; //值

        public  double Value
        {
            get { return _value; }
            set
            {
                _value = value;
                OnPropertyChanged("Value");
            }
        }

        private bool _isSelected; //是否是选中状态

        public  bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                // Setting this does not clear IsSelected on other options, so any single-selection
                // rule must be kept by the caller.
                _isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }
    }
}
