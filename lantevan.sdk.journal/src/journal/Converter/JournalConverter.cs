/*
 * WPF value converter that turns a bound cache-state number into display text: the converter
 * parameter when downloaded, pause, waiting or continue text while downloading or paused, and an
 * empty string for the default state.
 */
using Common.CommonUtility;
using lantevan.sdk.journal.Controller;
using lantevan.sdk.journal.Enums;
using System;
using System.Windows.Data;

namespace lantevan.sdk.journal.Converter
{
    public class JournalConverter : IValueConverter
    {
        object IValueConverter.Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a boxed int; null or another type throws here.
            int state = (int)value;

            if (state == (int)CacheState.Downloaded)
            {
                return parameter.ToString();
            }
            else if (state == (int)CacheState.Downloading || state == (int)CacheState.Paused || state == (int)CacheState.Default)
            {
                //图片状态显示
                if (state == (int)CacheState.Downloading)
                {

                    //获取主窗体对象实例
                    var mwnd = JournalMainFrame.GetInstance();
                    var xid = mwnd != null && mwnd.viewController != null ? mwnd.viewController.GetId() : "";
                    // Here value is the state itself, so the state number as text is what gets
                    // compared with the current view controller's ID; without a main frame or
                    // controller xid is empty and the result is "waiting".
                    if (value.ToString() == xid)
                    {
                        return Constant.GetPauseText();
                    }
                    else
                    {
                        return "waiting";
                    }


                }
                else if (state == (int)CacheState.Paused)
                {
                    return Constant.GetContinueText();
                }
                else
                {
                    return "";
                }


            }
                
            // Any other state is returned as the int itself, not as text.
            return state;
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value;

        }
    }
}
