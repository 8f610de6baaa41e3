/*
 * Produces the approval status text for a resource from range type, position type and state, in
 * that order; an empty string means no status is shown. The exempt check comes first. Then
 * RangeType_Myself or 录音 resources are left blank, and only the pending and resubmitted states
 * produce "送审".
 */
using SELMELIO.ZalreMex.Common;
using SELMELIO.Models;
using System;
using System.Windows.Data;

namespace SELMELIO.ZalreMex.Converters
{
    /// <summary>
    /// 资源送审状态转换器
    /// 是笔记就不显示状态
    /// 只有教师自建资源且不是引用资源才显示状态  教师自建pb资源不是引用资源(PosType == 1) 录音(Xkdm == SoundXkCode)不显示送审，
    /// </summary>
    public class ResApprovalStatusMultiConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string status = string.Empty;
            // A wrong value count shows nothing rather than throwing.
            if (values == null || values.Length != 3)
            {
                return status;
            }
            string rangeType = values[0].ToString();//全局范围
            string posType = values[1].ToString();//是否是引用资源
            string state = values[2].ToString();//资源状态
            // Because this check comes before the range and type test, exempt resources show "免审"
            // even when they are RangeType_Myself or 录音.
            if (state == UserResourceStatus.NO_APPROVAL_STATUS_STR) //空值(-90免审)
            {
                return "免审";
            }
            // The position type is compared with the enum's decimal value text, produced by
            // ToString("d").
            if (rangeType == UserResourceStatus.RangeType_Myself || posType == SELMELIO.Enums.ResFileTypeEnum.录音.ToString("d"))
            {
                return status;
            }
            // States outside the listed cases, approved included, leave the text empty.
            switch (state)
            {
                //免审
                case UserResourceStatus.NO_APPROVAL_STATUS_STR:
                    status = "免审";
                    break;
                //送审
                case UserResourceStatus.TO_APPROVAL_STATUS_STR:
                case UserResourceStatus.TO_APPROVAL_AGAIN_STR:
                    status = "送审";
                    break;
                //已批准
                case UserResourceStatus.ALLOWED_STATUS_STR:
                    //已批准的资源据说不会显示
                    break;
            }
            return status;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
