/*
 * One selectable playback speed, made of a numeric Value, a display Caption and an IsSelected
 * flag. Each setter only stores its field and raises no change notification.
 */
namespace SELMELIO.Models
{
    public class PlayBackSpeed : BaseModel
    {
        private string _caption;
        private double _value;
        private bool _isSelected;

        public string Caption
        {
            get => _caption;

            set => _caption = value;
        }

        public double Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        /// <summary>
        /// Leaves Value at 0, Caption at null and IsSelected false.
        /// </summary>
        public PlayBackSpeed()
        {
        }

        /// <summary>
        /// The value argument comes before the caption.
        /// </summary>
        public PlayBackSpeed(double value, string caption)
        {
            _value = value;
            _caption = caption;
        }

        public bool IsSelected
        {
            get => _isSelected;

            set => _isSelected = value;
        }
    }
}
