/*
 * Maps a resource item to the path of an icon image file. It tries, in turn, a file under the
 * SDK's Images folder named after the item's IconPath, then a path from LantevanPathHelper based
 * on its file extension, and finally the fixed default image. Any other input gets the default
 * image.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Data;
using SELMELIO.Enums;
using SELMELIO.LantevanUtility;
using lantevan.sdk.models;

namespace lantevan.sdk.reader.Converters
{
    /// <summary>
    /// 根据自定义资源图标值获取对应显示的图片路径
    /// </summary>
    public class IconPathConverter : IValueConverter
    {
        private static readonly string defaultImgName = "B-6.png";
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string imgDir = Path.Combine(SdkConstants.SdkDirectory, "Images");
            string defaultImgPath = Path.Combine(imgDir, defaultImgName);
            if (value is ResCircularItemModel)
            {
                ResCircularItemModel resItem = value as ResCircularItemModel;

                string imgPath = Path.Combine(imgDir, resItem.IconPath + ".png");
                // Each candidate is checked with File.Exists, so a path that names a missing file
                // moves on to the next fallback.
                if (!File.Exists(imgPath))
                {
                    imgPath = LantevanPathHelper.GetImagePath(resItem.FileExtension, true,true);
                }
                if (!File.Exists(imgPath))
                {
                    imgPath = defaultImgPath;
                }
                return imgPath;
            }
            return defaultImgPath;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
