/*
 * Supplies fixed menu data for IDataService, as the counterpart of the runtime service whose lists
 * are empty. Each method builds a new list of MenuItem entries with literal names and passes it
 * synchronously to the callback with a null exception. Nothing is shared between calls, so a
 * caller may change the list it receives.
 */
using System;
using System.Collections.Generic;

namespace Student
{
    public class DesignDataService : IDataService
    {
        /// <summary>
        /// Builds six entries, and only the first has IsChecked set to true; the rest keep the
        /// default.
        /// </summary>
        public void GetMenuData(Action<List<MenuItem>, Exception> callback)
        {
            // Use this to create design time data
            List<MenuItem> menuList = new List<MenuItem>()
            {
                new MenuItem
                {
                    MenuName = "首页",
                    IsChecked = true
                },
                new MenuItem
                {
                    MenuName = "去上课"
                },
                new MenuItem
                {
                    MenuName = "教材"
                },
                new MenuItem
                {
                    MenuName = "任务"
                },
                 new MenuItem
                 {
                     MenuName = "作业"
                 },
                  new MenuItem
                  {
                      MenuName = "我的"
                  }
            };
            callback(menuList, null);
        }

        public void GetMyCenterMenuListData(Action<List<MenuItem>, Exception> callback)
        {

            // Two entries, and again only the first is marked IsChecked.
            List<MenuItem> menuList = new List<MenuItem>()
            {
                new MenuItem
                {
                    MenuName = "报告",
                    IsChecked = true
                },
                new MenuItem
                {
                   MenuName = "个人信息",
                }
            };
            callback(menuList, null);
        }

        public void GetMyCenterBottomMenuListData(Action<List<MenuItem>, Exception> callback)
        {
            // Four entries, none with IsChecked set, unlike the other two lists.
            List<MenuItem> menuList = new List<MenuItem>()
            {
                new MenuItem
                {
                    MenuName = "联系客服"
                },
                new MenuItem
                {
                    MenuName = "帮助与反馈"
                },
                 new MenuItem
                 {
                      MenuName = "关于"
                 },
                 new MenuItem
                 {
                      MenuName = "退出登录"
                 }
            };
            callback(menuList, null);
        }
    }
}
