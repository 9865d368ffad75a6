// IxbeNo.BD.App.Core (part 160, new): the finance services for the supply chain behind 105's IFINServiceForSCM, as 058's
// SimulatQuoteService calls it (price source "F", the finance cost price). The cost price is read from the inventory
// costing balances the tree names (T_HS_BALANCE by T_HS_STOCKDIMENSION and T_HS_OUTACCTG, as 058's price source "E" reads
// them; the accounting dimension's org is T_HS_CALDIMENSIONS.FFINORGID, as 126 reads it).
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.BD.Contracts.FIN;

namespace IxbeNo.BD.App.Core.FIN
{
    public class FINServiceForSCM : IFINServiceForSCM
    {
        /// <summary>
        /// Fills FCOSTPRICE of each row (FORGID, FMATERIALMASTERID, FAUXPROPID) of the table: the amount over the quantity of the
        /// material's costing balance in the org's latest accounting period that holds a quantity of it — of the row's
        /// auxiliary property when it has one there, else of the material as a whole. Rows without such a balance keep theirs.
        /// </summary>
        public void GetMaterialCostPriceForTempTable(Context ctx, string tempTableName)
        {
            List<long> orgIds = DBUtils.ExecuteDynamicObject(ctx, string.Format("SELECT DISTINCT FORGID FROM {0}", tempTableName))
                .Select(r => Convert.ToInt64(r["FORGID"])).ToList();
            List<SqlObject> updates = new List<SqlObject>();
            string updateSql = string.Format("UPDATE {0} SET FCOSTPRICE = @Price WHERE FORGID = @OrgId AND FMATERIALMASTERID = @MasterId AND FAUXPROPID = @AuxPropId", tempTableName);
            foreach (long orgId in orgIds)
            {
                string sql = string.Format(@"SELECT DIM.FMASTERID, DIM.FAUXPROPID, OTG.FYEAR, OTG.FPERIOD, SUM(BAL.FAMOUNT) AS FAMOUNT, SUM(BAL.FQTY) AS FQTY
  FROM T_HS_BALANCE BAL
  INNER JOIN T_HS_STOCKDIMENSION DIM ON DIM.FENTRYID = BAL.FDIMEENTRYID
  INNER JOIN T_HS_OUTACCTG OTG ON OTG.FID = BAL.FID
  INNER JOIN T_HS_CALDIMENSIONS CD ON CD.FDIMENSIONID = OTG.FDIMENSIONID
 WHERE CD.FFINORGID = @OrgId AND DIM.FMASTERID IN (SELECT FMATERIALMASTERID FROM {0} WHERE FORGID = @OrgId)
 GROUP BY DIM.FMASTERID, DIM.FAUXPROPID, OTG.FYEAR, OTG.FPERIOD", tempTableName);
                List<DynamicObject> balances = DBUtils.ExecuteDynamicObject(ctx, sql, null, null, System.Data.CommandType.Text,
                    new SqlParam("@OrgId", KDDbType.Int64, orgId)).ToList();
                DynamicObjectCollection rows = DBUtils.ExecuteDynamicObject(ctx, string.Format("SELECT DISTINCT FMATERIALMASTERID, FAUXPROPID FROM {0} WHERE FORGID = @OrgId", tempTableName),
                    null, null, System.Data.CommandType.Text, new SqlParam("@OrgId", KDDbType.Int64, orgId));
                foreach (DynamicObject row in rows)
                {
                    long masterId = Convert.ToInt64(row["FMATERIALMASTERID"]);
                    long auxPropId = Convert.ToInt64(row["FAUXPROPID"]);
                    decimal? price = LatestPrice(balances.Where(b => Convert.ToInt64(b["FMASTERID"]) == masterId && Convert.ToInt64(b["FAUXPROPID"]) == auxPropId))
                        ?? LatestPrice(balances.Where(b => Convert.ToInt64(b["FMASTERID"]) == masterId));
                    if (price.HasValue)
                    {
                        updates.Add(new SqlObject(updateSql, new List<SqlParam>
                        {
                            new SqlParam("@Price", KDDbType.Decimal, price.Value),
                            new SqlParam("@OrgId", KDDbType.Int64, orgId),
                            new SqlParam("@MasterId", KDDbType.Int64, masterId),
                            new SqlParam("@AuxPropId", KDDbType.Int64, auxPropId)
                        }));
                    }
                }
            }
            if (updates.Count > 0)
            {
                DBUtils.ExecuteBatch(ctx, updates);
            }
        }

        /// <summary>Amount over quantity of the latest period whose summed quantity is not 0; null when there is none.</summary>
        private static decimal? LatestPrice(IEnumerable<DynamicObject> balances)
        {
            var period = balances
                .GroupBy(b => Convert.ToInt32(b["FYEAR"]) * 100 + Convert.ToInt32(b["FPERIOD"]))
                .Select(g => new { Key = g.Key, Qty = g.Sum(b => Convert.ToDecimal(b["FQTY"])), Amount = g.Sum(b => Convert.ToDecimal(b["FAMOUNT"])) })
                .Where(p => p.Qty != 0m)
                .OrderByDescending(p => p.Key)
                .FirstOrDefault();
            return period == null ? (decimal?)null : Math.Round(period.Amount / period.Qty, 10);
        }
    }
}
