/*
 * Keeps children grouped under keys, one ordered list per key, and moves them between keys while
 * an optional History manager holds an earlier grouping to restore from. FindKey looks a child up
 * by reference, and the move methods use it to learn a child's current key. Recover,
 * RemoveRangeFromHistory and AddRange read History's lists and change the live lists. They call
 * the overridable InitialIndex and SetChildIndex so a subclass can renumber moved children, and
 * subclasses fill the lists in Init.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Core.Objects.MainConsole
{
    public class MultiListStateManager<TKEY,TCHILD> where TCHILD:class
                                                    where TKEY :IEquatable<TKEY>
    {
        /// <summary>
        /// Live grouping: each key maps to its ordered children; a key may map to null, which the
        /// lookup and removal methods skip.
        /// </summary>
        protected Dictionary<TKEY, List<TCHILD>> _keyChildenDic = new Dictionary<TKEY, List<TCHILD>>();

        /// <summary>
        /// Key lists that a subclass keeps between calls to compare with the next request; Clear
        /// empties both.
        /// </summary>
        protected List<TKEY> _tempAppendColIndexs = new List<TKEY>();
        protected List<TKEY> _tempNoAppendColIndexs = new List<TKEY>();

        /// <summary>
        /// Earlier grouping that Recover, RemoveRangeFromHistory and AddRange read from; Clear
        /// drops it.
        /// </summary>
        public MultiListStateManager<TKEY, TCHILD> History { get; protected set; }

        public Dictionary<TKEY, List<TCHILD>> KeyChildenDic
        {
            get { return _keyChildenDic; }
        }

        /// <summary>
        /// The base does nothing, and AddChild only adds to keys already present, so an instance
        /// not filled by a subclass cannot gain children.
        /// </summary>
        public virtual void Init(Dictionary<TKEY, List<TCHILD>> cardList)
        {
           
        }

        /// <summary>
        /// Returns null, not an empty list, when the key is absent, so callers must check.
        /// </summary>
        public List<TCHILD> GetChildren(TKEY key)
        {
            List<TCHILD> children = null;
            if (key != null)
            {
                _keyChildenDic.TryGetValue(key, out children);
            }
          
            return children;
        }
        
        public virtual void AddChild(TKEY key, TCHILD child)
        {
            this.AddChild(key, child, -1);
        }
        
        /// <summary>
        /// Adds only when the key is already in the dictionary (a null list there is replaced by a
        /// new one) and the child is not already found under that key; an unknown key is ignored
        /// without error. An index from 0 to Count-1 inserts before that position; any other index,
        /// -1 included, appends. The child is not taken out of its old key, so SwapChild removes it
        /// first.
        /// </summary>
        public virtual void AddChild(TKEY key, TCHILD child, int index)
        {
            if (key != null && child != null)
            {
                List<TCHILD> children;
                var oldKey = this.FindKey(child);
                if (key != null && !key.Equals(oldKey) && _keyChildenDic.TryGetValue(key, out children))
                {
                    if (children == null)
                    {
                        children = new List<TCHILD>();
                        _keyChildenDic[key] = children;
                    }

                    if (index > -1 && index < children.Count)
                    {
                        children.Insert(index, child);
                    }
                    else
                    {
                        children.Add(child);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the key's list after removal, or null when the key is absent; only the first
        /// equal element is removed.
        /// </summary>
        public List<TCHILD> RemoveChild(TKEY key, TCHILD child)
        {
            List<TCHILD> children = null;
            if (key != null && child != null && _keyChildenDic.TryGetValue(key, out children)&&children!=null)
            {
                children.Remove(child);
            }
            return children;
        }
        
        /// <summary>
        /// Removes the child from the first list, in enumeration order, that holds an equal element
        /// and then stops, so a child listed under two keys loses one entry.
        /// </summary>
        public void RemoveChild(TCHILD child)
        {
            if (child != null)
            {
                foreach(var kvp in _keyChildenDic)
                {
                    if (kvp.Value != null)
                    {
                        var children = kvp.Value;
                        if (children.Exists(t => child.Equals(t)))
                        {
                            kvp.Value.Remove(child);
                            break;
                        }
                           
                    }
                }
            }
        }
        
        /// <summary>
        /// Moves a child found by reference to targetKey at targetIndex, where -1 appends; nothing
        /// happens when the child is already under targetKey.
        /// </summary>
        public virtual void SwapChild(TCHILD child, TKEY targetKey, int targetIndex = -1)
        {
            if (child != null&&targetKey!=null)
            {
                var oldKey = this.FindKey(child);
                if (oldKey!=null&&!oldKey.Equals(targetKey))
                {
                    RemoveChild(oldKey, child);
                    AddChild(targetKey, child, targetIndex);
                }
            }
        }
        
        /// <summary>
        /// Resets the live lists, the kept key lists and History; subclasses call this first in
        /// Init.
        /// </summary>
        public virtual void Clear()
        {
            _keyChildenDic.Clear();
            _tempAppendColIndexs.Clear();
            _tempNoAppendColIndexs.Clear();
            if (History != null)
            {
                History = null;
            }
        }
        
        /// <summary>
        /// Matches by reference rather than Equals and returns the key of the first list holding
        /// the child; when none does, the result is default(TKEY), which for int keys is 0.
        /// </summary>
        public TKEY FindKey(TCHILD childProxy)
        {
            TKEY key = default(TKEY);
            foreach (KeyValuePair<TKEY, List<TCHILD>> kvp in _keyChildenDic)
            {
                if(kvp.Value!=null)
                if (kvp.Value.Exists(t => t == childProxy))
                {
                    key = kvp.Key;
                    break;
                }
            }

            return key;
        }

        /// <summary>
        /// Starting number for children moved into the key; here the current count. The key must
        /// exist, since the count is read from its list.
        /// </summary>
        protected virtual int InitialIndex(TKEY key)
        {
           return  GetChildren(key).Count;
        }

        /// <summary>
        /// Puts back the children History held under each key in toRecoverKeys, taking them out of
        /// their current live key, and leaves toExceptChild where it is; keys History does not know
        /// are skipped.
        /// </summary>
        public virtual void Recover(IEnumerable<TKEY> toRecoverKeys, TCHILD toExceptChild)
        {
            if (History != null)
            {
                bool hasRecover = false;
                // Key where History held the excepted child; when the loop reaches it, History is
                // first updated to record the child under its current live key, so the restored
                // column no longer claims it. hasRecover makes this happen at most once.
                var formerChildKey = History.FindKey(toExceptChild);
                foreach (var recoveKey in toRecoverKeys)
                {
                    var columns = History.GetChildren(recoveKey);
                    if (columns!=null)
                    {
                        if (!hasRecover)
                        {
                            hasRecover =recoveKey.Equals(formerChildKey);
                            if(hasRecover)
                            {
                                History.SwapChild(toExceptChild, FindKey(toExceptChild));
                            }
                        }
                        // Numbering starts after the children already present; e.g. with the base
                        // InitialIndex and three children there, index starts at 3 and
                        // SetChildIndex may advance it for each moved child.
                        var index = InitialIndex(recoveKey);
                        foreach (var column in columns)
                        {
                            if (column != null && column != toExceptChild)
                            {
                                var currentKey = FindKey(column);
                                // Children already under the key keep their place and are not
                                // renumbered.
                                if (!currentKey.Equals(recoveKey))
                                {
                                    RemoveChild(currentKey, column);
                                    AddChild(recoveKey, column);
                                    SetChildIndex(recoveKey, column, ref index);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Hook for writing a moved child's new position; index is passed by ref so consecutive
        /// children get consecutive numbers. The base does nothing.
        /// </summary>
        protected virtual void SetChildIndex(TKEY key, TCHILD child, ref int index)
        {
        }

        /// <summary>
        /// Removes from toRemoveKey's live list every child History held under otherKeys; History
        /// must be set before calling.
        /// </summary>
        public virtual void RemoveRangeFromHistory(TKEY toRemoveKey, IEnumerable<TKEY> otherKeys)
        {
            foreach (var key in otherKeys)
            {
                var columns = History.GetChildren(key);
                if (key != null && columns!=null)
                {
                    foreach (var column in columns)
                    {
                        RemoveChild(toRemoveKey, column);
                    }
                }
            }
        }

        /// <summary>
        /// Empties the lists but keeps the keys, so AddChild and AddRange can still place children
        /// under them later.
        /// </summary>
        public virtual void RemoveRange(IEnumerable<TKEY> toRemoveKeys)
        {
            List<TCHILD> columns;
            foreach (var key in toRemoveKeys)
            {
                if (key != null&&_keyChildenDic.TryGetValue(key,out columns)&&columns!=null)
                {
                    columns.Clear();
                }
            }
        }

        /// <summary>
        /// Gathers History's children for otherKeys and appends to toAddKey's live list those that
        /// sit in no live list at this point; Except also drops duplicates. Nothing is added when
        /// toAddKey has no list. Renumbering starts at the list's old count, e.g. with two cards
        /// present index starts at 2. History must be set.
        /// </summary>
        public virtual void AddRange(TKEY toAddKey, IEnumerable<TKEY> otherKeys)
        {
            var deletedColumns = new List<TCHILD>();
            foreach (var key in otherKeys)
            {
                var columns = History.GetChildren(key);
                if (columns != null)
                {
                    deletedColumns.AddRange(columns);
                }
            }
           
            var moveColumns = deletedColumns.Except(_keyChildenDic.Where(t => t.Equals(toAddKey)==false).SelectMany(t => t.Value)).ToList();
            List<TCHILD> columns2Add;
            if (_keyChildenDic.TryGetValue(toAddKey, out columns2Add) && columns2Add != null)
            {
                var index = columns2Add.Count;
                columns2Add.AddRange(moveColumns);
                foreach (var column in moveColumns)
                {
                    this.SetChildIndex(toAddKey, column, ref index);
                }
            }
        }
    }
}
