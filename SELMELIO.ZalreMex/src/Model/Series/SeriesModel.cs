/*
 * Turns a short series code into its display text through a static lookup table shared by all
 * instances, and notifies Prism bindings when the code changes. Setting Id raises change events
 * for both Id and Grade, because Grade is computed from Id on every read.
 */
using SELMELIO.ZalreMex.ViewModel.Series;
using Microsoft.Practices.Prism.ViewModel;
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.Model.Series
{
    public class SeriesModel : NotificationObject
    {
        private static readonly Dictionary<string, string> AmendMapper = new Dictionary<string, string>
        {
            {"bkp1", "必修1"},
            {"bkp2", "必修2"},
            {"bks1", "选择性必修1"},
            {"bks2", "选择性必修2"},
            {"zxy1", "选修1"},            
            {"zxy2", "选修2"},
            {"zxy3", "选修3"},
            {"zxy4", "选修4"},
            {"db1", "基础模块1 上"},
            {"db2", "基础模块1 下"},
            {"bk1", "必修模块1"},
            {"bk2", "必修模块2"}
        };


        private SeriesServiceType _serieType;
        private string _id = string.Empty;

        public SeriesServiceType SerieType
        {
            get { return _serieType; }
            set { _serieType = value; }
        }

        public string Id
        {
            get { return _id; }
            set
            {
                // The ordinal comparison skips the events when the value is unchanged; null and an
                // empty string count as different.
                if (string.Equals(_id, value))
                    return;
                _id = value;
                RaisePropertyChanged(() => Id);                
                RaisePropertyChanged(() => Grade);
            }
        }

        public string Grade
        {
            get
            {
                // A null or empty Id gives an empty string. For example, "bkp1" returns the first
                // entry's text, while any other code absent from the table makes the indexer throw
                // KeyNotFoundException.
                return string.IsNullOrEmpty(_id) ? string.Empty : Mapper[_id];
            }
        }

        public static Dictionary<string, string> Mapper
        {
            get { return AmendMapper; }
        }
    }
}
