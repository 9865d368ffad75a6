using System;
using System.Collections.Generic;

namespace Kingdee.BOS.Core.MessageCenter.Messageset
{
    /// <summary>
    /// 预警模型数据: one row of data a message rule is parsed against. A value held in
    /// UpdateValues for a field overrides the row's own value when the field is read.
    /// </summary>
    public abstract class MsgWarnData
    {
        private Dictionary<string, object> _updateValues;

        /// <summary>
        /// 数据主键
        /// </summary>
        public string PkId { get; set; }

        /// <summary>
        /// 数据行
        /// </summary>
        public abstract object Row { get; }

        public abstract object this[int index] { get; }

        public abstract object this[string field] { get; }

        public abstract object Get(int index);

        public abstract object Get(string field);

        public abstract bool IsExistsField(string field);

        public abstract List<string> GetFields();

        /// <summary>
        /// Pending values by field name; they win over the row when read.
        /// </summary>
        protected Dictionary<string, object> UpdateValues
        {
            get
            {
                if (this._updateValues == null)
                {
                    this._updateValues = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                }
                return this._updateValues;
            }
        }

        protected bool TryGetUpdateValue(string field, out object value)
        {
            if (this._updateValues != null && field != null && this._updateValues.TryGetValue(field, out value))
            {
                return true;
            }
            value = null;
            return false;
        }

        /// <summary>
        /// Reads a field when the row has it (or a pending value exists); false otherwise.
        /// </summary>
        public bool TryGetValue(string field, out object value)
        {
            if (this.TryGetUpdateValue(field, out value))
            {
                return true;
            }
            if (field != null && this.IsExistsField(field))
            {
                value = this.Get(field);
                return true;
            }
            value = null;
            return false;
        }
    }
}
