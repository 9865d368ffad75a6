/*
 * Builds report data through a report data service and returns the resulting table name, or an
 * empty string when no condition is passed.
 */
using Kingdee.BOS;
using IxbeNo.SCM.Contracts;
using IxbeNo.Core.SCM.SAL;

namespace IxbeNo.SCM.App.Core
{
	public class SaleServiceForCommon : ISaleServiceForCommon
	{

        public string GetSalCollectRptTableNameAfterBuildData(Context ctx, CheckSalCollectRptCondition condition)

        {

            // A null condition gives an empty string rather than a table name, so callers must
            // check for it.
            if (condition == null)

            {

                return "";

            }

            // Sets IsRecWithMat to true whatever the caller passed, so this path always builds
            // with it on.
            condition.IsRecWithMat = true;

            GetSaleCollectRptDataService dataService = new GetSaleCollectRptDataService();

            return dataService.GetSaleCollectRptTableName(ctx, condition);
        }

        public string GetCustArrRateRptData(Context ctx, CheckCustArrRateRptCondition condition)
        {
            if (condition == null)
            {
                return "";
            }

            GetCustArrRateRptDataService dataService = new GetCustArrRateRptDataService();
            return dataService.GetCustArrRateRptTableName(ctx, condition);
        }

    }
}
