/*
 * Wraps a delegate as a WPF ICommand that is always executable and passes the binding parameter
 * straight to the delegate. CanExecuteChanged starts with an empty handler so it is never null,
 * and the class never raises it.
 */
using System;
using System.Windows.Input;

namespace WeldeRo
{
    /// <summary>
    /// 绑定命令
    /// </summary>
    public class RelayParameterizedCommand : ICommand
    {
        #region 字段定义
        private Action<object> mAction;
        #endregion
        #region 事件
        public event EventHandler CanExecuteChanged = (sender,e)=> { };
        #endregion
        #region 公共方法
        public RelayParameterizedCommand(Action<object> action)
        {
            mAction = action;
        }
        public bool CanExecute(object parameter)
        {
            return true;
        }
        /// <summary>
        /// 通知事件执行
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            mAction.Invoke(parameter);
        }
        #endregion
    }
}
