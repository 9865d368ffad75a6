/*
 * Shows a bill form in a split layout, with a tree of that bill's records on one side and the
 * selected record embedded in a container on the other. Startup parameters set the bill key, panel
 * visibility, click mode and an extra filter. The tree is built by querying the records with that
 * filter, giving one child node per record under a fixed root with id "-999". Clicking or
 * double-clicking a node, depending on a parameter, stores its id in CurSelNodeId and reloads the
 * embedded bill; if the bill has unsaved changes, the user is asked to save first. Toolbar clicks
 * in the embedded bill come back here as custom events, rebuild the tree and, for saves and state
 * changes, make the saved record the selected node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Bill;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.Core.MFG.Utils;
using Kingdee.BOS.JSON;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Permission.Objects;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Resource;



namespace IxbeNo.MFG.BusinessCommon.BillPlugIn.Common
{
    [Description("树形动态表单模板(制造)插件")]
    public class TreeDFormTemplatePlugIn : AbstractDynamicFormPlugIn
    {
        #region 成员字段常量
        /// <summary>
        /// 参数名-单据模板的BillkeyStr
        /// </summary>
        public const string CST_PARAM_BillKey = "BillKey";
        /// <summary>
        /// 参数名-显示第一面板
        /// </summary>
        public const string CST_PARAM_ShowFirstPanel = "ShowFirstPanel";

        /// <summary>
        /// 参数名-双击节点加载详细数据
        /// </summary>
        public const string CST_PARAM_LoadDataWhenDblNodeClick = "LoadDataWhenDblNodeClick";

        /// <summary>
        /// 参数名-主数据过滤条件
        /// </summary>
        public const string CST_PARAM_MasterDataFilter = "MasterDataFilter";

        /// <summary>
        /// 界面控制名-分割控制
        /// </summary>
        public const string CST_Control_SplitContainer = "FSpliteContainer";

        /// <summary>
        /// 界面控制名-树形控件
        /// </summary>
        public const string CST_Control_TreeView = "FTreeView";
        /// <summary>
        /// 界面控制名-单据容器
        /// </summary>
        public const string CST_Control_BillContainer = "FContainer";

        /// <summary>
        /// 单据的BillkeyStr
        /// </summary>
        public string BillKeyString { get; set; }

        /// <summary>
        /// 单据的元数据
        /// </summary>
        public FormMetadata BillMetaData { get; set; }

        /// <summary>
        /// 单据的PageId
        /// </summary>
        public string BillPageId { get; set; }

        /// <summary>
        /// 显示第一面板
        /// </summary>
        public bool ShowFirstPanel { get; set; }

        /// <summary>
        /// 双击节点加载详细数据
        /// </summary>
        public bool LoadDataWhenDblNodeClick { get; set; }

        /// <summary>
        /// 主数据限制条件
        /// </summary>
        public string MasterDataFilter { get; private set; }

        /// <summary>
        /// 树形控件顶层节点
        /// </summary>
        public TreeNode TopNode { get; private set; }
        #endregion

        /// <summary>
        /// 当前用户所属业务[主]组织ID及协同的ID
        /// </summary>
        public virtual string CurrentUserOrgs { get; private set; }

        /// <summary>
        /// 当前选中的节点Id
        /// </summary>
        protected string CurSelNodeId { get; private set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public TreeDFormTemplatePlugIn()
            : base()
        {
            // One id per plugin instance. LoadMaterDataForm opens the bill under this page id, and
            // every other method finds it again with View.GetView, so the id must not change once
            // the bill is shown.
            this.BillPageId = SequentialGuid.NewGuid().ToString();
        }
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // "0" means no record is selected. BeforeBindData then picks the first record, and
            // LoadMaterDataForm treats any value not above zero as a request for a new record.
            this.CurSelNodeId = "0";
            // 获取参数
            this.BillKeyString = Convert.ToString(e.Paramter.GetCustomParameter(CST_PARAM_BillKey));
            // Convert.ToBoolean turns a missing (null) parameter into false, so both flags default
            // off: the first panel is hidden and single clicks load records.
            this.ShowFirstPanel = Convert.ToBoolean(e.Paramter.GetCustomParameter(CST_PARAM_ShowFirstPanel));
            this.LoadDataWhenDblNodeClick = Convert.ToBoolean(e.Paramter.GetCustomParameter(CST_PARAM_LoadDataWhenDblNodeClick));
            // Convert.ToString turns a missing filter into an empty string, which
            // GetTreeDataSource treats as no filter.
            this.MasterDataFilter = Convert.ToString(e.Paramter.GetCustomParameter(CST_PARAM_MasterDataFilter));

            // 获取当前单据元数据
            this.BillMetaData = MetaDataServiceHelper.Load(this.View.Context, this.BillKeyString, true) as FormMetadata;

            // 获取树形控件的数据源
            this.GetTreeDataSource();
        }

        /// <summary>
        /// Toolbar clicks made in the embedded bill arrive here as custom events named
        /// "AfterBarItemClick", with the toolbar item key as the event argument.
        /// </summary>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);

            if (e.EventName.Equals("AfterBarItemClick"))
            {
                this.DoBarClickEventsByChildView(e.EventArgs);
            }
        }

        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);

            // HideFirstPanel receives the inverse of the parameter, so the first panel shows only
            // when ShowFirstPanel was passed as true.
            this.View.GetControl<SplitContainer>(CST_Control_SplitContainer).HideFirstPanel(!this.ShowFirstPanel);

            // 获取树形控件的数据源
            this.GetTreeDataSource();

            // The root is rebound from the freshly rebuilt TopNode, replacing the tree built
            // during OnInitialize.
            this.View.GetControl<TreeView>(CST_Control_TreeView).SetRootNode(this.TopNode);

            // 如果当前节点不存在，将树形控件的节点置空
            if (this.CurSelNodeId == "0")
            {
                // Picks the first record with a positive numeric id; with no records the id stays
                // "0" and the embedded bill opens in add-new status.
                this.SetCurSelNodeId();
            }

            // Opens the embedded bill on the first bind, or refreshes the already open bill on
            // later binds.
            this.LoadMaterDataForm();
        }

        /// <summary>
        /// Loads on single click only when LoadDataWhenDblNodeClick is false; TreeNodeDoubleClick
        /// repeats the same logic for the opposite setting, so a change to one usually belongs in
        /// both.
        /// </summary>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            if (this.LoadDataWhenDblNodeClick)
            {
                return;
            }
            // The root node, whose id GetTreeDataSource sets to "-999", stands for no record and
            // loads nothing.
            if (e.NodeId == "-999")
            {
                return;
            }

            IDynamicFormView childView = this.View.GetView(this.BillPageId);
            if (childView != null && childView.Model.DataChanged)
            {
                // The click is marked cancelled, and the node switch happens only inside the
                // message box callback, after the user answers.
                e.Cancel = true;
                this.View.ShowMessage(ResManager.LoadKDString("内容已经修改，是否保存？", "015065000002537", SubSystemType.MFG), MessageBoxOptions.YesNoCancel,
                                result =>
                                {
                                    // Yes saves through the embedded bill's own "tbSave" toolbar
                                    // action, so its usual save handling runs as if the user had
                                    // pressed Save.
                                    if (result == MessageBoxResult.Yes)
                                    {
                                        // 调用保存
                                        if (childView is IDynamicFormViewService)
                                        {
                                            (childView as IDynamicFormViewService).MainBarItemClick("tbSave");
                                        }
                                        // A failed save leaves the form modified, so the current
                                        // record and its edits stay.
                                        if (childView.Model.DataChanged)
                                        {
                                            return;
                                        }
                                        // The changed flag is cleared before the reload, so the
                                        // child form is not reported as modified again during
                                        // the switch.
                                        childView.Model.DataChanged = false;
                                        // 保存成功
                                        if (this.CurSelNodeId != null)
                                        {
                                            // CurSelNodeId is set before loading because
                                            // LoadMaterDataForm reads the selection from this
                                            // property, not from the event.
                                            this.CurSelNodeId = e.NodeId;
                                            // 加载详情
                                            this.LoadMaterDataForm();
                                            return;
                                        }
                                    }
                                    else if (result == MessageBoxResult.No) //不保存直接切换节点
                                    {
                                        // No discards the edits by clearing the changed flag, then
                                        // switches to the clicked node.
                                        childView.Model.DataChanged = false;
                                        if (this.CurSelNodeId != null)
                                        {
                                            this.CurSelNodeId = e.NodeId;
                                            // 加载详情
                                            this.LoadMaterDataForm();
                                            return;
                                        }
                                    }
                                    else if (result == MessageBoxResult.Cancel)
                                    {
                                        // Cancel leaves both the selection and the edits as they
                                        // are.
                                        return;
                                    }
                                }
                                );
            }
            else
            {
                // With no unsaved changes, or before the embedded bill has been opened, the node
                // switches at once.
                this.CurSelNodeId = e.NodeId;
                // 加载详情
                this.LoadMaterDataForm();
            }
        }

        /// <summary>
        /// Same flow as TreeNodeClick, but active only when LoadDataWhenDblNodeClick is true.
        /// </summary>
        public override void TreeNodeDoubleClick(TreeNodeArgs e)
        {
            if (!this.LoadDataWhenDblNodeClick)
            {
                return;
            }
            if (e.NodeId == "-999")
            {
                return;
            }

            IDynamicFormView childView = this.View.GetView(this.BillPageId);
            if (childView != null && childView.Model.DataChanged)
            {
                e.Cancel = true;
                this.View.ShowMessage(ResManager.LoadKDString("内容已经修改，是否保存？", "015065000002537", SubSystemType.MFG), MessageBoxOptions.YesNoCancel,
                                result =>
                                {
                                    if (result == MessageBoxResult.Yes)
                                    {
                                        // 调用保存
                                        if (childView is IDynamicFormViewService)
                                        {
                                            (childView as IDynamicFormViewService).MainBarItemClick("tbSave");
                                        }
                                        // A failed save leaves the form modified, so the current
                                        // record and its edits stay.
                                        if (childView.Model.DataChanged)
                                        {
                                            return;
                                        }
                                        childView.Model.DataChanged = false;
                                        // 保存成功
                                        if (this.CurSelNodeId != null)
                                        {
                                            this.CurSelNodeId = e.NodeId;
                                            // 加载详情
                                            this.LoadMaterDataForm();
                                            return;
                                        }
                                    }
                                    else if (result == MessageBoxResult.No) //不保存直接切换节点
                                    {
                                        childView.Model.DataChanged = false;
                                        if (this.CurSelNodeId != null)
                                        {
                                            this.CurSelNodeId = e.NodeId;
                                            // 加载详情
                                            this.LoadMaterDataForm();
                                            return;
                                        }
                                    }
                                    else if (result == MessageBoxResult.Cancel)
                                    {
                                        return;
                                    }
                                }
                                );
            }
            else
            {
                this.CurSelNodeId = e.NodeId;
                // 加载详情
                this.LoadMaterDataForm();
            }
        }

        /// <summary>
        /// F1 help uses the embedded bill's key as its context; with no key the default context is
        /// kept.
        /// </summary>
        public override void BeforeF1Click(F1ClickArgs e)
        {
            if (!string.IsNullOrWhiteSpace(this.BillKeyString))
            {
                e.HelpContextId = this.BillKeyString;
            }
        }

        /// <summary>
        /// 获取树形控件的数据源
        /// </summary>
        /// <returns>TreeNode</returns>
        protected virtual TreeNode GetTreeDataSource()
        {
            // A new root is built on every call and stored in TopNode before it is filled, so
            // callers read the property and ignore the return value.
            TreeNode TopNode = new TreeNode();
            this.TopNode = TopNode;
            TopNode.id = "-999";
            // For the PLN_MRPLOG bill opened with a filter containing FISSIMUMRP='1', the root
            // gets a separate localized title instead of the form name.
            if (StringUtils.EqualsIgnoreCase(this.BillKeyString, "PLN_MRPLOG") &&
                this.MasterDataFilter.IndexOf("FISSIMUMRP='1'") >= 0)
            {
                TopNode.text = ResManager.LoadKDString("模拟运算日志", "015065000021072",
                    SubSystemType.MFG);
            }
            else
            {
                TopNode.text = BillMetaData.BusinessInfo.GetForm().Name;
            }
            // 根据组织过滤器过滤
            QueryBuilderParemeter filter = new QueryBuilderParemeter()
            {
                BusinessInfo = this.BillMetaData.BusinessInfo,
                FilterClauseWihtKey = ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.MasterDataFilter) ? this.CurrentUserOrgs
                                          : this.MasterDataFilter
                                            + (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.CurrentUserOrgs) ? "" : " AND " + this.CurrentUserOrgs),
                SelectItems = SelectorItemInfo.CreateItems(this.BillMetaData.BusinessInfo.GetForm().PkFieldName,
                                  this.BillMetaData.BusinessInfo.GetForm().NumberFieldKey,
                                  this.BillMetaData.BusinessInfo.GetForm().NameFieldKey, "FForbidStatus", "FCreateDate")
            };

            // At this point the clause is MasterDataFilter and CurrentUserOrgs joined by AND, or
            // whichever one is non-empty; for example, "A=1" and "B=2" give "A=1 AND B=2". For
            // PLN_PLANSCHEME the user's data rule filter is added as well.
            if (StringUtils.EqualsIgnoreCase("PLN_PLANSCHEME", this.BillKeyString))
            {
                DataRuleFilterObject dataRuleFilter = Kingdee.BOS.ServiceHelper.PermissionServiceHelper.LoadDataRuleFilter(this.Context,
                     new DataRuleFilterParamenter(this.BillKeyString)
                     {
                         BusinessInfo = this.BillMetaData.BusinessInfo
                     });
                if (!ObjectUtils.IsNullOrEmpty(dataRuleFilter) && !ListUtils.IsEmpty(dataRuleFilter.Detail))
                {
                    string strdataRuleFilter = dataRuleFilter.Detail.FirstOrDefault().DataRuleFilter;
                    // Only the first detail's rule is used. On an empty clause it becomes the
                    // whole clause; otherwise it is joined with AND, so "A=1" plus rule "R" gives
                    // "A=1 AND R".
                    filter.FilterClauseWihtKey += (ObjectUtils.IsNullOrEmptyOrWhiteSpace(filter.FilterClauseWihtKey) ? strdataRuleFilter : " AND " + strdataRuleFilter);
                }

            }
            // Rows carry the primary key, number, name, forbid status and creation date chosen in
            // SelectItems above.
            DynamicObjectCollection dynamicObjectCollection = MFGServiceHelper.GetDynamicObjectCollection(
            this.Context,
            filter,
            null);
            List<DynamicObject> dynamicObjectList =
                    new List<DynamicObject>();
            // A null or empty result leaves the list empty, giving a root with no children.
            if (dynamicObjectCollection != null &&
                dynamicObjectCollection.Count > 0)
            {
                // PLN_MRPLOG rows are listed newest first by creation date; every other bill is
                // sorted ascending by its number field.
                if (this.BillKeyString.Equals("PLN_MRPLOG"))
                {
                    //物料需求日志界面按创建日期倒序
                    dynamicObjectList = dynamicObjectCollection.OrderByDescending
                                        (c => c["FCreateDate"]).ToList();
                }
                else
                {
                    dynamicObjectList =
                    dynamicObjectCollection.OrderBy(c => c[BillMetaData.BusinessInfo.GetForm().NumberFieldKey]).ToList();
                }
            }
            foreach (DynamicObject dyObj in dynamicObjectList)
            {
                TreeNode node = new TreeNode();
                // The node id is the record's primary key as text; LoadMaterDataForm later parses
                // it as Int64 and uses it as the bill's PkValue.
                node.id = Convert.ToString(dyObj[this.BillMetaData.BusinessInfo.GetForm().PkFieldName]);
                // Every record hangs directly under the root, so the tree is one level deep.
                node.parentid = TopNode.id;

                // 方案管理 禁用过的方案名称显示色
                if (this.BillKeyString.Equals("PLN_PLANSCHEME"))
                {
                    string fForbidStatus = dyObj["FForbidStatus"] as string;
                    if (fForbidStatus.Equals("B"))
                    {
                        node.Forecolor = "#ff0000";//禁用过的方案名称设置红色字体
                    }

                }

                // Node text is number and name joined by " - "; for example, number 001 and name
                // Test give "001 - Test".
                node.text = String.Format("{0} - {1}", dyObj[this.BillMetaData.BusinessInfo.GetForm().NumberFieldKey],
                                                   dyObj[this.BillMetaData.BusinessInfo.GetForm().NameFieldKey]);
                TopNode.children.Add(node);
            }

            return TopNode;
        }

        /// <summary>
        /// Sets the host window title to the bill's form name followed by " - " and the given
        /// operation title, combined through LocaleValue.Merger.
        /// </summary>
        protected void SetFormTitle(LocaleValue OperationTilte)
        {
            BusinessInfo bInfo = this.BillMetaData.BusinessInfo;
            JSONObject jSonObject = new JSONObject();
            LocaleValue mmBusinessTitle = bInfo.GetForm().Name;
            LocaleValue mmTitle = new LocaleValue();
            mmTitle.Merger(mmBusinessTitle, "", true);
            mmTitle.Merger(OperationTilte, " - ", true);
            this.View.SetFormTitle(mmTitle);
        }
        /// <summary>
        /// Shows or reloads the embedded bill for CurSelNodeId, which must parse as Int64 here.
        /// Zero or below opens an empty new record; a positive value opens that record in view
        /// status.
        /// </summary>
        protected virtual void LoadMaterDataForm()
        {
            IDynamicFormView childView = this.View.GetView(this.BillPageId);
            // On the first call the bill is not open yet, so it is shown in the FContainer control
            // under BillPageId, which lets later calls find it with GetView.
            if (childView == null)
            {
                BillShowParameter para = new BillShowParameter();
                para.OpenStyle.ShowType = ShowType.InContainer;
                para.OpenStyle.TagetKey = CST_Control_BillContainer;

                para.FormId = this.BillKeyString;
                para.ParentPageId = this.View.PageId;
                para.PageId = this.BillPageId;
                //添加自定义属性，#2773124 K3WISE升级后不能新增策略。在此处用自定义参数来传主数据预置过滤条件
                para.CustomParams.Add("BD_MasterDataFilter", this.MasterDataFilter);
                if (Convert.ToInt64(this.CurSelNodeId) > 0)
                {
                    para.PKey = this.CurSelNodeId;
                    para.Status = OperationStatus.VIEW;
                }
                else
                {
                    para.Status = OperationStatus.ADDNEW;
                }
                // The selected id is also passed as the session input parameter, which
                // ShowBillForm keeps only while the bill stays open.
                this.ShowBillForm(this.View, para, this.CurSelNodeId, null); // 打开单据

                return;
            }

            // Later calls reuse the open bill: its open parameter is changed and the bill is
            // refreshed in place rather than shown again. The session input starts at 0 and holds
            // the selected id only when a record is shown.
            this.View.Session["FormInputParam"] = 0;

            // 当主键值为0时，按新增状态刷新界面
            if (Convert.ToInt64(this.CurSelNodeId) <= 0)
            {
                ((BillOpenParameter)childView.OpenParameter).PkValue = "0";
                childView.OpenParameter.Status = OperationStatus.ADDNEW;
            }
            else
            {
                // 控制中展开物料树形视图第一条数据。
                if (!ObjectUtils.IsNullOrEmpty(TopNode) && !ListUtils.IsEmpty(this.TopNode.children))
                {
                    // If the selected id is no longer among the tree's records, for example after
                    // a delete or a filter change, the first record is shown instead.
                    List<string> itemIdList = TopNode.children.Select(P => P.id).ToList();
                    //如果新的集合中没有原来的节点了，则用当前集合的节点
                    if (!itemIdList.Contains(this.CurSelNodeId))
                    {
                        this.CurSelNodeId = TopNode.children.First().id;
                    }
                }

                this.View.Session["FormInputParam"] = this.CurSelNodeId;
                ((BillOpenParameter)childView.OpenParameter).PkValue = this.CurSelNodeId;
                childView.OpenParameter.Status = OperationStatus.VIEW;
            }

            // Refresh applies the changed PkValue and status to the embedded bill.
            childView.Refresh();
            this.View.SendDynamicFormAction(childView);
        }

        /// <summary>
        /// Opens a form from the given view and keeps inputParam in the view's session under
        /// "FormInputParam" while the form is open. The close callback runs the caller's action
        /// first and then clears that entry. A null view or parameter opens nothing.
        /// </summary>
        public void ShowBillForm(IDynamicFormView view, BillShowParameter billShowPara, object inputParam = null,
                         System.Action<FormResult> action = null)
        {
            if (view == null || billShowPara == null)
            {
                return;
            }

            if (inputParam != null)
            {
                view.Session["FormInputParam"] = inputParam;
            }

            // A missing parent page id defaults to the calling view.
            if (billShowPara.ParentPageId.IsNullOrEmptyOrWhiteSpace())
            {
                billShowPara.ParentPageId = view.PageId;
            }

            view.ShowForm(billShowPara, result =>
            {
                if (action != null)
                {
                    action(result);
                }
                if (inputParam != null)
                {
                    view.Session["FormInputParam"] = null;
                }
            });
        }
        /// <summary>
        /// Handles a toolbar item key clicked in the embedded bill; keys not listed here are
        /// ignored.
        /// </summary>
        protected void DoBarClickEventsByChildView(string eventArgs)
        {
            IDynamicFormView childView = this.View.GetView(this.BillPageId);
            switch (eventArgs)
            {
                // Closing from the embedded bill's toolbar closes the whole host form.
                case "tbClose":
                    {

                        this.View.Close();
                        break;
                    }
                case "tbRefresh":
                    {
                        this.RefreshView(childView);
                        break;
                    }
                case "tbDelete":
                    {
                        //以下单据刷新增删改已保存处理的同时，当删除方案管理时，需刷新界面，避免点击可操作按钮导致单据绑定数据异常
                        if (!StringUtils.EqualsIgnoreCase(this.BillKeyString, "PLN_MRPLOG") &&
                        !StringUtils.EqualsIgnoreCase(this.BillKeyString, "PLN_PLANSCHEME"))
                        {
                            // For PLN_MRPLOG and PLN_PLANSCHEME, a delete does not rebuild the
                            // tree here.
                            this.RefreshView(childView);
                        }
                        break;
                    }
                // Each of these may create or change a record, so its FId becomes the selected
                // node and the tree is rebuilt. FId is read with a default of 0, the same value
                // CurSelNodeId uses for no record.
                case "tbSave":
                case "tbSplitSave":
                case "tbSaveTemp":
                case "tbSplitSubmit":
                case "tbSubmit":
                case "tbForbid":
                case "tbEnable":
                    {
                        // 获取保存后的ID
                        long id = MFGBillUtil.GetValue(childView.Model, "FId", 0, (long)0, null);
                        // 将树形控件的节点置新增的节点，并刷新树形控件
                        this.CurSelNodeId = Convert.ToString(id);
                        // RefreshView rebuilds only the tree; the embedded bill is not reloaded
                        // here, so it keeps the record it just saved.
                        this.RefreshView(childView);
                        break;
                    }
            }
        }
        /// <summary>
        /// Picks the first child node whose id parses as a positive Int64; for example, ids "abc",
        /// "0", "15" give "15". Null children and unparsable ids are skipped, and with no match the
        /// value stays "0".
        /// </summary>
        private void SetCurSelNodeId()
        {
            CurSelNodeId = "0";
            for (int i = 0; i < this.TopNode.children.Count; i++)
            {
                if (TopNode.children[i] != null)
                {
                    var str = TopNode.children[i].id;
                    var result = 0L;
                    if (Int64.TryParse(str, out result))
                    {
                        if (result > 0L)
                        {
                            this.CurSelNodeId = result.ToString();
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Rebuilds the tree from a new query and rebinds it, so added, renamed, disabled or
        /// removed records appear; the selection in CurSelNodeId is not touched.
        /// </summary>
        private void RefreshView(IDynamicFormView childView)
        {
            // 获取树形控件的数据源
            this.GetTreeDataSource();

            this.View.GetControl<TreeView>(CST_Control_TreeView).SetRootNode(this.TopNode);

            // UpdateView sends the rebound tree control to the client.
            this.View.UpdateView(CST_Control_TreeView);
            childView.SendDynamicFormAction(this.View);
        }

    }
}
