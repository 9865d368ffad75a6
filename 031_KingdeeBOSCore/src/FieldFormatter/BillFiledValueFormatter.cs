/*
 * Turns raw values of a bill's fields into display values, and reads field values out of one bill
 * data object. Each TryGetFormatValue first resolves the field. A proxy field is then replaced by
 * its control field and that field's stored value. A formatter is taken from the per-instance
 * factory by the field's runtime type, and a FieldValueFormatterContext is filled with referenced
 * base data, decimal appearance, region and control-field data before the formatter produces the
 * result. The overloads differ only in where row data comes from: row 0, a row index, or a given
 * entity object, while GetValue and the GetEntityDataObject helpers locate the header object,
 * entry collection or single row that holds a field.
 */
using System;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Region = System.Globalization.CultureInfo;

namespace Kingdee.BOS.Core.FieldFormatter
{
    public class BillFiledValueFormatter
    {
	    public FormMetadata FormMetadata { get; protected set; }

        public BusinessInfo BusinessInfo
        {
            get;
            protected set;
        }

        public DynamicObject DataObject
        {
            get;
            protected set;
        }

        public LayoutInfo LayoutInfo
        {
            get;
            protected set;
        }

        /// <summary>
        /// Culture handed to formatters, but only in contexts for DecimalField; the constructor
        /// never assigns it, so it stays null until a caller sets it.
        /// </summary>
        public Region Region { get; set; }

        public BillDynamicObjectValueReader BillDynamicObjectValueReader
        {
            get;
            protected set;
        }

        /// <summary>
        /// Created once per instance, so the factory's per-type formatter cache lives exactly as
        /// long as this object; the protected setter lets a subclass swap in a different mapping.
        /// </summary>
        protected FieldValueFormatterFactrory FieldValueFormatterFactrory
        {
            get;
            set;
        }

        public BillFiledValueFormatter(DynamicObject dynamicObject, FormMetadata formMetadata)
        {
            // Both arguments are required; a null for either throws ArgumentOutOfRangeException
            // naming the parameter before any property is set.
            if (dynamicObject == null)
                throw new System.ArgumentOutOfRangeException("dynamicObject");
            if (formMetadata == null)
                throw new System.ArgumentOutOfRangeException("formMetadata");

			this.FormMetadata = formMetadata;
			this.BusinessInfo = formMetadata.BusinessInfo;
            this.DataObject = dynamicObject;
            // Layout info is fetched once here and reused for every decimal field appearance
            // lookup in the format calls.
            this.LayoutInfo = formMetadata.GetLayoutInfo();
            this.FieldValueFormatterFactrory = new FieldValueFormatterFactrory();
            // Built last because the reader needs BusinessInfo and DataObject already assigned.
            this.BillDynamicObjectValueReader = new BillDynamicObjectValueReader(this.BusinessInfo, this.DataObject);
        }

        /// <summary>
        /// 获取指定key的字段的格式化值
        /// </summary>    
        /// <param name="key">字段的key</param>
        /// 字段的key
        /// <param name="value">字段的值</param>
        /// 字段的值
        /// <param name="formatValue">格式化后的值</param>
        /// <returns>返回字段的格式化值</returns>
        public virtual bool TryGetFormatValue(string key, object value, out object formatValue)
        {
            // An unknown key yields a null field, which the overload below turns into false with
            // formatValue left equal to value.
            Field field = BusinessInfo.GetField(key);

            return TryGetFormatValue(field, value, out formatValue);
        }

