/*
 * Gathers safety-stock plan entry rows (form BD_SAFESTOCKBILL) for the BOM integrity check. The
 * key is the entry id FEntity_FENTRYID, so filtering is by detail row rather than by bill.
 * GetPkIds narrows CheckOption.SSEIds to entries whose material is a key of MtrlAuxIds and whose
 * plan aux property is positive. The resulting rows go one by one to CheckBomAuxData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.LogicUnitImpl;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.Options;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl
{
    /// <summary>
    /// 获取安全库存方案的数据
    /// </summary>
    public class GetSSDataPolicy: AbstractCheckGetDataPolicy
    {
        /// <summary>
        /// 组织查询字段、过滤字段
        /// </summary>
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.FormId = "BD_SAFESTOCKBILL";//安全库存方案
            option.SelFields = new List<string>()
            {
                "FMaterialIdKey","FPlanAuxPty", "FMaterialIdKey.FNumber","FMaterialIdKey.FUseOrgId.Id"
            };
            option.PkKey = "FEntity_FENTRYID";
            option.PkIds = GetPkIds();//获取过滤过的单据内码
        }

        /// <summary>
        /// 单据转换差异结果的数据
        /// </summary>
        /// <param name="datas"></param>
        protected override void SetDataToCheckOption(IEnumerable<DynamicObject> datas)
        {
            foreach (var data in datas)
            {
                CheckBomAuxData(data);
            }
        }

        /// <summary>
        /// 获取满足条件的单据明细行id
        /// </summary>
        private List<long> GetPkIds()
        {
            List<long> ids = new List<long>();
            // With no safety-stock entries selected, an empty list is returned and the database is
            // not queried.
            if (ListUtils.IsEmpty(CheckOption.SSEIds))
            {
                return ids;
            }

            // Duplicates are removed so the row-count hint and the bound array agree; for example
            // [5, 5, 7] becomes [5, 7], with length 2.
            long[] pkids = CheckOption.SSEIds.Distinct().ToArray();
            var sqlParms = new List<SqlParam>();
            StringBuilder idSql = new StringBuilder();
            idSql.AppendLine("SELECT DISTINCT T1.FENTRYID FROM T_BD_MATERIALPLANENTRY T1 ");
            // The FPLANAUXPTY>0 condition sits in the join, so entries without a plan aux property
            // drop out here.
            idSql.AppendLine("INNER JOIN T_BD_MATERIAL T0 ON T0.FMaterialId=T1.FMaterialId AND T1.FPLANAUXPTY>0");
            // Builds a table expression over @EntryIds, sized by pkids.Length, joined to the entry
            // id.
            idSql.AppendFormat("INNER JOIN {0} TT ON TT.FID=T1.FENTRYID ",
                StringUtils.GetSqlWithCardinality(pkids.Length, "@EntryIds", 1, true)).AppendLine();
            // No AppendLine follows here, so the filter text added by GetAuxPropFilter continues
            // on the same line. The trailing space keeps the tokens apart.
            idSql.AppendFormat("INNER JOIN {0} T ON T.FID=T1.FMaterialId ",
                StringUtils.GetSqlWithCardinality(CheckOption.MtrlAuxIds.Keys.Count, "@FID", 1, true));
            // The parameter names must match those passed to GetSqlWithCardinality above.
            sqlParms.Add(new SqlParam("@EntryIds", KDDbType.Int64, pkids));
            sqlParms.Add(new SqlParam("@FID", KDDbType.Int64, CheckOption.MtrlAuxIds.Keys.ToArray()));
            GetAuxPropFilter(idSql, sqlParms, "T1.FPLANAUXPTY");
            using (var reader = AppServiceContext.DbUtils.ExecuteReader(Context, idSql.ToString(), sqlParms))
            {
                while (reader.Read())
                {
                    ids.Add(Convert.ToInt64(reader[0]));
                }
            }

            return ids;
        }
    }
}
