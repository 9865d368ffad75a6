/*
 * Keeps one console's open forms in least-recently-used order with a cap on their count. A linked
 * list holds the order, oldest at the head, and a dictionary finds an item's node; items match by
 * their page-id paths. Add evicts from the head before appending, MoveToEnd re-appends a touched
 * item at the tail, and Delete drops one item.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Util.FormLimit
{
    // ！注意：操作链表的结构时【必须同时操作OpenFormItem】的数据，保证两者的【统一顺序一致性】
    // ！FormLimitHandler内的方法会进行线程锁定，不会受FormLimitHandler-Caller的线程进一步影响（即当前FormLimitHandler的Add/MoveToEnd/Delete操作是线程安全的）

    internal class FormLimitHandler
    {
        private readonly int MaxCnt;// 使用LinkedList，保证在O(1)内找到
        private readonly LinkedList<OpenFormItem> FormList = new LinkedList<OpenFormItem>();
        private readonly Dictionary<OpenFormItem, LinkedListNode<OpenFormItem>> FormNodeDict = new Dictionary<OpenFormItem, LinkedListNode<OpenFormItem>>();

        public FormLimitHandler(int maxCnt)
        {
            this.MaxCnt = maxCnt;
        }

        public void Add(OpenFormItem item, out List<OpenFormItem> deleteItems)
        {
            lock (this)
            {
                deleteItems = null;
                LinkedListNode<OpenFormItem> node;
                // An item already present is left where it is and deleteItems stays null, so the
                // caller closes nothing.
                if (this.TryGetNode(item, out node))
                {
                    // 表单已经存在
                    return;
                }
                // Eviction runs before the append, so a full list first makes room and then takes
                // the new item at the tail.
                deleteItems = this.DeleteFirstWithCnt();
                this.AddNode(item);
            }
        }

        public void MoveToEnd(OpenFormItem item, Action<OpenFormItem> prepareItemAct)
        {
            lock (this)
            {
                LinkedListNode<OpenFormItem> node;
                if (!this.TryGetNode(item, out node))
                {
                    // 需要请求的表单不存在
                    return;
                }
                // The stored instance, not the probe, is updated and handed to the callback, so a
                // subclass instance and its flags are what get changed.
                var realItem = node.Value;
                realItem.LastActiveTime = DateTime.Now;
                if (prepareItemAct != null)
                {
                    prepareItemAct(realItem);
                }
                this.RemoveNode(node);
                this.AddNode(realItem);
            }
        }

        public void Delete(OpenFormItem item)
        {
            lock (this)
            {
                LinkedListNode<OpenFormItem> node;
                if (!this.TryGetNode(item, out node))
                {
                    // 表单不存在
                    return;
                }
                this.RemoveNode(node);
            }
        }

        public OpenFormItem Get(OpenFormItem item)
        {
            lock (this)
            {
                LinkedListNode<OpenFormItem> node;
                if (!this.TryGetNode(item, out node))
                {
                    return null;
                }
                // Returns the stored instance, which may be a subclass of the probe.
                return node.Value;
            }
        }

        private static int DeleteBatchCnt = 2;// 进行链表删除操作，当超出MaxCnt的时候，若删除正好到底一个item，正常的做法是删除链表头，但是有些item不能删除，该做法就会一直删除不了，反而只保留了不能删除的item，该方法限制链表循环的最大次数
        private List<OpenFormItem> DeleteFirstWithCnt()
        {
            var deleteItems = new List<OpenFormItem>();
            // Each of the at most two passes acts only while Count is at least MaxCnt and looks at
            // the head: a deletable head is removed and returned, and an undeletable one is
            // rotated to the tail. With MaxCnt 3 and [A, B, C] where A cannot be deleted, the
            // passes give [B, C, A] and then [C, A], returning B. If A and B both cannot be
            // deleted, nothing is removed and the new item still makes four.
            for (int deleteIndex = 0; deleteIndex < FormLimitHandler.DeleteBatchCnt; deleteIndex++)
            {
                if (this.FormList.Count < this.MaxCnt)
                {
                    break;
                }
                var node = this.FormList.First;
                if (node.Value.CanDelete())
                {
                    this.RemoveNode(node);
                    deleteItems.Add(node.Value);
                }
                else
                {
                    this.RemoveNode(node);
                    this.AddNode(node.Value);
                }
            }
            return deleteItems;
        }

        private void AddNode(OpenFormItem item)
        {
            if (item == null)
            {
                return;
            }
            var node = this.FormList.AddLast(item);
            this.FormNodeDict[item] = node;
        }
        private bool TryGetNode(OpenFormItem item, out LinkedListNode<OpenFormItem> node)
        {
            return this.FormNodeDict.TryGetValue(item, out node);
        }
        private void RemoveNode(LinkedListNode<OpenFormItem> node)
        {
            if (node == null)
            {
                return;
            }
            this.FormNodeDict.Remove(node.Value);
            this.FormList.Remove(node);
        }
    }

}
