/*
 * Ordered list of message variables that grows in two ways. Add and AddRange append without
 * checking for duplicates. Merge appends only variables not already present, where a match is a
 * Business variable with the same FieldKey (ignoring case) and ApplyMode, or a SysVariable with
 * the same Key (ignoring case). Enumeration walks the live list, while GetMessageVariables hands
 * out a copy, and the Merge overloads read from that copy.
 */
using Kingdee.BOS.Util;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.MessageCenter.Variable
{
    /// <summary>
    /// 消息变量集合
    /// </summary>
    public class MessageVariableCollection : IEnumerable<MessageVariable>
    {
        /// <summary>
        /// 消息系统变量集
        /// </summary>
        private List<MessageVariable> _items;

        /// <summary>
        /// 构造函数
        /// </summary>
        public MessageVariableCollection()
        {
            _items = new List<MessageVariable>();
        }

        /// <summary>
        /// 添加消息变量
        /// </summary>
        /// <param name="messageVariable"></param>
        public void Add(MessageVariable messageVariable)
        {
            // Null is ignored here, unlike the list overload and AddRange, which append entries as
            // given.
            if (messageVariable == null)
            {
                return;
            }
            _items.Add(messageVariable);
        }
        /// <summary>
        /// 添加消息变量
        /// </summary>
        /// <param name="messageVariables"></param>
        public void Add(List<MessageVariable> messageVariables)
        {
            if (messageVariables.IsEmpty())
            {
                return;
            }
            foreach (var item in messageVariables)
            {
                _items.Add(item);
            }
        }
        /// <summary>
        /// 添加多个消息变量（全部追加）
        /// </summary>
        public void AddRange(IEnumerable<MessageVariable> messageVariables)
        {
            // List.AddRange throws on a null sequence.
            _items.AddRange(messageVariables);
        }

        /// <summary>
        /// 合并消息变量集合为合并到此集合中，不会影响原集合
        /// </summary>
        /// <param name="messageVariables"></param>
        public void Merge(List<MessageVariable> messageVariables)
        {
            if (messageVariables.IsEmpty())
            {
                return;
            }
            foreach (var item in messageVariables)
            {
                // Each incoming item is compared with every item already held, including items
                // added earlier in the same call, so duplicates inside the argument list collapse
                // too. For example, if the collection holds Business FieldKey "fqty" in Normal
                // mode, an incoming "FQty" in Normal mode is skipped but "FQty" in Table mode is
                // appended.
                bool addFlag = false;
                foreach (var existsItem in _items)
                {
                    // Variables of any other type never match and are always appended.
                    if (StringUtils.EqualsIgnoreCase(existsItem.FieldKey, item.FieldKey) && existsItem.MessageVariableType == MessageVariableType.Business && item.MessageVariableType == MessageVariableType.Business && existsItem.ApplyMode == item.ApplyMode)
                    {
                        addFlag = true;
                    }
                    else if(StringUtils.EqualsIgnoreCase(existsItem.Key,item.Key) && existsItem.MessageVariableType == MessageVariableType.SysVariable && item.MessageVariableType == MessageVariableType.SysVariable)
                    {
                        addFlag = true;
                    }
                }
                if (!addFlag)
                {
                    _items.Add(item);
                }
                
            }
        }
        /// <summary>
        /// 合并消息变量为，不会影响原集合
        /// </summary>
        /// <param name="messageVariable"></param>
        public void Merge(MessageVariable messageVariable)
        {
            if (messageVariable == null)
            {
                return;
            }
            // The single variable is wrapped in a list so the same duplicate rules apply.
            Merge( new List<MessageVariable>() { messageVariable });
        }

        /// <summary>
        /// 获取消息变量列表的副本
        /// </summary>
        public List<MessageVariable> GetMessageVariables()
        {
            // Returns a shallow copy: changing the returned list leaves the collection alone, but
            // the variables are shared objects.
            return _items.ToList();
        }
        /// <summary>
        /// 合并消息变量集合,不会影响原集合
        /// </summary>
        /// <param name="messageVariableCollection"></param>
        public void Merge(MessageVariableCollection messageVariableCollection)
        {
            // Merging from a copy keeps the source list from being enumerated while items are
            // appended.
            var messageVariables = messageVariableCollection.GetMessageVariables();
            Merge(messageVariables);
        }
        /// <summary>
        /// 获取集合内容
        /// </summary>
        /// <returns></returns>
        public IEnumerator<MessageVariable> GetEnumerator()
        {
            // Walks the live list, so adding to the collection during enumeration makes the List
            // enumerator throw.
            foreach (MessageVariable item in _items)
            {
                yield return item;
            }
        }
        /// <summary>
        /// 获取集合内容（非泛型）
        /// </summary>
        /// <returns></returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            foreach (MessageVariable item in _items)
            {
                yield return item;
            }
        }

        /// <summary>
        /// 合并两个消息变量集合
        /// </summary>
        /// <param name="messageVariableCollection1"></param>
        /// <param name="messageVariableCollection2"></param>
        /// <returns></returns>
        public static MessageVariableCollection Merge(MessageVariableCollection messageVariableCollection1, MessageVariableCollection messageVariableCollection2)
        {
            // Builds a new collection: first every item of the first input as is, then the items
            // of the second merged with duplicate checks. Neither input is changed.
            MessageVariableCollection messageVariableCollection = new MessageVariableCollection();
            var messageVariables  = messageVariableCollection1.GetMessageVariables();
            messageVariableCollection.Add(messageVariables);
            messageVariableCollection.Merge(messageVariableCollection2);
            return messageVariableCollection;
        }
    }
}
