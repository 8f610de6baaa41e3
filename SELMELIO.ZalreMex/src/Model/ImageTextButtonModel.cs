namespace SELMELIO.ZalreMex.Model
{
    /// <summary>
    /// 带图片和文字的按钮状态
    /// </summary>
    public class ImageTextButtonModel
    {
        /// <summary>
        /// Shown as selected only while true; false until set.
        /// </summary>
        public bool IsSelected { get; set; }
    }
}
