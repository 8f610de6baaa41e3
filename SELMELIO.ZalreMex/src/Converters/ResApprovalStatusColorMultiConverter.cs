/*
 * Chooses the brush for a resource's approval state from three bound values, in order: range type,
 * position type and state string. It runs the same tests in the same order as
 * ResApprovalStatusMultiConverter, so the colour stays in step with the status text. Exempt
 * resources get the alternate brush, and everything else gets the default green one.
 */
using SELMELIO.ZalreMex.Common;
using SELMELIO.Models;
using System;
using System.Windows.Data;
using System.Windows.Media;

namespace SELMELIO.ZalreMex.Converters
{
    /// <summary>
    /// 资源送审状态颜色转换器
    /// </summary>
    public class ResApprovalStatusColorMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The default brush is returned for a wrong value count, for RangeType_Myself or 录音
            // resources, for pending, resubmitted and approved states, and for any unknown state.
            SolidColorBrush color = new SolidColorBrush(Color.FromArgb(255, 26, 132, 89));
            if (values == null || values.Length != 3)
            {
                return color;
            }
            string rangeType = values[0].ToString();//全局范围
            string posType = values[1].ToString();//是否是引用资源
            string state = values[2].ToString();//资源状态
            // The exempt check runs before the range and type checks, so an exempt resource gets
            // the alternate brush even when it is RangeType_Myself or a 录音 file.
            if (state == UserResourceStatus.NO_APPROVAL_STATUS_STR) //空值(-90免审)
            {
                color = new SolidColorBrush(Color.FromArgb(255, 254, 139, 144));
                return color;
            }
            // ToString("d") gives the enum member's underlying integer as decimal text, which is
            // the form the bound position type is compared in.
            if (rangeType == UserResourceStatus.RangeType_Myself || posType == SELMELIO.Enums.ResFileTypeEnum.录音.ToString("d"))
            {
                return color;
            }
            switch (state)
            {
                //免审
                case UserResourceStatus.NO_APPROVAL_STATUS_STR:
                    color = new SolidColorBrush(Color.FromArgb(255, 254, 139, 144));
                    break;
                //送审
                case UserResourceStatus.TO_APPROVAL_STATUS_STR:
                // Both pending states use the same brush as the default.
                case UserResourceStatus.TO_APPROVAL_AGAIN_STR:
                    color = new SolidColorBrush(Color.FromArgb(255, 26, 132, 89));
                    break;
                //已批准
                case UserResourceStatus.ALLOWED_STATUS_STR:
                    //已批准的资源据说不会显示
                    break;
            }
            return color;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
