/*
 * Gathers requirement-order rows (form PLN_REQUIREMENTORDER) for the BOM integrity check.
 * PrepareQueryOption fills the QueryOption with the form id, the supply material, its aux
 * property, number and use organization, and the FID key list from GetPkIds. GetData queries
 * through the base class only when that list is non-empty. SetDataToCheckOption then passes each
 * returned row to CheckBomAuxData. GetPkIds reuses CheckOption.ROIds when they are given;
 * otherwise it runs its own SQL over requirement orders whose supply material is a key of
 * MtrlAuxIds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.MFG.App;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.LogicUnitImpl;
using IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.Options;

namespace IxbeNo.MFG.PLN.App.Core.BomIntegrityCheck.DataPolicyImpl
{
    public class GetRODataPolicy: AbstractCheckGetDataPolicy
    {
        /// <summary>
        /// 组织查询字段、过滤字段
        /// </summary>
        protected override void PrepareQueryOption(QueryOption option)
        {
            option.FormId = "PLN_REQUIREMENTORDER";//需求单
            option.SelFields = new List<string>()
            {
                "FSupplyMaterialId","FAuxPropId", "FSupplyMaterialId.FNumber","FSupplyMaterialId.FUseOrgId.Id"
            };
            option.PkKey = "FID";
            option.PkIds = GetPkIds();//获取过滤过的单据内码
        }
        /// <summary>
        /// 取数
        /// </summary>
        protected override IEnumerable<DynamicObject> GetData(QueryOption queryOption)
        {
            // With no ids, null is returned and no query runs, so a run where no requirement
            // orders qualify yields no data.
            if (!ListUtils.IsEmpty(queryOption.PkIds))
            {// 选择了单据,按照单据内码进行过滤
                return base.GetData(queryOption);
            }
            // 未选择单据，
            return null;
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
        /// 获取满足条件的单据id
        /// </summary>
        /// <returns></returns>
        private List<long> GetPkIds()
        {
            // Ids passed in on CheckOption win and are returned as they are, without the
            // close-status or aux-property filtering of the SQL below.
            if (!ListUtils.IsEmpty(CheckOption.ROIds))
            {
                return CheckOption.ROIds;
            }
            List<long> ids = new List<long>();
            // Bills were selected but none are requirement orders, so the empty list stops the
            // query over every open order.
            if (CheckOption.IsSelectedBill && ListUtils.IsEmpty(CheckOption.ROIds))
            {// 由于在来源单据为空则不处理，保持和之前逻辑一致
                return ids;
            }

            var sqlParms = new List<SqlParam>();
            StringBuilder idSql = new StringBuilder();
            idSql.AppendLine("SELECT DISTINCT T1.FID FROM T_PLN_REQUIREMENTORDER T1 ");
            // The material ids bound to @FID form table T, so only orders whose supply material is
            // a key of MtrlAuxIds are kept.
            idSql.AppendLine("INNER JOIN TABLE(fn_StrSplit(@FID, ',', 1)) T ON T1.FSupplyMaterialId=T.FID ");
            sqlParms.Add(new SqlParam("@FID", KDDbType.Int64, CheckOption.MtrlAuxIds.Keys.ToArray()));
            // The aux-property filter is added before the WHERE line, so its text lands among the
            // joins.
            GetAuxPropFilter(idSql, sqlParms, "T1.FAUXPROPID");
            // Keeps only rows whose close flag is 'A' and that carry a positive aux-property id.
            idSql.AppendLine("WHERE T1.FISCLOSED='A' AND T1.FAUXPROPID>0 ");
            using (var reader = AppServiceContext.DbUtils.ExecuteReader(Context, idSql.ToString(), sqlParms))
            {
                while (reader.Read())
                {
                    // DISTINCT in the SELECT means each FID is added once.
                    ids.Add(Convert.ToInt64(reader[0]));
                }
            }

            return ids;
        }
    }
}
