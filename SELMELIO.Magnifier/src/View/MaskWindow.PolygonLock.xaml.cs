using System;
using System.Windows.Ink;
using System.Windows;
using System.Windows.Controls;
using SELMELIO.Controls.CustomControl;
using System.Windows.Interop;
using SELMELIO.Models;
using System.Windows.Controls.Primitives;
using SELMELIO.Magnifier.SpotLight.UserControls;
using SELMELIO.Windows.View;
using SELMELIO.Models.Interface;
using System.Windows.Threading;
using System.Windows.Media.Effects;
using System.Windows.Input.StylusPlugIns;
using SELMELIO.Controls.UserControls;

namespace SELMELIO.Magnifier.SpotLight.View
{
    public partial class MaskWindow : FrameworkBaseWindow, IDisposable, ICardPlayer
    {
        /// <summary>
        /// 多线程锁对象
        /// </summary>
        static Object PolygonLocker = new object();

    }
}
