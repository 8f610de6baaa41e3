namespace lantevan.sdk.reader.View
{
    /// <summary>
    /// Windows virtual-key codes of the keys the players answer.
    /// </summary>
    public enum KeyboardCode
    {
        VKESCAPE = 0x1B
    }
}
