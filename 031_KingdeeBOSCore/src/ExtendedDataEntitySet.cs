/*
 * Splits a set of DynamicObject bills into per-entity arrays of ExtendedDataEntity rows. Each row
 * is tagged with the bill's position, its entry row position and the bill number, and the arrays
 * are kept in a case-insensitive dictionary keyed by entity key. Parse walks every bill once: the
 * header goes to the first entity, sub-head entities add their first row, and entry entities go
 * through AddEntryRows, which passes nested sub-entries to ParseChildEntitys recursively. Parse
 * replaces the whole dictionary, so it must run before FindByEntityKey and the add and remove
 * methods. Add and remove never edit an array in place; they swap in a new one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Collections.Generic;
using Kingdee.BOS.Util;
namespace Kingdee.BOS.Core
{
    #region ExtendedDataEntitySet
    /// <summary>
    /// 基于DynamicObject[]，按实体拆分出带行索引的扩展数据包。
    /// </summary>
    public class ExtendedDataEntitySet
    {
        /// <summary>
        /// Chosen in Parse and then used by AddEntryRows and ParseChildEntitys to read collection
        /// properties, so those methods depend on Parse having set it first.
        /// </summary>
        Func<DynamicProperty, DynamicObject, object> getValueHandle;
        /// <summary>
        /// Row index given to the first bill in Parse, with each following bill taking the next
        /// number; e.g. StartIndex 10 with three bills gives 10, 11 and 12.
        /// </summary>
        public int StartIndex { get; set; }
        public ExtendedDataEntitySet()
        {
            // Starts empty, so FindByEntityKey returns null instead of failing when Parse has not
            // run.
            _dict = new Dictionary<string, ExtendedDataEntity[]>(StringComparer.OrdinalIgnoreCase);
        }
        public void Parse(IEnumerable<DynamicObject> dataEntities, BusinessInfo info)
        {
            if (dataEntities == null)
            {
                throw new ArgumentNullException("dataEntities");
            }
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            // 记录源数据的行列索引
            int dataEntityRowIndex = this.StartIndex;
            
            // Entity 0 is treated as the header; its key must also be among info.Entrys, because
            // dict is built only from those keys and header rows are added under it.
            Entity entity = info.GetEntity(0);
            // Uses the default comparer while parsing; one empty list per entity means every
            // entity key is in the result even when it gets no rows.
            Dictionary<string, ForWriteList<ExtendedDataEntity>> dict = new Dictionary<string, ForWriteList<ExtendedDataEntity>>();
            foreach (var entry in info.Entrys)
            {
                dict.Add(entry.Key, new ForWriteList<ExtendedDataEntity>());
            }

            // 后续代码中，每个DynamicObject会执行info.Entrys.Count * entityDynamicProperty.GetValue，现改成初始化时只执行一次
            this.getValueHandle = (dp, dataEntity) => dp.GetValueFast(dataEntity);

            // Only the first bill's type is checked: if it is the very same DynamicObjectType
            // instance as the business info's, GetValueFast is used for all bills, otherwise
            // GetValue. An empty input keeps GetValueFast.
            var firstDataEntity = dataEntities.FirstOrDefault();
            if (firstDataEntity != null && !ReferenceEquals(firstDataEntity.DynamicObjectType, info.GetDynamicObjectType()))
            {
                this.getValueHandle = (dp, dataEntity) => dp.GetValue(dataEntity);
            }

            foreach (var dataEntity in dataEntities)
            {
                string billNo = this.GetBillNo(info, dataEntity);

                // Master
                dict[entity.Key].Add(new ExtendedDataEntity(dataEntity, dataEntityRowIndex, 0, billNo));

                // Entry
                foreach (Entity item in info.Entrys)
                {
                    // A sub-head gives at most one row, its first object, recorded with entry
                    // index 0 and no bill number; it is skipped when the bill's own type has no
                    // property named by EntryName.
                    if (item is Kingdee.BOS.Core.Metadata.EntityElement.SubHeadEntity)
                    {
                        DynamicProperty dp;
                        dataEntity.DynamicObjectType.Properties.TryGetValue(item.EntryName, out dp);
                        if (dp == null)
                            continue;

                        // The value is cast straight to DynamicObjectCollection, so it must be of
                        // that type.
                        DynamicObjectCollection subEntry = (DynamicObjectCollection)this.getValueHandle(item.DynamicProperty, dataEntity);
                        if (subEntry.Count != 0)
                        {
                            ForWriteList<ExtendedDataEntity> rows = dict[item.Key];
                            rows.Add(new ExtendedDataEntity(subEntry[0], dataEntityRowIndex, 0));
                        }
                    }
                    else if (item is EntryEntity)
                    {
                        AddEntryRows(info, dataEntityRowIndex, dict, dataEntity, (EntryEntity)item);
                    }
                }
                // Incremented once per bill, whatever entities the bill has, so indexes follow
                // input order.
                dataEntityRowIndex++;
            }

            // Copies the lists into arrays in a new case-insensitive dictionary, replacing any
            // earlier Parse result and any rows added through AddExtendedDataEntities.
            _dict = new Dictionary<string, ExtendedDataEntity[]>(dict.Count, StringComparer.OrdinalIgnoreCase);
            foreach (KeyValuePair<string, ForWriteList<ExtendedDataEntity>> pair in dict)
            {
                _dict.Add(pair.Key, pair.Value.ToArray());
            }
        }

        private Dictionary<string, ExtendedDataEntity[]> _dict;

        /// <summary>
        /// Adds one row per non-null object of an entry collection, with the entry index equal to
        /// the object's position in the list, then descends into sub-entries when the entry has
        /// child entities. Virtual, so a derived set can change how entry rows are collected.
        /// </summary>
        protected virtual void AddEntryRows(BusinessInfo info, int dataEntityIndex, Dictionary<string, ForWriteList<ExtendedDataEntity>> dict, DynamicObject dataEntity, EntryEntity entryEntity)
        {
            int entryRowIndex;
            DynamicProperty dp;

            dataEntity.DynamicObjectType.Properties.TryGetValue(entryEntity.EntryName, out dp);
            if (dp == null)
                return;

            object propValue = this.getValueHandle(entryEntity.DynamicProperty, dataEntity);

            // Only IList<DynamicObject> values are read, by index; a null value adds nothing.
            if (propValue is IList<DynamicObject> entityList)
            {
                entryRowIndex = 0;
                int rowCount = entityList.Count;

                var rows = dict[entryEntity.Key];
                string billNo = this.GetBillNo(info, dataEntity);
                while (entryRowIndex < rowCount)
                {
                    var child = entityList[entryRowIndex];
                    // A null slot is skipped but still uses up its index; e.g. [a, null, b] gives
                    // rows with entry indexes 0 and 2, so the indexes keep matching the source
                    // list.
                    if (child is null)
                    {
                        entryRowIndex++;
                        continue;
                    }
                    rows.Add(new ExtendedDataEntity(child, dataEntityIndex, entryRowIndex, billNo));
                    if (entryEntity.ChildEntitys.Count > 0)
                        this.ParseChildEntitys(dataEntityIndex, entryRowIndex, dict, entryEntity, child, billNo);
                    entryRowIndex++;
                }
                return;
            }

            // Any other sequence of objects is refused with a KDException instead of being
            // enumerated.
            if (propValue is IEnumerable<object> entityEnumerable)
            {
                throw new KDException($"{nameof(ExtendedDataEntitySet)}.{nameof(AddEntryRows)}",
                    "转换IList<object>异常,但转IEnumerable<object>成功;迭代器存在并发访问问题，如遇此异常，请联系 BOS平台 分析");
            }
        }

        /// <summary>
        /// Adds rows for each sub-entry of a row, tagged with the bill index, the parent row's
        /// index and the sub-row's own position, and repeats for deeper child entities.
        /// </summary>
        protected void ParseChildEntitys(int dataEntityIndex, int rowIndex, Dictionary<string, ForWriteList<ExtendedDataEntity>> dict, EntryEntity entryEntity, DynamicObject child, string billNo, int depth = 1)
        {
            DynamicProperty dp;
            foreach (SubEntryEntity childEntity in entryEntity.ChildEntitys)
            {
                // Child entities whose EntryName is not a property of this row's type are skipped.
                child.DynamicObjectType.Properties.TryGetValue(childEntity.EntryName, out dp);
                if (dp != null)
                {
                    int subRowIndex = 0;
                    // The value is cast to IEnumerable<object> and each item to DynamicObject, so
                    // values of other types throw here.
                    IEnumerable<object> entry = (IEnumerable<object>)this.getValueHandle(childEntity.DynamicProperty, child);
                    ForWriteList<ExtendedDataEntity> rows = dict[childEntity.Key];
                    foreach (DynamicObject sub in entry)
                    {
                        // subRowIndex counts every item of this collection from 0.
                        rows.Add(new ExtendedDataEntity(sub, dataEntityIndex, rowIndex, subRowIndex, billNo));
                        if (childEntity.ChildEntitys.Count > 0)
                        {
                            int currDepth = depth;
                            // At a deeper level the sub-row's own index is passed as rowIndex, so
                            // each level records only its direct parent's position, not the full
                            // path. The depth goes to RecursionLimitUtils.Run by reference with
                            // 200 as its bound.
                            RecursionLimitUtils.Run(ref currDepth, 200, () =>
                            {
                                this.ParseChildEntitys(dataEntityIndex, subRowIndex, dict, childEntity, sub, billNo, currDepth);
                            }, "ExtendedDataEntitySet.ParseChildEntitys", null);
                        }
                        subRowIndex++;
                    }
                }
            }
        }

        public ExtendedDataEntity[] FindByEntityKey(string entityKey)
        {
            ExtendedDataEntity[] rows;
            // Lookup ignores case. It returns null for an unknown key and, after Parse, an empty
            // array for an entity that had no rows.
            if (this._dict.TryGetValue(entityKey, out rows))
            {
                return rows;
            }
            return null;
        }

        public string GetBillNo(BusinessInfo info, DynamicObject dataEntity)
        {
            // Returns an empty string when either argument is null, when the info has no
            // bill-number field, when the object's type lacks that property, or when the value is
            // null or DBNull; otherwise it returns the value's ToString().
            if (dataEntity == null || info == null)
            {
                return string.Empty;
            }
            string billNo = string.Empty;
            BOS.Core.Metadata.FieldElement.Field billNoField = info.GetBillNoField();
            if (billNoField != null && dataEntity.DynamicObjectType.Properties.ContainsKey(billNoField.PropertyName))
            {
                if (dataEntity[billNoField.PropertyName] == null || dataEntity[billNoField.PropertyName] is DBNull)
                {
                    billNo = string.Empty;
                }
                else
                {
                    billNo = dataEntity[billNoField.PropertyName].ToString();
                }
            }

            return billNo;
        }

        /// <summary>
        /// 添加数据
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="rows"></param>
        public void AddExtendedDataEntities(string entityKey, ExtendedDataEntity[] rows)
        {
            if (string.IsNullOrEmpty(entityKey))
            {
                throw new ArgumentNullException("entityKey");
            }
            // Null or empty input changes nothing, so no empty entry is created for the key.
            if (rows == null || rows.Length == 0)
            {
                return;
            }

            ExtendedDataEntity[] originRows;
            // Existing rows stay first and the new ones follow; e.g. 3 old rows and 2 new give 5
            // rows, with the new ones at 3 and 4.
            if (this._dict.TryGetValue(entityKey, out originRows))
            {
                // 数据合并
                ExtendedDataEntity[] mergeRows = new ExtendedDataEntity[originRows.Length + rows.Length];
                Array.Copy(originRows, 0, mergeRows, 0, originRows.Length);
                Array.Copy(rows, 0, mergeRows, originRows.Length, rows.Length);

                this._dict[entityKey] = mergeRows;
            }
            else
            {
                // A new key stores the caller's array itself, so later changes to that array show
                // through FindByEntityKey.
                this._dict.Add(entityKey, rows);
            }
        }

        /// <summary>
        /// 移除数据
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="index"></param>
        public void RemoveExtendedDataEntity(string entityKey, int index)
        {
            if (string.IsNullOrEmpty(entityKey))
            {
                throw new ArgumentNullException("entityKey");
            }

            ExtendedDataEntity[] originRows;
            // Unlike the overload that takes a row, an unknown key throws here.
            if (!this._dict.TryGetValue(entityKey, out originRows))
            {
                throw new ArgumentOutOfRangeException("entityKey");
            }

            if (index >= originRows.Length)
            {
                throw new ArgumentOutOfRangeException("index");
            }

            // 数据删除
            int mergeRowsLength = originRows.Length - 1;
            ExtendedDataEntity[] mergeRows = new ExtendedDataEntity[mergeRowsLength];
            // Copies the rows before index, then the rows after it moved down by one; e.g. length
            // 4 and index 1 copies row 0, then rows 2 and 3 into positions 1 and 2. Removing the
            // last row skips the second copy.
            Array.Copy(originRows, 0, mergeRows, 0, index);
            if (index < mergeRowsLength)
            {
                Array.Copy(originRows, index + 1, mergeRows, index, mergeRowsLength - index);
            }

            this._dict[entityKey] = mergeRows;
        }

        /// <summary>
        /// 移除数据
        /// </summary>
        /// <param name="entityKey"></param>
        /// <param name="row"></param>
        /// <returns>移除是否成功</returns>
        public bool RemoveExtendedDataEntity(string entityKey, ExtendedDataEntity row)
        {
            // Reports failure with false instead of throwing, for an empty key, an unknown key or
            // a row that is not found.
            if (string.IsNullOrEmpty(entityKey))
            {
                return false;
            }

            ExtendedDataEntity[] originRows;
            if (!this._dict.TryGetValue(entityKey, out originRows))
            {
                return false;
            }

            // Array.IndexOf compares with Equals and finds only the first match, so a row stored
            // twice is removed once per call.
            int index = Array.IndexOf(originRows, row);
            // 没找到，直接退出
            if (index < 0)
            {
                return false;
            }

            // 数据删除
            int mergeRowsLength = originRows.Length - 1;
            ExtendedDataEntity[] mergeRows = new ExtendedDataEntity[mergeRowsLength];
            Array.Copy(originRows, 0, mergeRows, 0, index);
            if (index < mergeRowsLength)
            {
                Array.Copy(originRows, index + 1, mergeRows, index, mergeRowsLength - index);
            }

            this._dict[entityKey] = mergeRows;

            return true;
        }
    }
    #endregion
}
