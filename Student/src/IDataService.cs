using System;
using System.Collections.Generic;

namespace Student
{
    /// <summary>
    /// Hands the main window's menus to MainViewModel.
    /// </summary>
    public interface IDataService
    {
        void GetMenuData(Action<List<MenuItem>, Exception> callback);

        void GetMyCenterMenuListData(Action<List<MenuItem>, Exception> callback);

        void GetMyCenterBottomMenuListData(Action<List<MenuItem>, Exception> callback);
    }
}
