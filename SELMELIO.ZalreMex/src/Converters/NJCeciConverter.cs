/*
 * Builds a textbook type label from a code string of at least 13 characters by cutting it at fixed
 * positions and looking each piece up through ConstantsDataAccess. Shorter, empty or null input
 * gives an empty string.
 */
using SELMELIO.CalveNix;
using System;
using System.Windows.Data;

namespace SELMELIO.ZalreMex.Converters
{
    /// <summary>
    /// NJ值转换器 内数据[003]：教材类型
    /// </summary>
    public class NJCeciConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string ceci = string.Empty;
            if (value == null || string.IsNullOrEmpty(value.ToString()) || value.ToString().Length < 13)
            {
                return ceci;
            }
            ConstantsDataAccess constantsDataAccess = new ConstantsDataAccess();
            string njdm = value.ToString();
            // The two characters at indices 8 and 9 are the key for the first lookup, whose text
            // forms the end of the label.
            string teachingmaterialsCodececi = njdm.Substring(8, 2);
            string tbsxstr = constantsDataAccess.GetContentEnum(1010, teachingmaterialsCodececi, "", false);
            string leixing = njdm.Substring(1, 1);
            // An "@" at index 1 returns that text alone, with no type prefix.
            if (leixing == "@")
            {
                return tbsxstr;
            }
            string buquanceci = njdm.Substring(7, 1);
            // The second key joins the characters at indices 1 and 7, and the label then reads
            // "type-text".
            string typestr = constantsDataAccess.GetContentEnum(1008, leixing + buquanceci, "", false);
            return typestr + "-" + tbsxstr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
