using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Newtonsoft.Json;

namespace SELMELIO.Models
{
    public class BaseModel : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the calling property's name, so setters can call this with no
        /// argument.
        /// </summary>
        public virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            // The handler is copied to a local first so a subscriber removed on another thread
            // between the null check and the call cannot cause a null reference.
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        public virtual void OnPropertyChanged<T>(Expression<Func<T>> property)
        {
            if (property == null)
                return;

            // Only a plain member access such as () => Name yields a name; any other lambda body
            // raises nothing.
            MemberExpression member = property.Body as MemberExpression;
            if (member != null)
                OnPropertyChanged(member.Member.Name);
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged only when it differs from the stored one.
        /// </summary>
        public bool ChkAndSet<T>(ref T storage, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            if (Equals(storage, value))
                return false;
            storage = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Stores the value, cast to the field's type, and raises PropertyChanged, also when the value
        /// was already stored.
        /// </summary>
        public void SetProperty<T>(ref T storage, object value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            storage = (T)value;
            OnPropertyChanged(propertyName);
        }

        [JsonIgnore]
        public bool IsEditAvailable { get; set; } = true;

        /// <summary>Raises PropertyChanged for the named property (the reader's view models).</summary>
        public void RaisePropertyChanged(string propertyName)
        {
            OnPropertyChanged(propertyName);
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged when it differs from the stored one (the
        /// reader's models); same as ChkAndSet.
        /// </summary>
        public bool UpdateProperties<T>(ref T storage, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = "")
        {
            return ChkAndSet(ref storage, value, propertyName);
        }
    }

}
