/*
 * Formats a byte count, given as any value whose text parses as a long, into a KB, MB or "GB以上"
 * label; null or non-numeric input gives an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace SELMELIO.ZalreMex.Converters
{
    /// <summary>
    /// 文件大小
    /// 只支持KB和MB，大于1G返回大于1G
    /// </summary>
    public class FileSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            long size;
            if(value == null || !long.TryParse(value.ToString(),out size))
            {
                return string.Empty;
            }
           // Whole KB are rounded first and the larger units come from that rounded figure, e.g.
           // 1536000 bytes gives 1500 KB, then 1500/1024 rounded to two places is 1.46, shown as
           // "1.46MB".
           double kb = Math.Round(size / 1024.0, 0, MidpointRounding.AwayFromZero);
           // The test is strict, so exactly 1024 KB still prints as "1024KB".
           if (kb > 1024)
           {
               double mb = Math.Round(kb / 1024.0, 2, MidpointRounding.AwayFromZero);
               if (mb > 1024)
               {
                   return Math.Round(mb / 1024.0, 2, MidpointRounding.AwayFromZero)+ "GB以上";
               }
               else
               {
                   return mb + "MB";
               }
           }
           else
           {
               return kb + "KB";
           }
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
