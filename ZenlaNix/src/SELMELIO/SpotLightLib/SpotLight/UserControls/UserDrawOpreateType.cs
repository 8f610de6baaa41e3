/*
 * Names the kinds of drawing operation; None is first, so it is the enum's default value.
 */
using System.Windows;
using System.Windows.Controls;

namespace SELMELIO.SpotLightLib.SpotLight.UserControls
{
    public enum UserDrawOpreateType
    {
        None,
        DrawBase,
        DrawRect,
        DrawEllipse,
        DrawFreeLine,
        DrawText,
        UpdateAll,
        /// <summary>
        /// Values follow declaration order, so DrawArrow is 7, after UpdateAll's 6.
        /// </summary>
        DrawArrow
    }
}
