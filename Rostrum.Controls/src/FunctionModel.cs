using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace Rostrum.Controls
{
    /// <summary>
    /// One button of a toolbar or menu: its pictures, title, sizes, command and state. The
    /// toolbar's item template binds an ImgRbtWithoutText to it.
    /// </summary>
    public class FunctionModel : INotifyPropertyChanged
    {
        private string titleContent;
        private string normalButtonImage;
        private string checkButtonImage;
        private bool itemChecked;
        private bool itemEnabled = true;
        private bool notified;
        private bool isShowBanner;
        private bool isShowBanner_Task;

        public event PropertyChangedEventHandler PropertyChanged;

        public string Tag { get; set; }

        public string TitleContent
        {
            get { return titleContent; }
            set { titleContent = value; OnPropertyChanged(); }
        }

        public double TitleFontSize { get; set; } = 18;

        public Brush TextForeground { get; set; } = Brushes.White;

        public double Height { get; set; }

        public double Width { get; set; } = double.NaN;

        public Thickness ControlMargin { get; set; }

        public Thickness TxtMargin { get; set; }

        /// <summary>
        /// The picture shown while unchecked: a pack path or a web address.
        /// </summary>
        public string NormalButtonImage
        {
            get { return normalButtonImage; }
            set { normalButtonImage = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// The picture shown while checked.
        /// </summary>
        public string CheckButtonImage
        {
            get { return checkButtonImage; }
            set { checkButtonImage = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// A small picture in the button's corner, such as the avatar's service mark.
        /// </summary>
        public ImageSource DecImage { get; set; }

        public double ImgWidth { get; set; }

        public double ImgHeight { get; set; }

        public Stretch ImgStretch { get; set; } = Stretch.Uniform;

        public ICommand ExcuteCmd { get; set; }

        /// <summary>
        /// The button opens a submenu in the toolbar's popup.
        /// </summary>
        public bool HasSubMenu { get; set; }

        /// <summary>
        /// The button whose submenu is open.
        /// </summary>
        public bool IsCurrentItem { get; set; }

        public bool ItemChecked
        {
            get { return itemChecked; }
            set { itemChecked = value; OnPropertyChanged(); }
        }

        public bool ItemEnabled
        {
            get { return itemEnabled; }
            set { itemEnabled = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// False after the button was dragged with the toolbar: the release that follows runs no
        /// command (BaseImageRadioButtonCommand.CanExecute uses it up).
        /// </summary>
        public bool CanExecute { get; set; } = true;

        /// <summary>
        /// Shows the unread mark.
        /// </summary>
        public bool Notified
        {
            get { return notified; }
            set { notified = value; OnPropertyChanged(); }
        }

        /// <summary>
        /// Shows the "new" banner.
        /// </summary>
        public bool IsShowBanner
        {
            get { return isShowBanner; }
            set { isShowBanner = value; OnPropertyChanged(); }
        }

        public bool IsShowBanner_Task
        {
            get { return isShowBanner_Task; }
            set { isShowBanner_Task = value; OnPropertyChanged(); }
        }

        protected void OnPropertyChanged([CallerMemberName] string name = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
