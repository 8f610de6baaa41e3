namespace lantevan.sdk.reader.View.Textbook
{
    /// <summary>
    /// The web API's reply to viewing a resource online (resource/view.json); success is 110.
    /// </summary>
    public class ViewResOnlineRoot
    {
        public int _APP_RESULT_OPT_CODE { get; set; }

        public ViewResOnlineInfo res_info { get; set; }
    }
}
