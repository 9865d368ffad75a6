/*
 * Filter form for the bill cost comparison report. Besides the base system, organization and
 * policy, the user picks a comparison system plus one or more comparison organizations and
 * policies, and GetFilter narrows each of those lookups from the choices already made. Selected
 * comparison organizations and policies are summarized as names in display fields.
 * ClearNoOrgPermissionValue empties organization fields the user lacks permission for.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.Core;
using System.ComponentModel;
using System.Collections.Generic;
using IxbeNo.FIN.HS.ServiceHelper;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using IxbeNo.FIN.Business.PlugIn.Filter;
using System.Linq;
using System;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core.Util;

namespace IxbeNo.FIN.HS.Business.PlugIn.Filter
{
    /// <summary>
    /// 核算单据成本对比分析表过滤插件
    /// </summary>
    [Description("核算单据成本对比分析表过滤插件")]
    public class HSBillCostAnalysisFilter : AbstractHSFilter
    {
        private long CompAcctSysID
        {
            get
            {
                // Comparison system ID read from "FCOMPACCTGSYSTEMID"; 0 means none is chosen.
                return IxbeNo.FIN.Core.BillExtension.GetBaseDataID(this.View.Model, "FCOMPACCTGSYSTEMID", 0);
            }
        }
        private List<string> CompAcctOrgIDs
        {
            get
            {
                // IDs of the rows in the multi-select comparison-organization field. An empty
                // selection is returned as null, so callers only test for null.
                List<string> acctOrgIDs = CommonBusinessUtils.GetMutiSelectBaseDataList(Context, (DynamicObjectCollection)base.View.Model.DataObject["MULCOMPACCTGORGID"], "MULCOMPACCTGORGID", "Id");
                if (acctOrgIDs == null || acctOrgIDs.Count == 0)
                {
                    return null;
                }
                return acctOrgIDs;
            }
        }

        /// <summary>
        /// 获取过滤条件
        /// </summary>
        /// <param name="fieldKeyUpper"></param>
        /// <returns></returns>
        protected override string GetFilter(string fieldKeyUpper)
        {
            // The base filter comes first and the extra text is appended. For the comparison and
            // bill-type keys the base returns an empty string, so the result is just the added
            // condition.
            string filter = base.GetFilter(fieldKeyUpper);
            string strFilter = string.Empty;
            switch (fieldKeyUpper)
            {
                case "FCOMPACCTGSYSTEMID":
                    // 核算体系
                    if (AcctSysID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择核算体系", "003043000000538", SubSystemType.FIN)/*请先选择核算体系！*/, MessageBoxType.Notice);
                        return "1=2";
                    }
                    // The comparison system must differ from the main one; for example, main
                    // system 5 adds "FACCTSYSTEMID<>5" to the status condition.
                    strFilter = string.Format(" FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A' AND FACCTSYSTEMID<>{0} ", AcctSysID);
                    break;
                case "FMULCOMPACCTGORGID":

                    if (CompAcctSysID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择对比组织核算体系", "003043000017296", SubSystemType.FIN), MessageBoxType.Notice);
                        return "1=2";
                    }
                    // Comparison organizations are filtered by the comparison system, not the main
                    // one.
                    strFilter = CommonBusinessUtils.GetAcctOrgFilter(this.Context, this.View.ParentFormView, CompAcctSysID, true);
                    break;
                case "FMULCOMPACCTPOLICYID":

                    if (CompAcctSysID == 0)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择对比组织核算体系", "003043000017296", SubSystemType.FIN), MessageBoxType.Notice);
                        return "1=2";
                    }

                    if (CompAcctOrgIDs == null)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("请先选择对比组织核算组织", "003043000017297", SubSystemType.FIN)/*请先选择对比组织核算组织！*/, MessageBoxType.Notice);
                        return "1=2";
                    }
                    // Selected organization IDs are joined with commas, so 101 and 102 become
                    // "101,102".
                    strFilter = CommonBusinessUtils.GetAcctPolicyFilterByAcctRange(this.Context, CompAcctSysID, string.Join(",", CompAcctOrgIDs), true);
                    break;

                case "FSRCBILLTYPEID":
                    // 单据类型
                    List<string> BillTypeIDs = IxbeNo.FIN.HS.ServiceHelper.HSBillReportServiceHelper.GetAllHSBillTypeID(this.Context, AcctSysID, AcctOrgID);
                    if (BillTypeIDs != null && BillTypeIDs.Count > 0)
                    {
                        strFilter = string.Format(" FBillTypeID in ('{0}')", string.Join("','", BillTypeIDs));
                    }
                    break;
                default:
                    break;
            }

            return filter + strFilter;
        }

        /// <summary>
        /// 数据改变后触发
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            string MulCompAcctOrgName = string.Empty;
            switch (e.Field.Key.ToUpperInvariant())
            {
                case "FMULCOMPACCTGORGID":
                    // Each multi-select change rewrites the matching name field with the combined
                    // names of the selection.
                    MulCompAcctOrgName = CommonBusinessUtils.GetMutiSelectBaseDataName(this.Context, (DynamicObjectCollection)this.View.Model.DataObject["MULCOMPACCTGORGID"], "MULCOMPACCTGORGID");
                    this.Model.SetValue("FCOMPACCTGORGNAME", MulCompAcctOrgName);
                    break;
                case "FMULCOMPACCTPOLICYID":
                    MulCompAcctOrgName = CommonBusinessUtils.GetMutiSelectBaseDataName(this.Context, (DynamicObjectCollection)this.View.Model.DataObject["MULCOMPACCTPOLICYID"], "MULCOMPACCTPOLICYID");
                    this.Model.SetValue("FCOMPACCTPOLICYNAME", MulCompAcctOrgName);
                    break;
                default:
                    break;
            }
        }

        protected override void ClearNoOrgPermissionValue()
        {
            // Without a parent form there is no domain to check, so nothing is cleared.
            if (this.View.ParentFormView == null)
            {
                return;
            }
            // 成本域类型标识
            string costDomainType = base.View.ParentFormView.BillBusinessInfo.GetForm().Id;

            // The parent form's ID is passed as the domain type to fetch the organizations the
            // user is permitted for.
            List<long> orgIdList = CommonServiceHelper.GetPermissionOrgIdList(this.Context, costDomainType, "6e44119a58cb4a8e86f6c385e14a17ad");
            // A main organization outside the permitted list is cleared.
            if (!orgIdList.Contains(AcctOrgID))
            {
                base.View.Model.SetValue(FACCTGORGID, null);
            }
            List<string> compAcctOrgIDs = this.CompAcctOrgIDs;
            if (compAcctOrgIDs == null)
            {
                return;
            }
            // A single comparison organization outside the list clears the whole multi-select, not
            // just that entry.
            foreach (var CompOrgId in compAcctOrgIDs)
            {
                if (!orgIdList.Contains(Convert.ToInt64(CompOrgId)))
                {
                    base.View.Model.SetValue("FMulCOMPACCTGORGID", null);
                    break;
                }
            }
        }
    }
}
