/*
 * Equality comparer for UserResourceModel whose Equals returns true for any two arguments and
 * whose GetHashCode returns 0 for each, whatever their contents.
 */
using System.Collections.Generic;
using SELMELIO.Models;

namespace SELMELIO.SelvaRa.Comparer
{
    public class UserResourceComparer : IEqualityComparer<UserResourceModel>
    {
        public bool Equals(UserResourceModel x, UserResourceModel y)
        {
            return true; 
        }

        public int GetHashCode(UserResourceModel userResMdl)
        {
            return 0;
        }
    }
}
