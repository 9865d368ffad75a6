/*
 * Takes the manually attached BOMs and auxiliary properties from plan order child material rows.
 * Its own filter is added to the base filter; it limits rows by material type, release status and
 * a demand date no later than the run's end date. The metadata switches to the original plan order
 * form in simulated MRP runs. All field definitions come from that metadata.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace IxbeNo.MFG.PLN.App.MrpModel.PolicyImpl.MaterialScope.ManualBomEntry
{
    /// <summary>
    /// 处理计划订单中的补充业务建议的手工附加信息(BOM、辅助属性)
    /// </summary>
    public class GetPlBomAddedMaterialPolicy : AbstractGetBomAddedMtrlPolicy
    {
        /// <summary>
        /// The base filter (orgs, in-scope materials, quantity) comes first, and this filter is
        /// added after it with " and ".
        /// </summary>
        protected override string FilterString
        {
            get
            {
                StringBuilder orgMaterialWithStatusFilter = new StringBuilder();

                var lstPlOptions = this.MrpGlobalDataContext.SchemaDataView.SupplyOptionList.ToList();
                // Only supply options for the plan order form are checked; any one of them with
                // CsdNoApprove set widens the release status set.
                lstPlOptions = lstPlOptions.Where(p => p.FormId_Id.EqualsIgnoreCase("PLN_PLANORDER")).ToList();
                if (!lstPlOptions.IsEmpty() && lstPlOptions.Any(p => p.CsdNoApprove)) // 计划订单-需求范围-计划订单-包含未提交已审核
                {
                    // Allows release status '0' in addition to '1' and '2'; material type is
                    // limited to '1' and '3' in both branches.
                    orgMaterialWithStatusFilter.AppendFormat("({0}.FMATERIALTYPE in('1','3') and {1}.FReleaseStatus in ('0','1','2'))",
                        this.mtrlEntryTableAs,
                        this.BillHeadTableAs);
                }
                else // 计划订单-需求范围-计划订单-已审核
                {
                    orgMaterialWithStatusFilter.AppendFormat("({0}.FMATERIALTYPE in('1','3') and {1}.FReleaseStatus in ('1','2'))",
                        this.mtrlEntryTableAs,
                        this.BillHeadTableAs);
                }

                // The doubled braces produce a literal {ts'…'} timestamp; the end date is written
                // as yyyy-MM-dd with no time part.
                orgMaterialWithStatusFilter.AppendFormat(" and {0}.FDEMANDDATE <= {{ts'{1}'}}", mtrlEntryTableAs,
                   this.MrpGlobalDataContext.EndDate.ToString("yyyy-MM-dd"));

                string str = base.FilterString;

                // A null or blank base filter returns only the status and date filter, so the
                // WHERE clause never starts with " and ".
                if (str == null || str.ToString().Trim().Length == 0)
                {
                    return orgMaterialWithStatusFilter.ToString();
                }
                else
                {
                    return str + " and " + orgMaterialWithStatusFilter.ToString();
                }
            }
        }

        protected override FormMetadata BillFormMeta
        {
            get
            {
                // Simulated runs read the original plan order metadata, so every field below also
                // comes from it.
                if (this.MrpGlobalDataContext.IsSimMrp)
                {
                    return this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata_Ori;
                }
                else
                {
                    return this.MrpGlobalDataContext.MrpDynamicMetaContainer.PlanOrderMetadata;
                }
            }
        }

        /// <summary>
        /// 单据中的需求组织字段
        /// </summary>
        protected override Field DemandOrgField
        {
            // On plan orders the supply org is used as the demand org for the org filter.
            get { return this.BillFormMeta.BusinessInfo.GetField("FSupplyOrgId"); }
        }

        /// <summary>
        /// 单据表中的物料字段；
        /// </summary>
        protected override Field MaterialField
        {
            get { return this.BillFormMeta.BusinessInfo.GetField("FMaterialIdChild"); }
        }

        /// <summary>
        /// 单据主表中的物料字段
        /// </summary>
        protected override Field HeadMaterialField
        {
            get { return this.BillFormMeta.BusinessInfo.GetField("FSupplyMaterialId"); }
        }

        /// <summary>
        /// 单据中的BOM分录ID字段
        /// </summary>
        protected override Field BomEntryField
        {
            get { return this.BillFormMeta.BusinessInfo.GetField("FBOMEntryID"); }
        }

        /// <summary>
        /// 基本数量字段
        /// </summary>
        protected override Field BizBaseQtyField
        {
            get { return this.BillFormMeta.BusinessInfo.GetField("FBaseStdQty"); }
        }

        protected override bool BeforeExecuteDataPolicy()
        {
            if (this.MrpGlobalDataContext.RunMode == Core.MFG.EnumConst.Enums.PLN_MrpModel.Enu_ModelRunMode.Mps // MPS
                || this.MrpGlobalDataContext.IsAllPlanObjects)// 全部参与MRP
            {
                return true;
            }

            // For other run modes the base class fills the bill type ids and applies the
            // CsdWillQty and ForceOverlay check.
            return base.BeforeExecuteDataPolicy() ;
        }

        /// <summary>
        /// Same column names as the demand split policy, so CreateBomExpandSorceData reads BomId_Id
        /// and AuxpropId the same way.
        /// </summary>
        public override void AddBomAndAuxpropField(List<string> lstSelectField)
        {
            lstSelectField.Add(string.Format(" #{0}.FBOMID as {1}# ", this.mtrlEntryTableAs, "BomId_Id"));
            lstSelectField.Add(string.Format(" #{0}.FAUXPROPID as {1}# ", this.mtrlEntryTableAs, "AuxpropId"));
        }
    }
}
