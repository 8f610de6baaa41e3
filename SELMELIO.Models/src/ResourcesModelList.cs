/*
 * Observable list of ResourcesModel items whose Clone fills a fresh list with each item's Clone
 * result, in the same order.
 */
using System.Collections.ObjectModel;

namespace SELMELIO.Models
{
    public class ResourcesModelList : ObservableCollection<ResourcesModel>
    {
        public ResourcesModelList Clone()
        {
            ResourcesModelList resources = new ResourcesModelList();

            foreach (var item in this)
            {
                resources.Add(item.Clone());
            }
            return resources;
        }
    }
}
