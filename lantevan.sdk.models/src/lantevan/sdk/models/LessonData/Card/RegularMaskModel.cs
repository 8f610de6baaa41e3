/*
 * Holds a numbered mask and its HTML color string for data binding, raising change notifications
 * through Prism's NotificationObject only when a value actually changes.
 */
#region

using Microsoft.Practices.Prism.ViewModel;
using Newtonsoft.Json;

#endregion

namespace lantevan.sdk.models.LessonData.Card {
    public class RegularMaskModel : NotificationObject {
        private string _htmlColor;
        private int _index;

        public int Index {
            get { return _index; }
            set {
                if (_index == value) return;
                _index = value;
                RaisePropertyChanged("Index");
                // MaskToolTip is computed from Index, so bound views are told that it changed as
                // well; with Index 3 it reads "Mask 3".
                RaisePropertyChanged("MaskToolTip");
            }
        }

        public string HtmlColor {
            get { return _htmlColor; }
            set {
                if (_htmlColor == value) return;
                _htmlColor = value;
                RaisePropertyChanged("HtmlColor");
            }
        }

        [JsonIgnore]
        public string MaskToolTip {
            get { return "Mask " + Index; }
        }
    }
}
