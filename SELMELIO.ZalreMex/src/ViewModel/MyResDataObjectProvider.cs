/*
 * Builds the drag payload for a resource: input that is not a UserResourceModel, or a missing main
 * window, yields an empty DataObject; otherwise the drag is reported to MainWindow asynchronously
 * and a copy of the model is returned.
 */
using SELMELIO.Models;
using System;
using System.Collections.Generic;
using System.Windows;
using SELMELIO.ZaldeNix;

namespace SELMELIO.ZalreMex.ViewModel
{
    public class MyResDataObjectProvider : ResDataObjectProvider
    {
        public override object GetDataObject(object paras)
        {
            if (!(paras is UserResourceModel))
            {
                return new DataObject();
            }

            if (Application.Current.MainWindow == null)
            {
                return new DataObject();
            }
            UserResourceModel model = (UserResourceModel)paras;
            // A PosType of zero or less is sent as "1".
            string strPosType = model.PosType > 0 ? model.PosType.ToString() : "1";

            var mainWin = (Application.Current.MainWindow) as MainWindow;
            mainWin.Dispatcher.BeginInvoke((Action)(() => mainWin.ResourceListDrag(model.ID, strPosType, "NONE")));

            UserResourceModel res = new UserResourceModel();
            UtilityHelper.CopyTo(model, res);

            return res;
        }
    }
}
