/*
 * One row of named cells, stored as a dictionary from column key to value. PrimaryValue and
 * FKValue are what DataKeyValueUtils.CrossJoin uses to link a detail row to its parent. Set
 * overwrites an existing value, while Merge only fills in missing keys.
 */
using System;
using System.Collections.Generic;

namespace Kingdee.BOS.MessageCenter.Model
{
    /// <summary>
    /// 数据行key, value对。
    /// </summary>
    [Serializable]
    public class DataRowKeyValue : Dictionary<string, object>
    {
        /// <summary>
        /// 主数据字段值
        /// </summary>
        public string PrimaryValue
        {
            get;
            set;
        }

        /// <summary>
        /// 父数据字段值
        /// </summary>
        public string FKValue
        {
            get;
            set;
        }

        /// <summary>
        /// 添加或更新一个key、value。
        /// </summary>
        public void Set(string key, object val)
        {
            // Removing first gives overwrite behaviour; a plain Add would throw on an existing
            // key.
            if (this.ContainsKey(key))
            {
                this.Remove(key);
            }
            this.Add(key, val);
        }

        /// <summary>
        /// Clones this instance.
        /// </summary>
        public virtual DataRowKeyValue Clone()
        {
            // Only the entries are copied, and the value objects are shared; PrimaryValue and
            // FKValue stay null on the copy.
            DataRowKeyValue cloneOneRow = new DataRowKeyValue();
            foreach (var item in this)
            {
                cloneOneRow.Add(item.Key, item.Value);
            }
            return cloneOneRow;
        }


        public void Merge(DataRowKeyValue dataRowKeyValue)
        {
            // Existing keys keep their value: {A:1} merged with {A:2,B:3} gives {A:1,B:3}.
            foreach (var item in dataRowKeyValue)
            {
                if (!this.ContainsKey(item.Key))
                {
                    this.Set(item.Key, item.Value);
                }
            }
        }
    }
}
