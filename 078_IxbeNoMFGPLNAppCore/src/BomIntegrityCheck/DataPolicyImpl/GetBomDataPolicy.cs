/*
 * Loads the BOM headers whose parent material is a key of CheckOption.MtrlAuxIds and stores them
 * in CheckOption.BomDataGroups, grouped by material. GetPkIds runs inside PrepareQueryOption, and
 * its FID list drives the load.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.Options;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl {
    public class GetBomDataPolicy : AbstractCheckGetDataPolicy {
        protected override void PrepareQueryOption(QueryOption option) {
            option.FormId = "ENG_BOM";
            option.SelFields = new List<string>() {
                "FNumber",
                "FMaterialId",
                "FParentAuxPropId",
                "FDocumentStatus",
                "FForbidStatus"
            };
            option.PkKey = "FID";
            option.PkIds = GetPkIds();
        }

        protected override void SetDataToCheckOption(IEnumerable<DynamicObject> datas) {
            // Replaces BomDataGroups on each call, and a row with no material value falls under
            // key 0. For example, BOMs for materials 100, 100 and 200 give two keys, with key 100
            // holding two rows.
            CheckOption.BomDataGroups = datas.GroupBy(g => g.GetDynamicValue<long>("FMaterialId", 0))
                                             .ToDictionary(d => d.Key);
        }

        private List<long> GetPkIds() {
            var pkIds = new List<long>();

            List<SqlParam> paramList = new List<SqlParam>();
            StringBuilder sb = new StringBuilder();
            // There is no status or auxiliary-property filter here, unlike the entry-level
            // policies, so every BOM of the material is returned.
            sb.AppendLine("SELECT T0.FID FROM T_ENG_BOM T0 ");
            sb.AppendLine("INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) T ON T0.FMaterialId=T.FID ");
            paramList.Add(new SqlParam("@FID", KDDbType.Int64TVPType, CheckOption.MtrlAuxIds.Keys.ToArray()));

            using (var reader = AppServiceContext.DbUtils.ExecuteReader(this.Context, sb.ToString(), paramList)) {
                while (reader.Read()) {
                    pkIds.Add(Convert.ToInt64(reader[0]));
                }
            }
            return pkIds;
        }
    }
}
