/*
 * Counts the transfer items in a bound collection whose state is not Edited, Uploaded or Deleted,
 * for display as a number; ConvertBack returns null.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media.Animation;
using SELMELIO.Models;
using lantevan.sdk.utility.Extensions;

#endregion

namespace lantevan.sdk.utility.Converters
{
    public class TotalProcessCheckConverter : IValueConverter
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int pendingCount = 0;
            IEnumerable enumerable = value as IEnumerable;
            // Null or non-enumerable input gives 0 rather than an error.
            if (enumerable == null)
                return pendingCount;

            // Cast throws if any element is not a TransferFileModel; for example states Uploaded,
            // Edited and one other state give 1.
            pendingCount = enumerable.Cast<TransferFileModel>().Where(w => w.State != TransferState.Edited && w.State != TransferState.Uploaded && w.State != TransferState.Deleted).Count();
            return pendingCount;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
