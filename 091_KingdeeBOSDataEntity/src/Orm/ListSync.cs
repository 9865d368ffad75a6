/*
 * Brings a target collection in line with a source by pairing items with a caller-supplied
 * equality test; ListSync never changes the target itself and does all changes through the update,
 * add and remove callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Orm
{
    /// <summary>
    /// 让目标集合跟上源集合：对得上的一对交给update，源中多出的项由create生成后交给add，
    /// 目标中多出的项（callRemove为true时）连同其位置交给remove（从后往前，删除时位置仍有效）
    /// </summary>
    public static class ListSync
    {
        public static void Sync<S, T>(IEnumerable<S> source, IEnumerable<T> target, Func<S, T, bool> equals, Action<S, T> update, Func<S, T> create, Action<IEnumerable<T>, T> add, Action<IEnumerable<T>, T, int> remove, bool callRemove)
        {
            // The snapshot is taken before any add, so newly created items are never matched
            // against later source items and are never offered to remove.
            List<T> targets = target == null ? new List<T>() : target.ToList();
            bool[] matched = new bool[targets.Count];
            foreach (S item in source ?? Enumerable.Empty<S>())
            {
                // Each source item takes the first still-unmatched target it equals, so duplicates
                // pair one-to-one; for example, two equal sources against three equal targets
                // match indices 0 and 1 and leave 2 for removal.
                int index = -1;
                for (int i = 0; i < targets.Count; i++)
                {
                    if (!matched[i] && equals(item, targets[i]))
                    {
                        index = i;
                        break;
                    }
                }
                if (index >= 0)
                {
                    matched[index] = true;
                    if (update != null)
                    {
                        update(item, targets[index]);
                    }
                }
                else if (add != null)
                {
                    // create is only called when add is supplied, and add receives the target
                    // exactly as passed in, not the snapshot.
                    add(target, create(item));
                }
            }
            if (callRemove && remove != null)
            {
                // Indices refer to positions in the snapshot.
                for (int i = targets.Count - 1; i >= 0; i--)
                {
                    if (!matched[i])
                    {
                        remove(target, targets[i], i);
                    }
                }
            }
        }
    }
}
