/*
 * Builds a readable size label for a TextbookModel from the sum of its book and resource sizes. It
 * picks KB, MB or GB by byte thresholds of 1024, 1048576 and 1073741824, and any value that is not
 * a textbook gives null.
 */
using SELMELIO.Models;
using System;
using System.Globalization;
using System.Windows.Data;

namespace SELMELIO.ZalreMex.Converters
{
    /// <summary>
    /// 教材大小转换器-支持PDF大小
    /// </summary>
    public class BookSizeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is TextbookModel))
            {
                return null;
            }
            TextbookModel bkModel = (TextbookModel)value;
            //文件总大小
            long totalSize = bkModel.BookSize + bkModel.ResSize;
            //显示大小
            string display = "0 KB";
            //1MB = 1024KB 
            //KB
            if (totalSize < 1048576)
            {
                //小于1KB显示 1kb
                if (totalSize < 1024)
                {
                    long kb = totalSize / 100;
                    display = "约" + (kb > 1 ? kb : 1) + "kb";
                }
                else
                {
                    // Integer division truncates, e.g. 5000 bytes gives 5000/1024 = 4, shown as
                    // "4kb".
                    display = totalSize / 1024 + "kb";
                }
            }
            //GB
            else if (totalSize > 1073741824)
            {
                // Only sizes strictly above 1073741824 land here, so exactly that size falls
                // through to the MB branch as "1024MB". The double literal forces floating
                // division, e.g. 1610612736 bytes gives 1.5GB.
                display = Math.Round(totalSize / (1024 * 1024 * 1024.00), 2, MidpointRounding.AwayFromZero) + "GB";
            }
            //MB
            else
            {
                // Two integer divisions truncate, e.g. 1536000 bytes gives 1500 and then 1, shown
                // as "1MB".
                display = totalSize / 1024 / 1024 + "MB";
            }
            return String.Format("{0}", display);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
