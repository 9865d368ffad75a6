using System;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Util;


namespace IxbeNo.FIN.HS.Business.PlugIn.ValuationMethod
{
    public class ValuationMethodList : AbstractListPlugIn
    {
        private List<TreeNode> nodeAcctSys;

        private List<TreeNode> nodeAcctOrg;

        private List<TreeNode> nodeAcctPol;

        private TreeNode currentNode;

        private Dictionary<string, int> dicFieldToHide;

        private string strAcctgSysId = "FACCTGSYSTEMID";

        private string strAcctgSysName = "FACCTGSYSTEMNAME";

        private string strAcctgOrgId = "FACCTGORGID";

        private string strAcctgOrgName = "FACCTGORGNAME";

        private string strAcctPolicyID = "FACCTPOLICYID";

        private string strAcctPolicyName = "FACCTPOLICYNAME";

        #region Method
        /// <summary>Fires before query for list data.</summary>
        /// <param name="e">To filter for query list data.</param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // Filters on the using organisation, while the change list filters on the accounting
            // organisation.
            var filterString = IxbeNo.FIN.Business.PlugIn.BaseFunction.GetFilterForBillListByAuthOrgs(this.Context, this.Model, e, "FUSEORGID", true, false, "CustOrgList");
            e.FilterString = filterString;
        }

