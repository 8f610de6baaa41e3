/*
 * Shows a dialog for choosing how a resource is shared. On construction it loads the group list
 * for the logged-in user. Confirm only succeeds once a sharing category is chosen, and Cancel sets
 * DialogResult false.
 */
using SELMELIO.SelvaRa.Paramter;
using Microsoft.Practices.Prism.Commands;
using Microsoft.Practices.Prism.ViewModel;
using lantevan.Brivenex.Models;
using System.Windows.Input;
using SELMELIO.Windows;

namespace lantevan.Brivenex.ViewModels
{
    public class SharedObjectViewModel : NotificationObject
    {
        public SharedObjectViewModel()
        {
            // Runs once, when the dialog is created, so reopening the dialog reloads the groups.
            SharedGroupInfo.GroupsInfoModel = LantevanService.GroupList(CommonParamter.Instance.LoginUserId);

            CancelCommand = new DelegateCommand(() =>
            {
                DialogResult = false;
            });
            ConfirmCommand = new DelegateCommand(DoConfirmed);
        }

        #region Property

        private bool? _dialogResult = null;
        public bool? DialogResult
        {
            get
            {
                return _dialogResult;
            }
            set
            {
                _dialogResult = value;
                RaisePropertyChanged(() => DialogResult);
            }
        }

        public ICommand ConfirmCommand { get; set; }

        public ICommand CancelCommand { get; set; }

        public SharedObjectModel SharedGroupInfo { get; set; } = new SharedObjectModel();
        #endregion Property

        private void DoConfirmed()
        {
            // Without a chosen category an info box is shown and DialogResult stays unchanged, so
            // the dialog stays open.
            if (!SharedGroupInfo.IsNeedShared)
            {
                CustomMessageBox.Info("请选择共享类别", "确认");
                return;
            }

            DialogResult = true;
        }
    }
}
