/*
 * Collects sales order entries for the check and passes each one to CheckBomAuxData. GetPkIds
 * picks the entry ids: either the selected entries in CheckOption.SOEIds or all entries whose
 * material is a key of CheckOption.MtrlAuxIds. It keeps only entries that are open for MRP and
 * have an auxiliary property. GetData is overridden to load those entries by SQL, swapping in the
 * supply organization's material where one exists.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.Options;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl {
    public class GetSODataPolicy : AbstractCheckGetDataPolicy {
        protected override void PrepareQueryOption(QueryOption option) {
            option.FormId = "SAL_SaleOrder";
            option.SelFields = new List<string>() {
                "FMaterialId",
                "FAuxPropId",
                "FMaterialId.FNumber",
                "FMaterialId.FUseOrgId.Id"
            };
            option.PkKey = "FSaleOrderEntry_FEntryID";
            option.PkIds = GetPkIds();
        }

        protected override IEnumerable<DynamicObject> GetData(QueryOption queryOption) {
            #region 业务对象散装数据
            // Returns null rather than an empty set when no entry ids were found.
            if (queryOption.PkIds.IsEmpty()) {
                return null;
            }

            long[] ids = queryOption.PkIds.Distinct().ToArray();
            var pkIds = new SqlParam[] { new SqlParam("@spPKValue", KDDbType.Int64TVPType, ids) };
            // The returned text is formatted into the SQL as table TT, which is joined on entry
            // id; the count of distinct ids is passed along with it.
            var cardinalityTableName = StringUtils.GetSqlWithCardinality(ids.Length, "@spPKValue", 1, true);

            // A LEFT JOIN looks for a material with the same master in the entry's supply org.
            // Example: material 500 of org 1 with supply org 2, where material 600 shares its
            // master in org 2, gives FMaterialId 600 and use org 2; with no match it gives 500 and
            // org 1. DISTINCT merges entries whose output is equal.
            string sql = string.Format(@" 
SELECT DISTINCT CASE WHEN ISNULL(TM1.FMATERIALID,0)=0 THEN T1.FMATERIALID ELSE TM1.FMATERIALID END AS FMaterialId, T1.FAuxPropId, TM.FNUMBER AS FMaterialId_FNumber, 
CASE WHEN ISNULL(TM1.FMATERIALID,0)=0 THEN TM.FUSEORGID ELSE T1.FSUPPLYORGID END AS FUSEORGID 
FROM T_SAL_ORDERENTRY T1 
INNER JOIN {0} TT ON TT.FID=T1.FENTRYID 
INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=T1.FMATERIALID 
LEFT JOIN T_BD_MATERIAL TM1 ON TM1.FMASTERID=TM.FMASTERID AND TM1.FUSEORGID=T1.FSUPPLYORGID 
", cardinalityTableName);

            return AppServiceContext.DBService.ExecuteDynamicObject(Context, sql, null, null, CommandType.Text, pkIds);
            #endregion
        }

        protected override void SetDataToCheckOption(IEnumerable<DynamicObject> datas) {
            foreach (DynamicObject data in datas) {
                CheckBomAuxData(data);
            }
        }

        private List<long> GetPkIds() {
            var pkIds = new List<long>();
            #region 选中单据
            if (CheckOption.IsSelectedBill && CheckOption.SOEIds.IsEmpty()) {
                return pkIds;
            }
            #endregion

            List<SqlParam> paramList = new List<SqlParam>();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT DISTINCT T1.FENTRYID FROM T_SAL_ORDERENTRY T1 ");
            sb.AppendLine("INNER JOIN T_SAL_ORDER T0 ON T0.FID=T1.FID ");
            #region 选中单据
            // Selected entries replace the material filter entirely; MtrlAuxIds is used only when
            // SOEIds is empty.
            if (!CheckOption.SOEIds.IsEmpty()) {
                sb.AppendLine("INNER JOIN TABLE(fn_StrSplit(@FEID, ',', 1)) TT ON T1.FEntryID=TT.FID ");
                paramList.Add(new SqlParam("@FEID", KDDbType.Int64TVPType, CheckOption.SOEIds.ToArray()));
            } else {
                sb.AppendLine("INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) T ON T1.FMaterialId=T.FID ");
                paramList.Add(new SqlParam("@FID", KDDbType.Int64TVPType, CheckOption.MtrlAuxIds.Keys.ToArray()));
            }
            #endregion

            GetAuxPropFilter(sb, paramList, "T1.FAUXPROPID");
            // The entry's MRP close, terminate and freeze states and the header's close state must
            // all be 'A'.
            sb.AppendLine("WHERE T1.FMRPCLOSESTATUS='A' AND T1.FMRPTerminateStatus='A' AND T1.FMRPFreezeStatus='A' AND T0.FCloseStatus='A' AND T1.FAUXPROPID>0");
            using (var reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sb.ToString(), paramList)) {
                while (reader.Read()) {
                    pkIds.Add(Convert.ToInt64(reader[0]));
                }
            }
            return pkIds;
        }
    }
}
