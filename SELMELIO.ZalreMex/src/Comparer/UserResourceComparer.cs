/*
 * Compares UserResourceModel instances by their ID alone, so two separate objects with the same ID
 * count as equal. Hash codes come from the ID as well, which keeps Equals and GetHashCode
 * consistent for hash sets and LINQ operators that take a comparer.
 */
using SELMELIO.Models;
using System;
using System.Collections.Generic;

namespace SELMELIO.ZalreMex.Comparer
{
    /// <summary>
    /// UserResourceModel自定义比较类
    /// </summary>
    public class UserResourceComparer: IEqualityComparer<UserResourceModel>
    {
        public bool Equals(UserResourceModel x, UserResourceModel y)
        {
            if (Object.ReferenceEquals(x, y))
            {
                return true;
            }
            if (Object.ReferenceEquals(x, null) || Object.ReferenceEquals(y, null))
            {
                return false;
            }
            return x.ID == y.ID;
        }

        public int GetHashCode(UserResourceModel userResMdl)
        {
            // A null model hashes to 0, in step with Equals, where two nulls are equal.
            if (Object.ReferenceEquals(userResMdl, null))
                return 0;
            return userResMdl.ID.GetHashCode();
        }
    }
}
