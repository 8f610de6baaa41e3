/*
 * Callback with the same shape as a routed event handler: a sender object plus RoutedEventArgs.
 */
using System.Windows;

namespace SELMELIO.ZalreMex.View.UserControls
{
    public delegate void CheckBoxUnChecked(object sender, RoutedEventArgs e);
}
