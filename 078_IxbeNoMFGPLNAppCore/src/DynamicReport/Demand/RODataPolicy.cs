/*
 * Builds the demand rows that requirement orders (PLN_REQUIREMENTORDER) contribute to the MRP
 * dynamic report. It names the bill type, firm finish date, supply material and supply
 * organization fields for the base class and maps header columns onto the common ResultStandar
 * aliases. Unlike the other policies in this folder it supplies a bill type field, and it adds no
 * joins or filters of its own.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using IxbeNo.MFG.PLN.App.MrpModel;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    /// <summary>
    /// 计划订单策略
    /// </summary>
    public class RODataPolicy : AbstractDemandDataPolicy
    {
        /// <summary>
        /// 计划订单策略
        /// </summary>
        /// <param name="context">上下文</param>
        public RODataPolicy(DataPolicyContext context) : base(context) { }

        /// <summary>单据类型</summary>
        override protected Field BillTypeField => TargetFormMetadata.BusinessInfo.GetField("FBillTypeID");
        /// <summary>需求日期</summary>
        override protected Field DateField => TargetFormMetadata.BusinessInfo.GetField("FFirmFinishDate");
        /// <summary>物料编码</summary>
        override protected Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FSupplyMaterialId");
        /// <summary>需求组织</summary>
        override protected Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FSupplyOrgId");

        /// <summary>
        /// 报表模型
        /// </summary>
        override protected String MrpMdlNumber { get { return "MRP_DP_RO_D"; } }


        override protected List<String> SelectedItems
        {
            get
            {
                // Rows are taken per order header, so the sequence is an empty string literal and
                // the entry id is 0. Demand is the remaining base quantity, and executed is firm
                // minus remaining. Example: firm 100 and remaining 30 give business 100, executed
                // 70 and demand 30.
                List<string> items = base.SelectedItems;
                items.Add(String.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));
                items.Add(String.Format("{0} AS {1}", "''", ResultStandar.Seq));
                items.Add(String.Format("{0} AS {1}", "FID", ResultStandar.Id));
                items.Add(String.Format("{0} AS {1}", "0", ResultStandar.EntryId));
                items.Add(String.Format("{0} AS {1}", "FMtoNo", ResultStandar.MtoNo));
                items.Add(String.Format("{0} AS {1}", "FBomId", ResultStandar.BomId));
                items.Add(String.Format("{0} AS {1}", "FAuxPropId", ResultStandar.AuxPropId));
                items.Add(String.Format("{0} AS {1}", "FBaseUnitId", ResultStandar.BaseUnitId));
                items.Add(String.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                items.Add(String.Format("{0} AS {1}", "FBaseFirmQty", ResultStandar.BusinessQty));
                items.Add(String.Format("{0} AS {1}", "FBaseFirmQty-FRemainBaseQty", ResultStandar.ExcuteQty));
                items.Add(String.Format("{0} AS {1}", "FReMainBaseQty", ResultStandar.DemandQty));
                return items;
            }
        }

        /// <summary>
        /// 需求的目标单据
        /// </summary>
        override protected string TargetFormId
        {
            get { return "PLN_REQUIREMENTORDER"; }
        }
    }
}
