using System.Windows;
using lantevan.sdk.reader.View;
using SELMELIO.LedDigital;
using ZenlaNix;

namespace lantevan.Brivenex.Commands
{
    /// <summary>
    /// 授课工具 the courseware page opens (showLantevanTools): spotlight, timer and blackboard, over
    /// the window that asked.
    /// </summary>
    public class LantevanToolsCommand
    {
        private readonly Window _owner;
        private readonly CalbeVanwareInfoResponse _course;

        public LantevanToolsCommand(Window owner, CalbeVanwareInfoResponse course)
        {
            _owner = owner;
            _course = course;
        }

        public void Spotlight()
        {
            new SpotLightWindow { Owner = _owner }.ShowDialog();
        }

        public void OpenTimer()
        {
            new TimerWindow { Owner = _owner }.ShowDialog();
        }

        public void WhiteBoard()
        {
            new WhiteBoardWin { Owner = _owner }.ShowDialog();
        }
    }
}
