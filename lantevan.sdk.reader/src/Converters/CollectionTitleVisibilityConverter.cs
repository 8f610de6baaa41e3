/*
 * Decides whether a grouped header in a bound list is shown: for a collection view group it scans
 * the items for any page whose State equals 2, then uses the converter parameter to pick which of
 * the two cases is visible. Converting back leaves the source untouched.
 */
using System;
using System.Windows.Data;

namespace lantevan.sdk.reader.Converters
{
    /// <summary>
    /// 我的收藏导航栏、我的收藏面板标题显示隐藏控制
    /// </summary>
    public class CollectionTitleVisibilityConverter : IValueConverter
    {
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            System.Windows.Data.CollectionViewGroup colViewGroup = (System.Windows.Data.CollectionViewGroup)value;
            if (colViewGroup == null || colViewGroup.Name == null)
            {
                return System.Windows.Visibility.Collapsed;
            }
            else
            {
                bool hasDisComment = false;
                int showType = -1;
                // A parameter text that does not parse leaves showType at 0, since TryParse writes
                // zero on failure. For example, parameter "1" with one item in State 2 gives
                // Visible, while parameter "0" for the same group gives Collapsed.
                int.TryParse(parameter.ToString(), out showType);
                foreach (var item in colViewGroup.Items)
                {
                    // Every item must be a CoursewarePageData, because any other type makes this
                    // cast throw.
                    lantevan.sdk.models.LessonData.CoursewarePageData data = (lantevan.sdk.models.LessonData.CoursewarePageData)item;
                    if (data.State == 2)
                    {
                        hasDisComment = true;
                        break;
                    }
                }
                if (showType == 0)
                    return !hasDisComment ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                else if (showType == 1)
                    return hasDisComment ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                else
                    return System.Windows.Visibility.Collapsed;
            }
        }

        public object ConvertBack(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
