/*
 * Keeps an observable, ordered collection of reading items where identity is decided by each
 * item's Duuid value rather than by reference. Membership tests and removals both compare Duuid,
 * so two distinct objects with equal Duuid count as the same entry.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using SELMELIO.Enums;
using SELMELIO.Utilities;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Windows;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using SELMELIO.Attributes;
using System.Net.NetworkInformation;

namespace SELMELIO.Models
{
    public class ReadingResModelList : ObservableCollection<ReadingResModel>
    {
        /// <summary>
        /// Builds a new list and adds each current item in order; the items themselves are added as
        /// they are, not cloned, so changes made through either list's items show in both.
        /// </summary>
        public ReadingResModelList Clone()
        {
            ReadingResModelList mylist = new ReadingResModelList();
            foreach (var reading in this)
            {
                mylist.Add(reading);
            }
            return mylist;
        }

        /// <summary>
        /// Scans linearly and returns true on the first Duuid match; an empty list returns false.
        /// </summary>
        public bool IsContain(ReadingResModel reading)
        {
            foreach (var readingsource in this)
            {
                if (reading.Duuid == readingsource.Duuid)
                {
                    return true;
                }
            }
            return false;
        }

        public void RemoveItem(ReadingResModel reading)
        {
            // Only the first item whose Duuid matches is removed, so any later duplicates stay;
            // when nothing matches the list is left unchanged.
            var removeitem = this.FirstOrDefault(_item => _item.Duuid == reading.Duuid);
            if (removeitem != null)
            {
                this.Remove(removeitem);
            }
        }
    }
}
