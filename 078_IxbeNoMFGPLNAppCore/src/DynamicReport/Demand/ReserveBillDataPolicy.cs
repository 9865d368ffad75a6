/*
 * Builds the demand rows that planning reserve bills (PLN_RESERVE) contribute to the MRP dynamic
 * report. It names the demand date, material and demand organization fields for the base class and
 * maps reserve entry columns onto the common ResultStandar aliases. It adds no joins or filters of
 * its own.
 */
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Util;
using IxbeNo.MFG.PLN.App.MrpModel;
using System;
using System.Collections.Generic;

namespace IxbeNo.MFG.PLN.App.Core.DynamicReport.Demand
{
    /// <summary>
    /// 计划预留表单策略
    /// </summary>
    public class ReserveBillDataPolicy : AbstractDemandDataPolicy
    {
        /// <summary>
        /// 计划预留表单策略
        /// </summary>
        /// <param name="context">上下文</param>
        public ReserveBillDataPolicy(DataPolicyContext context) : base(context) { }
        /// <summary>单据类型</summary>
        override protected Field BillTypeField => null;
        /// <summary>需求日期</summary>
        override protected Field DateField => TargetFormMetadata.BusinessInfo.GetField("FDemandDate");
        /// <summary>物料编码</summary>
        override protected Field MaterialField => TargetFormMetadata.BusinessInfo.GetField("FMATERIALID");
        /// <summary>需求组织</summary>
        override protected Field OrgField => TargetFormMetadata.BusinessInfo.GetField("FDEMANDORGID");
        /// <summary>
        /// 报表模型
        /// </summary>
        override protected String MrpMdlNumber { get { return "MRP_DP_RS_D"; } }
        /// <summary>
        /// 查询字段
        /// </summary>
        override protected List<String> SelectedItems
        {
            get
            {
                // The MTO number, BOM, auxiliary property and base unit columns come from the
                // supply-side fields of the reserve entry, while material and organization come
                // from the demand side. The whole reserved base quantity is demand and executed is
                // always 0. Example: a reserve of 12 yields business 12, executed 0 and demand 12.
                List<String> items = base.SelectedItems;
                items.Add(String.Format("{0} AS {1}", "FBillNo", ResultStandar.BillNo));
                items.Add(String.Format("{0} AS {1}", "FEntity_FSeq", ResultStandar.Seq));
                items.Add(String.Format("{0} AS {1}", "FID", ResultStandar.Id));
                items.Add(String.Format("{0} AS {1}", "FEntity_FEntryID", ResultStandar.EntryId));
                items.Add(String.Format("{0} AS {1}", "FSUPPLYMTONO", ResultStandar.MtoNo));
                items.Add(String.Format("{0} AS {1}", "FSUPPLYBOMID", ResultStandar.BomId));
                items.Add(String.Format("{0} AS {1}", "FSUPPLYAUXPROPID", ResultStandar.AuxPropId));
                items.Add(String.Format("{0} AS {1}", "FBASESUPPLYUNITID", ResultStandar.BaseUnitId));
                items.Add(String.Format("{0} AS {1}", "FDocumentStatus", ResultStandar.DocumentStatus));
                items.Add(String.Format("{0} AS {1}", "FBASERESERVEQTY", ResultStandar.BusinessQty));
                items.Add(String.Format("{0} AS {1}", "0", ResultStandar.ExcuteQty));
                items.Add(String.Format("{0} AS {1}", "FBASERESERVEQTY", ResultStandar.DemandQty));
                return items;
            }
        }
        /// <summary>
        /// 需求的目标单据
        /// </summary>
        override protected string TargetFormId
        {
            get { return "PLN_RESERVE"; }
        }
    }
}
