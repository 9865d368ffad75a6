/*
 * Reads document link data for tracking up and down the document chain. Two methods map production
 * BOM entry ids to subcontract requisition entry ids or to production order entry ids. They pass
 * the ids as one table-valued parameter split by fn_StrSplit. GetConvertBillInfo walks the
 * business-flow instance table upward from one target bill. It finds every source record,
 * recursively, using a recursive CTE on SQL Server and CONNECT BY on other databases.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.App;
using Kingdee.BOS.App.Data;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.SCM.Contracts;

namespace IxbeNo.SCM.App.Core
{
    public class TrackUpDownService : ITrackUpDownService
    {
        public DynamicObjectCollection GetSubEntityIdsByPPBomEntityId(Context ctx, List<long> lstPPBomEntityId)
        {
            // An empty list returns null instead of running a query. A null list throws at Count.
            if (lstPPBomEntityId.Count <= 0)
                return null;
            StringBuilder strSQL = new StringBuilder();

            strSQL.AppendLine(" SELECT DISTINCT T1.FSUBREQENTRYID ");
            strSQL.AppendLine(" FROM T_SUB_PPBOMEntry T1 ");
            // The cardinality hint uses the distinct id count, which is the same distinct array
            // bound to @FID below.
            strSQL.AppendLine().AppendFormat(" INNER JOIN (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FID, ',', 1)) b) T2 ON T1.FENTRYID = T2.FID",
                                      lstPPBomEntityId.Distinct().Count());
            SqlParam fidParam = new SqlParam("@FID", KDDbType.udt_inttable, lstPPBomEntityId.Distinct().ToArray());

            IDBService dbService = ServiceHelper.GetService<IDBService>();
            return dbService.ExecuteDynamicObject(ctx, strSQL.ToString(), null, null, CommandType.Text, fidParam);
        }

        public DynamicObjectCollection GetMoEntityIdsByPPBomEntityId(Context ctx, List<long> lstPPBomEntityId)
        {
            if (lstPPBomEntityId.Count <= 0)
                return null;
            StringBuilder strSQL = new StringBuilder();

            strSQL.AppendLine(" SELECT DISTINCT T1.FMOENTRYID ");
            strSQL.AppendLine(" FROM T_PRD_PPBOMEntry T1 ");
            // Same pattern as the subcontract lookup, but against the production BOM entry table,
            // returning the production order entry ids.
            strSQL.AppendLine().AppendFormat(" INNER JOIN (select /*+ cardinality(b {0})*/ fid from table(fn_StrSplit(@FID, ',', 1)) b) T2 ON T1.FENTRYID = T2.FID",
                                      lstPPBomEntityId.Distinct().Count());
            SqlParam fidParam = new SqlParam("@FID", KDDbType.udt_inttable, lstPPBomEntityId.Distinct().ToArray());

            IDBService dbService = ServiceHelper.GetService<IDBService>();
            return dbService.ExecuteDynamicObject(ctx, strSQL.ToString(), null, null, CommandType.Text, fidParam);
        }

        public DynamicObjectCollection GetConvertBillInfo(Context ctx, string tTable, long tID, string sTable = "")
        {
            string sProcName = @"/*dialect*/";
            string sWhere = "";
            // An optional source table filter keeps only links whose source is that table. Single
            // quotes are doubled because the value is formatted into the SQL text.
            if(!string.IsNullOrWhiteSpace(sTable))
                sWhere = string.Format(" AND FSTABLENAME='{0}' ", sTable.Replace("'", "''"));

            if (ctx.DatabaseType == DatabaseType.MS_SQL_Server)
            {
                // The anchor rows are links whose target is the current bill. Each recursive step
                // takes links whose target is the previous row's source, so the result holds every
                // upstream source. Rows with FSID 0 are dropped at the end.
                sProcName += @"
                            ;WITH TB AS
                            (
	                            SELECT FSTABLENAME,FSID,FTTABLENAME,FTID
	                            FROM T_BF_InstanceEntry A
	                            WHERE A.FTTABLENAME='{0}' AND A.FTID={1}--当前单据
	                            UNION ALL
	                            SELECT P.FSTABLENAME,P.FSID,P.FTTABLENAME,P.FTID
	                            FROM TB C
	                            INNER JOIN T_BF_InstanceEntry P ON P.FTTABLENAME=C.FSTABLENAME AND P.FTID=C.FSID
                            )
                            SELECT * FROM TB WHERE FSID>0 {2}
                            ";
            }
            else
            {
                // The same upward walk written with START WITH and CONNECT BY PRIOR. The FSID > 0
                // and table filters are applied to the walked rows.
                sProcName += @"
                            SELECT FSTABLENAME,FSID,FTTABLENAME,FTID
                            FROM T_BF_InstanceEntry T
                            WHERE FSID>0 {2}
                            START WITH FTTABLENAME='{0}' AND FTID={1}
                            CONNECT BY PRIOR T.FSID=FTID AND PRIOR T.FSTABLENAME=FTTABLENAME
                            ";
            }
            // Fills {0} with the escaped target table, {1} with the numeric id and {2} with the
            // optional source table filter.
            sProcName = string.Format(sProcName, (tTable ?? "").Replace("'", "''"), tID, sWhere);
            return DBUtils.ExecuteDynamicObject(ctx, sProcName);
        }
    }
}
