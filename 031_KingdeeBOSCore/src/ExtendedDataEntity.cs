/*
 * Wraps one bill data package together with its place in a batch (package index, row and sub-row)
 * and a bill number. It adds a name-based indexer that reads and writes the package's own dynamic
 * properties when the package type defines the name, and a per-instance side dictionary when it
 * does not. The constructors check their input and fill the readonly fields before the indexer can
 * be used.
 */
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections.Concurrent;

namespace Kingdee.BOS.Core
{
    [Serializable]
    public struct ExtendedDataEntity
    {
        /// <summary>
        /// 单据数据包
        /// </summary>
        public readonly DynamicObject DataEntity;
        /// <summary>
        /// 行索引
        /// </summary>
        public readonly int RowIndex;

        /// <summary>
        /// Row-SubRow structure row-index
        /// </summary>
        public readonly int SubRowIndex;

        /// <summary>
        /// 整单的数据包索引
        /// </summary>
        public readonly int DataEntityIndex;

        /// <summary>
        /// 单据编号，如果没有单据编号，此属性值为空
        /// 注：此属性只用于消息通知类业务，普通业务不建议使用此属性，请使用BillKey属性
        /// </summary>
        public readonly string BillNo;

        /// <summary>
        /// Row-level constructor with no bill number; it delegates with sub-row index 0.
        /// </summary>
        public ExtendedDataEntity(DynamicObject obj, int dataEntityIndex, int rowIndex) 
            : this(obj, dataEntityIndex, rowIndex, 0, "")
        {
        }

        public ExtendedDataEntity(DynamicObject obj, int dataEntityIndex, int rowIndex, string billNo)
            : this(obj, dataEntityIndex, rowIndex, 0, billNo)
        {
        }

        /// <summary>
        /// Only obj, dataEntityIndex and rowIndex are checked; subRowIndex and billNo are stored as
        /// given.
        /// </summary>
        public ExtendedDataEntity(DynamicObject obj, int dataEntityIndex, int rowIndex, int subRowIndex, string billNo)
        {
            if (obj == null)
                throw new KDException("", "obj is null");
            if (dataEntityIndex < 0)
                throw new KDException("", "dataEntityIndex (" + dataEntityIndex + ") < 0");
            if (rowIndex < 0)
                throw new KDException("", "rowIndex (" + rowIndex + ") < 0 ");

            this.DataEntity = obj;
            this.DataEntityIndex = dataEntityIndex;
            this.RowIndex = rowIndex;
            this.SubRowIndex = subRowIndex;
            this.BillNo = billNo;
            // Each constructed value gets its own dictionary, but a struct holds only a reference
            // to it, so copies of this value share it and extra values set through one copy are
            // visible through all of them.
            _extendedObjects = new ConcurrentDictionary<string, object>();
        }

        private readonly ConcurrentDictionary<string, object> _extendedObjects;

        public object this[string name]
        {
            get
            {
                if (string.IsNullOrEmpty(name))
                    throw new ArgumentNullException("name");


                // On read, side values win over package properties of the same name; a stored
                // Func<object> is called on every read, so it acts as a value computed on demand.
                if (_extendedObjects.TryGetValue(name, out object result))
                    return result is Func<object> provider ? provider() : result;

                if (DataEntity.DynamicObjectType.Properties.TryGetValue(name, out Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty property))
                    return property.GetValueFast(DataEntity);
                return null;
            }
            set
            {
                // A name that the package type defines always goes to the package, so this setter
                // never puts such a name into the side dictionary.
                if (DataEntity.DynamicObjectType.Properties.TryGetValue(name, out Kingdee.BOS.Orm.Metadata.DataEntity.DynamicProperty property))
                    property.SetValue(DataEntity, value);
                else
                    _extendedObjects.AddOrUpdate(name, value, (key, oldValue) => { return value; });
            }
        }
    }
}
