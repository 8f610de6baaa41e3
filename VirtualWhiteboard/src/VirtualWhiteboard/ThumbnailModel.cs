/*
 * Bindable model for one page thumbnail, raising PropertyChanged for the page number, image,
 * enabled state and selection. Its setters notify on every assignment, even when the value does
 * not change, and some also notify dependent properties.
 */
using System.Windows;

namespace VirtualWhiteboard
{
    public class ThumbnailModel : System.ComponentModel.INotifyPropertyChanged
    {
        public string ID { get; set; }

        private int _PageNo;

        /// <summary>
        /// PageNoDisplay depends on PageNo, so both names are raised together.
        /// </summary>
        public int PageNo
        {
            get { return _PageNo; }
            set
            {
                _PageNo = value;
                OnPropertyChanged("PageNo");
                OnPropertyChanged("PageNoDisplay");
            }
        }

        /// <summary>
        /// One-based page number shown to the user; PageNo 0 displays as 1.
        /// </summary>
        public int PageNoDisplay
        {
            get
            {
                return this.PageNo + 1;
            }
        }

        private System.Windows.Media.Imaging.BitmapImage _Img;

        public System.Windows.Media.Imaging.BitmapImage Img
        {
            get { return _Img; }
            set
            {
                _Img = value;
                OnPropertyChanged("Img");
            }
        }

        public string ImgPath
        {
            get; set;
        }

        public string ThumbnailImgPath
        {
            get
            {
                // Replaces every ".jpg" in the path, case-sensitive, with ".png"; a null ImgPath
                // throws here.
                return ImgPath.Replace(".jpg", ".png");
            }
        }

        private bool _Enable = true;
        public bool Enable
        {
            get { return _Enable; }
            set
            {
                _Enable = value;

                OnPropertyChanged("Enable");

                // DeleteEnable is the inverse of Enable: enabled pages collapse the delete option,
                // and disabled pages show it.
                if (_Enable)
                {
                    DeleteEnable = Visibility.Collapsed;
                }
                else
                {
                    DeleteEnable = Visibility.Visible;
                }
            }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private Visibility _DeleteEnable = Visibility.Collapsed;
        public Visibility DeleteEnable
        {
            get { return _DeleteEnable; }
            set
            {
                _DeleteEnable = value;
                OnPropertyChanged("DeleteEnable");
            }
        }

        /// <summary>
        /// Starting with an empty handler means PropertyChanged is never null, so OnPropertyChanged
        /// can invoke it without checking.
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged = (sender, e) =>
        {
        };

        public void OnPropertyChanged(string name)
        {
            this.PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(name));
        }
    }
}
