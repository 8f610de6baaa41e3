namespace MyMessageHub
{
    /// <summary>
    /// 文字内容: the tag and content of a message sent between windows as JSON.
    /// </summary>
    public class TagContent
    {
        public string tag;
        public string content;
    }
}
