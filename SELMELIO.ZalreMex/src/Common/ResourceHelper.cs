using System.Windows;

namespace SELMELIO.ZalreMex.Common
{
    /// <summary>
    /// 界面文字: the strings of the application's resources (App.xaml) by key; an unknown key
    /// gives the key itself.
    /// </summary>
    public static class ResourceHelper
    {
        public static string GetString(string key)
        {
            return Application.Current?.TryFindResource(key) as string ?? key;
        }
    }
}
