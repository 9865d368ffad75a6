/*
 * Describes the expense detail row layout, registered under a fixed name over the given table.
 */
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;

namespace IxbeNo.FIN.Core.Object.CostCal
{
    public class CostCalExpenseDetailType : CostCalDetailType
    {
        public CostCalExpenseDetailType(string tableName) : base("CostCalExpenseDetailType", tableName)
        {
        }
    }
}
