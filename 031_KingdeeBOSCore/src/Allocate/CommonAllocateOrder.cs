/*
 * Orders allocation records so that parents come before the records that list them, and returns
 * their keys. Stack picks the roots and walks each root's descendants level by level with
 * GetCurThreeData, then appends any record it never reached. RemoveItem drops placed records from
 * the shared data list, so later roots and that final append skip them. Because Stack consumes
 * data, a second call on the same instance sees only what the first call left over.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Allocate
{
    public class CommonAllocateOrder<T> : IAllocateOrder
    {
        List<AllocateModel<T>> data;
        public CommonAllocateOrder(List<AllocateModel<T>> data)
        {
            // A fresh list is filled, so the removals Stack makes do not alter the caller's list.
            this.data = new List<AllocateModel<T>>();
            this.data.AddRange(data);
        }

        public object[] Order()
        {
            List<AllocateModel<T>> allocateModels= Stack();
            // Distinct drops repeated keys, for example a record reached from two parents on the
            // same level.
            return allocateModels.Select(t=>t.PKValue).Cast<object>().Distinct().ToArray();
        }


        public List<AllocateModel<T>> Stack()
        {
            List<AllocateModel<T>> allocateStacks = new List<AllocateModel<T>>();
            HashSet<T> ids = new HashSet<T>();
            HashSet<T> allIds = new HashSet<T>();
            List<AllocateModel<T>> topNodes = new List<AllocateModel<T>>();
            foreach (var m in data)
            {
                allIds.Add(m.PKValue);
                if (m.Parents == null || m.Parents.Count==0)
                {
                    ids.Add(m.PKValue);
                    topNodes.Add(m);
                }
            }
            foreach (var m in data)
            {
                var parentIds = m.Parents == null ? new List<T>() : m.Parents.Select(t => t.PKValue).ToList();
                // A record whose parent keys all lie outside data also counts as a root.
                if (!parentIds.Any(t => allIds.Contains(t)))
                {
                    if (!topNodes.Contains(m))
                        topNodes.Add(m);
                }
            }

            // With no root, for example when the parents form a cycle, data is returned as it
            // stands, unordered.
            if (topNodes.Count == 0) return data;

            RemoveItem(topNodes);

            foreach (var node in topNodes)
            {
               
                var list = GetCurThreeData(node);
                allocateStacks.AddRange(list);
                RemoveItem(list);
            }

            // Records that no root reaches go last, in their original order.
            if (data.Count > 0) allocateStacks.AddRange(data);

            return allocateStacks;

        }

        private  void RemoveItem(List<AllocateModel<T>> rms)
        {
            foreach (var rm in rms)
            {
                data.Remove(rm);
            }
        }

        /// <summary>
        /// Each record is popped and output before its children. Those children are gathered in
        /// topChildren and pushed only once the stack empties. Example: root A, B under A and C
        /// under B give A, B, C. Within one level, the stack reverses the order in which records
        /// were found.
        /// </summary>
        private  List<AllocateModel<T>> GetCurThreeData(AllocateModel<T> topNode)
        {
            List<AllocateModel<T>> allocateStacks = new List<AllocateModel<T>>();
           
            Stack<AllocateModel<T>> stack = new Stack<AllocateModel<T>>();
            stack.Push(topNode);
            var haveParents= data.Where(c => c.Parents != null);
            List<AllocateModel<T>> topChildren = new List<AllocateModel<T>>();
            HashSet<T> placed = new HashSet<T>();
            while (stack.Count > 0)
            {
                var cur = stack.Pop();
                allocateStacks.Add(cur);
                placed.Add(cur.PKValue);
                foreach (var c in haveParents)
                {
                    if (c.Parents.Any(t => t.PKValue.Equals(cur.PKValue)))
                    {
                        topChildren.Add(c);
                    }

                }
                if (stack.Count == 0)
                {
                    if (topChildren.Count>0)
                    {
                        foreach (var c in topChildren)
                        {
                            if (!placed.Contains(c.PKValue))
                                stack.Push(c);
                        }
                        topChildren.Clear();
                    }
                }

            }
            return allocateStacks;
        }
    }
}
