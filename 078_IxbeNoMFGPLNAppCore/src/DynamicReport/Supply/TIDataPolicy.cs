/*
 * Maps the incoming transfer form STK_TRANSFERIN into the supply query in the same way as the
 * direct transfer policy, differing only in field keys. Its bill type, date, material,
 * organization and destination stock fields are exposed to the base policy, and SelectedItems adds
 * bill, entry and quantity columns under ResultStandar aliases. There are no extra joins or bill
 * type lists, so rows come only from this form's own tables.
 */
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Supply
{
    /// <summary>
    /// 来料调拨单
    /// </summary>
    public class TIDataPolicy : AbstractSupplyDataPolicy
    {
        public TIDataPolicy(DataPolicyContext context) : base(context)
        {
        }

        #region 来料调拨单字段映射
        /// <summary>
        /// 单据类型
        /// </summary>
        protected override Field BillTypeField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FBillTypeID"); }
        }

        /// <summary>
        /// 供料日期
        /// </summary>
        protected override Field DateField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FDate"); }
        }

        /// <summary>
        /// 物料
        /// </summary>
        protected override Field MaterialField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FMaterialID"); }
        }

        /// <summary>
        /// 组织
        /// </summary>
        protected override Field OrgField
        {
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FStockOrgID"); }
        }
        /// <summary>
        /// 调入仓库
        /// </summary>
        protected override Field StockField
        {
            // Returns the destination stock key, FDestStockID, so the stock field handed to the
            // base is the receiving side of the transfer.
            get { return this.TargetFormMetadata.BusinessInfo.GetField("FDestStockID"); }
        }
        /// <summary>
        /// 因为没有过滤字段，所以此处需按照基类的逻辑，将需要查询结果的字段加入到sql的select语句中
        /// </summary>
        protected override List<string> NeedSelectFilterFields
        {
            // Returns null rather than a list of filter field names.
            get { return null; }
        }
        #endregion

        protected override string MrpMdlNumber
        {
            get { return "MRP_DP_TI_S"; }
        }

        /// <summary>
        /// 执行数量定为0。
        /// </summary>
        protected override List<string> SelectedItems
        {
            get
            {
                // Appends bill, entry, MTO, BOM, auxiliary property, base unit and status columns;
                // sequence and entry id come from the FSTKTRSINENTRY entity.
                List<string> selectedItems = base.SelectedItems;
                selectedItems.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));
                selectedItems.Add(string.Format("{0} AS {1}", "FSTKTRSINENTRY_FSEQ", ResultStandar.Seq));
                selectedItems.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                selectedItems.Add(string.Format("{0} AS {1}", "FSTKTRSINENTRY_FEntryID", ResultStandar.EntryId));
                selectedItems.Add(string.Format("{0} AS {1}", "FMTONO", ResultStandar.MtoNo));
                selectedItems.Add(string.Format("{0} AS {1}", "FBOMID", ResultStandar.BomId));
                selectedItems.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));
                selectedItems.Add(string.Format("{0} AS {1}", "FBaseUnitID", ResultStandar.BaseUnitId));
                selectedItems.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                // Business and supply quantity both take FBaseQty unchanged, e.g. a line of 30
                // reports 30 for each, while executed quantity is the constant 0.
                selectedItems.Add(string.Format("{0} AS {1}",
                        @"FBaseQty", ResultStandar.BusinessQty));
                selectedItems.Add(string.Format("{0} AS {1}",
                     @"0", ResultStandar.ExcuteQty));
                selectedItems.Add(string.Format("{0} AS {1}",
                        @"FBaseQty", ResultStandar.SupplyQty));

               
                return selectedItems;
            }
        }

        /// <summary>
        /// Same entry id key that SelectedItems aliases to ResultStandar.EntryId.
        /// </summary>
        public override string GetEntryId
        {
            get { return "FSTKTRSINENTRY_FEntryID"; }
        }

        protected override string TargetFormId
        {
            // Form id whose metadata resolves every field key above.
            get { return "STK_TRANSFERIN"; }
        }
    }
}
