/*
 * Callback that takes one phone number string and returns nothing.
 */
namespace SELMELIO.ZalreMex.View.UserControls
{
    public delegate void BindingPhone(string phonenumber);
}
