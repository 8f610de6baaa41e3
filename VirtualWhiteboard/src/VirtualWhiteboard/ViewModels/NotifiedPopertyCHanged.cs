/*
 * A base class whose OnPropertyChanged raises PropertyChanged for a named property; with no
 * subscribers it does nothing.
 */
using System.ComponentModel;

namespace VirtualWhiteboard.ViewModels
{
    public class NotifiedPopertyCHanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged!= null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
