/*
 * Builds the bindable tool list for a user. GetMyTools fetches tools through ApplyToolsDataAccess,
 * narrows them by the optional xd and xk filters, sets ImageSource when a matching local .jpg
 * exists, and appends each result to LstMyTools. Init must run first, because it creates both the
 * list and the data access object that GetMyTools uses.
 */
using SELMELIO.ZalreMex.DataAccess;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZaldeNix;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Net.Http;
using System.Runtime;
using System.Windows;
using System.IO;
namespace SELMELIO.ZalreMex.ViewModel
{
    public class ToolControlViewModel
    {
        private ApplyToolsDataAccess mApplyToolsDA;

        #region Property

        private System.Collections.ObjectModel.ObservableCollection<AppToolsModel> _LstMyTools;
        /// <summary>
        /// 我的工具
        /// </summary>
        public ObservableCollection<AppToolsModel> LstMyTools
        {
            get { return _LstMyTools; }
            set 
            {
                _LstMyTools = value;
            }
        }

        #endregion

        public void Init()
        {
            LstMyTools = new ObservableCollection<AppToolsModel>();
            mApplyToolsDA = new ApplyToolsDataAccess();
        }

        #region 获取数据

        /// <summary>
        /// 获取我的工具
        /// </summary>
        /// <param name="userid"></param>
        public void GetMyTools(string userid,string xd, string xk)
        {
            // The list is cleared before fetching, so a null result leaves it empty rather than
            // still showing the previous tools.
            LstMyTools.Clear();
            var AppTools = mApplyToolsDA.GetApplyTools(userid);
            if (AppTools == null) return;
            //筛选学段
            if (!string.IsNullOrEmpty(xd))
            {
                // Contains is a substring test, so a tool passes when its Rkxd holds xd anywhere
                // in it. A tool whose value is exactly "不限" passes any filter; the Zxxkc filter
                // below follows the same rule.
                AppTools = AppTools.Where(a => a.Rkxd.Contains(xd) || a.Rkxd == "不限").ToList();
            }
            //筛选学科
            if (!string.IsNullOrEmpty(xk))
            {
                AppTools = AppTools.Where(a => a.Zxxkc.Contains(xk) || a.Zxxkc == "不限").ToList();
            }
            string imagePath = UtilityHelper.GetToolImagePath();
            foreach (var item in AppTools)
            {
                // For example, ApplyId 42 looks for 42.jpg in the tool image folder. If the file
                // is absent, ImageSource keeps whatever the model already holds.
                string imageName = Path.Combine(imagePath, item.ApplyId + ".jpg");
                if (File.Exists(imageName))
                {
                    item.ImageSource = imageName;
                }
                LstMyTools.Add(item);
            }
        }

        #endregion
    }
}
