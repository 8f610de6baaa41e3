using System.Windows.Input;
using GalaSoft.MvvmLight;

namespace Student
{
    /// <summary>
    /// One entry of a menu: its text, its icons, the command it runs with CmdPar, whether it is
    /// checked and whether it is shown.
    /// </summary>
    public class MenuItem : ObservableObject
    {
        private bool isChecked;
        private bool isShow = true;

        public string MenuName { get; set; }

        public ICommand Cmd { get; set; }

        public string CmdPar { get; set; }

        public string Logo { get; set; }

        public string CheckedLogo { get; set; }

        public string MouseOverLogo { get; set; }

        public bool IsChecked
        {
            get { return isChecked; }
            set { Set(ref isChecked, value); }
        }

        public bool IsShow
        {
            get { return isShow; }
            set { Set(ref isShow, value); }
        }
    }
}
