// IxbeNo.FIN.App.Core.IVCommonService, only the member 049's cost fetching calls
// (ARCost/GetCost.cs, ARCostFast/Grab.cs): the inventory-costing result of each source outbound line, read from the
// costing sequence T_HS_OUTINSTOCKSEQ (FBILLFROMID, FBILLENTRYID, FACCTGID, FACCTGAMOUNT, FQTY, FACCTGPRICE) of the
// accounting run T_HS_OUTACCTG (FID, FDIMENSIONID) in the costing dimension T_HS_CALDIMENSIONS (FACCTSYSTEMID, FFINORGID,
// FACCTPOLICYID -> FDIMENSIONID) — the columns 051/052/058 read.
using System;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Core.Object.IV;

namespace IxbeNo.FIN.App.Core
{
    public class IVCommonService
    {
        /// <summary>
        /// For each request (its source form SrcBillFormId and line SrcEntryId, costed under AcctSys/AcctOrg/AcctPolicy)
        /// a result carrying the request's fields and the accounted cost of that source line: CostAmount, CostBaseUnitQty
        /// and CostPrice (amount over quantity, else the accounted price). Lines without a costing result come back with
        /// zeros.
        /// </summary>
        public List<IVCostParamsObject> GetCostData(Context ctx, List<IVCostParamsObject> costParams)
        {
            List<IVCostParamsObject> result = new List<IVCostParamsObject>();
            Dictionary<string, long> dimensions = new Dictionary<string, long>();
            const string sql = @"SELECT SUM(SEQ.FACCTGAMOUNT) AS FAMOUNT, SUM(SEQ.FQTY) AS FQTY, MAX(SEQ.FACCTGPRICE) AS FPRICE
  FROM T_HS_OUTINSTOCKSEQ SEQ
  INNER JOIN T_HS_OUTACCTG ACTG ON SEQ.FACCTGID = ACTG.FID
 WHERE ACTG.FDIMENSIONID = @DimensionId AND SEQ.FBILLFROMID = @FormId AND SEQ.FBILLENTRYID = @EntryId";
            foreach (IVCostParamsObject request in costParams)
            {
                string key = request.AcctSys + "&" + request.AcctOrg + "&" + request.AcctPolicy;
                long dimensionId;
                if (!dimensions.TryGetValue(key, out dimensionId))
                {
                    dimensionId = DBUtils.ExecuteScalar<long>(ctx,
                        "SELECT FDIMENSIONID FROM T_HS_CALDIMENSIONS WHERE FACCTSYSTEMID = @AcctSys AND FFINORGID = @AcctOrg AND FACCTPOLICYID = @AcctPolicy",
                        0L, new SqlParam("@AcctSys", KDDbType.Int64, request.AcctSys), new SqlParam("@AcctOrg", KDDbType.Int64, request.AcctOrg),
                        new SqlParam("@AcctPolicy", KDDbType.Int64, request.AcctPolicy));
                    dimensions[key] = dimensionId;
                }
                IVCostParamsObject cost = new IVCostParamsObject
                {
                    SrcId = request.SrcId,
                    SrcEntryId = request.SrcEntryId,
                    SrcSeq = request.SrcSeq,
                    SrcEntryTableName = request.SrcEntryTableName,
                    SrcBillFormId = request.SrcBillFormId,
                    SrcBillNo = request.SrcBillNo,
                    EntryId = request.EntryId,
                    AcctSys = request.AcctSys,
                    AcctOrg = request.AcctOrg,
                    AcctPolicy = request.AcctPolicy,
                    AcctPolicyCurrency = request.AcctPolicyCurrency,
                    BasicUnitQty = request.BasicUnitQty,
                    FJSEntryID = request.FJSEntryID,
                    FZYENTRYID = request.FZYENTRYID,
                    FARENTRYID = request.FARENTRYID
                };
                if (dimensionId != 0)
                {
                    DynamicObjectCollection rows = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, CommandType.Text,
                        new SqlParam("@DimensionId", KDDbType.Int64, dimensionId), new SqlParam("@FormId", KDDbType.String, request.SrcBillFormId),
                        new SqlParam("@EntryId", KDDbType.Int64, request.SrcEntryId));
                    if (rows.Count > 0)
                    {
                        cost.CostAmount = ToDecimal(rows[0]["FAMOUNT"]);
                        cost.CostBaseUnitQty = ToDecimal(rows[0]["FQTY"]);
                        cost.CostPrice = cost.CostBaseUnitQty != 0 ? cost.CostAmount / cost.CostBaseUnitQty : ToDecimal(rows[0]["FPRICE"]);
                    }
                }
                result.Add(cost);
            }
            return result;
        }

        private static decimal ToDecimal(object value)
        {
            return (value == null || value is DBNull) ? 0m : Convert.ToDecimal(value);
        }
    }
}
