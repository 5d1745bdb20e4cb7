/*
 * Extension and static helpers for lists, arrays and dictionaries: slicing with negative indices,
 * lookups with defaults, resizing with fill values, walking to a local minimum, and binary
 * searches driven by a comparer that receives the key first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Beldero.Utils {
    public static class CollectionsUtils {
        /// <summary>
        /// Returns the enumerator's Current after a single MoveNext.
        /// </summary>
        public static T First<T>(this IEnumerable<T> items) {
            using (var enumerator = items.GetEnumerator()) {
                enumerator.MoveNext(); return enumerator.Current;
            }
        }
        public static T[] Slice<T>(this IList<T> l, int iStart) {
            return l.Slice(iStart, l.Count);
        }
        /// <summary>
        /// Negative indices count from the end and the end index is exclusive. On 5 items,
        /// Slice(-2) covers 3..5 and returns 2 items, while Slice(1, -1) covers 1..4 and returns 3.
        /// Out-of-range bounds are clamped.
        /// </summary>
        public static T[] Slice<T>(this IList<T> l, int iStart, int iEnd) {
            if (l.Count == 0) return new T[0];
            if (iStart < 0)
                iStart += l.Count; // from end
            if (iEnd < 0)
                iEnd += l.Count; // from end
            iStart = Mathf.Clamp(iStart, 0, l.Count);
            iEnd = Mathf.Clamp(iEnd, 0, l.Count);
            // A start at or past the end gives an empty array rather than throwing.
            if (iStart >= iEnd) return new T[0];
            T[] slice = new T[iEnd - iStart];
            for (int i = 0; i < slice.Length; i++) {
                slice[i] = l[iStart + i];
            }
            return slice;
        }
        public static T Get<K, T>(this IDictionary<K, T> d, K k, T dflt = default) {
            T v;
            return d.TryGetValue(k, out v) ? v : dflt;
        }
        public static T Get<T>(this IList<T> l, int i, T dflt = default) {
            return i >= 0 && i < l.Count ? l[i] : dflt;
        }
        /// <summary>
        /// Unlike Get, these are not extension methods and they also accept a null collection.
        /// </summary>
        public static T SafeGet<K, T>(IDictionary<K, T> d, K k, T dflt = default) {
            if (d == null) return dflt;
            T v;
            return d.TryGetValue(k, out v) ? v : dflt;
        }
        public static T SafeGet<T>(IList<T> l, int i, T dflt = default) {
            if (l == null) return dflt;
            return (i >= 0 && i < l.Count) ? l[i] : dflt;
        }
        /// <summary>
        /// Returns the change in length. Array.Resize fills new slots with default(T), so the tail
        /// is written only for a non-default dflt. Example: length 2 to 5 gives diff 3 and fills
        /// indices 4, 3 and 2.
        /// </summary>
        public static int Resize<T>(ref T[] collection, int n, T dflt = default) {
            int count = n, oldCount = collection == null ? 0 : collection.Length;
            int diff = count - oldCount;
            System.Array.Resize(ref collection, n);
            if (diff > 0 && !EqualityComparer<T>.Default.Equals(dflt, default(T))) {
                for (int i = 1; i <= diff; i++) {
                    collection[n - i] = dflt;
                }
            }
            return diff;
        }
        /// <summary>
        /// A null list is replaced by an empty one. The list shrinks by removing from the end and
        /// grows by appending dflt, and the change in length is returned.
        /// </summary>
        public static int Resize<T>(ref List<T> collection, int n, T dflt = default) {
            if (collection == null) collection = new List<T>();
            int diff = n - collection.Count;
            if (diff < 0) {
                collection.RemoveRange(n, -diff);
            } else if (diff > 0) {
                for (int i = 0; i < diff; i++) {
                    collection.Add(dflt);
                }
            }
            return diff;
        }
        /// <summary>
        /// Starts at i0 and walks toward the lower neighbour while the metric does not rise, then
        /// returns the last index reached. Example: metrics [5,3,4,6] with i0 = 2 walk left to
        /// index 1 and stop because 5 is greater than 3.
        /// </summary>
        public static int IndexOfLocalMinimum<T>(IList<T> points, System.Func<T, float> metric, int i0 = 0) {
            int l = 0, r = points.Count-1;
            var p0 = points[Mathf.Max(i0-1, l)];
            var p1 = points[i0];
            var p2 = points[Mathf.Min(i0+1, r)];
            var m0 = metric(p0);
            var m1 = metric(p1);
            var m2 = metric(p2);

            float last = m1;
            int best = i0;

            // Goes left only when the left neighbour is lower than both the current point and the
            // right neighbour. Otherwise it goes right if the right neighbour is lower.
            if (m0 < m1 && m0 < m2) {
                for (int i = i0 - 1; i >= l; --i) {
                    var pp = points[i];
                    var mm = metric(pp);
                    if (mm > last) return best;
                    last = mm;
                    best = i;
                }
            } else if (m2 < m1) {
                // Equal values keep the walk going. Only a strict rise stops it.
                for (int i = i0 + 1; i <= r; ++i) {
                    var pp = points[i];
                    var mm = metric(pp);
                    if (mm > last) return best;
                    last = mm;
                    best = i;
                }
            } else {
                // Neither neighbour is lower, so i0 is already a local minimum.
                return i0;
            }
            return best;
        }
        public static int BinarySearch<T, T2>(this IList<T> collection, T2 key, System.Func<T2, T, int> Comparer) {
            return BinarySearch(collection, key, Comparer, 0, collection.Count - 1);
        }
        /// <summary>
        /// The list must be sorted so that Comparer(key, item) is negative for items after the key.
        /// Returns the index of a match within low..high, or -1 if there is none.
        /// </summary>
        public static int BinarySearch<T, T2>(this IList<T> collection, T2 key, System.Func<T2, T, int> Comparer, int low, int high) {
            while (low <= high) {
                int mid = (high + low) >> 1;
                int cmp = Comparer(key, collection[mid]);
                if (cmp < 0) {
                    high = mid - 1;
                } else if (cmp > 0) {
                    low = mid + 1;
                } else {
                    return mid;
                }
            }
            return -1;
        }

        public static int InsertionSearch<T, T2>(this IList<T> collection, T2 key, System.Func<T2, T, int> Comparer) {
            return InsertionSearch(collection, key, Comparer, 0, collection.Count - 1);
        }
        /// <summary>
        /// Returns the index of a match or the position where the key would be inserted to keep the
        /// order. An empty list gives 0. Example: [1,3,5] with key 4 narrows to index 2, and 4 ≤ 5
        /// returns 2.
        /// </summary>
        public static int InsertionSearch<T, T2>(this IList<T> collection, T2 key, System.Func<T2, T, int> Comparer, int low, int high) {
            if (high < 0) return 0;
            while (low < high) {
                int mid = (high + low) >> 1;
                int cmp = Comparer(key, collection[mid]);
                if (cmp < 0) {
                    high = mid - 1;
                } else if (cmp > 0) {
                    low = mid + 1;
                } else {
                    return mid;
                }
            }
            // The loop stops with low == high, so one last comparison decides between inserting
            // before or after that item.
            if (Comparer(key, collection[low]) <= 0) return low;
            return low + 1;
        }
    }
}
