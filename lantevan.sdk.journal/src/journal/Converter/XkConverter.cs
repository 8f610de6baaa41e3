/*
 * Multi-value converter that builds the menu entry for one resource from five bound values: text,
 * menu text, resource ID, the JournalModel and a directory. Without a model or directory it
 * returns a plain item; otherwise the converter parameter and the model's login and dj state
 * decide between a chapter submenu, a checkable item or, in the "#" case, a plain string.
 */
using Common.CommonUtility;
using lantevan.sdk.journal.Model;
using System;
using System.Runtime.Remoting;
using System.Windows.Controls;
using System.Windows.Data;
using XKAnalysys;
using XKAnalysys.Enum;
using XKAnalysys.Model;

namespace lantevan.sdk.journal.Converter
{
    public class XkConverter : System.Windows.Data.IMultiValueConverter
    {
        /// <summary>
        /// MultiBinding项值、的绑定数据源对象的各属性，如一个MultiBinding绑定了3个Binding，
        /// 那么其第1个参数是第1个Binding绑定的参数；
        /// 第2个参数是第2个Binding绑定的参数；
        /// 第3个是第3个Binding绑定的参数。
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //第1个Text
            string text = values[0].ToString();
            //第2个MenuText
            string menuText = values[1].ToString();
            // ID stays 0 when values[2] is null or not numeric: "15" becomes 15, while "abc" fails
            // TryParse and leaves 0.
            int ID = 0;
            if (values[2] != null)
            {
                if (values[2].GetType() == typeof(int))
                {
                    ID = (int)values[2];
                }
                else
                {
                    int.TryParse(values[2].ToString(), out ID);
                }
            }
            // parameter is not read on this path, so a null ConverterParameter only matters once
            // both the model and the directory are bound.
            if (values[3] == null || values[4] == null)
            {
                MenuItem subItem = new MenuItem();
                subItem.Header = text;
                subItem.Uid = "" + ID;
                return subItem;
            }
            else
            {

                if (parameter.ToString() == "downloadresource")
                {

                    MenuItem subItem = new MenuItem();
                    subItem.Header = text;
                    subItem.Uid = "" + ID;
                    // The chapter list comes from a static JournalModel call keyed by ID, so this
                    // branch does not need values[3] to be a JournalModel.
                    subItem.ItemsSource = JournalModel.GetChapterList(ID);
                    return subItem;
                }

                // If values[3] is some other type, data is null and the dj and IsLogin accesses
                // below throw NullReferenceException.
                JournalModel data = values[3] as JournalModel;
                string dir = values[4].ToString();
                if (parameter.ToString() == "#")
                {
                    // A non-empty string from CopyMoneyByResource is returned as the result
                    // itself, so bindings using "#" must accept a string as well as a MenuItem.
                    string sp = data.dj.CopyMoneyByResource(ID);
                    if (string.IsNullOrEmpty(sp))
                    {
                        MenuItem subItem = new MenuItem();
                        subItem.IsCheckable = true;
                        subItem.IsChecked = data.dj.IsCopyMoneyByResource(ID);
                        subItem.Header = "当前采集今天该资源";
                        subItem.Uid = "" + ID;
                        // Tag carries the directory text here, whereas the logged-in item below
                        // carries the int ID.
                        subItem.Tag = dir;
                        return subItem;
                    }
                    else
                    {
                        return sp;
                    }
                }


                // Without login the entry is a plain, non-checkable item like the unbound case.
                if (data.IsLogin == false)
                {
                    MenuItem subItem = new MenuItem();
                    subItem.Header = text;
                    subItem.Uid = "" + ID;
                    return subItem;
                }
                else
                {
                    MenuItem subItem = new MenuItem();
                    subItem.IsCheckable = true;
                    subItem.IsChecked = data.dj.IsByResource(ID) ? true : false;
                    subItem.Header = "将以CEL方式采集?";
                    subItem.Uid = "" + ID;
                    subItem.Tag = ID;
                    return subItem;

                }
            }
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;

        }
    }
}
