/*
 * Value key pairing a cost item ID with an expense ID. Equals compares both IDs, and the hash
 * comes from their joined decimal text.
 */
namespace IxbeNo.FIN.Core.Object.CostItemMatchSet
{
    public class CostItemExpense
    {
        public long CostItemId {get;private set;}
        public long ExpenseId {get;private set;}

        /// <summary>
        /// The parameters come in the order expense, then cost item, the reverse of the property
        /// order, so swapped arguments still compile. The properties are set only here.
        /// </summary>
        public CostItemExpense(long expenseId, long costItemId)
        {
            CostItemId = costItemId;
            ExpenseId = expenseId;
        }

        public override bool Equals(object obj)
        {
            if (obj is CostItemExpense)
            {
                CostItemExpense ce = (CostItemExpense)obj;
                return this.CostItemId == ce.CostItemId
                    && this.ExpenseId == ce.ExpenseId;
            }
            return false;
        }

        public override int GetHashCode()
        {
            return string.Format("{0}{1}", CostItemId, ExpenseId).GetHashCode();
        }
    }
}
