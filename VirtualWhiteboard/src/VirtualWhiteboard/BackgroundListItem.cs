/*
 * Selectable background entry: holds an image resource path and a selection flag that notifies
 * bound views whenever IsSelected is set.
 */
using System.ComponentModel;

namespace VirtualWhiteboard
{
    public class BackgroundListItem : INotifyPropertyChanged
    {
        private string img;

        public string Img
        {
            get { return img; }
            set { img = value; }
        }

        public bool _IsSelected;

        public bool IsSelected
        {
            get { return _IsSelected; }
            set { _IsSelected = value; OnPropertyChanged("IsSelected"); }
        }

        public void OnPropertyChanged(string name)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        /// <summary>
        /// Starts as an empty delegate, so OnPropertyChanged can invoke it without a null check
        /// when nothing is subscribed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged = delegate { };
    }
}
