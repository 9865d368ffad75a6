/*
 * Bridges a related flex group field to the dynamic expression engine.
 * RelatedFlexFieldValueHandler reads the field into a RelatedFlexFieldDynamicRow and writes back
 * either straight into the data package or through the form model. RelatedFlexFieldDynamicRow
 * exposes the referenced flex data package's properties as read-only dynamic members, so a formula
 * can read field.SomeProperty but may only assign the whole field.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Dynamic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using DynamicObject = Kingdee.BOS.Orm.DataEntity.DynamicObject;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 关联弹性域字段的取值、赋值（与 BaseDataFieldValueHandler 相同的做法：值以 RelatedFlexFieldDynamicRow 呈现）
    /// </summary>
    internal struct RelatedFlexFieldValueHandler : IValueHandler
    {
        public DynamicObject Object;

        public RelatedFlexGroupField Field;

        public IDynamicFormModel Model;

        public RelatedFlexFieldValueHandler(IDynamicFormModel model, RelatedFlexGroupField field, DynamicObject obj)
        {
            this.Model = model;
            this.Field = field;
            this.Object = obj;
        }

        public object GetValue()
        {
            // A missing data package still yields a row, with a null ActiveObject, so member reads
            // give null instead of failing.
            if (this.Object == null)
            {
                return new RelatedFlexFieldDynamicRow(this.Field, null);
            }
            DynamicObject obj = this.Object;
            // Header fields are read from the model's root data package, not from the object
            // passed in.
            if (this.Field.Entity is HeadEntity && this.Model != null)
            {
                obj = this.Model.DataObject;
            }
            // A field value that is not a DynamicObject becomes a null ActiveObject.
            return new RelatedFlexFieldDynamicRow(this.Field, this.Field.GetFieldValue(obj) as DynamicObject);
        }

        public void SetValue(object value)
        {
            // Accepts either a row produced by GetValue or a raw value; a row is first unwrapped
            // to its data package.
            RelatedFlexFieldDynamicRow valueRow = value as RelatedFlexFieldDynamicRow;
            if (valueRow != null)
            {
                value = valueRow.ActiveObject;
            }
            if (this.Model == null)
            {
                // Without a model, the object property and its id property are written together so
                // they stay in step; a null or non-DynamicObject value clears the id.
                this.Field.DynamicProperty.SetValue(this.Object, value);
                object pk = null;
                if (value != null && value is DynamicObject)
                {
                    pk = ((DynamicObject)value)["Id"];
                }
                this.Field.RefIDDynamicProperty.SetValue(this.Object, pk);
            }
            else
            {
                DynamicObject dynObj = value as DynamicObject;
                if (dynObj != null && dynObj.DynamicObjectType != this.Field.RefFormDynamicObjectType)
                {
                    // With a model, a data package of another type than the field's reference type
                    // is reduced to its primary key before being handed to the model.
                    value = OrmUtils.GetPrimaryKeyValue(dynObj, false);
                }
                this.Model.SetValue(this.Field, this.Object, value);
            }
        }

        public bool IsReadonly
        {
            get { return this.Field.DynamicProperty.IsReadOnly; }
        }
    }

    /// <summary>
    /// 表达式中关联弹性域字段的值：按属性名读取所引用的弹性域数据包，只读
    /// </summary>
    internal sealed class RelatedFlexFieldDynamicRow : System.Dynamic.DynamicObject
    {
        public readonly DynamicObject ActiveObject;

        public readonly RelatedFlexGroupField Field;

        public RelatedFlexFieldDynamicRow(RelatedFlexGroupField field, DynamicObject obj)
        {
            this.Field = field;
            this.ActiveObject = obj;
        }

        public override bool TryGetMember(GetMemberBinder binder, out object result)
        {
            // Checked first, so the whole package is reachable even if it has a property of that
            // name.
            if (binder.Name == "ActiveObject")
            {
                result = this.ActiveObject;
                return true;
            }
            result = null;
            if (this.ActiveObject == null)
            {
                // An empty field reads every member as null without checking that the member
                // exists.
                return true;
            }
            DynamicProperty property;
            if (!this.ActiveObject.DynamicObjectType.Properties.TryGetValue(binder.Name, out property))
            {
                // An undefined member throws rather than returning false, so the error names both
                // the field key and the member.
                throw new InvalidOperationException(string.Format(ResManager.LoadKDString("基础资料字段{0}没有定义{1}字段的引用，请修正公式或在此字段中添加其引用。", "002024030011461", SubSystemType.BASE, new object[0]), this.Field.Key, binder.Name));
            }
            result = property.GetValue(this.ActiveObject);
            if (result is LocaleValue)
            {
                // Localized values are flattened to a string through ToString.
                result = result.ToString();
            }
            return true;
        }

        public override bool TrySetMember(SetMemberBinder binder, object value)
        {
            // Every member assignment throws ReadOnlyException.
            throw new ReadOnlyException(string.Format(ResManager.LoadKDString("基础资料字段的属性({0}.{1})是只读的，不允许进行赋值操作，但允许对整个基础资料进行赋值(例如:{0}={0}_Other)。", "002024030011464", SubSystemType.BASE, new object[0]), this.Field.Key, binder.Name));
        }

        public override IEnumerable<string> GetDynamicMemberNames()
        {
            List<string> names = new List<string>();
            if (this.ActiveObject != null)
            {
                foreach (DynamicProperty property in this.ActiveObject.DynamicObjectType.Properties)
                {
                    names.Add(property.Name);
                }
            }
            return names;
        }

        public override string ToString()
        {
            if (this.ActiveObject == null)
            {
                return "<Null>";
            }
            // Printed as "<Null>" when empty, otherwise as the package's Id.
            return Convert.ToString(this.ActiveObject["Id"]);
        }
    }
}
