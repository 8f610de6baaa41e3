/*
 * Holds the screen state for the recite page as one lazily created shared object. The object
 * builds the player history and the section view models in its constructor. SwitchViewCommand sets
 * PlayerVisibility, and ClassItemVisibility is always its inverse. The player and the class items
 * therefore take turns being shown, and any binding to either property is told when the player's
 * visibility changes.
 */
using System.Windows;
using SELMELIO.ZalreMex.Model.BRecite;
using SELMELIO.Networks;
using System.Windows.Input;
using Microsoft.Practices.Prism.Commands;
using Newtonsoft.Json;
using SELMELIO.ZalreMex.ViewModel.BeautifulReciteItems;
using SELMELIO.ZalreMex.ViewModel.Player;
using SELMELIO.LocalDB;
using SELMELIO.CalveNix;

namespace SELMELIO.ZalreMex.ViewModel.BRecite
{
    public class BeautifulReciteViewModel : Microsoft.Practices.Prism.ViewModel.NotificationObject
    {
        private static readonly object _lock = new object();
        private static BeautifulReciteViewModel _instance = null;
        public static BeautifulReciteViewModel Instance
        {
            get
            {
                if (_instance != null)  //懒汉式,提高性能  
                    return _instance;
                // The lock and the second null check make sure that threads racing on first access
                // create only one instance.
                lock (_lock)
                {
                    if (_instance == null)
                        _instance = new BeautifulReciteViewModel();
                }
                return _instance;
            }
        }

        private Visibility _playerVisibility = Visibility.Collapsed;
        public Visibility PlayerVisibility
        {
            get
            {
                return _playerVisibility;
            }
            set
            {
                // Assigning the current value again raises no notifications.
                if (_playerVisibility != value)
                {
                    _playerVisibility = value;
                    RaisePropertyChanged(() => PlayerVisibility);
                    // ClassItemVisibility has no field or setter and is computed from
                    // PlayerVisibility. It must be raised here, or its bindings would keep a stale
                    // value.
                    RaisePropertyChanged(() => ClassItemVisibility);
                }
            }
        }

        public Visibility ClassItemVisibility
        {
            get
            {
                // Anything but Visible counts as hidden. For example, a player that is Collapsed
                // or Hidden gives Visible here, and a player that is Visible gives Collapsed.
                if (PlayerVisibility != Visibility.Visible) return Visibility.Visible;
                else return Visibility.Collapsed;
            }
        }

        public Player.PlayHistoryViewModel PlayerHisVm { get; private set; }
        public ReadingItemViewModel ReadingItemVm { get; private set; }
        public WKCItemViewModel WKCItemVm { get; private set; }
        public SubjectItemViewModel SubjectItemVm { get; private set; }
        public ActivityItemViewModel ActivityItemVm { get; private set; }
        public HotItemViewModel HotItemVm { get; private set; }

        public ICommand SwitchViewCommand { get; set; }
        public BeautifulReciteViewModel()
        {
            // The parameter is a nullable Visibility, so the command still runs when no parameter
            // is bound.
            SwitchViewCommand = new DelegateCommand<Visibility?>(DoSwitched);

            PlayerHisVm = Player.PlayHistoryViewModel.Instance.BuildPlayer();

            ReadingItemVm = new ReadingItemViewModel();
            WKCItemVm = new WKCItemViewModel();
            SubjectItemVm = new SubjectItemViewModel();
            ActivityItemVm = new ActivityItemViewModel();
            HotItemVm = new HotItemViewModel();
        }

        private void DoSwitched(Visibility? visibility)
        {
            // A null parameter counts as Visible, so invoking the command with no parameter shows
            // the player and hides the class items.
            PlayerVisibility = visibility == null ? Visibility.Visible : (Visibility)visibility;
        }
    }
}
