using System.ComponentModel;

namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// 标题栏: the picture of the maximise button (it shows restore while maximised).
    /// </summary>
    public class TeacherTitleViewModel : INotifyPropertyChanged
    {
        private string mMaximizedNormalImage = "ImageResources/A84_Maximaze.png";

        public event PropertyChangedEventHandler PropertyChanged;

        public string MaximizedNormalImage
        {
            get { return mMaximizedNormalImage; }
            set
            {
                mMaximizedNormalImage = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(MaximizedNormalImage)));
            }
        }
    }
}
