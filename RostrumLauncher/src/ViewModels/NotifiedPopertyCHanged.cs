/*
 * Raises PropertyChanged with the given property name so bindings refresh; MainWinViewModel's
 * setters call OnPropertyChanged after storing each value.
 */
using System.ComponentModel;

namespace RostrumLauncher.ViewModels
{
    public  class NotifiedPopertyCHanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
