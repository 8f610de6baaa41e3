/*
 * Code-behind for the toolbar resource dictionary; its constructor is empty and adds no behaviour.
 */
using DigiBook.DataTrack;
using MyMessageHub;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Rostrum.Entity.DataTrack;
using System.Windows.Media.Effects;

namespace DesktopTool
{
    public partial class ToolBarResource : ResourceDictionary
    {
        public ToolBarResource()
        {
        }
    }
}
