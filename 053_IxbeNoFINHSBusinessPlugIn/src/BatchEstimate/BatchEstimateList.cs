/*
 * Serves a list of batch-maintained cost records, showing only rows for accounting organizations
 * the user is authorized for and offering a tree of account systems, organizations and policies as
 * a filter. Each node click saves the clicked node in currentNode and applies that node's filter
 * to the list. The new-bill buttons read the saved node and set account system, organization and
 * policy ids as custom open parameters, falling back to "0" before any click. Batch update is
 * cancelled when no rows are selected.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Resource;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Business.PlugIn;
using System.Collections.Generic;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata;

namespace IxbeNo.FIN.HS.Business.PlugIn.BatchEstimate
{
    [Description("零成本批量维护列表插件")]
    public class BatchEstimateList : AbstractListPlugIn
    { 
        
        /// <summary>
        /// Filled together when the root level loads; TreeNodeClick passes all three back to
        /// resolve a clicked node id.
        /// </summary>
        protected List<TreeNode> nodeAcctSys;
        protected List<TreeNode> nodeAcctOrg;
        protected List<TreeNode> nodeAcctPol;  
        /// <summary>
        /// Set through the out parameter in TreeNodeClick and stays null until the first click.
        /// </summary>
        protected TreeNode currentNode;

        #region 组织权限
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // The filter string is replaced outright by one built from the user's authorized
            // organizations against FACCTGORGID.
            string strFilter = BaseFunction.GetFilterForBillListByAuthOrgs(this.Context, this.Model, e, "FACCTGORGID", true, false, "CustOrgList");
            e.FilterString = strFilter;
        }
        #endregion

        #region 多账簿

        public override List<TreeNode> GetTreeViewData(TreeNodeArgs e)
        {
            // An empty or "0" node id marks the root request, so the lists are rebuilt on each
            // root load and only the account system level is returned here.
            if (string.IsNullOrEmpty(e.NodeId)||e.NodeId=="0")
            {
                CommonBusinessUtils.InitTreeNodeList(base.Context, out this.nodeAcctSys, out this.nodeAcctOrg, out this.nodeAcctPol, this.Model);
                return this.nodeAcctSys;
            }
            return base.GetTreeViewData(e);
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            FilterParameter filterParameter = CommonBusinessUtils.GetClickNodeFilter(e.NodeId, out currentNode, this.nodeAcctSys, this.nodeAcctOrg, this.nodeAcctPol);
            ((ITreeListModel)this.Model).TreeViewFilterParameter = filterParameter;
        }

        #endregion

        /// <summary>
        /// 列表工具栏-新增：设置账簿信息
        /// 列表工具栏-批量更新：检查是否选择数据
        /// </summary>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Upper-casing makes the key match regardless of its casing, while the operation name
            // below is compared case-sensitively.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBSPLITNEW":
                case "TBNEW":
                    this.SetCustomParameter();
                    break;
                case "TBBATCHUPDATE":
                    // BeforeBatchUpdateCheck returns true on an empty selection, so Cancel stops
                    // the batch update after the message.
                    e.Cancel = this.BeforeBatchUpdateCheck();
                    break;
            }
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            if (e.Operation.Operation == "BatchUpdateCost") // 零成本更新
            {
                LicenseVerifier.CheckViewOnlyOperation(base.Context, ResManager.LoadKDString("批量更新零成本入库单据", "003043000028770", SubSystemType.FIN, new object[0]));
                e.OperationResult.IsShowMessage = true;
            }
        }

        private bool BeforeBatchUpdateCheck()
        {
            if (this.ListView.SelectedRowsInfo.Count == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "003043000017583", SubSystemType.FIN, new object[0]));
                return true;
            }
            return false;
        }

        /// <summary>
        /// 将当前选中的账簿、核算组织、会计政策传递至单据表单中
        /// </summary>
        private void SetCustomParameter()
        {
            // "0" is kept for any level the current node does not supply, and for all three when
            // nothing was clicked.
            string acctSysId = "0";
            string acctOrgId = "0";
            string acctPolId = "0";
            if (currentNode != null)
            {
                if (currentNode.xtype.Equals("AccountSystem", System.StringComparison.OrdinalIgnoreCase))
                {
                    // Node ids are pipe-delimited with the node's own id in the first segment.
                    acctSysId = currentNode.id.Split('|')[0];
                }
                else if (currentNode.xtype.Equals("AccountOrg", System.StringComparison.OrdinalIgnoreCase))
                {
                    acctSysId = currentNode.parentid;
                    acctOrgId = currentNode.id.Split('|')[0];
                }
                else
                {
                    // A policy node id needs at least four segments: for "P|x|y|S" the policy is
                    // P, the system is S, and the organization comes from parentid.
                    acctSysId = currentNode.id.Split('|')[3];
                    acctOrgId = currentNode.parentid;
                    acctPolId = currentNode.id.Split('|')[0];
                }
            }
            this.View.OpenParameter.SetCustomParameter("FAcctgSystemId", acctSysId);
            this.View.OpenParameter.SetCustomParameter("FAcctgOrgId", acctOrgId);
            this.View.OpenParameter.SetCustomParameter("FAcctgPolicId", acctPolId);
        }
    }
}
