/*
 * Base class for one record of message data, addressed by field name, with a new GUID for each
 * instance. Set never writes to the record itself. It stores overrides in a case-insensitive
 * dictionary, and subclasses check those overrides through TryGetUpdateValue before reading their
 * own data.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.BusinessEntity.MessageCenter
{
    public abstract class MessageItemData
    {
        public MessageItemData()
        {
            this.Guid = System.Guid.NewGuid().ToString();
            // Case-insensitive, so an override stored with Set("Name") is found by a later lookup
            // of "NAME".
            this._updateKeyValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        }
        public string Guid { get; set; }

        public abstract object Data { get; }

        public virtual object this[string field]
        {
            get
            {
                return Get(field);
            }
        }

        public virtual void Set(string field, object val)
        {
            _updateKeyValues[field] = val;
        }

        public abstract object Get(string field);

        protected bool TryGetUpdateValue(string field, out object val)
        {
            return _updateKeyValues.TryGetValue(field, out val);
        }

        /// <summary>
        /// 提供了一个尝试查找数据的方法。
        /// </summary>
        /// <param name="field"></param>
        /// <param name="val"></param>
        /// <returns></returns>
        public virtual bool TryGetValue(string field, out object val)
        {
            val = null;
            // Whether a field exists is decided by the subclass's IsExistsField. A field given
            // only through Set, but absent from the record, is reported as missing.
            if (this.IsExistsField(field))
            {
                val = Get(field);
                return true;
            }
            return false;
        }

        private Dictionary<string, object> _updateKeyValues;

        public abstract bool IsExistsField(string field);

        public abstract List<string> GetFields();
    }
}
