/*
 * Defines two event argument types for the dynamic form model. ModelCanelUpdateValueEventArgs
 * carries only a key and a row. ModelDataChangedEventArgs describes a data change with its
 * element, old and new values, row, custom parameters, row entity, parent entity and event type.
 * Its constructors chain so that every path ends in the five-argument one, which makes sure
 * CustomPara is a non-null dictionary.
 */
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DependencyRules.RowModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.DynamicForm
{
    public class ModelCanelUpdateValueEventArgs : EventArgs
    {
        /// <summary>
        /// The key and row are stored as given; the row is not range-checked.
        /// </summary>
        public ModelCanelUpdateValueEventArgs(string key, int row)
        {
            this.Key = key;
            this.Row = row;
        }

        /// <summary>
        /// 键
        /// </summary>
        public string Key { get; private set; }

        /// <summary>
        /// 行
        /// </summary>
        public int Row { get; private set; }
    }

    public class ModelDataChangedEventArgs
    {
        /// <summary>
        /// 变更实体
        /// </summary>
        public Element Element { get; private set; }

        /// <summary>
        /// 变更前值
        /// </summary>
        public object OldValue { get; private set; }

        /// <summary>
        /// 变更后值
        /// </summary>
        public object NewValue { get; private set; }
        /// <summary>
        /// 行
        /// </summary>
        public int Row { get; private set; }

        /// <summary>
        /// 自定义参数
        /// </summary>
        public Dictionary<string, string> CustomPara { get; set; }
        /// <summary>
        /// 行实体
        /// </summary>
        public DynamicObject DataEntity { get; private set; }
        /// <summary>
        /// 父实体
        /// </summary>
        public Object ParentDataEntity { get; private set; }

        /// <summary>
        /// 引起事件时的来源类型
        /// </summary>
        public RaiseEventType EventType { get; private set; }

        /// <summary>
        /// Leaves DataEntity and ParentDataEntity null and EventType at the default value of its
        /// enum, because it passes null custom parameters and skips the longest constructor.
        /// </summary>
        public ModelDataChangedEventArgs(Element element, object oldValue, object newValue, int row)
            : this(element, oldValue, newValue, row, null)
        {

        }

        /// <summary>
        /// This is the only constructor that sets the row entity, the parent entity and the event
        /// type; eventType is RaiseEventType.Normal when it is omitted.
        /// </summary>
        public ModelDataChangedEventArgs(Element element, object oldValue, object newValue, int row, Dictionary<string, string> para, DynamicObject dataEntity, Object parentDataEntity, RaiseEventType eventType = RaiseEventType.Normal)
            : this(element, oldValue, newValue, row, para)
        {
            this.DataEntity = dataEntity;
            this.ParentDataEntity = parentDataEntity;
            this.EventType = eventType;
        }

        public ModelDataChangedEventArgs(Element element, object oldValue, object newValue, int row, Dictionary<string, string> para)
        {
            this.Element = element;
            this.OldValue = oldValue;
            this.NewValue = newValue;
            this.Row = row;
            // A missing dictionary becomes an empty one, so handlers can read CustomPara without a
            // null check. A supplied dictionary is kept by reference, so entries that handlers add
            // are visible to the caller.
            if (para == null)
            {
                this.CustomPara = new Dictionary<string, string>();
            }
            else
            {
                this.CustomPara = para;
            }
        }

    }
}
