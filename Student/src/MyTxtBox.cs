/*
 * A templated Control that keeps a list of UcListComboBoxItem entries and a text value, and turns
 * actions on list items into bubbling routed events. Its two command properties, exposed for
 * binding, take an item and raise DeleteEvent or SelectedEvent with the item's Name as the event
 * Source, so handlers read the name from e.Source. Setting OutputTxt copies the text into the
 * MyText dependency property, and both setters raise PropertyChanged. The static constructor
 * registers ItemsList and points the default style key at this type, and CloseList looks inside
 * the applied template for a part named txtConfi.
 */
using System;
using WeldeRo;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Student
{
    public class MyTxtBox : Control, INotifyPropertyChanged
    {
        /// <summary>
        /// Assigned in the static constructor rather than inline; the other static fields use
        /// initializers, which run before that constructor's body.
        /// </summary>
        public static readonly DependencyProperty ItemsListProperty;

        /// <summary>
        /// The setter compares references, so assigning the collection already held does nothing,
        /// while a different collection with the same items still replaces it.
        /// </summary>
        public ObservableCollection<UcListComboBoxItem> ItemsList
        {
            get { return (ObservableCollection<UcListComboBoxItem>)GetValue(ItemsListProperty); }
            set
            {
                if (value != ItemsList)
                {
                    SetValue(ItemsListProperty, value);
                }
            }
        }
        public MyTxtBox()
        {
            // Each instance gets its own collection as a local value, so items added to one
            // control are not seen by another through the metadata default.
            SetValue(ItemsListProperty, new ObservableCollection<UcListComboBoxItem>());
        }
        private static void OnValueChanged(DependencyObject dpobj,
            DependencyPropertyChangedEventArgs e) { }
        public string _OutputTxt;
        /// <summary>
        /// The getter returns the backing field, not MyText, so a change made to MyText alone does
        /// not show here; setting OutputTxt to "abc" stores "abc", sets MyText to "abc" with a
        /// MyText notification, then notifies OutputTxt.
        /// </summary>
        public string OutputTxt
        {
            get { return _OutputTxt; }
            set
            {
                _OutputTxt = value;
                MyText = value;
                OnPropertyChanged("OutputTxt");
            }
        }

        public static readonly DependencyProperty MyTextProperty = DependencyProperty.Register("MyText", typeof(string), typeof(MyTxtBox), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Bubble routing sends each event from this control up through its ancestors, so a parent
        /// element can handle it without referencing this control.
        /// </summary>
        public static readonly RoutedEvent SelectedEventRoutedEvent = EventManager.RegisterRoutedEvent("SelectedEvent", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(MyTxtBox));
        public static readonly RoutedEvent DeleteEventRoutedEvent = EventManager.RegisterRoutedEvent("DeleteEvent", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(MyTxtBox));
        public static readonly RoutedEvent ClearPasswordEventRoutedEvent = EventManager.RegisterRoutedEvent("ClearPasswordEvent", RoutingStrategy.Bubble, typeof(EventHandler<RoutedEventArgs>), typeof(MyTxtBox));

        public string MyText
        {
            get { return (string)GetValue(MyTextProperty); }
            // The notification fires only through this CLR setter; values set by a binding or by
            // SetValue bypass it.
            set { SetValue(MyTextProperty, value); OnPropertyChanged("MyText"); }
        }


        public bool _IsOpenListVisible = true;
        public bool IsOpenListVisible
        {
            get { return _IsOpenListVisible; }
            set
            {
                _IsOpenListVisible = value;
                OnPropertyChanged("IsOpenListVisible");
            }
        }

        static MyTxtBox()
        {
            ItemsListProperty = DependencyProperty.Register("ItemsList", typeof(ObservableCollection<UcListComboBoxItem>), typeof(MyTxtBox),
            new PropertyMetadata(new ObservableCollection<UcListComboBoxItem>(), OnValueChanged));
            // Overriding the default style key makes WPF look for a Style keyed by
            // typeof(MyTxtBox) in theme resources; that Style must supply the template, since
            // CloseList relies on one.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(MyTxtBox), new FrameworkPropertyMetadata(typeof(MyTxtBox)));
        }

        public ICommand DeleCmd
        {
            get
            {
                // Each read of this property builds a new command object.
                return new RelayParameterizedCommand((par) =>
                {
                    // The parameter must be a ListBoxItem whose DataContext is a
                    // UcListComboBoxItem; otherwise `as` yields null and reading Name throws a
                    // NullReferenceException.
                    UcListComboBoxItem con = (par as ListBoxItem).DataContext as UcListComboBoxItem;
                    RoutedEventArgs eventArgs = new RoutedEventArgs(MyTxtBox.DeleteEventRoutedEvent, con.Name);
                    //触发这个事件，等同调用RaiseEvent(eventArgs)
                    RaiseEvent(eventArgs);
                });
            }
        }
        public ICommand SelectionChangedCommand
        {
            get
            {
                return new RelayParameterizedCommand((par) =>
                {
                    // Unlike DeleCmd, this command expects the data item itself, not its
                    // ListBoxItem container.
                    string SelectedText = (par as UcListComboBoxItem).Name;
                    RoutedEventArgs eventArgs = new RoutedEventArgs(MyTxtBox.SelectedEventRoutedEvent, SelectedText);
                    //触发这个事件，等同调用RaiseEvent(eventArgs)
                    RaiseEvent(eventArgs);
                });
            }
        }

        /// <summary>
        /// Handlers go through AddHandler, so listeners attached in XAML on this control or on an
        /// ancestor receive the bubbling event.
        /// </summary>
        public event RoutedEventHandler SelectedEvent
        {
            add { this.AddHandler(MyTxtBox.SelectedEventRoutedEvent, value); }
            remove { this.RemoveHandler(MyTxtBox.SelectedEventRoutedEvent, value); }
        }

        public event RoutedEventHandler DeleteEvent
        {
            add { this.AddHandler(MyTxtBox.DeleteEventRoutedEvent, value); }
            remove { this.RemoveHandler(MyTxtBox.DeleteEventRoutedEvent, value); }
        }

        public event RoutedEventHandler ClearPasswordEvent
        {
            add { this.AddHandler(MyTxtBox.ClearPasswordEventRoutedEvent, value); }
            remove { this.RemoveHandler(MyTxtBox.ClearPasswordEventRoutedEvent, value); }
        }
        /// <summary>
        /// Call only after a template is applied, since Template is otherwise null and FindName
        /// would throw; if no part named txtConfi exists or it is not a ConfidentialTxtBox, nothing
        /// happens.
        /// </summary>
        public void CloseList()
        {
            var Confibox = Template.FindName("txtConfi", this) as ConfidentialTxtBox;
            if (Confibox != null)
            {
                Confibox.IsOpenList = false;
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null-conditional call means raising with no subscribers is a no-op; the setters in
        /// this class pass their names explicitly instead of relying on CallerMemberName.
        /// </summary>
        protected void OnPropertyChanged([CallerMemberName] string propertyName = null)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
