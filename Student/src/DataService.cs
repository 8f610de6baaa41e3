/*
 * Supplies the runtime menu data for IDataService: each of its three methods calls the callback at
 * once, on the caller's thread, with a new empty list and a null exception.
 */
using System;
using System.Collections.Generic;

namespace Student
{
    public class DataService : IDataService
    {
        public void GetMenuData(Action<List<MenuItem>, Exception> callback)
        {
            callback(new List<MenuItem>(), null);
        }

        public void GetMyCenterBottomMenuListData(Action<List<MenuItem>, Exception> callback)
        {
            callback(new List<MenuItem>(), null);
        }

        public void GetMyCenterMenuListData(Action<List<MenuItem>, Exception> callback)
        {
            callback(new List<MenuItem>(), null);
        }
    }
}
