/*
 * Raises PropertyChanged for a given property name; the empty starting handler lets it be invoked
 * without a null check.
 */
using System.ComponentModel;

namespace WeldeRo
{
    public class BaseViewModel:INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged=(sender, e) => {};

        public void OnPropertyChanged(string name)
        {
            PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
