/*
 * Converts a collection of dynamic entities into a DataTable whose columns come from a list of
 * field mappings. Each mapping either copies an entity property into a named column or adds a
 * column with a fixed default value and type. Column types are read from the first entity's type
 * metadata, so every entity in the collection is expected to share that type. The table is built
 * first, then filled one row per entity, and an optional callback can adjust each row before it is
 * added.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace IxbeNo.FIN.Core
{
    public class BulkInsertDataTable
    {
        string _TableName;

        /// <summary>
        /// The setter rejects null, empty or whitespace-only names.
        /// </summary>
        string TableName
        {
            get
            {
                return _TableName;
            }
            set
            {
                if (value.IsNullOrEmptyOrWhiteSpace())
                {
                    throw new ArgumentNullException(ResManager.LoadKDString("表名(TableName)不能为空", "003195000009454", SubSystemType.SCM));
                }
                _TableName = value;
            }
        }

        IEnumerable<DynamicAndTableRef> _fieldRef;

        IEnumerable<DynamicAndTableRef> FieldRefCol
        {
            get
            {
                return _fieldRef;
            }
            set
            {
                // The setter rejects an empty mapping collection.
                if (value.IsEmpty())
                {
                    throw new ArgumentNullException(ResManager.LoadKDString("字段关系集合(FieldRefCol)不能为空", "003195000009455", SubSystemType.SCM));
                }
                _fieldRef = value;
            }
        }

        /// <summary>
        /// Both setters validate, so a bad name or an empty mapping list makes construction throw
        /// before any table is built.
        /// </summary>
        public BulkInsertDataTable(string tableName, IEnumerable<DynamicAndTableRef> fieldRef)
        {
            TableName = tableName;
            FieldRefCol = fieldRef;
        }

        /// <summary>
        /// 动态实体转UDT
        /// </summary>
        public DataTable GetDataTable(IEnumerable<DynamicObject> dyCol)
        {
            // With no entities, the result is a named table with no columns and no rows.
            if (dyCol.IsEmpty())
            {
                return new DataTable(TableName);
            }

            DataTable dt = CreateDataTable(dyCol);

            FillDataTable(ref dt, dyCol);

            return dt;
        }

        /// <summary>
        /// 动态实体转UDT
        /// </summary>
        public void GetDataTable(ref DataTable dt, IEnumerable<DynamicObject> dyCol, Action<DataRow> delFunc = null)
        {
            // On empty input, any table passed in is replaced by a new empty one rather than left
            // as it was.
            if (dyCol.IsEmpty())
            {
                dt = new DataTable(TableName);
                return;
            }

            // A table passed in is reused as it is and no columns are added, so it must already
            // have a column for every mapped TableFieldName.
            if (dt == null)
            {
                dt = CreateDataTable(dyCol);
            }

            // The optional callback runs on each row after the mapped values are copied and before
            // the row is added to the table.
            FillDataTable(ref dt, dyCol, delFunc);
        }

        /// <summary>
        /// 构建UDT
        /// </summary>
        DataTable CreateDataTable(IEnumerable<DynamicObject> dyCol)
        {
            DataTable dt = new DataTable(TableName);

            // Property types come only from the first entity's type.
            var udtPropertyDict = GetDynamicProperty(GetDynamicObjectType(dyCol));

            // Property-mapped columns are added first and default-value columns after them, so
            // column order does not follow the mapping list. Adding two columns with the same
            // TableFieldName makes DataColumnCollection.Add throw.
            foreach (var item in FieldRefCol.Where(p => !p.DynamicPropertyName.IsNullOrEmptyOrWhiteSpace()))
            {
                Type type = null;

                // The lookup ignores case, so a mapping for "fbillno" finds a property named
                // "FBillNo". An unknown name throws rather than creating an untyped column.
                if (!udtPropertyDict.TryGetValue(item.DynamicPropertyName, out type))
                {
                    throw new ArgumentException(string.Format(ResManager.LoadKDString("实体中不存在名称为{0}的属性", "003195000009456", SubSystemType.SCM), item.DynamicPropertyName));
                }

                DataColumn column = new DataColumn(item.TableFieldName);

                column.DataType = type;

                dt.Columns.Add(column);
            }

            foreach (var item in FieldRefCol.Where(p => p.DynamicPropertyName.IsNullOrEmptyOrWhiteSpace()))
            {
                DataColumn column = new DataColumn(item.TableFieldName);

                column.DataType = item.DefaultValueType;
                // NewRow fills this default into each new row, which is how these columns get
                // their values; FillDataTable never writes them.
                column.DefaultValue = item.DefaultValue;

                dt.Columns.Add(column);
            }
            return dt;
        }

        /// <summary>
        /// 获取数据实体类信息
        /// </summary>
        static DynamicObjectType GetDynamicObjectType(IEnumerable<DynamicObject> dyCol)
        {
            // Callers reach this only with a non-empty collection, so the first element exists.
            var dy = dyCol.FirstOrDefault();
            return dy.DynamicObjectType;
        }

        /// <summary>
        /// 获取UDT字段对应类型
        /// </summary>
        static Dictionary<string, Type> GetDynamicProperty(DynamicObjectType dyType)
        {
            Dictionary<string, Type> dict = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

            foreach (var item in dyType.Properties)
            {
                // Duplicate names under the case-insensitive comparer overwrite each other, and
                // the last one wins.
                dict[item.Name] = item.PropertyType;
            }
            return dict;
        }

        /// <summary>
        /// 填充表
        /// </summary>
        void FillDataTable(ref DataTable dt, IEnumerable<DynamicObject> dyCol, Action<DataRow> func = null)
        {
            // The list is built once, outside the row loop, and holds only the mappings that copy
            // an entity property.
            var col = FieldRefCol.Where(p => !p.DynamicPropertyName.IsNullOrEmptyOrWhiteSpace()).ToList();

            foreach (var dy in dyCol)
            {
                DataRow dr = dt.NewRow();
                dr.BeginEdit();

                foreach (var colitem in col)
                {
                    // Values are written by column name, so reused tables must match the mapping
                    // names.
                    dr[colitem.TableFieldName] = dy[colitem.DynamicPropertyName];
                }

                if (func != null)
                {
                    func(dr);
                }

                dr.EndEdit();

                // Rows are added in the same order as the input entities.
                dt.Rows.Add(dr);
            }
        }
    }

    public class DynamicAndTableRef
    {
        public string TableFieldName { get; set; }

        public string DynamicPropertyName { get; set; }

        public object DefaultValue { get; set; }

        public Type DefaultValueType { get; set; }

        public DynamicAndTableRef(string tablefieldname, string dynamicpropertyname) : this(tablefieldname, dynamicpropertyname, null, null)
        {

        }

        /// <summary>
        /// An empty property name marks this mapping as a default-value column.
        /// </summary>
        public DynamicAndTableRef(string tablefieldname, object defaultvalue, Type defaultvaluetype) : this(tablefieldname, "", defaultvalue, defaultvaluetype)
        {

        }

        DynamicAndTableRef(string tablefieldname, string dynamicpropertyname, object defaultvalue, Type defaultvaluetype)
        {
            TableFieldName = tablefieldname;
            DynamicPropertyName = dynamicpropertyname;
            DefaultValue = defaultvalue;
            DefaultValueType = defaultvaluetype;
        }
    }
}
