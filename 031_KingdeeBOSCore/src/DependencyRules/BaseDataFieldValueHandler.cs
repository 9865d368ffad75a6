/*
 * Value handler for a base data (reference) field on one data row, built by BOSDynamicRow for
 * BaseDataField fields. Reads return a BaseFieldDynamicRow wrapper around the referenced object,
 * except for lot and base-data text fields, which return their raw value. Writes go through the
 * form model when one is present. Otherwise they set the reference object and its id property
 * directly.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Data;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// The fields are public because BOSDynamicRow.GetFieldSimpleValue reads Field and Object to
    /// get the reference id without building a wrapper.
    /// </summary>
    internal struct BaseDataFieldValueHandler : IValueHandler
    {
        public DynamicObject Object;

        public BaseDataField Field;

        public IDynamicFormModel Model;

        /// <summary>
        ///
        /// </summary>
        /// <param name="model"></param>
        /// <param name="field">基础资料字段</param>
        /// <param name="obj">传入的动态对象</param>
        public BaseDataFieldValueHandler(IDynamicFormModel model, BaseDataField field, DynamicObject obj)
        {
            this.Model = model;
            this.Field = field;
            Object = obj;
        }

        public object GetValue()
        {
            if (Object == null)
            {
                return new BaseFieldDynamicRow(Field, null);
            }

            DynamicObject obj = Object;
            // Header fields are read from the model's full data object rather than from the row
            // passed in.
            if (Field.Entity is HeadEntity && Model != null)
            {
                obj = Model.DataObject;
            }

            object v = Field.GetFieldValue(obj);

            // Lot and text fields return their plain value, with blank or whitespace strings
            // turned into null.
            if ((this.Field is LotField) || (this.Field is BaseDataTextField))
            {
                if (string.IsNullOrWhiteSpace(Convert.ToString(v)))
                {
                    return null;
                }
                return v;
            }

            // 返回可以获取Pk值的包装对象。依据Pk值需求进行处理，避免一次性批量创建或存在大量的引用动态对象。
            return new BaseFieldDynamicRow(this.Field, v as DynamicObject);
        }

        public void SetValue(object value)
        {
            // Accepts a wrapper returned by GetValue and unwraps it to the referenced object.
            BaseFieldDynamicRow valueRow = value as BaseFieldDynamicRow;
            if (valueRow != null)
            {
                value = valueRow.ActiveObject;
            }

            //当form为空时
            if (Model == null)
            {
                Field.DynamicProperty.SetValue(Object, value);

                // The id is taken from the "Id" entry of a DynamicObject. Any other value,
                // including null, leaves the id property null.
                object pk = null;
                if (value != null && (value is DynamicObject))
                {
                    pk = ((DynamicObject)value)["Id"];
                }

                Field.RefIDDynamicProperty.SetValue(Object, pk);
            }
            else
            {
                DynamicObject dynObj = value as DynamicObject;
                // 判断如果是单据数据包，则转换一下为主键值，因为数据制会临时加载获取一下的。
                if (dynObj != null && dynObj.DynamicObjectType != this.Field.RefFormDynamicObjectType)
                {
                    // A DynamicObject whose type differs from the field's reference type is
                    // reduced to its primary key value before the model receives it.
                    value = OrmUtils.GetPrimaryKeyValue(dynObj, false);
                }

                Model.SetValue(this.Field, Object, value);
            }
        }

        public bool IsReadonly
        {
            get { return Field.DynamicProperty.IsReadOnly; }
        }
    }
}
