/*
 * Backs the list of weight bills with a tree of accounting systems, organizations and policies.
 * GetTreeViewData builds the three node lists when the root loads, and TreeNodeClick records the
 * clicked node and filters the list by it. When a new bill is started, SetCustomParameter turns
 * that node into the system, organization and policy IDs that the edit form reads from its parent
 * view. The price buttons need a selected row, and the list is refreshed after a price operation.
 */
namespace IxbeNo.FIN.HS.Business.PlugIn.SuiteSonWeight
{
    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.List;
    using Kingdee.BOS.Core.List.PlugIn;
    using Kingdee.BOS.Core.List.PlugIn.Args;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.VerificationHelper;
    using Kingdee.BOS.VerificationHelper.Verifiers;
    using IxbeNo.FIN.Business.PlugIn;
    using System;
    using System.Collections.Generic;

    [System.ComponentModel.Description("套件子项权重维护列表插件")]
    public class SuiteSonWeightList : AbstractListPlugIn
    {
        /// <summary>
        /// Last clicked tree node; null until a node is clicked, in which case new bills get all
        /// three IDs as "0".
        /// </summary>
        protected TreeNode currentNode;
        protected List<TreeNode> nodeAcctOrg;
        protected List<TreeNode> nodeAcctPol;
        protected List<TreeNode> nodeAcctSys;

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            string str = e.BarItemKey.ToUpperInvariant();
            if (str != null)
            {
                if (str == "TBSPLITNEW" || str == "TBNEW")
                    this.SetCustomParameter();
                else if (str == "TBBATCHEDITLOG")
                    LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[] { }));
                else if (str == "TBGETAVERAGEPRICE" || str == "TBGETBATCHPRICE")
                {
                    LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("业务操作", "003043030051321", SubSystemType.FIN, new object[] { }));
                    // Cancels the price button click when no row is selected.
                    e.Cancel = this.BeforeBatchUpdateCheck();
                }
            }
        }

        private bool BeforeBatchUpdateCheck()
        {
            bool cancel = false;
            if (this.ListView.SelectedRowsInfo.Count == 0)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "003043000017583", SubSystemType.FIN, new object[] { }), MessageBoxType.Notice);
                cancel = true;
            }
            return cancel;
        }

        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // Replaces the filter string with one limited to the accounting organizations the user
            // is allowed, keyed on FACCTGORGID.
            e.FilterString = BaseFunction.GetFilterForBillListByAuthOrgs(this.Context, this.Model, e, "FACCTGORGID", true, false, "CustOrgList");
        }

        private void SetCustomParameter()
        {
            string acctgSystemId = "0";
            string acctgOrgId = "0";
            string acctgPolicyId = "0";
            // A node's id holds '|'-separated parts with the node's own ID first; for an
            // organization the system comes from parentid, and for any other node (a policy) the
            // system is the fourth part and the organization is parentid. Levels the node does not
            // reach stay "0".
            if (this.currentNode != null)
            {
                if (this.currentNode.xtype.Equals("AccountSystem", StringComparison.OrdinalIgnoreCase))
                {
                    acctgSystemId = this.currentNode.id.Split(new char[] { '|' })[0];
                }
                else if (this.currentNode.xtype.Equals("AccountOrg", StringComparison.OrdinalIgnoreCase))
                {
                    acctgSystemId = this.currentNode.parentid;
                    acctgOrgId = this.currentNode.id.Split(new char[] { '|' })[0];
                }
                else
                {
                    acctgSystemId = this.currentNode.id.Split(new char[] { '|' })[3];
                    acctgOrgId = this.currentNode.parentid;
                    acctgPolicyId = this.currentNode.id.Split(new char[] { '|' })[0];
                }
            }
            this.View.OpenParameter.SetCustomParameter("FAcctgSystemId", acctgSystemId);
            this.View.OpenParameter.SetCustomParameter("FAcctgOrgId", acctgOrgId);
            this.View.OpenParameter.SetCustomParameter("FAcctgPolicId", acctgPolicyId);
        }

        public override List<TreeNode> GetTreeViewData(TreeNodeArgs e)
        {
            // A null, empty or "0" node id means the root is loading: the system, organization and
            // policy node lists are rebuilt and the systems are returned as the top level.
            if (!(!string.IsNullOrEmpty(e.NodeId) && (e.NodeId != "0")))
            {
                CommonBusinessUtils.InitTreeNodeList(this.Context, out this.nodeAcctSys, out this.nodeAcctOrg, out this.nodeAcctPol, this.Model);
                return this.nodeAcctSys;
            }
            return base.GetTreeViewData(e);
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // Finds the clicked node in the stored lists, remembers it for SetCustomParameter, and
            // uses its filter for the list.
            FilterParameter treeViewFilterParameter = CommonBusinessUtils.GetClickNodeFilter(e.NodeId, out this.currentNode, this.nodeAcctSys, this.nodeAcctOrg, this.nodeAcctPol);
            ((ITreeListModel)this.Model).TreeViewFilterParameter = treeViewFilterParameter;
        }

        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            if ((e.Operation.Operation.ToUpperInvariant() == "GETAVERAGEPRICE") || (e.Operation.Operation.ToUpperInvariant() == "GETBATCHPRICE"))
            {
                // Shows the operation result and reloads the list so updated prices appear.
                e.OperationResult.IsShowMessage = true;
                this.ListView.Refresh();
            }
        }
    }
}
