namespace DrawerLib
{
    /// <summary>
    /// None is the zero value, so a default or unset field holds None.
    /// </summary>
    public enum ClockDirection { None, Clockwise, Counterclockwise }
}
