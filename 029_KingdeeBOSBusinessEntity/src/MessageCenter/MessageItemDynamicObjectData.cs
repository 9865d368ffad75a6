/*
 * Adapts a DynamicObject to MessageItemData. Reads check Set overrides first and then fall back to
 * the object's own property. Field checks and field names come from the object's type description.
 * A BusinessEntryRowIndex keeps one row position for each entry key.
 */
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public class MessageItemDynamicObjectData : MessageItemData
    {
        public DynamicObject _data;
        private List<string> _fileds;

        public override object Data
        {
            get { return _data; }
        }

        public BusinessEntryRowIndex BusinessEntryRowIndex { get; set; }

        public MessageItemDynamicObjectData(DynamicObject dynamicObject)
            : base()
        {
            _data = dynamicObject;
            this.BusinessEntryRowIndex = new BusinessEntryRowIndex();
        }

        public int GetEntryRowIndex(string entryKey)
        {
            if (this.BusinessEntryRowIndex != null)
            {
                // -1 is returned only when the row-index holder has been set to null.
                return this.BusinessEntryRowIndex.GetRowIndex(entryKey);
            }
            return -1;
        }

        public void SetEntryRowIndex(string entryKey, int rowIndex)
        {
            if (this.BusinessEntryRowIndex != null)
            {
                this.BusinessEntryRowIndex.SetRowIndex(entryKey, rowIndex);
            }
        }

        public override object this[string field]
        {
            get
            {
                return Get(field);
            }
        }

        public override object Get(string field)
        {
            object updateVal = null;
            // An override stored by Set takes priority over the object's value, even when the
            // override is null.
            if (TryGetUpdateValue(field, out updateVal))
            {
                return updateVal;
            }
            return this._data[field];
        }

        public override bool IsExistsField(string field)
        {
            // When the type has a property list, the check is a key lookup in that list; otherwise
            // it searches GetFields case-insensitively.
            if (this._data.DynamicObjectType.Properties != null)
            {
                return this._data.DynamicObjectType.Properties.ContainsKey(field);
            }
            var fields = this.GetFields();
            return fields.Any(c => c.Equals(field, StringComparison.OrdinalIgnoreCase));
        }

        public override List<string> GetFields()
        {
            if (this._fileds == null)
            {
                List<string> fileds = new List<string>();
                //如果不为空，表示存储支持存储动态对象插件支持的字段
                if (this._data.DynamicObjectType.Properties != null)
                {
                    foreach (var prop in this._data.DynamicObjectType.Properties)
                    {
                        fileds.Add(prop.Name);
                    }

                    return fileds;
                }
                this._fileds = fileds;
            }
            return this._fileds;
        }
    }
}