        /// <summary>the new button click.</summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey.ToLowerInvariant())
            {
                case "tbnew":
                case "tbsplitnew":
                    // The defaults are stored on this list's open parameter before the new form
                    // opens, and the edit form reads them in BeforeBindData.
                    SetCustomParameter();
                    break;

                default:
                    break;
            }
        }

        /// <summary>Fires when the framework getting data of TreeView.</summary>
        /// <param name="treeNodeArgs">To specify the parent Node of TreeView and conditions for querying db.</param>
        /// <returns>Return the data of TreeView.</returns>
        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            base.GetTreeViewData(treeNodeArgs);
            // Only the root request builds the tree; it fills all three node lists, which
            // TreeNodeClick and SetCustomParameter read later.
            if (string.IsNullOrWhiteSpace(treeNodeArgs.NodeId) || treeNodeArgs.NodeId == "0")
            {
                CommonBusinessUtils.InitTreeNodeList(this.Context, out nodeAcctSys, out nodeAcctOrg, out nodeAcctPol, this.Model);
                return nodeAcctSys;
            }
            // Child requests get null, because the full tree is built at the root.
            return null;
        }

        /// <summary>Fires when the tree node was clicked.</summary>
        /// <param name="e">Specify the id of node which was clicked and its type.</param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // The clicked node is kept in currentNode, so later new records take their defaults
            // from the last node clicked.
            FilterParameter filter = CommonBusinessUtils.GetClickNodeFilter(e.NodeId, out currentNode, nodeAcctSys, nodeAcctOrg, nodeAcctPol);
            SetFieldVisiable(currentNode);
            ((ITreeListModel)this.Model).TreeViewFilterParameter = filter;
        }

        /// <summary>设置树节点点击后，对应列是否显示，构建传递的参数.</summary>
        /// <param name="currentNode">当前选择的树节点.</param>
        private void SetFieldVisiable(TreeNode currentNode)
        {
            dicFieldToHide = new Dictionary<string, int>();
            int r = 0;
            string gridKey = string.Empty;
            List<string> lstAllHideKey = new List<string>();

            List<ColumnField> lstColInfo = ListView.Model.FilterParameter.ColumnInfo;

            foreach (ColumnField colField in lstColInfo)
            {
                // Only the part before the first '.' is compared, in upper case, so sub-field
                // columns match the same key.
                gridKey = colField.Key.Split('.')[0].ToUpperInvariant();
                if (gridKey.Equals(strAcctgOrgId) || gridKey.Equals(strAcctgOrgName)
                    || gridKey.Equals(strAcctgSysId) || gridKey.Equals(strAcctgSysName)
                || gridKey.Equals(strAcctPolicyID) || gridKey.Equals(strAcctPolicyName))
                {
                    // Stores each column's index so it can be found again later; a column key seen
                    // twice would throw here.
                    dicFieldToHide.Add(gridKey, r);
                    lstAllHideKey.Add(gridKey);
                }
                r++;
            }

            // With no node chosen, every accounting column is shown again.
            if (currentNode == null)
            {
                foreach (string key in lstAllHideKey)
                {
                    lstColInfo[dicFieldToHide[key]].Visible = true;
                    // The refresh runs inside the loop, once for each column.
                    ListView.RefreshByFilter();
                }
                return;
            }

            switch (currentNode.xtype.ToUpperInvariant())
            {
                case "ACCOUNTSYSTEM":
                    foreach (string key in lstAllHideKey)
                    {
                        if (key.Equals(strAcctgSysId) || key.Equals(strAcctgSysName))
                        {
                            lstColInfo[dicFieldToHide[key]].Visible = false;
                        }
                        else
                        {
                            lstColInfo[dicFieldToHide[key]].Visible = true;
                        }
                    }

                    break;
                // For an organisation node only the policy columns stay visible; the system and
                // organisation columns are hidden.
                case "ACCOUNTORG":
                    foreach (string key in lstAllHideKey)
                    {
                        if (key.Equals(strAcctPolicyID) || key.Equals(strAcctPolicyName))
                        {
                            lstColInfo[dicFieldToHide[key]].Visible = true;
                        }
                        else
                        {
                            lstColInfo[dicFieldToHide[key]].Visible = false;
                        }
                    }

                    break;
                case "ACCOUNTPOL":
                    foreach (string key in lstAllHideKey)
                    {
                        if (key.Equals(strAcctgSysId) || key.Equals(strAcctgSysName) || key.Equals(strAcctgOrgId) || key.Equals(strAcctgOrgName)
                             || key.Equals(strAcctPolicyID) || key.Equals(strAcctPolicyName))
                        {
                            // For a policy node all six columns are hidden, since system,
                            // organisation and policy are all fixed.
                            lstColInfo[dicFieldToHide[key]].Visible = false;
                        }
                    }

                    break;

            }
            ListView.RefreshByFilter();
        }

        /// <summary>设置自定义参数.</summary>
        private void SetCustomParameter()
        {
            // "0" means "not chosen"; the edit form passes it unchanged to SetValue.
            var sAcctSysID = "0";
            var sAcctOrgID = "0";
            var sAcctPolID = "0";

            if (currentNode != null)
            {
                if (currentNode.xtype.Equals("AccountSystem", StringComparison.OrdinalIgnoreCase))
                {
                    // Node ids are '|'-separated, and the first part is the node's own id.
                    sAcctSysID = currentNode.id.Split(new char[] { '|' })[0];

                }
                else if (currentNode.xtype.Equals("AccountOrg", StringComparison.OrdinalIgnoreCase))
                {
                    // An organisation's parent in the tree is its accounting system.
                    sAcctSysID = currentNode.parentid;
                    sAcctOrgID = currentNode.id.Split(new char[] { '|' })[0];
                }
                else
                { //会计政策
                    // For a policy node, part 3 of the id is the accounting system and the parent
                    // is the organisation.
                    sAcctSysID = currentNode.id.Split(new char[] { '|' })[3];
                    sAcctOrgID = currentNode.parentid;
                    sAcctPolID = currentNode.id.Split(new char[] { '|' })[0];
                }
            }

            View.OpenParameter.SetCustomParameter("FAcctgSystemID", sAcctSysID);
            View.OpenParameter.SetCustomParameter("FAcctgOrgID", sAcctOrgID);
            View.OpenParameter.SetCustomParameter("FacctgPolID", sAcctPolID);
        }
        #endregion Method
    }
}
