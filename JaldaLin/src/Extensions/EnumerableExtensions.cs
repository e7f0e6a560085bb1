/*
 * Sequence helpers: order-insensitive equivalence, lazy depth-first pre-order traversal through a
 * child selector, distinct-by-key through a private comparer, an eager pass-through ForEach and a
 * lazy shuffle that holds one item back. TraverseDepthFirstPreOrder and QuickShuffle are
 * iterators, so their null checks run only when enumeration starts, not at the call.
 */
using JaldaLin.Validations;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JaldaLin.Extensions
{
    public static class EnumerableExtensions
    {
        public static bool IsEquivalentWith<T>(this IEnumerable<T> firstSet, IEnumerable<T> secondSet)
        {
            Requires.NotNull(firstSet, nameof(firstSet));
            
            if (secondSet == null)
            {
                return false;
            }
            
            // Containment is checked both ways, so counts are ignored: {1,1,2} and {2,1} are
            // equivalent, and two empty sequences are too.
            bool equivalenceTestResult = firstSet.All((firstSetItem) => secondSet.Any((secondSetItem) => EqualityComparer<T>.Default.Equals(firstSetItem, secondSetItem)));
            equivalenceTestResult &= secondSet.All((secondSetItem) => firstSet.Any((firstSetItem) => EqualityComparer<T>.Default.Equals(firstSetItem, secondSetItem)));
            return equivalenceTestResult;
        }

        public static IEnumerable<T> TraverseDepthFirstPreOrder<T>(this IEnumerable<T> items, Func<T, IEnumerable<T>> childSelector)
        {
            Requires.NotNull(items, nameof(items));

            foreach (T item in items)
            {
                yield return item;
                // The selector must return a non-null sequence, because the recursive call rejects
                // null; each tree level adds one nested iterator.
                IEnumerable<T> children = childSelector(item);
                foreach (T child in children.TraverseDepthFirstPreOrder(childSelector))
                {
                    yield return child;
                }
            }
        }

        public static IEnumerable<T> DistinctBy<T, TProperty>(this IEnumerable<T> items, Func<T, TProperty> distinctBySelector)
        {
            Requires.NotNull(items, nameof(items));
            Requires.NotNull(distinctBySelector, nameof(distinctBySelector));

            // Distinct yields the first item seen for each key, in source order.
            return items.Distinct(new DistinctByEqualityComparer<T, TProperty>(distinctBySelector));
        }

        public static IEnumerable<T> ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            Requires.NotNull(items, nameof(items));
            
            foreach (var item in items)
            {
                action(item);
            }
            // The same sequence comes back, so a lazy source is enumerated again by whoever
            // consumes the result.
            return items;
        }

        private class DistinctByEqualityComparer<T, TProperty> : IEqualityComparer<T>
        {
            private readonly Func<T, TProperty> _selector;

            public DistinctByEqualityComparer(Func<T, TProperty> propertySelector)
            {
                _selector = propertySelector;
            }

            public bool Equals(T x, T y)
            {
                var xVal = _selector(x);
                var yVal = _selector(y);
                // Keys are compared with object.Equals, so two null keys match; GetHashCode maps a
                // null key to 0 to stay consistent.
                return object.Equals(xVal, yVal);
            }

            public int GetHashCode(T obj)
            {
                var val = _selector(obj);
                return val != null ? val.GetHashCode() : 0;
            }
        }

        /// <summary>
        /// Uses a quick, chained fifty/fifty check for each item to determine where it will be shuffled to.
        /// </summary>
        public static IEnumerable<T> QuickShuffle<T>(this IEnumerable<T> items)
        {
            Requires.NotNull(items, nameof(items));

            Random rnd = new Random();
            using (IEnumerator<T> enumerator = items.GetEnumerator())
            {
                T unusedItem = default(T);
                bool haveUnusedItem = false;
                while (enumerator.MoveNext())
                {
                    T nextItem = enumerator.Current;
                    // One item is pulled ahead and held back. For A,B,C: A is current and B is
                    // held; on 0, B is yielded and A is held, otherwise A is yielded.
                    if (!haveUnusedItem && enumerator.MoveNext())
                    {
                        unusedItem = enumerator.Current;
                        haveUnusedItem = true;
                    }

                    // A held item can be passed along by several coin flips, but every item is
                    // yielded exactly once.
                    if (haveUnusedItem && rnd.Next(2) == 0)
                    {
                        yield return unusedItem; //yields much later in the resulting shuffled sequence
                        unusedItem = nextItem; //swapped to come ahead after another coin flip
                    }
                    else
                    {
                        yield return nextItem; //yields right away in the resulting shuffled sequence
                    }
                }

                // Whatever is still held after the loop is yielded last, so no item is lost.
                if (haveUnusedItem)
                {
                    yield return unusedItem; //yield the last item, if the sequence's count is odd
                }
            }
        }
    }
}
