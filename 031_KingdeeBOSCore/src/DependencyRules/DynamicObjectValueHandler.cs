/*
 * Reads and writes one field on one row for dependency rules. When a form model is supplied, reads
 * of header fields go to the model and writes go through Model.SetValue with the stored row index.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using System;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 动态表单负责：
    /// 获取行集合上的某个字段
    /// 
    /// 硬盘上表负责：
    /// 根据获取的实体集合获取实体上某个字段的值
    /// </summary>
    internal struct DynamicObjectValueHandler : IValueHandler
    {
        public DynamicObject Object;
        public Field Field;
        public IDynamicFormModel Model;
        int _rowIndex;
        public DynamicObjectValueHandler(IDynamicFormModel model,Field field, DynamicObject obj, int rowIndex)
        {
            this.Model = model;
            this.Field = field; this.Object = obj;
            this._rowIndex = rowIndex;
        }
        public object GetValue()
        {
            DynamicObject tmp = this.Object;
            // Header fields with a model are read from the model's DataObject, so the header value
            // is returned even when Object is an entry row; SetValue does not redirect this way.
            if (this.Field.Entity is HeadEntity && Model != null)
            {
                tmp = Model.DataObject;
            }
            object result;
            if (this.Field.DynamicProperty == null)
            {
                result = this.Field.GetFieldValue(tmp);
            }
            else
            {
                result = this.Field.DynamicProperty.GetValue(tmp);
            }
            // LocaleValue results are turned into strings, so callers get plain text rather than
            // the multilingual object.
            if (result != null && result is LocaleValue)
            {
                result = (result as LocaleValue).ToString();
            }
            return result;
        }

        public void SetValue(object value)
        {
            if (Model == null)
            {
                this.Field.DynamicProperty.SetValue(this.Object, value);
            }
            else
            {
                Model.SetValue(this.Field, this.Object, value, _rowIndex);
            }
        }

        public bool IsReadonly
        {
            // Read from the field's DynamicProperty, so a field without one throws
            // NullReferenceException here.
            get { return this.Field.DynamicProperty.IsReadOnly; }
        }
    }
}
