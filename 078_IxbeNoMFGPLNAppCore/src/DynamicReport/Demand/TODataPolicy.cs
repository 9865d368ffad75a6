/*
 * Demand data policy for the STK_TRANSFEROUT form. It overrides the hooks of
 * AbstractDemandDataPolicy to name that form's bill type, date, material, organization and source
 * stock fields. It also extends the inherited select list with columns aliased to the
 * ResultStandar names, so transfer-out rows come out in the standard result shape.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System.Collections.Generic;
using Kingdee.BOS.Core.Metadata.FieldElement;
using IxbeNo.Core.MFG;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    /// <summary>
    /// 调拨出库 订单策略
    /// </summary>
    public class TODataPolicy : AbstractDemandDataPolicy
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="context"></param>
        public TODataPolicy(DataPolicyContext context) : base(context) { }

        /// <summary>
        /// Each hook looks the field up again on every access, using the key in the target form's
        /// metadata.
        /// </summary>
        protected override Field BillTypeField => this.TargetFormMetadata.BusinessInfo.GetField("FBillTypeID");

        protected override Field DateField => this.TargetFormMetadata.BusinessInfo.GetField("FDate");

        protected override Field MaterialField => this.TargetFormMetadata.BusinessInfo.GetField("FMaterialID");

        protected override Field OrgField => this.TargetFormMetadata.BusinessInfo.GetField("FStockOrgID");

        /// <summary>
        /// Stock filtering uses the source stock, which is the warehouse the goods leave from.
        /// </summary>
        protected override Field StockField => this.TargetFormMetadata.BusinessInfo.GetField("FSrcStockId");

        /// <summary>
        /// FSrcBillNo is the only extra field listed for selection and filtering.
        /// </summary>
        protected override List<string> NeedSelectFilterFields => new List<string> { "FSrcBillNo" };

        protected override string MrpMdlNumber => "MRP_DP_TO_D";

        /// <summary>
        /// 动态构造sql得到的列
        /// </summary>
        protected override List<string> SelectedItems
        {
            get
            {
                // Starts from the inherited column list and appends entries of the form column AS
                // alias.
                List<string> selectedItems = base.SelectedItems;
                selectedItems.Add(string.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));
                // Sequence and entry id come from the STKTRANSFEROUTENTRY entry, so each result
                // row is one entry line.
                selectedItems.Add(string.Format("{0} AS {1}", "FSTKTRSOUTENTRY_FSEQ", ResultStandar.Seq));
                selectedItems.Add(string.Format("{0} AS {1}", "FID", ResultStandar.Id));
                selectedItems.Add(string.Format("{0} AS {1}", "FSTKTRSOUTENTRY_FEntryID", ResultStandar.EntryId));
                selectedItems.Add(string.Format("{0} AS {1}", "FMTONO", ResultStandar.MtoNo));
                selectedItems.Add(string.Format("{0} AS {1}", "FBOMID", ResultStandar.BomId));
                selectedItems.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));
                selectedItems.Add(string.Format("{0} AS {1}", "FBaseUnitID", ResultStandar.BaseUnitId));
                selectedItems.Add(string.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                selectedItems.Add(string.Format("{0} AS {1}", "FBaseQty", ResultStandar.BusinessQty));
                // The executed quantity is the literal 0. Business quantity and demand quantity
                // both read FBaseQty, so a line's full base quantity counts as demand.
                selectedItems.Add(string.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                selectedItems.Add(string.Format("{0} AS {1}", "FBaseQty", ResultStandar.DemandQty));

                return selectedItems;
            }
        }
        /// <summary>
        /// 单据元数据
        /// </summary>
        protected override string TargetFormId => "STK_TRANSFEROUT";
    }
}
