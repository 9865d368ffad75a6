/*
 * Lets many bills of one target form be edited, saved and acted on together as rows of this form's
 * "FBatchEntity" grid. The "TargetFormId" open parameter names the target form, and
 * OnSetBusinessInfo must run first because GetOpenParm, called there, fills every metadata field
 * that OnSetLayoutInfo, OnInitialize and the row builders read. Target header fields and their
 * appearances are cloned into this form's second entity, so each grid row mirrors one bill. Loaded
 * bills are kept in BillDataCache by Id and locked through network control while shown. Toolbar
 * keys are dispatched through a dictionary to Save, Audit, Submit, Delete, Push and similar
 * actions, which turn the chosen rows back into bill objects, call the platform services, then
 * reload the affected bills and copy their values into the rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Kingdee.BOS;
using Kingdee.BOS.BusinessEntity.ConvertTracker;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DependencyRules;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.List.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata.ConvertElement;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn.Common
{
    /// <summary>
    /// 制造批量维护界面基类插件
    /// </summary>
    [Description("制造批量维护界面基类插件")]
    public class AbstractBatchEditPlugin : AbstractMFGDynamicFormPlugIn
    {
        #region 变量

        // 单据标识
        public const string CONST_PARM_TARGETEDITFORMID = "TargetFormId";
        // web中辅助属性表单标识
        protected const string CONST_BD_FLEXSITEMDETAILV = "BD_FLEXSITEMDETAILV";
        /// <summary>
        /// Filled only by GetOpenParm from the open parameter; it is the form id used to load
        /// target metadata, open the selection list, build the network control filter and query
        /// workflow instances.
        /// </summary>
        private string _targetFormId = string.Empty;
        // 目标单据原始元数据
        protected FormMetadata _oriTargetFormMetadata;

        /// <summary>
        /// Result of ObjectUtils.CreateCopy on the target metadata; its business and layout info
        /// are the ones reshaped for the grid, while _oriTargetFormMetadata is the one passed to
        /// Save, Delete and SetBillStatus.
        /// </summary>
        private FormMetadata _targetFormMetadata;//目标单据
        /// <summary>
        /// Business info of the target form; its first entity's fields are cloned into the batch
        /// entity, and its dynamic type is used to load bills and to create new bill objects when a
        /// row has no Id.
        /// </summary>
        private BusinessInfo _targetBusinessInfo;//目标单据bll信息

        /// <summary>
        /// Layout of the target form; GetTargetAp reads the header entity's appearances from it to
        /// build grid columns.
        /// </summary>
        private LayoutInfo _targetLayoutinfo;
        /// <summary>
        /// Key of the target's Entrys[0]; only field appearances whose EntityKey equals it become
        /// grid columns in OnSetLayoutInfo.
        /// </summary>
        private string _targetHeadEntityKey;
        /// <summary>
        /// Holds the Entity object, not a key string: GetOpenParm sets it to Entrys[1] of this
        /// form's business info, and every cloned field and appearance is re-pointed to it.
        /// </summary>
        protected Entity _myEntityKey;

        /// <summary>
        /// Business info of this batch form, extended in CreateBusinessByTargetInfo with the cloned
        /// target fields and handed to the framework as the form's business info.
        /// </summary>
        private BusinessInfo _myBusinessInfo;//单据BLL
        /// <summary>
        /// Layout of this batch form, extended in OnSetLayoutInfo with the target's appearances and
        /// handed to the framework as the form's layout.
        /// </summary>
        private LayoutInfo _myLayoutInfo;//单据Layoutinfo

        //自动选择行标识
        protected bool IsAutoSelected = false;
        //数据读取完毕标识
        protected bool IsLoadDataEnd = false;
        /// <summary>
        /// 缓存的操作实体
        /// </summary>
        private Dictionary<long, DynamicObject> _billDataCache = new Dictionary<long, DynamicObject>();

        /// <summary>
        /// Maps a toolbar key to the action it runs; filled by BulidBarItemActionMap through
        /// AddOprationToDic, which uses Dictionary.Add, so registering the same key twice throws.
        /// </summary>
        private Dictionary<string, Action> _dicOperation = new Dictionary<string, Action>();
        /// <summary>
        /// Lock results of the latest StartNetworkCtrl call made in BindItemsToView;
        /// StopNetworkCtrl commits all of them or only those whose InterID matches given ids.
        /// </summary>
        protected List<NetworkCtrlResult> networkCtrlResults = new List<NetworkCtrlResult>();
        /// <summary>
        /// Set by GetTargeFieldAppearance to the ordered list of target appearances that
        /// OnSetLayoutInfo turns into columns.
        /// </summary>
        private List<Appearance> _lstFieldAppearance = new List<Appearance>();
        /// <summary>
        /// Passed to SetEntryFieldVisableByFliter in AfterBindData; nothing in this class assigns
        /// it besides the setter.
        /// </summary>
        private string _columnSetting = string.Empty;
        /// <summary>
        /// When true, BindItemsToView lists the bills whose network lock could not be started;
        /// those bills are left out of the grid either way.
        /// </summary>
        private bool _isStartNetCtrlForList = true;

        /// <summary>
        /// 当前已被选择的行
        /// </summary>
        protected int CurrSelectedIndex = -1;
        #endregion

        #region 属性
        /// <summary>
        /// 记录当前单据状态字段Key
        /// </summary>
        protected virtual string BillStatusFieldKey { get; private set; }

        /// <summary>
        /// 操作
        /// </summary>
        public virtual string OperationNumber { get; set; }

        /// <summary>
        /// 目标单据标识
        /// </summary>
        public string TargetFormId
        {
            get
            {
                return this._targetFormId;
            }
            set
            {
                this._targetFormId = value;
            }
        }

        /// <summary>
        /// 目标单据元数据
        /// </summary>
        public BusinessInfo TargetBusinessInfo
        {
            get
            {
                return this._targetBusinessInfo;
            }
            set
            {
                this._targetBusinessInfo = value;
            }
        }

        /// <summary>
        /// 目标单据Layoutinfo
        /// </summary>
        public LayoutInfo TargetLayoutInfo
        {
            get
            {
                return this._targetLayoutinfo;
            }
            set
            {
                this._targetLayoutinfo = value;
            }
        }

        /// <summary>
        /// 获取目标单据头EntityKey
        /// </summary>
        public string TargetHeadEntityKey
        {
            get
            {
                return this._targetHeadEntityKey;
            }
            set
            {
                this._targetHeadEntityKey = value;
            }
        }

        /// <summary>
        /// 批量编辑单据元数据
        /// </summary>
        public BusinessInfo MyBusinessInfo
        {
            get
            {
                return this._myBusinessInfo;
            }
            set
            {
                this._myBusinessInfo = value;
            }
        }

        /// <summary>
        /// 批量编辑单据的LayoutInfo
        /// </summary>
        public LayoutInfo MyLayoutInfo
        {
            get
            {
                return this._myLayoutInfo;
            }
            set
            {
                this._myLayoutInfo = value;
            }
        }

        /// <summary>
        /// 原始单据数据字典
        /// </summary>
        public Dictionary<long, DynamicObject> BillDataCache
        {
            get
            {
                return this._billDataCache;
            }
            set
            {
                this._billDataCache = value;
            }
        }

        /// <summary>
        /// 属于批量维护界面的控制按钮
        /// </summary>
        public List<Appearance> LstFieldAppearance
        {
            get
            {
                return this._lstFieldAppearance;
            }
            set
            {
                this._lstFieldAppearance = value;
            }
        }

        /// <summary>
        /// 列维护
        /// </summary>
        public string ColumnSetting
        {
            get
            {
                return this._columnSetting;
            }
            set
            {
                this._columnSetting = value;
            }
        }

        /// <summary>
        /// 单据辅助属性字段Key
        /// 默认为FAuxPropId
        /// </summary>
        public virtual string AuxPropFieldKey
        {
            // Compared case-insensitively in DataChanged and in FillFlexFieldPKValue to decide
            // which flexible field gets its auxiliary property id resolved.
            get
            {
                return "FAuxPropId";
            }
        }

        /// <summary>
        /// 判断是否列表启用网络控制
        /// </summary>
        public bool IsStartNetCtrlForList
        {
            get
            {
                return _isStartNetCtrlForList;
            }

            set
            {
                this._isStartNetCtrlForList = value;
            }
        }

        #endregion

        #region 事件

        /// <summary>
        /// 设置Businfo
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            // The base call comes first, then GetOpenParm must run before
            // CreateBusinessByTargetInfo, because that method reads _myBusinessInfo and
            // _myEntityKey, which GetOpenParm assigns.
            base.OnSetBusinessInfo(e);
            this.GetOpenParm();//获取发布参数
            // CreateBusinessByTargetInfo extends _myBusinessInfo in place and returns the same
            // instance, so the framework and this plugin share one business info object.
            BusinessInfo targetNewBussInfo = this.CreateBusinessByTargetInfo(_targetBusinessInfo);

            // The same info is set as both form and bill business info, so lookups through either
            // path see the cloned target fields.
            e.BusinessInfo = targetNewBussInfo;
            e.BillBusinessInfo = targetNewBussInfo;
        }

        /// <summary>
        /// 设置Layoutinfo
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            base.OnSetLayoutInfo(e);
            // Appearances come back ordered by GetFieldOrder, with any appearance not named there
            // appended after them; only header field appearances are used below.
            List<Appearance> lstNewTargetAp = GetTargeFieldAppearance();//根据GetFieldOrder过滤字段及排序
            int lcid = this.Context.UserLocale.LCID;
            //构建用户自己的系统属性
            EntityAppearance myEntityAppearance = _myLayoutInfo.GetEntityAppearance(_myEntityKey.Key);
            // New columns are numbered after the entity's highest existing ColIndex; for example,
            // with a highest index of 5 and three qualifying header fields, they get 6, 7 and 8.
            int maxColIndex = myEntityAppearance.Layoutinfo.GetFieldAppearances().Max(p => p.ColIndex);
            //列表和单据头上都有但需要根据格式维护界面设置的字段（抵消字段）
            List<string> lstHideField = this.GetHideField();

            //字段列宽
            List<Tuple<string, string, int>> lstField = this.GetFieldShowParam();

            foreach (ControlAppearance ap in lstNewTargetAp)
            {
                // Takes plain field appearances (not proxies) whose EntityKey equals the target
                // header key; the double negation on EntityKey reads as an equality test.
                if (ap is FieldAppearance && (!(ap is ProxyFieldAppearance)) && !(ap.EntityKey != this._targetHeadEntityKey))
                {
                    maxColIndex++;
                    // The appearance is moved to the batch entity and bound to the cloned field of
                    // the same key, which CreateBusinessByTargetInfo added earlier, so columns and
                    // fields line up by key.
                    ap.EntityKey = _myEntityKey.Key;
                    (ap as FieldAppearance).ColIndex = maxColIndex;
                    (ap as FieldAppearance).Field = _myBusinessInfo.GetField(ap.Key);

                    //字段列宽处理
                    if (!ListUtils.IsEmpty(lstField))
                    {
                        // Widths from GetFieldShowParam are matched by key ignoring case, and the
                        // first match's Item3 is used; a field with no entry, or an empty list,
                        // gets "100". Only the current user's locale width is set.
                        var lstTupleDatas = lstField.Where(w => StringUtils.EqualsIgnoreCase(w.Item1, ap.Key));
                        if (!ListUtils.IsEmpty(lstTupleDatas))
                        {
                            ap.Width[lcid] = lstTupleDatas.FirstOrDefault().Item3.ToString();
                        }
                        else
                        {
                            ap.Width[lcid] = "100";
                        }
                    }
                    else
                    {
                        ap.Width[lcid] = "100";
                    }
                    //处理在格式维护界面列界面和单据头界面字段中都设置了，需要抵消列界面的情况
                    if (lstHideField.Contains(ap.Key))
                    {
                        // Fields returned by GetHideField keep their column but have their Visible
                        // value replaced.
                        ap.Visible = 12;
                    }

                    // Each appearance is added to both the entity's own layout and the whole form
                    // layout; the grid below is rebuilt from the entity's layout.
                    myEntityAppearance.Layoutinfo.Add(ap);
                    _myLayoutInfo.Add(ap);
                }
            }
            // Form and bill layout both point to the extended _myLayoutInfo, mirroring what
            // OnSetBusinessInfo does for business info.
            e.LayoutInfo = _myLayoutInfo;
            e.BillLayoutInfo = e.LayoutInfo;

            // The grid control is rebuilt from the extended entity appearance so that the appended
            // columns exist in the client grid.
            EntryGrid entryGrid = this.View.GetControl<EntryGrid>(_myEntityKey.Key);
            // 按照构建的_myLayoutInfo重新构建一次行表格列表
            entryGrid.CreateDyanmicList(_myLayoutInfo.GetEntityAppearance(_myEntityKey.Key));

        }

        /// <summary>
        /// 列表列宽设置规律默认为100，返回Tuple<fieldKey, assistantValue, width>
        /// </summary>
        /// <returns></returns>
        public virtual List<Tuple<string, string, int>> GetFieldShowParam()
        {
            // Default is an empty list, which makes every appended column 100 wide.
            return new List<Tuple<string, string, int>>();
        }

        /// <summary>
        /// OnInitialize()
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // The toolbar map is built here, once, before any toolbar click can reach
            // ExcelOperationByNum.
            base.OnInitialize(e);

            BulidBarItemActionMap();

            // BillStatusFieldKey must name a field of MyBusinessInfo, since its entity key is read
            // from the returned field; the rule added next calls LockMainOrg whenever that status
            // field changes.
            string statusEntityKey = MyBusinessInfo.GetField(BillStatusFieldKey).EntityKey;
            //自定义规则：主业务组织锁定
            this.View.RuleContainer.AddPluginRule(statusEntityKey, RaiseEventType.ValueChanged, LockMainOrg, BillStatusFieldKey);
        }

        /// <summary>
        /// AfterBarItemClick
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            // Actions run only after VaildateOperationPermission passes; keys without a registered
            // action are ignored by ExcelOperationByNum.
            base.AfterBarItemClick(e);
            if (this.VaildateOperationPermission(e.BarItemKey))
            {
                this.ExcelOperationByNum(e.BarItemKey);
            }
        }

        /// <summary>
        /// 实体值变化前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            // Remembers the row whose check box is being changed by the user, so
            // AutoSelectByShortcutKeys leaves that row to the user's own change.
            switch (e.Key)
            {
                // 选择列
                case "FChoose":
                    CurrSelectedIndex = e.Row;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 单元格单击后事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);

            // Auto selection applies only to clicks on the batch grid.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FBatchEntity"))
            {
                // Auto selection is two-step: every loader resets IsAutoSelected to false, the
                // first click after DataUpdateEnd sets it true, and only later clicks tick the
                // selected rows.
                if (IsAutoSelected)
                {
                    // For plan orders, the user parameter "IsNotCheckCurLine" is loaded on every
                    // click; when it is false or absent, selected rows are ticked as for any other
                    // form.
                    if (StringUtils.EqualsIgnoreCase(_targetFormId, "PLN_PLANORDER"))//计划订单按用户参数决定是否自动勾选当前行
                    {
                        FormMetadata planOrderBatchParam = MetaDataServiceHelper.Load(this.Context, "PLN_PlanOrderBatchParam", true) as FormMetadata;
                        DynamicObject iUserPara = UserParamterServiceHelper.Load(this.Context, planOrderBatchParam.BusinessInfo, this.Context.UserId, "PLN_PLANORDERBATCH", "UserParameter");
                        if (!iUserPara.GetDynamicObjectItemValue("IsNotCheckCurLine", false))
                        {
                            AutoSelectByShortcutKeys(e.Key, e.Row);
                        }
                    }
                    else
                    {
                        AutoSelectByShortcutKeys(e.Key, e.Row);
                    }
                }
                else
                {
                    if (IsLoadDataEnd)
                    {
                        IsAutoSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// 加载数据结束
        /// </summary>
        public override void DataUpdateEnd()
        {
            base.DataUpdateEnd();
            // Marks that the first data load has finished, which lets EntityRowClick arm auto
            // selection.
            IsLoadDataEnd = true;
        }

        /// <summary>
        /// EntryBarItemClick(BarItemClickEventArgs e)
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);

            // The chosen rows are read before the switch, so both actions work on the rows ticked
            // in FChoose, not on the grid's highlighted rows.
            EntryEntity lEntryEntity = MyBusinessInfo.GetEntryEntity("FBatchEntity");
            DynamicObjectCollection lDynObjColl = this.View.Model.GetEntityDataObject(lEntryEntity);
            List<DynamicObject> lstChooseEntryRow = GetSelectedItems();
            // Keys are upper-cased, so the match ignores the case of the bar item key.
            switch (e.BarItemKey.ToUpper())
            {
                // Each chosen row is found by its position in the live row collection and deleted
                // from the model.
                case "TBDELETEENTRY":
                    foreach (DynamicObject dyObj in lstChooseEntryRow)
                    {
                        this.View.Model.DeleteEntryRow("FBatchEntity", lDynObjColl.IndexOf(dyObj));
                        this.View.UpdateView("FBatchEntity", lDynObjColl.IndexOf(dyObj));
                    }
                    // Cancelling keeps the platform from running its own handling of the same
                    // entry button.
                    e.Cancel = true;
                    break;
                case "TBCOPY":
                    // OperationNumber is set to "CopyEntryRow" only while rows are copied, so code
                    // reacting to the copied rows can tell a copy apart; it is cleared back to ""
                    // afterwards.
                    this.OperationNumber = "CopyEntryRow";
                    foreach (DynamicObject dyObj in lstChooseEntryRow)
                    {
                        this.View.Model.CopyEntryRow("FBatchEntity", lDynObjColl.IndexOf(dyObj), -1, false);
                        this.View.UpdateView("FBatchEntity", lDynObjColl.IndexOf(dyObj));
                    }
                    e.Cancel = true;
                    this.OperationNumber = "";
                    break;
                default:
                    // Any other entry button is left to the platform.
                    e.Cancel = false;
                    break;
            }
        }

        /// <summary>
        /// 操作校验之前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            // Kept as an override point; it only calls the base.
            base.BeforeDoOperation(e);
        }

        /// <summary>
        /// 填基础资料录入项之前触发，通过设置e.Cancel，来控制是否弹出基础资料录入界面，或者清空某基础资料录入项的数据
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            // Kept as an override point; it only calls the base.
            base.BeforeF7Select(e);
        }

        /// <summary>
        /// 填基础资料录入项之后触发，可以单据体获取行号以及基础资料返回的记录集等操作
        /// </summary>
        /// <param name="e"></param>
        public override void AfterF7Select(AfterF7SelectEventArgs e)
        {
            // Kept as an override point; it only calls the base.
            base.AfterF7Select(e);
        }

        public override void OnLoad(EventArgs e)
        {
            // Double-click events on the grid are enabled before the base load runs.
            EntryGrid eg = this.View.GetControl<EntryGrid>(this._myEntityKey.Key);
            eg.SetFireDoubleClickEvent(true);
            base.OnLoad(e);
        }

        public override void BeforeClosed(BeforeClosedEventArgs e)
        {
            base.BeforeClosed(e);
            // Releases every network lock taken by the last bind when the form closes.
            this.StopNetworkCtrl();
        }

        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            base.AfterDeleteRow(e);
            // Releases only the lock for the deleted row's Id, matched as a string against the
            // lock InterID.
            this.StopNetworkCtrl(new string[] { e.DataEntity["Id"].ToString() });
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // Only a change to the auxiliary property field that carries flexible data triggers id
            // resolution; every grid row is passed, with e.Row selecting which one is handled.
            if (StringUtils.EqualsIgnoreCase(e.Field.Key, this.AuxPropFieldKey) && e.FlexField != null)
            {
                var dataEntities = Model.DataObject["BatchEntity"] as DynamicObjectCollection;
                this.FillFlexFieldPKValue(this.View.Context, this.MyBusinessInfo, dataEntities.ToArray(), e.Row);
            }
        }

        /// <summary>
        /// 界面数据绑定
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // Status-based locking is applied first, then the column visibility hook runs with no
            // filter and the stored ColumnSetting.
            this.SetEntryFieldEnabledByStatus();
            this.SetEntryFieldVisableByFliter(null, ColumnSetting);
        }

        /// <summary>
        /// 根据过滤参数设置字段可见性
        /// </summary>
        /// <param name="filterParam">过滤参数</param>
        ///  <param name="columnSetting">列过滤系统参数</param>
        public virtual void SetEntryFieldVisableByFliter(FilterParameter filterParam = null, string columnSetting = null)
        {
        }
        #endregion


        #region 方法
        /// <summary>
        /// 获取发布参数
        /// </summary>
        public virtual void GetOpenParm()
        {
            //获取单据标识变量名
            this._targetFormId = this.View.OpenParameter.GetCustomParameter(CONST_PARM_TARGETEDITFORMID) as string;
            // A missing "TargetFormId" is reported to the user with a message box.
            if (string.IsNullOrWhiteSpace(this._targetFormId))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请在发布参数中设置目标单据标识", "015065000012531", SubSystemType.MFG), ResManager.LoadKDString("计划批量维护", "015065000012532", SubSystemType.MFG));
            }

            // The working copy is reshaped for the grid, while the second load below is kept
            // unchanged for the service calls that save and change status.
            this._targetFormMetadata = ObjectUtils.CreateCopy(MetaDataServiceHelper.GetFormMetaData(this.View.Context, this._targetFormId)) as FormMetadata;
            // 保留原始元数据以供保存功能
            this._oriTargetFormMetadata = MetaDataServiceHelper.GetFormMetaData(this.View.Context, this._targetFormId);

            // This form's own metadata is taken through ObjectUtils.CreateCopy before
            // CreateBusinessByTargetInfo and OnSetLayoutInfo add fields and appearances to it.
            this._myBusinessInfo = ObjectUtils.CreateCopy(View.OpenParameter.FormMetaData.BusinessInfo) as BusinessInfo;
            this._myLayoutInfo = ObjectUtils.CreateCopy(View.OpenParameter.FormMetaData.GetLayoutInfo()) as LayoutInfo;

            this._targetBusinessInfo = this._targetFormMetadata.BusinessInfo;
            this._targetLayoutinfo = this._targetFormMetadata.GetLayoutInfo();
            // Entrys[0] of the target is treated as its header; Entrys[1] of this form must be the
            // batch grid entity, so the batch form needs at least two entities.
            this._targetHeadEntityKey = this._targetBusinessInfo.Entrys[0].Key;
            this._myEntityKey = this._myBusinessInfo.Entrys[1];
        }

        /// <summary>
        /// 创建当前单据BusinessInfo
        /// </summary>
        /// <returns>当前单据BusinessInfo</returns>
        public virtual BusinessInfo CreateBusinessByTargetInfo(BusinessInfo targetBusiness)
        {
            //根据keys过滤需要修改的字段，并替换掉其字段的Entity属性
            foreach (var field in this.GetTargetField(targetBusiness))
            {
                // Each field is cloned before editing, so the target metadata's own field objects
                // are not re-pointed; proxy fields are skipped.
                var newAddField = field.Clone() as Field;
                if ((newAddField as ProxyField) != null) continue;
                // The clone is moved onto the batch entity so its value lives on each grid row.
                newAddField.EntityKey = _myEntityKey.Key;
                newAddField.Entity = _myEntityKey;

                //如果是单据头的基础资料，则修改其ControlField的属性
                if (newAddField is BaseDataField && (newAddField as BaseDataField).ControlField != null)
                {
                    // A header base data field's ControlField is moved with it, so both live on
                    // the same row.
                    var tempBaseDataField = newAddField as BaseDataField;
                    tempBaseDataField.ControlField.EntityKey = _myEntityKey.Key;
                    tempBaseDataField.ControlField.Entity = _myEntityKey;
                }

                // The field is added before its children are trimmed; the trimming below changes
                // the object already held by _myBusinessInfo.
                this._myBusinessInfo.Add(newAddField);

                //删除字段中克隆的多余子字段
                newAddField.UpdateActions.Clear();
                List<Field> lstChildrenField = newAddField.ChildrenFields;
                // Child fields are kept only when their entity is a header entity or already the
                // batch entity; the others are collected first and then removed from the back of
                // the array.
                var remvenfields = lstChildrenField.Where(t => !(t.Entity is HeadEntity) &&
                                                           !(t.Entity).Equals(this._myEntityKey))
                                                .ToArray();
                //从后向前移除
                for (int r = remvenfields.Length - 1; r >= 0; r--)
                {
                    newAddField.ChildrenFields.Remove(remvenfields[r]);
                }
                //重置字段的Entity属性
                if (!ListUtils.IsEmpty(newAddField.ChildrenFields))
                {
                    foreach (var jsonProp in newAddField.ChildrenFields)
                    {
                        // Remaining child fields that are not on the batch entity are re-pointed
                        // to it.
                        if (!jsonProp.Entity.Equals(this._myEntityKey))
                        {
                            jsonProp.Entity = this._myEntityKey;
                            jsonProp.EntityKey = this._myEntityKey.Key;
                        }
                    }
                }
            }

            // The batch entity's primary key field name is set to the target form's PkFieldName,
            // so a row's key column carries the same name as the bill key.
            _myBusinessInfo.Entrys[1].EntryPkFieldName = targetBusiness.GetForm().PkFieldName;

            // Called with true after all fields are added, so the entity types are rebuilt and
            // include the cloned fields before rows are created.
            this._myBusinessInfo.GetDynamicObjectType(true);

            return _myBusinessInfo;
        }

        /// <summary>
        /// 获取目标单据的所有字段
        /// </summary>
        /// <param name="targetBusiness"></param>
        /// <returns></returns>
        public virtual List<Field> GetTargetField(BusinessInfo targetBusiness)
        {
            // Default: every field of the target's first entity, proxies included;
            // CreateBusinessByTargetInfo skips the proxies.
            return targetBusiness.Entrys[0].Fields;
        }

        /// <summary>
        /// 获取属于批量维护界面的字段顺序
        /// </summary>
        public virtual List<string> GetFieldOrder()
        {
            List<string> lstFieldOrder = new List<string>();
            // Header field keys sorted by ListTabIndex; the result sets column order in
            // GetTargeFieldAppearance.
            lstFieldOrder = _targetBusinessInfo.Entrys[0].Fields.OrderBy(p => p.ListTabIndex).Select(p => p.Key).ToList();
            return lstFieldOrder;
        }

        /// <summary>
        /// 获取在批量维护界面需要隐藏的头字段控件
        /// </summary>
        /// <returns></returns>
        public virtual List<string> GetHideField()
        {
            // Default is empty, so no column is hidden.
            return new List<string>();
        }

        /// <summary>
        /// 获取目标单据的字段外观
        /// </summary>
        /// <returns></returns>
        public virtual List<Appearance> GetTargeFieldAppearance()
        {
            //获取目标单据中对应的字段界面对象
            List<Appearance> lstTargetAp = GetTargetAp();

            //根据GetFieldOrder过滤字段及排序
            List<Appearance> lstFieldAppearance = new List<Appearance>();
            // Each key is looked up among the target appearances ignoring case, giving the ordered
            // part of the list.
            List<string> lstOrder = this.GetFieldOrder();
            foreach (var item in lstOrder)
            {
                Appearance appearance = lstTargetAp.FirstOrDefault(p => StringUtils.EqualsIgnoreCase(p.Key, item));
                if (item != null)
                {
                    lstFieldAppearance.Add(appearance);
                }
            }

            #region 添加剩余字段

            // Except compares references, so every appearance not picked by key is appended in its
            // original order; for keys [A, B] and appearances {B, C, A} the result is A, B, C.
            List<Appearance> lstLeftAppearance = lstTargetAp.Except(lstFieldAppearance).ToList();
            lstLeftAppearance.ForEach(p => lstFieldAppearance.Add(p));
            #endregion
            // The ordered list is stored in LstFieldAppearance as well as returned.
            this.LstFieldAppearance = lstFieldAppearance;
            return lstFieldAppearance;
        }

        /// <summary>
        /// 获取目标单据的LayoutInfo
        /// </summary>
        /// <returns></returns>
        public virtual List<Appearance> GetTargetAp()
        {
            List<Appearance> lstFieldAppearance = new List<Appearance>();
            // Only the appearances inside the header entity's own layout are returned.
            EntityAppearance entityAppearance = _targetLayoutinfo.GetEntityAppearance(this._targetHeadEntityKey);
            lstFieldAppearance.AddRange(entityAppearance.Layoutinfo.Appearances);
            return lstFieldAppearance;
        }

        /// <summary>
        /// 把单据数据填入分录中的批量编辑数据
        /// </summary>
        /// <param name="lstBillData"></param>
        public virtual void FillEntryGridData(List<DynamicObject> lstBillData)
        {
            // An empty or null list leaves the grid as it is.
            if (ListUtils.IsEmpty(lstBillData)) return;
            Entity entiry = _myBusinessInfo.GetEntity("FBatchEntity");
            DynamicObjectCollection lDynObjColl = this.View.Model.GetEntityDataObject(entiry);
            // Values set between BeginIniti and EndIniti are written while the model is in its
            // initialising state, so the whole batch is loaded before the refresh at the end.
            this.Model.BeginIniti();
            foreach (DynamicObject dyBillData in lstBillData)
            {
                // The row count before CreateNewEntryRow is the index of the row it appends; with
                // 3 rows, the new row is at index 3.
                int index = Model.GetEntryRowCount(_myEntityKey.Key);
                this.Model.CreateNewEntryRow(_myEntityKey.Key);

                var newRow = lDynObjColl[index];
                foreach (var field in _myBusinessInfo.Entrys[1].Fields)
                {
                    // FChoose is never copied, so loaded rows start unticked.
                    if (StringUtils.EqualsIgnoreCase(field.Key, "FChoose")) continue;
                    if (field.Key.Equals("FRowType", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Every row gets FRowType "2" instead of a value from the bill.
                        Model.SetValue(field.Key, "2", index);
                        continue;
                    }
                    // Fields without a dynamic property have nothing to copy; others are copied by
                    // PropertyName from the bill object.
                    if (field.DynamicProperty == null) continue;

                    Model.SetValue(field.Key, dyBillData[field.PropertyName], index);
                }

                // The row Id is set to the bill Id so ConvertViewDataToBillData can find the bill
                // in BillDataCache again.
                newRow["Id"] = dyBillData["Id"];
            }
            this.Model.EndIniti();
            // Status locks are reapplied and auto selection is disarmed, so the next grid click
            // only re-arms it.
            this.SetEntryFieldEnabledByStatus();
            this.IsAutoSelected = false;
            View.UpdateView();
        }

        /// <summary>
        /// 通过数据构造行数据
        /// </summary>
        /// <param name="lstBillData"></param>
        protected void BuildEntryItems(IEnumerable<DynamicObject> lstBillData)
        {
            if (ListUtils.IsEmpty(lstBillData)) return;
            // AddBillDataToCache clears the cache, so the cache afterwards holds exactly these
            // bills.
            this.AddBillDataToCache(lstBillData); //将数据源存放于缓存
            Entity entity = this.MyBusinessInfo.GetEntity("FBatchEntity");

            DynamicObjectCollection lDynObjColl1 = this.View.Model.GetEntityDataObject(entity);
            // Existing rows are dropped and new row objects are appended to the collection
            // directly, unlike FillEntryGridData, which creates them through the model.
            lDynObjColl1.Clear();
            DynamicObjectType dyType = entity.DynamicObjectType;
            Model.BeginIniti(); //开始缓存
            foreach (DynamicObject dynObj in lstBillData)
            {
                DynamicObject newRow = dyType.CreateInstance() as DynamicObject;

                foreach (var field in MyBusinessInfo.Entrys[1].Fields)
                {
                    if (StringUtils.EqualsIgnoreCase(field.Key, "FChoose")) continue;
                    if (field.Key.Equals("FRowType", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // Values go onto the detached row object through the model, using the same
                        // rules as FillEntryGridData: FChoose skipped, FRowType "2", other fields
                        // copied by PropertyName.
                        Model.SetValue(field, newRow, "2");
                        continue;
                    }
                    if (field.DynamicProperty == null) continue;

                    Model.SetValue(field, newRow, dynObj[field.PropertyName]);
                }

                newRow["Id"] = dynObj["Id"];

                lDynObjColl1.Add(newRow);
            }

            Model.EndIniti(); //结束缓存
            this.SetEntryFieldEnabledByStatus();
            this.IsAutoSelected = false;
            // Only the batch grid is refreshed.
            this.View.UpdateView("FBatchEntity");
        }

        /// <summary>
        /// 将批量维护界面分录数据转换为单据数据
        /// </summary>
        /// <param name="lstEntryData"></param>
        /// <returns></returns>
        public virtual Dictionary<DynamicObject, DynamicObject> ConvertViewDataToBillData(List<DynamicObject> lstEntryData)
        {
            Dictionary<DynamicObject, DynamicObject> dicRowMapBill = new Dictionary<DynamicObject, DynamicObject>();
            foreach (var row in lstEntryData)
            {
                DynamicObject billData = null;
                // A row with a positive Id must have its bill in BillDataCache: the dictionary
                // indexer throws when the key is absent. The cached object itself is returned and
                // is changed in place below.
                long id = Convert.ToInt64(row["Id"]);
                if (id > 0)
                {
                    billData = BillDataCache[id];
                }
                if (billData == null)
                {
                    // Rows without an Id get a new, empty bill object of the target type.
                    billData = new DynamicObject(this._targetBusinessInfo.GetDynamicObjectType());
                }
                // FFORMID is set to the target form id on every bill object, new or cached.
                billData["FFORMID"] = this.TargetFormId;
                // For each header field, the property holding the reference id is picked: the
                // referenced entity property for multi-select fields, the id property for base
                // data and related flexible fields, and the field's own property otherwise.
                foreach (var field in this._targetBusinessInfo.Entrys[0].Fields)
                {
                    //多选基础资料类型
                    DynamicProperty property;
                    if (field is MulBaseDataField)
                    {
                        property = (field as MulBaseDataField).RefEntityDynamicProperty;
                    }
                    else if (field is MulAssistantField)
                    {
                        property = (field as MulAssistantField).RefEntityDynamicProperty;
                    }
                    else if (field is BaseDataField)
                    {
                        property = (field as BaseDataField).RefIDDynamicProperty;
                    }
                    else if (field is RelatedFlexGroupField)
                    {
                        property = (field as RelatedFlexGroupField).RefIDDynamicProperty;
                    }
                    else
                    {
                        property = field.DynamicProperty;
                    }

                    // Fields without any such property are not copied.
                    if (property == null) continue;

                    if (field is LotField)
                    {
                        // For lot fields only the "_Text" value is copied from the row.
                        billData.SetDynamicObjectItemValue(field.PropertyName + "_Text", row[field.PropertyName + "_Text"]);
                    }
                    else if (field is MulBaseDataField || field is MulAssistantField)
                    {
                        //需要找到实体主键，用于排序;多选基础资料展示给用户的就是实体主键
                        var ids = (row[field.PropertyName] as DynamicObjectCollection).Select(v =>
                                   OtherExtend.ConvertTo<string>(v[1])).ToArray();
                        // Multi-select values are rebuilt from element index 1 of each row item
                        // and assigned through Model.SetValue, not by direct property assignment.
                        Model.SetValue(field, billData, ids);
                    }
                    else
                    {
                        // Other fields copy both the field's own property and the id property
                        // picked above.
                        billData.SetDynamicObjectItemValue(field.PropertyName, row[field.PropertyName]);
                        billData.SetDynamicObjectItemValue(property.Name, row[property.Name]);
                    }
                }
                // Subclasses get the row and its bill here for extra mapping, before the pair is
                // recorded.
                RowDataMapToBillData(row, billData);
                // Keys are bill objects and values are grid rows; two chosen rows sharing a
                // positive Id resolve to the same cached bill, and Dictionary.Add then throws.
                dicRowMapBill.Add(billData, row);
            }
            return dicRowMapBill;
        }

        /// <summary>
        /// 单据行数据转换单据数据
        /// 默认为空实现，需要时重写
        /// </summary>
        /// <param name="rowData"></param>
        /// <param name="billData"></param>
        public virtual void RowDataMapToBillData(DynamicObject rowData, DynamicObject billData)
        {

        }

        /// <summary>
        /// 构造单据栏折的点击事件
        /// </summary>
        public virtual void BulidBarItemActionMap()
        {
            // Split audit and split submit run the same actions as audit and submit; keys are
            // matched case-sensitively by the dictionary.
            AddOprationToDic("tbSave", this.Save);
            AddOprationToDic("tbAudit", this.Audit);
            AddOprationToDic("tbSplitAudit", this.Audit);
            AddOprationToDic("tbSelBill", this.SelBills);
            AddOprationToDic("tbSubmit", this.Submit);
            AddOprationToDic("tbSplitSubmit", this.Submit);
            AddOprationToDic("tbUnAudit", this.UnAudit);
            AddOprationToDic("tbCancel", this.Cancel);
            AddOprationToDic("tbDelete", this.Delete);
            AddOprationToDic("tbPush", this.Push);
        }

        /// <summary>
        /// 选单
        /// </summary>
        public virtual void SelBills()
        {
            // Opens the target form's list as a multi-select lookup, without organisation
            // isolation and with the quick filter shown; the permission item id is passed as
            // given.
            ListShowParameter lParam = new ListShowParameter();
            lParam.FormId = this._targetFormId;
            lParam.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            lParam.IsIsolationOrg = false;
            lParam.IsShowQuickFilter = true;
            lParam.IsShowUsed = true;
            lParam.IsShowApproved = false;
            lParam.IsShowFilter = false;
            lParam.MultiSelect = true;
            lParam.IsLookUp = true;
            lParam.ListType = 3;
            lParam.ParentPageId = this.View.PageId;
            // Only a ListSelectedRowCollection result is handled; any other return data, such as a
            // closed dialog, does nothing.
            this.View.ShowForm(lParam, delegate (FormResult result)
            {
                object obj = result.ReturnData;
                if (obj is ListSelectedRowCollection)
                {
                    var select = obj as ListSelectedRowCollection;
                    // 选单回写时清除所有已选择单据
                    CallBackAfterSelBills(select);
                }
            });
        }

        /// <summary>
        /// 保存之前判断
        /// </summary>
        /// <param name="lstChooseEntryRow"></param>
        public virtual bool BeforeSave(List<DynamicObject> lstChooseEntryRow)
        {
            // The returned flag means errors were found: Save stops when it is true.
            bool eachHasResult = false;//默认参数不为NULL
            var lstField = this.MyBusinessInfo.GetFieldList();//获取所有字段

            OperateResultCollection operateResults = new OperateResultCollection();
            foreach (var field in lstField)
            {
                // Only fields marked as must-input are checked, across every field of this form,
                // including the cloned ones.
                if (!field.IsMustInput())
                {
                    continue;
                }
                foreach (var row in lstChooseEntryRow)
                {
                    // The row number in the message is the position within the chosen rows,
                    // starting at 1; if grid rows 2 and 5 are chosen and row 5 is empty, the
                    // message says row 2.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(field.DynamicProperty.GetValue(row)))
                    {
                        eachHasResult = true;
                        operateResults.Add(new OperateResult() { PKValue = OrmUtils.GetPrimaryKeyValue(row), SuccessStatus = false, Message = string.Format(ResManager.LoadKDString("所选择的第{0}行数据，{1}字段必录！", "015065000012533", SubSystemType.MFG), lstChooseEntryRow.IndexOf(row) + 1, field.Name), Name = ResManager.LoadKDString("必录性校验", "015065000012534", SubSystemType.MFG) });
                    }
                }
            }
            if (eachHasResult)
            {
                // All missing values are reported in one batch dialog.
                this.View.ShowOperateResult(operateResults, "BOS_BatchTips");
            }
            return eachHasResult;
        }


        /// <summary>
        /// 保存
        /// </summary>
        public virtual void Save()
        {
            // Save works only on rows ticked in FChoose.
            List<DynamicObject> lstChooseEntryRow = GetSelectedItems();
            if (ListUtils.IsEmpty(lstChooseEntryRow))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要保存的数据！", "015065000012535", SubSystemType.MFG));
                return;
            }

            //调用批量处理前校验，可以在该方法中可复写插入对应特殊业务
            bool eachHasResult = this.BeforeSave(lstChooseEntryRow);
            // Nothing is saved if any chosen row lacks a must-input value.
            if (eachHasResult) return;

            // Rows become bill objects, cached ones edited in place and new ones created, and are
            // saved against the unmodified target metadata.
            var mapData = ConvertViewDataToBillData(lstChooseEntryRow);
            var dynObjs = mapData.Keys.ToArray();
            var result = BusinessDataServiceHelper.Save(this.View.Context, this._oriTargetFormMetadata.BusinessInfo, dynObjs, OperateOption.Create());
            this.ShowOperateResult(result, ResManager.LoadKDString("保存", "015065000012536", SubSystemType.MFG));
            // AfterSave reloads the saved bills and copies their values back into the matching
            // rows.
            this.AfterSave(result, mapData);
        }

        /// <summary>
        /// 下推
        /// </summary>
        public virtual void Push()
        {
            // Push, too, works on the ticked rows.
            List<DynamicObject> selectItems = this.GetSelectedItems();
            if (ListUtils.IsEmpty(selectItems))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要下推的数据！", "015065000012537", SubSystemType.MFG));
                return;
            }

            // The default ConvertSrcPushItem maps every item, so the empty-result message below is
            // reached only through an override that filters rows.
            var selectedRows = this.ConvertSrcPushItem(selectItems);
            if (ListUtils.IsEmpty(selectedRows))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("下推的数据都必须是审核未关闭状态！", "015065000012538", SubSystemType.MFG));
                return;
            }
            GetConvertBusinessFlowsResult getFlowResult = null;
            List<ConvertBillElement> bills = new List<ConvertBillElement>();
            List<ReplaceRelation> replaceRelations = new List<ReplaceRelation>();
            string errorMessage = string.Empty;
            // Finds the conversion flows for the selected bills; on failure its message, when
            // present, is shown and Push stops.
            if (!this.GetTargetBills(this.TargetFormId, selectedRows.ToArray(), ref errorMessage, out getFlowResult, out bills, out replaceRelations))
            {
                if (!string.IsNullOrWhiteSpace(errorMessage))
                {
                    this.View.ShowMessage(errorMessage);
                }
                return;
            }
            if (ListUtils.IsEmpty(bills))
            {
                this.View.ShowMessage(ResManager.LoadKDString("无可下推的目标单据！", "015065000012539", SubSystemType.MFG));
                return;
            }
            // At least one downstream form must be allowed by CheckBillsPermission under the given
            // permission item; otherwise Push stops.
            if (!this.CheckBillsPermission(bills, "fce8b1aca2144beeb3c6655eaf78bc34", this.View.Context))
            {
                this.View.ShowMessage(ResManager.LoadKDString("无权新增下游单据！", "015065000012540", SubSystemType.MFG));
                return;
            }
            string srcFId = this.TargetFormId;
            // Only the first flow's target form is pushed to.
            string targetFormId = bills.FirstOrDefault().FormID;
            var rules = ConvertServiceHelper.GetConvertRules(View.Context, srcFId, targetFormId);
            // The default rule for the source and target pair is passed as the rule key, else the
            // first rule; with no rules no key is passed and DoPush reports the missing rule.
            var pushRule = rules?.FirstOrDefault(t => t.IsDefault) ?? rules?.FirstOrDefault();
            // RealSourceFormId is set so DoPush looks up conversion rules from the batch target
            // form to this downstream form; DoPush's result is not used.
            OpFormReturnInfo retInfo = new OpFormReturnInfo(targetFormId, pushRule?.Key, getFlowResult.SrcMainOrgId);
            retInfo.RealSourceFormId = srcFId;
            this.DoPush(retInfo, selectedRows, OperateOption.Create());
        }

        /// <summary>
        /// 保存后处理，刷新界面数据，使其保存后的单据字段数据同步
        /// </summary>
        /// <param name="result"></param>
        /// <param name="mapData"></param>
        public virtual void AfterSave(IOperationResult result, Dictionary<DynamicObject, DynamicObject> mapData)
        {
            // Default post-save work is only the reload of successful bills into their rows.
            this.UpdateViewAfterOperater(result, mapData);
        }

        /// <summary>
        /// 撤销
        /// </summary>
        public virtual void Cancel()
        {
            List<DynamicObject> lstChooseEntryRow = GetSelectedItems();
            if (ListUtils.IsEmpty(lstChooseEntryRow))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要撤销的数据！", "015065000012541", SubSystemType.MFG));
                return;
            }
            // Collects workflow refusals and the service result in one result, so both are shown
            // together at the end.
            IOperationResult returnResult = new OperationResult();
            string actionName = ResManager.LoadKDString("撤销", "015065000012542", SubSystemType.MFG);
            var mapData = ConvertViewDataToBillData(lstChooseEntryRow);

            // The bills come from ConvertViewDataToBillData, so rows without an Id yield new
            // objects whose Id is passed on like any other.
            var succPkIds = mapData.Keys.ToList();

            // The same two-item status list is sent with every bill to SetBillStatus.
            List<object> billStatus = new List<object>();
            billStatus.Add("2");
            billStatus.Add("");
            List<KeyValuePair<object, object>> lstBillData = new List<KeyValuePair<object, object>>();
            foreach (DynamicObject sucRow in succPkIds)
            {
                // Bills with an unfinished workflow instance are refused with a fatal error whose
                // row index is the bill's position in the converted list.
                var instance = Convert.ToString(sucRow["Id"]);
                // 判断当前单据是否已经存在工作流实例，如果存在则需要明确提示该单据的状态是不会变成撤销的。
                var efWorkFlow = ProcManageServiceHelper.CheckUnCompletePrcInstExsit(this.Context, this.TargetFormId, instance);
                if (efWorkFlow)
                {
                    // {0}{1}已关联工作流实例。不允许在批量维护中{2}！
                    var billNo = DataEntityExtend.GetDynamicObjectItemValue<string>(sucRow, "BillNo");
                    var errorInfo = string.Format(ResManager.LoadKDString("{0}{1}已关联工作流实例。不允许在批量维护中{2}！", "015065000018260", SubSystemType.MFG),
                                                TargetBusinessInfo.GetForm().Name[Context.UserLocale.LCID],
                                                billNo,
                                                actionName);

                    returnResult.ValidationErrors.Add(new ValidationErrorInfo("", instance, succPkIds.IndexOf(sucRow), 0, instance, errorInfo, actionName, ErrorLevel.FatalError));
                }
                else
                    lstBillData.Add(new KeyValuePair<object, object>(instance, ""));
            }

            if (!ListUtils.IsEmpty(lstBillData))
            {
                // The status change runs under the "CancelAssign" operation against the unmodified
                // target metadata; it is called only when at least one bill is queued.
                var result = BusinessDataServiceHelper.SetBillStatus(this.Context, this._oriTargetFormMetadata.BusinessInfo, lstBillData, billStatus, "CancelAssign");
                returnResult.MergeResult(result);
                // Bills the service reports as successful are reloaded into their rows.
                this.UpdateViewAfterOperater(result, mapData);
            }
            // Refusals and service results are shown together, as a single message or a batch
            // dialog.
            ShowOperateResult(returnResult, actionName);
        }

        /// <summary>
        /// 反审核
        /// </summary>
        public virtual void UnAudit()
        {
            // Same flow as Cancel, but the status change runs under the "UnAudit" operation.
            List<DynamicObject> lstChooseEntryRow = GetSelectedItems();
            if (ListUtils.IsEmpty(lstChooseEntryRow))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要反审核的数据！", "015065000012543", SubSystemType.MFG));
                return;
            }
            IOperationResult returnResult = new OperationResult();
            string actionName = ResManager.LoadKDString("反审核", "015065000012544", SubSystemType.MFG);
            var mapData = ConvertViewDataToBillData(lstChooseEntryRow);
            var succPkIds = mapData.Keys.ToList();

            List<object> billStatus = new List<object>();
            billStatus.Add("2");
            billStatus.Add("");
            List<KeyValuePair<object, object>> lstBillData = new List<KeyValuePair<object, object>>();

            // As in Cancel, bills tied to an unfinished workflow are reported and left out of the
            // status change.
            foreach (DynamicObject sucRow in succPkIds)
            {
                var instance = Convert.ToString(sucRow["Id"]);
                // 判断当前单据是否已经存在工作流实例，如果存在则需要明确提示该单据的状态是不会变化的。
                var efWorkFlow = ProcManageServiceHelper.CheckUnCompletePrcInstExsit(this.Context, this.TargetFormId, instance);
                if (efWorkFlow)
                {
                    // {0}{1}已关联工作流实例。不允许在批量维护中{2}！
                    var billNo = DataEntityExtend.GetDynamicObjectItemValue<string>(sucRow, "BillNo");
                    var errorInfo = string.Format(ResManager.LoadKDString("{0}{1}已关联工作流实例。不允许在批量维护中{2}！", "015065000018260", SubSystemType.MFG),
                                                TargetBusinessInfo.GetForm().Name[Context.UserLocale.LCID],
                                                billNo,
                                                actionName);

                    returnResult.ValidationErrors.Add(new ValidationErrorInfo("", instance, succPkIds.IndexOf(sucRow), 0, instance, errorInfo, actionName, ErrorLevel.FatalError));
                }
                else
                    lstBillData.Add(new KeyValuePair<object, object>(instance, ""));
            }
            if (!ListUtils.IsEmpty(lstBillData))
            {
                // Only bills without a workflow instance reach the service.
                var result = BusinessDataServiceHelper.SetBillStatus(this.Context, this._oriTargetFormMetadata.BusinessInfo, lstBillData, billStatus, "UnAudit");
                returnResult.MergeResult(result);
                this.UpdateViewAfterOperater(result, mapData);
            }
            ShowOperateResult(returnResult, actionName);
        }

        /// <summary>
        /// 提交
        /// </summary>
        public virtual void Submit()
        {
            // Submit first saves the chosen rows, then submits the saved bills with workflow, and
            // reloads only bills whose submit succeeded.
            List<IOperationResult> lstResult = new List<IOperationResult>();
            var selectedItems = GetSelectedItems();
            if (ListUtils.IsEmpty(selectedItems))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要提交的数据！", "015065000012545", SubSystemType.MFG));
                return;
            }

            //创建对象
            OperateResultCollection operateResults = new OperateResultCollection();
            Dictionary<DynamicObject, DynamicObject> mapData = null;
            List<ValidationErrorInfo> validationErrorInfos;
            // Rows still in status "Z" are rejected by SubmitCheck and reported; the rest go on.
            var dynObjs = SubmitCheck(selectedItems, out validationErrorInfos);
            if (!ListUtils.IsEmpty(validationErrorInfos))
            {
                foreach (var info in validationErrorInfos)
                {
                    operateResults.Add(new OperateResult() { PKValue = info.BillPKID, SuccessStatus = false, Message = info.Message, Name = info.Title });
                }
            }

            if (!ListUtils.IsEmpty(dynObjs))
            {
                mapData = this.ConvertViewDataToBillData(dynObjs);
                // Bills whose Id is 0 or missing are left out of the save, so only existing bills
                // are saved and submitted.
                var sucData = mapData.Keys.Where(p => DataEntityExtend.GetDynamicValue<long>(p, "Id", 0) > 0);
                var result = BusinessDataServiceHelper.Save(this.View.Context, this._oriTargetFormMetadata.BusinessInfo, sucData.ToArray(), OperateOption.Create());
                if (!ListUtils.IsEmpty(result.SuccessDataEnity))
                {
                    // Maps each saved bill's Id to its bill number for SubmitWithWorkFlow; a
                    // repeated Id keeps the last bill number.
                    var ids = new Dictionary<string, string>();
                    foreach (var item in result.SuccessDataEnity)
                    {
                        var id = DataEntityExtend.GetDynamicValue<string>(item, "Id");
                        var billNo = DataEntityExtend.GetDynamicValue<string>(item, "BillNo");
                        ids[id] = billNo;
                    }
                    var option = OperateOption.Create();
                    lstResult.AddRange(MFGCommonUtil.SubmitWithWorkFlow(this.Context, this.TargetFormId, ids, option));
                }
                // Save failures are added to the same report as submit results.
                if (!ListUtils.IsEmpty(result.ValidationErrors))
                {
                    foreach (var item in result.ValidationErrors)
                    {
                        operateResults.Add(new OperateResult() { PKValue = item.BillPKID, SuccessStatus = false, Message = item.Message, Name = item.Title });
                    }
                }
            }

            // Ids that the submit results list as successful; if no row passed SubmitCheck this
            // stays empty, so the refresh below is skipped and mapData is never read while null.
            var successIds = new HashSet<long>();
            foreach (var opResult in lstResult.Cast<OperationResult>())
            {
                if (!ListUtils.IsEmpty(opResult.OperateResult))
                {
                    foreach (OperateResult item in opResult.OperateResult)
                    {
                        operateResults.Add(item);
                    }
                }
                if (!ListUtils.IsEmpty(opResult.SuccessDataEnity))
                {
                    foreach (var item in opResult.SuccessDataEnity)
                    {
                        successIds.Add(DataEntityExtend.GetDynamicValue<long>(item, "Id"));
                    }
                }
                if (!ListUtils.IsEmpty(opResult.ValidationErrors))
                {
                    foreach (var item in opResult.ValidationErrors)
                    {
                        operateResults.Add(new OperateResult() { PKValue = item.BillPKID, SuccessStatus = false, Message = item.Message, Name = item.Title });
                    }
                }
            }

            // Every message from check, save and submit is shown in one batch dialog.
            if (!ListUtils.IsEmpty(operateResults))
            {
                this.View.ShowOperateResult(operateResults, "BOS_BatchTips");
            }

            if (!ListUtils.IsEmpty(successIds))
            {
                var successData = successIds.Select(s => (object)s).ToArray();
                // Refreshes rows from the reloaded bills by Id through the overload that takes
                // ids.
                this.UpdateViewAfterOperater(successData, mapData);
            }
        }

        /// <summary>
        /// 审核
        /// </summary>
        public virtual void Audit()
        {
            // Same flow as Cancel, but with a different status list and the "Audit" operation.
            List<DynamicObject> lstChooseEntryRow = GetSelectedItems();
            if (ListUtils.IsEmpty(lstChooseEntryRow))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要审核的数据！", "015065000012547", SubSystemType.MFG));
                return;
            }
            IOperationResult returnResult = new OperationResult();
            string actionName = ResManager.LoadKDString("审核", "015065000012548", SubSystemType.MFG);
            var mapData = ConvertViewDataToBillData(lstChooseEntryRow);
            var succPkIds = mapData.Keys.ToList();

            // The status list is built the same way as in Cancel and UnAudit, with "1" as its
            // first item.
            List<object> billStatus = new List<object>(2) { "1", "" };
            List<KeyValuePair<object, object>> lstBillData = new List<KeyValuePair<object, object>>();
            // As in Cancel, bills tied to an unfinished workflow are reported and left out of the
            // status change.
            foreach (DynamicObject sucRow in succPkIds)
            {
                var instance = Convert.ToString(sucRow["Id"]);
                // 判断当前单据是否已经存在工作流实例，如果存在则需要明确提示该单据的状态是不会变化的。
                var efWorkFlow = ProcManageServiceHelper.CheckUnCompletePrcInstExsit(this.Context, this.TargetFormId, instance);
                if (efWorkFlow)
                {
                    // {0}{1}已关联工作流实例。不允许在批量维护中{2}！
                    var billNo = DataEntityExtend.GetDynamicObjectItemValue<string>(sucRow, "BillNo");
                    var errorInfo = string.Format(ResManager.LoadKDString("{0}{1}已关联工作流实例。不允许在批量维护中{2}！", "015065000018260", SubSystemType.MFG),
                                                TargetBusinessInfo.GetForm().Name[Context.UserLocale.LCID],
                                                billNo,
                                                actionName);

                    returnResult.ValidationErrors.Add(new ValidationErrorInfo("", instance, succPkIds.IndexOf(sucRow), 0, instance, errorInfo, actionName, ErrorLevel.FatalError));
                }
                else
                    lstBillData.Add(new KeyValuePair<object, object>(instance, ""));
            }

            if (!ListUtils.IsEmpty(lstBillData))
            {
                // Only bills without a workflow instance reach the service.
                var result = BusinessDataServiceHelper.SetBillStatus(this.Context, this._oriTargetFormMetadata.BusinessInfo, lstBillData, billStatus, "Audit");
                returnResult.MergeResult(result);
                this.UpdateViewAfterOperater(result, mapData);
            }
            ShowOperateResult(returnResult, actionName);
        }

        /// <summary>
        /// 删除
        /// 选择行集合后进行删除
        /// </summary>
        public virtual void Delete()
        {
            List<DynamicObject> lstChooseEntryRow = GetSelectedItems();
            if (ListUtils.IsEmpty(lstChooseEntryRow))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("请选择需要删除的数据！", "015065000012549", SubSystemType.MFG));
                return;
            }

            // Nothing is deleted until the user answers Yes; all work runs inside the message box
            // callback.
            this.View.ShowMessage(ResManager.LoadKDString("是否确认删除？", "015065000012550", SubSystemType.MFG), MessageBoxOptions.YesNo, delegate (MessageBoxResult result)
            {
                if (result == MessageBoxResult.Yes)
                {
                    List<DynamicObject> existsIdDysList = new List<DynamicObject>();
                    List<object> pkIds = new List<object>();

                    // Chosen rows grouped by Id, so each deleted bill can be traced back to its
                    // row.
                    var dyDics = lstChooseEntryRow.GroupBy(g => Convert.ToInt64(g["Id"])).ToDictionary(k => k.Key, v => v);
                    foreach (DynamicObject dyobj in lstChooseEntryRow)
                    {
                        // Rows whose Id is "0" were never saved: they are removed from the grid
                        // without a service call. The others are sent to Delete by Id.
                        if (!((object)dyobj["Id"]).ToString().Equals("0"))
                        {
                            pkIds.Add(dyobj["Id"]);
                        }
                        else
                        {
                            existsIdDysList.Add(dyobj);
                        }
                    }

                    bool flag = false;
                    IOperationResult deleteResult = BusinessDataServiceHelper.Delete(this.Context, this._oriTargetFormMetadata.BusinessInfo, pkIds.ToArray(), OperateOption.Create());
                    if (!ListUtils.IsEmpty(deleteResult.SuccessDataEnity))
                    {
                        var successPkIds = new List<object>();
                        foreach (var item in deleteResult.SuccessDataEnity)
                        {
                            // Each deleted bill is dropped from the cache, and the first chosen
                            // row with its Id is queued for removal.
                            var id = Convert.ToInt64(item["Id"]);
                            successPkIds.Add(id);
                            if (BillDataCache.TryGetValue(id, out DynamicObject billData))
                                BillDataCache.Remove(id);

                            dyDics.TryGetValue(id, out var dys);
                            if (dys != null && dys.Count() != 0)
                                existsIdDysList.Add(dys.FirstOrDefault());
                        }
                        flag = true;

                        // Network locks are released only for the bills actually deleted.
                        StopNetworkCtrl(successPkIds);
                    }

                    Entity lEntryEntity = this._myBusinessInfo.GetEntity("FBatchEntity");
                    DynamicObjectCollection entryColl = this.View.Model.GetEntityDataObject(lEntryEntity);
                    // Queued rows are removed from the row collection directly, so failed
                    // deletions keep their rows.
                    foreach (DynamicObject removeRow in existsIdDysList)
                    {
                        entryColl.Remove(removeRow);
                    }
                    SetEntryFieldEnabledByStatus();
                    this.ShowOperateResult(deleteResult, ResManager.LoadKDString("删除", "015065000012551", SubSystemType.MFG));
                    // The grid is refreshed and auto selection disarmed only when at least one
                    // bill was deleted.
                    if (flag)
                    {
                        this.IsAutoSelected = false;
                        this.View.UpdateView("FBatchEntity");
                    }
                }

            }, ResManager.LoadKDString("是否确认删除？", "015065000012550", SubSystemType.MFG), MessageBoxType.Notice);
        }

        /// <summary>
        /// 删除后处理，主要更新界面数据
        /// </summary>
        /// <param name="result"></param>
        /// <param name="mapData"></param>
        public virtual void AfterDelete(IOperationResult result, Dictionary<DynamicObject, DynamicObject> mapData)
        {
            // Nothing changes unless the result reports deleted bills.
            if (ListUtils.IsEmpty(result.SuccessDataEnity)) return;
            // Pairs are kept when the result's success list contains their bill object, and those
            // pairs' rows are removed.
            var succRows = mapData.Where(p => result.SuccessDataEnity.Contains(p.Key)).ToList();

            Entity lEntryEntity = this._myBusinessInfo.GetEntity("FBatchEntity");
            DynamicObjectCollection entryColl = this.View.Model.GetEntityDataObject(lEntryEntity);
            foreach (var item in succRows)
            {
                entryColl.Remove(item.Value);
            }
            this.IsAutoSelected = false;
            this.View.UpdateView("FBatchEntity");
        }

        /// <summary>
        /// 操作后界面数据刷新
        /// </summary>
        /// <param name="result"></param>
        /// <param name="mapData"></param>
        public virtual void UpdateViewAfterOperater(IOperationResult result, Dictionary<DynamicObject, DynamicObject> mapData)
        {
            // Only bills reported as successful are reloaded; an empty success list leaves the
            // grid as it is.
            if (ListUtils.IsEmpty(result.SuccessDataEnity)) return;

            var successPkIds = result.SuccessDataEnity.Select(o => o["Id"]).ToArray();

            this.UpdateViewAfterOperater(successPkIds, mapData);
        }

        /// <summary>
        /// 操作后界面数据刷新
        /// </summary>
        /// <param name="successPkIds"></param>
        /// <param name="mapData"></param>
        protected void UpdateViewAfterOperater(object[] successPkIds, Dictionary<DynamicObject, DynamicObject> mapData)
        {
            // Bills are reloaded from the database with the target form's type, so rows receive
            // the saved values, including ones set by the service.
            var sucRows = BusinessDataServiceHelper.Load(this.Context, successPkIds, this.TargetBusinessInfo.GetDynamicObjectType());
            foreach (var item in sucRows)
            {
                var id = Convert.ToInt64(item["Id"]);
                // A reloaded bill is cached only when its Id is not cached yet; an existing entry
                // keeps its earlier object.
                if (id > 0 && !_billDataCache.ContainsKey(id))
                {
                    _billDataCache.Add(id, item);
                }

                DynamicObject entryRow = null;
                // The row is matched by comparing "Id" values as numbers; when no converted bill
                // shares the reloaded Id, for example when a new bill received its Id only on
                // save, no row is updated.
                var billKey = mapData.Keys.FirstOrDefault(p => Convert.ToInt64(p["Id"]) == id);
                if (billKey != null)
                {
                    // The row paired with the matched bill in mapData is the one that is updated.
                    mapData.TryGetValue(billKey, out entryRow);
                }
                if (entryRow != null)
                {
                    // The row takes the reloaded Id, and fields rejected by
                    // IsNeedUpdateValueAfterOperater keep their row values.
                    entryRow["Id"] = id;
                    foreach (var field in this._myBusinessInfo.Entrys[1].Fields)
                    {
                        if (StringUtils.EqualsIgnoreCase(field.Key, "FChoose")) continue;
                        if (!IsNeedUpdateValueAfterOperater(field)) continue;

                        if (field.Key.Equals("FRowType", StringComparison.InvariantCultureIgnoreCase))
                        {
                            // FRowType is reset to "2" on the row directly instead of taken from
                            // the bill.
                            entryRow["RowType"] = "2";
                            continue;
                        }
                        if (field.DynamicProperty == null) continue;
                        //处理行数据赋值
                        if (field is MulBaseDataField || field is MulAssistantField)
                        {
                            // Multi-select values are rebuilt from element index 1 and set through
                            // the model, as when rows are first built; other values are copied by
                            // PropertyName.
                            var ids = (item[field.PropertyName] as DynamicObjectCollection).Select(v =>
                                      OtherExtend.ConvertTo<string>(v[1])).ToArray();
                            Model.SetValue(field, entryRow, ids); //赋值
                        }
                        else
                        {
                            entryRow[field.PropertyName] = item[field.PropertyName];
                        }
                    }
                }
            }
            // Status locks are reapplied because a status may have changed, then the grid is
            // refreshed.
            this.SetEntryFieldEnabledByStatus();
            this.IsAutoSelected = false;
            this.View.UpdateView("FBatchEntity");
        }

        /// <summary>
        /// 重写此方法规定表体字段更新时是否从单据读值更新行数据更新
        /// </summary>
        /// <param name="updateField"></param>
        /// <returns></returns>
        public virtual bool IsNeedUpdateValueAfterOperater(Field updateField)
        {
            // Default updates every field; used both here and in BillCacheItemBind.
            return true;
        }

        /// <summary>
        /// 重写该方法判断字段更新时是否更新当前行数据
        /// </summary>
        /// <param name="field">需要更新的字段</param>
        /// <param name="activeRow">单据中的行实体</param>
        /// <param name="curRow">批量编辑界面中的当前行</param>
        /// <returns></returns>
        public virtual bool UpdateValueIsNotHeadField(Field field, DynamicObject activeRow, DynamicObject curRow)
        {
            // Returning true skips that field when rows are built in BillCacheItemBind; the
            // default skips none.
            return false;
        }

        /// <summary>
        /// 选单回写
        /// </summary>
        /// <param name="listData"></param>
        public virtual void CallBackAfterSelBills(ListSelectedRowCollection listData)
        {
            // An empty selection leaves the grid and cache unchanged.
            if (listData.Count > 0)
            {
                List<DynamicObject> dys = GetBillDataBySelectRow(listData);

                // The cache is replaced by the selected bills before the grid is cleared and
                // refilled from the same list; this path begins no network control.
                AddBillDataToCache(dys);

                View.Model.DeleteEntryData("FBatchEntity");
                this.IsAutoSelected = false;
                View.UpdateView();
                FillEntryGridData(dys);
            }
        }

        private void AutoSelectByShortcutKeys(string entityKey, int row)
        {
            // Rows highlighted in the grid are the candidates; nothing happens if none are
            // highlighted.
            int[] selectRows = this.View.GetControl<EntryGrid>(entityKey).GetSelectedRows();
            if (ListUtils.IsEmpty(selectRows)) return;

            int count = View.Model.GetEntryRowCount("FBatchEntity");
            HashSet<int> oprateRows = new HashSet<int>(selectRows.Select(s => s).Distinct());
            var dataSource = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("BatchEntity", null);

            // 索引位置
            List<int> settedRow = new List<int>();
            // Ticks are set during model initialisation, and only changed cells are refreshed
            // after EndIniti.
            this.View.Model.BeginIniti();
            foreach (var selRow in oprateRows)
            {
                // The row whose FChoose the user is changing, recorded by BeforeUpdateValue, is
                // skipped.
                if (CurrSelectedIndex == selRow)
                    continue;
                // Rows whose FChoose editor is disabled by style for that row's data are skipped.
                var fieldEdit = this.View.GetFieldEditor("FChoose", selRow);
                if (!ObjectUtils.IsNullOrEmpty(fieldEdit) && fieldEdit.ControlAppearance is FieldAppearance)
                {
                    var fieldApp = fieldEdit.ControlAppearance as FieldAppearance;
                    if (!ObjectUtils.IsNullOrEmpty(fieldApp) && dataSource.Count > selRow)
                    {
                        var isEnabled = this.View.StyleManager.GetEnabled(fieldApp, dataSource[selRow]);
                        if (!isEnabled) continue;
                    }
                }
                // 控制是否全选
                var dqSelRow = MFGBillUtil.GetValue<bool>(this.View.Model, "FChoose", selRow, false);
                // Only rows not already ticked are set and remembered for refresh.
                if (!dqSelRow)
                {
                    this.View.Model.SetValue("FChoose", true, selRow);
                    settedRow.Add(selRow);
                }
            }
            this.View.Model.EndIniti();
            foreach (var item in settedRow)
            {
                this.View.UpdateView("FChoose", item);
            }
            //清除标记
            CurrSelectedIndex = -1;
        }

        /// <summary>
        /// 更新界面数据后对批量数据重新开始网控控制
        /// </summary>
        /// <param name="lstBillData"></param>
        public virtual void StartNetworkCtrlByList(IEnumerable<DynamicObject> lstBillData)
        {
            // Maps bill Id text to its bill, keeping the first bill for a repeated Id, so failed
            // locks can be named by bill number.
            var mapData = new Dictionary<string, DynamicObject>();
            foreach (DynamicObject dyObj in lstBillData)
            {
                string id = Convert.ToString(dyObj["Id"]);
                if (!mapData.ContainsKey(id))
                {
                    mapData.Add(id, dyObj);
                }
            }
            if (!ListUtils.IsEmpty(networkCtrlResults))
            {
                // Only locks that failed to start are reported, each as an attention item with its
                // bill number and the service message.
                var optResults = networkCtrlResults.Where(w => !w.StartSuccess).ToList();
                OperationResult result = new OperationResult();
                foreach (var ctrlResult in optResults)
                {
                    OperateResult optResult = new OperateResult();
                    optResult.Name = mapData[ctrlResult.InterID]["BillNo"].ToString();
                    optResult.Message = ctrlResult.Message;
                    optResult.SuccessStatus = false;
                    optResult.PKValue = ctrlResult.InterID;
                    optResult.MessageType = MessageType.Attention;
                    result.OperateResult.Add(optResult);
                }
                if (result != null && result.OperateResult.Count > 0)
                {
                    FormUtils.ShowOperationResult(this.View, result, null);
                }
            }
        }
        #endregion

        #region 带权限验证函数
        /// <summary>
        /// 不带权限校验
        /// </summary>
        /// <param name="lstBillData"></param>
        protected void BindItemsToView(IEnumerable<DynamicObject> lstBillData)
        {
            // Binds with isClearOldData true, so the grid shows only the given bills.
            BindItemsToView(lstBillData.ToList(), true);
        }

        /// <summary>
        /// 是否清理存储的缓存数据中的数据
        /// </summary>
        /// <param name="lstBillData"></param>
        /// <param name="isClearOldData"></param>
        protected void BindItemsToView(List<DynamicObject> lstBillData, bool isClearOldData)
        {
            // An empty list changes nothing; existing locks and rows stay.
            if (ListUtils.IsEmpty(lstBillData)) return;
            // 重置显示数据前还原网控，防止新数据进行网控，再关闭窗口网控无法保持原有选择的数据
            this.StopNetworkCtrl();
            if (!isClearOldData)
            {
                // When old data is kept, the cached bills are reloaded by Id and inserted at the
                // front of the caller's list, which is changed in place.
                lstBillData.InsertRange(0, this.BuildTargetItemsByIds(_billDataCache.Select(c => (object)c.Key).ToArray()));
            }
            // Locks are requested under the "Edit" operation for every bill, and the results
            // replace networkCtrlResults.
            this.networkCtrlResults = this.StartNetworkCtrl(lstBillData, "Edit");
            //显示权限不足的数据
            if (IsStartNetCtrlForList)
            {
                this.StartNetworkCtrlByList(lstBillData);
            }

            //过滤权限不足的数据
            var vaildItem = this.FormNetworkCtrlResult(lstBillData, this.networkCtrlResults);
            this.AddBillDataToCache(vaildItem);

            // The grid is rebuilt from the cache just filled; no view refresh is done here.
            this.BillCacheItemBind();

            this.SetEntryFieldEnabledByStatus();
            this.IsAutoSelected = false;
        }


        /// <summary>
        /// 从cache中初始化界面数据
        /// </summary>
        protected void BillCacheItemBind()
        {
            Entity entity = this.MyBusinessInfo.GetEntity("FBatchEntity");

            // Existing rows are cleared and one row per cached bill is appended, in the cache's
            // enumeration order.
            var lDynObjColl1 = this.View.Model.GetEntityDataObject(entity);
            lDynObjColl1.Clear();
            var dyType = entity.DynamicObjectType;
            Model.BeginIniti();

            foreach (var cacheData in BillDataCache)
            {
                var dynObj = cacheData.Value;
                var newRow = dyType.CreateInstance() as DynamicObject;

                // 依照字段TabIndex顺序进行添加field,进行默认字段排序
                var lstField = this.MyBusinessInfo.Entrys[1].Fields.OrderBy(p => p.Tabindex);
                foreach (var field in lstField)
                {
                    if (StringUtils.EqualsIgnoreCase(field.Key, "FChoose")) continue;
                    if (this.UpdateValueIsNotHeadField(field, newRow, dynObj))
                        continue;
                    if (!IsNeedUpdateValueAfterOperater(field)) continue;

                    if (field.Key.Equals("FRowType", StringComparison.InvariantCultureIgnoreCase))
                    {
                        // FRowType is always "2".
                        Model.SetValue(field, newRow, "2");
                        continue;
                    }
                    if (field is LotField)
                    {
                        // Lot fields copy the value, its "_Id" and its "_Text" properties
                        // directly.
                        newRow.SetDynamicObjectItemValue(field.PropertyName, dynObj[field.PropertyName]);
                        newRow.SetDynamicObjectItemValue(field.PropertyName + "_Id", dynObj[field.PropertyName + "_Id"]);
                        newRow.SetDynamicObjectItemValue(field.PropertyName + "_Text", dynObj[field.PropertyName + "_Text"]);
                    }
                    //多选基础资料类型
                    else if (field is MulBaseDataField || field is MulAssistantField)
                    {
                        //需要找到实体主键，用于排序;多选基础资料展示给用户的就是实体主键
                        var ids = (dynObj[field.PropertyName] as DynamicObjectCollection).Select(v =>
                                   OtherExtend.ConvertTo<string>(v[1])).ToArray();
                        Model.SetValue(field, newRow, ids);
                    }
                    else if (field.DynamicProperty != null)
                    {
                        Model.SetValue(field, newRow, dynObj[field.PropertyName]);
                    }
                }

                // The row Id ties the row back to its cache entry.
                newRow["Id"] = dynObj["Id"];
                lDynObjColl1.Add(newRow);
            }

            Model.EndIniti();
        }

        /// <summary>
        /// 提交前校验
        /// </summary>
        /// <param name="selectedItems"></param>
        /// <param name="validationErrorInfos"></param>
        /// <returns></returns>
        protected List<DynamicObject> SubmitCheck(IEnumerable<DynamicObject> selectedItems, out List<ValidationErrorInfo> validationErrorInfos)
        {
            validationErrorInfos = new List<ValidationErrorInfo>();
            List<DynamicObject> dynObjs = new List<DynamicObject>();

            foreach (DynamicObject dyObj in selectedItems)
            {
                // Rows whose DocumentStatus is "Z" are rejected with a fatal error; the row index
                // reported is always 0.
                if (dyObj["DocumentStatus"].ToString().Equals("Z"))
                {
                    validationErrorInfos.Add(new ValidationErrorInfo("FDocumentStatus", dyObj["Id"].ToString(), 0, 0, dyObj["Id"].ToString(), ResManager.LoadKDString("请先保存当前数据行！", "015065000012552", SubSystemType.MFG), ResManager.LoadKDString("提交校验", "015065000012553", SubSystemType.MFG), ErrorLevel.FatalError));
                    continue;
                }
                dynObjs.Add(dyObj);
            }
            return dynObjs;
        }


        /// <summary>
        /// 把函数添加到字典中
        /// </summary>
        /// <param name="operationNum"></param>
        /// <param name="operaterAction"></param>
        protected void AddOprationToDic(string operationNum, Action operaterAction)
        {
            // Blank keys and null actions are ignored; a repeated key makes Dictionary.Add throw.
            if (!string.IsNullOrWhiteSpace(operationNum) && operaterAction != null)
            {
                _dicOperation.Add(operationNum, operaterAction);
            }
        }

        /// <summary>
        /// 通过操作编码获取对应函数
        /// </summary>
        /// <param name="operationNum"></param>
        /// <returns></returns>
        protected Action GetOperationByNum(string operationNum)
        {
            Action operationAction = null;
            // Unknown keys give null, which ExcelOperationByNum treats as nothing to run.
            _dicOperation.TryGetValue(operationNum, out operationAction);
            return operationAction;
        }

        /// <summary>
        /// 通过操作编码触发操作
        /// </summary>
        /// <param name="operationNum"></param>
        protected void ExcelOperationByNum(string operationNum)
        {
            Action operationAction = GetOperationByNum(operationNum);
            if (operationAction != null)
            {
                operationAction();
            }
        }

        /// <summary>
        /// 根据选单返回的行集合获取单据数据
        /// 将选单的行直接进行加载
        /// </summary>
        /// <param name="lstSelectRow"></param>
        /// <returns></returns>
        protected List<DynamicObject> GetBillDataBySelectRow(ListSelectedRowCollection lstSelectRow)
        {
            List<DynamicObject> lstBillData = new List<DynamicObject>();
            // An empty or null selection gives an empty list.
            if (ListUtils.IsEmpty(lstSelectRow)) return lstBillData;

            // Primary keys are de-duplicated before loading, so a bill selected through several
            // rows is loaded once.
            foreach (DynamicObject item in this.BuildTargetItemsByIds(lstSelectRow.Select(p => p.PrimaryKeyValue).Distinct().ToArray()))
            {
                lstBillData.Add(item);
            }

            return lstBillData;
        }


        /// <summary>
        /// 将单据数据原始数据添加到缓存中
        /// </summary>
        /// <param name="lstBillData"></param>
        protected void AddBillDataToCache(IEnumerable<DynamicObject> lstBillData)
        {
            // The cache is replaced, not merged; a repeated Id in the input makes Dictionary.Add
            // throw.
            this._billDataCache.Clear();
            foreach (var billData in lstBillData)
            {
                _billDataCache.Add(Convert.ToInt64(billData["Id"]), billData);
            }
        }

        /// <summary>
        /// 通过选择数据PkId获取对应目标单据原始数据
        /// </summary>
        /// <param name="ids"></param>
        /// <returns></returns>
        private List<DynamicObject> BuildTargetItemsByIds(object[] ids)
        {
            // Loads bills by primary key with the target form's type; ids without a bill are
            // simply absent from the result.
            return BusinessDataServiceHelper.Load(this.Context, ids, this.TargetBusinessInfo.GetDynamicObjectType()).ToList();
        }

        /// <summary>
        /// 获取选择行的行对象集
        /// </summary>
        /// <returns></returns>
        protected List<DynamicObject> GetSelectedItems()
        {
            List<DynamicObject> lstChooseEntryRow = new List<DynamicObject>();
            // Returns rows whose "Choose" value is true, in grid order; the list is a new list
            // over the live row objects.
            DynamicObjectCollection dyObjCol = this.View.Model.DataObject["BatchEntity"] as DynamicObjectCollection;
            lstChooseEntryRow = dyObjCol.Where(p => DataEntityExtend.GetDynamicObjectItemValue<bool>(p, "Choose")).ToList();
            return lstChooseEntryRow;
        }

        protected void ShowOperateResult(IOperationResult operationResult, string actionName)
        {
            OperateResultCollection operates = new OperateResultCollection();
            // Each successful bill becomes a success line with its bill number, the form name and
            // the action name.
            if (!ListUtils.IsEmpty(operationResult.SuccessDataEnity))
            {
                foreach (DynamicObject sucData in operationResult.SuccessDataEnity)
                {
                    operates.Add(new OperateResult() { PKValue = sucData["Id"], SuccessStatus = true, Message = string.Format(ResManager.LoadKDString("单据编号为{0}的{1}{2}成功！", "015065000013542", SubSystemType.MFG), sucData["BillNo"], TargetBusinessInfo.GetForm().Name, actionName), Name = actionName + ":" + sucData["BillNo"] });
                }
            }
            if (!ListUtils.IsEmpty(operationResult.ValidationErrors))
            {
                foreach (ValidationErrorInfo failData in operationResult.ValidationErrors)
                {
                    operates.Add(new OperateResult() { PKValue = failData.BillPKID, SuccessStatus = false, Message = failData.Message, Name = failData.Title });
                }
            }

            // With no lines nothing is shown; one line is shown as a plain message, more in the
            // batch dialog.
            if (ListUtils.IsEmpty(operates)) return;
            if (operates.Count == 1)
                this.View.ShowMessage(operates.FirstOrDefault().Message);
            else
                this.View.ShowOperateResult(operates, "BOS_BatchTips");
        }

        /// <summary>
        /// 开始网络控制
        /// </summary>
        /// <param name="lstBillData"></param>
        protected List<NetworkCtrlResult> StartNetworkCtrl(IEnumerable<DynamicObject> lstBillData, string OperationNumber)
        {
            //启用批量编辑功能的网控业务对象编码
            string filter = string.Format(" FMetaObjectID = '{0}' and FNumber = '{1}'  and ftype={2}  and FStart = '1'  ", (_targetFormId ?? string.Empty).Replace("'", "''"), (OperationNumber ?? string.Empty).Replace("'", "''"), 6);
            var netCtrlObjs = NetworkCtrlServiceHelper.GetNetCtrlList(this.Context, filter).FirstOrDefault();

            List<NetWorkRunTimeParam> lstNetParams = new List<NetWorkRunTimeParam>();
            var fieldKeys = this._targetBusinessInfo.GetBillNoField();
            //获取网控操作对象
            string netWorkOutString = netCtrlObjs.NetCtrlName.ToString();
            // The operation part is the text after the first '-' in the control name; for "A-B" it
            // is "B", and a name without '-' is used whole.
            string netPostOperation = netWorkOutString.Substring(netWorkOutString.IndexOf('-') + 1);

            foreach (var item in lstBillData)
            {
                string strBillNoValue = string.Empty;

                var singleParam = new NetWorkRunTimeParam();

                //从参数中获取单据编号,单据编号可能为空
                if (fieldKeys != null)
                {
                    // When the target has a bill number field, the description gets "-", the bill
                    // number, "-" and the operation part appended after the form name.
                    strBillNoValue = "-" + item[fieldKeys.PropertyName].ToString() + '-' + netPostOperation;
                }

                singleParam.BillName = this._targetFormMetadata.Name;
                singleParam.InterID = item["Id"].ToString();
                singleParam.OperationDesc = this._targetFormMetadata.Name.ToString(Context.CurrentThread.CurrentCulture) + strBillNoValue;
                singleParam.OperationName = netCtrlObjs.NetCtrlName;
                lstNetParams.Add(singleParam);
            }
            // All bills are locked in one batch call, and one result per bill is returned with
            // InterID holding the bill Id as text.
            var lstResult = NetworkCtrlServiceHelper.BatchBeginNetCtrl(this.Context, netCtrlObjs, lstNetParams, false);
            return lstResult;
        }

        /// <summary>
        /// 筛选成功率加载的数据
        /// </summary>
        /// <param name="lstBillData"></param>
        /// <param name="networkCtrlResults"></param>
        /// <returns></returns>
        protected List<DynamicObject> FormNetworkCtrlResult(IEnumerable<DynamicObject> lstBillData, IEnumerable<NetworkCtrlResult> networkCtrlResults)
        {
            List<DynamicObject> vaildData = new List<DynamicObject>();

            // Bills are keyed by Id text, keeping the first bill for a repeated Id.
            Dictionary<string, DynamicObject> dicItems = lstBillData.GroupBy(g => DataEntityExtend.GetDynamicValue<string>(g, "Id")).ToDictionary(d => d.Key, v => v.First());

            // Output follows the order of the lock results, and failed locks or unknown ids are
            // dropped.
            foreach (var item in networkCtrlResults)
            {
                if (!item.StartSuccess)
                {
                    continue;
                }
                DynamicObject dynObj = null;
                dicItems.TryGetValue(item.InterID, out dynObj);
                if (dynObj != null)
                {
                    vaildData.Add(dynObj);
                }
            }

            return vaildData;
        }

        /// <summary>
        /// 界面关闭前停止网络控制
        /// </summary>
        protected void StopNetworkCtrl(IEnumerable<object> pkIds = null)
        {
            List<NetworkCtrlResult> ctrlResult;
            // With ids given, only locks whose InterID equals an id's string form are released;
            // with null or no ids, every lock from the last bind is released.
            if (!ListUtils.IsEmpty(pkIds))
            {
                ctrlResult = networkCtrlResults.Where(o => pkIds.Any(id => Convert.ToString(id) == o.InterID)).ToList();
            }
            else
            {
                ctrlResult = networkCtrlResults;
            }

            NetworkCtrlServiceHelper.BatchCommitNetCtrl(this.Context, ctrlResult);
        }

        /// <summary>
        /// 分录行单据状态锁定
        /// </summary>
        protected virtual void SetEntryFieldEnabledByStatus()
        {
            // Every entry entity with rows and at least one bill status field is processed; other
            // entities are skipped.
            var eyKeys = this._myBusinessInfo.Entrys.Where(p => p is EntryEntity);
            if (eyKeys == null) return;
            foreach (EntryEntity key in eyKeys)
            {
                if (this.Model.GetEntryRowCount(key.Key) <= 0) continue;
                var fieldsCpys = key.Fields.Where(p => p is BillStatusField).ToList();
                if (ListUtils.IsEmpty(fieldsCpys)) continue;
                var notProxyFields = key.Fields.Where(p => (!(p is ProxyField))).ToList();
                var allFieldKeys = notProxyFields.Select(p => p.Key).ToArray();
                for (int j = 0; j < this.Model.GetEntryRowCount(key.Key); j++)
                {
                    var row = Model.GetEntityDataObject(key, j);
                    //设置单据头状态锁字段
                    foreach (BillStatusField item in fieldsCpys)
                    {
                        if (this.Model.GetValue(item.Key, j) == null) continue;
                        // Each status field uses its own style key, "BillStatusBy" plus the field
                        // key, so locks from different status fields are set apart.
                        string statusField = string.Format("BillStatusBy{0}", item.Key);
                        string statusValue = this.Model.GetValue(item.Key, j).ToString();
                        // A status value with no matching status item gives an empty lock set,
                        // which enables every field.
                        StatusItem statusItem = GetStatusItem(item, statusValue);
                        HashSet<string> lockedKeys = this.GetBillLockKeys(statusItem, allFieldKeys);
                        foreach (var fieldKey in notProxyFields)
                        {
                            // A field is disabled when its key is in the lock set; proxy fields
                            // are never touched.
                            var enabled = lockedKeys.Contains(fieldKey.Key);
                            View.StyleManager.SetEnabled(fieldKey.Key, row, statusField, !enabled);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 根据单据状态配置获取该单据应该被锁定的字段Keys
        /// </summary>
        /// <param name="statusItem"></param>
        /// <param name="allFieldKeys"></param>
        /// <returns></returns>
        private HashSet<string> GetBillLockKeys(StatusItem statusItem, string[] allFieldKeys)
        {
            HashSet<string> lockedKeys = new HashSet<string>();

            // Only a status item with IsLockedControl true and at least one field control item
            // locks anything.
            if (statusItem != null && statusItem.IsLockedControl)
            {
                if (ListUtils.IsEmpty(statusItem.FieldControlItems))
                {
                    return lockedKeys;
                }
                // In EnabledMode the listed fields stay editable and all others, except FChoose,
                // are locked; otherwise the listed fields are locked. With keys A, B, FChoose and
                // item A, EnabledMode locks B and the other mode locks A.
                if (statusItem.ControlType == ControlType.EnabledMode)
                {
                    foreach (var fieldKey in allFieldKeys)
                    {
                        var keys = statusItem.FieldControlItems.Select(o => o.FieldKey);
                        if (!keys.Contains(fieldKey) && !fieldKey.Equals("FChoose"))
                        {
                            lockedKeys.Add(fieldKey);
                        }
                    }
                }
                else
                {
                    foreach (var fieldItem in statusItem.FieldControlItems)
                    {
                        lockedKeys.Add(fieldItem.FieldKey);
                    }
                }
            }

            return lockedKeys;
        }

        /// <summary>
        /// 获得当前值对应的状态包对应的状态项
        /// </summary>
        /// <param name="statusField"></param>
        /// <param name="value"></param>
        /// <returns></returns>
        private static StatusItem GetStatusItem(BillStatusField statusField, string value)
        {
            if (!string.IsNullOrEmpty(value))
            {
                // The value is upper-cased before comparison, so "b" matches a status item with
                // value "B"; null or empty values match nothing.
                value = value.ToUpper();
                foreach (StatusItem item in statusField.StatusItems)
                {
                    if (item.StatusValue == value)
                    {
                        return item;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 状态单据主业务组织锁定
        /// </summary>
        /// <param name="dynamicObject"></param>
        /// <param name="item"></param>
        private void LockMainOrg(DynamicObject dynamicObject, object item)
        {
            // 如果为暂存则主业务组织可放开
            var srcStatus = MyBusinessInfo.GetField(BillStatusFieldKey).GetFieldValue(dynamicObject);
            // Any status other than "Z" disables the first main organisation field on that row
            // under the "MainOrgLock" style key.
            if (!srcStatus.ToString().Equals("Z"))
            {
                var mainOrgField = MyBusinessInfo.GetFieldList().OfType<OrgField>().Where(p => p.IsMainOrgField()).FirstOrDefault();
                if (mainOrgField != null)
                {
                    View.StyleManager.SetEnabled(mainOrgField, dynamicObject, "MainOrgLock", false);
                }
            }
        }

        /// <summary>
        /// 将源item转换为下推的数据格式
        /// </summary>
        /// <param name="selectItems"></param>
        protected virtual List<ListSelectedRow> ConvertSrcPushItem(List<DynamicObject> selectItems)
        {
            List<ListSelectedRow> selRows = new List<ListSelectedRow>();
            foreach (var item in selectItems)
            {
                // Each bill becomes one selected row with its Id, an empty entry id and the target
                // form id.
                var id = item["Id"].ToString();
                var selectRow = new ListSelectedRow(id, "", 0, this.TargetFormId);
                selRows.Add(selectRow);
            }
            return selRows;
        }

        /// <summary>
        /// 批量编辑场景给辅助属性赋值
        /// 与单据GetFlexFieldId差异为必录校验
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="dataEntities"></param>
        /// <param name="iRow">行索引</param>
        protected void FillFlexFieldPKValue(Context ctx, BusinessInfo info, DynamicObject[] dataEntities, int iRow)
        {
            IDataEntityType cpxType = null;
            DynamicObject flexObj = null;
            DynamicObject flexNewObj = null;
            DynamicObject obj = null;
            List<Entity> lstEntitys = info.Entrys.ToList();

            // Walks the given rows using the batch entity's type; the callback visits each entity
            // type reached with its data entities.
            OrmUtils.DataEntityWalker(dataEntities, (IDataEntityType)info.Entrys[1].DynamicObjectType, delegate (DataEntityWalkerEventArgs e)
            {
                foreach (var item in this.GetFlexProperties((DynamicObjectType)e.DataEntityType))
                {
                    // Entity types not belonging to this business info stop the loop for that
                    // type.
                    if (lstEntitys.Count(p => p.DynamicObjectType == (DynamicObjectType)e.DataEntityType) < 1)
                    {
                        break;
                    }
                    // A flexible property whose referenced field is not a related flexible group
                    // field stops the loop for that type.
                    var field = info.GetField(item.Item2.ReferenceField) as RelatedFlexGroupField;
                    //如果识别为辅助属性字段为空,跳过本次
                    if (field == null)
                    {
                        break;
                    }
                    //被依赖基础资料的动态属性的复杂属性
                    IDataEntityProperty refProperty = e.DataEntityType.Properties[item.Item2.ReferenceTo];
                    cpxType = (refProperty as IComplexProperty).ComplexPropertyType;
                    // Only the auxiliary property field, pointing at the flexible detail form, is
                    // resolved.
                    if (StringUtils.EqualsIgnoreCase(CONST_BD_FLEXSITEMDETAILV, cpxType.Name) && StringUtils.EqualsIgnoreCase(this.AuxPropFieldKey, field.Key))
                    {
                        // The row is picked by position iRow among the entities passed to the
                        // callback.
                        obj = e.DataEntities.Cast<object>().ToList()[iRow] as DynamicObject;
                        flexObj = refProperty.GetValue(obj) as DynamicObject;
                        // When the material's required dimensions are all empty, the flexible
                        // value and its id are cleared from the row.
                        if (this.CheckFlexFieldIsNull(ctx, info, field, flexObj, iRow))
                        {
                            //将辅助属性数据及关联属性清空
                            if (flexObj != null)
                            {
                                //清除辅助属性分录的ID
                                flexObj["Id"] = null;
                            }
                            field.DynamicProperty.SetValue(obj, null);
                            field.RefIDDynamicProperty.SetValue(obj, null);
                        }
                        else
                        {
                            long flexId = 0;
                            //获取或设置辅助属性ID
                            flexId = Kingdee.BOS.ServiceHelper.FlexServiceHelper.GetFlexDataId(ctx, flexObj, CONST_BD_FLEXSITEMDETAILV);
                            if (flexId < 0)
                            {
                                break;
                            }
                            if (flexId > 0)
                            {
                                flexObj["Id"] = flexId;
                                item.Item1.SetValue(obj, flexId);
                            }
                            else
                            {
                                //克隆不包含ID主键的动态对象，以解决辅助属性类型和ID类型不兼容而需要清空Id的问题
                                flexNewObj = OrmUtils.Clone(flexObj, false, true) as DynamicObject;
                                var savedobj = BusinessDataServiceHelper.Save(ctx, flexNewObj);
                                var pkproperty = field.RefFormDynamicObjectType.PrimaryKey as ISimpleProperty;
                                flexObj["Id"] = pkproperty.GetValue(savedobj);
                                item.Item1.SetValue(obj, pkproperty.GetValue(savedobj));
                            }
                        }
                    }
                }
            }, false);
        }

        /// <summary>
        /// 获取动态对象类型中的关联辅助属性组字段
        /// </summary>
        /// <param name="dt">动态对象类型</param>
        /// <returns>Tuple.Item1：动态对象类型中的关联辅助属性组动态属性；Tuple.Item2：关联辅助属性组特性</returns>
        private IEnumerable<Tuple<DynamicProperty, RelatedFlexGroupAttribute>> GetFlexProperties(DynamicObjectType dt)
        {
            // Yields each simple property carrying a related flexible group attribute, paired with
            // its first such attribute.
            foreach (var item in OrmUtils.GetSimpleProperties(dt.Properties, false))
            {
                var attrs = (item as ICustomAttributeProvider).GetCustomAttributes(typeof(RelatedFlexGroupAttribute), false);
                if (attrs != null && attrs.Length > 0)
                {
                    var attr = attrs[0] as RelatedFlexGroupAttribute;
                    yield return Tuple.Create<DynamicProperty, RelatedFlexGroupAttribute>(item as DynamicProperty, attr);
                }
            }
        }

        /// <summary>
        /// 根据商品设置辅助属性字段的Enable状态
        /// </summary>
        /// <param name="auxPropField">辅助属性字段元数据定义</param>
        /// <param name="dynamicObject">行对象</param>
        protected void SetFlexFieldEnable(RelatedFlexGroupField auxPropField, DynamicObject dynamicObject)
        {
            string mtrlField = auxPropField.RelatedBaseDataFlexGroupField;
            BaseDataField mtrlFieldData = this.MyBusinessInfo.GetField(mtrlField) as BaseDataField;
            // The material is read from the row's "MaterialId" property; without one, no auxiliary
            // dimension is locked.
            DynamicObject mtrlObj = dynamicObject["MaterialId"] as DynamicObject;
            if (mtrlObj == null)
            {
                MFGBillUtil.AuxPtySetEnable(this.View, dynamicObject, auxPropField, "LockAuxPropertyBatchEntity", new List<string>());
                return;
            }
            List<string> lstLocker = new List<string>();
            // With a material, the field's controller gives the dimension keys to lock, applied
            // under "LockAuxPropertyBatchEntity".
            lstLocker = mtrlFieldData.Controller.GetFlexEnableList(mtrlObj);
            MFGBillUtil.AuxPtySetEnable(this.View, dynamicObject, auxPropField, "LockAuxPropertyBatchEntity", lstLocker);
        }

        /// <summary>
        /// 校验单据体辅助属性字段中数据是否必录是否完整填写
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="info"></param>
        /// <param name="field">辅助属性字段元数据定义</param>
        /// <param name="obj">辅助属性对象</param>
        /// <param name="iRow">行索引</param>
        /// <returns>true:辅助属性必须填写但未填写 false:辅助属性全部填写</returns>
        private bool CheckFlexFieldIsNull(Context ctx, BusinessInfo info, RelatedFlexGroupField field, DynamicObject obj, int iRow)
        {
            // Starts as true, so a material with no dimension in use, or a null flexible object,
            // counts as empty and makes FillFlexFieldPKValue clear the value.
            bool fieldIsNull = true;
            bool fieldIsNullFlag = false;
            DynamicObject materialObj = this.Model.GetValue(field.RelatedBaseDataFlexGroupField, iRow) as DynamicObject;
            BaseDataField tempField = this.View.BusinessInfo.GetField(field.RelatedBaseDataFlexGroupField) as BaseDataField;
            int coltrollerType = 0;
            int auxType = 0;
            //物料的维度是否启用了辅助属性维度
            //物料上没有启用该辅助属性维度，不进行后续的辅助属性必录控制
            var coltroller = tempField.Controller.GetInUseFlexItemInfo(this.Context, info, field, materialObj, "", out coltrollerType, out auxType);

            if (coltroller != null && coltroller.Count > 0)
            {
                if (obj != null)
                {
                    foreach (DynamicObject item in coltroller)
                    {
                        // The property name is FFlexNumber without its first character; an empty
                        // name skips the dimension.
                        string strPropertyName = item["FFlexNumber"].ToString().Substring(1);

                        fieldIsNullFlag = false;
                        if (!string.IsNullOrEmpty(strPropertyName))
                        {
                            if (!obj.DynamicObjectType.Properties.ContainsKey(strPropertyName))
                            {
                                // A dimension missing from the cached flexible type raises a
                                // KDException instead of being treated as empty.
                                throw new KDException(
                                    "101",
                                    ResManager.LoadKDString("新增属性后，请关闭当前已打开单据，再重新打开。\r\n否则，缓存中取不到该属性值!", "015065000009620", SubSystemType.MFG));
                            }
                            string fieldName = "";
                            switch (Convert.ToInt32(item["FValueType"]))
                            {
                                // Reference-type dimensions are empty when their "_Id" value is
                                // null, blank or 0.
                                case 0: //单据，商品等基础资料
                                case 3: //品牌，辅助资料
                                    fieldName = strPropertyName + "_Id";
                                    if (obj[fieldName] == null || obj[fieldName].ToString() == ""
                                        || Convert.ToInt32(obj[fieldName]) == 0)
                                    {
                                        fieldIsNullFlag = true;
                                    }
                                    break;
                                case 1: //批号
                                    // Lot dimensions are empty when their "_Id" value is null or
                                    // blank; 0 counts as filled.
                                    fieldName = strPropertyName + "_Id";
                                    if (obj[fieldName] == null || obj[fieldName].ToString() == "")
                                    {
                                        fieldIsNullFlag = true;
                                    }
                                    break;
                                case 2: //自定义
                                default:
                                    fieldName = strPropertyName;
                                    string CustomDataType = item["FCustomDataType"].ToString();
                                    switch (CustomDataType)
                                    {
                                        case "1":    //自定义属性--基础资料型
                                        case "5":    //自定义属性--动态关联型
                                            // Custom reference types are empty at null or 0, text
                                            // types at null or blank, numbers only at null, and
                                            // unknown custom types always count as empty.
                                            if (obj[fieldName] == null || Convert.ToInt32(obj[fieldName]) == 0)
                                            {
                                                fieldIsNullFlag = true;
                                            }
                                            break;
                                        case "2":    //自定义属性--文本型
                                        case "3":    //自定义属性--下拉文本型
                                        case "6":    //自定义属性--下拉编辑型
                                            if (obj[fieldName] == null || obj[fieldName].ToString() == "")
                                            {
                                                fieldIsNullFlag = true;
                                            }
                                            break;
                                        case "4":    //自定义属性--数值型
                                            if (obj[fieldName] == null)
                                            {
                                                fieldIsNullFlag = true;
                                            }
                                            break;
                                        default:
                                            fieldIsNullFlag = true;
                                            break;
                                    }
                                    break;
                            }
                            // The result stays true only while every named dimension is empty;
                            // with two dimensions and one filled, true AND false gives false.
                            fieldIsNull = fieldIsNull && fieldIsNullFlag;
                        }
                    }
                }
                else
                {
                    fieldIsNull = true;
                }
            }
            return fieldIsNull;
        }


        /// <summary>
        /// 执行单据下推
        /// </summary>
        /// <param name="retInfo">下推后返回信息</param>
        /// <param name="selectedRows">下推单据信息</param>
        /// <param name="operateOption">操作选项</param>
        /// <returns></returns>
        private bool DoPush(OpFormReturnInfo retInfo, IEnumerable<ListSelectedRow> selectedRows, OperateOption operateOption)
        {
            // 检查源单是否存在
            if (retInfo == null || string.IsNullOrWhiteSpace(retInfo.SelFormId))
            {
                // No form id on the return info, or no selected rows, ends the push with false and
                // no message.
                return false;
            }

            // 检查选择行是否正确
            if (ListUtils.IsEmpty(selectedRows))
            {
                return false;
            }

            // 获取下推参数
            string srcFormId = retInfo.SelFormId;
            string realSourceFormId = retInfo.RealSourceFormId;
            // 获取单据转换规则
            var rules = ConvertServiceHelper.GetConvertRules(View.Context, realSourceFormId, srcFormId);

            // The default rule is taken unless a rule key is given, in which case that key is
            // matched ignoring case, even if it names no rule.
            var rule = rules.FirstOrDefault(t => t.IsDefault);
            if (!string.IsNullOrWhiteSpace(retInfo.RuleKey))
            {
                rule = rules.FirstOrDefault(t => t.Key.Equals(retInfo.RuleKey, StringComparison.OrdinalIgnoreCase));
            }
            if (rule == null)
            {
                // A missing rule is reported to the user and the push returns false.
                View.ShowMessage(ResManager.LoadKDString("规则不存在或者没有指定“默认”转换规则！", "015065000012555", SubSystemType.MFG));
                return false;
            }

            Dictionary<string, object> customParams = new Dictionary<string, object>();

            // 构建下推参数
            ConvertOperationResult opConvertResult = null;
            try
            {
                // Target bill type and organisation come from the return info; the custom
                // parameter dictionary is passed empty.
                PushArgs args = new PushArgs(rule, selectedRows.ToArray()) { TargetBillTypeId = retInfo.BillTypeId, TargetOrgId = retInfo.TargetOrgId,
                    CustomParams = customParams
                };
                opConvertResult = ConvertServiceHelper.Push(View.Context, args, operateOption);
            }
            catch (KDExceptionValidate ev)
            {
                View.ShowErrMessage(ev.Message, ev.ValidateString);
                return false;
            }
            catch (KDException kd)
            {
                View.ShowErrMessage(kd.Message);
                return false;
            }
            catch
            {
                throw;
            }

            // 显示单据
            var objs = opConvertResult.TargetDataEntities.Select(p => p.DataEntity).ToArray();
            this.ShowResult(this.View, objs.ToArray(), srcFormId, opConvertResult);

            if (objs.Length <= 0 && opConvertResult.ValidationErrors != null
                && opConvertResult.ValidationErrors.Count > 0)
            {
                string massage = string.Join(";\r\n", opConvertResult.ValidationErrors.Select(t => t.Message));
                this.View.ShowWarnningMessage(massage);
            }
            return true;
        }

        /// <summary>
        /// 显示单据界面的方法的整理版本
        /// </summary>
        /// <param name="view"></param>
        /// <param name="objs">数据包</param>
        /// <param name="targetFormId">目标单据标识</param>
        /// <param name="operationResult">操作结果</param>
        public void ShowResult(IDynamicFormView view, DynamicObject[] objs, string targetFormId, ConvertOperationResult operationResult)
        {
            BillShowParameter showParameter = new BillShowParameter();
            showParameter.ParentPageId = view.PageId;
            // 如果只有一条记录
            if (objs.Length == 1)
            {
                // 暂存打开
                showParameter.Status = OperationStatus.ADDNEW;
                showParameter.CreateFrom = CreateFrom.Push;
                showParameter.AllowNavigation = false;
                const string key = "_ConvertSessionKey";
                string sessionKey = "ConverOneResult";
                string validationKey = "ConvertValidationInfo";
                showParameter.CustomParams.Add(key, sessionKey);
                // 存放操作后的数据，做标识和传值用
                view.Session[validationKey] = operationResult.ValidationErrors;
                // 加到Session中，在BillView中获取后只读取一次，防止每次加载都保存
                view.Session[sessionKey] = objs[0];
                showParameter.FormId = targetFormId;
                // 附加参数在下游单据的默认方案数据中获取
                showParameter.LayoutId = this.GetLayoutID(view, targetFormId, objs[0]);
            }
            else if (objs.Length > 1)
            {
                // Several results open the conversion result form, with all bills and the errors
                // placed in the session.
                showParameter.FormId = "BOS_ConvertResultForm";
                const string key1 = "ConvertResults";
                string validationKey = "ConvertValidationInfo";
                view.Session[key1] = objs;
                view.Session[validationKey] = operationResult.ValidationErrors;
                showParameter.CustomParams.Add("_ConvertResultFormId", targetFormId);
            }
            else
            {
                // No result opens nothing.
                return;
            }
            // Opens in a new main tab unless SetShowType switches to modal.
            showParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
            //解决特殊情况下无法打开多个单据，因为新一次的单据转换会弹出弹出一个新界面把原先的界面关闭。
            this.SetShowType(view, showParameter);
            view.ShowForm(showParameter);
        }

        private void SetShowType(IDynamicFormView view, BillShowParameter param)
        {
            // The result is opened modally when this view or its parent was opened modally.
            if (view.OpenParameter.GetCustomParameter("openstyle") is OpenStyle currentOpenStyle
                && currentOpenStyle.ShowType == ShowType.Modal)
            {
                param.OpenStyle.ShowType = ShowType.Modal;
                return;
            }

            if (view.ParentFormView != null)
            {
                if (view.ParentFormView.OpenParameter.GetCustomParameter("openstyle") is OpenStyle parentOpenStyle && parentOpenStyle.ShowType == ShowType.Modal)
                {
                    param.OpenStyle.ShowType = ShowType.Modal;
                }
            }
        }
        private string GetLayoutID(IDynamicFormView view, string targetFormId, DynamicObject obj)
        {
            string layoutId = string.Empty;
            // The layout comes from the bill type's layout solution; with no bill type field or no
            // bill type info, an empty id is returned.
            BusinessInfo info = ((FormMetadata)MetaDataServiceHelper.Load(view.Context, targetFormId, true)).BusinessInfo;
            BillTypeField field = info.GetFieldList().FirstOrDefault(p => p is BillTypeField) as BillTypeField;
            if (field != null)
            {
                DynamicObject billTypeInfo = null;
                if (field.BillTypeInfo.Count > 0)
                {
                    DynamicObject fieldInfo;
                    // The bill's own bill type is used when set and normal; otherwise the default
                    // bill type, and failing that the first listed one.
                    object billTypeID = field.RefIDDynamicProperty.GetValue(obj);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billTypeID))
                    {
                        billTypeInfo = field.BillTypeInfo.FirstOrDefault(p => p["Id"].ToString().Equals(billTypeID));
                        if (!field.BillTypeIsNormal(billTypeInfo))
                        {
                            billTypeInfo = null;
                        }
                    }
                    if (billTypeInfo == null)
                    {
                        billTypeInfo = field.GetDefaultBillTypeInfo();
                    }
                    if (billTypeInfo == null)
                    {
                        List<EnumItem> items = field.BuildEnumList(false);
                        if ((items != null) && (items.Count > 0))
                        {
                            billTypeInfo = field.BillTypeInfo.Find(p => p["Id"].Equals(items[0].EnumId));
                        }
                    }
                    if (billTypeInfo != null)
                    {
                        fieldInfo = billTypeInfo["LayoutSolution"] as DynamicObject;
                        if (fieldInfo != null)
                        {
                            layoutId = fieldInfo["Id"].ToString();
                        }
                    }
                }
            }

            return layoutId;
        }

        /// <summary>
        /// 根据源界面选择数据获取下推的目标单据
        /// </summary>
        /// <param name="srcFormId"></param>
        /// <param name="selectedRows"></param>
        /// <param name="errorMessage"></param>
        /// <param name="getFlowResult"></param>
        /// <param name="bills"></param>
        /// <param name="replaceRelations"></param>
        /// <returns></returns>
        public bool GetTargetBills(string srcFormId, ListSelectedRow[] selectedRows, ref string errorMessage, out GetConvertBusinessFlowsResult getFlowResult, out List<ConvertBillElement> bills, out List<ReplaceRelation> replaceRelations)
        {
            getFlowResult = null;
            bills = new List<ConvertBillElement>();
            replaceRelations = new List<ReplaceRelation>();
            if (ListUtils.IsEmpty(selectedRows))
            {
                // Empty selection fails with a default message, unless the caller already passed
                // one.
                if (string.IsNullOrWhiteSpace(errorMessage))
                {
                    errorMessage = ResManager.LoadKDString("不符合下推条件，无法下推！", "015065000012556", SubSystemType.MFG);
                }
                return false;
            }
            var formId = srcFormId;
            var arg = new GetConvertBusinessFlowsArgs()
            {
                FormId = formId,
                Operation = FormOperationEnum.Push,
                EntityKey = "",
                SelectedRows = selectedRows
            };
            // Flows are requested for a push of the selected rows on the whole bill; no flows
            // means no push.
            getFlowResult = ConvertServiceHelper.GetConvertBusinessFlows(this.Context, arg);
            bills = getFlowResult.Bills;
            if (ListUtils.IsEmpty(bills))
            {
                errorMessage = ResManager.LoadKDString("不能下推，没有适用的单据转换流程！", "015065000012557", SubSystemType.MFG);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 校验目标单据的查看权限
        /// </summary>
        /// <param name="bills">单据列表</param>
        /// <param name="invName">权限项ID</param>
        /// <param name="ctx">上下文</param>
        /// <returns>true:有权限</returns>
        private bool CheckBillsPermission(List<ConvertBillElement> bills, string invName, Context ctx)
        {
            var lstFuncs = bills.Select(t => new ObjectPermissionAction()
            {
                Id = t.FormID,
                InvName = invName,
                PermissionControl = PermissionController.IdentityAndVisibility,
            }).ToList();
            // Downstream forms whose permission control row has FPERMISSIONCONTROL '0' are
            // collected by a SQL query, with quotes in form ids doubled.
            string sql = $"SELECT FOBJECTTYPEID FROM T_SEC_OBJECTTYPEPERMISSION WHERE FPERMISSIONCONTROL = '0' AND FOBJECTTYPEID IN ({string.Join(",", bills.Select(t => "'" + (t.FormID ?? string.Empty).Replace("'", "''") + "'"))})";
            var permissionFormIds = new List<string>();
            //将 业务对象权限控制方式为只控制身份 的单据过滤
            DynamicObjectCollection objs = DBServiceHelper.ExecuteDynamicObject(ctx, sql);
            permissionFormIds.AddRange(objs.Select(t => t["FOBJECTTYPEID"].ToString()));
            //将有本组织及权限的单据加入一个集合中
            var allowFuncs = PermissionServiceHelper.GetAllowFuncList(ctx, lstFuncs);
            permissionFormIds.AddRange(allowFuncs.Select(t => t.Id));
            // True when any one downstream form is in the collected set, even if others are not.
            return bills.Any(t => permissionFormIds.Contains(t.FormID));
        }

        /// <summary>
        /// 操作权限校验
        /// </summary>
        /// <param name="operationNum"></param>
        /// <returns></returns>
        protected virtual bool VaildateOperationPermission(string operationNum)
        {
            // Default allows every operation; overriding it can block a toolbar action before it
            // runs.
            bool ret = true;
            return ret;
        }

        protected bool ValidatePermission(string permission)
        {
            // Checks a function permission on the target form within the model's subsystem; the
            // result's Passed flag is returned.
            PermissionAuthResult result =
                PermissionServiceHelper.FuncPermissionAuth(
                    this.Context,
                    new BusinessObject()
                    {
                        Id = this.TargetFormId,
                        SubSystemId = this.View.Model.SubSytemId
                    },
                    permission);
            return result.Passed;
        }
        #endregion
    }
}
