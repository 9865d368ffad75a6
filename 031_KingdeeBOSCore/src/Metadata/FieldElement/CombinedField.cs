/*
 * Defines a field whose own stored value is the key of one of the sub-fields in CombinedInfo,
 * while the chosen sub-field holds the actual value. Incoming values are JSON objects with "key"
 * and "value". SetFieldValue writes the key to this field and passes the value to the matching
 * sub-field, and ValueEqual compares through the same pair. For queries the field contributes its
 * own column followed by every sub-field's columns.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// “组合字段”元数据属性
    /// </summary>
    [Serializable]
    public class CombinedField : Field
    {
        /// <summary>
        /// ctor
        /// </summary>
        public CombinedField()
            : this(string.Empty)
        {
        }

        /// <summary>
        /// ctor
        /// </summary>
        public CombinedField(string key)
            : base(key)
        {
            // 1800 matches the DefaultValue on ElementType below.
            ElementType = 1800;
        }

        /// <summary>
        /// “表单类型”元数据值
        /// </summary>        
        [SimpleProperty]
        [DefaultValue(1800)]
        public override int ElementType
        {
            get
            {
                return base.ElementType;
            }

            set
            {
                base.ElementType = value;
            }
        }

        /// <summary>
        /// 组合字段列表无显示外观信息
        /// </summary>
        [ComplexProperty]
        public CombinedInfo CombinedInfo { get; set; }

        /// <summary>
        /// 获取查询字段
        /// </summary>
        internal override List<SelectField> GetSelectFields(QueryInfo queryInfo, EntityTable entityTable)
        {
            List<SelectField> list = new List<SelectField>();
            // Without a FieldName nothing is selected, not even the sub-fields' columns.
            if (FieldName != null && FieldName.Length > 0)
            {
                SelectCombinedField selectField = new SelectCombinedField()
                {
                    EntityTable = entityTable,
                    Caption = this.Name,
                    FieldName = this.Key.ToUpperInvariant(),
                    FullFieldName = entityTable.TableNameAs + "." + this.FieldName.ToUpperInvariant(),
                    FieldType = (SqlStorageType)this.FieldType,
                    PropertyType = GetPropertyType(),
                    Key = this.Key,
                    Visible = Enu_SelectFieldVisble.All
                };
                list.Add(selectField);
                if (this.CombinedInfo != null && this.CombinedInfo.Fields.Count > 0)
                {
                    foreach (var subField in this.CombinedInfo.Fields)
                    {
                        // Each sub-field key is recorded on the combined select field in
                        // CombinedInfo order, and that sub-field's own select fields are appended
                        // after it.
                        selectField.FieldKeyList.Add(subField.Key);
                        list.AddRange(subField.GetSelectFields(queryInfo, entityTable));
                    }
                }                
            }
            return list;
        }

        /// <summary>
        /// 比较值是否相等
        /// </summary>
        /// <param name="newValue">要设置的值</param>
        /// <param name="activeRow">当前行对象</param>
        /// <param name="oldValue">输出的对应控件的显示值</param>
        /// <returns></returns>
        public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
        {
            // oldValue is always null here. A null or blank JSON value counts as equal, so no
            // change is reported. A key that differs from the row's current key, compared ignoring
            // case, counts as changed without looking at the value.
            oldValue = null;
            if (newValue == null)
            {
                return true;
            }
            JSONObject jv = newValue as JSONObject;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(jv))
            {
                return true;
            }
            var f_Key = ObjectUtils.Object2String(jv.Get("key"));
            if (!ObjectUtils.Object2String(activeRow[this.PropertyName]).EqualsIgnoreCase(f_Key))
            {
                return false;
            }

            // The value is compared only when the key is unchanged, and by the sub-field itself;
            // CombinedInfo must be set for this lookup.
            Field combinedField = this.CombinedInfo.GetField(f_Key);
            var f_Value = jv.Get("value");
            object cOldValue;
            return combinedField.ValueEqual(f_Value, activeRow, out cOldValue);
        }

        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            JSONObject jv = value as JSONObject;
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(jv))
            {
                return;
            }

            string f_Key = ObjectUtils.Object2String(jv.Get("key"));
            // The key is written first, even when empty, so an empty key clears the selection and
            // then returns before any sub-field is touched.
            base.SetFieldValue(model, activeRow, f_Key);

            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(f_Key))
            {
                return;
            }

            Field combinedField = this.CombinedInfo.GetField(f_Key);
            var f_Value = jv.Get("value");
            // A JSONArray value is not passed to the sub-field; only the key is kept in that case.
            if (f_Value is JSONArray)
            {
                return;
            }

            combinedField.SetFieldValue(model, activeRow, f_Value);
        }
    }   
}
