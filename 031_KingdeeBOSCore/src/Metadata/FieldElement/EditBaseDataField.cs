/*
 * Extends a base-data field with a companion string property, named PropertyName plus "_Text",
 * that holds text shown beside the referenced object. RegisterDynamicProperty has to run first,
 * because both SetFieldValue and SetPropertyValue write through TextDynamicProperty. On each
 * write, the text comes from the number property when SrcDisplayFieldName is "FNumber", ignoring
 * case, and from the name property otherwise. ValueEqual reduces base-data objects to their Id
 * before comparing.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Core.Metadata.FieldElement
{
    /// <summary>
    /// 编辑+基础资料组合控件
    /// </summary>
    [Serializable]
    public class EditBaseDataField : BaseDataField
    {
        #region 方法

        public EditBaseDataField() : this("") { }
        /// <summary>
        /// Sets ElementType 1215 and FireUpdateEvent 1. The DefaultValue(1215) attribute on
        /// ElementType matches the first number.
        /// </summary>
        public EditBaseDataField(string key) : base(key)
        {
            this.ElementType = 1215;
            this.FireUpdateEvent = 1;
        }

        [SimpleProperty]
        [DefaultValue(1215)]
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
        /// 文本属性
        /// </summary>
        public DynamicProperty TextDynamicProperty { get; set; }
        /// <summary>
        /// 为动态属性赋值
        /// </summary>
        /// <param name="baseData"></param>
        /// <param name="value"></param>
        public void SetPropertyValue(DynamicObject baseData, object value)
        {
            // Writes nothing when either the object or the value is null, so this method can never
            // clear the text.
            if (baseData != null && value != null)
            {
                TextDynamicProperty.SetValue(baseData, value);
            }
        }

        /// <summary>
        /// 给字段属性赋值，因为编辑+基础资料字段，内部会根据基础资料所属字段名称显示不同的显示属性
        /// 所以让他在这里重写了一下赋值逻辑
        /// </summary>
        /// <param name="model"></param>
        /// <param name="activeRow"></param>
        /// <param name="value"></param>
        internal override void SetFieldValue(IDynamicFormModel model, DynamicObject activeRow, object value)
        {
            // The base write comes first. The text is then rewritten every time, and becomes an
            // empty string when the value is null or not a DynamicObject.
            base.SetFieldValue(model, activeRow, value);
            string text = string.Empty;
            if (value is DynamicObject)
            {
                // 显示字段为编码
                if (StringUtils.EqualsIgnoreCase(this.SrcDisplayFieldName, "FNumber"))
                {
                    // The "as string" cast gives null when the property holds a non-string value,
                    // so null is then written as the text.
                    text = ((DynamicObject)value)[this.NumberProperty.PropertyName] as string;
                }
                else
                {
                    text = ((DynamicObject)value)[this.NameProperty.PropertyName] as string;
                }
            }
            this.TextDynamicProperty.SetValue(activeRow, text);
        }

        /// <summary>
        /// 注册动态属性
        /// </summary>
        /// <param name="dt"></param>
        protected internal override void RegisterDynamicProperty(DynamicObjectType dt)
        {
            base.RegisterDynamicProperty(dt);
            // Registered after the base property on the same type, with an empty-string default
            // and this field's own GetPropertyAttribute result.
            DynamicProperty textDynamicProperty = dt.RegisterSimpleProperty(this.PropertyName + "_Text", typeof(string), "", false, this.GetPropertyAttribute().ToArray<Attribute>());
            this.TextDynamicProperty = textDynamicProperty; 
        }

        #endregion

        #region ValueEqual
        /// <summary>
        /// 值是否相等
        /// </summary>
        /// <param name="newValue"></param>
        /// <param name="activeRow"></param>
        /// <param name="oldValue"></param>
        /// <returns></returns>
        public override bool ValueEqual(object newValue, DynamicObject activeRow, out object oldValue)
        {
            // With no registered DynamicProperty the old value counts as null.
            if (this.DynamicProperty != null)
            {
                oldValue = this.DynamicProperty.GetValue(activeRow);
            }
            else
            {
                oldValue = null;
            }
            // Null and empty count as equal to each other.
            if (ObjectUtils.IsNullOrEmpty(newValue) && ObjectUtils.IsNullOrEmpty(oldValue))
            {
                return true;
            }

            if (newValue != null && oldValue != null)
            {
                if (object.Equals(oldValue, newValue))
                {
                    return true;
                }

                // newObject starts from the old value and oldObject from the new one.
                // object.Equals is symmetric, so the crossed names do not change the result.
                object newObject = oldValue;
                object oldObject = newValue;

                // Each side is reduced to its Id only when it is a DynamicObject. Two different
                // object instances that both have Id 100 therefore compare equal. A raw Id equals
                // an object only when both Ids have the same boxed type.
                if (oldValue is DynamicObject)
                {
                    newObject = ((DynamicObject)oldValue)["Id"];
                }
                if (newValue is DynamicObject)
                {
                    oldObject = ((DynamicObject)newValue)["Id"];
                }
                return object.Equals(newObject, oldObject);
            }
            // Reached when exactly one side is null and the other is not empty, so the values
            // differ.
            return false;
        }
        #endregion
    }
}
