/*
 * Turns a TextbookModel into an "updated at" label by parsing its ModifyTime string; any other
 * value or an unparsable time gives null, and converting back always returns null.
 */
using SELMELIO.Models;
using System;
using System.Globalization;
using System.Windows.Data;

namespace SELMELIO.ZalreMex.Converters
{
    /// <summary>
    /// 发布时间转换器
    /// </summary>
    public class BookPubDateConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is TextbookModel))
            {
                return null;
            }
            DateTime pubDate;
            // The text must match the pattern exactly, with 24-hour time. The null provider means
            // the current culture, and the parsed DateTime is then printed in that culture's
            // default format.
            if (!DateTime.TryParseExact(((TextbookModel)value).ModifyTime, "yyyy-MM-dd HH:mm:ss", null, DateTimeStyles.None, out pubDate))
            {
                return null;
            }
            return String.Format("更新时间：{0}", pubDate);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