        /// <summary>
        /// 获取传入字段和值返回的格式化值
        /// </summary>
        /// <param name="field">元数据字段</param>
        /// <param name="value">字段的值</param>
        /// <param name="formatValue">格式化后的值</param>
        /// <returns>获取传入字段和值返回的格式化值，是否成功标志</returns>
        public virtual bool TryGetFormatValue(Field field, object value, out object formatValue)
        {
            Field currField = field;
            // formatValue starts as the caller's value so every early false return hands that
            // value back unchanged.
            formatValue = value;
            if (currField == null)
                return false;

            // The proxy is formatted as its control field, and the caller's value is discarded in
            // favour of the control field's value read at row 0, so for an entry field this
            // overload always reads the first row.
            if (currField is ProxyField)
            {
                //如果字段是代理字段，取代理字段的关联字段作为格式化字段
                Field controlField = (currField as ProxyField).ControlField;
                if (controlField == null)
                    return false;

                //将字段的值设置为关联字段的值
                formatValue = this.BillDynamicObjectValueReader.GetValue(controlField, 0);
                //设置字段为控制字段，下面的操作都是针对控制字段
                currField = controlField;
            }

            // The formatter is picked from the runtime type of the field after any proxy
            // replacement, so a proxy ends up with its control field's formatter.
            IFieldValueFormatter formatter = this.FieldValueFormatterFactrory.Create(currField);
            FieldValueFormatterContext context = new FieldValueFormatterContext()
            {
                //传入相应字段
                Field = currField,
                //传入字段的值
                Value = formatValue
            };

            // The referenced data object is looked up without a row index in this overload.
            if (currField is BaseDataField)
            {
                //对引用字段，传入引用的数据对象
                var objectData = FieldValueFormatterUtils.GetObjectData(this.BillDynamicObjectValueReader, currField as BaseDataField);
                context.BaseDataRefData = objectData;
            }

            // Region and field appearance reach the formatter only for decimal fields; every other
            // formatter sees them as null.
            if (currField is DecimalField)
            {
                //对数量、金额、单价等小数 传入小数显示精度处理
                context.Region = this.Region;
                context.FieldAppearance = LayoutInfo.GetFieldAppearance(currField.Key);
            }

            //如果控制了其他字段
            if (currField.ControlField != null)
            {
                // A field controlled by another gets either the control field's referenced object,
                // when that field is base data, or its plain value, never both.
                var controlField = currField.ControlField;
                if (controlField is BaseDataField)
                {
                    //对控制引用字段，传入控制引用的数据对象
                    var objectData = FieldValueFormatterUtils.GetObjectData(this.BillDynamicObjectValueReader, controlField as BaseDataField);
                    context.ControlRefData = objectData;
                }
                else if (controlField != null)
                {
                    //对其他控制字段，传入控制字段的值
                    var fieldValue = FieldValueFormatterUtils.GetFieldValue(this.BillDynamicObjectValueReader, controlField);
                    context.ControlFieldValue = fieldValue;
                }
            }

            // On failure formatValue holds whatever the formatter assigned, which need not be the
            // original value.
            if (formatter.TryGetFormatValue(context, out formatValue))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取指定key值字段的格式化值
        /// </summary>
        /// <param name="key">字段唯一key</param>
        /// 字段的key
        /// <param name="value">字段的值</param>
        /// 字段的值
        /// <param name="rowIndex">行号</param>
        /// <param name="formatValue">格式化后的值</param>
        /// <returns>返回字段的格式化值，是否成功标志</returns>
        public virtual bool TryGetFormatValue(string key, object value, int rowIndex, out object formatValue)
        {
            Field field = BusinessInfo.GetField(key);

            return TryGetFormatValue(field, value, rowIndex, out formatValue);
        }

        /// <summary>
        /// 获取传入字段和值返回的格式化值
        /// </summary>
        /// <param name="field">元数据字段</param>
        /// <param name="value">字段的值</param>
        /// 字段的值
        /// <param name="rowIndex">行号</param>
        /// <param name="formatValue">格式化后的值</param>
        /// <returns>返回字段的格式化值，是否成功标志</returns>
        public virtual bool TryGetFormatValue(Field field, object value, int rowIndex, out object formatValue)
        {
            Field currField = field;
            formatValue = value;
            if (currField == null)
                return false;

            DynamicObject entityDataObject = null;
            // A negative rowIndex leaves entityDataObject null, and so does an index past the end
            // of the entity's rows; that null is still passed on to GetControlFieldObjectData
            // below.
            if (rowIndex >= 0)
                entityDataObject = GetEntityDataObject(currField.Entity, rowIndex);

            if (currField is ProxyField)
            {
                Field controlField = (currField as ProxyField).ControlField;
                //如果字段是代理字段，取代理字段的关联字段作为格式化字段
                if (controlField == null)
                    return false;
                // The control field is read at rowIndex only when it sits in the same entity as
                // the proxy, keys compared ignoring case; a control field in another entity, such
                // as the header, is read at row 0.
                if (StringUtils.EqualsIgnoreCase(controlField.EntityKey, currField.EntityKey))
                    formatValue = this.BillDynamicObjectValueReader.GetValue(controlField, rowIndex);
                else
                    formatValue = this.BillDynamicObjectValueReader.GetValue(controlField, 0);

                //设置字段为控制字段，下面的操作都是针对控制字段
                currField = controlField;
            }

            IFieldValueFormatter formatter = this.FieldValueFormatterFactrory.Create(currField);
            FieldValueFormatterContext context = new FieldValueFormatterContext()
            {
                //传入相应字段
                Field = currField,
                //传入字段的值
                Value = formatValue,
            };

            if (currField is BaseDataField)
            {
                //对引用字段，传入引用的数据对象
                var objectData = FieldValueFormatterUtils.GetObjectData(this.BillDynamicObjectValueReader, currField as BaseDataField, rowIndex);
                context.BaseDataRefData = objectData;
            }

            if (currField is DecimalField)
            {
                //对数量、金额、单价等小数 传入小数显示精度处理
                context.Region = this.Region;
                context.FieldAppearance = LayoutInfo.GetFieldAppearance(currField.Key);
            }

            //如果控制了其他字段
            if (currField.ControlField != null)
            {
                var controlField = currField.ControlField;
                // The control lookup here works from the header object, the row object and both
                // fields; for base data the result is cast with as, so a result that is not a
                // DynamicObject becomes null in ControlRefData.
                if (controlField is BaseDataField)
                {
                    //对控制引用字段，传入控制引用的数据对象
                    context.ControlRefData = FieldValueFormatterUtils.GetControlFieldObjectData(this.BillDynamicObjectValueReader, DataObject, entityDataObject, currField, controlField) as DynamicObject;
                }
                else if (controlField != null)
                {
                    //对其他控制字段，传入控制字段的值
                    var fieldValue = FieldValueFormatterUtils.GetControlFieldObjectData(this.BillDynamicObjectValueReader, DataObject, entityDataObject, currField, controlField);
                    context.ControlFieldValue = fieldValue;
                }
            }

            if (formatter.TryGetFormatValue(context, out formatValue))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取指定key值字段的格式化值
        /// </summary>      
        /// <param name="key">字段的key</param>
        /// 字段的key
        /// <param name="value">字段的值</param>
        /// 字段的值
        /// <param name="dynamicObject">actionArgs.DataEntity</param>
        /// <param name="formatValue">格式化后的值</param>
        /// <returns>返回字段的格式化值</returns>
        public virtual bool TryGetFormatValue(string key, object value, DynamicObject dynamicObject, out object formatValue)
        {
            Field field = BusinessInfo.GetField(key);

            return TryGetFormatValue(field, value, dynamicObject, out formatValue);
        }


        /// <summary>
        /// 获取传入字段和值返回的格式化值
        /// </summary>
        /// <param name="field">元数据字段</param>
        /// <param name="value">字段的值</param>
        /// 字段的值
        /// <param name="entityDy">实体对象</param>
        /// <param name="formatValue">格式化后的值</param>
        /// <returns>返回字段的格式化值</returns>
        public virtual bool TryGetFormatValue(Field field, object value, DynamicObject entityDy, out object formatValue)
        {
            // Same flow as the row overload, but entityDy, the caller's own row object, takes the
            // place of a row index wherever the field's entity matches.
            Field currField = field;
            formatValue = value;
            if (currField == null)
                return false;

            if (currField is ProxyField)
            {
                //如果字段是代理字段，取代理字段的关联字段作为格式化字段
                Field controlField = (currField as ProxyField).ControlField;
                if (controlField == null)
                    return false;
                // The row object is used only when the control field shares the proxy's entity
                // key; otherwise the control value comes from row 0.
                if (StringUtils.EqualsIgnoreCase(controlField.EntityKey, currField.EntityKey))
                    formatValue = this.BillDynamicObjectValueReader.GetValue(controlField, entityDy);
                else
                    formatValue = this.BillDynamicObjectValueReader.GetValue(controlField, 0);

                //设置字段为控制字段，下面的操作都是针对控制字段
                currField = controlField;
            }

            IFieldValueFormatter formatter = this.FieldValueFormatterFactrory.Create(currField);
            FieldValueFormatterContext context = new FieldValueFormatterContext()
            {
                //传入相应字段
                Field = currField,
                //传入字段的值
                Value = formatValue
            };

            // Referenced data is looked up relative to entityDy rather than by row number.
            if (currField is BaseDataField)
            {
                //对引用字段，传入引用的数据对象
                var objectData = FieldValueFormatterUtils.GetObjectData(this.BillDynamicObjectValueReader, currField as BaseDataField, entityDy);
                context.BaseDataRefData = objectData;
            }

            if (currField is DecimalField)
            {
                //对数量、金额、单价等小数 传入小数显示精度处理
                context.Region = this.Region;
                context.FieldAppearance = LayoutInfo.GetFieldAppearance(currField.Key);
            }

            //如果控制了其他字段
            if (currField.ControlField != null)
            {
                var controlField = currField.ControlField;
                if (controlField is BaseDataField)
                {
                    //对控制引用字段，传入控制引用的数据对象
                    context.ControlRefData = FieldValueFormatterUtils.GetControlFieldObjectData(this.BillDynamicObjectValueReader, DataObject, entityDy, currField, controlField) as DynamicObject;
                }
                else if (controlField != null)
                {
                    //对其他控制字段，传入控制字段的值
                    var fieldValue = FieldValueFormatterUtils.GetControlFieldObjectData(this.BillDynamicObjectValueReader, DataObject, entityDy, currField, controlField);
                    context.ControlFieldValue = fieldValue;
                }
            }

            if (formatter.TryGetFormatValue(context, out formatValue))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// 获取指定行的字段值
        /// </summary>
        /// <param name="key">字段的唯一key</param>
        /// <param name="row">行号</param>
        public virtual object GetValue(string key, int row)
        {
            // An empty key returns null without touching metadata; other keys are trimmed first,
            // so " key " and "key" find the same field.
            if (StringUtils.IsEmpty(key))
            {
                return null;
            }

            Field field = BusinessInfo.GetField(key.Trim());
            return this.GetValue(field, row);
        }

        /// <summary>
        /// 获取传入字段row行的值
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="row">行号</param>
        /// <returns>返回传入字段row行的值</returns>
        public virtual object GetValue(Field field, int row)
        {
            if (field == null)
                return null;

            // The field reads its value from whatever GetFieldDataObject returns, which is null
            // when the field has no storage property or the row is out of range.
            DynamicObject entityDataObject = this.GetFieldDataObject(field, row);
            return field.GetFieldValue(entityDataObject);
        }

        /// <summary>
        /// 获取存储字段的dataobject
        /// </summary>
        /// <param name="field">字段</param>
        /// <param name="row">行号</param>
        public DynamicObject GetFieldDataObject(Field field, int row)
        {
            if (field == null)
                return null;

            // A field without a DynamicProperty has no storage in the data object, so no row
            // object is looked up for it.
            if (field.DynamicProperty == null)
                return null;

            return GetEntityDataObject(field.Entity, row);
        }

        /// <summary>
        /// 获取字段所在实体的dataobject
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="row">行号</param>
        /// <returns>返回获取字段所在实体的dataobject</returns>
        public DynamicObject GetEntityDataObject(Entity entity, int row)
        {
            if (entity == null)
                return null;

            DynamicObject dataObject = null;
            // An entity without its own DynamicProperty is treated as the bill header: the root
            // DataObject is returned and row is ignored.
            if (entity.DynamicProperty == null)
            {
                dataObject = this.DataObject;
            }
            else
            {
                DynamicObjectCollection dataObjectCollection = this.GetEntityDataObject(entity);
                // For a sub-head entity every requested row is read as row 0.
                if (entity is SubHeadEntity)
                    row = 0;

                if (dataObjectCollection == null || dataObjectCollection.Count == 0)
                    return null;

                // Out-of-range rows give null rather than throwing: with 3 rows, row 2 returns the
                // last row while row 3 or -1 returns null.
                if (dataObjectCollection.Count > row && row >= 0)
                    dataObject = dataObjectCollection[row];
            }

            return dataObject;
        }

        /// <summary>
        /// 获取传入实体对应实体的DynamicObjectCollection
        /// </summary>
        /// <param name="entity">实体</param>
        /// <returns>返回传入实体对应实体的DynamicObjectCollection</returns>
        public DynamicObjectCollection GetEntityDataObject(Entity entity)
        {
            return this.GetEntityDataObject(entity, this.DataObject);
        }

        /// <summary>
        /// 获取传入实体在script对象内对应实体的DynamicObjectCollection
        /// </summary>
        /// <param name="entity">实体</param>
        /// <param name="dataobj">script上下文对象</param>
        /// <returns>返回传入实体在script对象内对应实体的DynamicObjectCollection</returns>
        public DynamicObjectCollection GetEntityDataObject(Entity entity, DynamicObject dataobj)
        {
            if (entity == null)
                return null;
            // Sub-entry entities are rejected with KDException, so GetEntityDataObject(entity,
            // row) and GetValue throw for a sub-entry entity whose DynamicProperty is set.
            if (entity is SubEntryEntity)
            {
                throw new KDException("", "can not get SubEntryEntity value");
            }

            if (entity.DynamicProperty == null)
                return null;

            // The property value is cast with as, so anything that is not a
            // DynamicObjectCollection comes back as null.
            return entity.DynamicProperty.GetValueFast(dataobj) as DynamicObjectCollection;
        }
    }
}
