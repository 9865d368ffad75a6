/*
 * Drives the list of accounting-range definitions shown beside a tree of accounting systems,
 * organisations and policies. GetTreeViewData loads the three node lists once, for the root
 * request, and TreeNodeClick later looks the clicked node up in those lists, keeps it in
 * currentNode and sets which columns are visible. The New buttons read currentNode to pass the
 * chosen system, organisation and policy to the new form. The Delete button is cancelled when a
 * selected range is already used by valuation-method or initial-calculation data. Rows are also
 * limited to the organisations the user is authorised for.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.Business.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.FIN.ServiceHelper;
using IxbeNo.FIN.HS.Common.BusinessEntity;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 核算范围定义列表插件
    /// </summary>
    [Description("核算范围定义列表插件")]
    public class AcctgRangeList : AbstractListPlugIn
    {
        /// <summary>
        /// Upper-case field keys that InitFieldToHideDic and the SetVisiableWhen methods compare
        /// against; they only match because column keys are upper-cased before comparing.
        /// </summary>
        string strAcctgSysId = "FACCTGSYSTEMID";
        string strAcctgSysName = "FACCTGSYSTEMNAME";
        string strAcctgOrgId = "FACCTGORGID";
        string strAcctgOrgName = "FACCTGORGNAME";
        string strAcctPolicyID = "FACCTPOLICYID";
        string strAcctPolicyName = "FACCTPOLICYNAME";
        /// <summary>
        /// 核算体系结点
        /// </summary>
        List<TreeNode> nodeAcctSys = null;
        /// <summary>
        /// 核算组织结点
        /// </summary>
        List<TreeNode> nodeAcctOrg = null;
        /// <summary>
        /// 会计政策结点
        /// </summary>
        List<TreeNode> nodeAcctPol = null;
        /// <summary>
        /// 当前选中树形节点
        /// </summary>
        TreeNode currentNode = null;
        /// <summary>
        /// 重载菜单事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // Both New buttons go through SetCustomParameter. Delete is cancelled, with a message,
            // as soon as CheckData finds usage.
            base.BarItemClick(e);
            switch (e.BarItemKey.ToLowerInvariant())
            {
                case "tbsplitnew":      // 新增(下拉)
                case "tbnew":           // 新增
                    this.SetCustomParameter();
                    break;
                case "tbdelete":        // 删除
                    if (this.CheckData())
                    {
                        e.Cancel = true;
                        View.ShowMessage(ResManager.LoadKDString("该核算范围已有业务发生不允许删除！", "003043000000382", SubSystemType.FIN));
                    }
                    break;
            }
        }
        /// <summary> 
        /// 得到分组的数据 注意行情是个数组 
        /// </summary> 
        /// <param name="treeNodeArgs">返回参数包括 父节点数据，原本的过滤条件等</param> 
        /// <returns></returns>
        public override List<TreeNode> GetTreeViewData(TreeNodeArgs treeNodeArgs)
        {
            base.GetTreeViewData(treeNodeArgs);
            // Only the root request, with an empty id or "0", rebuilds the three node lists. Child
            // requests return null, so the whole tree comes from the system nodes returned here.
            if (string.IsNullOrEmpty(treeNodeArgs.NodeId) || treeNodeArgs.NodeId == "0")
            {
                CommonBusinessUtils.InitTreeNodeList(Context, out nodeAcctSys, out nodeAcctOrg, out nodeAcctPol, this.Model);
                return nodeAcctSys;
            }
            return null;
        }
        /// <summary>
        /// 改写分组点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            // Resolves the clicked id against the cached node lists, which GetTreeViewData must
            // have filled first. It also sets currentNode, which SetCustomParameter later reads.
            FilterParameter clickNodeParam = CommonBusinessUtils.GetClickNodeFilter(e.NodeId, out currentNode
               , nodeAcctSys, nodeAcctOrg, nodeAcctPol);
            // The column visibility is set before the tree filter is assigned.
            SetFieldVisiable(currentNode);
            ((ITreeListModel)this.Model).TreeViewFilterParameter = clickNodeParam;
        }

        /// <summary>
        /// 准备过滤条件事件
        /// </summary>
        /// <param name="e"></param>
        public override void PrepareFilterParameter(FilterArgs e)
        {
            base.PrepareFilterParameter(e);
            // Replaces any incoming filter string with one built on FACCTGORGID from the user's
            // authorised organisations.
            string strFilter = BaseFunction.GetFilterForBillListByAuthOrgs(this.Context, this.Model, e, "FACCTGORGID", true, false, "CustOrgList");
            e.FilterString = strFilter;
        }
        #region 私有方法
        /// <summary>
        /// 控制字段可见性
        /// </summary>
        /// <param name="currentNode">当前结点</param>
        private void SetFieldVisiable(TreeNode currentNode)
        {
            // Maps each watched upper-case field key to its index in the column list, so the
            // visibility methods can reach the column directly.
            Dictionary<string, int> dicFieldToHide = new Dictionary<string, int>();   //要隐藏的控件
            List<ColumnField> lstColumnField = this.ListView.Model.FilterParameter.ColumnInfo;
            this.InitFieldToHideDic(lstColumnField, dicFieldToHide);

            // With no node (the root), every watched column is shown. SetVisiableWhenParentNode
            // refreshes the view itself, so the refresh at the end is skipped.
            if (currentNode == null)           //根结点
            {
                SetVisiableWhenParentNode(lstColumnField, dicFieldToHide);
                return;
            }
            switch (currentNode.xtype.ToUpperInvariant())
            {
                case "ACCOUNTSYSTEM":   //当选中的是核算体系
                    SetVisiableWhenAcctSysNode(lstColumnField, dicFieldToHide);
                    break;
                case "ACCOUNTORG"://当选中的是核算组织
                    SetVisiableWhenAcctOrgNode(lstColumnField, dicFieldToHide);
                    break;
                case "ACCOUNTPOL"://当选中的是会计政策
                    SetVisiableWhenAcctPolNode(lstColumnField, dicFieldToHide);
                    break;
                // An unrecognised node type leaves visibility unchanged, but the list is still
                // refreshed below.
                default:
                    break;
            }
            this.ListView.RefreshByFilter();   //刷新字段可见性
        }
        /// <summary>
        /// 选中会计政策，需要隐藏的字段
        /// </summary>
        /// <param name="lstColumnField"></param>
        /// <param name="dicFieldToHide"></param>
        private void SetVisiableWhenAcctPolNode(List<ColumnField> lstColumnField, Dictionary<string, int> dicFieldToHide)
        {
            // The dictionary only ever holds the six watched keys, so this test matches each entry
            // and every watched column is hidden for a policy node.
            foreach (string strKey in dicFieldToHide.Keys)
            {
                if (strKey.Equals(strAcctgSysId)
                    || strKey.Equals(strAcctgSysName)
                    || strKey.Equals(strAcctgOrgId)
                    || strKey.Equals(strAcctgOrgName)
                    || strKey.Equals(strAcctPolicyID)
                    || strKey.Equals(strAcctPolicyName))
                {
                    lstColumnField[dicFieldToHide[strKey]].Visible = false;
                }
            }
        }
        /// <summary>
        /// 选中核算组织，需要隐藏的字段
        /// </summary>
        /// <param name="lstColumnField"></param>
        /// <param name="dicFieldToHide"></param>
        private void SetVisiableWhenAcctOrgNode(List<ColumnField> lstColumnField, Dictionary<string, int> dicFieldToHide)
        {
            foreach (string strKey in dicFieldToHide.Keys)
            {
                // For an organisation node the system and organisation columns are hidden, and the
                // policy columns stay visible.
                if (strKey.Equals(strAcctPolicyID) || strKey.Equals(strAcctPolicyName))
                {
                    lstColumnField[dicFieldToHide[strKey]].Visible = true;
                }
                else
                {
                    lstColumnField[dicFieldToHide[strKey]].Visible = false;
                }
            }
        }
        /// <summary>
        /// 选中核算体系，需要隐藏的字段
        /// </summary>
        /// <param name="lstColumnField"></param>
        /// <param name="dicFieldToHide"></param>
        private void SetVisiableWhenAcctSysNode(List<ColumnField> lstColumnField, Dictionary<string, int> dicFieldToHide)
        {
            foreach (string strKey in dicFieldToHide.Keys)
            {
                // For a system node only the system columns are hidden; the organisation and
                // policy columns are shown.
                if (strKey.Equals(strAcctgSysId) || strKey.Equals(strAcctgSysName))
                {
                    lstColumnField[dicFieldToHide[strKey]].Visible = false;
                }
                else
                {
                    lstColumnField[dicFieldToHide[strKey]].Visible = true;
                }
            }
        }
        /// <summary>
        /// 根结点，需要隐藏的字段
        /// </summary>
        /// <param name="lstColumnField"></param>
        /// <param name="dicFieldToHide"></param>
        private void SetVisiableWhenParentNode(List<ColumnField> lstColumnField, Dictionary<string, int> dicFieldToHide)
        {
            foreach (string strKey in dicFieldToHide.Keys)
            {
                lstColumnField[dicFieldToHide[strKey]].Visible = true;
            }
            this.ListView.RefreshByFilter();   //刷新字段可见性
        }
        /// <summary>
        /// 初始化隐藏字段，并赋值(W,名称)
        /// </summary>
        /// <param name="lstColumnField"></param>
        /// <param name="dicFieldToHide"></param>
        private void InitFieldToHideDic(List<ColumnField> lstColumnField, Dictionary<string, int> dicFieldToHide)
        {
            String strFieldId = string.Empty;            //列的ID，用于判断是否为要隐藏（锁定）的列
            int iPos = 0;                                //列的位置
            foreach (ColumnField cf in lstColumnField)     //将需要锁定（隐藏）以及列的位置保存到dicFieldToHide中      
            {
                // Only the part before the first '.' is compared, upper-cased. For example, a key
                // "FAcctgOrgId.FNumber" is recorded as "FACCTGORGID".
                strFieldId = cf.Key.Split('.')[0].ToUpperInvariant();
                if (strFieldId.Equals(strAcctgOrgId)
                    || strFieldId.Equals(strAcctgOrgName)
                    || strFieldId.Equals(strAcctgSysId)
                    || strFieldId.Equals(strAcctgSysName)
                    || strFieldId.Equals(strAcctPolicyID)
                    || strFieldId.Equals(strAcctPolicyName))
                {
                    // Dictionary.Add throws on a repeated key, so the column list is expected to
                    // hold at most one column per watched prefix.
                    dicFieldToHide.Add(strFieldId, iPos);
                }
                iPos++;
            }
        }
        /// <summary>
        /// 新增前设置默认值核算体系、核算组织、会计政策
        /// </summary>
        void SetCustomParameter()
        {
            // These locals hide the same-named fields, and "0" is what the new form receives for
            // any level that the selected node does not fix.
            String strAcctgSysId = "0";
            String strAcctgOrgId = "0";
            String strAcctgPolicyId = "0";
            if (currentNode != null)
            {
                if (currentNode.xtype.Equals("AccountSystem", StringComparison.OrdinalIgnoreCase))
                {
                    // Node ids are '|'-separated, and element 0 is the node's own id.
                    strAcctgSysId = currentNode.id.Split('|')[0];
                }
                //核算组织能确定核算体系为父结点
                else if (currentNode.xtype.Equals("AccountOrg", StringComparison.OrdinalIgnoreCase))
                {
                    // The parent of an organisation node is its accounting system, so parentid
                    // supplies the system id.
                    strAcctgSysId = currentNode.parentid;
                    strAcctgOrgId = currentNode.id.Split('|')[0];
                }
                //会计政策能确定核算体系为父结点的父结点，核算组织为父结点
                else
                {
                    // Any node type other than system or organisation ends up here. The code
                    // expects an id with at least four '|' parts, where part 3 is the system, and
                    // a parentid that is the organisation.
                    strAcctgSysId = currentNode.id.Split('|')[3];
                    strAcctgOrgId = currentNode.parentid;
                    strAcctgPolicyId = currentNode.id.Split('|')[0];
                }
            }
            // Parameters go onto this view's OpenParameter before the base New action opens the
            // edit form.
            this.View.OpenParameter.SetCustomParameter("FAcctgSystemID", strAcctgSysId);
            this.View.OpenParameter.SetCustomParameter("FAcctgOrgID", strAcctgOrgId);
            this.View.OpenParameter.SetCustomParameter("FacctgPolID", strAcctgPolicyId);
        }
        /// <summary>
        /// 检查是否可以删除。该核算范围已有业务发生则不允许删除，返回true
        /// </summary>
        /// <returns></returns>
        bool CheckData()
        {
            // Returns true as soon as one selected range is in use. With no selection it returns
            // false, so Delete goes ahead.
            bool _reValue = false;
            if (ListView.SelectedRowsInfo == null || ListView.SelectedRowsInfo.Count == 0)
            {
                return _reValue;
            }
            foreach (var selectedRow in ListView.SelectedRowsInfo)
            {
                //获取选中行的主键ID
                string rowkeyValue = selectedRow.PrimaryKeyValue;
                //核算范围ID
                QueryBuilderParemeter paremeter = new QueryBuilderParemeter()
                {
                    FormId = "HS_VALUATIONMETHOD",
                    SelectItems = SelectorItemInfo.CreateItems("FACCTGRANGEID"),
                    FilterClauseWihtKey = string.Format(" FACCTGRANGEID=@FACCTGRANGEID")
                };
                List<SqlParam> listPara = new List<Kingdee.BOS.SqlParam>();
                // The same parameter list is reused for both queries, since each filters only on
                // FACCTGRANGEID.
                listPara.Add(new SqlParam("@FACCTGRANGEID", System.Data.DbType.Int64, rowkeyValue));

                // First check: any valuation-method record that references this range.
                DynamicObjectCollection dyRe = QueryServiceHelper.GetDynamicObjectCollection(Context, paremeter, listPara);
                if (dyRe != null && dyRe.Count > 0)
                {
                    _reValue = true;
                }
                else
                {
                    // Second check, made only when no valuation method refers to the range: any
                    // initial-calculation record that references it.
                    paremeter = new QueryBuilderParemeter()
                    {
                        FormId = "HS_INITCALCULATE",
                        SelectItems = SelectorItemInfo.CreateItems("FMATERIALID"),
                        FilterClauseWihtKey = "FACCTGRANGEID=@FACCTGRANGEID"
                    };
                    DynamicObjectCollection dyShape = QueryServiceHelper.GetDynamicObjectCollection(Context, paremeter, listPara);
                    if (dyShape != null && dyShape.Count > 0)
                    {
                        _reValue = true;
                    }
                }
                if (_reValue)
                {
                    // Stops at the first range that is in use; the remaining selected rows are not
                    // queried.
                    break;
                }
            }

            return _reValue;
        }
        #endregion
    }
}
