/*
 * Reads and writes a multi-select base data field through the IValueHandler contract. GetValue
 * picks the holder object and fetches the field's collection. It wraps that collection in a
 * LazyCollection that projects each element through the field's dynamic property. SetValue first
 * unwraps a BaseFieldDynamicRow. Without a model it writes the property and its reference Id side
 * by side; with a model it hands the value to IDynamicFormModel.SetValue.
 */
using System;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 仅用于控制 IDynamicFormModel 的 SetValue, GetValue 事件中取到对应的值 Handler
    /// 替代原来 IDynamicFormModel 中使用的的生成器
    /// </summary>
    internal struct MulBDFieldValueHandler : IValueHandler
    {

        /// <summary>
        /// These are public fields on a struct, so a copy made by assignment or boxing gets its own
        /// field values, and changing one copy leaves the others untouched.
        /// </summary>
        public DynamicObject Object;
        public MulBaseDataField Field;
        public IDynamicFormModel Model;

        public MulBDFieldValueHandler(IDynamicFormModel model, MulBaseDataField field, DynamicObject obj)
        {
            this.Model = model;
            this.Field = field;
            this.Object = obj;
        }



        public object GetValue()
        {
            DynamicObject dyObject = this.Object;
            // Fields of a header entity read from the model's root DataObject instead of the
            // passed row; with no model, the passed object is used even for them.
            if (this.Field.Entity is HeadEntity && this.Model != null)
            {
                dyObject = this.Model.DataObject;
            }

            DynamicObjectCollection coll;
            if (this.Field.DynamicProperty == null)
            {
                coll = this.Field.GetFieldValue(dyObject) as DynamicObjectCollection;
            }
            else
            {
                coll = this.Field.DynamicProperty.GetValue(dyObject) as DynamicObjectCollection;
            }
            // A missing or non-collection value becomes an empty collection of the referenced
            // entity type, so GetValue never returns null.
            if (coll == null)
            {
                coll = new DynamicObjectCollection(this.Field.RefEntityDynamicObjectType);
            }
            // Copied to a local because a lambda inside a struct may not use this. Each element is
            // projected through it, or passed through unchanged when it is null.
            DynamicProperty tmpP = this.Field.DynamicProperty;
            LazyCollection<Object, Object> lazyColl = new LazyCollection<object, object>(
                coll,
                sources =>
                {
                    Object[] result = new Object[sources.Count()];
                    int i = 0;
                    foreach (var o in sources)
                    {
                        result[i] = tmpP == null ? o : tmpP.GetValueFast((DynamicObject)o);
                        i++;
                    }
                    return result;
                });
            return lazyColl;


        }

        public void SetValue(Object value)
        {
            // 这样做这么奇怪是为了性能考虑, 减少每次创建 IDynamicFormModel.SetValue 的生成器
            BaseFieldDynamicRow row = value as BaseFieldDynamicRow;
            if (row != null)
            {
                value = row.ActiveObject;
            }

            if (this.Model == null)
            {
                // 这里之所以不用 Field.SetValue, 是因为布局的原因
                this.Field.DynamicProperty.SetValue(this.Object, value);
                Object id = null;
                if (value != null && value is DynamicObject)
                {
                    id = ((DynamicObject)value)["Id"];
                }
                // Id mirrors the value's "Id" entry, or is null when the value is null or not a
                // DynamicObject, which keeps the two properties in step.
                this.Field.RefIDDynamicProperty.SetValue(this.Object, id);
            }
            else
            {
                DynamicObject dyValue = value as DynamicObject;
                // A DynamicObject whose type differs from the referenced form type is reduced to
                // what OrmUtils.GetPrimaryKeyValue returns before the model stores it; null values
                // and objects of that exact type pass unchanged.
                if (dyValue != null && dyValue.DynamicObjectType != this.Field.RefFormDynamicObjectType)
                {
                    value = OrmUtils.GetPrimaryKeyValue(dyValue, false);
                }
                this.Model.SetValue(this.Field, this.Object, value);
            }
        }
        public bool IsReadonly { get { return this.Field.DynamicProperty.IsReadOnly; } }
    }

}
