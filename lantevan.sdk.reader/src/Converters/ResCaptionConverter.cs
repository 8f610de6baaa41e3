/*
 * Chooses the caption shown for a custom resource: for either of the two resource model types it
 * prefers DisplayInfo and falls back to Title when DisplayInfo is null or empty. Convert delegates
 * to the static GetCaption, so other code can reuse the same rule.
 */
using SELMELIO.Models;
using System;
using System.Globalization;
using System.Windows.Data;
using lantevan.sdk.reader.Lesson.Prepare.Models;

namespace lantevan.sdk.reader.Converters
{
    /// <summary>
    /// 自定义资源显示文字值转换
    /// </summary>
    public class ResCaptionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return GetCaption(value);
        }

        /// <summary>
        /// 显示自定义资源显示文字值
        /// </summary>
        public static string GetCaption(object value)
        {
            if (value is ResourcesModel)
            {
                ResourcesModel res = (ResourcesModel)value;
                if (!string.IsNullOrEmpty(res.DisplayInfo))
                    return res.DisplayInfo;
                return res.Title;
            }
            else if (value is EmbedResItemModel)
            {
                EmbedResItemModel model = (EmbedResItemModel)value;
                if (!string.IsNullOrEmpty(model.DisplayInfo))
                    return model.DisplayInfo;
                return model.Title;
            }
            // Any other value, including null, yields a null caption.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
