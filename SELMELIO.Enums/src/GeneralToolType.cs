using System;


namespace SELMELIO.Enums
{
    /// <summary>
    /// Members get implicit values 0 to 5 by order, so reordering renumbers them.
    /// </summary>
    public enum GeneralToolType
    {
        Timer,
        Graphical,
        ProjectionScreen,
        Magnifier,
        Random,
        RedFlower
    }
}
