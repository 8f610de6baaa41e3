/*
 * Event data holding an integer operation type passed to the constructor; the property stays
 * settable.
 */
using System;

namespace SELMELIO.SpotLightLib.SpotLight.UserControls
{
    public class OperateTypeEventArgs:EventArgs
    {
        public int OperateType { get; set; }

        public OperateTypeEventArgs(int type)
        {
            OperateType = type;
        }
    }
}
