/*
 * Exposes one DynamicProperty across all rows of a collection as a single read-only value.
 * GetValue gets the rows from the supplied delegate and wraps them in a LazyCollection whose
 * projection reads the property from each row into an array. Writes throw ReadOnlyException.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace Kingdee.BOS.Core.DependencyRules.RowModel
{
    // DynamicObject 集合属性绑定的值控制器
    internal class CollectionFieldMemberValueValueHandler : IMemberValueHandler
    {
        public readonly Func<object, IEnumerable<object>> RowsHandle;
        public readonly DynamicProperty Property;

        public CollectionFieldMemberValueValueHandler(DynamicProperty property, Func<object, IEnumerable<object>> rowsHandle)
        {
            this.Property = property;
            this.RowsHandle = rowsHandle;
        }

        #region IMemberValueHander 成员

        public object GetValue(object dataEntity)
        {
            IEnumerable<object> rows = this.RowsHandle(dataEntity);
            // A null row set gives null, not an empty collection.
            if (rows is null)
            {
                return null;
            }
            // The lambda captures this local instead of the handler instance.
            DynamicProperty tmpP = this.Property;

            var linq = new LazyCollection<object, object>(rows, sources =>
            {
                // Count() sizes the array and the loop fills it in row order, so three rows give a
                // three-slot array; each row must be a DynamicObject for the cast to succeed.
                var items = new object[sources.Count()];
                int index = 0;
                foreach (var current in sources)
                {
                    items[index] = tmpP.GetValueFast((DynamicObject)current);
                    index++;
                }
                return items;
            });
            return linq;
        }

        public void SetValue(object dataEntity, int index, object value)
        {
            throw new ReadOnlyException();
        }

        /// <summary>
        /// 属性是否只读
        /// </summary>
        public bool IsReadonly => true;

        #endregion
    }
}
