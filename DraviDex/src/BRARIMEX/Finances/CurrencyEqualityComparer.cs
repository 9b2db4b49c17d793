/*
 * Treats two currencies as equal when Name and CountryCode both match by ordinal comparison; Sign
 * plays no part.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace BRARIMEX.Finances
{
    public class CurrencyEqualityComparer : EqualityComparer<ICurrency>
    {
        #region Methods

        [DebuggerStepThrough]
        public override bool Equals(ICurrency x, ICurrency y)
        {
            // Ordinal comparison is case-sensitive, so "usd" and "USD" count as different names.
            const StringComparison comparer = StringComparison.Ordinal;

            // Two currency are equal if theirs names and country code are equal
            return x != null && y != null && string.Equals(x.Name, y.Name, comparer)
                && string.Equals(x.CountryCode, y.CountryCode, comparer); 
        }

        [DebuggerStepThrough]
        public override int GetHashCode(ICurrency obj)
        {
            // Hashes exactly the two fields Equals compares, so equal currencies always produce
            // equal hash codes.
            var tuple = new Tuple<string, string>(obj.Name, obj.CountryCode);

            return tuple.GetHashCode();
        }

        #endregion
    }
}
