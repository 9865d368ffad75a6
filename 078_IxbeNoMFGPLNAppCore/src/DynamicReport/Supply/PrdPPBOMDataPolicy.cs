/*
 * Loads production material list (PRD_PPBOM) rows as supply, keeping only rows whose production
 * order entry and header pass status, cancel and bill-type checks. The Field properties map the
 * list's date, material, supply organization and sales-order references. SelectedItems maps
 * columns onto the ResultStandar aliases and uses picked quantity net of returns as both business
 * and supply quantity. OnPrepareQueryObject runs after the base preparation and appends two inner
 * joins to the FROM text: first the order entry table through FMoEntryId1, then the order header.
 * The header's bill type is checked against BillTypeId, which is gathered from the query
 * parameter's PRD_MO entries.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply
{
    /// <summary>
    /// 生产用料清单供需数据加载方案
    /// </summary>
    public class PrdPPBOMDataPolicy : AbstractSupplyDataPolicy
    {
        public PrdPPBOMDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        /// <summary>
        /// 单据类型字段
        /// </summary>
        protected override Field BillTypeField
        {
            // Returns null rather than a field. In this class the bill-type restriction is applied
            // to the joined order header in OnPrepareQueryObject.
            get { return null; }
        }

        /// <summary>
        /// 供需日期字段
        /// </summary>
        protected override Field DateField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FNeedDate2"); }
        }

        /// <summary>
        /// 物料字段
        /// </summary>
        protected override Field MaterialField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FMaterialID2"); }
        }

        /// <summary>
        /// 组织字段
        /// </summary>
        protected override Field OrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FSupplyOrg"); }
        }

        /// <summary>
        /// 来源单据编号
        /// </summary>
        protected override Field DBillNo
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FSALEORDERNO"); }
        }

        /// <summary>
        /// 来源单据行
        /// </summary>
        protected override Field DSeq
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FSaleOrderEntrySeq"); }
        }

        /// <summary>
        /// 来源单据类型
        /// </summary>
        protected override Field DFormId
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FReqSrc"); }
        }

        /// <summary>
        /// 来源单据内码
        /// </summary>
        protected override Field DInterId
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FSaleOrderId"); }
        }

        /// <summary>
        /// 来源单据行内码
        /// </summary>
        protected override Field DEntryId
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FSaleOrderEntryId"); }
        }

        protected override string MrpMdlNumber
        {
            get { return "MRP_DP_PrdPPBOM_S"; }
        }

        protected override List<string> SelectedItems
        {
            get
            {
                List<string> items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));

                //单据需要单据行分录处理，filed,别名
                items.Add(string.Format("{0} AS {1}", "FEntity_FSeq", ResultStandar.Seq));
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                items.Add(string.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));
                items.Add(string.Format("{0} AS {1}", "FMTONO", ResultStandar.MtoNo));
                items.Add(string.Format("{0} AS {1}", "FBomId2", ResultStandar.BomId));
                items.Add(string.Format("{0} AS {1}", "FAuxPropID", ResultStandar.AuxPropId));
                items.Add(string.Format("{0} AS {1}", "FBaseUnitID1", ResultStandar.BaseUnitId));
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                //别名
                items.Add(string.Format("{0} AS {1}", "FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty-FBasePrcDefectReturnQty", ResultStandar.BusinessQty));
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                items.Add(string.Format("{0} AS {1}", "FBasePickedQty-FBaseGoodReturnQty-FBaseIncDefectReturnQty-FBasePrcDefectReturnQty", ResultStandar.SupplyQty));

                return items;
            }
        }

        public override string GetEntryId
        {
            get
            {
                return "FEntity_FEntryID";
            }
        }

        /// <summary>
        /// Collects bill-type values from every SupplyBill entry whose key equals PRD_MO, ignoring
        /// case, so "prd_mo" also matches. A new list is built on each read. For example, {PRD_MO:
        /// [x, y]} yields [x, y]; with no such key the list is empty.
        /// </summary>
        protected override List<string> BillTypeId
        {
            get
            {
                List<string> items = new List<string>();
                foreach (string key in this.DataPolicyContext.QueryParameter.SupplyBill.Keys)
                {
                    if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(key, "PRD_MO"))
                    {
                        items.AddRange(this.DataPolicyContext.QueryParameter.SupplyBill[key]);
                    }
                }
                return items;
            }
        }

        protected override void OnPrepareQueryObject(QueryObject queryObj, QueryInfo queryInfo)
        {
            // The base preparation runs first, so the joins below are appended after the FROM text
            // it builds.
            base.OnPrepareQueryObject(queryObj, queryInfo);

            // FMoEntryId1 links each material list row to an order entry. GetQueryTableInfo
            // supplies the alias of the table holding that column, which is used in the join
            // condition.
            Field ff = this.TargetFormMetadata.BusinessInfo.GetField("FMoEntryId1");
            EntityTable table = this.GetQueryTableInfo(queryInfo, ff);

            StringBuilder innerJoin = new StringBuilder();

            // When no MoStatus is given, entries are limited to fstatus strictly between '1' and
            // '6' by string comparison, so single-character statuses '2' through '5' pass.
            // Otherwise only the listed statuses pass.
            if (Kingdee.BOS.Util.ListUtils.IsEmpty(this.DataPolicyContext.QueryParameter.MoStatus))
            {
                innerJoin.AppendFormat(" inner join t_prd_moentry_a moe_a on moe_a.fentryid={0}.{1} ", table.TableNameAs, ff.FieldName)
                        .AppendFormat(" and moe_a.fstatus>'{0}' and moe_a.fstatus<'{1}' \r\n", 1, 6);
            }
            else
            {
                // Each status is turned into a quoted list: null becomes empty and single quotes
                // are doubled before joining. For example, [a, b'c] gives IN ('a','b''c').
                innerJoin.AppendFormat(" inner join t_prd_moentry_a moe_a on moe_a.fentryid={0}.{1} ", table.TableNameAs, ff.FieldName)
                        .AppendFormat(" and moe_a.fstatus IN ('{0}') \r\n",
                             string.Join("','", this.DataPolicyContext.QueryParameter.MoStatus.Select(s => (s ?? string.Empty).Replace("'", "''"))));
            }

            // This header join refers to the moe_a alias, so the entry join must already be
            // appended. The header must also have fcancelstatus 'A'.
            innerJoin.AppendFormat(" inner join t_prd_mo mo on moe_a.fid=mo.fid and mo.fcancelstatus='{0}' ", 'A');
            // Bill types are quoted the same way as statuses. An empty BillTypeId produces in
            // (''), so only headers whose bill type is an empty string would match.
            innerJoin.AppendFormat(" and mo.fbilltype in ('{0}') ", string.Join("','", this.BillTypeId.Select(s => (s ?? string.Empty).Replace("'", "''"))));

            // Both joins are inner joins, so material list rows without a qualifying order entry
            // and header are dropped from the result.
            queryObj.SQLFrom += innerJoin.ToString();
        }

        protected override string TargetFormId
        {
            get { return "PRD_PPBOM"; }
        }
    }
}
