using System.Windows.Controls;

namespace SELMELIO.VelmeVel.Common
{
    /// <summary>
    /// With params, invoking the handler with no values gives it an empty array, not null.
    /// </summary>
    public delegate void BackNavigationHandler(params object[] returnVal);

    /// <summary>
    ///     模态服务
    /// </summary>
    public interface IModalService
    {
        void NavigateTo(UserControl uc, Grid grid, BackNavigationHandler backProc);
        /// <summary>
        /// Takes a params array of the same shape as BackNavigationHandler's, so values can be
        /// forwarded as they are.
        /// </summary>
        void GoBackward(Grid grid, params object[] returnVal);

        /// <summary>
        ///     锁屏操作
        /// </summary>
        /// <param name="lockGridName">锁屏元素名称</param>
        /// <param name="strText">锁屏信息</param>
		/// <param name="bShowPro">是否显示进度条</param>
		void LockWindow(string lockGridName, string strText, bool bShowPro = false);
        /// <summary>
        ///     解锁屏幕
        /// </summary>
        void UnLockWindow(string unlockGridName);

        /// <summary>
        /// 设置锁屏显示信息
        /// </summary>
		void SetLockScreenTextInfo(string strText);
		/// <summary>
		/// 设置锁屏进度条值
		/// </summary>
		/// <param name="CurValue">当前值</param>
		/// <param name="MaxValue">最大值</param>
		void SetProValue(int CurValue, int MaxValue);
	}
}
