namespace lantevan.sdk.reader.View.UserControls
{
    /// <summary>A main item of the arc menu (capture, bookmark, spotlight) was clicked.</summary>
    public delegate void TextBookMainMenusEventHandler();

    /// <summary>A sub-item (a colour, line or size of the eraser, pencil, highlighter or pushpin) was clicked.</summary>
    public delegate void TextBookSubManusEventHandler(MainMenusTypes menuType);

    /// <summary>The logo at the arc menu's centre was clicked; false when it closes the menu after a tool was chosen.</summary>
    public delegate void LogoEventHandelre(bool isOpen);
}
