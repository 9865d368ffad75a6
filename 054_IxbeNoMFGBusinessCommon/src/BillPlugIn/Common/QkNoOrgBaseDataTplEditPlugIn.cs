/*
 * Drives a form whose left tree lists the records of the bill's business object while the right
 * side edits whichever record is picked. OnInitialize reads three custom open parameters, builds
 * the tree and, in view status, opens the first record or switches to add-new when there are none.
 * BeforeBindData rebuilds the tree, binds it and shows or hides its panel. A single or double
 * click, chosen by LoadDataWhenDblNodeClick, reaches LoadMaterDataForm, which rewrites the open
 * key and status and refreshes; unsaved edits first raise a save prompt.
 */
using System;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.SqlBuilder;
using IxbeNo.MFG.ServiceHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.Bill;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn.Common
{
    /// <summary>
    /// 快速维护非组织控制型基础资料维护插件
    /// </summary>
    [Description("快速维护非组织控制型基础资料维护插件")]
    public class QkNoOrgBaseDataTplEditPlugIn : AbstractMFGBillPlugIn
    {
        #region 参数设置
        /// <summary>
        /// The custom-parameter keys below are read once in OnInitialize.
        /// </summary>
        public const string CST_PARAM_ShowFirstPanel = "ShowFirstPanel";//是否显示左边树区域
        public bool ShowFirstPanel { get; set; }

        /// <summary>
        /// 初始化加载节点时加载数据
        /// </summary>
        public const string CST_PARAM_LoadDataWhenDblNodeClick = "LoadDataWhenDblNodeClick";
        /// <summary>
        /// When true, records load on double click and a single click only selects the node.
        /// </summary>
        public bool LoadDataWhenDblNodeClick { get; set; }

        //基础资料过滤
        public const string CST_PARAM_MasterDataFilter = "MasterDataFilter";
        /// <summary>
        /// An extra filter ANDed with CurrentUserOrgs in the tree query; an empty value leaves only
        /// the organization condition.
        /// </summary>
        public string MasterDataFilter { get; private set; }

        //控件
        public const string CST_Control_SplitContainer = "FSpliteContainer";
        public const string CST_Control_TreeView = "FTreeView";
        /// <summary>
        /// 顶层节点
        /// </summary>
        public TreeNode TopNode { get; private set; }
        /// <summary>
        /// 当前用户具有权限的业务操作组织
        /// </summary>
        public virtual string CurrentUserOrgs { get; private set; }
        #endregion
        /// <summary>
        /// 当前选中节点
        /// </summary>
        protected string CurSelNodeId { get; private set; }
        #region 基础插件
        /// <summary>
        /// 插件初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // A missing parameter converts to false, or to an empty string for the filter.
            ShowFirstPanel = Convert.ToBoolean(e.Paramter.GetCustomParameter(CST_PARAM_ShowFirstPanel));
            LoadDataWhenDblNodeClick = Convert.ToBoolean(e.Paramter.GetCustomParameter(CST_PARAM_LoadDataWhenDblNodeClick));
            MasterDataFilter = Convert.ToString(e.Paramter.GetCustomParameter(CST_PARAM_MasterDataFilter));
            // TopNode is needed below, so the tree is built here before the status check.
            GetTreeDataSource();
            // Statuses are compared by their string forms.
            if (Convert.ToString(View.OpenParameter.Status) == OperationStatus.VIEW.ToString())
            {
                //取第一个有效的ID进行跳转
                if (ObjectUtils.IsNullOrEmpty(TopNode.children.FirstOrDefault()))
                {
                    // With no records to show, the form opens blank for adding a new one.
                    View.OpenParameter.Status = OperationStatus.ADDNEW;
                }
                else if (ObjectUtils.IsNullOrEmpty(View.OpenParameter.PkValue) || Convert.ToInt64(View.OpenParameter.PkValue) == 0)
                {
                    // A key passed in by the caller is kept; only a missing key or a key of 0 is
                    // replaced by the first tree record's id.
                    View.OpenParameter.PkValue = TopNode.children.FirstOrDefault().id;
                }
            }

        }

        /// <summary>
        /// 界面创建的第一阶段中，界面OnLoad之前执行，只有首次加载才会执行此事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(System.EventArgs e)
        {
            base.BeforeBindData(e);
            #region 控制显示分割第一区域的面板

            View.GetControl<SplitContainer>(CST_Control_SplitContainer).HideFirstPanel(!ShowFirstPanel);

            #endregion

            #region 加载左侧Tree数据
            // The tree is built again, replacing TopNode, so the bound root reflects the data at
            // bind time.
            GetTreeDataSource();

            View.GetControl<TreeView>(CST_Control_TreeView).SetRootNode(TopNode);

            #endregion
        }

        /// <summary>
        /// 节点点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            // The target node is kept in a field because the prompt's callback runs later and
            // needs it.
            this.CurSelNodeId = e.NodeId;
            if (View.Model.DataChanged)
            {
                // Cancelling the click keeps the current record loaded while the user answers the
                // prompt.
                e.Cancel = true;
                View.ShowMessage(ResManager.LoadKDString("内容已经修改，是否保存？", "015065000002537", SubSystemType.MFG), MessageBoxOptions.YesNo, delegate(MessageBoxResult result)
                {
                    if (result == MessageBoxResult.Yes)
                    {
                        // Saving goes through the toolbar's tbSave item, so the normal save
                        // operation and its checks run.
                        if (View as IDynamicFormViewService != null)
                        {
                            (View as IDynamicFormViewService).MainBarItemClick("tbSave");
                        }
                        // A failed save leaves the form modified, so the current record and its
                        // edits stay.
                        if (View.Model.DataChanged)
                        {
                            return;
                        }
                    }
                    else
                    {
                        // Answering No clears the changed flag so the load below is not blocked
                        // and the edits are dropped.
                        View.Model.DataChanged = false;
                    }
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.CurSelNodeId))
                    {
                        TreeView tree = View.GetControl<TreeView>(CST_Control_TreeView);
                        // The tree is reselected by hand because the original click was cancelled.
                        tree.Select(this.CurSelNodeId);

                        // The root node carries no record, so nothing is loaded and the stored
                        // selection is cleared.
                        if (this.CurSelNodeId == "-999")
                        {
                            this.CurSelNodeId = null;
                            return;
                        }
                        else
                        {
                            LoadMaterDataForm(this.CurSelNodeId);
                        }
                    }
                });
                return;
            }
            #region 加载界面
            // In double-click mode a single click does nothing more.
            if (LoadDataWhenDblNodeClick)
            {
                return;
            }

            var pkVal = e.NodeId;
            if (e.NodeId == "-999")
            {
                // The root node has no record, so no load happens.
                pkVal = null; return;
            }
            else
            {
                LoadMaterDataForm(pkVal);
            }

            #endregion
        }

        /// <summary>
        /// 节点双击事件
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeDoubleClick(TreeNodeArgs e)
        {
            #region 界面根据主键，组织加载相关物料数据

            // This handler only acts in double-click mode, mirroring the check in TreeNodeClick.
            if (!LoadDataWhenDblNodeClick)
            {
                return;
            }

            var pkVal = e.NodeId;
            if (e.NodeId == "-999")
            {
                pkVal = null; return;
            }
            else
            {
                LoadMaterDataForm(pkVal);
            }

            #endregion
        }
        #endregion

        #region Private virtual Method

        /// <summary>
        /// 获取树型数据
        /// </summary>
        /// <returns></returns>
        protected virtual TreeNode GetTreeDataSource()
        {
            // The sentinel id "-999" marks the root; the click handlers test for it and skip
            // loading.
            TreeNode rootNode = new TreeNode()
            {
                id = "-999",
                text = this.View.BillBusinessInfo.GetForm().Name
            };

            TopNode = rootNode;

            // Filter example: a MasterDataFilter of "A=1" with orgs " FUSEORGID IN (1) " gives
            // "A=1 AND  FUSEORGID IN (1) ". If MasterDataFilter is empty, CurrentUserOrgs is used
            // as is.
            DynamicObjectCollection dynObjColls = MFGServiceHelper.GetDynamicObjectCollection(this.Context,
                new QueryBuilderParemeter()
                {
                    BusinessInfo = View.BusinessInfo,
                    FilterClauseWihtKey = ObjectUtils.IsNullOrEmptyOrWhiteSpace(MasterDataFilter) ? CurrentUserOrgs : MasterDataFilter + (ObjectUtils.IsNullOrEmptyOrWhiteSpace(CurrentUserOrgs) ? "" : " AND " + CurrentUserOrgs),
                    SelectItems = SelectorItemInfo.CreateItems(View.BusinessInfo.GetForm().PkFieldName, View.BusinessInfo.GetForm().NumberFieldKey
                        , View.BusinessInfo.GetForm().NameFieldKey)
                }, null);

            foreach (DynamicObject dyn in dynObjColls)
            {
                var node = new TreeNode();
                // Each node id is the record's primary key as a string, which the click handlers
                // pass to LoadMaterDataForm.
                node.id = Convert.ToString(dyn[View.BusinessInfo.GetForm().PkFieldName]);
                node.parentid = rootNode.id;
                // The node text reads "number - name", for example "M001 - Bolt".
                node.text = String.Format("{0} - {1}", dyn[View.BusinessInfo.GetForm().NumberFieldKey], dyn[View.BusinessInfo.GetForm().NameFieldKey]);
                rootNode.children.Add(node);
            }

            return rootNode;
        }

        /// <summary>
        /// 加载左侧表单
        /// </summary>
        /// <param name="pk"></param>
        protected virtual void LoadMaterDataForm(object pk)
        {
            // A null key switches to add-new and any other key to edit. Node ids arrive here as
            // strings.
            var dynamicFormView = View;
            (dynamicFormView.OpenParameter as BillOpenParameter).PkValue = Convert.ToString(pk);
            (dynamicFormView.OpenParameter as BillOpenParameter).Status = (pk == null ? OperationStatus.ADDNEW : OperationStatus.EDIT);
            // The parent view's status is set to match, so both views agree on the mode.
            dynamicFormView.ParentFormView.OpenParameter.Status = (dynamicFormView.OpenParameter as BillOpenParameter).Status;
            dynamicFormView.Refresh();
            // The refreshed view's changes are sent to the client so the new record appears.
            View.SendDynamicFormAction(dynamicFormView);
        }

        /// <summary>
        /// 设置标题[新增，修改，查看]+表单标题
        /// </summary>
        /// <param name="OperationTilte"></param>
        protected void SetFormTitle(LocaleValue OperationTilte)
        {
            JSONObject jo = new JSONObject();
            // The title is the layout caption followed by the operation text joined with " - ",
            // for example "Material - Modify".
            var localCaption = ((Appearance)View.LayoutInfo.GetFormAppearance()).Caption;
            LocaleValue FinalFormCaption = new LocaleValue();
            FinalFormCaption.Merger(localCaption, "", true);
            FinalFormCaption.Merger(OperationTilte, " - ", true);
            View.SetFormTitle(FinalFormCaption);
        }
        #endregion
    }
}
