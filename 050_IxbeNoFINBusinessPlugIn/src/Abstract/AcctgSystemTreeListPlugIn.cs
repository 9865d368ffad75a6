/*
 * Builds a three-level tree (accounting systems, then the organizations under each system, then
 * the accounting policies in each organization's range) and turns a clicked node into a list
 * filter. A root request builds the whole tree at once: GetTreeNodeList calls
 * GetAcntOrgTreeNodeList for each system, which calls GetAcntPolicyTreeNodeList for each
 * organization, and every level appends its nodes to TreeViewData. TreeNodeClick looks the clicked
 * id up in TreeViewData, so the tree must already be built. GetClickNodeFilter picks a filter
 * builder by the node's xtype, which holds one of the three field keys. Node ids chain their
 * ancestors with '|', and the builders split them back apart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;

namespace IxbeNo.FIN.Business.PlugIn.Abstract
{
    /// <summary>
    /// 系统树（账簿）基础插件类
    /// </summary>
    public class AcctgSystemTreeListPlugIn : AbstractListPlugIn
    {
        /// <summary>
        /// 核算体系字段标志
        /// </summary>
        public string AcctgSystemFieldKey { get; set; }
        /// <summary>
        /// 核算组织字段标志
        /// </summary>
        public string AcctgOrgFieldKey { get; set; }
        /// <summary>
        /// 会计政策字段标志
        /// </summary>
        public string AcctgPolicyFieldKey { get; set; }
        /// <summary>
        /// 树形列表数据
        /// </summary>
        protected List<TreeNode> TreeViewData { get; private set; }
        /// <summary>
        /// 当前树形列表中光标所在节点
        /// </summary>
        protected TreeNode CurrTreeNode { get; private set; }

        /// <summary>
        /// 缺省构造方法
        /// </summary>
        public AcctgSystemTreeListPlugIn()
        {
            // Starts empty so GetCurrentNode can search it before any tree is built, in which case
            // it returns null.
            this.TreeViewData = new List<TreeNode>();

            // These defaults serve both as field names inside the filter text and as the xtype
            // markers on nodes, so they must match the field keys of the bound list.
            this.AcctgSystemFieldKey = "FAcctgSystemId";
            this.AcctgOrgFieldKey = "FAcctgOrgId";
            this.AcctgPolicyFieldKey = "FAcctgPolicyId";
        }

        /// <summary>
        /// 带前缀的构造方法
        /// </summary>
        /// <param name="acctgSystemKey">核算体系标识</param>
        /// <param name="acctgOrgKey">核算组织标识</param>
        /// <param name="acctgPolicyKey">会计政策标识</param>
        public AcctgSystemTreeListPlugIn(string acctgSystemKey, string acctgOrgKey, string acctgPolicyKey)
        {
            this.TreeViewData = new List<TreeNode>();

            // The three keys play the same roles as the defaults; if two keys are equal,
            // GetClickNodeFilter treats nodes of both levels as the earlier level.
            this.AcctgSystemFieldKey = acctgSystemKey;
            this.AcctgOrgFieldKey = acctgOrgKey;
            this.AcctgPolicyFieldKey = acctgPolicyKey;
        }

        /// <summary>
        /// 取得树形列表数据
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override List<TreeNode> GetTreeViewData(TreeNodeArgs e)
        {
            //如果双击的是最后一级节点，不调用取数方法
            if (!string.IsNullOrEmpty(e.NodeId) && !e.NodeId.Equals("0"))
            {
                // Any other node id goes to the base implementation; its subtree is already
                // present because GetTreeNodeList fills the children of every level eagerly.
                return base.GetTreeViewData(e);
            }
            
            // An empty id or "0" is the root request, which rebuilds the full tree from queries.
            return this.GetTreeNodeList();
        }

        /// <summary>
        /// 树形节点点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            //修改点击树型列表节点后的列表过滤条件，BOS原有实现由多选变为单选
            base.TreeNodeClick(e);
            // Resolves the clicked id against TreeViewData; an unknown id yields null, and
            // GetClickNodeFilter then returns an empty FilterParameter.
            this.CurrTreeNode = this.GetCurrentNode(e.NodeId);
            FilterParameter filterParameter = this.GetClickNodeFilter(this.CurrTreeNode);
            // 修改过滤条件返回值
            ((ITreeListModel)(object)this.Model).TreeViewFilterParameter = filterParameter;
        }

        /// <summary>
        /// 准备过滤条件，合并树集合节点与表头过滤条件
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            // Replaces FilterString with the result of
            // BaseFunction.GetFilterForBillListByAuthOrgs, passing the organization field key as
            // the field to filter on, together with the flags and list name shown; e itself is
            // passed in, so the helper can read the current arguments.
            e.FilterString = BaseFunction.GetFilterForBillListByAuthOrgs(
                                                                    this.Context,
                                                                    this.Model,
                                                                    e,
                                                                    AcctgOrgFieldKey,
                                                                    true, false, "CustOrgList");
        }

        /// <summary>
        /// 获取树集合
        /// </summary>
        /// <returns></returns>
        protected virtual List<TreeNode> GetTreeNodeList()
        {
            // The root-level list, returned empty when no accounting system exists.
            List<TreeNode> retNodeList = new List<TreeNode>();

            //1.1获取核算体系列表
           QueryBuilderParemeter builder = new QueryBuilderParemeter
            {
                FormId = "Org_AccountSystem",
                SelectItems = SelectorItemInfo.CreateItems("FACCTSYSTEMID,FNumber,FName")
            };
            // The query has no filter, so every Org_AccountSystem record becomes a top-level node.
            DynamicObjectCollection accountSystemCollection = QueryServiceHelper.GetDynamicObjectCollection(this.Context, builder);

            //如果账簿为空，直接返回空列表
            if (ObjectUtils.IsNullOrEmpty(accountSystemCollection))
            {
                return retNodeList;
            }

            // Each system node gets parentid "0", an id equal to the system id and text in the
            // form Name(Number), and its organization children are queried at once.
            TreeNode nextNode;
            //循环账簿列表
            foreach (DynamicObject objAcctSystem in accountSystemCollection)
            {
                //循环账簿列表创建树节点
                nextNode = new TreeNode
                {
                    parentid = "0",
                    id = objAcctSystem["FACCTSYSTEMID"].ToString(),
                    text = string.Format("{1}({0})", objAcctSystem["FNumber"], objAcctSystem["FName"]),
                    xtype = this.AcctgSystemFieldKey,
                    cls = "leaf",
                    children = this.GetAcntOrgTreeNodeList(objAcctSystem["FACCTSYSTEMID"].ToString())
                };
                retNodeList.Add(nextNode);
            }

            //将子节点List添加到TreeViewData，方便后面的逻辑调用
            this.TreeViewData.AddRange(retNodeList);

            // Nested calls added the organization and policy nodes to TreeViewData before this
            // level did, so the systems come last; lookups by id do not depend on that order.
            return retNodeList;
        }

        /// <summary>
        /// 取得账簿核算组织节点列表
        /// </summary>
        /// <param name="strAcntNodeId">账簿ID</param>
        /// <returns></returns>
        protected virtual List<TreeNode> GetAcntOrgTreeNodeList(string strAcntNodeId)
        {
            // Returned empty when the system id matches no record.
            List<TreeNode> retNodeList = new List<TreeNode>();

            //按账簿ID查询账簿信息
            QueryBuilderParemeter builder = new QueryBuilderParemeter
            {
                FormId = "Org_AccountSystem",
                SelectItems = SelectorItemInfo.CreateItems(
                                    "FACCTSYSTEMID,FMAINORGID as FOrgID,FMAINORGID.FNumber as FNumber,FMAINORGID.FName as FName"),

                FilterClauseWihtKey = string.Format("FACCTSYSTEMID={0}", strAcntNodeId)
            };
            // The system id is formatted straight into the filter clause, so it must be the
            // numeric id taken from the parent node.
            DynamicObjectCollection objAcctSystemCollection =
                                    QueryServiceHelper.GetDynamicObjectCollection(this.Context, builder);

            //如果账簿为空，直接返回空列表
            if (ObjectUtils.IsNullOrEmpty(objAcctSystemCollection))
            {
                return retNodeList;
            }

            string strOrgId;
            TreeNode nextNode;
            //循环账簿列表
            foreach (DynamicObject objAcctSystem in objAcctSystemCollection)
            {
                // An organization node id pairs the organization with its system, for example org
                // 1 under system 100 gives "1|100"; the same string becomes the parentid of that
                // organization's policy nodes.
                strOrgId = objAcctSystem["FOrgID"].ToString();

                //循环账簿列表创建树节点
                nextNode = new TreeNode
                {
                    parentid = strAcntNodeId,
                    id = string.Format("{0}|{1}", strOrgId, strAcntNodeId),
                    text = string.Format("{1}({0})", objAcctSystem["FNumber"], objAcctSystem["FName"]),
                    xtype = this.AcctgOrgFieldKey,
                    cls = "leaf",
                    children = this.GetAcntPolicyTreeNodeList(string.Format("{0}|{1}", strOrgId, strAcntNodeId))
                };

                retNodeList.Add(nextNode);
            }

            //将子节点List添加到TreeViewData，方便后面的逻辑调用
            this.TreeViewData.AddRange(retNodeList);

            return retNodeList;
        }

        /// <summary>
        /// 取得会计政策节点列表
        /// </summary>
        /// <param name="parentNodeId">父节点标识</param>
        /// <returns></returns>
        protected virtual List<TreeNode> GetAcntPolicyTreeNodeList(string parentNodeId)
        {
            List<TreeNode> retNodeList = new List<TreeNode>();

            // For parentNodeId "1|100", ids[0] is the organization "1" and ids[1] is the system
            // "100"; ids[1] must parse as a long for Convert.ToInt64.
            string[] ids = parentNodeId.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);

            //按账簿内核算范围
            string strFilter = BaseFunction.GetAcctPolicyFilterByAcctRange(this.Context, Convert.ToInt64(ids[1]), ids[0], true);

            //按账簿内核算范围查询账簿信息
            QueryBuilderParemeter builder = new QueryBuilderParemeter
            {
                FormId = "BD_ACCTPOLICY",
                SelectItems = SelectorItemInfo.CreateItems("FACCTPOLICYID,FNumber,FName"),
                FilterClauseWihtKey = strFilter
            };
            // Loads the BD_ACCTPOLICY records allowed by the range filter for this organization
            // within this system.
            DynamicObjectCollection objAcctSystemCollection =
                                    QueryServiceHelper.GetDynamicObjectCollection(this.Context, builder);

            //如果账簿为空，直接返回空列表
            if (ObjectUtils.IsNullOrEmpty(objAcctSystemCollection))
            {
                return retNodeList;
            }

            string strPolicyId;
            TreeNode nextNode;
            //循环账簿列表
            foreach (DynamicObject objAcctSystem in objAcctSystemCollection)
            {
                // A policy node id prepends the policy to its parent id, for example policy 5
                // gives "5|1|100"; these nodes get no children, so the tree stops at this level.
                strPolicyId = objAcctSystem["FACCTPOLICYID"].ToString();

                //循环账簿列表创建树节点
                nextNode = new TreeNode
                {
                    parentid = parentNodeId,
                    id = string.Format("{0}|{1}", strPolicyId, parentNodeId),
                    text = string.Format("{1}({0})", objAcctSystem["FNumber"], objAcctSystem["FName"]),
                    xtype = this.AcctgPolicyFieldKey,
                    cls = "leaf"
                };

                retNodeList.Add(nextNode);
            }

            //将子节点List添加到TreeViewData，方便后面的逻辑调用
            this.TreeViewData.AddRange(retNodeList);

            return retNodeList;
        }

        /// <summary>
        /// 获取点击树形节点列表树形
        /// </summary>
        /// <param name="currentNode"></param>
        /// <returns></returns>
        protected virtual FilterParameter GetClickNodeFilter(TreeNode currentNode)
        {
            // Returned as is, with neither dictionary set, when there is no node or its id is
            // blank, for example when GetCurrentNode found nothing.
            FilterParameter filterParameter = new FilterParameter();
            if (ObjectUtils.IsNullOrEmpty(currentNode) || ObjectUtils.IsNullOrEmptyOrWhiteSpace(currentNode.id))
            {
                return filterParameter;
            }
            // This object is kept only for an xtype that matches none of the three keys; any match
            // below replaces it with a new object from the level builder.
            filterParameter.QuickFilter = new Dictionary<string, object>();
            filterParameter.SelectedGroupIds = new Dictionary<string, object>();
            // The xtype comparison ignores case, and the first key that matches wins.
            if (currentNode.xtype.EqualsIgnoreCase(this.AcctgSystemFieldKey))
            {
                filterParameter = this.GetAcctgsystemNodeFilter(currentNode);
            }
            else if (currentNode.xtype.EqualsIgnoreCase(this.AcctgOrgFieldKey))
            {
                filterParameter = this.GetAcctgOrgNodeFilter(currentNode);
            }
            else if (currentNode.xtype.EqualsIgnoreCase(this.AcctgPolicyFieldKey))
            {
                filterParameter = this.GetAcctgPolicyNodeFilter(currentNode);
            }
            return filterParameter;
        }

        /// <summary>
        /// 处理节点点击事件
        /// 取得账簿下树节点方法
        /// </summary>
        /// <param name="currentNode">当前节点</param>
        /// <returns></returns>
        protected virtual FilterParameter GetAcctgsystemNodeFilter(TreeNode currentNode)
        {
            //解析节点信息
            string strAcctSystemId = currentNode.id.Split('|')[0];

            //创建过滤条件
            FilterParameter filterParameter = new FilterParameter();
            // Records the node as the selected group, keyed by its id with the field key as value,
            // then narrows the list to that system; with the default keys, id 100 gives
            // FAcctgSystemId = 100.
            filterParameter.SelectedGroupIds.Add(strAcctSystemId, this.AcctgSystemFieldKey);
            //追加账簿字段过滤条件
            filterParameter.AppendQueryFilter(string.Format("  {0} = {1} ", this.AcctgSystemFieldKey, strAcctSystemId));
            return filterParameter;
        }

        /// <summary>
        /// 处理节点点击事件
        /// 取得核算组织下节点方法
        /// </summary>
        /// <param name="currentNode">当前节点</param>
        /// <returns></returns>
        protected virtual FilterParameter GetAcctgOrgNodeFilter(TreeNode currentNode)
        {
            //解析节点信息
            string strAcctgOrgId = currentNode.id.Split('|')[0];

            //创建过滤条件
            FilterParameter filterParameter = new FilterParameter();
            // For node "1|100" the organization is "1" and the system comes from parentid "100",
            // which with the default keys gives FAcctgSystemId = 100 And FAcctgOrgId = 1.
            filterParameter.SelectedGroupIds.Add(strAcctgOrgId, this.AcctgOrgFieldKey);
            //按当前节点的账簿和核算组织过滤
            filterParameter.AppendQueryFilter(string.Format(" {0} = {1} And {2} = {3} ",
                                                            this.AcctgSystemFieldKey,
                                                            currentNode.parentid,
                                                            this.AcctgOrgFieldKey,
                                                            strAcctgOrgId));
            return filterParameter;
        }

        /// <summary>
        /// 处理节点点击事件
        /// 取得会计政策下节点方法
        /// </summary>
        /// <param name="currentNode">当前节点</param>
        /// <returns></returns>
        protected virtual FilterParameter GetAcctgPolicyNodeFilter(TreeNode currentNode)
        {
            //解析节点信息
            string strAcctgPolicyId = currentNode.id.Split('|')[0];

            //创建过滤条件
            FilterParameter filterParameter = new FilterParameter();

            //会计政策的父节点是核算组织节点，从父节点获得当前账簿和核算组织
            TreeNode parentNode = this.GetCurrentNode(currentNode.parentid);
            // Requires the parent organization node to be in TreeViewData; for policy node
            // "5|1|100" with parentid "1|100", the organization is "1" and parentNode.parentid
            // "100" is the system.
            string strAcctgOrgId = parentNode.id.Split('|')[0];

            // With the default keys the resulting filter is FAcctgSystemId = 100 AND FAcctgOrgId =
            // 1 AND FAcctgPolicyId = 5.
            filterParameter.SelectedGroupIds.Add(strAcctgPolicyId, this.AcctgPolicyFieldKey);
            //按账簿、核算组织和会计政策过滤
            filterParameter.AppendQueryFilter(string.Format(" {0} = {1} AND {2} = {3} AND {4} = {5} ",
                                                            this.AcctgSystemFieldKey, parentNode.parentid,          //账簿
                                                            this.AcctgOrgFieldKey, strAcctgOrgId,                   //组织
                                                            this.AcctgPolicyFieldKey, strAcctgPolicyId));           //会计政策
            return filterParameter;
        }

        /// <summary>
        /// 依据指定的节点标志取得树形列表节点信息
        /// </summary>
        /// <param name="strNodeId">节点标志</param>
        /// <returns></returns>
        protected TreeNode GetCurrentNode(string strNodeId)
        {
            // Exact, case-sensitive id match that returns the first node found, or null when there
            // is none.
            return this.TreeViewData.Where(o => o.id.Equals(strNodeId)).FirstOrDefault();
        }
    }
}
