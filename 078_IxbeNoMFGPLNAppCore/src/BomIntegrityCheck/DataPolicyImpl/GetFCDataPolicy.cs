/*
 * Collects open forecast entries that have an auxiliary property and whose material is a key of
 * CheckOption.MtrlAuxIds, and passes each one to CheckBomAuxData. GetPkIds is called from
 * PrepareQueryOption. When CheckOption.FCEIds holds ids, only those entries are considered.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl {
    public class GetFCDataPolicy : AbstractCheckGetDataPolicy {
        protected override void PrepareQueryOption(QueryOption option) {
            option.FormId = "PLN_FORECAST";
            option.SelFields = new List<string>() {
                "FMaterialId",
                "FAuxPropId",
                "FMaterialId.FNumber",
                "FMaterialId.FUseOrgId.Id"
            };
            option.PkKey = "FEntity_FEntryID";
            option.PkIds = GetPkIds();
        }

        protected override void SetDataToCheckOption(IEnumerable<DynamicObject> datas) {
            foreach (DynamicObject data in datas) {
                CheckBomAuxData(data);
            }
        }

        private List<long> GetPkIds() {
            var pkIds = new List<long>();
            #region 选中单据
            // In selected-bill mode with no forecast entries chosen, an empty list is returned
            // before any query runs.
            if (CheckOption.IsSelectedBill && CheckOption.FCEIds.IsEmpty()) {
                return pkIds;
            }
            #endregion

            List<SqlParam> paramList = new List<SqlParam>();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT DISTINCT T1.FENTRYID FROM T_PLN_FORECASTENTRY T1 ");
            sb.AppendLine("INNER JOIN T_PLN_FORECAST T0 ON T0.FID=T1.FID ");
            sb.AppendLine("INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) T ON T1.FMaterialId=T.FID ");
            paramList.Add(new SqlParam("@FID", KDDbType.Int64TVPType, CheckOption.MtrlAuxIds.Keys.ToArray()));
            // This is called before the optional entry-id join and the WHERE clause, so whatever
            // it appends sits between the joins and the WHERE.
            GetAuxPropFilter(sb, paramList, "T1.FAUXPROPID");

            #region 选中单据
            // This join narrows the material match further whenever FCEIds has ids, whether or not
            // IsSelectedBill is set.
            if (!CheckOption.FCEIds.IsEmpty()) {
                sb.AppendLine("INNER JOIN TABLE(fn_StrSplit(@FEID, ',', 1)) TT ON T1.FEntryID=TT.FID ");
                paramList.Add(new SqlParam("@FEID", KDDbType.Int64TVPType, CheckOption.FCEIds.ToArray()));
            }
            #endregion

            // Only entries with FCloseStatus 'A' and a positive auxiliary property id are kept.
            sb.AppendLine("WHERE T1.FCloseStatus='A' AND T1.FAUXPROPID>0 ");
            using (var reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sb.ToString(), paramList)) {
                while (reader.Read()) {
                    pkIds.Add(Convert.ToInt64(reader[0]));
                }
            }
            return pkIds;
        }
    }
}
