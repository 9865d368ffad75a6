/*
 * Collects BOM child entries whose material is a key of CheckOption.MtrlAuxIds and that carry an
 * auxiliary property, and passes each loaded entry to CheckBomAuxData. PrepareQueryOption fills
 * the query option and runs GetPkIds at once to get the entry ids. The loaded rows then arrive
 * through SetDataToCheckOption. After those rows, CheckBomSelfData runs one direct SQL query for
 * CheckOption.MaterialIds and passes its rows to the same check.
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
    public class GetBomChildDataPolicy : AbstractCheckGetDataPolicy {
        protected override void PrepareQueryOption(QueryOption option) {
            option.FormId = "ENG_BOM";
            option.SelFields = new List<string>() {
                "FMATERIALIDCHILD",
                "FAuxPropId",
                "FMATERIALIDCHILD.FNumber",
                "FMATERIALIDCHILD.FUseOrgId.Id"
            };
            // Keys are BOM child entry ids, the same FENTRYID values that GetPkIds returns.
            option.PkKey = "FTreeEntity_FENTRYID";
            option.PkIds = GetPkIds();
        }

        protected override void SetDataToCheckOption(IEnumerable<DynamicObject> datas) {
            foreach (DynamicObject data in datas) {
                CheckBomAuxData(data);
            }

            // Runs only after every loaded row has gone through CheckBomAuxData.
            CheckBomSelfData();
        }

        private void CheckBomSelfData() {
            // With no material ids there is no query and no extra check.
            if (CheckOption.MaterialIds.IsEmpty())
                return;

            List<SqlParam> paramList = new List<SqlParam>();
            // Finds child rows of BOMs that are audited ('C') and not forbidden ('A') where the
            // child points to its own BOM (FBOMID>0) that fails either of those two states; the
            // join on T turns the id array into a table.
            string sql = @" 
SELECT DISTINCT T1.FMaterialId, T1.FAuxPropId AS FAuxPropId, TM.FNUMBER AS FMaterialNumber, T10.FUseOrgId AS FUseOrgId, T10.FNUMBER AS FBomNumber 
FROM T_ENG_BOMCHILD T1 
INNER JOIN T_ENG_BOM T0 ON T0.FID=T1.FID 
INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) T ON T1.FMaterialId=T.FID 
INNER JOIN T_BD_MATERIAL TM ON TM.FMATERIALID=T1.FMaterialId 
INNER JOIN T_ENG_BOM T10 ON T10.FID=T1.FBOMID 
WHERE T1.FBOMID>0 AND (T10.FDOCUMENTSTATUS<>'C' OR T10.FFORBIDSTATUS<>'A') AND (T0.FDOCUMENTSTATUS='C' AND T0.FFORBIDSTATUS='A') 
";
            // Distinct drops repeated material ids before they are sent as a table-valued
            // parameter.
            paramList.Add(new SqlParam("@FID", KDDbType.Int64TVPType, CheckOption.MaterialIds.Distinct().ToArray()));

            DynamicObjectCollection dataCol = AppServiceContext.DbUtils.ExecuteDynamicObject(Context, sql, paramList.ToArray());

            foreach (DynamicObject data in dataCol) {
                CheckBomAuxData(data);
            }
        }

        private List<long> GetPkIds() {
            var pkIds = new List<long>();

            List<SqlParam> paramList = new List<SqlParam>();
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("SELECT DISTINCT T1.FENTRYID FROM T_ENG_BOMCHILD T1 ");
            // FAUXPROPID>0 sits in the join condition, so entries without an auxiliary property
            // are left out; this query has no WHERE clause.
            sb.AppendLine("INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) T ON T1.FMaterialId=T.FID AND T1.FAUXPROPID>0 ");
            paramList.Add(new SqlParam("@FID", KDDbType.Int64TVPType, CheckOption.MtrlAuxIds.Keys.ToArray()));
            GetAuxPropFilter(sb, paramList, "T1.FAUXPROPID");

            using (var reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sb.ToString(), paramList)) {
                while (reader.Read()) {
                    pkIds.Add(Convert.ToInt64(reader[0]));
                }
            }
            return pkIds;
        }
    }
}
