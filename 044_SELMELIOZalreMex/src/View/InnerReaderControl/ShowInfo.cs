using SELMELIO.Windows;

namespace SELMELIO.ZalreMex.View.InnerReaderControl
{
    public delegate void ShowInfo(ToastInfo toastInfo);
}
