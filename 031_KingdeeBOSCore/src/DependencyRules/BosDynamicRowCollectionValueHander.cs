/*
 * Read-only handler returned when a table key resolves to several rows of a descendant table.
 * Reading it wraps the source rows in a LazyCollection whose conversion builds one BOSDynamicRow
 * per row. Each of those rows is active on the given table and shares the model and metadata.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Core.DependencyRules
{
    /// <summary>
    /// 处理BOSDynamicRow对象集的取值器
    /// </summary>
    internal struct BosDynamicRowCollectionValueHander : IValueHandler
    {
        public readonly IEnumerable<object> Objects;

        public readonly BOSTable BosTable;

        public readonly IDynamicFormModel Model;

        public readonly BusinessInfo BusinessInfo;

        public BosDynamicRowCollectionValueHander(BOSTable bosTable, IEnumerable<object> objects, IDynamicFormModel model, BusinessInfo businessInfo)
        {
            BosTable = bosTable;
            Objects = objects;
            Model = model;
            BusinessInfo = businessInfo;
        }

        public object GetValue()
        {
            if (Objects == null)
            {
                return null;
            }

            //延迟执行方式完成集合的包装
            BOSTable table = BosTable;
            // The struct members are copied to locals because a lambda inside a struct cannot
            // capture this.
            IDynamicFormModel model = Model;
            BusinessInfo info = BusinessInfo;

            LazyCollection<object, BOSDynamicRow> col = new LazyCollection<object, BOSDynamicRow>(Objects, sources =>
            {
                // Counts the sources first, then enumerates them again to fill the array, so the
                // source sequence is walked twice.
                BOSDynamicRow[] result = new BOSDynamicRow[sources.Count()];
                int index = 0;
                foreach (var source in sources)
                {
                    result[index] = new BOSDynamicRow((DynamicObject)source, table, model, info);
                    index++;
                }
                return result;
            });

            return col;
        }

        public void SetValue(object value)
        {
            // BOSDynamicRow checks IsReadonly first and raises its own ReadOnlyException naming
            // the field, so it does not reach this call.
            throw new ReadOnlyException();
        }

        public bool IsReadonly
        {
            get { return true; }
        }
    }
}
