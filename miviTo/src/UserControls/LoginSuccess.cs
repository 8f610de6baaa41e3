using miviTo.ViewModel;

namespace miviTo.UserControls
{
    /// <summary>Called by the login panel with the account a login authorised.</summary>
    public delegate void LoginSuccess(DemoLoginModel loginModel);
}
