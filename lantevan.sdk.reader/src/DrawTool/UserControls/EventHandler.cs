namespace lantevan.sdk.reader.DrawTool.UserControls
{
    /// <summary>
    /// Hands on two values: the drawing operation and the path shape of a picked item.
    /// </summary>
    public delegate void EventHandler<in TSender, in TArgs>(TSender sender, TArgs e);
}
