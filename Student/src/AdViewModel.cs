using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using Student.Entity.EN;

namespace Student
{
    /// <summary>
    /// The advertisements of AdView, one at a time: the next one shows on NextCmd, and OpenCmd opens
    /// the page the one shown leads to.
    /// </summary>
    public class AdViewModel : ViewModelBase
    {
        private readonly AdView view;
        private readonly List<AdData> ads;
        /// <summary>
        /// Starts at the first ad and wraps by the count, e.g. with 3 ads 0, 1, 2, 0.
        /// </summary>
        private int index;

        public AdViewModel(AdView view, List<AdData> adData)
        {
            this.view = view;
            ads = adData ?? new List<AdData>();
        }

        public AdData Current
        {
            // Null when there are no ads.
            get { return ads.Count > 0 ? ads[index] : null; }
        }

        public ICommand NextCmd
        {
            get
            {
                // Each read of NextCmd or OpenCmd builds a new command.
                return new RelayCommand(() =>
                {
                    if (ads.Count == 0)
                        return;
                    index = (index + 1) % ads.Count;
                    RaisePropertyChanged(() => Current);
                    view.BeginAnimation();
                });
            }
        }

        public ICommand OpenCmd
        {
            get
            {
                return new RelayCommand(() =>
                {
                    // With no link nothing opens and the view stays open.
                    if (string.IsNullOrEmpty(Current?.LinkUrl))
                        return;
                    AppViewModel.ShowCEFWindow(Current.LinkUrl, Current.Title);
                    view.Close();
                });
            }
        }
    }
}
