/*
 * WPF value converter mapping a bound journal ID to a label for either the download or the read
 * control, picked by the converter parameter and the ID's state in JournalCache. In read mode, a
 * downloaded journal whose book directory is missing has its cache entry removed, so evaluating
 * the binding can change cache state.
 */
using Common.CommonUtility;
using lantevan.sdk.journal.Controller;
using lantevan.sdk.journal.Enums;
using System;
using System.Windows.Data;

namespace lantevan.sdk.journal.Converter
{
    public class NJCeciConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null)
            {
                return Constant.GetDownLoadText();
            }
            // A null value is handled above, so only the parameter is checked here; any parameter
            // other than the two modes returns the bound value as text.
            if (parameter == null || (parameter.ToString() != "download" && parameter.ToString() != "read"))
            {
                return value.ToString();
            }
            int state = 0;
            int ID = -1;
            // From here on the value must be a boxed int ID; a string ID would throw
            // InvalidCastException.
            ID = (int)value;
            state = Model.JournalCache.GetState(ID);

            if (state == (int)CacheState.Deleted)
            {
                return Constant.GetDownLoadText();
            }
            else if (state == (int)CacheState.Downloaded)
            {
                if (parameter.ToString() == "download")
                {
                    return Constant.GetDeleteText();
                }
                else
                {
                    string BookID = Model.JournalCache.GetBookID(ID);
                    // Service or local path is chosen by Util.IsServiceDownload, keyed by the
                    // cached book ID and the journal ID.
                    string path = Util.IsServiceDownload ? Io.ServicePath.GetBookDir(BookID, ID) : Io.LocalPath.GetBookDir(BookID, ID);
                    if (!SELMELIO.WinAPI.Helper.File.DirectoryExists(path))
                    {
                        // A downloaded state without its folder is treated as invalid: the entry
                        // is dropped and the download text offered again instead of the delete
                        // text.
                        Model.JournalCache.DeleteUnVaild(ID);
                        return Constant.GetDownLoadText();
                    }
                    else
                    {
                        return Constant.GetDeleteText();
                    }
                }
            }
            else if (state == (int)CacheState.Downloading || state == (int)CacheState.Paused || state == (int)CacheState.Default)
            {
                //图片状态显示
                if (state == (int)CacheState.Downloading)
                {
                    if (parameter.ToString() == "download")
                    {
                        //获取主窗体对象实例
                        var mwnd = JournalMainFrame.GetInstance();
                        var xid = mwnd != null && mwnd.viewController != null ? mwnd.viewController.GetId() : "";
                        // Only the journal currently handled by the main frame's view controller
                        // shows the pause text; other downloading journals show "waiting", and so
                        // do all of them when no main frame or controller exists.
                        if (value.ToString() == xid)
                        {
                            return Constant.GetPauseText();
                        }
                        else
                        {
                            return "waiting";
                        }

                    }
                    else
                    {
                        return "正在下载";
                    }

                }
                else if (state == (int)CacheState.Paused)
                {
                    return Constant.GetContinueText();
                }
                else
                {
                    return Constant.GetDownLoadText();
                }


            }

            // Deleted, downloaded, downloading, paused and default are handled above; any other state
            // echoes the ID as text.
            return value.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
