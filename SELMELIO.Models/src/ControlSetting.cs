/*
 * Holds display settings for a control: a background kept as a string, plus opacity, width and
 * height as doubles. Each property only reads or writes its own backing field, and no setter
 * checks ranges or raises change events itself. Any double, including negative or NaN, is stored
 * as given.
 */
namespace SELMELIO.Models
{
    public class ControlSetting : BaseModel
    {
        private string _background;
        /// <summary>
        /// Until set, the three doubles stay at 0 and the background stays null.
        /// </summary>
        private double _opacity;
        private double _width;
        private double _height;

        /// <summary>
        ///     Gets or sets background.
        /// </summary>
        public string Background
        {
            get
            {
                return this._background;
            }
            set
            {
                this._background = value;
            }
        }

        /// <summary>
        ///     Gets or sets opacity.
        /// </summary>
        public double Opacity
        {
            get
            {
                return this._opacity;
            }
            set
            {
                this._opacity = value;
            }
        }

        /// <summary>
        ///     Gets or sets width.
        /// </summary>
        public double Width
        {
            get
            {
                return this._width;
            }
            set
            {
                this._width = value;
            }
        }

        /// <summary>
        ///     Gets or sets height.
        /// </summary>
        public double Height
        {
            get
            {
                return this._height;
            }
            set
            {
                this._height = value;
            }
        }
    }
}
