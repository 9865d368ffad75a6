/*
 * Lets a pair match when their MTO numbers agree, or when the W side's material is absent from a
 * set loaded once from T_BD_MATERIALINVPTY. Initialize must run before Match because it fills
 * MtoNoIsAffectPlanMaterials. If that set is never filled, Match accepts every pair.
 */
using Kingdee.BOS;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.PLN.WriteOff;
using IxbeNo.MFG.App;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.WriteOff.DefaultPolicy.MatchStrategy
{
    public class MtoNoMatch : AbstractMatchStrategy
    {
        public IEnumerable<long> MtoNoIsAffectPlanMaterials { get; set; }

        public override void Initialize()
        {
            base.Initialize();
            var sb = new StringBuilder();
            // Checks the column catalogue for FMASTERID, so that the material query below adds the
            // FMASTERID=0 filter only where that column exists.
            var sql = "SELECT 1 FROM KSQL_USERCOLUMNS WHERE UPPER(KSQL_COL_TABNAME) = 'T_BD_MATERIALINVPTY' AND UPPER(KSQL_COL_NAME) IN ('FMASTERID')";
            using (IDataReader reader = AppServiceContext.DBService.ExecuteReader(this.Context, sql))
            {
                while (reader.Read())
                {
                    sb.AppendLine("SELECT FMATERIALID FROM T_BD_MATERIALINVPTY WHERE FMASTERID=0 and FINVPTYID=10006 AND FISAFFECTPLAN='1' ");
                    break;
                }
            }
            // The builder is still empty here when the column check returned no row, so the query
            // without the FMASTERID filter is used.
            if (ObjectUtils.IsNullOrEmpty(sb))
            {
                sb.AppendLine("SELECT FMATERIALID FROM T_BD_MATERIALINVPTY WHERE FINVPTYID=10006 AND FISAFFECTPLAN='1' ");
            }

            var queryResult = AppServiceContext.DBService
                   .ExecuteDynamicObject(this.Context, sb.ToString());
            if (!ObjectUtils.IsNullOrEmpty(queryResult))
            {
                // The projection is deferred, so each Contains call in Match walks the query
                // result again.
                MtoNoIsAffectPlanMaterials = queryResult
                .Select(o => Convert.ToInt64(o["FMATERIALID"]));
            }
        }

        public override bool Match(WriteOffMatchEventArgs e)
        {
            // object.Equals also treats two null MTO numbers as equal, so such a pair matches.
            if (object.Equals(e.FObj.MtoNo, e.WObj.MtoNo))
            {
                return true;
            }

            // When the MTO numbers differ, the pair is rejected only if W's MasterId is in the
            // loaded set.
            if (ObjectUtils.IsNullOrEmpty(MtoNoIsAffectPlanMaterials)
                || !MtoNoIsAffectPlanMaterials.Contains(e.WObj.MasterId))
            {
                return true;
            }

            return false;
        }
    }
}
