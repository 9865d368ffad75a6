/*
 * Reads field values out of a bill's data object using the bill's BusinessInfo metadata. A value
 * is found by field key or Field plus a row index. The field's Entity decides whether the value
 * sits on the header object itself or in one row of an entity collection read from that object,
 * and the field then reads its value from that row. Base-data values that are objects are reduced
 * to their id, so callers get the key rather than the referenced object.
 */
using System;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Collections;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
namespace Kingdee.BOS.Core.FieldFormatter
{
    /// <summary>
    /// 单据动态对象属性值读取器
    /// </summary>
    public class BillDynamicObjectValueReader
    {
        /// <summary>
        /// 动态对象数据
        /// </summary>
        public DynamicObject DataObject { get; private set; }
        /// <summary>
        /// 业务对象信息
        /// </summary>
        public BusinessInfo BusinessInfo { get; private set; }

        public BillDynamicObjectValueReader(BusinessInfo businessInfo, DynamicObject dataObject)
        {
            this.DataObject = dataObject;
            this.BusinessInfo = businessInfo;
        }


        /// <summary>
        /// 根据字段的key获取其值
        /// </summary>
        public virtual object GetValue(string key, int row)
        {
            // A blank key returns null; otherwise the key is trimmed first, so surrounding spaces
            // don't stop the field lookup.
            if (StringUtils.IsEmpty(key))
            {
                return null;
            }
            var field = this.BusinessInfo.GetField(key.Trim());
            return this.GetValue(field, row);
        }

        /// <summary>
        /// 根据字段获取其值
        /// </summary>
        public virtual object GetValue(Field field, int row)
        {
            if (field == null)
            {
                return null;
            }
            // Null comes back when the field has no dynamic property, its entity has no data, or
            // the row is out of range.
            DynamicObject rowObject = this.GetFieldDataObject(field, row);
            if (rowObject != null)
            {
                object val = field.GetFieldValue(rowObject);
                // Example: a base-data field holding a referenced object returns that object's
                // "id" value, not the object.
                if (field is BaseDataField && val is DynamicObject)
                {
                    return (val as DynamicObject)["id"];
                }
                return val;
            }
            return null;
        }

        /// <summary>
        /// Reads the value the same way as the row-based overload, but from a row object the caller
        /// already has.
        /// </summary>
        public virtual object GetValue(Field field, DynamicObject dyObject)
        {
            if (field == null)
            {
                return null;
            }

            if (dyObject != null)
            {
                object val = field.GetFieldValue(dyObject);
                if (field is BaseDataField && val is DynamicObject)
                {
                    return (val as DynamicObject)["id"];
                }
                return val;
            }

            return null;
        }

        internal DynamicObject GetFieldDataObject(Field field, int row = 0)
        {
            if (field == null)
            {
                return null;
            }
            if (field.DynamicProperty == null)
            {
                return null;
            }
            return GetEntityDataObject(field.Entity, row);
        }


        /// <summary>
        /// 获取单据实体的实体数据
        /// </summary>
        public DynamicObject GetEntityDataObject(Entity entity, int row)
        {
            if (entity == null)
            {
                return null;
            }

            DynamicObject dObj = null;
            // An entity without its own dynamic property is treated as the header, so the whole
            // data object is returned and row is ignored.
            if (entity.DynamicProperty == null)
            {
                dObj = this.DataObject;
            }
            else
            {
                DynamicObjectCollection dynamicObjectCollection = this.GetEntityDataObject(entity);

                if (entity is SubHeadEntity)
                {
                    // For a sub-head entity, the row argument is ignored and the first element is
                    // used.
                    row = 0;
                }
                if (dynamicObjectCollection == null || dynamicObjectCollection.Count == 0)
                {
                    return null;
                }
                // Example: with three rows, rows 0 to 2 return a row object, and rows 3 or -1
                // return null.
                if (dynamicObjectCollection.Count > row && row >= 0)
                {
                    dObj = dynamicObjectCollection[row];
                }
            }
            return dObj;
        }

        public DynamicObjectCollection GetEntityDataObject(Entity entity)
        {
            return this.GetEntityDataObject(entity, this.DataObject);
        }

        public DynamicObjectCollection GetEntityDataObject(Entity entity, DynamicObject dataobj)
        {
            if (entity == null)
            {
                return null;
            }

            // A null collection is returned for sub-entry entities, and the row lookup turns that
            // into null.
            if (entity is SubEntryEntity)
            {
                return null;
            }

            if (entity.DynamicProperty == null)
            {
                return null;
            }

            // Anything read from the supplied object that is not a DynamicObjectCollection comes
            // back as null.
            return entity.DynamicProperty.GetValueFast(dataobj) as DynamicObjectCollection;
        }
    }
}
