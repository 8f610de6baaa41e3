/*
 * Gives a group header its text by finding, among the group's items, the first courseware page
 * whose GroupId equals the group's name, and returning that page's ResGroupType.
 */
using SELMELIO.SelvaRa.Common;
using lantevan.sdk.models.LessonData;
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using lantevan.sdk.reader.View.Textbook;

namespace lantevan.sdk.reader.Converters
{
    public class TeachingGroupNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var group = value as System.Windows.Data.CollectionViewGroup;
            if (group == null)
            {
                return string.Empty;
            }
            // Object.Equals compares the boxed values, so the name and GroupId must be the same
            // type to match. No match gives null rather than an empty string.
            var cwPageData = group.Items.OfType<CoursewarePageData>().FirstOrDefault(p =>Object.Equals(group.Name,p.GroupId));
            return cwPageData?.ResGroupType;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return System.Windows.Data.Binding.DoNothing;
        }
    }
}
