/*
 * Maps PLN_REQUIREMENTORDER bills into the supply result set at header level, producing one row
 * per bill. The Field properties pick the firm finish date, material and demand organization. They
 * also pick the sales-order number, sequence, type, id and entry-id fields as demand-source
 * references. SelectedItems uses literals for the sequence ('') and entry id (0), matching the
 * empty GetEntryId. It takes the supply quantity directly from a stored remaining quantity instead
 * of computing it.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply
{
    /// <summary>
    /// 需求单
    /// </summary>
    public class RODataPolicy : AbstractSupplyDataPolicy
    {
        public RODataPolicy(DataPolicyContext context) : base(context)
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
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FFirmFinishDate"); }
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
            // The organization is taken from FDemandOrgId, where the other policies use a
            // receiving, production or supply organization field.
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FDemandOrgId"); }
        }
        /// <summary>
        /// 来源单据编号
        /// </summary>
        protected override Field DBillNo
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FSaleOrderNo"); }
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
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FDemandType"); }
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
            get { return "MRP_DP_RO_S"; }
        }

        protected override List<string> SelectedItems
        {
            get
            {
                List<string> items = base.SelectedItems;
                items.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));

                //单据需要单据行分录处理，filed,别名
                items.Add(string.Format("{0} AS {1}", "''", ResultStandar.Seq));
                items.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                // The entry id is a literal 0 because rows are read per bill, not per entry.
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.EntryId));
                items.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));
                items.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));
                items.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));
                items.Add(string.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));
                items.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                //别名
                items.Add(string.Format("{0} AS {1}", "FBaseFirmQty", ResultStandar.BusinessQty));
                // Business quantity comes from FBaseFirmQty, while SupplyQty reads FReMainBaseQty
                // directly, so the two can differ (for example, 100 firm with 40 remaining). The
                // executed quantity is always emitted as 0.
                items.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                items.Add(string.Format("{0} AS {1}", "FReMainBaseQty", ResultStandar.SupplyQty));
                
                return items;
            }
        }

        public override string GetEntryId
        {
            get
            {
                // Returns an empty string, consistent with no entry-level key being selected.
                return string.Empty;
            }
        }

        protected override string TargetFormId
        {
            // This policy returns PLN_REQUIREMENTORDER as its form id, and the field keys above
            // are looked up in TargetFormMetadata.
            get { return "PLN_REQUIREMENTORDER"; }
        }
    }
}
