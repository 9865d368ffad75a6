/*
 * Provision-rule list limited to accounting organizations the user is authorized for, and browsed
 * through an accounting system, organization and policy tree. The root tree request builds the
 * three node lists. A node click turns the clicked node into the list filter and remembers it.
 * Starting a new record from the toolbar passes that node's system, organization and policy ids to
 * the form being opened.
 */
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.HS.Business.PlugIn;
using IxbeNo.FIN.HS.Common.BusinessEntity;
using IxbeNo.FIN.HS.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.ProvisionPrepare
{
    [Description("计提规则设置列表插件")]
    [HotUpdate]
    public class ProvisionRuleSettingsList : AbstractListPlugIn
    {
        protected List<TreeNode> nodeAcctSys;
        protected List<TreeNode> nodeAcctOrg;
        protected List<TreeNode> nodeAcctPol;
        /// <summary>
        /// Null until a node is clicked; until then new records get "0" for all three ids.
        /// </summary>
        protected TreeNode currentNode;
 
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // 根据权限设置过滤条件，提取公共方法
            string strFilterString = BaseFunction.GetFilterForBillListByAuthOrgs(this.Context, Model, e, "FACCTGORGID", true, false, "CustOrgList");
            // The helper's string replaces the filter rather than being appended to it.
            e.FilterString = strFilterString;
        }

        public override List<TreeNode> GetTreeViewData(TreeNodeArgs e)
        {
            // An empty or "0" node id marks the root request; only then are the three lists
            // rebuilt, and the accounting systems are returned as the top level.
            if (string.IsNullOrEmpty(e.NodeId) || e.NodeId == "0")
            {
                CommonBusinessUtils.InitTreeNodeList(this.Context, out nodeAcctSys, out nodeAcctOrg, out nodeAcctPol, this.Model);
                return nodeAcctSys;
            }
            return base.GetTreeViewData(e);
        }

        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // Relies on the lists built by the root request, and also stores the clicked node for
            // later new-record prefills.
            FilterParameter parameter = CommonBusinessUtils.GetClickNodeFilter(e.NodeId, out currentNode, nodeAcctSys, nodeAcctOrg, nodeAcctPol);
            ((ITreeListModel)this.Model).TreeViewFilterParameter = parameter;
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBSPLITNEW":
                case "TBNEW":
                    SetCustomParameter();
                    break;
            }
        }

        private void SetCustomParameter()
        {
            string acctSys = "0";
            string acctOrg = "0";
            string acctPol = "0";
            if (currentNode != null)
            {
                // Node ids are '|'-separated with the record id first. An organization node takes
                // its system from the parent id. Any other node type falls to the policy case,
                // whose fourth id segment is the system and whose parent is the organization.
                if (currentNode.xtype.Equals("AccountSystem", StringComparison.OrdinalIgnoreCase))
                {
                    acctSys = currentNode.id.Split('|')[0];
                }
                else if (currentNode.xtype.Equals("AccountOrg", StringComparison.OrdinalIgnoreCase))
                {
                    acctSys = currentNode.parentid;
                    acctOrg = currentNode.id.Split('|')[0];
                }
                else
                {
                    acctSys = currentNode.id.Split('|')[3];
                    acctOrg = currentNode.parentid;
                    acctPol = currentNode.id.Split('|')[0];
                }
            }
            this.View.OpenParameter.SetCustomParameter("FAcctgSystemId", acctSys);
            this.View.OpenParameter.SetCustomParameter("FAcctgOrgId", acctOrg);
            this.View.OpenParameter.SetCustomParameter("FAcctgPolicId", acctPol);
        }
    }
}
