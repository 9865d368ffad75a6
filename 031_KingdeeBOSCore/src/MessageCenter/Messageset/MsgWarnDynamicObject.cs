/*
 * Wraps one DynamicObject row as warning-model data. Every read through the indexers or Get first
 * asks the base class for an update value under that field name, and reads the wrapped row only
 * when there is none. Field names come from the properties of the row's DynamicObjectType. Integer
 * access turns the index into a name through that list before any lookup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;


namespace Kingdee.BOS.Core.MessageCenter.Messageset
{
    /// <summary>
    /// 基于动态对象的预警模型数据
    /// </summary>
    public class MsgWarnDynamicObject : MsgWarnData
    {
        /// <summary>
        /// 动态对象
        /// </summary>
        public DynamicObject DataRow { get; private set; }

        /// <summary>
        /// 数据行
        /// </summary>
        public override object Row { get { return DataRow; } }

        /// <summary>
        /// 赋值动态对象
        /// </summary>
        /// <param name="dataRow"></param>
        public MsgWarnDynamicObject(DynamicObject dataRow)
        {
            // The row is not checked for null. A null row fails on the first member that reads
            // DataRow or its type.
            DataRow = dataRow;
        }

        /// <summary>
        /// [字段]索引器
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override object this[int index]
        {
            get
            {
                // This goes through Get, so update values override the row for indexed access too.
                return Get(index);
            }
        }

        /// <summary>
        /// [字段]索引器
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public override object this[string field]
        {
            get
            {
                return Get(field);
            }
        }

        /// <summary>
        /// [字段]按索引取值
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override object Get(int index)
        {
            // The index must fall inside the field list, or the List indexer throws. For fields
            // ["FID","FNumber"], index 1 becomes "FNumber".
            string field = GetFields()[index];
            object res = null;
            if (TryGetUpdateValue(field, out res))
            {
                return res;
            }
            // This fallback reads the row by position, which matches the name lookup only while
            // the property order matches GetFields.
            return DataRow[index];
        }

        /// <summary>
        /// [字段]按字段名取值
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public override object Get(string field)
        {
            object res = null;
            if (TryGetUpdateValue(field, out res))
            {
                return res;
            }
            return DataRow[field];
        }

        /// <summary>
        /// [字段]是否存在该字段
        /// </summary>
        /// <param name="field"></param>
        /// <returns></returns>
        public override bool IsExistsField(string field)
        {
            // When the type exposes a property collection, this asks it directly by key. The list
            // scan below is used only when that collection is null.
            if (DataRow.DynamicObjectType.Properties != null)
            {
                return DataRow.DynamicObjectType.Properties.ContainsKey(field);
            }
            List<string> fields = GetFields();
            return fields.Any(c => c.Equals(field, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// This caches the name list between GetFields calls, but only when it is assigned.
        /// </summary>
        private List<string> _fileds;

        /// <summary>
        /// [字段]获取字段列表
        /// </summary>
        /// <returns></returns>
        public override List<string> GetFields()
        {
            if (_fileds == null)
            {
                List<string> res = new List<string>();
                // With properties present, this builds and returns a new list on each call without
                // assigning _fileds.
                if (DataRow.DynamicObjectType.Properties != null)
                {
                    foreach (DynamicProperty item in DataRow.DynamicObjectType.Properties)
                    {
                        res.Add(item.Name);
                    }
                    return res;
                }
                // This is reached only when Properties is null, so the cached list is empty.
                _fileds = res;
            }

            return _fileds;
        }
    }
}
