using System;
using System.ComponentModel;
using System.Linq.Expressions;
using Newtonsoft.Json;
using SELMELIO.Threading;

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

        [JsonIgnore]
        public bool IsEditAvailable { get; set; } = true;
    }

}
