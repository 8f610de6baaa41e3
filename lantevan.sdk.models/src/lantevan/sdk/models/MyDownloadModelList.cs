/*
 * An observable list of download records. Clone returns a new list of per-item copies made by
 * MyDownloadModel.Clone, so editing a copy leaves the original records unchanged.
 */
using System.Collections.ObjectModel;

namespace lantevan.sdk.models
{
    public class MyDownloadModelList : ObservableCollection<MyDownloadModel>
    {
        public MyDownloadModelList Clone()
        {
            MyDownloadModelList list = new MyDownloadModelList();
            foreach(var item in this)
            {
                list.Add( item.Clone());
            }
            return list;
        }
    }
}
