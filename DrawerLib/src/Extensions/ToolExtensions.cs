namespace DrawerLib.Extensions
{
    public static class ToolExtensions
    {
        /// <summary>
        /// True for the tools that draw a shape; None, Selection and Locater draw nothing.
        /// </summary>
        public static bool IsShapeTool(this Tool tool)
        {
            return tool != Tool.None && tool != Tool.Selection && tool != Tool.Locater;
        }
    }
}
