/*
 * Extension helper that registers a bill-status property on a dynamic object type, together with a
 * collection property for status rows. The collection is named after the type's table alias plus
 * _status, is created on the first call and is reused afterwards. Each status row type has a
 * StatusId key, a column linking back to the parent key and two DbIgnore bookkeeping properties.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    public static class StatusHelper
    {
        public static DynamicProperty RegisterStatusProperty(this DynamicObjectType dt, string name, BillStatusField field, Type propertyType, object[] attributes, Type fpkidType = null)
        {
            if (fpkidType == null)
            {
                // When no type is given, key columns default to Int64. The same type is used for
                // both StatusId and the parent-key column.
                fpkidType = typeof(Int64);
            }
            DynamicProperty collectionProp;
            // The collection is ensured first and its out value is not used. The method returns
            // the simple property registered under name.
            AddBillStatusProperty(dt, fpkidType, field, out collectionProp);
            return dt.RegisterSimpleProperty(name, propertyType, null, false, attributes);
        }

        /// <summary>
        /// 创建一个状态信息的属性类型及单据状态列表存储属性
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="fpkidType"></param>
        /// <param name="field"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        private static DynamicObjectType AddBillStatusProperty(DynamicObjectType dt, Type fpkidType, BillStatusField field, out DynamicProperty property)
        {
            string statusPropName = GetTableName(dt) + "_status";
            // If the _status collection already exists, its item type is returned, so later status
            // fields on the same type share one collection.
            if (dt.Properties.TryGetValue(statusPropName, out property))
            {
                return (DynamicObjectType)((ICollectionProperty)property).CollectionItemPropertyType;
            }
            string tblName = GetTableName(dt) + "_status";
            // 建立字典类型
            var detailDt = new DynamicObjectType(tblName, null, null, DataEntityTypeFlag.None, new DataEntityTypeAttribute() { Alias = tblName });
            string pkName = "StatusId";
            // The alias is built as "F" plus the name, giving FStatusId.
            detailDt.RegisterSimpleProperty(pkName, fpkidType, null, false, new SimplePropertyAttribute(true) { Alias = "F" + pkName });
            // The link column takes the parent type's primary key name but maps to the entity's
            // EntryPkFieldName alias.
            detailDt.RegisterSimpleProperty(dt.PrimaryKey.Name, fpkidType, null, false, new SimplePropertyAttribute() { Alias = field.Entity.EntryPkFieldName });
            // These two properties carry DbIgnoreAttribute, with defaults false and 0.
            detailDt.RegisterSimpleProperty("System_Dirty", typeof(bool), false, false, new DbIgnoreAttribute());
            detailDt.RegisterSimpleProperty("DataEntity_HashCode", typeof(int), 0, false, new DbIgnoreAttribute());
            property = dt.RegisterCollectionProperty(statusPropName, detailDt);
            return detailDt;
        }

        /// <summary>
        /// get table name
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private static string GetTableName(DynamicObjectType dt)
        {
            // The alias of the first DataEntityTypeAttribute, including inherited ones, is used. A
            // missing or empty alias falls back to the type name, so an alias T_X gives the
            // collection name T_X_status.
            object[] atts = dt.GetCustomAttributes(typeof(DataEntityTypeAttribute), true);
            if (atts != null && atts.Length > 0)
            {
                string name = ((DataEntityTypeAttribute)atts[0]).Alias;
                if (!string.IsNullOrEmpty(name))
                {
                    return name;
                }
            }
            return dt.Name;
        }
    }
}
