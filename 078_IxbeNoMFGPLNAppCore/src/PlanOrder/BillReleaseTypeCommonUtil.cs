// 078's own helper named by RouteValidator (absent from this version; written from its caller).
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.MFG.App;
using IxbeNo.MFG.Common.BusinessEntity.PLN;

namespace IxbeNo.MFG.PLN.App.Core.PlanOrder
{
    public static class BillReleaseTypeCommonUtil
    {
        /// <summary>
        /// One key per release bill type id on the orders' first sub-head (empty id included), so the
        /// caller can index every order it is given. Value: the bill type stands in T_BAS_BILLTYPE
        /// (value without evidence: the caller's branch does the same for true and false).
        /// </summary>
        public static Dictionary<string, bool> SetReleaseBillTypeToDictionary(Context ctx, List<DynamicObject> bills)
        {
            Dictionary<string, bool> result = new Dictionary<string, bool>();
            IEnumerable<string> typeIds = bills.Select(b => ((PlanOrderBillView)b).PLSubHeadList.FirstOrDefault())
                .Where(h => h != null).Select(h => h.ReleaseBillType_Id ?? string.Empty).Distinct();
            foreach (string typeId in typeIds)
            {
                bool exists = false;
                if (typeId.Trim().Length > 0)
                {
                    string sql = "SELECT FBILLTYPEID FROM T_BAS_BILLTYPE WHERE FBILLTYPEID = @FBILLTYPEID";
                    List<SqlParam> sqlParameter = new List<SqlParam>();
                    sqlParameter.Add(new SqlParam("@FBILLTYPEID", KDDbType.AnsiString, typeId));
                    using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(ctx, sql, sqlParameter))
                    {
                        exists = reader.Read();
                    }
                }
                result[typeId] = exists;
            }
            return result;
        }
    }
}
