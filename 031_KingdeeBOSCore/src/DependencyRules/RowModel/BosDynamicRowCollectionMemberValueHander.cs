/*
 * Read-only member handler that turns a data entity into its collection of rows, each exposed as a
 * BOSDynamicRow bound to the same table, model and business info. RowsHandle finds the rows, and a
 * null result from it gives null.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Kingdee.BOS.Core.DependencyRules.RowModel
{

    class BosDynamicRowCollectionMemberValueHander : IMemberValueHandler
    {
        public readonly Func<object, IEnumerable<object>> RowsHandle;
        public readonly BOSTable BosTable;
        public readonly IDynamicFormModel Model;
        public readonly BusinessInfo BusinessInfo;

        public BosDynamicRowCollectionMemberValueHander(BOSTable bosTable, Func<object, IEnumerable<object>> rowsHandle, IDynamicFormModel model,BusinessInfo businessInfo)
        {
            BosTable = bosTable;
            RowsHandle = rowsHandle;
            this.Model = model;
            BusinessInfo = businessInfo;
        }

        public object GetValue(object dataEntity)
        {
            var objs = RowsHandle(dataEntity);
            if (objs == null) return null;

            var t1 = BosTable;
            var t2 = Model;
            var t3 = BusinessInfo;
            // Conversion is left to LazyCollection. Each item is cast to DynamicObject and given
            // row index -1, and rows keep the source order.
            var result = new LazyCollection<object, BOSDynamicRow>(objs, sources =>
              {
                  BOSDynamicRow[] rows = new BOSDynamicRow[sources.Count()];
                  int index = 0;
                  foreach (var item in sources)
                  {
                      rows[index] = new BOSDynamicRow((Orm.DataEntity.DynamicObject)item, t1, t2, t3,-1);
                      index++;
                  }
                  return rows;
              });
            return result;
        }



        public void SetValue(object dataEntity, int rowIndex, object value)
        {
            // The row collection itself cannot be assigned, so IsReadonly is true.
            throw new ReadOnlyException();
        }

        public bool IsReadonly
        {
            get { return true; }
        }
    }

}
