/*
 * Runs the planner workbench screen: a material tree panel and a material property panel sit in
 * containers beside a detail grid of supply and demand bill rows, and a reserve trace panel sits
 * in FTracePanel. The filter parameter, taken from the user's default scheme on first load or from
 * the filter dialog, decides the tree's contents and the date window. When the choose-material
 * event arrives with material ids, a background task builds rows that are date-filtered, patched
 * and written into the grid. Toolbar actions work on rows checked in the Choose column and then
 * refresh the grid through the tree's choose event. Child forms get their input through
 * View.Session entries that their close callbacks remove.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.PreInsertData;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Serialization;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.ENG.BomExpand;
using IxbeNo.Core.MFG.ENG.ParamOption;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PLN.Reserved;
using IxbeNo.Core.MFG.PLN.Reserved.ReserveArgs;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.BusinessCommon.BillPlugIn;
using IxbeNo.MFG.Common.BusinessEntity.ENG;
using IxbeNo.MFG.Common.BusinessEntity.PLN;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Entity = Kingdee.BOS.Core.Metadata.EntityElement.Entity;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 计划员工作台插件
    /// </summary>
    [Description("计划员工作台插件")]
    public class PlanWorkBench : AbstractMFGDynamicFormPlugIn
    {
        /// <summary>
        /// 物料属性面板标识
        /// </summary>
        private const string Key_Contain = "FPropertyPanel";
        /// <summary>
        /// 物料树面板标识
        /// </summary>
        private const string Key_TreeContain = "FTreePanel";
        /// <summary>
        /// 物料属性分页标识
        /// </summary>
        protected string MaterialProperty_PageId
        {
            get
            {
                // The key is built from the host page id, so each open workbench gets its own
                // child page. For example, page id "P1" gives "P1_MaterialProperty".
                // ShowMaterilPropertyView and SetMaterilProperty both use this key to look the
                // panel up through GetView.
                return String.Format("{0}_MaterialProperty", this.View.PageId);
            }
        }

        /// <summary>
        /// 物料树分页标识
        /// </summary>
        protected string MaterialTree_pageId
        {
            get
            {
                // For host page "P1" this yields "P1_MaterialTree". ShowMaterialBomTreeView,
                // SetMaterilTree, ChooseAllMaterialAndQuery and FireMaterialTreeChooseEven all
                // find the embedded tree form through this key, so it must match the PageId used
                // when the tree is opened.
                return String.Format("{0}_MaterialTree", this.View.PageId);
            }
        }

        /// <summary>
        /// 需求明细分录对象
        /// </summary>
        private Entity _detailEntity;
        /// <summary>
        /// 物料元数据
        /// </summary>
        private FormMetadata _materialMeta;
        /// <summary>
        /// 是否只显示释放的计划单
        /// </summary>
        private bool isOnlyShowReleasePlanBill = false;
        /// <summary>
        /// 上次选择的物料
        /// </summary>
        private List<string> lastSelMaterial = new List<string>();
        /// <summary>
        /// 上次选择的物料ID
        /// </summary>
        private string lastMaterialId = string.Empty;
        /// <summary>
        /// 需求方DynamicObject缓存
        /// </summary>
        private List<string> LstDemandPk = new List<string>();
        /// <summary>
        /// 计划页签展示数据缓存
        /// </summary>
        private Dictionary<string, List<DynamicObject>> planShowDataCache = new Dictionary<string, List<DynamicObject>>();
        /// <summary>
        /// 单据数据缓存
        /// </summary>
        private Dictionary<string, DynamicObject> billDataCache = new Dictionary<string, DynamicObject>();
        /// <summary>
        /// 查询过滤参数
        /// </summary>
        protected FilterParameter filterParam = new FilterParameter();
        /// <summary>
        /// 查询开始时间
        /// </summary>
        private DateTime startDate = DateTime.Now;
        /// <summary>
        /// 查询结束时间
        /// </summary>
        private DateTime endDate = DateTime.Now;
        /// <summary>
        /// 初始化读取默认过滤条件标识
        /// </summary>
        private bool firstLoad = true;
        /// <summary>
        /// 预留综合查询可用的预留上游单据FormId集合
        /// </summary>
        private List<string> ReserveLinkOperFormIds = new List<string>()
        {
            "PRD_MO",
            "SUB_SUBREQORDER",
            "SAL_SaleOrder",
            "PLN_FORECAST",
            "PLN_RESERVE",
            "PLN_REQUIREMENTORDER",
        };
        /// <summary>
        /// 物料元数据
        /// </summary>
        protected FormMetadata MaterialMetaData
        {
            get
            {
                // The metadata loads on first use and is reused for the life of the plug-in. Only
                // ShowSafeStock reads it, to get the material dynamic type when it loads a single
                // material record.
                if (this._materialMeta == null)
                {
                    this._materialMeta = MetaDataServiceHelper
                        .Load(this.View.Context, "BD_MATERIAL", true) as FormMetadata;
                }
                return this._materialMeta;
            }
        }
        /// <summary>
        /// 需求明细分录标识
        /// </summary>
        protected Entity DetailEntity
        {
            get
            {
                // The grid entity is resolved once. Every read, clear and refresh of the detail
                // grid goes through it, including the UpdateView calls that use its Key.
                if (this._detailEntity == null)
                {
                    this._detailEntity = this.View.BusinessInfo.GetEntity("FDetailEntity");
                }
                return this._detailEntity;
            }
        }
        #region 打开
        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The property panel and the tree panel open here, before OnLoad. This lets
            // SetMaterilTree and ChooseAllMaterialAndQuery find the tree view by page id when
            // OnLoad applies the default scheme. Each panel is opened only when GetView does not
            // already return it.
            InitViewData();
            EntryGrid entity = this.View.GetControl<EntryGrid>("FDetailEntity");
            // Column simplification is applied to the detail grid before any rows are bound.
            entity.SimplizationAllColumns();//精简大数量字段列
            // The second pane of the splitter starts hidden.
            this.View.GetControl<SplitContainer>("FSpliteContainer").HideSecondPanel(true);
        }

        /// <summary>
        /// 调用控件的Load方法加载完数据。
        /// 注意不能在调用控件Load方法之前调用，界面还没那么快初始化出来，等InitlizeView事件就可以了
        /// 说明：窗体的初始化事件，相当于.NET中的WinForm或WebForm界面的InitlizeComponent() 方法
        /// 注：单据在初始化时View.BillBusinessInfo为null，此时界面组件不能获取到属性值，需要通过DynamicForm直接调用属性值
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //非单据界面，不存在BillBusinessInfo
            if (this.View.BillBusinessInfo != null)
            {
                // Selection-change events on FContentTab are switched on here.
                // TabItemSelectedChange depends on them to refresh the reserve trace when tab
                // index 1 is chosen. This happens only when BillBusinessInfo is present.
                TabControl tabCtrl = this.View.GetControl<TabControl>("FContentTab");
                if (tabCtrl != null)
                {
                    tabCtrl.SetFireSelChanged(true);
                }
            }
            //打开预留追溯页面 PLN_ReserveTraceBack
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            // The reserve trace form opens once into FTracePanel under ReserveTrace_PageId with no
            // session input. Later, ShowReserveLinkTraceView finds it by that page id and sends it
            // an UpdateGantt event instead of opening a second copy.
            param.PageId = ReserveTrace_PageId;
            param.ParentPageId = this.View.PageId;
            param.OpenStyle.ShowType = ShowType.InContainer;
            param.OpenStyle.TagetKey = "FTracePanel";
            param.FormId = "PLN_ReserveTraceBack";
            this.View.ShowForm(param);
            //读取默认方案
            DynamicObject obj = this.GetDirectInScheme();
            if (firstLoad && obj != null)
            {
                this.filterParam.CustomFilter = obj;
                SetQueryDateInfo();
                SetMaterilTree();
                ClearRelationEntity();
                //查询后直接树勾选查询物料
                if (this.filterParam.CustomFilter.IsHaveDynamicProperty("IsQueryDirect") &&
                    Convert.ToBoolean(this.filterParam.CustomFilter["IsQueryDirect"]))
                {
                    // IsQueryDirect is guarded with IsHaveDynamicProperty here because
                    // GetDirectInScheme can return an object of this form's own type instead of
                    // the filter form's type. The ShowFilter callback reads the key directly,
                    // since its object comes from the filter form.
                    ChooseAllMaterialAndQuery();
                }
            }
            else
            {
                ShowFilter(true);
            }
            // The flag is cleared after the first load, so any later OnLoad opens the filter
            // dialog instead of reapplying the stored scheme.
            firstLoad = false;
        }
        #endregion

        #region 单据事件
        /// <summary>
        /// 单据绑定数据之后。非智能窗体使用
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            
            // In the standard edition, the requirement-order edit button and the select-all button
            // for inter-organization requirement rows are disabled.
            if (base.Context.IsStandardEdition())
            {
                View.GetMainBarItem("tbReqOrderEdit").Enabled = false;
                View.GetBarItem("FDetailEntity", "tbSelAllRo").Enabled = false;
            }
        }

        /// <summary>
        /// 单据绑定数据之前。非智能窗体适用。
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);
            // The MFG_PLNParam system parameter IsEnableReserve is read with zero organization and
            // book ids. Convert.ToInt32 turns a null value into 0, so an unset parameter hides the
            // demand trace tab in the same way as an explicit 0.
            object value = SystemParameterServiceHelper.GetParamter(this.Context, 0L, 0L, "MFG_PLNParam", "IsEnableReserve", 0L);
            if (Convert.ToInt32(value) == 0)
            {
                Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Container fTab_DemandTrace = this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Container>("FTab_DemandTrace");
                fTab_DemandTrace.Visible = false;
            }
        }
        #endregion

        #region 工具栏事件
        /// <summary>
        /// 按钮单击事件,实现自有按钮的单击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // e.Cancel is set to true after the filter, refresh, merge, split, release, unlock and
            // show-released actions, and when a query-only user is blocked. The query, submit,
            // audit, batch-edit and reserve-query branches leave it unchanged. Branches guarded by
            // IsViewOnlyUser return at once when that check succeeds.
            switch (e.BarItemKey)
            {
                case "tbFilter":
                    //查询过滤
                    ShowFilter();
                    e.Cancel = true;
                    break;
                case "tbRefresh":
                    //刷新
                    isOnlyShowReleasePlanBill = false;
                    FireMaterialTreeChooseEven();
                    e.Cancel = true;
                    break;
                case "tbPlanOrderMeger":
                    //计划订单合并
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    MegerPlanOrder();
                    e.Cancel = true;
                    break;
                case "tbPlanOrderSplit":
                    //计划订单拆分
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    SplitPlanOrder();
                    e.Cancel = true;
                    break;
                case "tbPlanOrderRelease":
                    //计划订单投放
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    ReleasePlanOrder();
                    e.Cancel = true;
                    break;
                case "tbPlanAreaUnlock":
                    //计划区解锁
                    if (MFGCommonUtil.IsOnlyQueryUser(base.Context))
                    {
                        this.View.ShowErrMessage(string.Format
                            (ResManager.LoadKDString
                            ("用户“{0}”为仅查询许可用户，不能执行 “计划区解锁” 操作，请联系系统管理员！"
                            , "015098000016620", SubSystemType.MFG)
                            , base.Context.UserName), "");
                        e.Cancel = true;
                        return;
                    }
                    UnLockPlanArea();
                    e.Cancel = true;
                    break;
                case "tbReleasePlanBill":
                    //显示释放的计划
                    ShowReleasePlanOrder();
                    e.Cancel = true;
                    break;
                case "tbQuery":
                    //查询
                    FireMaterialTreeChooseEven();
                    break;
                case "tbPlSubmit":
                    //计划单据提交
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    SubmitPlanOrder();
                    break;
                case "tbPlAudit":
                    //计划单据审核
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    AuditPlanOrder();
                    break;
                case "tbRoSubmit":
                    //请求单据提交
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    SubmitReqOrder();
                    break;
                case "tbRoAudit":
                    //请求单据审核
                    if (MFGBillUtil.IsViewOnlyUser(this.View, e))
                    {
                        return;
                    }
                    AuditReqOrder();
                    break;
                case "tbRoBatchEdit":
                    RoBatchEdit();
                    break;
                case "tbPOBatchEdit":
                    PoBatchEdit();
                    break;
                case "tbReserveEdit":
                    if (MFGCommonUtil.IsOnlyQueryUser(base.Context))
                    {
                        this.View.ShowErrMessage(string.Format
                            (ResManager.LoadKDString
                            ("用户“{0}”为仅查询许可用户，不能执行 “预留修改” 操作，请联系系统管理员！"
                            , "015098000016621", SubSystemType.MFG)
                            , base.Context.UserName), "");
                        e.Cancel = true;
                        return;
                    }
                    ReserveEdit();
                    break;
                case "tbReserveRelease":
                    if (MFGCommonUtil.IsOnlyQueryUser(base.Context))
                    {
                        this.View.ShowErrMessage(string.Format
                            (ResManager.LoadKDString
                            ("用户“{0}”为仅查询许可用户，不能执行 “预留释放” 操作，请联系系统管理员！"
                            , "015098000016622", SubSystemType.MFG)
                            , base.Context.UserName), "");
                        e.Cancel = true;
                        return;
                    }
                    ReserveRelease();
                    break;
                case "tbReserveQuery":
                    ReserveQuery();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 子单据体工具条的某工具项被点击
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);
            // The grid's own toolbar handles expand and collapse, and it handles selecting all
            // rows of one bill type by form id.
            switch (e.BarItemKey)
            {
                case "tbExpandAll":
                    IsExpandEntry(true);
                    break;
                case "tbCollapseAll":
                    IsExpandEntry(false);
                    break;
                // Select-all for plan orders or requirement orders checks only supply rows of that
                // form type and unchecks every other row, so any earlier manual ticks are lost.
                case "tbSelAllPl":
                    SelAllOrder("PLN_PLANORDER");
                    break;
                case "tbSelAllRo":
                    SelAllOrder("PLN_REQUIREMENTORDER");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 双击分录行事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
            if (StringUtils.EqualsIgnoreCase(e.Key, "FDetailEntity"))
            {
                // A blank FBillInterId means the row has no bill behind it to open, so only a
                // notice is shown.
                string billPkId = MFGBillUtil.GetValue<string>(this.Model, "FBillInterId", e.Row);
                if (string.IsNullOrWhiteSpace(billPkId))
                {
                    this.View.ShowMessage(ResManager.LoadKDString("无效单据",
                            "015098000002934", SubSystemType.MFG), MessageBoxType.Notice);
                    return;
                }
                var entityA = this.Model.GetEntityDataObject(DetailEntity);
                var row = entityA[e.Row];
                // The selection is captured before the viewer opens, so the close callback can
                // refresh exactly this row's bill after the user closes the floating form.
                ListSelectedRowCollection listSelectRow = this.CreateListSelectedRow(new List<DynamicObject>() { row });
                string formid = MFGBillUtil.GetValue<string>(this.Model, "FBillFormId", e.Row);
                // Inventory rows have no bill form to show, so a double-click on them does
                // nothing.
                if (formid.Equals("STK_Inventory"))
                {
                    //即时库存不显示详情
                    return;
                }
                //单据详情
                ShowBizBill(formid, billPkId, (result) =>
                {
                    UpateShowViewAfterOperation(listSelectRow);
                });
            }
        }

        /// <summary>
        /// 鼠标单击分录行后事件 注意不是选中
        /// </summary>
        /// <param name="e"></param>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            // A row click refreshes the trace only in fluid mode. The trace is built from the rows
            // checked in the Choose column, not from the row that was clicked.
            if (ViewUtils.IsFluidMode(this.View))
            {
                ShowTraceViewWithChoose();
            }
        }
        #endregion

        #region 控件事件
        /// <summary>
        /// 页签选中切换事件
        /// </summary>
        /// <param name="e"></param>
        public override void TabItemSelectedChange(TabItemSelectedChangeEventArgs e)
        {
            base.TabItemSelectedChange(e);
            // Only index 1 of FContentTab triggers the trace refresh. Other tabs and other tab
            // controls fall through to the base handler alone.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FContentTab") && e.TabIndex == 1)
            {
                //预留追溯
                ShowTraceViewWithChoose();
            }
        }
        #endregion

        #region 自定义事件
        /// <summary>
        /// 动态表单客户端触发自定义事件。
        /// </summary>
        /// <param name="e"></param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            // Three custom events are handled. The choose-material event carries material ids
            // separated by commas. A row double-click in the property panel carries a property
            // key. A change of selected material carries one material id.
            if (e.EventName.Equals(TreeByEntryShowOption.CONST_EVENT_CHOOSEMATERIAL))
            {
                // The ids are remembered as the last selection before loading. Each piece must be
                // a long integer text, because ShowDataByMaterial converts every piece with
                // Convert.ToInt64.
                List<string> materials = e.EventArgs.Split(new char[] { ',' }).ToList();
                //上次选中的物料
                lastSelMaterial = materials;
                ShowDataByMaterial(materials);
            }
            else if (e.EventName.Equals(BaseDataPropertyShowOption.CONST_ROWDOUBLECLICK))
            {
                // The event argument is the property key of the double-clicked row. Only
                // FSafeStockQty leads anywhere.
                ShowMaterialPropteryDetail(e.EventArgs);
            }
            else if (e.EventName.Equals(TreeByEntryShowOption.CONST_EVENT_SELECTMATERIALCHANGE))
            {
                // The argument is a single material id. SetMaterilProperty skips the refresh when
                // it equals the last shown id.
                SetMaterilProperty(e.EventArgs);
            }
        }
        #endregion

        #region 业务方法
        /// <summary>
        /// 按查询时间段过滤显示数据
        /// </summary>
        /// <param name="showData"></param>
        /// <returns></returns>
        private IEnumerable<DynamicObject> GetShowDataWithDateFilter(IEnumerable<DynamicObject> showData)
        {
            // Inventory and safety-stock rows always pass. Every other row must have BizDate
            // inside the closed range from startDate to endDate. With a window from day 1 to day
            // 10, a row dated day 10 is kept and one dated day 11 is dropped.
            if (showData.IsEmpty())
            {
                return showData;
            }
            // Where is deferred. The startDate and endDate fields are read each time the sequence
            // is enumerated, which happens right away in SetShowItems through RepairInvBillNo and
            // ToList.
            var showItems = showData.Where(o =>
            {
                var item = (PlanWorkBenchView.DetailEntity)o;
                //即时库存和安全库存不受时间影响
                if (item.BillFormId_Id.Equals("STK_Inventory")
                    || item.BillFormId_Id.Equals("BD_SAFESTOCKBILL"))
                {
                    return true;
                }
                else
                {
                    return item.BizDate >= startDate && item.BizDate <= endDate;
                }

            });
            return showItems;
        }
        /// <summary>
        /// 修正即时库存单据编号
        /// </summary>
        /// <param name="showItems"></param>
        protected virtual void RepairInvBillNo(IEnumerable<DynamicObject> showItems)
        {
            // On inventory rows, BillNo is replaced with the stock name found by querying
            // STK_Inventory on the row's BillInterId. Rows with no match keep their old BillNo.
            // The rows are modified in place, so the change shows when SetShowItems adds the same
            // objects to the grid.
            if (showItems.IsEmpty())
            {
                return;
            }
            // The form id is compared without regard to case here. GetShowDataWithDateFilter
            // compares the same value with exact Equals.
            var invlist = showItems.Where(w => w.GetDynamicValue<string>("BillFormId_Id").EqualsIgnoreCase("STK_Inventory")).ToList();
            if (invlist.IsEmpty())
            {
                return;
            }
            // Duplicate inter ids are removed before the query. Two inventory rows that share an
            // id cost one lookup, and both still get the name in the loop below.
            var invIds = invlist.Select(s => s.GetDynamicValue<string>("BillInterId")).Distinct().ToArray();
            List<SelectorItemInfo> extKeys = SelectorItemInfo.CreateItems("FID,FStockId.FName");
            QueryBuilderParemeter query = new QueryBuilderParemeter { FormId = "STK_Inventory", SelectItems = extKeys };
            //生成关联表格式
            string joinTable = invIds.Length.GetSqlWithCardinality("@PkIds", 2);
            query.ExtJoinTables.Add(new ExtJoinTableDescription
            {
                TableName = joinTable,
                TableNameAs = "SP",
                FieldName = "FID",
                ScourceKey = "FID"
            });
            query.SqlParams.Add(new SqlParam("@PkIds", KDDbType.udt_varchartable, invIds));
            var result = Kingdee.BOS.ServiceHelper.QueryServiceHelper.GetDynamicObjectCollection(this.Context, query);
            if (result.IsEmpty())
            {
                return;
            }
            // If the query returns several rows for one FID, only the first one supplies the stock
            // name.
            Dictionary<string, IGrouping<string, DynamicObject>> dic = result.GroupBy(g => g.GetDynamicValue<string>("FID")).ToDictionary(d => d.Key, d => d);
            foreach (var item in invlist)
            {
                var id = item.GetDynamicValue<string>("BillInterId");
                if (dic.TryGetValue(id, out IGrouping<string, DynamicObject> list))
                {
                    var invDy = list.First();
                    item.SetDynamicObjectItemValue("BillNo", invDy.GetDynamicValue<string>("FStockId_FName"));
                }
            }
        }
        /// <summary>
        /// 根据过滤条件获取物料集合
        /// </summary>
        /// <returns></returns>
        private List<object> GetMaterialIdsByFilter()
        {
            List<object> lstMaterialIds = new List<object>();
            List<object> exceptMaterialIds = new List<object>();
            // When the filter object's entity type is not named BillHead, the MaterialEntity rows
            // with a positive MaterialId_Id become the exclusion list. Rows with id 0 are ignored.
            // For a BillHead-typed object nothing is excluded.
            if (!((IMetadata)filterParam.CustomFilter.GetDataEntityType()).Name.EqualsIgnoreCase("BillHead"))
            {
                var exceptMaterileDy = filterParam.CustomFilter["MaterialEntity"] as DynamicObjectCollection;
                exceptMaterialIds = exceptMaterileDy.Where(p => p.GetDynamicObjectItemValue<long>("MaterialId_Id", 0) > 0).Select(p => p["MaterialId_Id"]).ToList();
            }
            // The service returns the ids that fill the tree in material mode. GetTreeExpandOption
            // stores them as MaterialIds.
            lstMaterialIds = PlanWorkBenchServiceHelper.GetMaterialByFilter(base.Context, filterParam, exceptMaterialIds);
            return lstMaterialIds;
        }

        /// <summary>
        /// 查询过滤参数得到BOM展开源
        /// </summary>
        /// <returns></returns>
        private List<BomForwardSourceDynamicRow> GetBomExpandSourceRowByFilter(string materalRange)
        {
            // The BOM expansion roots come from either the sales-order rows or the forecast rows
            // of the filter. Each row that has a material asks the service for BOMs by priority,
            // using the row's entry id. Materials with no BOM become rows that carry only the
            // material id.
            List<BomForwardSourceDynamicRow> sourceRow = new List<BomForwardSourceDynamicRow>();
            string entityKey = string.Empty;
            string ChgOrgIdKey = string.Empty;
            string materialKey = string.Empty;
            string materialIdKey = string.Empty;
            string bomIdKey = string.Empty;
            string formId = string.Empty;
            //是否EntryID，产品bomEntry销售订单可能行重复，顾特殊处理
            string entryId = string.Empty;
            // The range "1" selects the sales order entity and its keys. Any other value,
            // including "2" or an unexpected code, falls back to the forecast entity.
            switch (materalRange)
            {
                case "1":
                    entityKey = "SalOrderEntity";
                    ChgOrgIdKey = "SaleOrgId_Id";
                    materialKey = "SalMaterialId";
                    materialIdKey = "SalMaterialId_Id";
                    bomIdKey = "SalBomId_Id";
                    formId = "SAL_SaleOrder";
                    entryId = "SalEntryId";
                    break;
                default:
                    entityKey = "OrecastOrderEntity";
                    ChgOrgIdKey = "ForeCastOrgId_Id";
                    materialKey = "OreMaterialId";
                    materialIdKey = "OreMaterialId_Id";
                    bomIdKey = "OreBomId_Id";
                    formId = "PLN_FORECAST";
                    entryId = "OreEntryId";
                    break;
            }
            DynamicObjectCollection entityData = this.filterParam.CustomFilter[entityKey] as DynamicObjectCollection;
            foreach (var item in entityData)
            {
                DynamicObject materObj = item.GetDynamicObjectItemValue<DynamicObject>(materialKey);
                long changeOrgId = item.GetDynamicObjectItemValue<long>(ChgOrgIdKey);
                long materId = item.GetDynamicObjectItemValue<long>(materialIdKey);
                long bomId = item.GetDynamicObjectItemValue<long>(bomIdKey);
                long operId = item.GetDynamicObjectItemValue<long>(entryId);
                if (materObj != null)
                {
                    // The lookup is done per filter row by form id and entry id. Two lines of the
                    // same material can therefore resolve to different BOMs.
                    var dys = PlanWorkBenchServiceHelper.GetSupplyOrgBomIdByPriority(base.Context, formId, operId);
                    // Rows added here carry only MaterialId_Id and are not checked for duplicates.
                    // Two filter lines with the same material and no BOM produce two such rows.
                    if (dys == null || dys.Count() <= 0)
                    {
                        //必须要加默认物料ID,  状态通用条件会用到。
                        var expandRow = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
                        expandRow.MaterialId_Id = materId;
                        sourceRow.Add(expandRow);
                        continue;
                    }
                    foreach (var dy in dys)
                    {
                        BomView bomView = (BomView)dy;
                        long destMaterialId = bomView.MATERIALID_Id;
                        long destBomId = bomView.Id;
                        // Rows resolved to BOMs are added once per material and BOM pair. If two
                        // sales lines resolve to material 10 with BOM 7, only one source row is
                        // added.
                        if (!sourceRow.Exists(p => p.MaterialId_Id == destMaterialId && p.BomId_Id == destBomId))
                        {
                            var expandRow = (BomForwardSourceDynamicRow)BomForwardSourceDynamicRow.CreateInstance();
                            expandRow.MaterialId_Id = destMaterialId;
                            expandRow.BomId_Id = destBomId;
                            sourceRow.Add(expandRow);
                        }
                    }
                }
            }
            return sourceRow;
        }


        /// <summary>
        /// 根据物料过滤显示
        /// </summary>
        /// <param name="lstMaterials"></param>
        private void ShowDataByMaterial(List<string> lstMaterials)
        {
            // Released-only mode is reset, and duplicate ids are dropped before they are converted
            // to long values for the background load.
            isOnlyShowReleasePlanBill = false;
            lstMaterials = lstMaterials.Distinct().ToList();
            //后台加载数据，加载遮罩层
            List<long> Ids = new List<long>();
            lstMaterials.ForEach(e => Ids.Add(Convert.ToInt64(e)));
            BuildDatatems(Ids);
        }

        private void BuildDatatems(List<long> Ids)
        {
            // The server method is located by class and method name. Its parameters must stay in
            // this order: context, material ids, filter parameter, task id. The loading form shows
            // progress while it runs.
            TaskProxyItem loadTask = new TaskProxyItem();
            List<object> Param = new List<object>();
            Param.Add(this.Context);
            Param.Add((Ids.Distinct()));
            Param.Add(this.filterParam);
            Param.Add(loadTask.TaskId);
            loadTask.Parameters = Param.ToArray();
            loadTask.ClassName = "IxbeNo.MFG.PLN.App.Core.PlanWorkBenchService,IxbeNo.MFG.PLN.App.Core";
            loadTask.MethodName = "BuildPlanWorkBenchItems";
            // When the task finishes, its FuncResult is treated as the sequence of grid rows. A
            // result of another type becomes null before it reaches SetShowItems.
            FormUtils.ShowLoadingForm(this.View, loadTask, (IEnumerable<string>)null, true, (result) =>
            {
                SetShowItems(result.FuncResult as IEnumerable<DynamicObject>);
            });
        }

        /// <summary>
        /// 设置计划展示数据
        /// </summary>
        /// <param name="showItems"></param>
        protected virtual void SetShowItems(IEnumerable<DynamicObject> showItems)
        {
            // An empty load clears the grid to an empty list.
            if (showItems.IsEmpty())
            {
                this.Model.GetEntityDataObject(DetailEntity).Clear();
                this.View.UpdateView(DetailEntity.Key);
                return;
            }
            //按查询时间段过滤
            showItems = GetShowDataWithDateFilter(showItems);
            //修正即时库存单据编号
            RepairInvBillNo(showItems);

            // The grid collection is cleared and then refilled with the returned objects
            // themselves. Index i in items is the same as the grid row index, which
            // SetDetailRowColor depends on.
            DynamicObjectCollection entityA = this.Model.GetEntityDataObject(DetailEntity);
            entityA.Clear();
            List<int> rowIndexs = new List<int>();
            var items = showItems.ToList();
            for (int i = 0; i < items.Count; i++)
            {
                // A row counts as unreserved unless IsReserved is exactly "1". Null, empty and "0"
                // all get the row colored.
                PlanWorkBenchView.DetailEntity row = (PlanWorkBenchView.DetailEntity)items[i];
                entityA.Add(items[i]);
                //未预留的行高亮显示
                if (string.IsNullOrWhiteSpace(row.IsReserved) || row.IsReserved != "1")
                {
                    rowIndexs.Add(i);
                }
            }
            // The extension field loads run after the rows are in the model, because both pass the
            // model's DataObject. The source-bill mapping runs first and the bill mapping second.
            // Each redraws the grid only when the service returns something.
            LoadCustPropertyBySrcEFM();
            LoadCustPropertyByEFM();
            SetDetailRowColor(rowIndexs);
            this.View.UpdateView(DetailEntity.Key);
        }

        /// <summary>
        /// 加载源拓展字段属性
        /// </summary>
        protected virtual void LoadCustPropertyBySrcEFM()
        {
            // This runs only when the form defines an operation named SrcExtFieldMaps. It matches
            // grid rows to source bills through the FSRCFORMID, FSRCINTERID and FSRCENTRYID
            // fields.
            FormOperation opera = this.View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("SrcExtFieldMaps")).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(opera))
            {
                return;
            }
            ExtFieldMapOption option = new ExtFieldMapOption {
                FormId = "PLN_PLANWORKBENCH",
                //这里的单据体实体标识要与源拓展字段属性插件动态表单属性的一致
                EntryKey = "FDetailEntity",
                EntryProp = "DetailEntity",
                OperationNumber = "SrcExtFieldMaps",
                BillFormIdKey = "FSRCFORMID",
                BillInterIdKey = "FSRCINTERID",
                BillEntryIdKey = "FSRCENTRYID",
                Data = this.View.Model.DataObject
            };
            IOperationResult result = SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
            if (!ObjectUtils.IsNullOrEmpty(result.FuncResult))
            {
                //批量刷新界面
                this.View.UpdateView(option.EntryKey);
            }
        }

        /// <summary>
        /// 加载拓展字段属性
        /// </summary>
        protected virtual void LoadCustPropertyByEFM()
        {
            // This runs only when the form defines an operation named ExtFieldMaps. Unlike the
            // source variant, it matches rows through the row's own FBillFormId, FBillInterId and
            // FBillEntryId.
            FormOperation opera = this.View.BusinessInfo.GetForm().FormOperations.Where(w => w.Operation.EqualsIgnoreCase("ExtFieldMaps")).FirstOrDefault();
            if (ObjectUtils.IsNullOrEmpty(opera))
            {
                return;
            }
            ExtFieldMapOption option = new ExtFieldMapOption
            {
                FormId = "PLN_PLANWORKBENCH",
                //这里的单据体实体标识要与拓展字段属性插件动态表单属性的一致
                EntryKey = "FDetailEntity",
                EntryProp = "DetailEntity",
                OperationNumber = "ExtFieldMaps",
                BillFormIdKey = "FBillFormId",
                BillInterIdKey = "FBillInterId",
                BillEntryIdKey = "FBillEntryId",
                Data = this.View.Model.DataObject
            };
            IOperationResult result = SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
            if (!ObjectUtils.IsNullOrEmpty(result.FuncResult))
            {
                //批量刷新界面
                this.View.UpdateView(option.EntryKey);
            }
        }

        /// <summary>
        /// 初始化加载物料视图
        /// </summary>
        protected void InitViewData()
        {
            // The property panel opens before the tree panel. Both are embedded forms that stay
            // open for the life of the view.
            ShowMaterilPropertyView();
            ShowMaterialBomTreeView();
        }

        /// <summary>
        /// 显示查询设置值
        /// </summary>
        protected virtual void ShowFilter(bool OnInitialize = false)
        {
            // An accepted dialog returns a FilterParameter. It replaces the current filter before
            // the dates, the tree and the grid are reset in that order. The tree option is built
            // from the new filter, so SetMaterilTree must come after the assignment.
            MFGBillUtil.ShowFilterForm(this.View, "PLN_PLANWORKBENCH", null, (filterResult) =>
            {
                if (filterResult.ReturnData is FilterParameter)
                {
                    filterParam = filterResult.ReturnData as FilterParameter;
                    SetQueryDateInfo();
                    SetMaterilTree();
                    ClearRelationEntity();
                    if (Convert.ToBoolean(filterParam.CustomFilter["IsQueryDirect"]))
                    {
                        ChooseAllMaterialAndQuery();
                    }
                }
                else
                {
                    // Any result other than a FilterParameter counts as cancel. It closes the
                    // workbench only when the dialog was opened from OnLoad, because otherwise the
                    // workbench would have no filter at all.
                    if (OnInitialize)
                    {
                        this.View.Close();
                    }
                }
            }, "PLN_PLANWORKBENCHFILTER");
        }

        #region 列表工具栏及菜单事件
        /// <summary>
        /// 获取需求相关的计划单单据FormId
        /// </summary>
        /// <returns></returns>
        private void GetDemandPlanOrderForm()
        {
            // Demand rows are the ones with SupplyOrDemand "1". Their primary-key strings are
            // added to LstDemandPk, skipping keys that are already present, so repeated calls do
            // not duplicate entries.
            var entityA = this.Model.GetEntityDataObject(DetailEntity);
            List<OriBillInfo> lstOriObjs = entityA.Where(p => p.GetDynamicObjectItemValue<string>("SupplyOrDemand", "0") == "1").Select(p => new OriBillInfo(p.GetDynamicObjectItemValue<string>("BillFormId_Id", ""),
                                                                                                       p.GetDynamicObjectItemValue<string>("BillInterId", ""),
                                                                                                       p.GetDynamicObjectItemValue<string>("BillEntryId", ""))).ToList();
            lstOriObjs.ForEach(p =>
            {
                if (!this.LstDemandPk.Contains(p.GetPkKey()))
                {
                    LstDemandPk.Add(p.GetPkKey());
                }
            });

        }

        /// <summary>
        /// 设置查询时间范围
        /// </summary>
        protected void SetQueryDateInfo()
        {
            // The server system date stands in for a missing FromDate or ToDate. With neither set,
            // both ends equal that date, and only rows dated exactly then pass the date filter.
            DateTime sysDate = IxbeNo.MFG.ServiceHelper.MFGServiceHelper.GetSysDate(this.View.Context);
            startDate = this.filterParam.CustomFilter.GetDynamicObjectItemValue("FromDate", sysDate);
            endDate = this.filterParam.CustomFilter.GetDynamicObjectItemValue("ToDate", sysDate);
        }

        /// <summary>
        /// 物料属性面板双击,显示物料属性详情
        /// </summary>
        /// <param name="propertyKey"></param>
        protected void ShowMaterialPropteryDetail(string propertyKey)
        {
            // A material must have been selected in the tree first. ClearRelationEntity resets
            // lastMaterialId to empty, so after a new filter a double-click does nothing until a
            // material is selected again.
            if (String.IsNullOrWhiteSpace(lastMaterialId))
            {
                return;
            }
            switch (propertyKey)
            {
                case "FSafeStockQty":
                    ShowSafeStock(lastMaterialId);
                    break;
            }
        }

        /// <summary>
        /// 显示安全库存配置
        /// </summary>
        /// <param name="materialId"></param>
        private void ShowSafeStock(string materialId)
        {
            // The safety-stock form opens keyed by the material id. The material record is loaded
            // to pass its use organization, stock unit, base unit and visibility flags as custom
            // parameters.
            object pkVal = materialId;
            BillShowParameter param = new BillShowParameter();
            param.FormId = "BD_SAFESTOCKBILL";
            param.OpenStyle.ShowType = ShowType.Floating;
            // The permission result chooses the safety-stock form status: EDIT when the check
            // passes, VIEW when it does not pass.
            var resultPer = PermissionServiceHelper.FuncPermissionAuth(this.Context, new BusinessObject { Id = "BD_MATERIAL" }, "fce8b1aca2144beeb3c6655eaf78bc34");
            if (resultPer.Passed)
            {
                param.Status = OperationStatus.EDIT;
            }
            else
            {
                param.Status = OperationStatus.VIEW;
            }
            param.ParentPageId = this.View.PageId;
            param.PKey = pkVal.ToString();
            var matdataObj = BusinessDataServiceHelper.LoadSingle(this.View.Context, pkVal,
                    this.MaterialMetaData.BusinessInfo.GetDynamicObjectType(),null);
            // Only the first MaterialBase entry and the first MaterialStock entry are used for the
            // unit ids.
            var matbaseDataObj = (matdataObj["MaterialBase"] as DynamicObjectCollection).FirstOrDefault();
            var matstockDataObj = (matdataObj["MaterialStock"] as DynamicObjectCollection).FirstOrDefault();
            var orgId = matdataObj["UseOrgId_Id"];
            var stockUnitId = matstockDataObj["StoreUnitID_Id"];
            var baseUnitId = matbaseDataObj["BaseUnitId_Id"];
            param.CustomParams["UseOrgId"] = orgId.ToString();
            param.CustomParams["MaterialId"] = pkVal.ToString();
            param.CustomParams["StockUnitId"] = stockUnitId.ToString();
            param.CustomParams["BaseUnitId"] = baseUnitId.ToString();
            DynamicObjectCollection invProperty = matdataObj["MaterialInvPty"] as DynamicObjectCollection;
            // The two visibility flags are read by fixed position in MaterialInvPty, so they
            // depend on the row order of that collection.
            bool isBomView = Convert.ToBoolean(invProperty[2]["IsAffectPlan"]);
            bool isMtoNo = Convert.ToBoolean(invProperty[4]["IsAffectPlan"]);
            DynamicObjectCollection auxProperty = matdataObj["MaterialAuxPty"] as DynamicObjectCollection;
            //物料属性中辅助属性
            string auxPropList = string.Join(",", auxProperty.Where(o => Convert.ToBoolean(o["IsAffectPlan"])).Select(e => e["AuxPropertyId_Id"].ToString()));
            // bool.ToString produces "True" or "False", and those are the texts the safety-stock
            // form receives.
            param.CustomComplexParams["BomVisible"] = isBomView.ToString();
            param.CustomComplexParams["MtoNoVisible"] = isMtoNo.ToString();
            param.CustomParams["AuxPropVisible"] = auxPropList;

            this.View.ShowForm(param);
        }
        #endregion

        #region 工具方法

        /// <summary>
        /// 动态表单弹出业务单据
        /// </summary>
        /// <param name="formId"></param>
        /// <param name="pkValue"></param>
        protected void ShowBizBill(string formId, object pkValue, Action<FormResult> action = null)
        {
            // Bills always open floating and read-only. The optional action runs when the viewer
            // closes, which is how the double-click handler refreshes the grid afterwards.
            BillShowParameter param = new BillShowParameter();
            param.FormId = formId;
            param.OpenStyle.ShowType = ShowType.Floating;
            param.Status = OperationStatus.VIEW;
            param.ParentPageId = this.View.PageId;
            param.PKey = pkValue.ToString();
            this.View.ShowForm(param, action);
        }

        /// <summary>
        /// 选中的分录行
        /// </summary>
        /// <returns></returns>
        private List<DynamicObject> GetSelectRows()
        {
            // Rows are returned in grid order. Every toolbar action and the reserve trace build
            // their selection from this list.
            DynamicObjectCollection entityData = this.Model.GetEntityDataObject(DetailEntity);
            return entityData.Where(p => p.GetDynamicObjectItemValue<bool>("Choose", false)).ToList();
        }
        #endregion

        #region 计划订单提交、审核、下达、生产订单下达、请购单下达、拆分、合并
        /// <summary>
        /// 显示释放的计划订单
        /// </summary>
        private void ShowReleasePlanOrder()
        {
            // Only supply rows ("0") of form PLN_PLANORDER whose CurrentBillStatus is "C" are
            // kept, and the grid is rebuilt from them. In a grid holding one plan order in status
            // C and one in status A, only the first remains. Removed rows come back only through
            // Refresh or a new query.
            isOnlyShowReleasePlanBill = true;
            var entityA = this.Model.GetEntityDataObject(DetailEntity);
            DynamicObject[] selectRows = entityA.Where(p => p.GetDynamicObjectItemValue<string>("CurrentBillStatus", "").EqualsIgnoreCase("C") && p.GetDynamicObjectItemValue<string>("SupplyOrDemand", "").Equals("0")
                    && p.GetDynamicObjectItemValue<string>("BillFormId_Id", "").EqualsIgnoreCase("PLN_PLANORDER")).ToArray();
            entityA.Clear();
            foreach (var item in selectRows)
            {
                entityA.Add(item);
            }
            this.View.UpdateView(DetailEntity.Key);
        }
        /// <summary>
        /// 组织间需求单提交
        /// </summary>
        private void SubmitReqOrder()
        {
            // Every checked row must be an inter-organization requirement order. An empty
            // selection passes this check, because Any is false, and BillSubmit then reports that
            // nothing was chosen.
            List<DynamicObject> selectFutureRows = this.GetSelectRows();
            ListSelectedRowCollection futureRowCollection = this.CreateListSelectedRow(selectFutureRows);
            bool isNotReqOrder = futureRowCollection.Any(p => !StringUtils.EqualsIgnoreCase(p.FormID, "PLN_REQUIREMENTORDER"));
            if (isNotReqOrder)
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("只能选择组织间需求单进行此操作.",
                            "015098000012587", SubSystemType.MFG), "");
                return;
            }
            BillSubmit(ReqOrderBillMetaData.BusinessInfo, selectFutureRows);
        }

        /// <summary>
        /// 组织间需求单审核
        /// </summary>
        private void AuditReqOrder()
        {
            // This uses the same form-type check as requirement submit and then runs the audit
            // path. An empty selection is reported by BillAudit.
            List<DynamicObject> selectFutureRows = this.GetSelectRows();
            ListSelectedRowCollection futureRowCollection = this.CreateListSelectedRow(selectFutureRows);
            bool isNotReqOrder = futureRowCollection.Any(p => !StringUtils.EqualsIgnoreCase(p.FormID, "PLN_REQUIREMENTORDER"));
            if (isNotReqOrder)
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("只能选择组织间需求单进行此操作.",
                            "015098000012587", SubSystemType.MFG), "");
                return;
            }
            BillAudit(ReqOrderBillMetaData.BusinessInfo, selectFutureRows);
        }
        /// <summary>
        /// 计划订单提交
        /// </summary>
        private void SubmitPlanOrder()
        {
            // Every checked row must be a plan order. A single row of another form rejects the
            // whole selection.
            List<DynamicObject> selectFutureRows = this.GetSelectRows();
            ListSelectedRowCollection futureRowCollection = this.CreateListSelectedRow(selectFutureRows);
            bool isNotPlanOrder = futureRowCollection.Any(p => !StringUtils.EqualsIgnoreCase(p.FormID, "PLN_PLANORDER"));
            if (isNotPlanOrder)
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("只能选择计划订单进行此操作.",
                            "015098000012588", SubSystemType.MFG), "");
                return;
            }
            BillSubmit(PlanOrderBillMetaData.BusinessInfo, selectFutureRows);
        }

        /// <summary>
        /// 计划订单审核
        /// </summary>
        private void AuditPlanOrder()
        {
            // Plan order audit uses the same all-rows form check as submit before BillAudit.
            List<DynamicObject> selectFutureRows = this.GetSelectRows();
            ListSelectedRowCollection futureRowCollection = this.CreateListSelectedRow(selectFutureRows);
            bool isNotPlanOrder = futureRowCollection.Any(p => !StringUtils.EqualsIgnoreCase(p.FormID, "PLN_PLANORDER"));
            if (isNotPlanOrder)
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("只能选择计划订单进行此操作",
                            "015098000012589", SubSystemType.MFG), "");
                return;
            }
            BillAudit(PlanOrderBillMetaData.BusinessInfo, selectFutureRows);
        }

        /// <summary>
        /// 计划订单下达
        /// </summary>
        private void ReleasePlanOrder()
        {
            // For release, an empty selection passes the check and BillRelease then returns
            // without any message.
            List<DynamicObject> selectFutureRows = this.GetSelectRows();
            ListSelectedRowCollection futureRowCollection = this.CreateListSelectedRow(selectFutureRows);
            bool isNotPlanOrder = futureRowCollection.Any(p => !StringUtils.EqualsIgnoreCase(p.FormID, "PLN_PLANORDER"));
            if (isNotPlanOrder)
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("只能选择计划订单进行投放操作",
                            "015098000002936", SubSystemType.MFG), "");
                return;
            }
            BillRelease(futureRowCollection);
        }

        /// <summary>
        /// 计划订单合并
        /// </summary>
        private void MegerPlanOrder()
        {
            // For merge, only the form type is checked here. Permission and the need for at least
            // two rows are checked inside BillMerge.
            List<DynamicObject> selectFutureRows = this.GetSelectRows();
            ListSelectedRowCollection futureRowCollection = this.CreateListSelectedRow(selectFutureRows);
            bool isNotPlanOrder = futureRowCollection.Any(p => !StringUtils.EqualsIgnoreCase(p.FormID, "PLN_PLANORDER"));
            if (isNotPlanOrder)
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("只能选择计划订单进行合并操作",
                            "015098000002937", SubSystemType.MFG), "");
                return;
            }
            BillMerge(futureRowCollection);
        }

        /// <summary>
        /// 计划订单拆分
        /// </summary>
        private void SplitPlanOrder()
        {
            // For split, the form type is checked here. BillSplit enforces the permission, exactly
            // one selected row, and the bill statuses.
            List<DynamicObject> selectFutureRows = this.GetSelectRows();
            ListSelectedRowCollection futureRowCollection = this.CreateListSelectedRow(selectFutureRows);
            bool isNotPlanOrder = futureRowCollection.Any(p => !StringUtils.EqualsIgnoreCase(p.FormID, "PLN_PLANORDER"));
            if (isNotPlanOrder)
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("只能选择计划订单进行拆分操作",
                            "015098000002938", SubSystemType.MFG), "");
                return;
            }
            BillSplit(futureRowCollection);
        }

        /// <summary>
        /// 打开计划区解锁面板
        /// </summary>
        private void UnLockPlanArea()
        {
            // The plan area graph opens with list display and lock display enabled. Its options
            // pass through the session key FormInputParam, which other child forms of this class
            // also use.
            DynamicFormShowParameter param = new BillShowParameter();
            param.FormId = "PLN_PWSTOPOGRAPH";
            param.ParentPageId = this.View.PageId;
            param.MultiSelect = false;
            var inputParam = new ShowPlanAreaGraphOption
            {
                IsShowList = true,
                IsShowByLockInfo = true,
            };
            // The session entry is removed when the graph closes. inputParam is never null here,
            // so the removal always happens.
            this.View.Session["FormInputParam"] = inputParam;
            this.View.ShowForm(param, results =>
            {
                if (inputParam != null)
                {
                    this.View.Session.Remove("FormInputParam");
                }
            });
        }
        #endregion

        #region 分录事件
        /// <summary>
        /// 设置单据体分录行颜色
        /// </summary>
        private void SetDetailRowColor(List<int> rowIndexs)
        {
            // Each index receives the same back color. The indexes must still match the grid rows
            // at the time of the call, so it runs after the rows are added and before any
            // reordering.
            if (rowIndexs.IsEmpty())
            {
                return;
            }
            List<KeyValuePair<int, string>> lstRowColors = new List<KeyValuePair<int, string>>();
            foreach (int rowIdx in rowIndexs)
            {
                lstRowColors.Add(new KeyValuePair<int, string>(rowIdx, "#CCCCCC"));
            }
            EntryGrid entryView = this.View.GetControl<EntryGrid>("FDetailEntity");
            entryView.SetRowBackcolor(lstRowColors);
        }

        /// <summary>
        /// 展开收起需求单据
        /// </summary>
        /// <param name="isExpand"></param>
        private void IsExpandEntry(bool isExpand)
        {
        }

        /// <summary>
        /// 按单据类型全选
        /// </summary>
        /// <param name="formId"></param>
        private void SelAllOrder(string formId)
        {
            // Rows are visited by index. Each row's FChoose is set to true or false, so the final
            // selection depends only on form type and supply flag.
            var entryRowCount = this.View.Model.GetEntryRowCount("FDetailEntity");
            for (int i = 0; i < entryRowCount; i++)
            {
                string supplyOrDemand = MFGBillUtil.GetValue<string>(this.Model, "FSupplyOrDemand", i);
                if (formId.Equals(MFGBillUtil.GetValue<string>(this.View.Model, "FBillFormId", i)) && "0".Equals(supplyOrDemand))
                {
                    //勾选
                    this.View.Model.SetValue("FChoose", true, i);
                }
                else
                {
                    this.View.Model.SetValue("FChoose", false, i);
                }
            }
        }
        #endregion

        #region 树菜单按钮点击
        /// <summary>
        /// 选择所有物料并执行查询
        /// </summary>
        private void ChooseAllMaterialAndQuery()
        {
            // Nothing happens if the tree panel is not open, and then no query runs either.
            // Material mode "0" ticks every FMChoose row, while BOM mode ticks every FBchoose row.
            IDynamicFormView view = this.View.GetView(MaterialTree_pageId);
            if (view == null)
                return;
            string materialRange = filterParam.CustomFilter.GetDynamicObjectItemValue("CoMaterialRange", "0");
            if (materialRange.Equals("0"))
            {
                for (int i = 0; i < view.Model.GetEntryRowCount("FMaterialEntity"); i++)
                {
                    view.Model.SetValue("FMChoose", true, i);
                }
            }
            else
            {
                for (int i = 0; i < view.Model.GetEntryRowCount("FBomEntity"); i++)
                {
                    view.Model.SetValue("FBchoose", true, i);
                }
            }
            // The tick changes are pushed to the tree view before the query event fires, so the
            // tree reports every row as chosen.
            this.View.SendDynamicFormAction(view);
            FireMaterialTreeChooseEven();
        }
        #endregion
        #region 弹窗方法

        #region 组织间需求单批量编辑
        private void RoBatchEdit()
        {
            // Only requirement-order rows are passed to the batch editor, and other checked rows
            // are dropped without notice. At least one must remain.
            List<DynamicObject> selectRows = this.GetSelectRows();
            ListSelectedRowCollection rowCollection = this.CreateListSelectedRow(selectRows);
            List<ListSelectedRow> selectedRow = rowCollection.Where(p => StringUtils.EqualsIgnoreCase(p.FormID, "PLN_REQUIREMENTORDER")).ToList();
            if (selectedRow.IsEmpty())
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请选择至少一条组织间需求单进行批量维护！",
                         "015098000012590", SubSystemType.MFG), "");

                return;
            }
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.OpenStyle.ShowType = ShowType.Modal;
            param.FormId = "PLN_BATCHROEDIT";
            param.CustomComplexParams.Add("SelectedItems", selectedRow);
            param.CustomComplexParams.Add("TargetFormId", ReqOrderBillMetaData.BusinessInfo.GetForm().Id);
            // The close callback is empty, so the grid is not refreshed after the batch edit.
            this.View.ShowForm(param, (result) =>
            {
            });
        }
        #endregion
        #region 计划订单批量编辑
        private void PoBatchEdit()
        {
            // This mirrors the requirement-order batch edit but filters for plan orders and opens
            // the plan order batch form.
            List<DynamicObject> selectRows = this.GetSelectRows();
            ListSelectedRowCollection rowCollection = this.CreateListSelectedRow(selectRows);
            List<ListSelectedRow> selectedRow = rowCollection.Where(p => StringUtils.EqualsIgnoreCase(p.FormID, "PLN_PLANORDER")).ToList();
            if (selectedRow.IsEmpty())
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请选择至少一条计划订单进行批量维护！",
                         "015098000018079", SubSystemType.MFG), "");

                return;
            }
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.OpenStyle.ShowType = ShowType.Modal;
            param.FormId = "PLN_PLANORDERBATCH";
            param.CustomComplexParams.Add("SelectedItems", selectedRow);
            param.CustomComplexParams.Add("TargetFormId", PlanOrderBillMetaData.BusinessInfo.GetForm().Id);
            this.View.ShowForm(param, (result) =>
            {
                
            });
        }
        #endregion
        #region 预留修改
        /// <summary>
        /// 预留修改
        /// </summary>
        private void ReserveEdit()
        {
            // Rows in status "Z" are dropped without notice. What remains must be exactly one form
            // type, that type must be one of ReserveLinkOperFormIds, and the user needs the
            // reserve-edit permission on that form.
            List<DynamicObject> selectRows = this.GetSelectRows();
            //暂存状态的都不能启动预留修改
            IEnumerable<DynamicObject> rows = selectRows.Where(o => !o["CurrentBillStatus"].ToString().Equals("Z"));
            if (rows.IsEmpty())
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请选择需要修改的数据！",
                            "015098000012591", SubSystemType.MFG), "");
                return;
            }
            //只能每次选择一类单据进行预留修改
            IEnumerable<string> selectBills = rows.Select(c => c.GetDynamicObjectItemValue<string>("BillFormId_Id", "")).Distinct();
            // The rows are grouped by form id. A sales order row together with a production order
            // row gives two ids and is rejected.
            if (selectBills.Count() != 1)
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请选择同一类单据进行预留修改操作！",
                            "015098000012592", SubSystemType.MFG), "");
                return;
            }
            string billFormId = selectBills.First().ToString();
            // The unsupported-form message takes the display name from the BillFormId reference of
            // the first remaining row.
            if (!this.ReserveLinkOperFormIds.Contains(billFormId))
            {
                string billFormName = rows.FirstOrDefault().GetDynamicObjectItemValue<DynamicObject>("BillFormId").GetDynamicObjectItemValue<LocaleValue>("Name").ToString();
                this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("{0}不支持预留修改操作！",
                    "015098000012593", SubSystemType.MFG), billFormName), "");
                return;
            }
            // The bill's metadata is loaded before the permission check, because the permission
            // message and the reserve view option both need its BusinessInfo.
            FormMetadata metaData = MetaDataServiceHelper.Load(this.View.Context, billFormId, true) as FormMetadata;
            PermissionAuthResult authResult = PermissionServiceHelper.FuncPermissionAuth(this.View.Context, new BusinessObject { Id = billFormId }, "9926a6de14fb4dc2a533c2fbc2a33cf8");
            if (!authResult.Passed)
            {
                this.View.ShowMessage(String.Format(ResManager.LoadKDString("您没有“{0}”的“预留修改”权限！",
                         "015065000003373", SubSystemType.MFG), metaData.BusinessInfo.GetForm().Name), MessageBoxType.Notice);
                return;
            }
            //组织单据选中行数据
            ReserveViewOpenOption inputParam = GetReserveViewOption(rows, metaData);
            if (inputParam.OperationBillInfo.IsEmpty())
            {
                return;
            }
            //打开预留修改页面
            ShowReserveView(inputParam);
        }
        #endregion

        #region  预留释放
        /// <summary>
        /// 预留释放
        /// </summary>
        private void ReserveRelease()
        {
            // Each checked row is tested in order: supported form, then not in status "Z", then
            // release permission. The first failure adds a failed result and skips the row. Rows
            // that pass every test become ReleaseRowInfo entries.
            List<DynamicObject> selectRows = this.GetSelectRows();
            if (selectRows.IsEmpty())
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请选择需要释放预留的数据！",
                            "015098000003284", SubSystemType.MFG), "");
                return;
            }

            //组织单据选中行数据
            List<ReleaseRowInfo> cancelRows = new List<ReleaseRowInfo>();
            IOperationResult operationResult = new OperationResult();
            foreach (DynamicObject dy in selectRows)
            {
                //单据分录Key
                String entrykey = dy.GetDynamicObjectItemValue<String>("EntryKey", String.Empty);
                //单据FormId
                String formId = dy.GetDynamicObjectItemValue<String>("BillFormId_Id", String.Empty);
                //单据Id
                String interId = dy.GetDynamicObjectItemValue<String>("BillInterId", String.Empty);
                //单据分录Id
                String entryId = dy.GetDynamicObjectItemValue<String>("BillEntryId", String.Empty);
                //单据状态
                String billStatus = dy.GetDynamicObjectItemValue<String>("CurrentBillStatus", String.Empty);
                //单据编号
                String billNo = dy.GetDynamicObjectItemValue<String>("BillNo", String.Empty);
                //行号(inventory没有行号)
                string lineIndex = dy.GetDynamicObjectItemValue<String>("BillSeqNo", String.Empty);
                //动态表单展示的单据类型
                string billTypeName = dy.GetDynamicObjectItemValue<DynamicObject>("BillFormId").GetDynamicObjectItemValue<LocaleValue>("Name").ToString();
                // Rows whose form is outside ReserveLinkOperFormIds get a failed result that names
                // the display type of the bill.
                if (!ReserveLinkOperFormIds.Contains(formId))
                {
                    OperateResult reLinkResult = new OperateResult();
                    reLinkResult.Name = string.Format(ResManager.LoadKDString("预留释放:单据{0}",
                            "015098000012595", SubSystemType.MFG), billNo);
                    reLinkResult.PKValue = interId;
                    reLinkResult.SuccessStatus = false;
                    reLinkResult.MessageType = MessageType.None;
                    reLinkResult.Message = String.Format(ResManager.LoadKDString("“{0}”不支持释放预留关系操作;",
                            "015098000012596", SubSystemType.MFG), billTypeName);
                    operationResult.OperateResult.Add(reLinkResult);
                    continue;
                }
                else if (billStatus.Equals("Z"))
                {
                    // Rows in status "Z" are reported as failed with their own message and are
                    // never released.
                    OperateResult reLinkResult = new OperateResult();
                    reLinkResult.SuccessStatus = false;
                    reLinkResult.Name = string.Format(ResManager.LoadKDString("预留释放:单据{0}",
                            "015098000012595", SubSystemType.MFG), billNo);
                    reLinkResult.PKValue = interId;
                    reLinkResult.MessageType = MessageType.None;
                    reLinkResult.Message = ResManager.LoadKDString("暂存状态的单据不须要释放预留关系;",
                            "015098000012597", SubSystemType.MFG);
                    operationResult.OperateResult.Add(reLinkResult);
                    continue;
                }
                else
                {
                    // Permission is checked for each row against that row's form id, so a mixed
                    // selection can succeed for some forms and fail for others.
                    PermissionAuthResult authResult = PermissionServiceHelper.FuncPermissionAuth(this.Context, new BusinessObject { Id = formId }, "c69b26423c8a4ceeb256d3bffe6e0344");
                    if (!authResult.Passed)
                    {
                        OperateResult reLinkResult = new OperateResult();
                        reLinkResult.Name = string.Format(ResManager.LoadKDString("预留释放:单据{0}",
                            "015098000012595", SubSystemType.MFG), billNo);
                        reLinkResult.PKValue = interId;
                        reLinkResult.SuccessStatus = false;
                        reLinkResult.MessageType = MessageType.None;
                        reLinkResult.Message = String.Format(ResManager.LoadKDString("您没有“{0}”的“释放预留”权限！",
                            "015098000012598", SubSystemType.MFG), billTypeName);
                        operationResult.OperateResult.Add(reLinkResult);
                        continue;
                    }
                    ReleaseRowInfo rowInfo = new ReleaseRowInfo(formId, interId, entryId, entrykey);
                    rowInfo.BillNo = billNo;
                    cancelRows.Add(rowInfo);
                }
            }
            // When no row passes the tests, only the collected failure messages are shown and no
            // service call is made.
            if (cancelRows.IsEmpty())
            {
                MFGBillUtil.ShowOperateResult(this.View, operationResult, null);
                return;
            }
            //组织选中行相关单据，一次获取所有关联链接，并以此作为数据满足条件的依据
            DynamicObject[] linkList = ReserveLinkServiceHelper.GetAllRelationLink(this.View.Context, cancelRows.Cast<OriBillInfo>().ToList());
            List<OriBillInfo> lstAllFormidInfo = linkList.Select(p => new OriBillInfo(p.GetDynamicObjectItemValue<string>("SrcFormID_Id", ""),
                                                                                        p.GetDynamicObjectItemValue<string>("SrcInterID", ""),
                                                                                        p.GetDynamicObjectItemValue<string>("SrcEntryID", ""))).ToList();

            List<OriBillInfo> lstParentFormidInfo = linkList.Select(p => new OriBillInfo(p.GetDynamicObjectItemValue<string>("ParentFormID_Id", ""),
                                                                       p.GetDynamicObjectItemValue<string>("ParentInterID", ""),
                                                                       p.GetDynamicObjectItemValue<string>("ParentEntryID", ""))).ToList();

            List<OriBillInfo> lstDemandFormidInfo = linkList.Select(p => new OriBillInfo(p.GetDynamicObjectItemValue<string>("DemandFormID_Id", ""),
                                                                                                       p.GetDynamicObjectItemValue<string>("DemandInterID", ""),
                                                                                                       p.GetDynamicObjectItemValue<string>("DemandEntryID", ""))).ToList();

            List<OriBillInfo> lstSupplyFormidInfo = linkList.Select(p => new OriBillInfo(p.GetDynamicObjectItemValue<string>("SupplyFormID_Id", ""),
                                                                       p.GetDynamicObjectItemValue<string>("SupplyInterID", ""),
                                                                       p.GetDynamicObjectItemValue<string>("SupplyEntryID", ""))).ToList();
            // All four key lists are merged, so a row counts as having a reserve relation if it
            // appears in any role of any returned link.
            List<OriBillInfo> lstOperFormidInfo = new List<OriBillInfo>();
            lstOperFormidInfo.AddRange(lstAllFormidInfo);
            lstOperFormidInfo.AddRange(lstParentFormidInfo);
            lstOperFormidInfo.AddRange(lstDemandFormidInfo);
            lstOperFormidInfo.AddRange(lstSupplyFormidInfo);
            // Duplicates are removed with OriBillCompare, and the dictionary is keyed by the
            // upper-cased primary-key string. Lookups below also upper-case their key, which makes
            // the match insensitive to case.
            Dictionary<string, OriBillInfo> allBillReLink = lstOperFormidInfo.Distinct(new OriBillCompare()).ToDictionary(e => e.GetPkKey().ToUpper());

            foreach (var item in cancelRows)
            {
                // The release row is matched back to its grid row on form, inter id, entry id and
                // entry key, to get the bill number and sequence for the message.
                var row = selectRows.FirstOrDefault(c => c.GetDynamicObjectItemValue<string>("BillFormId_Id", string.Empty) == item.FormID
                && c.GetDynamicObjectItemValue<string>("BillInterId", string.Empty) == item.InterID
                && c.GetDynamicObjectItemValue<string>("BillEntryId", string.Empty) == item.EntryID
                && c.GetDynamicObjectItemValue<string>("EntryKey", string.Empty) == item.EntityKey);
                //单据编号
                String no = row.GetDynamicObjectItemValue<string>("BillNo", string.Empty);
                //序号(inventory没有行号)
                String seqNo = row.GetDynamicObjectItemValue<string>("BillSeqNo", string.Empty);
                string noInfo = string.Empty;
                noInfo += string.Format(ResManager.LoadKDString("单据编号:{0}",
                "015065000003366", SubSystemType.MFG), no);
                // The entry part of the message is added only for a non-blank sequence other than
                // "0". Inventory rows, which have no line number, get only the bill number.
                if (!seqNo.IsNullOrEmptyOrWhiteSpace() && !seqNo.Equals("0"))
                {
                    noInfo += string.Format(ResManager.LoadKDString(",第{0}分录",
                "015065000003367", SubSystemType.MFG), seqNo);
                }
                OriBillInfo fInfo;
                // A release row missing from the link keys is reported as having no reserve
                // relation. The release call below still receives every row in cancelRows.
                if (!allBillReLink.TryGetValue(item.GetPkKey().ToUpper(), out fInfo))
                {
                    var reLinkPrecessResult = new OperateResult
                    {
                        Name = string.Format(ResManager.LoadKDString("预留释放:单据{0}",
                            "015098000012595", SubSystemType.MFG), item.BillNo),
                        Message = string.Format(ResManager.LoadKDString("{0}不存在预留关系",
                            "015065000003364", SubSystemType.MFG), noInfo),
                        SuccessStatus = false,
                    };
                    operationResult.OperateResult.Add(reLinkPrecessResult);
                    continue;
                }
                else
                {
                    var reLinkPrecessResult = new OperateResult
                    {
                        Name = string.Format(ResManager.LoadKDString("预留释放:单据{0}",
                            "015098000012595", SubSystemType.MFG), item.BillNo),
                        Message = string.Format(ResManager.LoadKDString("{0}手工释放预留成功",
                            "015065000003365", SubSystemType.MFG), noInfo),
                        SuccessStatus = true,
                    };
                    operationResult.OperateResult.Add(reLinkPrecessResult);
                }
            }
            // All rows are released in one call. The messages shown afterwards come from the link
            // lookup above, not from this call's return.
            ReserveArgs<ReleaseRowInfo> release = new ReserveArgs<ReleaseRowInfo>();
            release.SelectRows = cancelRows;
            ReserveLinkServiceHelper.ReleaseReserveLinkAndCleanLinkLog(this.View.Context, release, OperateOption.Create());
            //界面展示相关的
            MFGBillUtil.ShowOperateResult(this.View, operationResult, null);
        }
        #endregion
        #region 预留追溯
        /// <summary>
        /// 预留追溯
        /// </summary>
        private void ReserveQuery()
        {
            // At least one checked row is required, and the user needs view permission on the
            // reserve link query form before it opens.
            List<DynamicObject> selectRows = this.GetSelectRows();
            if (selectRows.IsEmpty())
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请选择需要查询的数据！",
               "015098000012603", SubSystemType.MFG), "");
                return;
            }
            // The permission item id is the same one that ShowTraceViewWithChoose checks against
            // the trace form.
            PermissionAuthResult authResult = PermissionServiceHelper.FuncPermissionAuth(this.Context, new BusinessObject() { Id = "PLN_RESERVELINKQUERY" }, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!authResult.Passed)
            {
                this.View.ShowWarnningMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("当前用户没有预留综合查询的查看权限！",
                       "015098000012604", SubSystemType.MFG), "");
                return;
            }

            // The option lists the checked rows with their demand flags. It travels through
            // FormInputParam, which is removed when the query form closes.
            ReserveQueryOption inputParam = GetReserveLinkQueryOption();
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.ParentPageId = this.View.PageId;
            param.FormId = "PLN_RESERVELINKQUERY";
            if (inputParam != null)
            {
                this.View.Session["FormInputParam"] = inputParam;
            }
            this.View.ShowForm(param, results =>
            {
                if (inputParam != null)
                {
                    this.View.Session.Remove("FormInputParam");
                }
            });
        }

        /// <summary>
        /// 获取预留修改的相关参数
        /// </summary>
        /// <param name="lstSelectedItems">选择的行</param>
        /// <param name="metaData">单据元数据</param>
        /// <returns></returns>
        private ReserveViewOpenOption GetReserveViewOption(IEnumerable<DynamicObject> lstSelectedItems, FormMetadata metaData)
        {
            // The reserve editor is told to use the FReserveType field on the header entry
            // FBillHead. Each selected row becomes one OriBillInfo, without removing duplicates.
            ReserveViewOpenOption inputParam = new ReserveViewOpenOption();
            inputParam.OperationBillBusinessInfo = metaData.BusinessInfo;
            inputParam.ReserveTypeFieldKey = "FReserveType";//操作业务单据上的预留类型标识字段标识
            inputParam.OperationEntryKey = "FBillHead";
            List<OriBillInfo> selectBillInfo = new List<OriBillInfo>();
            OriBillInfo billInfo;
            //选择的单据行
            foreach (var item in lstSelectedItems)
            {
                billInfo = new OriBillInfo();
                billInfo.FormID = item.GetDynamicObjectItemValue<string>("BillFormId_Id", string.Empty);
                billInfo.InterID = item.GetDynamicObjectItemValue<string>("BillInterId", string.Empty);
                billInfo.EntryID = item.GetDynamicObjectItemValue<string>("BillEntryId", string.Empty);
                selectBillInfo.Add(billInfo);
            }
            inputParam.OperationBillInfo = selectBillInfo;//要修改的操作单据的FormId及InterId、EntryId（可以是批量选择的数据）
            inputParam.ReturnType = "0";
            return inputParam;
        }

        /// <summary>
        /// 打开预留修改单据
        /// </summary>
        /// <param name="inputParam"></param>
        private void ShowReserveView(object inputParam)
        {
            // The editor opens as a single-select 800 by 600 form. Its input goes through
            // FormInputParam, which is removed when it closes.
            DynamicFormShowParameter param = new DynamicFormShowParameter();
            param.ParentPageId = this.View.PageId;
            param.MultiSelect = false;
            param.FormId = "PLN_RESERVEEDIT";
            param.Height = 600;
            param.Width = 800;
            if (inputParam != null)
            {
                this.View.Session["FormInputParam"] = inputParam;
            }
            this.View.ShowForm(param, result =>
            {
                if (inputParam != null)
                {
                    this.View.Session.Remove("FormInputParam");
                }
            });
        }

        #endregion

        #region 打开方法
        /// <summary>
        /// 获取物料属性面板参数
        /// </summary>
        /// <returns></returns>
        private BaseDataPropertyShowOption GetBaseDataPropertyShowOption()
        {
            // The property panel shows the material fields in this list. Only the safety stock
            // entry gets its own caption and placeholder text, and its key FSafeStockQty is what
            // ShowMaterialPropteryDetail matches on a double-click.
            BaseDataPropertyShowOption inputParam = new BaseDataPropertyShowOption();
            inputParam.BaseDataFormId = "BD_MATERIAL";
            //物料编码
            ParmValue numberParm = new ParmValue();
            numberParm.FieldKey = "FNumber";
            inputParam.PropertyList.Add(numberParm);
            //物料名称
            ParmValue nameParm = new ParmValue();
            nameParm.FieldKey = "FName";
            inputParam.PropertyList.Add(nameParm);
            //规格型号
            ParmValue specificationParm = new ParmValue();
            specificationParm.FieldKey = "FSpecification";
            inputParam.PropertyList.Add(specificationParm);
            //物料分类
            ParmValue erpClsIdParm = new ParmValue();
            erpClsIdParm.FieldKey = "FErpClsID";
            inputParam.PropertyList.Add(erpClsIdParm);
            //单位
            ParmValue baseUnitParm = new ParmValue();
            baseUnitParm.FieldKey = "FBaseUnitId";
            inputParam.PropertyList.Add(baseUnitParm);
            //安全库存
            ParmValue safeStockParm = new ParmValue();
            // The placeholder text invites a double-click. The actual value comes from
            // ShowSafeStock rather than the panel.
            safeStockParm.FieldKey = "FSafeStockQty";
            safeStockParm.BillFieldKey = ResManager.LoadKDString("安全库存",
                            "015098000002873", SubSystemType.MFG);
            safeStockParm.FieldName = ResManager.LoadKDString("双击查看明细...",
                            "015098000002939", SubSystemType.MFG);
            inputParam.PropertyList.Add(safeStockParm);
            //计划策略
            ParmValue orderPolicyParm = new ParmValue();
            orderPolicyParm.FieldKey = "FOrderPolicy";
            inputParam.PropertyList.Add(orderPolicyParm);
            //固定提前期
            ParmValue fixLeadTimeParm = new ParmValue();
            fixLeadTimeParm.FieldKey = "FFixLeadTime";
            inputParam.PropertyList.Add(fixLeadTimeParm);
            //可变提前期
            ParmValue varLeadTimeParm = new ParmValue();
            varLeadTimeParm.FieldKey = "FVarLeadTime";
            inputParam.PropertyList.Add(varLeadTimeParm);
            //可变提前期批量
            ParmValue varLeadTimeLotSizeParm = new ParmValue();
            varLeadTimeLotSizeParm.FieldKey = "FVarLeadTimeLotSize";
            inputParam.PropertyList.Add(varLeadTimeLotSizeParm);
            //最小批量
            ParmValue minPOQtyParm = new ParmValue();
            minPOQtyParm.FieldKey = "FMinPOQty";
            inputParam.PropertyList.Add(minPOQtyParm);
            //最大批量
            ParmValue maxPOQtyParm = new ParmValue();
            maxPOQtyParm.FieldKey = "FMaxPOQty";
            inputParam.PropertyList.Add(maxPOQtyParm);
            //经济批量
            ParmValue eoqParm = new ParmValue();
            eoqParm.FieldKey = "FEOQ";
            inputParam.PropertyList.Add(eoqParm);
            //增量
            ParmValue increaseQtyParm = new ParmValue();
            increaseQtyParm.FieldKey = "FIncreaseQty";
            inputParam.PropertyList.Add(increaseQtyParm);
            //采购员
            ParmValue purchaserParm = new ParmValue();
            purchaserParm.FieldKey = "FPurchaserId";
            inputParam.PropertyList.Add(purchaserParm);
            //计划员
            ParmValue planerParm = new ParmValue();
            planerParm.FieldKey = "FPlanerID";
            inputParam.PropertyList.Add(planerParm);
            return inputParam;
        }

        /// <summary>
        /// 显示物料属性
        /// </summary>
        protected void ShowMaterilPropertyView()
        {
            // The panel opens only when it is not already present under its page id. Its option
            // goes through the BaseDataPropertyShowOption session key, which is removed when the
            // panel closes.
            IDynamicFormView view = this.View.GetView(MaterialProperty_PageId);
            if (view == null)
            {
                BaseDataPropertyShowOption inputParam = GetBaseDataPropertyShowOption();
                DynamicFormShowParameter param = new DynamicFormShowParameter();
                param.OpenStyle.ShowType = ShowType.InContainer;
                param.OpenStyle.TagetKey = Key_Contain;
                param.FormId = "MFG_BaseDataPropertyShow";
                param.PageId = MaterialProperty_PageId;
                this.View.Session[BaseDataPropertyShowOption.CONST_SESSION] = inputParam;
                this.View.ShowForm(param, (result) =>
                {
                    if (inputParam != null)
                    {
                        this.View.Session.Remove(BaseDataPropertyShowOption.CONST_SESSION);
                    }
                });
            }
        }

        /// <summary>
        /// 加载物料树面板
        /// </summary>
        protected void ShowMaterialBomTreeView()
        {
            // The tree opens with an empty option. SetMaterilTree later replaces the session
            // option with one built from the filter and then refreshes the tree.
            IDynamicFormView view = this.View.GetView(MaterialTree_pageId);
            if (view == null)
            {
                TreeByEntryShowOption inputParam = new TreeByEntryShowOption();
                if (inputParam != null)
                {
                    this.View.Session[TreeByEntryShowOption.CONST_SESSION] = inputParam;
                }
                DynamicFormShowParameter param = new DynamicFormShowParameter();
                param.OpenStyle.ShowType = ShowType.InContainer;
                param.OpenStyle.TagetKey = Key_TreeContain;
                param.FormId = "MFG_TreeByEntry";
                param.PageId = MaterialTree_pageId;
                this.View.ShowForm(param, (result) =>
                {
                    if (inputParam != null)
                    {
                        this.View.Session.Remove(BaseDataPropertyShowOption.CONST_SESSION);
                    }
                });
            }
        }
        #endregion

        #region
        /// <summary>
        /// 设置物料属性
        /// </summary>
        /// <param name="materialId"></param>
        protected void SetMaterilProperty(string materialId)
        {
            //与上次选中相同就不刷新
            if (materialId.Equals(lastMaterialId))
            {
                return;
            }
            // The id is stored before the panel refreshes. Calling with the same id again,
            // including empty after an earlier reset, returns at the check above.
            lastMaterialId = materialId;
            BaseDataPropertyShowOption inputParam = new BaseDataPropertyShowOption();
            inputParam.MaterialId = materialId;
            // The panel reads its new option from the session when it refreshes, and
            // SendDynamicFormAction pushes the refreshed panel to the client. This entry is not
            // removed here.
            this.View.Session[BaseDataPropertyShowOption.CONST_SESSION] = inputParam;
            IDynamicFormView view = this.View.GetView(MaterialProperty_PageId);
            if (view != null)
            {
                view.Refresh();
                this.View.SendDynamicFormAction(view);
            }
        }

        /// <summary>
        /// 设置物料树
        /// </summary>
        protected void SetMaterilTree()
        {
            // The option is rebuilt from the current filter each time. An open tree gets it
            // through the session and then refreshes and redraws. Otherwise the option is only
            // stored in the session.
            IDynamicFormView view = this.View.GetView(MaterialTree_pageId);
            if (view != null)
            {
                var treeShowInputTreeOption = this.GetTreeExpandOption();
                this.View.Session[TreeByEntryShowOption.CONST_SESSION] = treeShowInputTreeOption;
                view.Refresh();
                this.View.SendDynamicFormAction(view);
            }
            else
            {
                TreeByEntryShowOption inputParam = GetTreeExpandOption();
                this.View.Session[TreeByEntryShowOption.CONST_SESSION] = inputParam;
            }
        }
        /// <summary>
        /// 获取物料树参数
        /// </summary>
        /// <returns></returns>
        protected TreeByEntryShowOption GetTreeExpandOption()
        {
            // A missing CoMaterialRange defaults to "0", which is material mode with ShowType 0
            // and the filtered material ids. Any other value switches to BOM mode, ShowType 1,
            // with expansion options and source rows.
            var inputParam = new TreeByEntryShowOption();
            string materialRange = filterParam.CustomFilter.GetDynamicObjectItemValue("CoMaterialRange", "0");
            if (materialRange.Equals("0"))
            {
                //物料展开
                inputParam.ShowType = 0;
                List<object> lstMaterialIds = this.GetMaterialIdsByFilter();
                inputParam.MaterialIds = lstMaterialIds;
            }
            else
            {
                inputParam.ShowType = 1;
                inputParam.BomQueryOption = GetBomQueryOption();
                List<BomForwardSourceDynamicRow> lstBomExpandSource = this.GetBomExpandSourceRowByFilter(materialRange);
                inputParam.BomExpandSource = lstBomExpandSource;
            }
            return inputParam;
        }

        /// <summary>
        /// 获取物料清单展开参数
        /// </summary>
        /// <returns></returns>
        protected MemBomExpandOption GetBomQueryOption()
        {
            // Skip rows and virtual materials are expanded and kept, expansion goes down to level
            // 100, supply-management expansion and substitution are on, and the simple calculation
            // type is used.
            MemBomExpandOption inputParam = new MemBomExpandOption();
            inputParam.ExpandSkipRow = true;
            inputParam.DeleteSkipRow = false;
            inputParam.ExpandLevelTo = 100;
            inputParam.ExpandVirtualMaterial = true;
            inputParam.DeleteVirtualMaterial = false;
            inputParam.IsExpandSupplyManager = true;
            inputParam.CsdSubstitution = true;
            inputParam.BomExpandCalType = IxbeNo.Core.MFG.EnumConst.Enums.Enu_BomExpandCalType.Simple;
            return inputParam;
        }

        /// <summary>
        /// 选择所有物料事件
        /// </summary>
        protected void FireMaterialTreeChooseEven()
        {
            // The tree view must be open, because this method does not check GetView for null. The
            // grid reload itself runs in the choose-material branch of CustomEvents.
            IDynamicFormView view = this.View.GetView(MaterialTree_pageId);
            var viewService = view as IDynamicFormViewService;
            //选择所有物料事件 
            viewService.CustomEvents(TreeByEntryShowOption.CONST_EVENT_CHOOSEMATERIAL, TreeByEntryShowOption.CONST_EVENT_CHOOSEMATERIAL, "");
            this.View.SendDynamicFormAction(view);
        }

        /// <summary>
        /// 清空单据体
        /// </summary>
        private void ClearRelationEntity()
        {
            // The grid is emptied and redrawn, and the property panel is reset by passing an empty
            // material id, which also clears lastMaterialId.
            DynamicObjectCollection entityA = this.Model.GetEntityDataObject(DetailEntity);
            entityA.Clear();
            this.View.UpdateView(DetailEntity.Key);
            SetMaterilProperty(string.Empty);
        }
        #endregion
        #region 获取查询默认参数
        /// <summary>
        /// 获取默认查询方案
        /// </summary>
        /// <returns></returns>
        protected DynamicObject GetDirectInScheme()
        {
            // The scheme id comes from the user's next-entry setting for this form. No id or no
            // stored scheme returns null, which makes OnLoad open the filter dialog.
            DynamicObject result = null;
            var schemeFormId = "BOS_FilterScheme";
            var filterFormId = "PLN_PLANWORKBENCHFILTER";
            string defaultSchemeId = UserParamterServiceHelper.GetNextEntrySchemeId(base.Context, "PLN_PLANWORKBENCH");
            if (!ObjectUtils.IsNullOrEmpty(defaultSchemeId))
            {
                FormMetadata schemeFm = MetaDataServiceHelper.GetFormMetaData(base.Context, schemeFormId);
                FormMetadata filterFm = MetaDataServiceHelper.GetFormMetaData(base.Context, filterFormId);
                DynamicObject schemeFilter = BusinessDataServiceHelper.Load(base.Context, new object[] { defaultSchemeId }, schemeFm.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                if (schemeFilter != null)
                {
                    // The scheme record wraps serialized XML. Its text is deserialized once into a
                    // SchemeEntity, and its CustomFilterSetting is deserialized again into a
                    // filter-form object.
                    FilterScheme schemeMdel = new FilterScheme(schemeFilter);
                    if (schemeMdel.Scheme != null && !string.IsNullOrEmpty(schemeMdel.Scheme))
                    {
                        // The outer layer is read with the pre-insert-data binder. The inner
                        // filter uses a binder for the filter form's BusinessInfo with
                        // OnlyDbProperty off and a fixed culture.
                        SchemeEntity scheme = (SchemeEntity)new DcxmlSerializer(new PreInsertDataDcxmlBinder()).DeserializeFromString(schemeMdel.Scheme, null);
                        DynamicObjectDcxmlBinder binder = new DynamicObjectDcxmlBinder(filterFm.BusinessInfo) { OnlyDbProperty = false };
                        CultureInfo culture = new CultureInfo(2052);
                        binder.Culture = culture;
                        DcxmlSerializer serializer = new DcxmlSerializer(binder);
                        DynamicObject filterDy = (DynamicObject)serializer.DeserializeFromString(scheme.CustomFilterSetting, null);
                        if (!ObjectUtils.IsNullOrEmpty(filterDy))
                        {
                            result = filterDy;
                        }
                    }
                    else
                    {
                        // A scheme with empty XML still gives a non-null result, an empty object
                        // of this form's type. That is why OnLoad checks IsQueryDirect with
                        // IsHaveDynamicProperty.
                        result = new DynamicObject(this.Model.BusinessInfo.GetDynamicObjectType());
                    }
                }
            }
            return result;
        }
        #endregion
        #endregion
        #endregion
        #region 预留追溯
        /// <summary>
        /// 预留追溯分页标识
        /// </summary>
        protected string ReserveTrace_PageId
        {
            get
            {
                // For host page "P1" this gives "P1_ReserveTrace". OnLoad opens the trace form
                // under this id, and ShowReserveLinkTraceView looks it up here.
                return String.Format("{0}_ReserveTrace", this.View.PageId);
            }
        }
        /// <summary>
        /// 显示选中行的预留追溯
        /// </summary>
        protected void ShowTraceViewWithChoose()
        {
            // The trace needs view permission on PLN_ReserveTraceBack. Without it a warning is
            // shown and the trace keeps its previous content.
            PermissionAuthResult authResult = PermissionServiceHelper.FuncPermissionAuth(this.Context, new BusinessObject() { Id = "PLN_ReserveTraceBack" }, "6e44119a58cb4a8e86f6c385e14a17ad");
            if (!authResult.Passed)
            {
                this.View.ShowWarnningMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("当前用户没有预留追溯查询的查看权限！",
                       "015098000002947", SubSystemType.MFG), "");
                return;
            }
            ReserveQueryOption inputParam = GetReserveLinkQueryOption();
            //显示预留追溯
            ShowReserveLinkTraceView(inputParam);
        }

        /// <summary>
        /// 获取预留追溯的相关参数
        /// </summary>
        /// <returns></returns>
        private ReserveQueryOption GetReserveLinkQueryOption()
        {
            // Each checked row becomes one query entry. Any SupplyOrDemand value other than "0"
            // marks it as demand, and a missing value defaults to "0", which is supply.
            ReserveQueryOption inputParam = new ReserveQueryOption();
            inputParam.IsShowLeftTree = false;//不需要左侧的树型显示.
            inputParam.IsShowMenu = false;
            List<ReserveQueryBillInfo> lstBillReserve = new List<ReserveQueryBillInfo>();
            //获取选择的行
            var lstSelectedItems = this.GetSelectRows();
            foreach (var item in lstSelectedItems)
            {
                ReserveQueryBillInfo selectBill = new ReserveQueryBillInfo();
                selectBill.BillInfo.FormID = item.GetDynamicObjectItemValue<string>("BillFormId_Id", "");
                selectBill.BillInfo.InterID = item.GetDynamicObjectItemValue<string>("BillInterId", "");
                selectBill.BillInfo.EntryID = item.GetDynamicObjectItemValue<string>("BillEntryId", "");
                selectBill.BillInfo.Entrykey = item.GetDynamicObjectItemValue<string>("EntryKey", "");
                selectBill.DstControlEntity = selectBill.BillInfo.Entrykey;
                // A row with SupplyOrDemand "1" gives IsDemand true. The value "0", or a missing
                // value, gives false.
                selectBill.IsDemand = item.GetDynamicObjectItemValue<string>("SupplyOrDemand", "0") == "0" ? false : true;
                lstBillReserve.Add(selectBill);
            }
            if (!lstBillReserve.IsEmpty())
            {
                // Duplicates are removed with ReserveQueryBillInfoCompare. Two grid rows for the
                // same bill entry appear in the trace only once, depending on that comparer.
                lstBillReserve = lstBillReserve.Distinct(new ReserveQueryBillInfoCompare()).ToList();
            }
            inputParam.BillInfos = lstBillReserve;
            return inputParam;
        }

        /// <summary>
        /// 打开预留追溯(分录)界面
        /// </summary>
        /// <param name="inputParam"></param>
        private void ShowReserveLinkTraceView(object inputParam)
        {
            // A null option does nothing. Otherwise the option is put in FormInputParam. The form
            // opens if it is missing, or else it receives an UpdateGantt event and is pushed to
            // the client.
            IDynamicFormView view = this.View.GetView(ReserveTrace_PageId);
            if (inputParam == null)
            {
                return;
            }
            else
            {
                this.View.Session["FormInputParam"] = inputParam;
            }
            if (view == null)
            {
                DynamicFormShowParameter param = new DynamicFormShowParameter();
                param.PageId = ReserveTrace_PageId;
                param.ParentPageId = this.View.PageId;
                param.OpenStyle.ShowType = ShowType.InContainer;
                param.OpenStyle.TagetKey = "FTracePanel";
                param.FormId = "PLN_ReserveTraceBack";
                this.View.ShowForm(param, results =>
                {
                    if (inputParam != null)
                    {
                        this.View.Session.Remove("FormInputParam");
                    }
                });
            }
            else
            {
                //设置页面及发出事件
                ((IDynamicFormViewService)view).CustomEvents("UpdateGantt", "UpdateGantt", "");
                // In this branch the session entry stays set, since only the open callback removes
                // it.
                this.View.SendDynamicFormAction(view);
            }
        }

        #endregion
        #region 计划订单提交、审核、下达、生产订单下达、请购单下达、拆分、合并
        /// <summary>
        /// 获取网控结果
        /// </summary>
        public List<NetworkCtrlResult> NetworkCtrlResults { get; set; }

        /// <summary>
        /// 计划订单元数据
        /// </summary>
        protected FormMetadata PlanOrderBillMetaData
        {
            get
            {
                // The plan order metadata loads on first use. Submit, audit, release and split all
                // reuse it for form ids, dynamic types and parameter objects.
                if (this._planOrderBillMeta == null)
                {
                    this._planOrderBillMeta = MetaDataServiceHelper
                        .Load(this.View.Context, "PLN_PLANORDER", true) as FormMetadata;
                }
                return this._planOrderBillMeta;
            }
        }

        /// <summary>
        /// 组织间需求单元数据
        /// </summary>
        protected FormMetadata ReqOrderBillMetaData
        {
            get
            {
                // The requirement order metadata loads once for submit, audit and batch edit.
                if (this._ReqOrderBillMeta == null)
                {
                    this._ReqOrderBillMeta = MetaDataServiceHelper
                        .Load(this.View.Context, "PLN_REQUIREMENTORDER", true) as FormMetadata;
                }
                return this._ReqOrderBillMeta;
            }
        }
        /// <summary>
        /// 计划订单元数据
        /// </summary>
        private FormMetadata _planOrderBillMeta;

        /// <summary>
        /// 组织间需求单元数据
        /// </summary>
        private FormMetadata _ReqOrderBillMeta;

        /// <summary>
        /// 创建选择行
        /// </summary>
        /// <param name="selectRows"></param>
        /// <returns></returns>
        public ListSelectedRowCollection CreateListSelectedRow(List<DynamicObject> selectRows)
        {
            // Rows are deduplicated on form, inter id, entry id and entry key. Two grid rows for
            // the same plan order entry become one selected row. Every row is created with index
            // 0.
            var rowCollection = new ListSelectedRowCollection();  //行选择集合
            HashSet<string> lstPkIds = new HashSet<string>();//列表体行主键ID
            foreach (DynamicObject entry in selectRows)
            {
                string formId = entry.GetDynamicObjectItemValue<string>("BillFormId_Id", string.Empty);
                string interId = entry.GetDynamicObjectItemValue<string>("BillInterId", string.Empty);
                string entryId = entry.GetDynamicObjectItemValue<string>("BillEntryId", string.Empty);
                string entityKey = entry.GetDynamicObjectItemValue<string>("EntryKey", string.Empty);
                // The parts are trimmed only for the key. The ListSelectedRow itself keeps the
                // untrimmed values.
                string rowPKey = $"{formId.Trim()}|{interId.Trim()}|{entryId.Trim()}|{entityKey.Trim()}";
                bool pkExist = lstPkIds.Contains(rowPKey);
                if (!pkExist)
                {
                    var bill = new ListSelectedRow(interId, entryId, 0, formId);
                    bill.EntryEntityKey = entityKey;
                    rowCollection.Add(bill);
                    lstPkIds.Add(rowPKey);
                }
            }
            return rowCollection;
        }

        /// <summary>
        /// 计划订单提交、组织间需求单提交
        /// </summary>
        /// <param name="billBusinessInfo"></param>
        /// <param name="selectBills"></param>
        private void BillSubmit(BusinessInfo billBusinessInfo, List<DynamicObject> selectBills)
        {
            // The network control lock is taken first, and only bills whose lock started are
            // submitted. Lock failures are merged into the result list, and validation errors are
            // added when the submit fails.
            if (selectBills.IsEmpty())
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请至少选择一行要进行提交操作的数据",
                            "015098000012605", SubSystemType.MFG), "");
                return;
            }
            var bills = this.CreateListSelectedRow(selectBills);
            OperateResultCollection operateResults = new OperateResultCollection();
            // If no lock started, only the lock messages are shown and nothing is submitted.
            var ctrlResult = StartNetworkCtrl_New(base.Context, bills, billBusinessInfo.GetForm().Id, "Submit", ref operateResults);
            if (ctrlResult == null || ctrlResult.Count < 1)
            {
                this.View.ShowOperateResult(operateResults, "BOS_BatchTips");
                return;
            }

            // Several entries of one bill collapse to one primary key. Two selected lines of bill
            // 100 submit id 100 once.
            List<string> lstPkIds = ctrlResult.Select(p => p.PrimaryKeyValue).Distinct().ToList();

            OperateOption option = OperateOption.Create();
            //提交
            IOperationResult submitResult = BusinessDataServiceHelper.Submit(this.Context, billBusinessInfo, lstPkIds.ToArray(), "Submit", option);
            // The lock results in NetworkCtrlResults are committed whatever the submit outcome,
            // including the entries whose start failed.
            CommitNetworkCtrl(base.Context, NetworkCtrlResults);
            //启动网控，网控提示错误
            if (operateResults != null)
            {
                // Lock failures are appended to the operation's results, so a batch shows both the
                // bills that were blocked and the bills that were submitted.
                foreach (var item in operateResults)
                {
                    submitResult.OperateResult.Add(item);
                }
            }
            if (submitResult.IsSuccess == true)
            {
                this.View.ShowOperateResult(submitResult.OperateResult, "BOS_BatchTips");
            }
            else
            {
                // On failure, each validation error becomes a failed result row. Without this
                // step, errors would not appear in the batch tips list.
                foreach (var item in submitResult.ValidationErrors)
                {
                    OperateResult orT = new OperateResult() { SuccessStatus = false, Message = item.Message, PKValue = item.BillPKID, Name = item.Title };
                    submitResult.OperateResult.Add(orT);
                }
                this.View.ShowOperateResult(submitResult.OperateResult, "BOS_BatchTips");
            }
        }

        /// <summary>
        /// 计划订单审核、组织间需求单审核
        /// </summary>
        /// <param name="billBusinessInfo"></param>
        /// <param name="selectBills"></param>
        private void BillAudit(BusinessInfo billBusinessInfo, List<DynamicObject> selectBills)
        {
            // This follows the same lock, act, commit and report sequence as BillSubmit, with the
            // status change done through SetBillStatus.
            if (selectBills.IsEmpty())
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请至少选择一行要进行审核操作的数据",
                      "015098000002940", SubSystemType.MFG), "");
                return;
            }
            var bills = this.CreateListSelectedRow(selectBills);
            OperateResultCollection operateResults = new OperateResultCollection();
            var ctrlResult = StartNetworkCtrl_New(base.Context, bills, billBusinessInfo.GetForm().Id, "Audit", ref operateResults);
            if (ctrlResult == null || ctrlResult.Count < 1)
            {
                this.View.ShowOperateResult(operateResults, "BOS_BatchTips");
                return;
            }
            // Each distinct primary key is paired with an empty value, and the extension list "1"
            // and empty string is passed unchanged to SetBillStatus.
            List<string> lstPkIds = ctrlResult.Select(p => p.PrimaryKeyValue).Distinct().ToList();
            List<object> PkExtend = new List<object>();
            PkExtend.Add("1");
            PkExtend.Add(string.Empty);
            List<KeyValuePair<object, object>> lstPks = new List<KeyValuePair<object, object>>();
            foreach (var item in lstPkIds)
            {
                lstPks.Add(new KeyValuePair<object, object>(item, ""));
            }
            // The audit is done as a status change with the operation number "Audit" rather than
            // through a dedicated audit service call.
            IOperationResult auditResult = BusinessDataServiceHelper.SetBillStatus(base.Context, billBusinessInfo, lstPks, PkExtend, "Audit");
            // The locks are committed right after the status change and before the results are
            // shown.
            CommitNetworkCtrl(base.Context, NetworkCtrlResults);
            //启动网控，网控提示错误
            if (operateResults != null)
            {
                foreach (var item in operateResults)
                {
                    auditResult.OperateResult.Add(item);
                }
            }
            if (auditResult.IsSuccess == true)
            {
                this.View.ShowOperateResult(auditResult.OperateResult, "BOS_BatchTips");
            }

            else
            {
                foreach (var item in auditResult.ValidationErrors)
                {
                    OperateResult orT = new OperateResult() { SuccessStatus = false, Message = item.Message, PKValue = item.BillPKID, Name = item.Title };
                    auditResult.OperateResult.Add(orT);
                }
                this.View.ShowOperateResult(auditResult.OperateResult, "BOS_BatchTips");
            }
        }
        /// <summary>
        /// 计划订单下达
        /// </summary>
        /// <param name="rowCollection"></param>
        private void BillRelease(ListSelectedRowCollection rowCollection)
        {
            // The release options come from the current user's plan order parameters. When the
            // user has none saved, fixed defaults are used. The plan order rows are loaded before
            // any convert-rule dialog, so the same objects are released either way.
            if (rowCollection.IsEmpty())
            {
                return;
            }
            // The plan order form's ParameterObjectId is used when it is set. Otherwise the
            // generic bill user parameter form is used.
            string paramObjectId = "BOS_BillUserParameter";
            if (!string.IsNullOrWhiteSpace(this.PlanOrderBillMetaData.BusinessInfo.GetForm().ParameterObjectId))
            {
                paramObjectId = this.PlanOrderBillMetaData.BusinessInfo.GetForm().ParameterObjectId;
            }
            FormMetadata parameterForm = (FormMetadata)MetaDataServiceHelper.Load(this.Context, paramObjectId, true);
            DynamicObject userParameter = UserParamterServiceHelper.Load(this.Context, parameterForm.BusinessInfo, this.Context.UserId, "PLN_PLANORDER", "UserParameter");
            ReleaseOption releaseOption = new ReleaseOption();
            bool isSelectConvertRule = false;
            // With no saved user parameter, fixed bill types apply, along with purchase status
            // "A", at most 500 purchase entries, and no carrying of replacements.
            if (userParameter == null)
            {
                releaseOption.MOBillType = "281783bb73244d178d41ce550d877af0";
                releaseOption.EntrustBillType = "00505694499eb16411e3cd16dc62e287";
                releaseOption.SubRequestBillType = "93904bf745d84ae0ad08da30949754e0";
                releaseOption.PurchaseBillType = "93591469feb54ca2b08eb635f8b79de3";
                releaseOption.PurchaseStatus = "A";
                releaseOption.MaxPurEntryCount = 500;
                releaseOption.IsCarryReplace = false;
            }
            else
            {
                releaseOption.MOBillType = userParameter["MOBillTypeId_Id"].ToString();
                // A blank entrust type in the user parameter falls back to the same id used in the
                // defaults branch.
                releaseOption.EntrustBillType = ((userParameter["TrustTypeId_Id"]).IsNullOrEmptyOrWhiteSpace()) ? "00505694499eb16411e3cd16dc62e287" : userParameter["TrustTypeId_Id"].ToString();
                releaseOption.SubRequestBillType = userParameter["SubBillTypeId_Id"].ToString();
                releaseOption.PurchaseBillType = userParameter["POBillTypeId_Id"].ToString();
                releaseOption.PurchaseStatus = userParameter["POReleaseStatus"].ToString();
                releaseOption.MaxPurEntryCount = Convert.ToInt32(userParameter["PrMaxEntryNo"]);
                releaseOption.IsCarryReplace = Convert.ToBoolean(userParameter["IsCarryReplace"]);
                isSelectConvertRule = userParameter.GetDynamicObjectItemValue<bool>("SelReleaseConvertRule", false);
            }
            // Release is always manual here, and the action option asks the service to start
            // network control itself.
            releaseOption.AutoRelease = false;
            releaseOption.ActionOption = OperateOption.Create();
            releaseOption.ActionOption.SetVariableValue("StartNetCtrl", true);
            // The plan orders load by the selected rows' primary keys. Several selected entries of
            // one plan order give repeated keys here.
            var planItems = BusinessDataServiceHelper.Load(base.Context, rowCollection.Select(p => p.PrimaryKeyValue).ToArray(), PlanOrderBillMetaData.BusinessInfo.GetDynamicObjectType());
            // When the user parameter asks to choose convert rules, the release waits for the rule
            // dialog. Cancelling that dialog, which returns null, releases nothing.
            if (isSelectConvertRule == true)
            {
                DynamicFormShowParameter showParam = new DynamicFormShowParameter();
                showParam.FormId = "PLN_ReleaseConvertRules";
                showParam.ParentPageId = this.View.PageId;
                this.View.ShowForm(showParam, (formResult) =>
                {
                    if (formResult.ReturnData != null)//选择转换规则后确定返回
                    {
                        DynamicObject dy = formResult.ReturnData as DynamicObject;
                        Dictionary<string, string> formIdConvertRuleIdMaps = new Dictionary<string, string>();
                        // Only non-blank rule ids enter the map. If only a production order rule
                        // is chosen, the map holds just the PRD_MO entry.
                        string moConvertRuleId = dy.GetDynamicValue<string>("ReleaseMOConvertRule");
                        if (!moConvertRuleId.IsNullOrEmptyOrWhiteSpace())
                        {
                            //生产任务单
                            formIdConvertRuleIdMaps.Add("PRD_MO", moConvertRuleId);
                        }
                        string srConvertRuleId = dy.GetDynamicValue<string>("ReleaseROConvertRule");
                        if (!srConvertRuleId.IsNullOrEmptyOrWhiteSpace())
                        {
                            //委外需求单(委外请求单)
                            formIdConvertRuleIdMaps.Add("SUB_SUBREQORDER", srConvertRuleId);
                        }
                        string prConvertRuleId = dy.GetDynamicValue<string>("ReleasePRConvertRule");
                        if (!prConvertRuleId.IsNullOrEmptyOrWhiteSpace())
                        {
                            //采购申请单
                            formIdConvertRuleIdMaps.Add("PUR_Requisition", prConvertRuleId);
                        }
                        releaseOption.ActionOption.SetVariableValue("FormIdConvertRuleIdMaps", formIdConvertRuleIdMaps);
                        BillReleaseAndShowResult(rowCollection, planItems, releaseOption);
                    }
                });
            }
            else
            {
                BillReleaseAndShowResult(rowCollection, planItems, releaseOption);
            }
        }

        /// <summary>
        /// 计划订单下达并显示结果信息
        /// </summary>
        /// <param name="rowCollection"></param>
        /// <param name="planItems"></param>
        /// <param name="releaseOption"></param>
        private void BillReleaseAndShowResult(ListSelectedRowCollection rowCollection, DynamicObject[] planItems, ReleaseOption releaseOption)
        {
            // Validation errors from the release are added as detail results next to the service's
            // own results.
            var result = PlanOrderServiceHelper.Release(this.Context, planItems, releaseOption);
            //释放转换后提示
            if (result.ValidationErrors != null)
            {
                foreach (var item in result.ValidationErrors)
                {
                    result.OperateResult.Add(new OperateResult()
                    {
                        PKValue = item.BillPKID,
                        RowIndex = item.RowIndex,
                        SuccessStatus = false,
                        Name = item.Title,
                        Number = item.Title,
                        Message = item.Message,
                        MessageType = MessageType.Detail
                    });
                }
            }
            // The grid refreshes only after the user closes the result list, and only when there
            // is at least one result row.
            this.View.ShowOperateResult(result.OperateResult, (r) =>
            {
                if (result.OperateResult.Count > 0)
                {
                    UpateShowViewAfterOperation(rowCollection);
                }
            }, "BOS_BatchTips");
        }

        /// <summary>
        /// 计划订单合并
        /// </summary>
        /// <param name="selectedCollection"></param>
        private void BillMerge(ListSelectedRowCollection selectedCollection)
        {
            // Merging needs the plan order permission checked here, and at least two distinct
            // selected rows. The first service call may ask for confirmation, in which case the
            // merge continues through Merge once the user accepts.
            var permResult = PermissionServiceHelper.FuncPermissionAuth(this.Context, new BusinessObject() { Id = "PLN_PLANORDER" }, "fce8b1aca2144beeb3c6655eaf78bc34");
            if (!permResult.Passed)
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("当前用户没有计划订单的新增权限，不能进行合并！",
                          "015098000002906", SubSystemType.MFG), "");
                return;

            }
            OperateOption option = OperateOption.Create();
            option.SetVariableValue("MergeList", selectedCollection);
            option.SetVariableValue("StartNetCtrl", true);
            // The count is taken after CreateListSelectedRow has removed duplicates, so two
            // checked rows for the same plan order entry count as one.
            if (selectedCollection.Count <= 1)
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请选择需要合并的多行数据！",
                            "015098000002907", SubSystemType.MFG), "");
                return;
            }
            //先进行一次合并操作
            IOperationResult interResult = PlanOrderServiceHelper.MergeAction(this.Context, selectedCollection, option);
            var mergeInteraction = interResult as IInteractionResult;
            // For the confirmation round, StartNetCtrl is set to false on the shared option before
            // DoInteraction. MergeAction sets it back to true before the background task starts.
            if (mergeInteraction != null && mergeInteraction.InteractionContext != null)
            {
                option.SetVariableValue("StartNetCtrl", false);
                this.View.DoInteraction(mergeInteraction, option
                                                , (O, Result, Option) => this.Merge(O, Result, Option));
            }
            else
            {
                if (!interResult.IsSuccess)
                {
                    this.ShowMergeResult(interResult, selectedCollection);
                }
                else
                {
                    MergeAction(interResult, selectedCollection, option);
                }
            }
        }

        /// <summary>
        /// 计划订单合并操作
        /// </summary>
        /// <param name="result"></param>
        /// <param name="selectedInfos"></param>
        /// <param name="option"></param>
        /// <param name="isAsk"></param>
        private void MergeAction(IOperationResult result, ListSelectedRowCollection selectedInfos, OperateOption option, bool isAsk = false)
        {
            // Both calls in this class leave isAsk false, so the preparation call above is not
            // repeated.
            if (isAsk)
            {
                IxbeNo.MFG.ServiceHelper.PLN.PlanOrderServiceHelper.MergeAction(this.Context, selectedInfos, option);
            }
            // The preparation call must have put ActionItems into the option. A missing or empty
            // value is reported with the same message as selecting too few rows.
            if (!option.TryGetVariableValue("ActionItems", out IEnumerable<DynamicObject> dys) || dys.IsEmpty())
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请选择需要合并的多行数据！",
                           "015098000002907", SubSystemType.MFG), "");
                return;
            }
            // The background merge task receives the context, the option and the task id in that
            // order. Its result is shown through ShowMergeResult.
            option.SetVariableValue("StartNetCtrl", true);
            TaskProxyItem loadTask = new TaskProxyItem();
            List<object> Param = new List<object>();
            Param.Add(this.Context);
            Param.Add(option);
            Param.Add(loadTask.TaskId);
            loadTask.Parameters = Param.ToArray();
            loadTask.ClassName = "IxbeNo.MFG.PLN.App.Core.MergeService,IxbeNo.MFG.PLN.App.Core";
            loadTask.MethodName = "ExecuteMerge";
            FormUtils.ShowLoadingForm(this.View, loadTask, (IEnumerable<string>)null, false, (operationResult) =>
            {
                //调用后台合并服务
                ShowMergeResult(operationResult, selectedInfos);
            });
        }

        /// <summary>
        /// 显示合并结果
        /// </summary>
        /// <param name="operationResult"></param>
        /// <param name="selectedCollection"></param>
        private void ShowMergeResult(IOperationResult operationResult, ListSelectedRowCollection selectedCollection)
        {
            // Validation errors are turned into failed result rows. Exactly one row is shown as a
            // plain message, and any other count uses the batch tips list.
            foreach (var item in operationResult.ValidationErrors)//组装错误信息
            {
                operationResult.OperateResult.Add(new OperateResult() { SuccessStatus = false, Message = item.Message, PKValue = item.BillPKID, Name = item.Title });
            }
            //提示结果
            if (operationResult.OperateResult.Count == 1)
            {
                this.View.ShowMessage(operationResult.OperateResult.FirstOrDefault().Message, MessageBoxType.Notice);
            }
            else
            {
                this.View.ShowOperateResult(operationResult.OperateResult, "BOS_BatchTips");
            }
        }

        /// <summary>
        /// 合并
        /// </summary>
        /// <param name="formResult"></param>
        /// <param name="result"></param>
        /// <param name="option"></param>
        private void Merge(FormResult formResult, IInteractionResult result, OperateOption option)
        {
            // Only an accepted interaction continues. The selection is read back from MergeList in
            // the option, the preparation call runs again, and then the merge continues.
            if (formResult is InteractionFormResult && (formResult as InteractionFormResult).IsOK)
            {
                ListSelectedRowCollection selectedCollection = null;
                bool hasVar = option.TryGetVariableValue<ListSelectedRowCollection>("MergeList", out selectedCollection);
                if (!hasVar || selectedCollection.Count <= 1)
                {
                    this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("请选择需要合并的多行数据！",
                           "015098000002907", SubSystemType.MFG), "");
                    return;
                }
                // The preparation call is repeated with the answer-bearing option, so ActionItems
                // reflects what the user confirmed.
                IOperationResult interResult = PlanOrderServiceHelper.MergeAction(this.Context, selectedCollection, option);
                MergeAction(interResult, selectedCollection, option);
            }
        }

        /// <summary>
        /// 计划订单拆分
        /// </summary>
        /// <param name="selectedCollection"></param>
        private void BillSplit(ListSelectedRowCollection selectedCollection)
        {
            // Splitting needs the permission checked here, exactly one selected row, a bill that
            // is not in status "Z", and a release status of "0", "1" or "2". The network lock must
            // also start before the split form opens.
            PermissionAuthResult permResult = PermissionServiceHelper.FuncPermissionAuth(base.Context, new BusinessObject() { Id = "PLN_PLANORDER" }, "fce8b1aca2144beeb3c6655eaf78bc34");
            if (!permResult.Passed)
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("当前用户没有计划订单的新增权限，不能进行拆分！",
                          "015098000002901", SubSystemType.MFG), "");
                return;
            }
            // Exactly one distinct row is allowed. Two entries of the same plan order count as two
            // rows here if their entry ids differ.
            if (selectedCollection.Count != 1)
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("计划订单的拆分只支持一张计划订单。",
                            "015098000002908", SubSystemType.MFG), "");
                return;
            }
            string planOrderPkId = selectedCollection.FirstOrDefault().PrimaryKeyValue;
            var detailObj = BusinessDataServiceHelper.LoadSingle(base.Context, planOrderPkId,
                PlanOrderBillMetaData.BusinessInfo.GetDynamicObjectType());
            var bill = (PlanOrderBillView)detailObj;
            string docStatus = bill.DocumentStatus;
            // Bills in status "Z" are rejected before the release status is examined.
            if (StringUtils.EqualsIgnoreCase(docStatus, "Z"))
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("单据状态为暂存，不能进行拆分操作。",
                      "015098030041072", SubSystemType.MFG), "");
                return;
            }
            string planStatus = bill.ReleaseStatus;
            // Only the release status values "0", "1" and "2" pass. For example, "3" is rejected.
            if (planStatus != "0" && planStatus != "1" && planStatus != "2")
            {
                this.View.ShowErrMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("业务状态不为计划、需求确认、供应确认，不能进行拆分操作。",
                      "015098030041073", SubSystemType.MFG), "");
                return;
            }

            // The split lock is taken through the split-specific control. Only the first result is
            // checked for success.
            this.StartNetworkCtrl(base.Context, selectedCollection);
            if (!this.NetworkCtrlResults.FirstOrDefault().StartSuccess)
            {
                this.View.ShowMessage(this.NetworkCtrlResults.FirstOrDefault().Message);
                return;
            }
            // The loaded bill is handed to the split form under a fixed session key. The custom
            // parameter tells the form which key to read.
            this.View.Session.Remove("PlanOrder_SessionKey");
            this.View.Session["PlanOrder_SessionKey"] = detailObj;
            DynamicFormShowParameter showParam = new DynamicFormShowParameter { FormId = "PLN_PLANORDERSPLIT" };
            showParam.CustomParams.Add("SPLITFORM_PARAMETER", "PlanOrder_SessionKey");
            showParam.OpenStyle.ShowType = ShowType.Floating;
            showParam.ParentPageId = this.View.PageId;
            // The callback receives the split lines and the original selection, which it needs to
            // refresh the grid afterwards.
            this.View.ShowForm(showParam, (resultData) => this.CreateSplitPlanOrder(resultData, selectedCollection));
        }

        /// <summary>
        /// 生成计划订单拆分单据
        /// </summary>
        /// <param name="formResult"></param>
        /// <param name="selectedCollection"></param>
        private void CreateSplitPlanOrder(FormResult formResult, ListSelectedRowCollection selectedCollection)
        {
            // Null ReturnData means the split form was cancelled and only the lock is committed.
            // Otherwise the returned lines are split from the single selected plan order.
            if (formResult.ReturnData != null)
            {
                ListSelectedRow planOrderSelectRow = selectedCollection.FirstOrDefault();
                if (planOrderSelectRow == null)
                {
                    return;
                }
                var pkVal = planOrderSelectRow.PrimaryKeyValue;
                if (pkVal == null)
                {
                    return;
                }
                DynamicObjectCollection data = (DynamicObjectCollection)formResult.ReturnData;
                IOperationResult splitResult = PlanOrderServiceHelper.SplitAction(base.Context, Convert.ToInt64(pkVal), data);
                if (!splitResult.IsSuccess)
                {
                    foreach (var item in splitResult.ValidationErrors)
                    {
                        splitResult.OperateResult.Add(new OperateResult()
                        {
                            SuccessStatus = false,
                            Message = item.Message,
                            PKValue = item.BillPKID,
                            Name = item.Title
                        });
                    }
                    // On failure, the lock is committed before the errors are shown and the method
                    // returns.
                    CommitNetworkCtrl(base.Context, this.NetworkCtrlResults);
                    this.View.ShowOperateResult(splitResult.OperateResult, "BOS_BatchTips");
                    return;
                }
                // On success, the grid refreshes after the result list closes, and only when the
                // service reported at least one result row.
                this.View.ShowOperateResult(splitResult.OperateResult, (showResult) =>
                {
                    if (splitResult.OperateResult.Count > 0)
                    {
                        this.UpateShowViewAfterOperation(selectedCollection);
                    }
                }, "BOS_BatchTips");
            }
            // This commit covers both the cancel path and the success path.
            CommitNetworkCtrl(base.Context, this.NetworkCtrlResults);
        }

        /// <summary>
        /// 显示结果单据
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="targetFormId"></param>
        /// <param name="action"></param>
        private void ShowResultForm(DynamicObject obj, string targetFormId, Action<FormResult> action = null)
        {
            // The result bill opens as a full form in read-only mode, using the object's Id
            // property as its key.
            BillShowParameter param = new BillShowParameter();
            param.OpenStyle.ShowType = ShowType.Form;
            param.ParentPageId = this.View.PageId;
            param.FormId = targetFormId;
            param.Status = OperationStatus.VIEW;
            param.PKey = obj["Id"].ToString();
            this.View.ShowForm(param, action);
        }

        /// <summary>
        /// 操作后更新显示界面
        /// </summary>
        /// <param name="selectedCollection"></param>
        /// <param name="onlyUpdateField"></param>
        private void UpateShowViewAfterOperation(ListSelectedRowCollection selectedCollection, bool onlyUpdateField = false)
        {
            // Cached bill data for each operated bill is dropped first. The refresh then depends
            // on the mode: a field-only refresh, reapplying the released-only view, or a full
            // requery through the tree.
            if (selectedCollection.IsEmpty())
            {
                return;
            }

            var lstPrimaryKeys = selectedCollection.Select(p => new OriBillInfo(p.FormID, p.PrimaryKeyValue, p.EntryPrimaryKeyValue, p.EntryEntityKey.Trim())).ToList();
            DynamicObjectCollection entityA = this.Model.GetEntityDataObject(DetailEntity);
            // Cache keys are matched by form and inter id only, so every cached entry of an
            // operated bill is removed, not only the operated entry.
            foreach (var item in lstPrimaryKeys)
            {
                var allKeys = GetAllBillKey(item);
                if (allKeys.IsEmpty())
                {
                    // A selected bill with no cached entries has nothing to remove here.
                    continue;
                }
                foreach (string key in allKeys)
                {
                    billDataCache.Remove(key);
                }
            }
            // Grid rows are matched to the selection on four exact strings. The entry key is
            // trimmed on the selection side only.
            var rows = entityA.Join(lstPrimaryKeys, p => new
            {
                FormID = p.GetDynamicObjectItemValue<string>("BillFormId_Id", string.Empty),
                InterID = p.GetDynamicObjectItemValue<string>("BillInterId", string.Empty),
                EntryID = p.GetDynamicObjectItemValue<string>("BillEntryId", string.Empty),
                EntryKey = p.GetDynamicObjectItemValue<string>("EntryKey", string.Empty)
            }, c => new
            {
                FormID = c.FormID,
                InterID = c.InterID,
                EntryID = c.EntryID,
                EntryKey = c.Entrykey.Trim()
            }, (p, c) => p).ToList();
            // A field-only refresh reloads reference data on the matched rows and redraws them
            // without requerying.
            if (onlyUpdateField)
            {
                DBServiceHelper.LoadReferenceObject(this.Context, rows.ToArray(), DetailEntity.DynamicObjectType, false);
                this.View.UpdateView(DetailEntity.Key);
                return;
            }
            // In released-only mode, the rows' references are reloaded and the released filter is
            // reapplied to the current grid. Rows that changed state may drop out.
            if (isOnlyShowReleasePlanBill)
            {
                DBServiceHelper.LoadReferenceObject(this.Context, rows.ToArray(), DetailEntity.DynamicObjectType, false);
                ShowReleasePlanOrder();
                return;
            }
            // The default path requeries the whole grid through the tree's choose event.
            FireMaterialTreeChooseEven();
        }
        #region 网控结果直呼叫结果
        /// <summary>
        /// The network control object for the form and operation is looked up, a lock is requested
        /// for each distinct bill, and the rows whose lock started are returned. Failed starts are
        /// added to resultCollection, and all results are kept in NetworkCtrlResults for the later
        /// commit.
        /// </summary>
        protected List<ListSelectedRow> StartNetworkCtrl_New(Context ctx, ListSelectedRowCollection selectedRows, string formId, string operatNumber, ref OperateResultCollection resultCollection)
        {
            string billName = formId == "PLN_PLANORDER" ? ResManager.LoadKDString("计划订单", "015098000002904", SubSystemType.MFG) : ResManager.LoadKDString("组织间需求单", "015098000012606", SubSystemType.MFG);
            string operationName = operatNumber == "Submit" ? ResManager.LoadKDString("提交", "015098000012607", SubSystemType.MFG) : ResManager.LoadKDString("审核", "015098000012608", SubSystemType.MFG);
            // The filter selects the started type-6 control record for this form and operation
            // number. Only the first record found is used.
            string filter = $" FMetaObjectID = '{formId}' and Fnumber = '{operatNumber}'  and ftype=6  and FStart = '1'  ";
            NetworkCtrlObject networkCtrlObj = NetworkCtrlServiceHelper.GetNetCtrlList(ctx, filter).FirstOrDefault();
            List<NetWorkRunTimeParam> netWork = new List<NetWorkRunTimeParam>();
            var distincts = new HashSet<string>();
            // Duplicate primary keys are skipped, so two selected entries of bill 100 request one
            // lock.
            foreach (ListSelectedRow row in selectedRows)
            {
                if (!distincts.Contains(row.PrimaryKeyValue))
                {
                    distincts.Add(row.PrimaryKeyValue);
                    var param = new NetWorkRunTimeParam();
                    param.BillName = new Kingdee.BOS.LocaleValue(billName, 2052);
                    param.InterID = row.PrimaryKeyValue;
                    param.OperationDesc = billName + '-' + row.BillNo + '-' + operationName;
                    param.OperationName = new Kingdee.BOS.LocaleValue(operationName, 2052);
                    netWork.Add(param);
                }
            }
            // The results are stored on the plug-in so that BillSubmit and BillAudit can commit
            // them once the operation has run.
            NetworkCtrlResults = NetworkCtrlServiceHelper.BatchBeginNetCtrl(ctx, networkCtrlObj, netWork, false);
            return FormNetworkCtrlResult(ctx, selectedRows, NetworkCtrlResults, operationName, ref resultCollection);
        }

        /// <summary>
        /// Each started lock is mapped back to the first selected row with the same primary key.
        /// Each failed start becomes a failed result named after the operation.
        /// </summary>
        private List<ListSelectedRow> FormNetworkCtrlResult(Context ctx, ListSelectedRowCollection selectedRows, List<NetworkCtrlResult> networkCtrlResults, string operationName, ref OperateResultCollection collection)
        {
            List<ListSelectedRow> rows = new List<ListSelectedRow>();

            foreach (NetworkCtrlResult networkCtrlResult in networkCtrlResults)
            {
                if (networkCtrlResult.StartSuccess)
                {
                    // Only the first selected row per bill is returned. The callers use only its
                    // primary key.
                    var row = selectedRows.FirstOrDefault(e => e.PrimaryKeyValue.Equals(networkCtrlResult.InterID));
                    if (row != null)
                    {
                        rows.Add(row);
                    }
                }
                else
                {
                    collection.Add(new OperateResult()
                    {
                        PKValue = networkCtrlResult.InterID,
                        SuccessStatus = false,
                        Message = networkCtrlResult.Message,
                        Name = operationName
                    });
                }
            }
            return rows;
        }
        #endregion
        #region 计划订单合并拆分BOS标准
        /// <summary>
        /// 启动网控
        /// </summary>
        protected virtual void StartNetworkCtrl(Context ctx, ListSelectedRowCollection selectedRows)
        {
            // This looks up the started split control for plan orders. Unlike
            // StartNetworkCtrl_New, it requests one lock per selected row without removing
            // duplicates.
            string filter = $" FMetaObjectID = 'PLN_PLANORDER' and FoperationID = 'SplitBill'  and ftype=6  and FStart = '1'  ";
            NetworkCtrlObject networkCtrlObj = NetworkCtrlServiceHelper.GetNetCtrlList(ctx, filter).FirstOrDefault();
            List<NetWorkRunTimeParam> netWork = new List<NetWorkRunTimeParam>();
            // Each row's parameter carries the plan order display name and a description made of
            // the bill name, the bill number and the split operation name.
            foreach (ListSelectedRow row in selectedRows)
            {
                var param = new NetWorkRunTimeParam();
                param.BillName = new Kingdee.BOS.LocaleValue(ResManager.LoadKDString("计划订单", "015098000002904", SubSystemType.MFG), 2052);
                param.InterID = row.PrimaryKeyValue;
                param.OperationDesc = ResManager.LoadKDString("计划订单", "015098000002904", SubSystemType.MFG) + '-' + row.BillNo + '-' + ResManager.LoadKDString("拆分", "015098000002905", SubSystemType.MFG);
                param.OperationName = new Kingdee.BOS.LocaleValue(ResManager.LoadKDString("拆分", "015098000002905", SubSystemType.MFG), 2052);
                netWork.Add(param);
            }
            NetworkCtrlResults = NetworkCtrlServiceHelper.BatchBeginNetCtrl(ctx, networkCtrlObj, netWork, false);
        }

        /// <summary>
        /// 提交网控
        /// </summary>
        protected virtual void CommitNetworkCtrl(Context ctx, List<NetworkCtrlResult> NetworkCtrlResults)
        {
            // The parameter has the same name as the property, so callers decide which result list
            // gets committed.
            NetworkCtrlServiceHelper.BatchCommitNetCtrl(ctx, NetworkCtrlResults);
        }
        #endregion
        /// <summary>
        /// 获取原单相关的所有数据
        /// </summary>
        /// <param name="billInfo"></param>
        /// <returns></returns>
        private IEnumerable<string> GetAllBillKey(OriBillInfo billInfo)
        {
            // Cache keys are matched by substring on "FormID#InterID#". For bill 10 the pattern
            // "F#10#" does not match a key for bill 100, because the trailing "#" ends the id.
            string billKey = $"{billInfo.FormID}#{billInfo.InterID}#";
            return billDataCache.Keys.Where(e => e.Contains(billKey)).ToList();
        }
        #endregion
    }
}
