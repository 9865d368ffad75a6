/*
 * Supplies the purchase requisition (PUR_Requisition) settings for an AbstractSupplyDataPolicy.
 * These settings are which form fields act as bill type, date, material, organization and
 * demand-source references, and a select list that maps requisition columns onto the ResultStandar
 * aliases. Each Field property looks up its key in TargetFormMetadata.BusinessInfo on every read.
 * SelectedItems extends the base list with entry-level columns, so each requisition entry becomes
 * its own result row, keyed by FEntity_FEntryID.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.QueryElement;
using Kingdee.BOS.Core.SqlBuilder;
using System.Collections.Generic;
namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply
{
    /// <summary>
    /// 采购申请供需数据加载方案
    /// </summary>
    public class PRDataPolicy : AbstractSupplyDataPolicy
    {
        public PRDataPolicy(DataPolicyContext context) : base(context)
        {
        }
        /// <summary>
        /// 单据类型字段
        /// </summary>
        protected override Field BillTypeField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FBillTypeID"); }
        }
        /// <summary>
        /// 供需日期字段
        /// </summary>
        protected override Field DateField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FArrivalDate"); }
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
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FReceiveOrgId"); }
        }
        /// <summary>
        /// 来源单据编号
        /// </summary>
        protected override Field DBillNo
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FDEMANDBILLNO"); }
        }
        /// <summary>
        /// 来源单据行
        /// </summary>
        protected override Field DSeq
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FDEMANDBILLENTRYSEQ"); }
        }
        /// <summary>
        /// 来源单据类型
        /// </summary>
        protected override Field DFormId
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FDEMANDTYPE"); }
        }
        /// <summary>
        /// 来源单据行内码
        /// </summary>
        protected override Field DEntryId
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FDEMANDBILLENTRYID"); }
        }
        protected override string MrpMdlNumber
        {
            get { return "MRP_DP_PR_S"; }
        }
        protected override List<string> SelectedItems
        {
            get
            {
                // Starts from the base select list and appends one "expression AS alias" string
                // per standard result column. The aliases come from ResultStandar, so this policy
                // produces the same column names as the other supply policies.
                List<string> items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));

                //单据需要单据行分录处理，filed,别名
                items.Add(string.Format("{0} AS {1}", "FEntity_FSeq", ResultStandar.Seq));
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                // The entry id and entry sequence are selected alongside FID, which gives one row
                // per requisition entry rather than one per bill.
                items.Add(string.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));
                items.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));
                items.Add(string.Format("{0} AS {1}", "FBOMNoId", ResultStandar.BomId));
                items.Add(string.Format("{0} AS {1}", "FAuxpropId", ResultStandar.AuxPropId));
                items.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                //别名
                items.Add(string.Format("{0} AS {1}", "FREQSTOCKBASEQTY", ResultStandar.BusinessQty));
                // The executed quantity is a literal 0 and is not read from the requisition.
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                // Open supply is computed in SQL per row as FREQSTOCKBASEQTY minus
                // FORDERSTOCKJNBASEQTY. For example, 100 requested with 30 ordered gives a
                // SupplyQty of 70.
                items.Add(string.Format("{0} AS {1}", "FREQSTOCKBASEQTY - FORDERSTOCKJNBASEQTY", ResultStandar.SupplyQty));

                return items;
            }
        }

        /// <summary>
        /// Returns the same field key that SelectedItems aliases to ResultStandar.EntryId.
        /// </summary>
        public override string GetEntryId
        {
            get
            {
                return "FEntity_FEntryID";
            }
        }

        protected override string TargetFormId
        {
            get { return "PUR_Requisition"; }
        }
    }
}
