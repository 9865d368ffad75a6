// Draft (049 helper): IxbeNo.FIN.App.Core.CostTableUtil, only the member 049 calls (051/052 call others of it:
// EnableSplitTable, GetOnlyTargetTable — theirs to add).
using Kingdee.BOS;

namespace IxbeNo.FIN.App.Core
{
    public static class CostTableUtil
    {
        /// <summary>
        /// The table or view to read an inventory-costing history object from for a costing dimension and period.
        /// Without period split tables (no part of the tree splits them) that is the default view itself.
        /// </summary>
        public static string GetDefaultHistoryView(Context ctx, string viewName, long acctSystemId, long acctOrgId, long acctPolicyId, int year, int period, int option, string filter)
        {
            return viewName;
        }
    }
}
