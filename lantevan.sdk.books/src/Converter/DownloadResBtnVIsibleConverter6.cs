/*
 * Converts a download state, a device-type flag set and an optional fourth id value into a button
 * visibility; the button is hidden only when the fourth value is present, its id is non-empty, the
 * state is not 100 to 104, and the type has the DIF_Sw2p2 bit set.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace lantevan.sdk.books.Converter
{
    public class DownloadResBtnVIsibleConverter6 : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            int state = (int)values[0];
            int type = (int)values[1];
            string mTvid = values.Length > 3 ? (string)values[3] : null;
            // With three or fewer values the id is null and the result is Visible. For example,
            // state 5 with a non-empty id and a type that includes DIF_Sw2p2 gives Hidden, while
            // state 102 with the same inputs gives Visible.
            if (values.Length > 3 && state != 100 && state != 101 && state != 102 && state != 103 && state != 104 && !String.IsNullOrEmpty(mTvid) && ((int)type & (int)SELMELIO.Models.DeviceFlags.DIF_Sw2p2) == (int)SELMELIO.Models.DeviceFlags.DIF_Sw2p2)
            {
                return Visibility.Hidden;
            }
            else
            {
                return Visibility.Visible;
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
