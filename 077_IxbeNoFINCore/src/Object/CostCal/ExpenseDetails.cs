/*
 * Extends the model-bound row collection for expense details with a lookup from a combined cost
 * item and expense item key to the rows carrying that key. Inserting a row updates the lookup in
 * place, while replacing a row rebuilds it from every row.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Orm.DataEntity;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.FIN.Core.Object.CostCal
{
    public class ExpenseDetails<T> : DynamicObjectViewCollection4Model<T> where T : CostCalDetail
    {
        /// <summary>
        /// The key is CostItemId and ExpensesItemId joined by '&amp;'; for example, 1001 and 2002
        /// give "1001&amp;2002". A null id formats as empty text. Rows with the same pair share one
        /// list.
        /// </summary>
        public Dictionary<string, List<DynamicObject>> DicExpenseDetails { get; private set; }

        public ExpenseDetails(IDynamicFormModel model, string entityKey, DynamicObjectCollection col) : base(model, entityKey, col)
        {
            DicExpenseDetails = new Dictionary<string, List<DynamicObject>>();
        }

        protected override void InsertItem(int index, DynamicObject item)
        {
            // The base insertion runs first so the row is in the collection before it is indexed.
            // A new key gets a one-row list and an existing key appends, so each list keeps
            // insertion order.
            base.InsertItem(index, item);
            var key = string.Format("{0}&{1}", item["CostItemId"], item["ExpensesItemId"]);
            if (DicExpenseDetails.ContainsKey(key))
                DicExpenseDetails[key].Add(item);
            else
                DicExpenseDetails.Add(key, new List<DynamicObject>() { item });
        }

        /// <summary>
        /// Replacing a row can change its key, so the whole index is rebuilt from the rows instead of
        /// patched; cost grows with collection size.
        /// </summary>
        protected override void SetItem(int index, DynamicObject item)
        {
            base.SetItem(index, item);
            DicExpenseDetails = new Dictionary<string, List<DynamicObject>>();
            // GroupBy keeps source order within each group, so each rebuilt list follows the
            // collection's current row order.
            DicExpenseDetails = DataEntities.GroupBy(o => string.Format("{0}&{1}", o["CostItemId"], o["ExpensesItemId"])).ToDictionary(k => k.Key, v => v.ToList());
        }
    }
}
