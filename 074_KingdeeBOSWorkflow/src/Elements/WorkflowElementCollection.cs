/*
 * Provides observable collections for workflow elements. AddRange and the item constructor add
 * items one at a time, so each one goes through InsertItem and raises its own change notification.
 * The parent-aware variant sets each item's Parent on insert or replace, clears it on removal or
 * Clear, and sets it again after deserialization. The concrete collections reject duplicates in
 * InsertItem by throwing ValidateException: action events by id, lines by id or by source and
 * target pair, and variables by name.
 */
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.Serialization;

namespace Kingdee.BOS.Workflow.Elements
{
    [Serializable, DataEntityType]
    public class WorkflowElementCollection<T> : ObservableCollection<T>
    {
        public WorkflowElementCollection() : base()
        {
        }

        public WorkflowElementCollection(IEnumerable<T> items) : base()
        {
            foreach (T element in items)
            {
                Add(element);
            }
        }

        public void AddRange(IEnumerable<T> items)
        {
            foreach (T element in items)
            {
                Add(element);
            }
        }
    }

    [Serializable, DataEntityType]
    public class WorkflowElementCollectionWithParent<T> : WorkflowElementCollection<T>
        where T : WorkflowElementWithParent
    {
        /// <summary>
        /// The parent given to items; it is the collection itself when no parent, or a null one, is
        /// supplied.
        /// </summary>
        private object _parent;

        public WorkflowElementCollectionWithParent()
            : base()
        {
            _parent = this;
        }

        public WorkflowElementCollectionWithParent(object parent) : base()
        {
            _parent = (parent == null) ? this : parent;
        }

        protected override void InsertItem(int index, T item)
        {
            // Parent is set before the base insert, so change listeners already see the item
            // attached.
            item.Parent = _parent;
            base.InsertItem(index, item);
        }

        protected override void SetItem(int index, T item)
        {
            item.Parent = _parent;
            base.SetItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            // Parent is cleared only for a valid index; an out-of-range index is left to the base
            // class to reject.
            if (index >= 0 && index < Count)
            {
                T element = this[index];
                element.Parent = null;
            }
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (T item in this)
            {
                item.Parent = null;
            }
            base.ClearItems();
        }

        /// <summary>
        /// Reassigns Parent on every item without raising change events; both deserialization hooks
        /// call it.
        /// </summary>
        public void ApplyParent()
        {
            if (Items != null)
            {
                foreach (T child in Items)
                {
                    child.Parent = _parent;
                }
            }
        }

        [OnDeserialized()]
        private void OnDeserialized(StreamingContext context)
        {
            ApplyParent();
        }
    }

    [Serializable, DataEntityType]
    public class ActionEventCollection : WorkflowElementCollectionWithParent<ActionEvent>
    {
        public ActionEventCollection() : base()
        {
        }

        public ActionEventCollection(object parent) : base(parent)
        {
        }

        //检查ID是否被占用
        protected override void InsertItem(int index, ActionEvent newItem)
        {
            // Linear scan over existing events, so adding n events costs about n squared
            // comparisons.
            foreach (ActionEvent action in this)
            {
                if (action.ActionEventId == newItem.ActionEventId)
                {
                    throw new ValidateException("An ActionEvent with same id has been existed");
                }
            }
            base.InsertItem(index, newItem);
        }
    }

    [Serializable, DataEntityType]
    public class ActivityCollection : WorkflowElementCollectionWithParent<Activity>
    {
        public ActivityCollection() : base()
        {
        }

        public ActivityCollection(object parent) : base(parent)
        {
        }

        public ActivityCollection(StartActivity startActivity, object parent) : base(parent)
        {
            // Going through InsertItem puts the start activity at index 0 and gives it the
            // collection's parent.
            InsertItem(0, startActivity);
        }

        protected override void InsertItem(int index, Activity newItem)
        {
            base.InsertItem(index, newItem);
        }
    }

    [Serializable, DataEntityType]
    public class LineCollection : WorkflowElementCollectionWithParent<Line>
    {
        public LineCollection(object parent) : base(parent)
        {
        }

        protected override void InsertItem(int index, Line item)
        {
            if (this.FirstOrDefault(e => e.LineId == item.LineId) != null)
            {
                throw new ValidateException("A line with same id has been existed");
            }

            // Two lines with the same source and target are rejected unless an end is -1. Example:
            // a second 1→2 line throws, but two 1→-1 lines are allowed.
            if (this.FirstOrDefault(e => e.SourceId == item.SourceId && e.TargetId == item.TargetId && e.TargetId != -1 && e.SourceId != -1) != null)
            {
                throw new ValidateException("A line with same source and target activity has been existed");
            }

            base.InsertItem(index, item);
        }
    }

    [Serializable, DataEntityType]
    public class VariableCollection : WorkflowElementCollection<Variable>
    {
        public VariableCollection() : base()
        {
        }

        public VariableCollection(IEnumerable<Variable> items) : base(items)
        {
        }

        protected override void InsertItem(int index, Variable item)
        {
            // Names are compared with ==, which is ordinal and case-sensitive, so "A" and "a" can
            // both be added.
            if (this.FirstOrDefault(e => e.Name == item.Name) != null)
            {
                throw new ValidateException("An variable with same id has been existed");
            }

            base.InsertItem(index, item);
        }

        public Variable this[string name]
        {
            get
            {
                // Unlike a lookup that returns null, this indexer throws for a blank name and for
                // a name that is not in the collection.
                if (string.IsNullOrWhiteSpace(name))
                    throw new ArgumentNullException("name");
                Variable v = this.FirstOrDefault(v1 => v1.Name == name);
                if (v == null)
                    throw new ArgumentOutOfRangeException("The name " + name + " of variable doesn't exsited.");
                return v;
            }
        }
    }
}
