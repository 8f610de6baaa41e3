/*
 * Turns a bound resource model into the approval-status label shown beside it, giving text only
 * when the resource passes the exclusion checks. A non-model value or an excluded resource yields
 * an empty string. The state then picks "免审" for exempt, "送审" for either submission state, and
 * nothing for approved or other states.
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
    /// 只有教师自建资源才显示状态 教师自建资源不是引用资源(PosType == 1) 教师自建资源不是分题(Ex1 != FractionTitle)
    /// </summary>
    public class ResApprovalStatusConverter : IValueConverter
    {
        /// <summary>
        /// Returns text only for teacher-built resources.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // A null value also fails this type test, so it yields an empty string instead of
            // throwing.
            if (!(value is UserResourceModel))
            {
                return string.Empty;
            }
            UserResourceModel resource = (UserResourceModel)value;
            // Resources with the Myself range, referenced resources (PosType 1) and fraction-title
            // resources show no status.
            if (resource.RangeType == UserResourceStatus.RangeType_Myself || resource.PosType == 1 || resource.Ex1 == UserResourceStatus.FractionTitle)
            {
                return string.Empty;
            }
            // Starting empty means any state not matched below, including approved, shows no
            // label.
            string status = string.Empty;
            switch (resource.State)
            {
                //免审
                case UserResourceStatus.NO_APPROVAL_STATUS:
                    status = "免审";
                    break;
                //送审
                case UserResourceStatus.TO_APPROVAL_STATUS:
                // A first submission and a resubmission share the same "送审" label.
                case UserResourceStatus.TO_APPROVAL_AGAIN:
                    status = "送审";
                    break;
                //已批准
                case UserResourceStatus.ALLOWED_STATUS:
                    //已批准的资源据说不会显示
                    break;
            }
            return status;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only a one-way binding can use this converter, because writing back to the source
            // throws.
            throw new NotImplementedException();
        }
    }
}
