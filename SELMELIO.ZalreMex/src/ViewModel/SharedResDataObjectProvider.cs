/*
 * Turns a dragged shared resource into the first UserResourceModel that GetCenterResData returns.
 * It then asks the main window, through its dispatcher, to run ResourceListDrag for that
 * resource's ID. A wrong argument type, a missing main window or an empty result each give an
 * empty DataObject instead.
 */
using SELMELIO.Controls;
using SELMELIO.LocalDB;
using SELMELIO.Logs;
using SELMELIO.Models;
using SELMELIO.ZalreMex.Model;
using SELMELIO.ZalreMex.View;
using SELMELIO.Threading;
using SELMELIO.Utilities;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Documents;
using SELMELIO.ZaldeNix;


namespace SELMELIO.ZalreMex.ViewModel
{
    /// <summary>
    /// 实现共用资源的DataObjectProvider，当被Drag起来的时候会得到一个UserResourceModel的DataObject
    /// 在这个过程中，资源会从服务器下载下来
    /// </summary>
    public class SharedResDataObjectProvider : ResDataObjectProvider
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override object GetDataObject(object paras)
        {
            
            // This type check runs before the cast below, so that cast cannot throw.
            if (paras is SharedResDataModel == false)
            {
                return new DataObject();
            }

            if (Application.Current.MainWindow == null)
            {
                return new DataObject();
            }

            SharedResDataModel resMod = (SharedResDataModel)paras;

            // Default type key, kept unless ResFlg equals the cloud constant.
            string strResType = vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(5924);

            if (resMod.ResFlg == ApplicationConsts.RJ_CLOUD_RES_TYPE)
            {
                strResType = ApplicationConsts.RJ_CLOUD_RES_TYPE;
            }

            // A null result from GetCenterResData becomes a null list here, which the next check
            // handles.
            List<UserResourceModel> lstRes = GetCenterResData(resMod.ResId, resMod.ResFlg, false)?.UserResourcesList;

            if (lstRes == null || lstRes.Count == 0)
            {
                return new DataObject();
            }
            // Only the first entry is used and the others are ignored.
            UserResourceModel resmodel = lstRes[0];

            MainWindow mainWin = Application.Current.MainWindow as MainWindow;
            // BeginInvoke queues ResourceListDrag without waiting, so the model is returned before
            // it runs.
            mainWin.Dispatcher.BeginInvoke(new Action(
                () =>
                {
                    mainWin.ResourceListDrag(resmodel.ID, vJiGl01UUJfXfNWas3.DyyVDbaRvM1YfIq9il.KX0HrYNeb(4578), strResType);
                }
            ));

            return resmodel;
        }
    }
}
