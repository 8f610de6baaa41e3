/*
 * Callback that takes a user photo string and a user name, returning nothing.
 */
namespace SELMELIO.ZalreMex.Common
{
    public delegate void SetUserPhoto(string userPhoto, string userName);
}
