/*
 * Switches the main window to the login view. It first records in the login control which of two
 * sections, school region or beautiful recite, was visible, then hides the main browser and shows
 * the login control.
 */
using SELMELIO.Enums;
using SELMELIO.ZalreMex.ViewModel;
using System.Windows;

namespace SELMELIO.ZalreMex.Commands
{
    public class LoginCommand
    {
        public static void UserLogin()
        {
            var mw = Application.Current.MainWindow as MainWindow;
            if (mw != null)
            {
                if (mw.ucSchollRegion.Visibility == Visibility.Visible)
                {
                    mw.loginControl.mainmenuenus = MainMenuEnums.SchoolRegion;
                }
                else if (mw.ucBeautifulRecite.Visibility == Visibility.Visible)
                {
                    mw.loginControl.mainmenuenus = MainMenuEnums.BeautifulRecite;
                }
                mw.wfhMainBrowser.Visibility = Visibility.Hidden;
                LoginViewModel tmpMdl = (LoginViewModel)mw.loginControl.DataContext;
                tmpMdl.ResetData();
                // mLoadConstant makes InitData run only on the first call for this window; later
                // calls only reset the view model.
                if (!mw.mLoadConstant)
                {
                    tmpMdl.InitData();
                    mw.mLoadConstant = true;
                }
                mw.loginControl.Visibility = Visibility.Visible;
                // Assigned on every call so the window's LoginFinishedCallback points at its own
                // LoginFinished method.
                mw.LoginFinishedCallback = mw.LoginFinished;
            }
        }
    }
}
