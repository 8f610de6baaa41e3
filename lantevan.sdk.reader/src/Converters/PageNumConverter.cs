/*
 * Turns an internal page number into the number shown to the user, using ranges of the raw value
 * to tell body, front and back pages apart.
 */
using System;

using System.Globalization;
using System.Linq;
using System.Windows.Data;
using lantevan.sdk.reader.View.Textbook;

namespace lantevan.sdk.reader.Converters
{
    /// <summary>
    /// 页码类型转换
    /// </summary>
    public class PageNumConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var pnum = (int)value;
            // The back-cover number is one past the largest body key below 1000: keys 1 to 120
            // plus 1001 make a back page such as 3001 show 121. Max throws if no key is below
            // 1000, and values such as 1000 or 2000 fall through unchanged.
            var maxKeyFrist = BaseBookReader.Instance.DicPageNumByIndex.Keys.Where(p => p < 1000).Max();
            //当页码在1000～2000之间(封面到目录)显示为0
            if (pnum > 1000 && pnum < 2000)
                return 0;
            else if (pnum >= 0 && pnum < 1000)//数据类型为10 显示数值本身
                return pnum;
            else if (pnum > 3000 && pnum < 4000)//数据类型为30(封底页)显示页面集合最大值加1
                return maxKeyFrist + 1;
            return pnum;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
