/*
 * Maps a code string of at least 13 characters to a publisher name by taking the three characters
 * at indices 4 to 6 and looking them up through ConstantsDataAccess; null, empty or shorter input
 * gives an empty string.
 */
using SELMELIO.CalveNix;
using System;
using System.Windows.Data;

namespace SELMELIO.ZalreMex.Converters
{
    /// <summary>
    /// 机构值转换器 用户代码
    /// </summary>
    public class PublisherConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string publisher = string.Empty;
            if (value == null || string.IsNullOrEmpty(value.ToString()) || value.ToString().Length < 13)
            {
                return publisher;
            }
            // This cut needs only seven characters, so the 13-character minimum always covers it.
            string displayJgdmCode = value.ToString().Substring(4, 3);
            publisher = new ConstantsDataAccess().GetContentEnum(1012, displayJgdmCode, "", false);
            return publisher;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
