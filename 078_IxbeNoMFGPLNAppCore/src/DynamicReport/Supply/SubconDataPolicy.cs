/*
 * Loads SUB_SUBREQORDER entries as supply rows, keyed by FTreeEntity_FEntryId. The field mappings
 * cover the plan finish date, material, stock-in organization and sales-order source references.
 * SelectedItems maps columns onto the ResultStandar aliases and uses FBaseYieldQty minus
 * FBasePurSelQty as supply. OnPrepareWhereFilter first lets the base build its where text. Then,
 * when the query parameter carries SubStatus values, it appends a condition limiting FStatus to
 * those values. FilterFields names FStatus so that GetFiledTableMap can resolve its table prefix.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using System.Collections.Generic;
using System.Linq;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply
{
    /// <summary>
    /// 委外申请供需
    /// </summary>
    public class SubconDataPolicy : AbstractSupplyDataPolicy
    {
        public SubconDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        /// <summary>
        /// 单据类型字段
        /// </summary>
        protected override Field BillTypeField
        {
            // This form's bill-type key is FBillType, not FBillTypeID as in the other supply
            // policies.
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FBillType"); }
        }

        /// <summary>
        /// 供需日期字段
        /// </summary>
        protected override Field DateField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FPlanFinishDate"); }
        }

        /// <summary>
        /// 物料字段
        /// </summary>
        protected override Field MaterialField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FMaterialId"); }
        }

        /// <summary>
        /// 组织字段
        /// </summary>
        protected override Field OrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FStockInOrgId"); }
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
            get { return "MRP_DP_Subcon_S"; }
        }

        protected override List<string> SelectedItems
        {
            get
            {
                List<string> items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));

                //单据需要单据行分录处理，filed,别名
                items.Add(string.Format("{0} AS {1}", "FTreeEntity_FSeq", ResultStandar.Seq));
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                items.Add(string.Format("{0} AS {1}", "FTreeEntity_FEntryId", ResultStandar.EntryId));
                items.Add(string.Format("{0} AS {1}", "FMTONO", ResultStandar.MtoNo));
                items.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));
                items.Add(string.Format("{0} AS {1}", "FAuxPropID", ResultStandar.AuxPropId));
                items.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                //别名
                items.Add(string.Format("{0} AS {1}", "FBaseUnitQty", ResultStandar.BusinessQty));
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                // Business quantity reads FBaseUnitQty, while supply is computed from different
                // columns. For example, FBaseYieldQty 50 minus FBasePurSelQty 20 gives 30.
                items.Add(string.Format("{0} AS {1}", "FBaseYieldQty-FBasePurSelQty", ResultStandar.SupplyQty));
                return items;
            }
        }

        public override string GetEntryId
        {
            get
            {
                // Returns the same field key that SelectedItems aliases to ResultStandar.EntryId.
                return "FTreeEntity_FEntryId";
            }
        }

        /// <summary>
        /// This single field key is passed to GetFiledTableMap in OnPrepareWhereFilter to find the
        /// table prefix for FStatus. A new list is returned on each read.
        /// </summary>
        protected override List<string> FilterFields
        {
            get
            {
                return new List<string>() { "FStatus" };
            }
        }

        protected override string TargetFormId
        {
            get { return "SUB_SUBREQORDER"; }
        }

        protected override void OnPrepareWhereFilter(QueryObject queryObj, List<Kingdee.BOS.SqlParam> sqlParams)
        {
            base.OnPrepareWhereFilter(queryObj, sqlParams);
            // When there are no SubStatus values, no status condition is added and the base where
            // text is left unchanged.
            if (Kingdee.BOS.Util.ListUtils.IsEmpty(this.DataPolicyContext.QueryParameter.SubStatus))
            {
                return;
            }

            // The lookup below uses the upper-case key FSTATUS. A Dictionary indexer throws
            // KeyNotFoundException when the key is absent.
            Dictionary<string, string> map = this.GetFiledTableMap(queryObj, FilterFields);
            // The prefix is placed directly before FStatus with nothing in between, so it must
            // carry its own separator. For example, statuses [B, C] give prefixFStatus IN
            // ('B','C'); null becomes empty and single quotes inside values are doubled.
            string cond = string.Format(
                  "{0}FStatus IN ('{1}')",
                  map["FSTATUS"],
                  string.Join("','", this.DataPolicyContext.QueryParameter.SubStatus.Select(s => (s ?? string.Empty).Replace("'", "''"))));

            // SQLWhereAppend combines the new status condition with the existing where text and
            // stores the result back on the query object.
            queryObj.SQLWhere = this.SQLWhereAppend(queryObj.SQLWhere, cond);
        }
    }
}
