using Xceed.Wpf.Toolkit;

namespace lantevan.sdk.reader.Lesson.UserControls.WaterMarkTextBox
{
    /// <summary>
    /// 水印输入框: the search box of the embedded-resource dialog; shows its Watermark while empty.
    /// </summary>
    public class WaterTextBox : WatermarkTextBox
    {
    }
}
