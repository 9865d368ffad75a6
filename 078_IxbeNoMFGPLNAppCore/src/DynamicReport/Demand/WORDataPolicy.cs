/*
 * Demand data policy for the PLN_WriteOffResult form. It has no bill type field, takes its date
 * from the planned finish date and its organization from the demand organization. Its select list
 * fills the standard bill number, sequence, id and entry id from the relation columns, so each row
 * points at the related bill entry rather than at the write-off record.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    /// <summary>
    /// 冲销结果 订单策略
    /// </summary>
    public class WORDataPolicy : AbstractDemandDataPolicy
    {
        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="context"></param>
        public WORDataPolicy(DataPolicyContext context) : base(context) { }
        /// <summary>
        /// 单据类型字段
        /// </summary>
        protected override Field BillTypeField => null;

        /// <summary>
        /// 日期字段
        /// </summary>
        protected override Field DateField => TargetFormMetadata.BusinessInfo.GetField("FPlanFinishDate");

        /// <summary>
        /// 物料字段
        /// </summary>
        protected override Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMaterialId");

        /// <summary>
        /// 组织字段
        /// </summary>
        protected override Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FDemandOrgId");

        /// <summary>
        /// 单据元数据
        /// </summary>
        protected override string TargetFormId => "PLN_WriteOffResult";

        /// <summary>
        /// 需求单据MRP模型编码
        /// </summary>
        protected override string MrpMdlNumber => "MRP_DP_WOR_D";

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
                // These four relation columns identify the related bill and its entry line.
                selectedItems.Add(string.Format("{0} AS {1}", "FRelationBillNo", ResultStandar.BillNo));
                selectedItems.Add(string.Format("{0} AS {1}", "FRelationEntrySeq", ResultStandar.Seq));
                selectedItems.Add(string.Format("{0} AS {1}", "FRelationInterId", ResultStandar.Id));
                selectedItems.Add(string.Format("{0} AS {1}", "FRelationEntryId", ResultStandar.EntryId));
                selectedItems.Add(string.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));
                selectedItems.Add(string.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));
                selectedItems.Add(string.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));
                selectedItems.Add(string.Format("{0} AS {1}", "FBaseUnitID", ResultStandar.BaseUnitId));
                // Status is read from FBillStatus rather than from a FDocumentStatus column.
                selectedItems.Add(string.Format("{0} AS {1}", "FBillStatus", ResultStandar.DocumentStatus));
                selectedItems.Add(string.Format("{0} AS {1}", "FBaseQty", ResultStandar.BusinessQty));
                // Unlike the transfer policies, the executed quantity comes from a real column,
                // FBaseExecQty.
                selectedItems.Add(string.Format("{0} AS {1}", "FBaseExecQty", ResultStandar.ExcuteQty));
                // Demand is the write-off result quantity, not the base quantity, so it can differ
                // from the business quantity above.
                selectedItems.Add(string.Format("{0} AS {1}", "FBaseWriteOffResultQty", ResultStandar.DemandQty));

                return selectedItems;
            }
        }
    }
}
