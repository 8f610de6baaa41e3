/*
 * Callback that receives one ToastInfo instance and returns nothing to the caller.
 */
using SELMELIO.Windows;

namespace SELMELIO.ZalreMex.View.InnerReaderControl
{
    public delegate void ShowInfo(ToastInfo toastInfo);
}
