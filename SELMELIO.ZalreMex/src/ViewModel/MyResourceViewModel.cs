/*
 * Holds bindable state for a view: the user's resource collection, a scratch list, a no-data flag
 * and five lookup lists that are filled once in the constructor. Only the MyUserResourcesList and
 * ShowNoDataMessage setters raise property-change notification. The other setters just replace the
 * field, so bound views hear about item edits through ObservableCollection events but not about a
 * swapped-in collection.
 */
namespace SELMELIO.ZalreMex.ViewModel
{
    using SELMELIO.Models;
    using SELMELIO.ZalreMex.Common;
    using SELMELIO.ZalreMex.Model;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Runtime.CompilerServices;

    public class MyResourceViewModel : BaseModel
    {
        private ObservableCollection<UserResourceModel> myUserResourcesList;
        private ObservableCollection<string> shareList;
        private ObservableCollection<MetaModel> xdList;
        private ObservableCollection<MetaModel> xkList;
        private ObservableCollection<MetaModel> ccList;
        private ObservableCollection<MetaModel> formatList;
        private ObservableCollection<MetaModel> contentList;
        /// <summary>
        /// A plain List, so adding or removing entries notifies no one; it starts empty rather than
        /// null.
        /// </summary>
        private List<UserResourceModel> tempList;
        /// <summary>
        /// Starts false until a caller sets ShowNoDataMessage.
        /// </summary>
        private bool mShowNoDataMessage;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyResourceViewModel()
        {
            // Every collection is created up front, so the getters never return null unless a
            // caller assigns null.
            this.myUserResourcesList = new ObservableCollection<UserResourceModel>();
            // ShareList gets exactly three fixed entries in this order, and the filled collection
            // is assigned in one step.
            ObservableCollection<string> collection = new ObservableCollection<string>();
            collection.Add("彀込");
            collection.Add("\x53eb灎");
            collection.Add("\x7042牋");
            this.shareList = collection;
            // Each lookup list is built by CommonHandle.GetConstData from a numeric code and a
            // string argument. The calls run on every construction, so each new instance fetches
            // all five lists again.
            this.xdList = CommonHandle.GetConstData(0x3ef, "瑙浉");
            this.xkList = CommonHandle.GetConstData(0x3f1, "殩罭磐磒猐狀狌狇猉獀罆磂");
            this.ccList = CommonHandle.GetConstData(0x3f2, "窗羗瞗瞈砑");
            this.formatList = CommonHandle.GetConstData(0x3f6, "瑖瑤牍");
            this.contentList = CommonHandle.GetConstData(0x3fc, "珪畭瑸瑾瘬瘜砑");
            this.tempList = new List<UserResourceModel>();
        }

        public ObservableCollection<UserResourceModel> MyUserResourcesList
        {
            // Like every accessor and the constructor here, this is marked NoInlining, so the JIT
            // keeps it as a separate call.
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.myUserResourcesList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.myUserResourcesList = value;
                // The property is passed as an expression rather than a name string. The setter
                // makes no comparison, so assigning the same instance again still raises
                // notification.
                base.OnPropertyChanged<ObservableCollection<UserResourceModel>>(() => this.MyUserResourcesList);
            }
        }

        public List<UserResourceModel> TempList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.tempList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.tempList = value;
            }
        }

        public bool ShowNoDataMessage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.mShowNoDataMessage;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // As with MyUserResourcesList, there is no equality check, so every assignment
                // raises notification even when the value stays the same.
                this.mShowNoDataMessage = value;
                // The version this came from passed an extra true argument to an overload the
                // shared BaseModel (SELMELIO.Models) lacks; the plain notification is raised.
                base.OnPropertyChanged<bool>(() => this.ShowNoDataMessage);
            }
        }

        public ObservableCollection<string> ShareList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.shareList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                // No notification here, so a view bound to ShareList keeps showing the old
                // collection after replacement.
                this.shareList = value;
            }
        }

        /// <summary>
        /// XdList, XkList, CcList, FormatList and ContentList share this pattern: the getter
        /// returns the constructor-built list, and the setter swaps the field silently.
        /// </summary>
        public ObservableCollection<MetaModel> XdList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.xdList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.xdList = value;
            }
        }

        public ObservableCollection<MetaModel> XkList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.xkList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.xkList = value;
            }
        }

        public ObservableCollection<MetaModel> CcList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.ccList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.ccList = value;
            }
        }

        public ObservableCollection<MetaModel> FormatList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.formatList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.formatList = value;
            }
        }

        public ObservableCollection<MetaModel> ContentList
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                return this.contentList;
            }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set
            {
                this.contentList = value;
            }
        }
    }
}
