using System.Collections;
using System.Collections.Generic;

namespace SW_API
{
    /// <summary>
    /// This class compares Features.
    /// </summary>
    public class FeatureByIDComparer : IEqualityComparer<Feature>
    {
        /// <summary>
        /// Compare two features by comparing their IDs.
        /// </summary>
        /// <param name="o1">
        /// The first Feature item to compare.
        /// </param>
        /// <param name="o2">
        /// The second Feature item to compare.
        /// </param>
        /// <returns>
        /// Returns true if the two items are equal; otherwise, returns false.
        /// </returns>
        public bool Equals(Feature o1, Feature o2)
        {
            // Both wrapped features null counts as equal, and exactly one null as unequal. The
            // wrappers o1 and o2 themselves must not be null.
            var f1 = o1._feature;
            var f2 = o2._feature;
            if (f2 == null && f1 == null) return true;
            if (f1 == null || f2 == null) return false;
            return f1.GetID() == f2.GetID();
        }

        /// <summary>
        /// Hashes the wrapper's ID, which has to agree with the GetID values compared above for the
        /// comparer to stay consistent.
        /// </summary>
        public int GetHashCode(Feature f)
        {
            return f.ID.GetHashCode();
        }
    }
}
