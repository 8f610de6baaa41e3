/*
 * Describes one courseware menu entry by title, menu type and visibility. Only Visible notifies,
 * and only when its value changes; it starts as Visibility.Visible, the enum's default.
 */
using System.Windows;
using Microsoft.Practices.Prism.ViewModel;

namespace lantevan.Brivenex.Models
{
    public class MyCoursewareMenuModel : NotificationObject
    {
        private Visibility _visible;

        public string Title { get; set; }

        public Visibility Visible
        {
            get { return _visible; }
            set
            {
                if (this._visible == value)
                    return;
                this._visible = value;
                this.RaisePropertyChanged(() => Visible);
            }
        }

        public MyCoursewareMenu MenuType { get; set; }
    }
}
