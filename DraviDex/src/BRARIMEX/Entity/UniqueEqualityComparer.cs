/*
 * Compares IUnique entities by their UniqueID values alone, ignoring every other member.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace BRARIMEX.Entity
{
    public class UniqueEqualityComparer : EqualityComparer<IUnique>
    {
        #region Methods

        [DebuggerStepThrough]
        public override bool Equals(IUnique x, IUnique y)
        {
            // A null on either side gives false, even when both arguments are null.
            return x != null && y != null && object.Equals(x.UniqueID, y.UniqueID);
        }

        [DebuggerStepThrough]
        public override int GetHashCode(IUnique obj)
        {
            return obj.UniqueID.GetHashCode();
        }

        #endregion
    }
}
