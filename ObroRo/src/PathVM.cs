/*
 * Exposes one brush, starting as color #3B7DFF, through colorBrush, whose setter raises
 * PropertyChanged so bindings refresh. Every new instance overwrites the static Current, which
 * then points at the latest one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;
using System.Runtime.CompilerServices;




namespace ObroRo
{
    public class PathVM : INotifyPropertyChanged
    {
        public static PathVM Current { get; private set; }
        /// <summary>
        /// Public field: assigning it directly skips the notification raised by the colorBrush
        /// setter.
        /// </summary>
        public SolidColorBrush _colorBrush = new SolidColorBrush()
        {
            Color = (Color)ColorConverter.ConvertFromString("#3B7DFF")
        };
        public PathVM()
        {
            Current = this;
        }      
        public SolidColorBrush colorBrush
        {
            get { return _colorBrush; }
            set
            {
                _colorBrush = value;
                OnPropertyChanged(nameof(colorBrush));
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
