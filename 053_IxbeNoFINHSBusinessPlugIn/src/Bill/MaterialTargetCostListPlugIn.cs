/*
 * Builds the accounting-organization level of a tree that runs accounting system, then
 * organization, then policy, for the target-cost list. The base class supplies the three field
 * keys and the policy level. The override reads the system's main organizations and keeps only
 * those in the organization query's result. Each kept organization becomes a node whose children
 * come from GetAcntPolicyTreeNodeList.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Business.PlugIn.Abstract;
using IxbeNo.FIN.Core;

namespace IxbeNo.FIN.HS.Business.PlugIn.Bill
{
    #region 目标成本管理列表插件

    /// <summary>
    /// 物料目标成本查询列表插件
    /// </summary>
    [Description("物料目标成本列表插件")]
    public class MaterialTargetCostListPlugIn : AcctgSystemTreeListPlugIn
    {
        /// <summary>
        /// The three keys are passed to the base class. AcctgOrgFieldKey, used below as the node
        /// xtype, is read from that base class.
        /// </summary>
        public MaterialTargetCostListPlugIn() : base("FAcctgSystemId", "FAcctgOrgId", "FAcctgPolicyId")
        {
        }

        #region 构建业务核算组织节点列表
        /// <summary>
        /// 实现具体的业务逻辑，显示目标成本的核算组织树：FAcctgOrgId
        /// </summary>
        /// <param name="strAcntNodeId"></param>
        /// <returns></returns>
        protected override List<TreeNode> GetAcntOrgTreeNodeList(string strAcntNodeId)
        {
            var nodeList = new List<TreeNode>();

            // 查询会计体系的主核算组织
            QueryBuilderParemeter parameter = new QueryBuilderParemeter()
            {
                FormId = "Org_AccountSystem",
                SelectItems = SelectorItemInfo.CreateItems("FACCTSYSTEMID,FMAINORGID as FOrgID,FMAINORGID.FNumber as FNumber,FMAINORGID.FName as FName"),
                FilterClauseWihtKey = string.Format("FACCTSYSTEMID={0}", strAcntNodeId)
            };
            // strAcntNodeId is put straight into the filter and later parsed with Convert.ToInt64,
            // so it must be numeric text.
            DynamicObjectCollection mainOrgCol = QueryServiceHelper.GetDynamicObjectCollection(Context, parameter);
            // 没有主核算组织时直接返回
            if (ObjectUtils.IsNullOrEmpty(mainOrgCol))
            {
                // When there are no main organizations, an empty list is returned and TreeViewData
                // is left unchanged.
                return nodeList;
            }
            
            // 过滤出业务数据中创建的核算组织
            parameter = new QueryBuilderParemeter()
            {
                FormId = "ORG_Organizations",
                SelectItems = SelectorItemInfo.CreateItems("FORGID")
            };
            parameter.FilterClauseWihtKey = BaseFunction.GetAcctOrgFilterByAcctSysForCA(
                Context, this.View, Convert.ToInt64(strAcntNodeId));

            var tmpAcntOrgCol = QueryServiceHelper.GetDynamicObjectCollection(Context, parameter);
            // The filter built above, for this system and view, sets which organizations this list
            // holds. Any main organization not in it is skipped in the loop.
            var bizAcctOrgIdList = tmpAcntOrgCol.Select(o => o.GetValue<long>("FORGID")).ToList();
            foreach (var item in mainOrgCol)
            {
                var strOrgId = item["FOrgID"].ToString();
                if (!bizAcctOrgIdList.Contains(Convert.ToInt64(strOrgId)))
                {
                    continue;
                }
                TreeNode orgNode = new TreeNode();
                orgNode.parentid = strAcntNodeId;
                // The id joins organization and system, for example organization 100001 under
                // system 5 gives "100001|5". The same organization under another system therefore
                // gets a different id.
                orgNode.id = string.Format("{0}|{1}", strOrgId, strAcntNodeId);
                // The text shows the name first and then the number in brackets, for example
                // "HQ(01)".
                orgNode.text = string.Format("{1}({0})", item["FNumber"], item["FName"]);
                orgNode.xtype = AcctgOrgFieldKey;
                orgNode.cls = "leaf";
                // The policy children are built from the composite id, so the id must be set
                // before this call.
                orgNode.children = this.GetAcntPolicyTreeNodeList(orgNode.id);
                nodeList.Add(orgNode);
            }
            // The nodes are kept in TreeViewData as well as returned. An early return adds
            // nothing.
            TreeViewData.AddRange(nodeList);
            return nodeList;
        }
        #endregion
    }
    #endregion
}
