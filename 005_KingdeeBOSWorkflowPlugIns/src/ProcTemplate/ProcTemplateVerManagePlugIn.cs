/*
 * Runs a form where users set, for each human-task node of a workflow version or for the draft
 * state, which fields, batch fields and menu items of the business form are locked, visible or
 * required. PreOpenForm reads the open parameters and loads the process and the version config
 * model, and AfterCreateNewData builds the node tree. Switching nodes first saves the grids of the
 * previous node into the model through UpdateConfigModel, then refills them for the new node
 * through SetConfig. SetConfig builds default rows from the chosen layout's metadata and overlays
 * the node's saved, serialized ElementControlCollection. On OK, active-config mode saves and logs
 * the whole model, while draft mode returns the serialized string to the parent window.
 */
#pragma warning disable CS1591 // 缺少对公共可见类型或成员的 XML 注释
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Workflow.Models;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Mobile;
using Kingdee.BOS.Mobile.ServiceHelper;
using MobileServiceHelper = Kingdee.BOS.Mobile.ServiceHelper.MobileServiceHelper;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.BarElement;
using Kingdee.BOS.Core.Metadata.ElementMetadata;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using System.Threading;
using TreeNode = Kingdee.BOS.Core.Metadata.TreeNode;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.Models.Template.Config;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    /// <summary>
    /// 流程版本节点界面配置插件
    /// </summary>
    [HotUpdate]
    public class ProcTemplateVerManagePlugIn : AbstractDynamicFormPlugIn
    {
        #region 控件标识
        /// <summary>
        /// 节点树控件标识
        /// </summary>
        const string TREE_KEY = "FTreeViewActivity";

        /// <summary>
        /// 字段列表实体控件标识
        /// </summary>
        private const string FIELD_ENTITY_KEY = "FFieldEntity";

        /// <summary>
        /// 字段列标识
        /// </summary>
        const string FIELDKEY_KEY = "FFieldKey";

        /// <summary>
        /// 字段名列标识
        /// </summary>
        const string FIELDNAME_KEY = "FFieldName";

        /// <summary>
        /// 字段锁定列标识
        /// </summary>
        const string FIELD_ENABLE_KEY = "FFieldEnable";

        /// <summary>
        /// 字段可见列标识
        /// </summary>
        const string FIELD_VISIABLE_KEY = "FFieldVisable";

        /// <summary>
        /// 字段必录列标识
        /// </summary>
        const string FIELD_MUSTINPUT_KEY = "FFieldMustInput";

        /// <summary>
        /// 菜单项列表实体控件标识
        /// </summary>
        const string ITEM_ENTITY_KEY = "FItemEntity";

        /// <summary>
        /// 菜单项类型列标识（按钮、菜单组、功能菜单）
        /// </summary>
        const string ITEMTYPE_KEY = "FItemType";

        /// <summary>
        /// 菜单项标识列标识
        /// </summary>
        const string ITEMKEY_KEY = "FItemKey";

        /// <summary>
        /// 菜单名称列标识
        /// </summary>
        const string ITEMNAME_KEY = "FItemName";

        /// <summary>
        /// 菜单项锁定列标识
        /// </summary>
        const string ITEM_ENABLE_KEY = "FItemEnable";

        /// <summary>
        /// 菜单项可见列标识
        /// </summary>
        const string ITEM_VISIABLE_KEY = "FItemVisable";

        /// <summary>
        /// 分割控件标识
        /// </summary>
        const string SPLITECONTAINER_KEY = "FSpliteContainer2";

        /// <summary>
        /// 说明字段标识
        /// </summary>
        const string LABLEDESC_KEY = "FlbDesc";

        /// <summary>
        /// 批量操作字段列表实体控件标识
        /// </summary>
        const string BATCH_ENTITY_KEY = "FBatchFieldEntity";

        /// <summary>
        /// 批量操作字段字段名列标识
        /// </summary>
        const string BATCHFIELDNAME_KEY = "FBatchFieldName";

        /// <summary>
        /// 批量操作字段字段标识列标识
        /// </summary>
        const string BATCHFIELDKEY_KEY = "FBatchFiledKey";

        /// <summary>
        /// 批量操作字段可见列标识
        /// </summary>
        const string BATCHFIELDVISIABLE_KEY = "FBatchVisiable";

        /// <summary>
        /// 批量操作字段锁定列标识
        /// </summary>
        const string BATCHFIELDLOCK_KEY = "FBatchFieldLock";

        /// <summary>
        /// 批量配置TabPage标识
        /// </summary>
        const string BATCHCONFIGTAB_KEY = "FTab_BatchConfig";

        /// <summary>
        /// 布局方案标识
        /// </summary>
        const string LAYOUTFILED_KEY = "FLayOutId";

        /// <summary>
        /// 关闭流程标识
        /// </summary>
        const string ISCLOSE_KEY = "FIsClose";

        /// <summary>
        /// Key of the base-data field that holds the mobile approval detail. Its F7 list is
        /// filtered to the current form id, and its reference id is kept as an int in each node's
        /// config.
        /// </summary>
        const string MOBAPPROVALDETAIL_KEY = "FMobApprovalDetail";

        /// <summary>
        /// Key of the mobile config tab page. ShowOrHideMobConfig shows it only when the mobile
        /// service reports the new mobile workflow version.
        /// </summary>
        const string TABMOBCONFIG_KEY = "FTABMOBCONFIG";
        #endregion

        /// <summary>
        /// Form id taken from the "FormID" open parameter. It is used to load metadata and to
        /// filter layout lists. While it is empty, F7 selection on the layout and mobile fields is
        /// cancelled.
        /// </summary>
        private string _formId = "";

        /// <summary>
        /// Stays -1 unless the "tmpdetailId" parameter is present. When set, it loads the stored
        /// version config model and is copied into a model created from scratch.
        /// </summary>
        private long _tmpdetailId = -1;

        /// <summary>
        /// Stays -1 unless the "tmpID" parameter is present. It is only copied into a model created
        /// from scratch.
        /// </summary>
        private long _tmpId = -1;
        /// <summary>
        /// 通用流程单据元数据
        /// </summary>
        private FormMetadata _meta;

        /// <summary>
        /// 录入界面方案
        /// </summary>
        private LayoutInfo _layoutInfo;

        /// <summary>
        /// 流程版本
        /// </summary>
        private Process _prc;

        /// <summary>
        /// 流程版本管理模型
        /// </summary>
        private WorkFlowTemplateVersionModel _model;

        /// <summary>
        /// 节点树
        /// </summary>
        private List<TreeNode> _nodes;
        /// <summary>
        /// Assign a whole list to this property rather than changing the list in place. The setter
        /// is the only place where the lookup dictionary is rebuilt, so items added after
        /// assignment are not in it.
        /// </summary>
        private List<TreeNode> nodes
        {
            get
            {
                return _nodes;
            }
            set
            {
                _nodes = value;
                // Grouping before ToDictionary lets duplicate ids exist without throwing, and
                // lookups take the group's first node. Ids are compared case-insensitively.
                _dctTreeNodes = _nodes.GroupBy(p => p.id).ToDictionary(p => p.Key, p => p, StringComparer.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// 节点树字典
        /// </summary>
        private Dictionary<string, IGrouping<string, TreeNode>> _dctTreeNodes = new Dictionary<string, IGrouping<string, TreeNode>>();

        /// <summary>
        /// 当前节点ID
        /// </summary>
        private string _currentActivityID = "";

        /// <summary>
        /// 默认配置元素集合
        /// </summary>
        private ElementControlCollection _defaulConfig;

        /// <summary>
        /// Serialized draft configuration passed in by the parent as "draffConfig".
        /// UpdateDraftConfig replaces it, and BarItemClick hands it back on OK.
        /// </summary>
        private string draffConfigStr = "";

        /// <summary>
        /// 提交处理后续表单处理
        /// </summary>
        protected string ASSIGNDEALRADIOGROUP_KEY
        {
            get
            {
                return "FAssignDealRadioGroup";
            }
        }

        /// <summary>
        /// Keys of fields that the layout hides but a saved config marks as required. Their rows
        /// are forced invisible with the visible editor disabled. Keys are only ever added, so a
        /// key stays for the rest of the form's life, across nodes and layout changes.
        /// </summary>
        private HashSet<string> _hsLockShowKeys = new HashSet<string>();

        /// <summary>
        /// 打开类型
        /// </summary>
        private ActiveConfigType OpenType;

        /// <summary>
        /// 是否正在批量配置
        /// </summary>
        private bool IsBatchUpdating;

        /// <summary>
        /// Lazily filled cache of operation types keyed by operation id. It is built on first use
        /// by IgnoreWFOpConfig.
        /// </summary>
        private Dictionary<long, IGrouping<long, FormOperationType>> dctOpTypes;
        private Dictionary<long, IGrouping<long, FormOperationType>> DctOpTypes
        {
            get
            {
                if (dctOpTypes == null)
                {
                    // Loads every BOS_FormOperationType record once per form instance. The records
                    // are grouped by Id so that an operation's OperationId can be looked up
                    // directly.
                    var listOpTyps = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(this.View.Context, "BOS_FormOperationType")
                        .Select(p => (FormOperationType)p).ToList();
                    dctOpTypes = listOpTyps.GroupBy(p => p.Id).ToDictionary(p => p.Key, p => p);
                }
                return dctOpTypes;
            }
        }
        #region Override Members
        /// <summary>
        /// 准备打开视图
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            // Must run before the check below, because NeedOpenActiveConfig reads the _prc loaded
            // here.
            LoadParameter(e.OpenParameter, e.Context);
            // Draft mode has no process activities to inspect, so it skips the human-node check.
            if (OpenType != ActiveConfigType.Draft)
            {
                // Opening is cancelled with a message when no activity of the version has a human
                // action.
                if (this.NeedOpenActiveConfig() == false)
                {
                    e.Cancel = true;
                    e.CancelMessage = ResManager.LoadKDString("该流程不存在人工节点，不需要进行节点配置!", "002406030017908", SubSystemType.WORKFLOW);
                }
            }
        }

        /// <summary>
        /// 视图初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

        }

        /// <summary>
        /// 按钮点击
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Server time, used as the modified time of the saved model.
            DateTime dt = Kingdee.BOS.ServiceHelper.TimeServiceHelper.GetSystemDateTime(this.Context);
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "btnOK"))
            {
                // Flushes the grids of the node still on screen into the model. Without this step,
                // edits made to the last viewed node would be lost, because the model is otherwise
                // only updated when switching nodes.
                this.UpdateConfigModel(_currentActivityID);
                if (this.OpenType == ActiveConfigType.ActiveConfig)
                {
                    _model.ModifiedUser = View.Context.UserId.ToString();
                    _model.ModifiedTime = dt;
                    // The service returns the saved model, and it is reassigned so that WriteLog
                    // records the ids of the stored model.
                    _model = WorkflowTemplateServiceHelper.SaveVerConfigModel(_model, View.Context);
                    WriteLog(Context, _model);
                    this.View.Close();
                }
                else
                {
                    // In draft mode, UpdateConfigModel has already placed the freshly serialized
                    // configuration in draffConfigStr, and that string is the result passed to the
                    // parent.
                    this.View.ReturnToParentWindow(this.draffConfigStr);
                    this.View.Close();
                }
            }
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="model"></param>
        private void WriteLog(Context ctx, WorkFlowTemplateVersionModel model)
        {
            // Used as the description when no model is passed in, so a log entry is still written.
            string message = "model is null";
            if (model != null)
            {
                message = string.Format(ResManager.LoadKDString("流程版本：{0}，模板ID：{1}，模版明细：{2}", "002406000008739", SubSystemType.WORKFLOW),
                    model.VerID, model.TmpID, model.TmpDetail);
            }
            // The operation log entry is tagged with the object type wf_TemplateVerConfig and the
            // subsystem of the opening parameters.
            var log = new Kingdee.BOS.Core.Log.LogObject();
            log.Environment = Kingdee.BOS.Core.Log.OperatingEnvironment.WinForm;
            log.OperateName = ResManager.LoadKDString("保存流程节点配置信息", "002406000010623", SubSystemType.WORKFLOW);
            log.ObjectTypeId = "wf_TemplateVerConfig";
            log.SubSystemId = this.View.OpenParameter.SubSystemId;
            log.Description = message;
            LogServiceHelper.WriteLog(ctx, log);
        }

        /// <summary>
        /// 创建新数据后处理
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // Draft mode gets a single root node. Active mode gets one leaf for each activity that
            // has a human action.
            if (this.OpenType == ActiveConfigType.Draft)
            {
                BuildDraffTree();
            }
            else
            {
                this.BuildActivityTree();
            }
            // The help label text depends only on OpenType.
            SetLableDesc();
        }

        /// <summary>
        /// 绑定数据后处理
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            if (this.OpenType == ActiveConfigType.Draft)
            {
                // Draft mode hides the tree panel, the batch and common tabs, and the three batch
                // columns, because there is only one state to configure.
                this.View.GetControl<SplitContainer>(SPLITECONTAINER_KEY).HideFirstPanel(true);
                View.GetControl(BATCHCONFIGTAB_KEY).Visible = false;
                View.GetControl("FTab1_ComConfig").Visible = false;
                View.GetControl("FFieldBatchConfig").Visible = false;
                View.GetControl("FItemBatchConfig").Visible = false;
                View.GetControl("FBatchFieldBatchConfig").Visible = false;
                // Raises a client event that comes back to CustomEvents as SetFileldEditorEnabled.
                // That handler disables the required-flag editor on ProxyField rows.
                Kingdee.BOS.Core.ViewUtils.FireClientCustomEvents(View.GetControl(FIELD_ENTITY_KEY), "SetFileldEditorEnabled", 100, new JSONObject { });
            }
            // Turns on the filter row of the field grid and refreshes the grid so the client picks
            // up the property.
            View.GetControl(FIELD_ENTITY_KEY).SetCustomPropertyValue("showFilterRow", true);
            View.UpdateView(FIELD_ENTITY_KEY);
            ShowOrHideMobConfig();
            // Drops the tree's queued data URL so the client does not fetch nodes remotely; the
            // nodes come from SetRootNode.
            RemoveTreeViewDataUrl();
            if (this.OpenType == ActiveConfigType.Draft)
            {
                // Draft mode has no clickable leaf to trigger TreeNodeClick, so the configuration
                // is loaded directly here, with isStartInit set to true.
                SetConfig(_currentActivityID, true);
            }
        }

        /// <summary>
        /// 自定义事件
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            // Callback of the client event raised in AfterBindData. It walks every field-grid row
            // and looks the field up in _meta, which a prior SetConfig must already have loaded.
            if (StringUtils.EqualsIgnoreCase(e.Key, FIELD_ENTITY_KEY) && StringUtils.EqualsIgnoreCase(e.EventName, "SetFileldEditorEnabled"))
            {
                var rowCount = View.Model.GetEntryRowCount(FIELD_ENTITY_KEY);
                for (int i = 0; i < rowCount; i++)
                {
                    var fieldKey = ObjectUtils.Object2String(this.Model.GetValue(FIELDKEY_KEY, i));
                    var field = _meta.BusinessInfo.GetField(fieldKey);
                    // ProxyField rows cannot be marked required, which matches SetMustInput
                    // forcing the value to false for them.
                    if (field != null && field is ProxyField)
                    {
                        this.View.GetFieldEditor(FIELD_MUSTINPUT_KEY, i).Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// 值更新
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, LAYOUTFILED_KEY))
            {
                ElementControlCollection collection = new ElementControlCollection();
                this.UpdateFieldConfigModel(collection);
                this.UpdateMenuItemConfigModel(collection);
                // Asks the user to confirm the layout change; the reply is handled in the callback
                // inside ChangeLayoutFromUser.
                ChangeLayoutFromUser(e);
            }
            //批量配置列与其对应的配置列
            Dictionary<string, string[]> dctBatchConfig = new Dictionary<string, string[]>
            {
                { "FFieldBatchConfig", new string[] { FIELD_VISIABLE_KEY, FIELD_ENABLE_KEY, FIELD_MUSTINPUT_KEY } },
                { "FItemBatchConfig", new string[] { ITEM_VISIABLE_KEY, ITEM_ENABLE_KEY } },
                { "FBatchFieldBatchConfig", new string[] { BATCHFIELDVISIABLE_KEY, BATCHFIELDLOCK_KEY } }
            };
            // Handles both a batch flag column and any column that flag governs. For example,
            // changing FFieldVisable on row 3 looks up FFieldBatchConfig on row 3, and the row is
            // copied to other nodes only if that flag is true.
            if (dctBatchConfig.Keys.Union(dctBatchConfig.Values.SelectMany(r => r)).Contains(e.Field.Key))
            {
                // Finds the group whose flag key or governed column matches the changed field.
                // Each key appears in only one group, so the first match is the right one.
                var batchConfig = dctBatchConfig.FirstOrDefault(r => r.Key == e.Field.Key || r.Value.Contains(e.Field.Key));
                bool isBatch = false;
                // A null value becomes "false", and TryParse leaves isBatch false when the text is
                // not a boolean.
                bool.TryParse((this.Model.GetValue(batchConfig.Key, e.Row) ?? "false").ToString(), out isBatch);
                if (!isBatch)
                {
                    // Returning here does not skip the radio-group branch below, because the radio
                    // key is not one of these columns.
                    return;
                }
                DoBatchUpdate();
            }
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, ASSIGNDEALRADIOGROUP_KEY))
            {
                // The radio value is parsed as an AfterAssignDealFormStatus name or number.
                // Enum.Parse throws if the value is not a member.
                AfterAssignDealFormStatus enumState = (AfterAssignDealFormStatus)Enum.Parse(typeof(AfterAssignDealFormStatus), this.View.Model.GetValue(ASSIGNDEALRADIOGROUP_KEY).ToString());
                // None forces the close flag on, and NewReadOnly or Refresh force it off. Other
                // states leave the flag as it is.
                if (enumState == AfterAssignDealFormStatus.None)
                {
                    this.Model.SetValue(ISCLOSE_KEY, true);
                }
                if (enumState == AfterAssignDealFormStatus.NewReadOnly || enumState == AfterAssignDealFormStatus.Refresh)
                {
                    this.Model.SetValue(ISCLOSE_KEY, false);
                }
            }
        }

        /// <summary>
        /// 将勾选了批量配置的行同步到其它节点
        /// </summary>
        private void DoBatchUpdate()
        {
            // Stops a second batch run from starting while one is in progress, because the copying
            // below sets the very columns that DataChanged watches.
            if (IsBatchUpdating)
            {
                return;
            }
            IsBatchUpdating = true;
            // Opens a progress form whose percentage is read from the session key
            // "ProcessRateValue", which the loop below updates.
            var processForm = Kingdee.BOS.Core.ViewUtils.ShowProcessForm(this.View, t => { }, true, ResManager.LoadKDString("正在批量配置", "002406000008376", SubSystemType.WORKFLOW));
            Action doBatchUpdate = () =>
            {
                try
                {
                    //实体标识,批量配置列标识,需同步的列标识...
                    string[] batchDefines = new string[]
                    {
                        "FFieldEntity,FFieldBatchConfig,FFieldVisable,FFieldEnable,FFieldMustInput",
                        "FItemEntity,FItemBatchConfig,FItemVisable,FItemEnable",
                        "FBatchFieldEntity,FBatchFieldBatchConfig,FBatchVisiable,FBatchFieldLock"
                    };
                    // Splits each definition into entity key, batch flag column and columns to
                    // copy. For example, "FItemEntity,FItemBatchConfig,FItemVisable,FItemEnable"
                    // gives entityKey FItemEntity, batchUpdateFieldKey FItemBatchConfig and
                    // fieldKeys [FItemVisable, FItemEnable].
                    var groups = batchDefines
                        .Select(r => r.Split(','))
                        .Select(r => new { entityKey = r[0], batchUpdateFieldKey = r[1], fieldKeys = r.Skip(2).ToArray() })
                        .ToList();
                    // Captured up front because TreeNodeClick inside the loop overwrites
                    // _currentActivityID.
                    string currentNodeId = _currentActivityID;
                    // Snapshots the row index and the values of every flagged row before any node
                    // switch. The grids are refilled on each switch, so the values could not be
                    // read afterwards.
                    var batchRows = groups.SelectMany(group =>
                    {
                        var rowCount = this.Model.GetEntryRowCount(group.entityKey);
                        var entity = this.Model.BusinessInfo.GetEntity(group.entityKey);
                        return Enumerable.Range(0, rowCount)
                            .Select(rowIndex => new { rowIndex, row = this.Model.GetEntityDataObject(entity, rowIndex) })
                            .Where(r => r.row[group.batchUpdateFieldKey] is bool && (bool)r.row[group.batchUpdateFieldKey])
                            .Select(r => new
                            {
                                rowIndex = r.rowIndex,
                                values = group.fieldKeys.ToDictionary(fieldKey => fieldKey, fieldKey => this.Model.GetValue(fieldKey, r.rowIndex)),
                                group
                            })
                            .ToList();
                    }).ToList();
                    // Nothing is flagged, so nothing is copied. The finally block still closes the
                    // progress form and clears the flag.
                    if (!batchRows.Any())
                    {
                        return;
                    }
                    // Every tree leaf except the one being edited. In draft mode the list is empty
                    // and the run ends here.
                    var otherNodes = nodes.Where(node => node.id != currentNodeId).ToList();
                    if (!otherNodes.Any())
                    {
                        return;
                    }
                    // Each click saves the node on screen into the model and loads the target
                    // node. Values are written by row index, so they land on whatever row has that
                    // index in the target node's freshly built grid.
                    for (int i = 0; i < otherNodes.Count; i++)
                    {
                        var node = otherNodes[i];
                        this.TreeNodeClick(new TreeNodeArgs(node.id) { NodeId = node.id });
                        batchRows.ForEach(row => row.group.fieldKeys.ToList().ForEach(fieldKey =>
                        {
                            this.Model.SetValue(fieldKey, row.values[fieldKey], row.rowIndex);
                        }));
                        // Integer percentage out of count + 1. For example, with 3 other nodes it
                        // reports 25, 50 and 75, and the finally block sets 100.
                        this.View.Session["ProcessRateValue"] = 100 * (i + 1) / (otherNodes.Count + 1);
                    }
                    // Switching back saves the last target node and reloads the node the user
                    // started on.
                    this.TreeNodeClick(new TreeNodeArgs(currentNodeId) { NodeId = currentNodeId });
                }
                finally
                {
                    // Runs on success, on an early return and on an exception, so the progress
                    // form always closes and the reentrancy flag is reset.
                    this.View.Session["ProcessRateValue"] = 100;
                    var processView = this.View.GetView(processForm.PageId);
                    if (processView != null)
                    {
                        processView.Close();
                        // Pushes the close action of the progress view to the client.
                        this.View.SendDynamicFormAction(processView);
                    }
                    IsBatchUpdating = false;
                }
            };
            // The copy runs as a queued worker task after a one-second pause, and the completion
            // callback does nothing.
            MainWorker.QuequeTask(() =>
            {
                Thread.Sleep(1000);
                doBatchUpdate();
            }, t => { });
        }


        /// <summary>
        /// 树节点点击后处理
        /// </summary>
        /// <param name="e"></param>
        public override void TreeNodeClick(TreeNodeArgs e)
        {
            base.TreeNodeClick(e);
            TreeNode node = null;
            IGrouping<string, TreeNode> grpNode;
            // Ids not found in the lookup (such as the "-1" root, which is not in nodes) and nodes
            // with children are ignored.
            if (_dctTreeNodes.TryGetValue(e.NodeId, out grpNode))
            {
                node = grpNode.First();
            }
            if (node == null || node.children.Count > 0)
            {
                return;
            }
            // First leaf selected: there is no previous node to save, so its config is simply
            // loaded.
            if (string.IsNullOrWhiteSpace(_currentActivityID))
            {
                _currentActivityID = e.NodeId;
                SetConfig(e.NodeId, false);
                return;
            }
            // Saves the grids of the previous node. The result is true only when that node gained
            // a new custom entry in active mode, or when the draft string changed.
            var updateNodeColor = this.UpdateConfigModel(_currentActivityID);
            if (updateNodeColor)
            {
                TreeNode newNode = new TreeNode();
                if (_dctTreeNodes.TryGetValue(_currentActivityID, out grpNode))
                {
                    newNode = grpNode.First();
                }
                // Relabels the previous node from default to custom text and refreshes it on the
                // client. A node whose custom entry is removed keeps its label.
                newNode.text = newNode.text.Replace(ResManager.LoadKDString("【默认配置】", "002406030017911", SubSystemType.WORKFLOW), ResManager.LoadKDString("【自定义配置】", "002406030017914", SubSystemType.WORKFLOW));
                JSONObject obj = new JSONObject();
                obj.Put("id", _currentActivityID);
                obj.Put("node", newNode);
                TreeView tree = View.GetControl<TreeView>(TREE_KEY);
                tree.InvokeControlMethod("refreshNode", obj);
            }
            // The current id must change before SetConfig, because later saves and batch runs read
            // it.
            _currentActivityID = e.NodeId;
            SetConfig(e.NodeId, false);
        }


        /// <summary>
        /// F7选择前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            if (e.BaseDataField.Key.Equals(LAYOUTFILED_KEY, StringComparison.Ordinal))
            {
                // The layout F7 list is sorted by name and limited to layouts of the form and its
                // extension objects. Without a form id, the F7 is cancelled.
                e.ListFilterParameter.OrderBy = " FName ASC ";
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(_formId))
                {
                    e.ListFilterParameter.Filter = GetLayoutSolutionFilter(_formId);
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else if (StringUtils.EqualsIgnoreCase(e.BaseDataField.Key, MOBAPPROVALDETAIL_KEY))
            {
                // The mobile approval detail list includes unapproved records, is limited to the
                // current form id, and passes that id on as a custom parameter.
                e.IsShowApproved = false;
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(_formId))
                {
                    e.Cancel = true;
                }
                else
                {
                    // The form id is quote-escaped before being placed in the filter text.
                    e.ListFilterParameter.Filter = string.Format(" FBillType = '{0}' ", EscapeSqlValue(_formId));
                    e.CustomParams.Add("FBillType", _formId);
                }
            }
        }

        /// <summary>
        /// 界面更新服务前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            base.BeforeSetItemValueByNumber(e);
            if (e.BaseDataField.Key.Equals(LAYOUTFILED_KEY, StringComparison.Ordinal))
            {
                // Layout lookup by number filters on FBASEOBJECTID equal to the form id alone,
                // without the extension ids used by the F7 list.
                e.Filter = GetLayoutFilter();
            }
        }

        private string GetLayoutSolutionFilter(string formId)
        {
            // A null result from the service becomes an empty list, and the form id itself is
            // appended when absent. For example, form "A" with extension "B" gives "
            // FDependencyObjectId IN ('B','A')".
            var listFormId = MetaDataServiceHelper.GetExtendObjectTypeId(this.Context, formId);
            if (listFormId == null)
            {
                listFormId = new List<string>();
            }
            if (!listFormId.Contains(formId))
            {
                listFormId.Add(formId);
            }
            string sFormId = string.Format("'{0}'", string.Join("','", listFormId.Select(EscapeSqlValue).ToArray()));
            return string.Format(" FDependencyObjectId IN ({0})", sFormId);
        }

        /// <summary>
        /// 转义过滤条件中的字符串值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSqlValue(string value)
        {
            // Doubles each single quote so that the value stays inside its quoted filter literal;
            // for example, a'b becomes a''b. Null stays null.
            return value == null ? null : value.Replace("'", "''");
        }

        private void ShowOrHideMobConfig()
        {
            bool isNewMob;
            // A view without the tab is ignored. Otherwise the tab's visibility follows the mobile
            // version flag.
            isNewMob = MobileServiceHelper.IsNewMobWfVersion(this.Context);
            Control ctrl = this.View.GetControl(TABMOBCONFIG_KEY);
            if (ctrl == null)
            {
                return;
            }
            ctrl.Visible = isNewMob;
        }

        #endregion

        #region base function
        private void LoadParameter(DynamicFormOpenParameter para, Context ctx)
        {
            // Without "verID", _prc stays null, and the model is loaded or created with a null
            // version id.
            var verID = para.GetCustomParameter("verID") as string;
            if (verID != null)
            {
                _prc = WorkflowModelServiceHelper.GetProcessByVersionId(ctx, verID);
            }

            _formId = para.GetCustomParameter("FormID") as string;

            var tmpDetailVar = para.GetCustomParameter("tmpdetailId");
            if (tmpDetailVar != null)
            {
                // Convert.ToInt64 throws when the parameter is not numeric. The stored config
                // model is loaded only when this parameter exists.
                _tmpdetailId = Convert.ToInt64(tmpDetailVar);
                _model = WorkflowTemplateServiceHelper.GetVerConfigModel(_tmpdetailId, verID, ctx);
            }
            var tmpIdVar = para.GetCustomParameter("tmpID");
            if (tmpIdVar != null)
            {
                _tmpId = Convert.ToInt64(tmpIdVar);
            }
            DateTime dt = Kingdee.BOS.ServiceHelper.TimeServiceHelper.GetSystemDateTime(ctx);
            // Creates an empty model stamped with the ids, the server time and the current user
            // when nothing was stored.
            if (this._model == null)
            {
                _model = new WorkFlowTemplateVersionModel { TmpID = _tmpId, TmpDetail = _tmpdetailId, VerID = verID, CreatTime = dt, CreatUser = ctx.UserId.ToString() };
            }
            var openType = para.GetCustomParameter("openType");
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(openType))
            {
                // Accepts an ActiveConfigType name or number. Without the parameter, OpenType
                // keeps its default value.
                this.OpenType = (ActiveConfigType)Enum.Parse(typeof(ActiveConfigType), openType.ToString());
            }
            // A null or missing draft string means that the draft state uses the default
            // configuration.
            draffConfigStr = para.GetCustomParameter("draffConfig") as string;
        }

        /// <summary>
        /// 构建活动节点树
        /// </summary>
        private void BuildActivityTree()
        {
            TreeView tree = this.View.GetControl<TreeView>(TREE_KEY);
            // Root node "-1" groups the activity leaves. It is kept out of nodes, so clicking it
            // does nothing.
            TreeNode parent = new TreeNode() { id = "-1", text = ResManager.LoadKDString("流程节点", "002406030017917", SubSystemType.WORKFLOW) };
            if (_prc != null)
            {
                {
                    Dictionary<string, IGrouping<string, ActivityConfig>> dctConfigs = new Dictionary<string, IGrouping<string, ActivityConfig>>();
                    // Activity ids that already have a saved entry. A leaf is labelled custom when
                    // its id is found here. This lookup is case-sensitive, unlike the tree
                    // dictionary.
                    dctConfigs = _model.ActivityCollection.GroupBy(p => p.ActivityID).ToDictionary(p => p.Key, p => p);

                    foreach (var act in _prc.Activities)
                    {
                        // An activity is listed when any of its action events has an
                        // ActionEventTypeAttribute whose type is HumanAction.
                        var hasUserAct = act.ActionEvents.Any(p => ((ActionEventTypeAttribute)(Attribute.GetCustomAttribute(p.GetType(), typeof(ActionEventTypeAttribute)))).ActionEventType == ActionEventType.HumanAction);
                        if (hasUserAct)
                        {
                            TreeNode child = new TreeNode { id = act.ActivityId.ToString() };
                            IGrouping<string, ActivityConfig> objModel;
                            child.text = dctConfigs.TryGetValue(child.id, out objModel)
                                       ? string.Format(ResManager.LoadKDString("{0}【自定义配置】", "002406030017920", SubSystemType.WORKFLOW), act.DisplayName)
                                       : string.Format(ResManager.LoadKDString("{0}【默认配置】", "002406030017923", SubSystemType.WORKFLOW), act.DisplayName);
                            parent.children.Add(child);
                        }
                    }

                }
            }
            tree.SetRootNode(parent);
            tree.InvokeControlMethod("ExpandTree");
            // Assigning through the property rebuilds the id lookup from the children list.
            nodes = parent.children.ToList();
            if (parent.children.Count > 0)
            {
                // Selects the first leaf when the tree has any leaves.
                tree.Select(parent.children[0].id);
            }
        }
        /// <summary>
        /// 构建起草节点树
        /// </summary>
        private void BuildDraffTree()
        {
            TreeView tree = this.View.GetControl<TreeView>(TREE_KEY);
            // The draft tree has one root node with id "-100", which also becomes the current id.
            TreeNode parent = new TreeNode() { id = "-100" };
            nodes = new List<TreeNode>();
            // Added after the setter has run, so _dctTreeNodes stays empty in draft mode and
            // TreeNodeClick ignores this node.
            nodes.Add(parent);
            // The label reads custom when a draft string was passed in, and default otherwise.
            parent.text = string.IsNullOrWhiteSpace(draffConfigStr) ? ResManager.LoadKDString("起草状态 【默认配置】", "002406030017926", SubSystemType.WORKFLOW) : ResManager.LoadKDString("起草状态 【自定义配置】", "002406030017929", SubSystemType.WORKFLOW);

            tree.SetRootNode(parent);
            _currentActivityID = parent.id;
        }

        /// <summary>
        /// 根据元数据生成默认配置，该配置只要UI在该节点不支持字段配置
        /// </summary>
        /// <param name="layoutId"></param>
        /// <param name="wfElementConfig"></param>
        private void GetDefaultConfigByFormMeta(string layoutId, ElementControlCollection wfElementConfig = null)
        {
            // Starts from an empty collection on every call, so rows of an earlier layout do not
            // carry over.
            _defaulConfig = new ElementControlCollection();
            // Layout metadata is reloaded only when the requested id differs from the cached
            // layout. ChangeLayoutFromUser clears the cache to force a reload.
            if (_layoutInfo == null || !StringUtils.EqualsIgnoreCase(_layoutInfo.Id, layoutId))
            {
                _layoutInfo = GetLayoutInfoById(layoutId);
            }
            if (_layoutInfo == null)
            {
                return;
            }
            Dictionary<string, IGrouping<string, FieldElementControl>> dctFields = new Dictionary<string, IGrouping<string, FieldElementControl>>();
            if (wfElementConfig != null)
            {
                // Saved field settings by key. These let a hidden field that the saved config
                // marks as required stay in the list.
                dctFields = wfElementConfig.FieldElementCollection.GroupBy(p => p.Key).ToDictionary(p => p.Key, p => p);
            }
            foreach (var layoutAp in _layoutInfo.GetFieldAppearances())
            {
                // A field that is hidden in the bill, the list or the portal extension is normally
                // skipped. If the saved config has it as required, it is kept and its key goes
                // into _hsLockShowKeys. A null appearance is always skipped.
                if (layoutAp == null || !layoutAp.IsBillVisible() || !layoutAp.IsListVisible() || !layoutAp.GetVisibleExtValue(BOSEnums.Enu_VisibleExtIndex.CallPortal))
                {
                    var update = true;
                    if (layoutAp != null && dctFields.ContainsKey(layoutAp.Key))
                    {
                        var fieldElement = dctFields[layoutAp.Key].FirstOrDefault();
                        if (fieldElement != null && fieldElement.MustInput)
                        {
                            update = false;
                            _hsLockShowKeys.Add(layoutAp.Key);
                        }
                    }
                    if (update)
                    {
                        continue;
                    }
                }
                FieldElementControl fieldControl = new FieldElementControl { Key = layoutAp.Key };
                // Required-but-hidden fields start as invisible in the defaults.
                if (_hsLockShowKeys.Contains(fieldControl.Key))
                {
                    fieldControl.IsVisable = false;
                }

                _defaulConfig.InSertOrUpdateFieldItem(fieldControl);
                // A field also gets a batch row when BatchAppearanceValidate accepts it and its
                // entity's ElementType is 34 or 35.
                if (layoutAp.Field != null && layoutAp.Field.Entity != null && WorkflowPlugInHelper.BatchAppearanceValidate(layoutAp))
                {
                    if (layoutAp.Field.Entity.ElementType == 34 || layoutAp.Field.Entity.ElementType == 35)
                    {
                        _defaulConfig.InSertOrUpdateBatchFieldItem(new BatchFieldElementControl { Key = layoutAp.Key });
                    }
                }
            }
            var barMenu = _layoutInfo.GetFormAppearance().Menu;
            if (barMenu != null)
            {
                foreach (var item in barMenu.BarItems)
                {
                    // Menu items that are null, have Visible equal to 0, or have ElementType 2001
                    // or 2018 get no default row.
                    if (item == null || item.Visible == 0 ||
                        item.ElementType == 2001 || item.ElementType == 2018)
                    {
                        continue;
                    }
                    _defaulConfig.InSertOrUpdateBarItem(new BarItemElementControl { Key = item.Key });
                }
            }
        }

        /// <summary>
        /// 根据数据配置初始化界面
        /// </summary>
        /// <param name="activityId"></param>
        /// <param name="isStartInit"></param>
        private void SetConfig(string activityId, bool isStartInit)
        {
            //支持批量操作
            bool isSuport = IsSuportBatch(activityId);
            // The batch tab is shown only for nodes whose approval action allows batch handling;
            // it is never shown in draft mode.
            View.GetControl(BATCHCONFIGTAB_KEY).Visible = isSuport;
            var collection = LoadControlConfig(activityId);
            string defautLayoutId = "";
            // A node without a saved config is shown with an empty collection, which means no
            // layout, close flag off and the radio at 2.
            ElementControlCollection elementCollection = collection == null ? new ElementControlCollection() : collection;
            defautLayoutId = elementCollection.LayoutId;
            //提交处理后续表单处理
            if (elementCollection.isClose)
            {
                this.View.Model.SetValue(ASSIGNDEALRADIOGROUP_KEY, 0);
            }
            else if (elementCollection.AssignDealRadioGroup == AfterAssignDealFormStatus.NewReadOnly)
            {
                this.View.Model.SetValue(ASSIGNDEALRADIOGROUP_KEY, 1);
            }
            else
            {
                this.View.Model.SetValue(ASSIGNDEALRADIOGROUP_KEY, 2);
            }

            this.View.Model.SetValue(ISCLOSE_KEY, elementCollection.isClose);
            // The layout and mobile fields are written straight into the data object's dynamic
            // properties between BeginIniti and EndIniti. The UpdateView and
            // InvokeFieldUpdateService calls below then push them to the client.
            this.View.Model.BeginIniti();
            //显示布局方案
            BaseDataField field = this.View.BusinessInfo.GetField(LAYOUTFILED_KEY) as BaseDataField;
            DynamicObject obj = null;
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(defautLayoutId))
            {
                // Looks up the saved layout id. If no layout record is found, the id is cleared,
                // so the defaults below come from the form's default layout.
                obj = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(Context, new object[] { defautLayoutId }, field.RefFormDynamicObjectType).FirstOrDefault();
            }
            if (obj == null)
            {
                defautLayoutId = string.Empty;
            }
            field.RefIDDynamicProperty.SetValue(this.Model.DataObject, defautLayoutId);

            field.DynamicProperty.SetValue(this.Model.DataObject, obj);

            //显示移动端审批场景
            int mobapprovalDetailId = elementCollection.MobApprovalDetailId;
            BaseDataField mobDetailfield = this.GetMobApprovalDetailField();
            if (mobDetailfield != null)
            {
                mobDetailfield.RefIDDynamicProperty.SetValue(this.Model.DataObject, mobapprovalDetailId);
                if (mobapprovalDetailId > 0)
                {
                    object mobApprovalDetail = null;
                    DynamicObject[] mobObjs = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(Context, new object[] { mobapprovalDetailId }, mobDetailfield.RefFormDynamicObjectType);
                    if (mobObjs != null && mobObjs.Length > 0)
                    {
                        mobApprovalDetail = mobObjs.FirstOrDefault();
                    }
                    mobDetailfield.DynamicProperty.SetValue(this.Model.DataObject, mobApprovalDetail);
                }
                else
                {
                    mobDetailfield.DynamicProperty.SetValue(Model.DataObject, null);
                }
            }

            this.View.Model.EndIniti();
            this.View.UpdateView(MOBAPPROVALDETAIL_KEY);
            this.View.UpdateView(LAYOUTFILED_KEY);
            this.View.InvokeFieldUpdateService(LAYOUTFILED_KEY, 0);

            // Defaults must be built from the layout just shown before the grids are filled. The
            // saved collection is passed in so required-but-hidden fields are kept.
            GetDefaultConfigByFormMeta(defautLayoutId, collection);
            // Fills the grids from the defaults, overlaid with the saved collection.
            SetEntryConfig(collection, isStartInit);
        }

        /// <summary>
        /// 设置分录
        /// </summary>
        /// <param name="collection"></param>
        /// <param name="isStartInit"></param>
        private void SetEntryConfig(ElementControlCollection collection, bool isStartInit)
        {
            // The field and batch grids are cleared. The menu grid reuses existing rows by
            // index, and the extra menu rows are removed at the end.
            this.Model.DeleteEntryData(FIELD_ENTITY_KEY);
            this.Model.DeleteEntryData(BATCH_ENTITY_KEY);
            // i, k and j are the next row indexes in the field, batch and menu grids. Each one
            // moves on only when a row was written, so skipped defaults leave no gaps.
            int i = 0;
            int j = 0;
            int k = 0;

            bool isAdd;
            // Saved settings by key. A duplicate key uses its first entry, and a null collection
            // leaves the dictionaries empty so every row takes its default.
            Dictionary<string, IGrouping<string, FieldElementControl>> dctFieldCollection = new Dictionary<string, IGrouping<string, FieldElementControl>>();
            Dictionary<string, IGrouping<string, BatchFieldElementControl>> dctBatchFieldCollection = new Dictionary<string, IGrouping<string, BatchFieldElementControl>>();
            Dictionary<string, IGrouping<string, BarItemElementControl>> dctBarItemCollection = new Dictionary<string, IGrouping<string, BarItemElementControl>>();
            if (collection != null)
            {
                dctFieldCollection = collection.FieldElementCollection.GroupBy(p => p.Key).ToDictionary(p => p.Key, p => p);
                dctBatchFieldCollection = collection.BatchFieldElementCollection.GroupBy(p => p.Key).ToDictionary(p => p.Key, p => p);
                dctBarItemCollection = collection.BarItemElementCollection.GroupBy(p => p.Key).ToDictionary(p => p.Key, p => p);
            }
            foreach (var fieldAc in _defaulConfig.FieldElementCollection)
            {
                FieldElementControl fieldEleAc = null;
                IGrouping<string, FieldElementControl> grpFieldEleAct;
                if (collection != null)
                {
                    if (dctFieldCollection.TryGetValue(fieldAc.Key, out grpFieldEleAct))
                    {
                        fieldEleAc = grpFieldEleAct.First();
                    }
                }
                // Writes the key, name and flags of row i. isAdd is false when the field is
                // missing from the metadata, or on draft start-up for a required field.
                isAdd = SetFieldControlConfig(fieldAc, fieldEleAc, i, isStartInit);
                if (isAdd)
                {
                    ++i;
                }
            }
            foreach (var batchFieldAc in _defaulConfig.BatchFieldElementCollection)
            {
                BatchFieldElementControl batchFieldEleAc = null;
                IGrouping<string, BatchFieldElementControl> grpBatchFieldEleAct;
                if (collection != null)
                {
                    if (dctBatchFieldCollection.TryGetValue(batchFieldAc.Key, out grpBatchFieldEleAct))
                    {
                        batchFieldEleAc = grpBatchFieldEleAct.First();
                    }
                }
                isAdd = SetBatchFieldControlConfig(batchFieldAc, batchFieldEleAc, k);
                if (isAdd)
                {
                    ++k;
                }
            }
            // Menu rows are written over existing rows by index and created when the index passes
            // the row count.
            foreach (var menuItemAc in _defaulConfig.BarItemElementCollection)
            {
                BarItemElementControl menuItemEleAc = null;
                IGrouping<string, BarItemElementControl> grpMenuItemAct;
                if (collection != null)
                {
                    if (dctBarItemCollection.TryGetValue(menuItemAc.Key, out grpMenuItemAct))
                    {
                        menuItemEleAc = grpMenuItemAct.First();
                    }
                }
                isAdd = SetMenuItemControlConfig(_layoutInfo, menuItemAc, menuItemEleAc, j, collection);
                if (isAdd)
                {
                    ++j;
                }
            }
            // After the refresh, a second pass walks the same defaults with a reset counter to
            // reapply editor enabled states and required values to the rows that the first pass
            // filled.
            this.View.UpdateView(FIELD_ENTITY_KEY);
            i = 0;
            foreach (var fieldAc in _defaulConfig.FieldElementCollection)
            {
                FieldElementControl fieldEleAc = null;
                IGrouping<string, FieldElementControl> grpFieldEleAct;
                if (collection != null)
                {
                    if (dctFieldCollection.TryGetValue(fieldAc.Key, out grpFieldEleAct))
                    {
                        fieldEleAc = grpFieldEleAct.First();
                    }
                }
                isAdd = SetFieldControlConfig2(fieldAc, fieldEleAc, i);
                if (isAdd)
                {
                    ++i;
                }
            }
            // Leftover menu rows from the previous node or layout whose key is not among the
            // current defaults are collected for removal.
            var rowCount = View.Model.GetEntryRowCount(ITEM_ENTITY_KEY);
            //移除配置文件中不存在的菜单项
            List<int> lstRemove = new List<int>();
            for (int index = 0; index < rowCount; index++)
            {
                var itemKey = (this.View.Model.GetValue(ITEMKEY_KEY, index) ?? "").ToString();
                if (!_defaulConfig.BarItemElementCollection.Any(r => r.Key == itemKey))
                {
                    lstRemove.Add(index);
                }
            }
            // Deleting from the highest index down keeps the remaining indexes valid. For example,
            // rows 2 and 5 are removed as 5 and then 2.
            lstRemove.OrderByDescending(r => r).ToList().ForEach(r =>
            {
                this.View.Model.DeleteEntryRow(ITEM_ENTITY_KEY, r);
            });
            //这里初始化之前先把聚焦归为0
            this.View.SetEntityFocusRow(FIELD_ENTITY_KEY, 0);
            this.View.SetEntityFocusRow(ITEM_ENTITY_KEY, 0);
            this.View.SetEntityFocusRow(BATCH_ENTITY_KEY, 0);

        }

        /// <summary>
        /// 更新节点设置
        /// </summary>
        /// <param name="activityId"></param>
        private bool UpdateConfigModel(string activityId)
        {
            // True only when the node gains a new custom entry or the draft string changes.
            // TreeNodeClick uses it to relabel the node.
            bool updateNodeColor = false;
            ElementControlCollection collection = new ElementControlCollection();
            BaseDataField field = this.View.BusinessInfo.GetField(LAYOUTFILED_KEY) as BaseDataField;
            // Convert.ToBoolean turns a null value into false.
            bool isChecked = Convert.ToBoolean(this.View.Model.GetValue(ISCLOSE_KEY));
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(isChecked))
            {
                collection.isClose = isChecked;
            }
            // The radio value must be an AfterAssignDealFormStatus name or number, or Enum.Parse
            // throws.
            AfterAssignDealFormStatus enumState = (AfterAssignDealFormStatus)Enum.Parse(typeof(AfterAssignDealFormStatus), this.View.Model.GetValue(ASSIGNDEALRADIOGROUP_KEY).ToString());
            collection.AssignDealRadioGroup = enumState;
            // The layout is saved by the reference id of the F7 field, and only when that id is
            // non-empty.
            var layoutId = field.RefIDDynamicProperty.GetValue(this.Model.DataObject);
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(layoutId))
            {
                collection.LayoutId = layoutId.ToString();
            }
            BaseDataField mobDetailField = this.GetMobApprovalDetailField();
            if (mobDetailField != null)
            {
                var mobApprovalDetail = mobDetailField.RefIDDynamicProperty.GetValue(this.Model.DataObject);
                int mobDetailIdTemp;
                // A mobile detail id is kept only if it parses as an int.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(mobApprovalDetail) && Int32.TryParse(mobApprovalDetail.ToString(), out mobDetailIdTemp))
                {
                    collection.MobApprovalDetailId = mobDetailIdTemp;
                }
            }
            // The three grids add only rows that differ from their own default rules; see each
            // Update method.
            this.UpdateFieldConfigModel(collection);
            //更新批量配置信息
            this.UpdateBatchConfigModel(collection);
            this.UpdateMenuItemConfigModel(collection);
            string serialStr = "";
            // Serializes when any setting differs from the empty default. A config with no layout,
            // the close flag on, a radio other than None and no rows stays an empty string, which
            // means the default config.
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(collection.LayoutId) || !collection.isClose || collection.AssignDealRadioGroup == AfterAssignDealFormStatus.None ||
                collection.BarItemElementCollection.Count > 0 || collection.BatchFieldElementCollection.Count > 0 || collection.FieldElementCollection.Count > 0)
            {
                serialStr = WorkflowSerializer.Default.Serialize(collection);
            }

            if (OpenType == ActiveConfigType.ActiveConfig)
            {
                updateNodeColor = this.UpdateActivityConfig(activityId, updateNodeColor, serialStr);
            }
            else if (this.OpenType == ActiveConfigType.Draft)
            {
                updateNodeColor = this.UpdateDraftConfig(updateNodeColor, serialStr);
            }
            return updateNodeColor;
        }

        /// <summary>
        /// 获取当前录入布局方案的移动端审批场景字段
        /// </summary>
        /// <returns></returns>
        private BaseDataField GetMobApprovalDetailField()
        {
            // Null when the view's business info has no such field, or when the field is not base
            // data. Callers then skip the mobile setting.
            return this.View.BusinessInfo.GetField(MOBAPPROVALDETAIL_KEY) as BaseDataField;
        }

        /// <summary>
        /// 更新菜单配置
        /// </summary>
        /// <param name="elementCollection"></param>
        private void UpdateMenuItemConfigModel(ElementControlCollection elementCollection)
        {
            // A menu row is stored when it is locked, visible or the attachment manager. A row
            // that is neither locked nor visible is left out unless it is the attachment manager.
            var rowCount = View.Model.GetEntryRowCount(ITEM_ENTITY_KEY);
            for (int i = 0; i < rowCount; i++)
            {
                var itemKey = ((this.View.Model.GetValue(ITEMKEY_KEY, i))).ToString();
                var itemType = Convert.ToInt32((this.View.Model.GetValue(ITEMTYPE_KEY, i)));
                var itemEnable = Convert.ToBoolean(this.View.Model.GetValue(ITEM_ENABLE_KEY, i));
                var itemVisiable = Convert.ToBoolean(this.View.Model.GetValue(ITEM_VISIABLE_KEY, i));
                // Looked up in the cached layout so that attachment-manager rows are always saved.
                // This lets SetMenuItemControlConfig tell an empty menu config from a configured
                // one.
                BarItem barItemInfo = GetBarItemInLayoutInfo(itemKey);
                bool isAttMgr = IsAttachmentMgr(barItemInfo);
                if (itemEnable || itemVisiable || isAttMgr)
                {
                    elementCollection.InSertOrUpdateBarItem(new BarItemElementControl { Key = itemKey, IsLock = itemEnable, IsVisable = itemVisiable });
                }

            }
        }

        /// <summary>
        /// 获取菜单项
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private BarItem GetBarItemInLayoutInfo(string key)
        {
            // Returns null when no layout is cached, when the key is empty, or when the form has
            // no menu.
            if (_layoutInfo == null || ObjectUtils.IsNullOrEmpty(key))
            {
                return null;
            }
            var formAppearnce = _layoutInfo.GetFormAppearance();
            if (formAppearnce == null || formAppearnce.Menu == null)
            {
                return null;
            }
            return formAppearnce.Menu.GetBarItem(key);
        }

        /// <summary>
        /// 更新字段列表配置
        /// </summary>
        /// <param name="elementCollection"></param>
        private void UpdateFieldConfigModel(ElementControlCollection elementCollection)
        {
            var rowCount = View.Model.GetEntryRowCount(FIELD_ENTITY_KEY);
            for (int i = 0; i < rowCount; i++)
            {
                var fieldKey = ((this.View.Model.GetValue(FIELDKEY_KEY, i))).ToString();
                bool isLock;
                bool isVisible;
                bool mustInput;
                isLock = Convert.ToBoolean(this.View.Model.GetValue(FIELD_ENABLE_KEY, i));
                isVisible = Convert.ToBoolean(this.View.Model.GetValue(FIELD_VISIABLE_KEY, i));
                // Object2Bool falls back to false for a value it cannot convert.
                mustInput = ObjectUtils.Object2Bool(this.View.Model.GetValue(FIELD_MUSTINPUT_KEY, i), false);
                // A field row is stored only when it differs from visible, unlocked and optional.
                // A row that is locked, hidden or required produces an entry.
                if (isLock || !isVisible || mustInput)
                {
                    elementCollection.InSertOrUpdateFieldItem(new FieldElementControl { Key = fieldKey, IsLock = isLock, IsVisable = isVisible, MustInput = mustInput });
                }
            }
        }

        /// <summary>
        /// 更新批量操作字段列表配置
        /// </summary>
        /// <param name="elementCollection"></param>
        private void UpdateBatchConfigModel(ElementControlCollection elementCollection)
        {
            var rowCount = View.Model.GetEntryRowCount(BATCH_ENTITY_KEY);
            for (int i = 0; i < rowCount; i++)
            {
                var fieldKey = ((View.Model.GetValue(BATCHFIELDKEY_KEY, i))).ToString();
                bool isLock;
                bool isVisible;
                isLock = Convert.ToBoolean(View.Model.GetValue(BATCHFIELDLOCK_KEY, i));
                isVisible = Convert.ToBoolean(View.Model.GetValue(BATCHFIELDVISIABLE_KEY, i));
                // The rule here is the reverse of the field grid: a batch row is stored when it is
                // unlocked or hidden, and a row that is both locked and visible produces no entry.
                if (!isLock || !isVisible)
                {
                    elementCollection.InSertOrUpdateBatchFieldItem(new BatchFieldElementControl { Key = fieldKey, IsVisable = isVisible, IsLock = isLock });
                }
            }
        }

        /// <summary>
        /// 更新起草状态配置
        /// </summary>
        /// <param name="hasUpdateValue"></param>
        /// <param name="serialStr"></param>
        /// <returns></returns>
        private bool UpdateDraftConfig(bool hasUpdateValue, string serialStr)
        {
            // An ordinal comparison. Any change, including to or from an empty string, replaces
            // the draft string and reports true.
            if (!String.Equals(draffConfigStr, serialStr))
            {
                draffConfigStr = serialStr;
                hasUpdateValue = true;
            }
            return hasUpdateValue;
        }

        /// <summary>
        /// 更新节点配置
        /// </summary>
        /// <param name="activityId"></param>
        /// <param name="hasUpdateValue"></param>
        /// <param name="serialStr"></param>
        /// <returns></returns>
        private bool UpdateActivityConfig(string activityId, bool hasUpdateValue, string serialStr)
        {
            // Works on the first entry for the activity id.
            ActivityConfig activity = _model.ActivityCollection.Where(p => p.ActivityID == activityId).FirstOrDefault();
            if (activity == null)
            {
                // A node without an entry gets one only when there is something to store, and only
                // this case returns true.
                if (!string.IsNullOrWhiteSpace(serialStr))
                {
                    ActivityConfig actModel = new ActivityConfig { ActivityID = activityId, ActivityConfigXML = serialStr };
                    _model.ActivityCollection.Add(actModel);
                    hasUpdateValue = true;
                }
            }
            else
            {
                if (string.IsNullOrWhiteSpace(serialStr))
                {
                    // An empty string means the node is back to default, so its entry is removed.
                    _model.ActivityCollection.Remove(activity);
                }
                else if (!StringUtils.EqualsIgnoreCase(serialStr, activity.ActivityConfigXML))
                {
                    activity.ActivityConfigXML = serialStr;
                }
            }
            return hasUpdateValue;
        }

        /// <summary>
        /// 加载控件配置
        /// </summary>
        /// <param name="activityId"></param>
        /// <returns></returns>
        private ElementControlCollection LoadControlConfig(string activityId)
        {
            // Returns null when there is no model, no entry, empty stored text, or when OpenType
            // is neither mode. Callers then treat the node as default.
            ElementControlCollection collection = null;
            if (OpenType == ActiveConfigType.ActiveConfig)
            {
                if (_model != null)
                {
                    var actModel = _model.ActivityCollection.Where(p => p.ActivityID == activityId).FirstOrDefault();

                    if (actModel != null && !string.IsNullOrWhiteSpace(actModel.ActivityConfigXML))
                    {
                        collection = WorkflowSerializer.Default.Deserialize<ElementControlCollection>(actModel.ActivityConfigXML);
                    }
                }
            }
            else if (this.OpenType == ActiveConfigType.Draft)
            {
                if (!string.IsNullOrWhiteSpace(draffConfigStr))
                {
                    collection = WorkflowSerializer.Default.Deserialize<ElementControlCollection>(draffConfigStr);
                }
            }
            return collection;
        }
        /// <summary>
        /// 设置字段控件配置
        /// </summary>
        /// <param name="defaultControl"></param>
        /// <param name="activityControl"></param>
        /// <param name="row"></param>
        /// <param name="isStartInit"></param>
        /// <returns></returns>
        private bool SetFieldControlConfig(FieldElementControl defaultControl, FieldElementControl activityControl, int row, bool isStartInit)
        {

            bool isAdd = false;
            int rowCount = View.Model.GetEntryRowCount(FIELD_ENTITY_KEY);
            if (defaultControl == null)
            {
                return isAdd;
            }
            // Fields are looked up in the form metadata loaded for the current layout. A field
            // that is missing, or has no entity, gets no row.
            Field field = _meta.BusinessInfo.GetField(defaultControl.Key);
            if (field == null || field.Entity == null)
            {
                return isAdd;
            }
            // On draft start-up, required fields are not written. Otherwise the row is created if
            // needed, and its name is built as entity.name(key); for example, entity Header and
            // field Date with key FDate give "Header.Date(FDate)".
            if (!isStartInit || !field.IsMustInput())
            {
                if (rowCount <= row)
                {
                    this.View.Model.CreateNewEntryRow(FIELD_ENTITY_KEY);
                }
                this.View.Model.SetValue(FIELDKEY_KEY, defaultControl.Key, row);
                this.View.Model.SetValue(FIELDNAME_KEY, string.Format("{0}.{1}({2})", field.Entity.Name, field.Name, field.Key), row);
                rowCount = this.View.Model.GetEntryRowCount(FIELD_ENTITY_KEY);
            }
            // Outside draft mode, and for optional fields, both flags are editable (except lock on
            // ProxyField rows) and take the saved value, falling back to the default.
            if (!field.IsMustInput() || this.OpenType != ActiveConfigType.Draft)
            {
                //BaseDataField为系统字段,故允许其设置锁定
                if (field is ProxyField)
                {
                    this.View.GetFieldEditor(FIELD_ENABLE_KEY, row).Enabled = false;
                }
                else
                {
                    this.View.GetFieldEditor(FIELD_ENABLE_KEY, row).Enabled = true;
                }
                this.View.GetFieldEditor(FIELD_VISIABLE_KEY, row).Enabled = true;
                if (activityControl != null)
                {
                    this.View.Model.SetValue(FIELD_ENABLE_KEY, activityControl.IsLock, row);
                    this.View.Model.SetValue(FIELD_VISIABLE_KEY, activityControl.IsVisable, row);
                }
                else
                {
                    this.View.Model.SetValue(FIELD_ENABLE_KEY, defaultControl.IsLock, row);
                    this.View.Model.SetValue(FIELD_VISIABLE_KEY, defaultControl.IsVisable, row);
                }
                this.SetMustInput(field, defaultControl, activityControl, row);
                isAdd = true;
            }
            else
            {
                // A required field in draft mode is touched only if a row already exists at this
                // index. It is shown as visible and unlocked with both editors disabled.
                if (row < rowCount)//startInit
                {
                    this.View.Model.SetValue(FIELD_VISIABLE_KEY, true, row);
                    this.View.Model.SetValue(FIELD_ENABLE_KEY, false, row);//都禁用
                    this.View.GetFieldEditor(FIELD_VISIABLE_KEY, row).Enabled = false;
                    this.View.GetFieldEditor(FIELD_ENABLE_KEY, row).Enabled = false;
                    this.SetMustInput(field, defaultControl, activityControl, row);
                    isAdd = true;
                }
            }
            // Required-but-hidden fields override the above: they are set invisible and the
            // visible editor is disabled.
            if (this._hsLockShowKeys.Contains(field.Key))
            {
                this.View.Model.SetValue(FIELD_VISIABLE_KEY, false, row);
                this.View.GetFieldEditor(FIELD_VISIABLE_KEY, row).Enabled = false;
            }
            return isAdd;
        }

        /// <summary>
        /// 配置字段列表
        /// </summary>
        /// <param name="defaultControl"></param>
        /// <param name="activityControl"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private bool SetFieldControlConfig2(FieldElementControl defaultControl, FieldElementControl activityControl, int row)
        {
            bool isAdd = false;
            if (defaultControl == null)
            {
                return isAdd;
            }
            Field field = _meta.BusinessInfo.GetField(defaultControl.Key);
            if (field == null || field.Entity == null)
            {
                return isAdd;
            }
            // Same branching as SetFieldControlConfig, but it only reapplies the editor enabled
            // states and the required value after the grid refresh, without rewriting keys or
            // flags.
            if (!field.IsMustInput() || this.OpenType != ActiveConfigType.Draft)
            {
                //BaseDataField为系统字段,故允许其设置锁定
                if (field is ProxyField)
                {
                    this.View.GetFieldEditor(FIELD_ENABLE_KEY, row).Enabled = false;
                }
                else
                {
                    this.View.GetFieldEditor(FIELD_ENABLE_KEY, row).Enabled = true;
                }
                this.View.GetFieldEditor(FIELD_VISIABLE_KEY, row).Enabled = true;
                this.SetMustInput(field, defaultControl, activityControl, row);
                isAdd = true;
            }
            else
            {
                // In the draft required branch, the row counts only if it really holds this
                // field's key, which keeps the counter in step with the first pass.
                int rowCount = View.Model.GetEntryRowCount(FIELD_ENTITY_KEY);
                if (row < rowCount && StringUtils.EqualsIgnoreCase(Convert.ToString(this.Model.GetValue(FIELDKEY_KEY, row)), field.Key))
                {
                    this.View.GetFieldEditor(FIELD_VISIABLE_KEY, row).Enabled = false;
                    this.View.GetFieldEditor(FIELD_ENABLE_KEY, row).Enabled = false;
                    isAdd = true;
                }
            }
            if (this._hsLockShowKeys.Contains(field.Key))
            {
                this.View.Model.SetValue(FIELD_VISIABLE_KEY, false, row);
                this.View.GetFieldEditor(FIELD_VISIABLE_KEY, row).Enabled = false;
            }
            return isAdd;
        }

        /// <summary>
        /// 设置必录字段
        /// </summary>
        /// <param name="field"></param>
        /// <param name="defaultControl"></param>
        /// <param name="activityControl"></param>
        /// <param name="row"></param>
        private void SetMustInput(Field field, FieldElementControl defaultControl, FieldElementControl activityControl, int row)
        {
            // Proxy and property fields can never be marked required, so the value is forced to
            // false and cannot be edited.
            if (field is ProxyField || field is BasePropertyField || field is BaseDataPropertyField)
            {
                this.View.GetFieldEditor(FIELD_MUSTINPUT_KEY, row).Enabled = false;
                this.View.Model.SetValue(FIELD_MUSTINPUT_KEY, false, row);
                return;
            }
            // Decimal fields are forced to optional. Fields required by the form itself are forced
            // to required. Other fields are editable with the saved value, falling back to the
            // default.
            if (activityControl != null)
            {
                if (field is DecimalField)
                {
                    this.View.GetFieldEditor(FIELD_MUSTINPUT_KEY, row).Enabled = false;
                    this.View.Model.SetValue(FIELD_MUSTINPUT_KEY, false, row);
                }
                else if (field.IsMustInput())
                {
                    this.View.GetFieldEditor(FIELD_MUSTINPUT_KEY, row).Enabled = false;
                    this.View.Model.SetValue(FIELD_MUSTINPUT_KEY, true, row);
                }
                else
                {
                    this.View.GetFieldEditor(FIELD_MUSTINPUT_KEY, row).Enabled = true; ;
                    this.View.Model.SetValue(FIELD_MUSTINPUT_KEY, activityControl.MustInput, row);
                }
            }
            else
            {
                if (field is DecimalField)
                {
                    this.View.GetFieldEditor(FIELD_MUSTINPUT_KEY, row).Enabled = false;
                    this.View.Model.SetValue(FIELD_MUSTINPUT_KEY, false, row);
                }
                else if (field.IsMustInput())
                {
                    this.View.GetFieldEditor(FIELD_MUSTINPUT_KEY, row).Enabled = false;
                    this.View.Model.SetValue(FIELD_MUSTINPUT_KEY, true, row);
                }
                else
                {
                    this.View.GetFieldEditor(FIELD_MUSTINPUT_KEY, row).Enabled = true; ;
                    this.View.Model.SetValue(FIELD_MUSTINPUT_KEY, defaultControl.MustInput, row);
                }
            }
            // A field with no FieldName ends up with a disabled editor showing the field's own
            // required flag, overriding the branches above.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.FieldName))
            {
                this.View.GetFieldEditor(FIELD_MUSTINPUT_KEY, row).Enabled = false;
                var mustInput = field.IsMustInput();
                this.View.Model.SetValue(FIELD_MUSTINPUT_KEY, mustInput, row);
            }
        }

        /// <summary>
        /// 设置批量操作字段配置
        /// </summary>
        /// <param name="defaultControl"></param>
        /// <param name="activityControl"></param>
        /// <param name="row"></param>
        /// <returns></returns>
        private bool SetBatchFieldControlConfig(BatchFieldElementControl defaultControl, BatchFieldElementControl activityControl, int row)
        {
            // The batch default is looked up in the metadata. A field that is missing, has no
            // entity, or fails BatchFieldValidate gets no row.
            Field field = _meta.BusinessInfo.GetField(defaultControl.Key);
            bool isAdd = false;
            if (field == null || field.Entity == null)
            {
                return isAdd;
            }
            if (WorkflowPlugInHelper.BatchFieldValidate(field))
            {
                if (this.View.Model.GetEntryRowCount(BATCH_ENTITY_KEY) <= row)
                {
                    this.View.Model.CreateNewEntryRow(BATCH_ENTITY_KEY);
                }
                this.View.Model.SetValue(BATCHFIELDKEY_KEY, defaultControl.Key, row);
                this.View.Model.SetValue(BATCHFIELDNAME_KEY, string.Format("{0}.{1}({2})", field.Entity.Name, field.Name, field.Key), row);
                // Saved lock and visible flags win over the defaults.
                if (activityControl != null)
                {
                    this.View.Model.SetValue(BATCHFIELDLOCK_KEY, activityControl.IsLock, row);
                    this.View.Model.SetValue(BATCHFIELDVISIABLE_KEY, activityControl.IsVisable, row);
                }
                else
                {
                    this.View.Model.SetValue(BATCHFIELDLOCK_KEY, defaultControl.IsLock, row);
                    this.View.Model.SetValue(BATCHFIELDVISIABLE_KEY, defaultControl.IsVisable, row);
                }
                isAdd = true;
            }
            return isAdd;
        }

        /// <summary>
        /// 设置菜单项控件配置
        /// </summary>
        /// <param name="layoutInfo"></param>
        /// <param name="defaultControl"></param>
        /// <param name="activityControl"></param>
        /// <param name="row"></param>
        /// <param name="collection"></param>
        /// <returns></returns>
        private bool SetMenuItemControlConfig(LayoutInfo layoutInfo, BarItemElementControl defaultControl, BarItemElementControl activityControl, int row, ElementControlCollection collection)
        {
            BarItem item = layoutInfo.GetFormAppearance().Menu.GetBarItem(defaultControl.Key);
            // Separators and items that run a workflow-capable operation get no row and do not
            // consume a row index.
            if (IgnoreWFOpConfig(item))
            {
                return false;
            }
            if (this.View.Model.GetEntryRowCount(ITEM_ENTITY_KEY) <= row)
            {
                this.View.Model.CreateNewEntryRow(ITEM_ENTITY_KEY);
            }
            this.View.Model.SetValue(ITEMKEY_KEY, defaultControl.Key, row);
            this.View.Model.SetValue(ITEMNAME_KEY, string.Format("{0}({1})", item.Caption, item.Key), row);
            if (activityControl != null)
            {
                this.View.Model.SetValue(ITEM_ENABLE_KEY, activityControl.IsLock, row);
                this.View.Model.SetValue(ITEM_VISIABLE_KEY, activityControl.IsVisable, row);
            }
            else
            {
                this.View.Model.SetValue(ITEM_ENABLE_KEY, defaultControl.IsLock, row);
                // With no saved entry, the attachment manager defaults to visible only when the
                // saved config has no menu items at all. This works because
                // UpdateMenuItemConfigModel always stores the attachment item.
                if (IsAttachmentMgr(item))
                {
                    //空、为null、不存在菜单配置
                    bool isDefaultVisibility = collection == null || collection.BarItemElementCollection == null || collection.BarItemElementCollection.Count < 1;
                    this.View.Model.SetValue(ITEM_VISIABLE_KEY, isDefaultVisibility, row);

                }
                else
                {
                    this.View.Model.SetValue(ITEM_VISIABLE_KEY, defaultControl.IsVisable, row);
                }
            }
            // Every menu row written here gets the value 2 in the type column.
            this.View.Model.SetValue(ITEMTYPE_KEY, 2, row);
            return true;
        }

        private bool IgnoreWFOpConfig(BarItem item)
        {
            if (item is BarSeperator)
            {
                return true;
            }
            bool hasWFOp = false;//是否流程操作
            // Only click actions with ActionId 23 are checked. Their first parameter is an
            // operation key, which is resolved to the form's operation and then to its operation
            // type through DctOpTypes.
            var invokeMethods = item.ClickActions.Where(p => p.ActionId == 23L).ToList();
            foreach (var invokeMethod in invokeMethods)
            {
                var opKey = invokeMethod.GetParameters()[0];
                var opEntity = _meta.BusinessInfo.GetForm().GetOperation(opKey);
                IGrouping<long, FormOperationType> dctOpType;
                if (opEntity == null || !DctOpTypes.TryGetValue(opEntity.OperationId, out dctOpType))
                {
                    continue;
                }
                var opType = dctOpType.First();
                // Operations with no known type, or whose type does not support workflow, do not
                // cause the item to be ignored.
                if (opType == null || opType.IsSupportWF == false)
                {
                    continue;
                }
                hasWFOp = true;
                break;
            }
            return hasWFOp;
        }

        /// <summary>
        /// Reports whether any click action with ActionId 23 calls the form operation whose
        /// OperationId is the attachment manager operation. A null item returns false.
        /// </summary>
        private bool IsAttachmentMgr(BarItem item)
        {
            if (item == null)
            {
                return false;
            }
            var invokeMethos = item.ClickActions.Where(p => p.ActionId == 23L).ToList();
            foreach (var invokeMethod in invokeMethos)
            {
                var opKey = invokeMethod.GetParameters()[0];
                var opEntity = _meta.BusinessInfo.GetForm().GetOperation(opKey);
                if (opEntity != null && opEntity.OperationId == FormOperation.Operation_AttachmentMgr)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 设置lbl显示
        /// </summary>
        private void SetLableDesc()
        {
            string descInfo = "";
            // The draft text explains that required fields are left out. The node text explains
            // the locked and visible settings and the "all" columns.
            if (OpenType == ActiveConfigType.Draft)
            {
                descInfo = ResManager.LoadKDString("     说明：流程发起界面配置的字段列表中不包括单据必录字段，即仅支持对单据中非必录字段的界面属性配置。", "002406030017932", SubSystemType.WORKFLOW);
            }
            else
            {
                descInfo = ResManager.LoadKDString("     说明：此处配置节点任务处理界面的字段、菜单的锁定和显示，“全部“列支持同时配置该流程的所有节点。", "002406000008445", SubSystemType.WORKFLOW); ;
            }
            this.View.GetControl(LABLEDESC_KEY).Text = descInfo;
        }

        /// <summary>
        /// 当前节点是否支持审批批操作
        /// </summary>
        /// <param name="acitvityId"></param>
        /// <returns></returns>
        private bool IsSuportBatch(string acitvityId)
        {
            if (OpenType == ActiveConfigType.Draft)
            {
                return false;
            }
            // The node id must parse as an int. If no activity matches, a KDException is thrown.
            Activity activity = this._prc.Activities.FirstOrDefault(p => p.ActivityId == Convert.ToInt32(acitvityId));
            if (activity == null)
            {
                throw new KDException(ResManager.LoadKDString("节点配置", "002406030017938", SubSystemType.WORKFLOW),
                                    ResManager.LoadKDString("找不到对应的流程节点！", "002406030017941", SubSystemType.WORKFLOW));
            }

            // Batch handling is allowed only when the node's first ApprovalAction has an
            // IsAllowBatchDeal setting. That setting's constant value decides.
            var hasApprovalAction = activity.ActionEvents.FirstOrDefault(p => p is ApprovalAction) as ApprovalAction;
            if (hasApprovalAction == null || hasApprovalAction.IsAllowBatchDeal == null)
            {
                return false;
            }
            return hasApprovalAction.IsAllowBatchDeal.GetConstValue<bool>();
        }
        /// <summary>
        /// 是否需要打开流程节点配置界面
        /// 1.配置选择活动节点
        /// 2.当前FORM存在人工活动节点
        /// </summary>
        private bool NeedOpenActiveConfig()
        {
            // True when any activity has an action event whose ActionEventTypeAttribute type is
            // HumanAction. This is the same test used to build the tree.
            return _prc.Activities.Any(act =>
            {
                var hasManualActivity = act.ActionEvents.Any(p => ((ActionEventTypeAttribute)(Attribute.GetCustomAttribute(p.GetType(), typeof(ActionEventTypeAttribute)))).ActionEventType == ActionEventType.HumanAction);
                return hasManualActivity;
            });
        }

        /// <summary>
        /// 更改视图布局使用者
        /// </summary>
        /// <param name="e"></param>
        private void ChangeLayoutFromUser(DataChangedEventArgs e)
        {
            // The message box is asynchronous: the change stays in the model until the user
            // answers, and the callback then keeps or reverts it.
            this.View.ShowMessage(ResManager.LoadKDString("更改选择的视图会清空对应的字段配置和菜单项配置的信息，是否更改视图信息？", "002406030017944", SubSystemType.WORKFLOW), MessageBoxOptions.YesNo, result =>
            {
                if (result == MessageBoxResult.Yes)
                {
                    // The new value may arrive as a layout record, in which case its Id is used.
                    var newValue = e.NewValue;
                    if (newValue is DynamicObject)
                    {
                        newValue = (newValue as DynamicObject)["Id"];
                    }
                    // Clearing the cache forces GetDefaultConfigByFormMeta to reload the metadata
                    // for the new layout. The grids are then rebuilt without any saved settings.
                    _layoutInfo = null;
                    this.GetDefaultConfigByFormMeta(Convert.ToString(newValue));
                    this.SetEntryConfig(null, false);
                }
                else
                {
                    var oldValue = e.OldValue;
                    if (oldValue is DynamicObject)
                    {
                        oldValue = (oldValue as DynamicObject)["Id"];
                    }
                    if (oldValue != null)
                    {
                        this.View.Model.BeginIniti();
                        this.View.Model.SetValue("FOrgId", oldValue);
                        this.View.Model.EndIniti();
                        this.View.UpdateView("FOrgId");
                        this.View.InvokeFieldUpdateService("FOrgId", 0);
                    }
                    // Writes the old layout id back inside BeginIniti and EndIniti, then refreshes
                    // the field on the client.
                    this.View.Model.BeginIniti();
                    this.View.Model.SetValue(LAYOUTFILED_KEY, oldValue);
                    this.View.Model.EndIniti();
                    this.View.UpdateView(LAYOUTFILED_KEY);
                    this.View.InvokeFieldUpdateService(LAYOUTFILED_KEY, 0);
                }
            }, string.Empty, MessageBoxType.Information);
        }

        /// <summary>
        /// 获取布局方案
        /// </summary>
        /// <param name="layoutId"></param>
        /// <returns></returns>
        private LayoutInfo GetLayoutInfoById(string layoutId)
        {
            // Both branches replace _meta, which every field lookup in this class uses. An empty
            // layout id loads the form with its default layout.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(layoutId))
            {
                _meta = MetaDataServiceHelper.Load(View.Context, this._formId, true) as FormMetadata;
            }
            else
            {
                _meta = MetaDataServiceHelper.Load(View.Context, this._formId, layoutId, true) as FormMetadata;
            }
            if (_meta == null)
            {
                return null;
            }
            // Returns null when the metadata cannot be loaded, and GetDefaultConfigByFormMeta then
            // leaves the defaults empty.
            return _meta.GetLayoutInfo();
        }

        /// <summary>
        /// 获取F7过滤器
        /// </summary>
        /// <returns></returns>
        private string GetLayoutFilter()
        {
            // Used by the by-number layout lookup. The form id is quote-escaped before use.
            return string.Format("FBASEOBJECTID = '{0}'", EscapeSqlValue(_formId));
        }

        /// <summary>
        /// 删除表单加入控件列表时，给控件添加的dataUrl
        /// </summary>
        private void RemoveTreeViewDataUrl()
        {
            var treView = this.View.GetControl<TreeView>(TREE_KEY);
            // FormState is looked up by reflection, whether it is public or not. If it is not
            // found, the method returns without changes.
            var formStateProperty = treView.GetType().GetProperty("FormState", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public);
            //兼容以前的版本
            if (formStateProperty == null)
                return;
            var formState = formStateProperty.GetValue(treView, null) as IDynamicFormState;
            if (formState == null)
                return;
            // Removes the setDataUrl call queued for the tree, then sends an empty URL in its
            // place.
            formState.RemoveInvokeControlMethod(treView.ControlAppearance, "setDataUrl");
            treView.SetDataUrl(new DataUrl() { Url = "" });
        }

        #endregion
    }
}
#pragma warning restore CS1591 // 缺少对公共可见类型或成员的 XML 注释
