/*
 * Exposes one field's values across a set of rows as a read-only value. GetValue returns a
 * LazyCollection whose conversion yields one value per source row, in enumeration order.
 * Multi-select base data fields are read through MulBDFieldValueHandler for each row, and all
 * other fields through the DynamicProperty's GetValueFast.
 */
using Kingdee.BOS.Core.Metadata.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 动态表单负责：
    /// 获取行集合上的某个字段
    /// 
    /// 硬盘上表负责：
    /// 根据获取的实体集合获取实体上某个字段的值
    /// </summary>
    internal struct CollectionFieldValueValueHandler : IValueHandler
    {
        public readonly IEnumerable<object> Objects;
        public readonly DynamicProperty Property;
        public readonly Kingdee.BOS.Core.Metadata.FieldElement.Field FieldInfo;
        public CollectionFieldValueValueHandler(DynamicProperty property, IEnumerable<object> objs)
        {
            this.FieldInfo = null; this.Property = property; this.Objects = objs;
        }
        /// <summary>
        /// Property is taken from field.DynamicProperty, so field must not be null; only this
        /// constructor sets FieldInfo, which is what enables the multi-select branch.
        /// </summary>
        public CollectionFieldValueValueHandler(Kingdee.BOS.Core.Metadata.FieldElement.Field field, IEnumerable<object> objs)
        {
            this.FieldInfo = field; this.Property = field.DynamicProperty; this.Objects = objs;
        }
        public object GetValue()
        {
            if (this.Objects == null) return null;

            // Copied into locals because a lambda inside a struct cannot capture this, so the
            // lambda below uses only these copies.
            DynamicProperty tmpP = this.Property;
            Kingdee.BOS.Core.Metadata.FieldElement.MulBaseDataField mulField = this.FieldInfo as Kingdee.BOS.Core.Metadata.FieldElement.MulBaseDataField;


            LazyCollection<object, object> result = new LazyCollection<object, object>(this.Objects, sources =>
            {
                // The count is taken in a separate pass over sources before the values are filled
                // in by index.
                object[] fieldValues = new object[sources.Count()];
                int index = 0;
                if (mulField != null)
                {

                    MulBDFieldValueHandler vh;
                    foreach (var item in sources)
                    {
                        vh = new MulBDFieldValueHandler(null, mulField, item as DynamicObject);

                        fieldValues[index] = vh.GetValue();
                        index++;
                    }

                }
                else
                {
                    // Each item is cast to DynamicObject, so a row of any other type throws
                    // InvalidCastException during conversion.
                    foreach (var item in sources)
                    {
                        fieldValues[index] = tmpP.GetValueFast((DynamicObject)item);
                        index++;
                    }
                }
                return fieldValues;
            });

            return result;
        }

        public void SetValue(object value)
        {
            throw new ReadOnlyException();
        }

        public bool IsReadonly { get { return true; } }
    }
   
}
