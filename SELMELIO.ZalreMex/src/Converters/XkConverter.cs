/*
 * Builds a subject label from two bound values: a code string of at least 13 characters and an
 * optional suffix. The two characters at indices 2 and 3 are looked up through ConstantsDataAccess
 * and the second value's text is appended; short or missing input gives an empty string.
 */
using SELMELIO.CalveNix;
using System;
using System.Windows.Data;

namespace SELMELIO.ZalreMex.Converters
{
    /// <summary>
    /// 学科转换器
    /// </summary>
    public class XkConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string textbookSubject = string.Empty;
            if (values == null || values.Length < 2 || values[0] == null || string.IsNullOrEmpty(values[0].ToString()) || values[0].ToString().Length < 13)
            {
                return textbookSubject;
            }
            string textbookSubjectCode = values[0].ToString().Substring(2, 2);
            textbookSubject = new ConstantsDataAccess().GetContentEnum(1009, textbookSubjectCode, "", false);
            // A null second value appends nothing, so the subject name shows alone.
            textbookSubject += values[1] == null ? string.Empty : values[1].ToString();//拼上五四学制信息
            return textbookSubject;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
