// Assembly IxbeNo.FIN.HS.App.Core: the out-stock index configuration (T_HS_OutStockIndex / T_HS_OutStockIndexEntry:
// per stock bill, the fields and the cost table that out-stock accounting reads), as 052's InStockEstimateRptReport reads it.
using System;
using System.Collections.Generic;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.App.Core.OutAcctgConfig;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.HS.App.Core
{
    public class OutInStockIndexService
    {
        /// <summary>
        /// The configured bills (entries of the index indexId, or of all indexes when 0; the entry entryId, or all when 0)
        /// that match the caller's filter over the entry's columns (may be empty), each with its form id and cost table.
        /// </summary>
        public List<OutAcctgSeqConfig> GetAcctgIndexData(Context ctx, long indexId, long entryId, string filter)
        {
            StringBuilder sql = new StringBuilder();
            sql.AppendFormat("SELECT FBILLFROMID, FCOSTACCTGTABLE FROM {0} WHERE 1 = 1", TableConst.HS_OUTSTOCKINDEXENTRY);
            List<SqlParam> paras = new List<SqlParam>();
            if (indexId != 0)
            {
                sql.Append(" AND FID = @FID");
                paras.Add(new SqlParam("@FID", KDDbType.Int64, indexId));
            }
            if (entryId != 0)
            {
                sql.Append(" AND FENTRYID = @FENTRYID");
                paras.Add(new SqlParam("@FENTRYID", KDDbType.Int64, entryId));
            }
            if (!string.IsNullOrWhiteSpace(filter))
            {
                sql.AppendFormat(" AND ({0})", filter);
            }
            List<OutAcctgSeqConfig> configs = new List<OutAcctgSeqConfig>();
            foreach (DynamicObject row in DBUtils.ExecuteDynamicObject(ctx, sql.ToString(), null, null, System.Data.CommandType.Text, paras.ToArray()))
            {
                configs.Add(new OutAcctgSeqConfig
                {
                    BillFromId = Convert.ToString(row["FBILLFROMID"]),
                    CostAcctgTable = Convert.ToString(row["FCOSTACCTGTABLE"])
                });
            }
            return configs;
        }
    }
}
