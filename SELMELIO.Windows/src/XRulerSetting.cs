/*
 * Declares the enums shared by ruler drawing: the geometry a tool draws, the phase of a drawing
 * gesture, the triangle edges and the ruler kinds.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Shapes;

using SELMELIO.Utilities;
using SELMELIO.Models;
using SELMELIO.Windows.BlackBoardIsGreen.XRuler.Commands;

namespace SELMELIO.Windows.XRuler
{
    public enum DrawGeometryType
    {
        None,
        Arc,
        Polyline,
    }

    public enum DrawRulerState
    {
        None,
        Started,
        Drawing,
        End,
    }

    public enum DrawTriangleRulerLine
    {
        None,

        /// <summary>
        /// Explicit values 1, 10 and 20 leave gaps; None stays 0.
        /// </summary>
        Horizen = 1,
        Vertical = 10,
        Hypotenuse = 20,
    }

    public enum RulerCategory
    {
        None,
        Ruler,

        Triangle30_60,
        Triangle45,
        Protractor,
        Compass,
    }
}
