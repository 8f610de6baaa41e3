using SELMELIO.ZalreMex.ViewModel;
namespace SELMELIO.ZalreMex.View.UserControls
{
    /// <summary>
    /// 登录成功
    /// </summary>
    public delegate void LoginSuccess(LoginViewModel vm, LoginControl window);
}
