/*
 * Traces reservation links for one material at a time and draws them as a Gantt chart. Materials
 * come either from a filter (a saved scheme or the filter dialog) or from the bill infos that a
 * parent form passes in through its session. They are shown in an embedded material tree form, and
 * the bills of the chosen material fill FEntityOrder. Tracing a row or a passed bill list walks
 * the links backward (CreateFromEntryData, CreateFromTree) and forward (CreateToEntryData,
 * CreateToTree) into FGanttChart rows, which are then linked as predecessors, merged and sorted.
 * Three dictionaries cache bill lists, link trees and bill data between steps, and
 * currentReserveLinkInfo holds the links that SearchDemandLink and SearchSupplyLink read, so it
 * must be set before any trace. The expected order is: set the filter or option, call ClearCache
 * and ClearTraceEnity, then CallMaterialTree, FillBillOrderList and FillTraceData.
 */
#pragma warning disable CS1591

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Kingdee.BOS;
    using Kingdee.BOS.Core;
    using Kingdee.BOS.Core.BusinessFlow.ReserveLogic;
    using Kingdee.BOS.Core.CommonFilter;
    using Kingdee.BOS.Core.DynamicForm;
    using Kingdee.BOS.Core.DynamicForm.PlugIn;
    using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
    using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
    using Kingdee.BOS.Core.Enums;
    using Kingdee.BOS.Core.Metadata;
    using Kingdee.BOS.Core.Metadata.EntityElement;
    using Kingdee.BOS.Core.Metadata.PreInsertData;
    using Kingdee.BOS.Core.SqlBuilder;
    using Kingdee.BOS.Core.Util;
    using Kingdee.BOS.DataEntity;
    using Kingdee.BOS.Orm.DataEntity;
    using Kingdee.BOS.Resource;
    using Kingdee.BOS.Serialization;
    using Kingdee.BOS.ServiceHelper;
    using Kingdee.BOS.Util;
    using IxbeNo.Core.MFG.ENG.MaterialTree;
    using IxbeNo.Core.MFG.EntityHelper;
    using IxbeNo.Core.MFG.Utils;
    using IxbeNo.Core.MFG.PLN.Reserved;
    using IxbeNo.Core.MFG.PLN.ParamOption;
    using IxbeNo.MFG.Common.BusinessEntity.PLN;
    using IxbeNo.MFG.ServiceHelper;
    using IxbeNo.MFG.ServiceHelper.PLN;
    using static IxbeNo.MFG.Common.BusinessEntity.PLN.ReserveTraceBackView;

    /// <summary>
    /// 预留关系追溯查询插件
    /// </summary>
    [Description("预留关系追溯查询插件")]
    public class ReserveLinkTraceBack : AbstractDynamicFormPlugIn
    {
        #region Property

        /// <summary>
        /// 物料树的窗口BosKey
        /// </summary>
        protected const string FormKey_MaterialTree = "MFG_MaterialTree";

        /// <summary>
        /// 物料树窗口的唯一标示
        /// </summary>
        private string _materialTree_PageId;

        /// <summary>
        /// 销售计划区域ID
        /// </summary>
        private long salePlanAreaId;

        /// <summary>
        /// 物料树的窗口唯一标志
        /// </summary>
        protected string MaterialTree_PageId
        {
            // The id is fixed once in the constructor, so each call to FillMaterialTree finds the
            // same child view through GetView and refreshes it instead of opening a second tree.
            get
            {
                return this._materialTree_PageId;
            }
        }

        /// <summary>
        /// 物料元数据
        /// </summary>
        private FormMetadata materialMeta;

        /// <summary>
        /// 物料元数据
        /// </summary>
        protected FormMetadata MaterialMeta
        {
            get
            {
                // Loaded on first read and kept for the life of the form; FillGantEntryProperty
                // uses its object type to load material rows when it needs a plan area.
                if (this.materialMeta == null)
                {
                    this.materialMeta = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "BD_MATERIAL", true);
                }

                return this.materialMeta;
            }
        }

        /// <summary>
        /// 预留关系元数据
        /// </summary>
        protected FormMetadata linkMetaData {get; set;}

        /// <summary>
        /// 参数对象
        /// </summary>
        private ReserveQueryOption showOption;

        /// <summary>
        /// 根据物料获取单据信息
        /// </summary>
        private Dictionary<string, List<ReserveQueryBillInfo>> billListByMaterialId = new Dictionary<string, List<ReserveQueryBillInfo>>();

        /// <summary>
        /// 物料预留关系缓存
        /// </summary>
        private Dictionary<string, List<ReserveLinkView>> traceReserveLinkCacheDataByBillInfo = new Dictionary<string, List<ReserveLinkView>>();

        /// <summary>
        /// 本次追踪预留关系缓存
        /// </summary>
        private Dictionary<string, DynamicObject> billDataCache = new Dictionary<string, DynamicObject>();

        /// <summary>
        /// 工单Bom单据转换关系
        /// </summary>
        private Dictionary<string, string> ppbomFormId = new Dictionary<string, string>();

        /// <summary>
        /// 填充预留关系数据时要使用的单据信息列表
        /// </summary>
        private List<ReserveQueryBillInfo> fillTraceData_BillInfo;

        /// <summary>
        /// 填充预留关系数据时要使用的行号，小于0时使用单据信息列表
        /// </summary>
        private int fillTraceData_RowIndex = -1;

        /// <summary>
        /// 当前追踪预留关系列表
        /// </summary>
        private List<ReserveLinkView> currentReserveLinkInfo = new List<ReserveLinkView>();

        /// <summary>
        /// 当前材料Id
        /// </summary>
        private string currentMaterialId = string.Empty;

        /// <summary>
        /// 获取过滤参数
        /// </summary>
        protected FilterParameter filterParam = new FilterParameter();

        /// <summary>
        /// 从日期
        /// </summary>
        private DateTime startTime = DateTime.MinValue;

        /// <summary>
        /// 到日期
        /// </summary>
        private DateTime endTime = DateTime.MaxValue;

        /// <summary>
        /// 构造
        /// </summary>
        public ReserveLinkTraceBack()
        {
            // A new sequential GUID per form instance keeps this form's embedded tree page apart
            // from trees opened by other instances.
            this._materialTree_PageId = SequentialGuid.NewGuid().ToString();
            // Keys are order forms and values are the forms used as their material list;
            // "PLN_PLANORDER" maps to itself, so it counts on both sides. CreateFromEntryData and
            // CreateFromTree test Values, while CreateToEntryData and SearchSupplyLink test Keys.
            this.ppbomFormId["PRD_MO"] = "PRD_PPBOM";
            this.ppbomFormId["SUB_SUBREQORDER"] = "SUB_PPBOM";
            this.ppbomFormId["PLN_PLANORDER"] = "PLN_PLANORDER";
        }
        #endregion

        #region action event
        /// <summary>
        /// OnLoad事件
        /// </summary>
        /// <param name="e">事件对象</param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // The cast yields null when the parent session holds no ReserveQueryOption, and the
            // null value selects the filter-driven path everywhere below.
            this.showOption = MFGBillUtil.GetParentFormSession<object>(this.View, "FormInputParam") as ReserveQueryOption;
            // The standalone path runs when there is no parent view, or when no option was passed
            // and the parent is not "PLN_PLANWORKBENCH". A workbench parent without an option goes
            // to ShowFromOtherForm, which returns at once for a null option.
            if (this.View.ParentFormView == null || (this.showOption == null && this.View.ParentFormView.BillBusinessInfo.GetForm().Id != "PLN_PLANWORKBENCH"))
            {
                // A saved scheme that applies cleanly loads the tree directly; otherwise the
                // filter dialog opens. It is passed false, so cancelling that dialog leaves this
                // form open.
                if (!this.GetDirectInScheme())
                {
                    this.ShowFilter(false);
                }
            }
            else
            {
                this.ShowFromOtherForm();
            }

            if (linkMetaData == null)
            {
                // GetLinkViewWithMaterlIds builds its query from this metadata. It is loaded after
                // the branches above because those paths only fill the tree or use the passed
                // option, and neither reads it.
                linkMetaData = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "PLN_RESERVELINK", true);
            }
        }

        /// <summary>
        /// BarItemClick事件
        /// </summary>
        /// <param name="e">事件对象</param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // The key is upper-cased so toolbar keys match whatever case the form defines, such as
            // "tbRefresh" in AfterBindData.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBREFRESH":
                    // Reloads the current material from the database; ReloadDataFromDb does
                    // nothing while no material has been chosen. Cancel stops the default handling
                    // of the item.
                    this.ReloadDataFromDb(this.currentMaterialId);
                    e.Cancel = true;
                    break;
                case "TBFILTER":
                    this.ShowFilter(false);
                    e.Cancel = true;
                    break;
            }
        }

        /// <summary>
        /// 自定义事件
        /// </summary>
        /// <param name="e">事件对象</param>
        public override void CustomEvents(CustomEventsArgs e)
        {
            base.CustomEvents(e);
            // Only node clicks from the embedded tree form are handled here; the key is the tree's
            // form id, not its page id.
            if (e.Key == FormKey_MaterialTree && e.EventName == "TreeNodeClick")
            {
                string eParam = e.EventArgs;
                // Only node parameters without "_" and containing "m" count as material nodes. The
                // first character is then dropped, so "m100234" becomes the material id "100234".
                if (!eParam.Contains("_") && eParam.Contains("m"))
                {
                    string materialId = eParam.Substring(1, eParam.Length - 1);
                    // Clicking the node that is already selected does not reload, which keeps the
                    // current order list and chart.
                    if (this.currentMaterialId == materialId)
                    {
                        return;
                    }

                    this.currentMaterialId = materialId;
                    // Both grids are emptied before the new material's bills are listed, so the
                    // chart never shows links from the previous material.
                    this.ClearTraceEnity();
                    this.FillBillOrderList(materialId);
                }
            }

            // The parent asks for a redraw. The option is read again from its session, and a
            // missing option leaves the current data unchanged.
            if (e.Key == "UpdateGantt" && e.EventName == "UpdateGantt")
            {
                this.showOption = MFGBillUtil.GetParentFormSession<object>(this.View, "FormInputParam") as ReserveQueryOption;
                if (this.showOption == null)
                {
                    return;
                }

                // Rebuilds caches, tree, list and chart from the new option, then sends a dynamic
                // form action to the parent view.
                this.ShowFromOtherForm();
                this.View.SendDynamicFormAction(this.View.ParentFormView);
            }
        }

        /// <summary>
        /// 制单列表选中行，加载预留关系信息
        /// </summary>
        /// <param name="e">事件对象</param>
        public override void EntityRowClick(EntityRowClickEventArgs e)
        {
            base.EntityRowClick(e);
            // Only clicks in the order list start a trace; clicks in the Gantt grid are passed on
            // unchanged.
            if (StringUtils.EqualsIgnoreCase(e.Key, "FEntityOrder"))
            {
                // "0" is also the default when the row has no value, so blank rows do not start a
                // trace.
                if (MFGBillUtil.GetValue<string>(this.View.Model, "FBillInterId", e.Row, "0", null) == "0")
                {
                    return;
                }

                // A row index of zero or more with a null bill list tells FillTraceData to trace
                // just that row.
                this.fillTraceData_RowIndex = e.Row;
                this.fillTraceData_BillInfo = null;
                this.FillTraceData();
            }
        }

        /// <summary>
        /// 处理数据绑定后的事件
        /// </summary>
        /// <param name="e">事件对象</param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Opening from the workbench hides the same parts as an option with IsShowLeftTree and
            // IsShowMenu both false.
            bool showFromPlanWorkBench = this.View.ParentFormView != null && this.View.ParentFormView.BillBusinessInfo.GetForm().Id == "PLN_PLANWORKBENCH";
            if (showFromPlanWorkBench || this.showOption != null)
            {
                // The workbench test comes first, so a workbench parent with a null option never
                // reads showOption here.
                if (showFromPlanWorkBench || !this.showOption.IsShowLeftTree)
                {
                    this.View.GetControl<SplitContainer>("FSpliteContainer").HideFirstPanel(true);
                    this.View.GetControl<Panel>("FPanel1").Visible = false;
                }

                if (showFromPlanWorkBench || !this.showOption.IsShowMenu)
                {
                    this.View.GetMainBarItem("ToolBar").Visible = false;
                    this.View.GetMainBarItem("tbFilter").Visible = false;
                    this.View.GetMainBarItem("tbRefresh").Visible = false;
                    this.View.GetMainBarItem("tbClose").Visible = false;
                    this.View.GetControl("FGropTitle2").Visible = false;
                }
            }
        }
        #endregion action event

        #region method
        /// <summary>
        /// 加载物料树数据
        /// </summary>
        protected void CallMaterialTree()
        {
            List<object> showMaterials = new List<object>();
            // Without an option, the materials come from the filter and the user picks one in the
            // tree; nothing is listed or traced yet.
            if (this.showOption == null)
            {
                showMaterials = this.GetMaterialByFilter();
                this.FillMaterialTree(showMaterials);
                return;
            }

            // Loads data rows for every passed bill into billDataCache. Callers clear the cache
            // first, so the distinct MaterialId_Id values below come only from these bills.
            this.GetBillInfoByMrpMapInfo(this.showOption.BillInfos.Select(c => c).ToList());
            IEnumerable<object> materialIds = this.billDataCache.Select(c => c.Value["MaterialId_Id"]).Distinct();
            showMaterials = materialIds.ToList();
            this.FillMaterialTree(showMaterials);
            if (showMaterials.Count > 0)
            {
                // The smallest material id is preselected; for ids 300 and 120 it is 120. Its
                // bills are listed, and then all passed bills are traced together instead of one
                // row.
                this.currentMaterialId = Convert.ToString(showMaterials.Min());
                this.FillBillOrderList(this.currentMaterialId);
                this.fillTraceData_BillInfo = this.showOption.BillInfos;
                this.fillTraceData_RowIndex = -1;
                this.FillTraceData();
            }
        }

        /// <summary>
        /// 加载展开物料树信息
        /// </summary>
        /// <param name="showMaterials">显示物料</param>
        protected void FillMaterialTree(List<object> showMaterials)
        {
            // The tree settings and the material list travel through the view session under keys
            // "1" and "2". The tree form receives those key names as ShowParam and ShowObject.
            TreeParameters treeParam = new TreeParameters();
            treeParam.IsShowOrg = true;
            treeParam.ShowMtrlLevel = 2;
            treeParam.NodeShowType = 3;
            this.View.Session["1"] = treeParam;
            this.View.Session["2"] = showMaterials;

            IDynamicFormView dynamicView = this.View.GetView(this.MaterialTree_PageId);
            // The first call opens the tree non-modally inside FMaterialTreePanel; later calls
            // update its parameters, refresh it and send its actions.
            if (dynamicView == null)
            {
                DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                showParameter.OpenStyle.ShowType = ShowType.NonModalAlone;
                showParameter.OpenStyle.TagetKey = "FMaterialTreePanel";
                showParameter.FormId = FormKey_MaterialTree;
                showParameter.PageId = this.MaterialTree_PageId;
                showParameter.CustomParams.Add("ShowParam", "1");
                showParameter.CustomParams.Add("ShowObject", "2");
                this.View.ShowForm(showParameter);
            }
            else
            {
                dynamicView.OpenParameter.SetCustomParameter("ShowParam", "1");
                dynamicView.OpenParameter.SetCustomParameter("ShowObject", "2");
                dynamicView.Refresh();
                this.View.SendDynamicFormAction(dynamicView);
            }
        }

        /// <summary>
        /// 根据过滤条件获取物料
        /// </summary>
        /// <returns>物料集合</returns>
        private List<object> GetMaterialByFilter()
        {
            StringBuilder filter = new StringBuilder();
            string materialNumberBegin = string.Empty;
            string materialNumberEnd = string.Empty;
            List<object> materialIds = new List<object>();
            DynamicObject materialIdBegin = this.filterParam.CustomFilter.GetDynamicObjectItemValue<DynamicObject>("MaterialIdBegin", null);
            DynamicObject materialIdEnd = this.filterParam.CustomFilter.GetDynamicObjectItemValue<DynamicObject>("MaterialIdEnd", null);
            // " 1=1 " gives every optional condition below a clause to follow with " And ".
            filter.Append(" 1=1 ");
            if (materialIdBegin != null)
            {
                materialNumberBegin = materialIdBegin["Number"].ToString();
                // Single quotes in the material number are doubled, so a number such as AB'1
                // becomes the literal 'AB''1' in the clause.
                filter.AppendFormat(" And FNumber >='{0}' ", materialNumberBegin.Replace("'", "''"));
            }

            if (materialIdEnd != null)
            {
                materialNumberEnd = materialIdEnd["Number"].ToString();
                filter.AppendFormat(" And FNumber <='{0}' ", materialNumberEnd.Replace("'", "''"));
            }

            var baseDataPolicyType = MFGServiceHelper.GetBaseDataPolicyType(this.Context, "BD_MATERIAL");
            List<long> orgList;
            // Materials are filtered by use organization only when the material policy is not
            // CoreOrgBaseData; an empty organization list adds no condition.
            if (baseDataPolicyType != BOSEnums.Enu_BaseDataPolicyType.CoreOrgBaseData)
            {
                orgList = this.GetOrgByFilter();

                if (!ListUtils.IsEmpty(orgList))
                {
                    filter.AppendFormat(" And FUseOrgId in ({0})", string.Join(",", orgList));
                }
            }

            FormMetadata materialMeta = (FormMetadata)MetaDataServiceHelper.Load(this.View.Context, "BD_MATERIAL", true);

            // The sub business info keeps only FId, so the cached load returns little more than
            // the ids collected below.
            BusinessInfo info = materialMeta.BusinessInfo.GetSubBusinessInfo(new List<string>() { "FId" });
            DynamicObject[] objects = BusinessDataServiceHelper.LoadFromCache(
                this.View.Context,
                info.GetDynamicObjectType(),
                new QueryBuilderParemeter
                {
                    BusinessInfo = info,
                    FilterClauseWihtKey = filter.ToString()
                });
            // Returns an empty list when nothing matches; the tree then shows no materials.
            foreach (DynamicObject obj in objects)
            {
                materialIds.Add(obj["Id"]);
            }

            return materialIds;
        }

        /// <summary>
        /// 获取组织集合
        /// </summary>
        /// <returns>组织Id</returns>
        private List<long> GetOrgByFilter()
        {
            List<long> orgs = new List<long>();
            DynamicObjectCollection mulOrgs = this.filterParam.CustomFilter.GetDynamicObjectItemValue<DynamicObjectCollection>("MulOrgId", null);
            // A missing or empty "MulOrgId" selection gives an empty list. GetMaterialByFilter
            // then adds no organization condition, while CreateOrderListData keeps no rows under
            // CoreOrgBaseData unless an option was passed.
            if (ListUtils.IsEmpty(mulOrgs))
            {
                return orgs;
            }

            foreach (DynamicObject item in mulOrgs)
            {
                // An entry without an organization id adds 0.
                orgs.Add(item.GetDynamicObjectItemValue<long>("MulOrgId_Id", 0));
            }

            return orgs;
        }

        /// <summary>
        /// 填充制单列表信息
        /// </summary>
        /// <param name="materialId">物料Id</param>
        protected void FillBillOrderList(string materialId)
        {
            var reserveBillInfos = new List<ReserveQueryBillInfo>();
            // Filter path: bills come from the per-material link cache. The grids are cleared
            // before the early return, so a material without links shows empty lists.
            if (this.showOption == null)
            {
                var reserveLinkBillInfos = this.GetReserveLinkFromCache(materialId);
                this.ClearTraceEnity();
                if (ListUtils.IsEmpty(reserveLinkBillInfos))
                {
                    return;
                }

                // Preloads data rows for every bill found; CreateOrderListData reads only the
                // cache and skips bills without data.
                this.GetBillInfoByMrpMapInfo(reserveLinkBillInfos);
                reserveBillInfos = reserveLinkBillInfos;
                // A non-empty "BillFormId" selection keeps only bills whose form id was chosen; an
                // empty selection keeps all.
                DynamicObjectCollection billFormIds = this.filterParam.CustomFilter.GetDynamicObjectItemValue<DynamicObjectCollection>("BillFormId", null);
                if (!ObjectUtils.IsNullOrEmpty(billFormIds) && billFormIds.Count > 0)
                {
                    var lstFormId = billFormIds.Select(p => p.GetDynamicObjectItemValue<string>("BillFormId_Id", "")).ToList();
                    reserveBillInfos = reserveBillInfos.Where(c => lstFormId.Contains(c.BillInfo.FormID)).ToList();
                }
            }
            else
            {
                // Option path: the passed bills are copied and loaded, and 474 keeps only those
                // whose cached row has this material. Bills without a cached row drop out, and the
                // ids are compared as strings.
                reserveBillInfos = this.showOption.BillInfos.Select(c => c).ToList();
                this.GetBillInfoByMrpMapInfo(reserveBillInfos);
                reserveBillInfos = reserveBillInfos.SelectMany(p => this.billDataCache, (p, c) => new { p = p, c = c }).Where(a => a.c.Key == a.p.GetKey() && Convert.ToString(a.c.Value["MaterialId_Id"]) == materialId).Select(a => a.p).ToList();
            }

            // The order list is rebuilt from scratch and the first row is made current, but no
            // trace starts until a row is clicked.
            DynamicObjectCollection dynamicOrderList = this.Model.GetEntityDataObject(this.Model.BillBusinessInfo.GetEntryEntity("FEntityOrder"));
            dynamicOrderList.Clear();
            var data = this.CreateOrderListData(reserveBillInfos);
            foreach (DynamicObject item in data)
            {
                dynamicOrderList.Add(item);
            }

            this.View.Model.SetEntryCurrentRowIndex("FEntityOrder", 0);
            this.View.UpdateView("FEntityOrder");
        }

        /// <summary>
        /// 根据制单列表生成制单数据
        /// </summary>
        /// <param name="billInfos">单据信息</param>
        /// <returns>制单列表数据</returns>
        private List<DynamicObject> CreateOrderListData(IEnumerable<ReserveQueryBillInfo> billInfos)
        {
            int seqNo = 1;
            // A bill is listed only once even if it is both demand and supply, because Contains
            // compares OriBillInfo values; the first occurrence decides how it is shown.
            List<OriBillInfo> added = new List<OriBillInfo>();
            List<DynamicObject> dynamicObjectCollection = new List<DynamicObject>();
            Entity entity = this.View.BusinessInfo.GetEntity("FEntityOrder");
            List<long> orgList = new List<long>();

            // 如果是计划工作台调用，不进行过滤，直接展示信息
            if (ObjectUtils.IsNullOrEmpty(this.showOption))
            {
                orgList = this.GetOrgByFilter();
            }

            foreach (ReserveQueryBillInfo item in billInfos)
            {
                if (!added.Contains(item.BillInfo))
                {
                    added.Add(item.BillInfo);
                DateTime filterData = DateTime.Now;
                DynamicObject billData = null;
                    // A bill with no cached data row is not listed.
                    this.billDataCache.TryGetValue(item.GetKey(), out billData);
                    if (billData != null)
                    {
                        // 获取需求单据日期
                        if (item.IsDemand)
                        {
                            // Without a BillDate the current time is used, so an unfilled date is
                            // checked against the range as now.
                            filterData = billData.GetDynamicObjectItemValue<DateTime>("BillDate", DateTime.Now);
                        }
                        else
                        {
                            filterData = billData.GetDynamicObjectItemValue<DateTime>("BillDate", DateTime.Now);
                        }

                        // The range is inclusive at both ends. The defaults DateTime.MinValue and
                        // DateTime.MaxValue let every bill through; a bill dated one day after
                        // endTime is dropped.
                        if (!(filterData >= this.startTime && filterData <= this.endTime))
                        {
                            billData = null;
                        }

                        if (billData != null)
                        {
                            DynamicObject dynamicOrderEntity = new DynamicObject(entity.DynamicObjectType);
                            EntityOrder orderEntity = new EntityOrder(dynamicOrderEntity);
                            orderEntity.BillFormId_Id = item.BillInfo.FormID;
                            orderEntity.BillInterId = item.BillInfo.InterID;
                            orderEntity.BillEntryId = item.BillInfo.EntryID;
                            decimal demandQty = 0;
                            long orgId = 0;
                            // Demand bills take their date and demand quantity from DemandDate and
                            // BaseDemandQty, and supply bills from SupplyDate and BaseSupplyQty;
                            // the other fields are read the same way.
                            if (item.IsDemand)
                            {
                                orderEntity.BillNo = billData.GetDynamicObjectItemValue<string>("RelationBillNo", "");
                                orderEntity.MaterialID_Id = billData.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
                                orderEntity.UnitID_Id = billData.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
                                orderEntity.BomId_Id = billData.GetDynamicObjectItemValue<long>("BomId_Id", 0);
                                orderEntity.MtoNO = billData.GetDynamicObjectItemValue<string>("MtoNo", "");
                                orderEntity.BillLot_Id = billData.GetDynamicObjectItemValue<long>("Lot_Id", 0);
                                orderEntity.AuxPropId_Id = billData.GetDynamicObjectItemValue<long>("AuxPropId_Id", 0);
                                orderEntity.StockId_Id = billData.GetDynamicObjectItemValue<long>("StockId_Id", 0);
                                orderEntity.StockLocId_Id = billData.GetDynamicObjectItemValue<long>("StockLocId_Id", 0);
                                orderEntity.BillSeqNo = billData.GetDynamicObjectItemValue<long>("RelationEntrySeq", 0).ToString();
                                orderEntity.BizDate = billData.GetDynamicObjectItemValue<DateTime>("DemandDate", DateTime.Now);
                                orderEntity.Qty = billData.GetDynamicObjectItemValue<decimal>("BaseQty", 0);
                                demandQty = billData.GetDynamicObjectItemValue<decimal>("BaseDemandQty", 0);
                                orgId = billData.GetDynamicObjectItemValue<long>("OrgId_Id", 0);
                            }
                            else
                            {
                                orderEntity.BillNo = billData.GetDynamicObjectItemValue<string>("RelationBillNo", "");
                                orderEntity.MaterialID_Id = billData.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
                                orderEntity.UnitID_Id = billData.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
                                orderEntity.BomId_Id = billData.GetDynamicObjectItemValue<long>("BomId_Id", 0);
                                orderEntity.MtoNO = billData.GetDynamicObjectItemValue<string>("MtoNo", "");
                                orderEntity.BillLot_Id = billData.GetDynamicObjectItemValue<long>("Lot_Id", 0);
                                orderEntity.AuxPropId_Id = billData.GetDynamicObjectItemValue<long>("AuxPropId_Id", 0);
                                orderEntity.StockId_Id = billData.GetDynamicObjectItemValue<long>("StockId_Id", 0);
                                orderEntity.StockLocId_Id = billData.GetDynamicObjectItemValue<long>("StockLocId_Id", 0);
                                orderEntity.BillSeqNo = billData.GetDynamicObjectItemValue<long>("RelationEntrySeq", 0).ToString();
                                orderEntity.BizDate = billData.GetDynamicObjectItemValue<DateTime>("SupplyDate", DateTime.Now);
                                orderEntity.Qty = billData.GetDynamicObjectItemValue<decimal>("BaseQty", 0);
                                demandQty = billData.GetDynamicObjectItemValue<decimal>("BaseSupplyQty", 0);
                                orgId = billData.GetDynamicObjectItemValue<long>("OrgId_Id", 0);
                            }

                            // Seq is assigned before the skips below, so listed rows can have
                            // gaps, for example 1 and 3 when the second bill is skipped.
                            orderEntity.Seq = seqNo++;
                            // "STK_Inventory" rows have no bill date of their own here, so the
                            // server's system date is shown.
                            if (orderEntity.BillFormId_Id == "STK_Inventory")
                            {
                                orderEntity.BizDate = MFGServiceHelper.GetSysDate(this.Context);
                            }

                            // A blank or "0" sequence shows only the bill number; otherwise it
                            // shows number/sequence, such as X/2, and "STK_Inventory" rows with a
                            // sequence show nothing.
                            if (orderEntity.BillSeqNo == "" || orderEntity.BillSeqNo == "0")
                            {
                                orderEntity.BillNoAndSeq = orderEntity.BillNo;
                            }
                            else
                            {
                                orderEntity.BillNoAndSeq = orderEntity.BillFormId_Id == "STK_Inventory" ? "" : orderEntity.BillNo + "/" + orderEntity.BillSeqNo;
                            }

                            orderEntity.DstControlEntity = item.DstControlEntity;

                            // 需求量大于0才进行追溯
                            if (orderEntity.BillFormId_Id == "SUB_SUBREQORDER" && demandQty == 0)
                            {
                                continue;
                            }

                            var baseDataPolicyType = MFGServiceHelper.GetBaseDataPolicyType(this.Context, "BD_MATERIAL");
                            // A row is kept when the material policy is not CoreOrgBaseData, when
                            // its organization was selected in the filter, or when an option was
                            // passed.
                            if (baseDataPolicyType != BOSEnums.Enu_BaseDataPolicyType.CoreOrgBaseData || orgList.Contains(orgId) || !ObjectUtils.IsNullOrEmpty(this.showOption))
                            {
                                dynamicObjectCollection.Add(orderEntity.DataEntity);
                            }
                        }
                    }
                }
            }

            if (!ListUtils.IsEmpty(dynamicObjectCollection))
            {
                // Fills the reference fields of the new rows, such as material and unit, so the
                // grid can show their names.
                DBServiceHelper.LoadReferenceObject(this.View.Context, dynamicObjectCollection.ToArray(), entity.DynamicObjectType, false);
            }

            return dynamicObjectCollection;
        }

        /// <summary>
        /// 获取预留关系信息
        /// </summary>
        /// <param name="materialId">物料Id</param>
        /// <returns>预留关系信息</returns>
        protected List<ReserveQueryBillInfo> GetReserveLinkFromCache(string materialId)
        {
            // A blank id returns null; FillBillOrderList treats null like an empty list and shows
            // nothing.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(materialId))
            {
                return null;
            }

            List<ReserveQueryBillInfo> billList = new List<ReserveQueryBillInfo>();

            // 缓存中获取
            this.billListByMaterialId.TryGetValue(materialId, out billList);
            // A miss or a cached empty list queries again, so materials without links are looked
            // up on every click.
            if (ListUtils.IsEmpty(billList))
            {
                // 获取当前物料直接引用的预留关系
                billList = this.GetLinkViewWithMaterlIds(new List<string>() { materialId });

                // 获取手工预留单据
                billList.AddRange(ReserveLinkServiceHelper.GetSrcBillByMamualReserve(this.Context, materialId).Select(c => new ReserveQueryBillInfo(c, false))
                    .ToList());

                // 获取下查的入库单单据
                billList.AddRange(ReserveLinkServiceHelper.GetOnlyInParentDemandBills(this.Context, materialId).Select(c => new ReserveQueryBillInfo(c, false))
                   .ToList());

                // 获取计划跟踪产物预留关系里的计划订单
                billList.AddRange(ReserveLinkServiceHelper.GetPLByMasteridInReserveLinkEntry(this.Context, materialId).Select(c => new ReserveQueryBillInfo(c, false))
                    .ToList());

                // 去除重复单据，过滤工单用料清单及需求方的计划订单
                billList = billList.Distinct(new ReserveQueryBillInfoCompare()).ToList()
                    .Where(c => c.BillInfo.FormID != "SUB_PPBOM" && c.BillInfo.FormID != "PRD_PPBOM" && (!c.IsDemand || c.BillInfo.FormID != "PLN_PLANORDER")).ToList();
                this.billListByMaterialId[materialId] = billList;
            }

            return billList;
        }

        /// <summary>
        /// 读取指定的物料的预留关系视图
        /// </summary>
        /// <param name="materialIds">物料Id列表</param>
        /// <returns>预留关系</returns>
        private List<ReserveQueryBillInfo> GetLinkViewWithMaterlIds(List<string> materialIds)
        {
            // Returns null for an empty list, while ids that are all non-numeric give an empty
            // list.
            if (ListUtils.IsEmpty(materialIds))
            {
                return null;
            }

            // Only ids that parse as long reach the SQL clause, so the clause holds nothing but
            // digits and commas.
            List<string> numericIds = materialIds.Where(id => { long value; return long.TryParse(id, out value); }).ToList();
            if (numericIds.Count == 0)
            {
                return new List<ReserveQueryBillInfo>();
            }

            string materialStr = string.Join(",", numericIds);
            string stringWhere = string.Empty;

            // 查询当前物料引用，预留关系的头表，只获取依次追溯需要的单据
            if (numericIds.Count == 1)
            {
                // For the single id 42 the clause is " ((FMATERIALID =42 ) or (FSUPPLYMATERIALID =
                // 42)) ", which selects link records where the material is either demanded or
                // supplied.
                stringWhere = string.Format(" (({0} ={1} ) or ({2} = {1})) ", "FMATERIALID", numericIds[0], "FSUPPLYMATERIALID");
            }
            else
            {
                stringWhere = string.Format(" (({0} in ({1})) or ({2} in ({1}))) ", "FMATERIALID", materialStr, "FSUPPLYMATERIALID");
            }

            DynamicObject[] objectsView = BusinessDataServiceHelper.Load(
                this.View.Context,
                this.linkMetaData.BusinessInfo.GetDynamicObjectType(),
                new QueryBuilderParemeter
                {
                    BusinessInfo = this.linkMetaData.BusinessInfo,
                    FilterClauseWihtKey = stringWhere
                });
            // Head records whose own material matches give demand bills, but "STK_Inventory"
            // demands are left out. A record selected only by its supply material adds no demand
            // bill.
            List<ReserveQueryBillInfo> billInfos = objectsView
                .Where(c => materialIds.Contains(Convert.ToString((long)c["Material_Id"])) && (string)c["DemandFormID_Id"] != "STK_Inventory")
                .Select(c => new ReserveQueryBillInfo((string)c["DemandFormID_Id"], (string)c["DemandInterID"], (string)c["DemandEntryID"], true)).ToList();

            // 获取记录预留关系数据的明细表，只获取供应的相关单据
            foreach (var item in objectsView)
            {
                // Each entry row whose supply material matches gives a supply bill carrying its
                // entity key; rows of other materials in the same record are ignored.
                DynamicObjectCollection thisEntryRows = (DynamicObjectCollection)item["Entity"];
                billInfos.AddRange(thisEntryRows.Where(c => materialIds.Contains(Convert.ToString((long)c["SupplyMaterialID_Id"]))).Select(c =>
                   new ReserveQueryBillInfo(
                       (string)c["SupplyFormID_Id"],
                       (string)c["SupplyInterID"],
                       (string)c["SupplyEntryID"],
                       false,
                       (string)c["SupplyEntityKey"]))
                   .ToList());
            }

            // 去除重复的单据
            return billInfos.Distinct(new ReserveQueryBillInfoCompare()).ToList();
        }

        /// <summary>
        /// 批量获取相关的单据信息
        /// </summary>
        /// <param name="billPkInfo">提供的单据信息</param>
        protected void GetBillInfoByMrpMapInfo(IEnumerable<ReserveQueryBillInfo> billPkInfo)
        {
            // 只处理尚未缓存的单据信息
            var needCheckBillInfo = billPkInfo.Where(p => !this.billDataCache.Keys.Contains(p.GetKey())).ToList();

            // Bills whose key is already in billDataCache are not queried again, so repeated calls
            // cost only the new keys.
            if (ListUtils.IsEmpty(needCheckBillInfo))
            {
                return;
            }

            // One service call per form id, direction and entity key; for example, three "PRD_MO"
            // supply bills and two demand bills of another form make two calls.
            var items = needCheckBillInfo.GroupBy(p => new { FormID = p.BillInfo.FormID, IsDemand = p.IsDemand, DstControlEntity = p.DstControlEntity });
            foreach (var item in items)
            {
                // 单据列表Table
                List<DynamicObject> billData = new List<DynamicObject>();
                billData = ReserveLinkServiceHelper.GetBillInfoWithMrpMapBill(this.Context, item.Key.FormID, item.Select(c => c.BillInfo).ToList(), item.Key.IsDemand, item.Key.DstControlEntity);

                // Each group's result is matched back to its own bills, so rows returned for one
                // group never fill another group's keys.
                this.WriteToBillDataCache(item.Select(c => c).ToList(), billData);
            }
        }

        /// <summary>
        /// 将单据信息写入缓存
        /// </summary>
        /// <param name="items">单据信息</param>
        /// <param name="billData">单据数据</param>
        private void WriteToBillDataCache(List<ReserveQueryBillInfo> items, List<DynamicObject> billData)
        {
            DynamicObject matchedData = null;
            // With no rows returned nothing is cached, so these keys are queried again the next
            // time they are needed.
            if (ObjectUtils.IsNullOrEmpty(billData))
            {
                return;
            }

            // 遍历需要查询的容器，避免误含
            foreach (ReserveQueryBillInfo item in items)
            {
                string key = item.GetKey();
                if (item.IsDemand)
                {
                    // Rows are matched on trimmed RelationInterId and RelationEntryId; the first
                    // match is used if several rows share the same ids.
                    matchedData = billData.Where(p => p.GetDynamicObjectItemValue<string>("RelationInterId", "").Trim() == item.BillInfo.InterID && p.GetDynamicObjectItemValue<string>("RelationEntryId", "").Trim() == item.BillInfo.EntryID).FirstOrDefault();
                }
                else
                {
                    matchedData = billData.Where(p => p.GetDynamicObjectItemValue<string>("RelationInterId", "").Trim() == item.BillInfo.InterID && p.GetDynamicObjectItemValue<string>("RelationEntryId", "").Trim() == item.BillInfo.EntryID).FirstOrDefault();
                }

                // A bill with no matching row is skipped, and the later bills in the same group
                // are still cached.
                if (ObjectUtils.IsNullOrEmpty(matchedData))
                {
                    continue;
                }

                // Writing by key replaces any earlier row for the same bill.
                this.billDataCache[key] = matchedData;
            }
        }

        /// <summary>
        /// 根据单据填充预留关系数据
        /// </summary>
        protected virtual void FillTraceData()
        {
            // Sets the current language to the user's locale before the message and names below
            // are loaded.
            CultureInfoUtils.SetCurrentLanguage(this.Context, this.Context.UserLocale.LCID);
            int rowIndex = this.fillTraceData_RowIndex;
            List<ReserveQueryBillInfo> dataSourceBillInfos = this.fillTraceData_BillInfo;
            // Reset on every trace. It stays 0 when no sale plan area exists, and OrderByPlanArea
            // then puts no rows first.
            this.salePlanAreaId = 0;
            DynamicObject salePlanAreaObject = PlanAreaServiceHelper.LoadSalePlanArea(this.Context);
            if (salePlanAreaObject != null)
            {
                salePlanAreaId = Convert.ToInt64(salePlanAreaObject["Id"]);
            }

            List<ReserveQueryBillInfo> billInfos = new List<ReserveQueryBillInfo>();
            // A negative row index means trace the stored bill list; with no list there is nothing
            // to do and no message is shown.
            if (rowIndex < 0)
            {
                if (dataSourceBillInfos == null)
                {
                    return;
                }

                billInfos = dataSourceBillInfos;
            }
            else
            {
                // 只追踪一行
                billInfos.Add(
                    new ReserveQueryBillInfo(
                        MFGBillUtil.GetValue<string>(this.Model, "FBillFormId", rowIndex, "FEntityOrder", null),
                        MFGBillUtil.GetValue<string>(this.Model, "FBillInterId", rowIndex, "FEntityOrder", null),
                        MFGBillUtil.GetValue<string>(this.Model, "FBillEntryId", rowIndex, "FEntityOrder", null),
                        false,
                        MFGBillUtil.GetValue<string>(this.Model, "FDstControlEntity", rowIndex, "FEntityOrder", null)));
            }

            List<DynamicObject> gantData = new List<DynamicObject>();
            bool belongSuply = false;
            Dictionary<long, DynamicObject> llb = new Dictionary<long, DynamicObject>();
            // Lowest BOM codes for all materials are loaded once per trace and keyed by material
            // id for ChangeGantDataSeq.
            llb = ((DynamicObjectCollection)BomCheckServiceHelper.GetLowBomCode(this.Context, null, false).FuncResult).ToDictionary(t => t.GetDynamicObjectItemValue<long>("MaterialId", 0));

            // 遍历需要收集信息的单据
            foreach (ReserveQueryBillInfo item in billInfos)
            {
                // Sets the shared link list that the searches below read; CreateToEntryData may
                // switch it briefly and restores it.
                this.currentReserveLinkInfo = this.GetReserveLinkByBillInfo(item.BillInfo);
                // Bills without links add no rows; the message at 886 appears only if no bill had
                // any links.
                if (ObjectUtils.IsNullOrEmpty(this.currentReserveLinkInfo) || this.currentReserveLinkInfo.Count < 1)
                {
                    continue;
                }

                belongSuply = true;

                // 需求的单据源
                List<ReserveQueryBillInfo> childBillInfo = new List<ReserveQueryBillInfo>();
                // Collects every bill the links touch: demands other than "STK_Inventory", parents
                // and sources of the four order forms as supply, supply entries, and other sources
                // as demand. It then loads them all in one batch so the tree builders mostly read
                // the cache.
                var childDemandBillInfo = this.currentReserveLinkInfo.Where(p => !string.IsNullOrWhiteSpace(p.DemandFormID_Id) && p.DemandFormID_Id != "STK_Inventory").Select(p => new ReserveQueryBillInfo(p.DemandFormID_Id, p.DemandInterID, p.DemandEntryID, true)).ToList();

                // 父项是生产类单据，需要显示父项信息
                var childDemandBillInfoByReLink = this.currentReserveLinkInfo.Where(p => !string.IsNullOrWhiteSpace(p.ParentFormID_Id) && (p.ParentFormID_Id == "PLN_PLANORDER" || p.ParentFormID_Id == "PRD_MO" || p.ParentFormID_Id == "SUB_SUBREQORDER" || p.ParentFormID_Id == "PLN_REQUIREMENTORDER")).Select(p => new ReserveQueryBillInfo(p.ParentFormID_Id, p.ParentInterID, p.ParentEntryID, false)).ToList();

                // 供应的单据源
                var childDemandBillInfoByReLink2 = this.currentReserveLinkInfo.SelectMany(p => p.EntityList, (p, c) => new { p = p, c = c }).Where(a => !string.IsNullOrWhiteSpace(a.c.SupplyFormID_Id)).Select(a => new ReserveQueryBillInfo(a.c.SupplyFormID_Id, a.c.SupplyInterID, a.c.SupplyEntryID, false, a.c.SupplyEntityKey)).ToList();

                var childSuppllyBillInfoByReLink = this.currentReserveLinkInfo.Where(p => !string.IsNullOrWhiteSpace(p.SrcFormID_Id) && (p.SrcFormID_Id == "PLN_PLANORDER" || p.SrcFormID_Id == "PRD_MO" || p.SrcFormID_Id == "SUB_SUBREQORDER" || p.SrcFormID_Id == "PLN_REQUIREMENTORDER")).Select(p => new ReserveQueryBillInfo(p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID, false)).ToList();
                var childSuppllyBillInfoByReLink2 = this.currentReserveLinkInfo.Where(p => !string.IsNullOrWhiteSpace(p.SrcFormID_Id) && p.SrcFormID_Id != "PLN_PLANORDER" && p.SrcFormID_Id != "PRD_MO" && p.SrcFormID_Id != "SUB_SUBREQORDER" && p.SrcFormID_Id != "PLN_REQUIREMENTORDER").Select(p => new ReserveQueryBillInfo(p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID, true)).ToList();
                childBillInfo.AddRange(childDemandBillInfo);
                childBillInfo.AddRange(childDemandBillInfoByReLink);
                childBillInfo.AddRange(childDemandBillInfoByReLink2);
                childBillInfo.AddRange(childSuppllyBillInfoByReLink);
                childBillInfo.AddRange(childSuppllyBillInfoByReLink2);
                childBillInfo = childBillInfo.Distinct(new ReserveQueryBillInfoCompare()).ToList();

                this.GetBillInfoByMrpMapInfo(childBillInfo);

                // 需求数据放前面，供应数据放后面, 来源数据列表的顺序反过来
                List<DynamicObject> demandDataList = new List<DynamicObject>();

                // 创建源供方数据行
                List<DynamicObject> gantFromData = this.CreateFromEntryData(item);

                // Source rows are reversed so the deepest source comes first. A list holding only
                // the start row is not added, and neither is the forward list at 873.
                if (gantFromData.Count > 1)
                {
                    for (int i = gantFromData.Count - 1; i >= 0; i--)
                    {
                        demandDataList.Add(gantFromData[i]);
                    }
                }

                // 创建目标供方数据行
                List<DynamicObject> gantToData = this.CreateToEntryData(item);
                if (gantToData.Count > 1)
                {
                    demandDataList.AddRange(gantToData);
                }

                // 订单关系产生的追溯，需要改物料BOM的底层码顺序。
                var changDemandDataList = this.ChangeGantDataSeq(demandDataList, llb);
                this.GerenrateGantAssignmentsField(changDemandDataList);
                gantData.AddRange(changDemandDataList);
            }

            if (!belongSuply)
            {
                this.View.ShowMessage(ResManager.LoadKDString("没有产生与此单据相关的预留关系！", "015098000002946", SubSystemType.MFG));
                return;
            }

            // Merging runs across all bills, so a bill reached from two traced bills becomes one
            // row.
            this.MergeData(gantData);
            // Only a trace of several bills is sorted again across all rows; a single bill keeps
            // the order set by ChangeGantDataSeq.
            if (billInfos.Count > 1)
            {
                gantData = gantData.OrderBy(i => i["LowestBomCode"]).ThenBy(j => j["MaterialIdG_Id"]).ToList();
                gantData = this.OrderByPlanArea(gantData);
            }

            EntryEntity gantEntity = this.Model.BillBusinessInfo.GetEntryEntity("FGanttChart");
            DynamicObjectCollection dynamicEntityCollection = this.Model.GetEntityDataObject(gantEntity);
            DateTime latestTime = DateTime.MinValue;
            DateTime earliestTime = DateTime.MaxValue;
            if (!ListUtils.IsEmpty(gantData))
            {
                // Reference fields are loaded first so BillFormIdG has the form name used in
                // TaskName below.
                DBServiceHelper.LoadReferenceObject(this.View.Context, gantData.ToArray(), gantEntity.DynamicObjectType, false);
                foreach (var item in gantData)
                {
                    // "BD_SAFESTOCKBILL" rows do not widen the chart's time range.
                    if (!((GanttEntity)item).BillFormIdG.Id.Equals("BD_SAFESTOCKBILL"))
                    {
                        latestTime = ((GanttEntity)item).Finish.Value > latestTime ? ((GanttEntity)item).Finish.Value : latestTime;
                        earliestTime = ((GanttEntity)item).Start.Value < earliestTime ? ((GanttEntity)item).Start.Value : earliestTime;
                    }

                    ((GanttEntity)item).TaskName = ((NameView)((GanttEntity)item).BillFormIdG).Name.ToString() +
                            ": " + ((GanttEntity)item).BillNoG +
                            (ObjectUtils.IsNullOrEmptyOrWhiteSpace(((GanttEntity)item).BillSeqG) || ((GanttEntity)item).BillSeqG == "0" ? string.Empty : " / " + ((GanttEntity)item).BillSeqG);
                }
            }

            // The range is set only when both bounds were found and neither lies within two days
            // of the DateTime limits, so the two-day margins below cannot overflow.
            if (latestTime != DateTime.MinValue && earliestTime != DateTime.MaxValue
                && earliestTime > DateTime.MinValue.AddDays(2) && latestTime < DateTime.MaxValue.AddDays(-2))
            {
                EntryGanttGrid gantGrid = this.View.GetControl<EntryGanttGrid>("FGanttChart");
                // The page width is the span in days plus two days on each side, with a minimum of
                // 30. A range from day 0 to day 10 gives 14, which is raised to 30, while a 45-day
                // range gives 49.
                int totalPage = (latestTime.AddDays(2) - earliestTime.AddDays(-2)).Days;
                KDScaleType secondType = KDScaleType.EnumPageDay;
                totalPage = totalPage < 30 ? 30 : totalPage;
                KDGanttChartParameter para = new KDGanttChartParameter
                {
                    FirstScaleType = KDScaleType.EnumPageWeek,
                    SecondScaleType = secondType,
                    StartTime = earliestTime.AddDays(-2),
                    EndTime = latestTime.AddDays(2),
                    IsCurrentTimeLineVisible = true,
                    NumPerPage = totalPage
                };
                gantGrid.SetParameter(para);
            }

            // The chart rows are replaced, the first row is made current, and the shared link list
            // is dropped until the next trace.
            dynamicEntityCollection.Clear();
            foreach (DynamicObject item in gantData)
            {
                dynamicEntityCollection.Add(item);
            }

            this.View.Model.SetEntryCurrentRowIndex("FGanttChart", 0);
            this.View.UpdateView("FGanttChart");
            this.currentReserveLinkInfo = null;
        }

        /// <summary>
        /// 获取指定单据相关的预留关系
        /// </summary>
        /// <param name="billInfo">指定的单据信息</param>
        /// <returns>相关的预留关系</returns>
        protected List<ReserveLinkView> GetReserveLinkByBillInfo(OriBillInfo billInfo)
        {
            // Link trees are cached per bill key for as long as the caches are kept; an empty
            // result is queried again next time.
            string key = billInfo.GetPkKey();
            List<ReserveLinkView> linkView = null;
            this.traceReserveLinkCacheDataByBillInfo.TryGetValue(key, out linkView);
            if (ListUtils.IsEmpty(linkView))
            {
                linkView = new List<ReserveLinkView>();
                IOperationResult reserveLinkByBillInfoResult = ReserveLinkServiceHelper.GetReserveLinkTree(this.View.Context, new List<OriBillInfo>() { billInfo });
                linkView = (List<ReserveLinkView>)reserveLinkByBillInfoResult.FuncResult;
                // A link without a demand bill takes its source bill as the demand, so
                // demand-based searches and source-side rows see the source instead of an empty
                // bill.
                foreach (ReserveLinkView item in linkView)
                {
                    if (string.IsNullOrWhiteSpace(item.DemandInterID))
                    {
                        item.DemandFormID_Id = item.SrcFormID_Id;
                        item.DemandInterID = item.SrcInterID;
                        item.DemandEntryID = item.SrcEntryID;
                        item.DemandBillNO = item.SrcBillNo;
                    }
                }

                this.traceReserveLinkCacheDataByBillInfo[key] = linkView;
            }

            return linkView;
        }

        /// <summary>
        /// 生成前端Gant当前供应行对应的供应来源数据
        /// 起始行
        /// </summary>
        /// <param name="billInfo">BillInfo</param>
        /// <returns>DynamicObject</returns>
        protected List<DynamicObject> CreateFromEntryData(ReserveQueryBillInfo billInfo)
        {
            List<DynamicObject> allFromData = new List<DynamicObject>();
            bool isReturnTypeBill = false;
            ReserveQueryBillInfo replaceReserveQueryBillInfo = new ReserveQueryBillInfo();

            // 如果初始的单据为工单生单的特定的条件，则使用生单的工单。
            if (this.ppbomFormId.Values.Contains(billInfo.BillInfo.FormID) && billInfo.BillInfo.EntryID != ""
                 && !this.IsReturnType(billInfo.BillInfo.FormID, billInfo, ref replaceReserveQueryBillInfo))
            {
                GanttEntity bomGantEntity = this.CreateGantEntryRow(
                    billInfo.BillInfo,
                    string.Empty,
                    SequentialGuid.NewGuid().ToString(),
                    false);
                this.FillGantEntryProperty(billInfo, bomGantEntity, true);
                allFromData.Add(bomGantEntity.DataEntity);
                billInfo = replaceReserveQueryBillInfo;
            }
            else if (this.ppbomFormId.Values.Contains(billInfo.BillInfo.FormID) && billInfo.BillInfo.EntryID != ""
                 && this.IsReturnType(billInfo.BillInfo.FormID, billInfo, ref replaceReserveQueryBillInfo))
            {
                // 如果当前的单据是一个退料的单据，则可以确定当前此单据的源头为工单，不会为非工单的追溯单据
                isReturnTypeBill = true;
            }

            // IsTraceDown false marks rows on the source side; GerenrateGantAssignmentsField uses
            // this flag to decide which row gets the predecessor.
            GanttEntity currentDataRow = this.CreateGantEntryRow(
                 billInfo.BillInfo,
                 string.Empty,
                 SequentialGuid.NewGuid().ToString(),
                 false);

            // 第一步：先创建起始行
            var demandLinks = this.SearchDemandLink(billInfo);
            if (ObjectUtils.IsNullOrEmpty(demandLinks) || demandLinks.Count < 1)
            {
                // 生成根节点数据
                bool isRootRow = !this.ppbomFormId.Keys.Contains(billInfo.BillInfo.FormID);
                if (isReturnTypeBill)
                {
                    isRootRow = false;
                }

                this.FillGantEntryProperty(billInfo, currentDataRow, isRootRow, true);
                allFromData.Add(currentDataRow.DataEntity);
            }
            else
            {
                // 生成根节点数据
                this.FillGantEntryProperty(billInfo, currentDataRow, false, true);
                allFromData.Add(currentDataRow.DataEntity);

                // 第二步：生成往下追溯的分叉
                this.CreateFromTree(demandLinks, billInfo.BillInfo, null, currentDataRow, ref allFromData);
            }

            return allFromData;
        }

        /// <summary>
        /// 生成前端Gant当前供应行对应的需求去向数据
        /// 起始行
        /// </summary>
        /// <param name="billInfo">BillInfo</param>
        /// <returns>DynamicObject</returns>
        protected List<DynamicObject> CreateToEntryData(ReserveQueryBillInfo billInfo)
        {
            List<DynamicObject> allToData = new List<DynamicObject>();

            // 缓存初始的预留关系
            List<ReserveLinkView> tempReserveLinkView = new List<ReserveLinkView>();
            // A copy of the current links is restored at the end, because the purchase order
            // branch replaces the shared list while it traces.
            tempReserveLinkView.AddRange(this.currentReserveLinkInfo);

            // 起始行为采购订单时，先插入采购订单行，再转为委外订单继续追溯
            if (billInfo.BillInfo.FormID == "PUR_PurchaseOrder")
            {
                // 需要特殊处理下，建立采购订单与委外订单
                DynamicObjectCollection subPurOrderCollection = ReserveLinkServiceHelper.GetSubconByPurOrder(this.Context, billInfo.BillInfo);
                if (subPurOrderCollection != null && subPurOrderCollection.Count > 0)
                {
                    var subPurOrder = subPurOrderCollection.Select(c => new ReserveQueryBillInfo(Convert.ToString(c["FSRCFORMID"]), Convert.ToString(c["FSRCINTERID"]), Convert.ToString(c["FSRCENTRYID"]))).FirstOrDefault();
                    GanttEntity subPurOrderEntity = this.CreateGantEntryRow(
                          billInfo.BillInfo,
                          string.Empty,
                          SequentialGuid.NewGuid().ToString(),
                          true);
                    this.FillGantEntryProperty(billInfo, subPurOrderEntity, false, true);

                    // 将采购订单转换为委外订单，顺延分叉
                    allToData.Add(subPurOrderEntity.DataEntity);
                    billInfo = subPurOrder;

                    // 存起原来采购订单的关系
                    tempReserveLinkView = this.currentReserveLinkInfo;

                    // 获取当前单据的预留关系
                    this.currentReserveLinkInfo = this.GetReserveLinkByBillInfo(billInfo.BillInfo);
                }
            }

            // 第一步：生成起始行
            GanttEntity currentDataRow = this.CreateGantEntryRow(
                 billInfo.BillInfo,
                 string.Empty,
                 SequentialGuid.NewGuid().ToString(),
                 true);

            // 第二步：生成往下追溯的分叉
            var supplyLinks = this.SearchSupplyLink(billInfo);
            if (ObjectUtils.IsNullOrEmpty(supplyLinks) || supplyLinks.Count < 1)
            {
                // With no supply links the start bill is read as supply. With links it is read as
                // supply only for ppbomFormId keys and "STK_Inventory", and as demand otherwise.
                this.FillGantEntryProperty(billInfo, currentDataRow, false, true);
                allToData.Add(currentDataRow.DataEntity);
            }
            else
            {
                // 生成根节点数据
                if (this.ppbomFormId.Keys.Contains(billInfo.BillInfo.FormID) || billInfo.BillInfo.FormID == "STK_Inventory")
                {
                    this.FillGantEntryProperty(billInfo, currentDataRow, false, true);
                }
                else
                {
                    this.FillGantEntryProperty(billInfo, currentDataRow, true, true);
                }

                allToData.Add(currentDataRow.DataEntity);

                // 生成往下追溯的分叉
                this.CreateToTree(supplyLinks, billInfo, currentDataRow, ref allToData);
            }

            // 还原起初的关系
            this.currentReserveLinkInfo = tempReserveLinkView;
            return allToData;
        }

        /// <summary>
        /// 依次追溯源头数据
        /// </summary>
        /// <param name="links">预留关系数据</param>
        /// <param name="supplyBillInfo">供应方单据信息</param>
        /// <param name="srcDemand">源头BillInfo</param>
        /// <param name="parentRow">父行号</param>
        /// <param name="allFromData">动态对象</param>
        /// <param name="maxLevel">功能辅助属性</param>
        private void CreateFromTree(List<ReserveLinkView> links, OriBillInfo supplyBillInfo, OriBillInfo srcDemand, GanttEntity parentRow, ref List<DynamicObject> allFromData, int maxLevel = 30)
        {
            // maxLevel starts at 30 and is decremented before the test, so at most 30 nested
            // levels run; a call that arrives with 0 returns at once.
            maxLevel--;
            if (maxLevel < 0)
            {
                return;
            }

            foreach (ReserveLinkView item in
                links)
            {
                bool belongSucc = true;
                OriBillInfo demandBillInfo = new OriBillInfo(item.DemandFormID_Id, item.DemandInterID, item.DemandEntryID);
                OriBillInfo srcDemandBillInfo = new OriBillInfo(item.SrcFormID_Id, item.SrcInterID, item.SrcEntryID);

                // A demand on a ppbomFormId value is shown as its parent bill and read as supply;
                // "STK_Inventory" demands are also read as supply.
                if (this.ppbomFormId.Values.Contains(item.DemandFormID_Id))
                {
                    belongSucc = false;
                    demandBillInfo = new OriBillInfo(item.ParentFormID_Id, item.ParentInterID, item.ParentEntryID);
                }

                if (item.DemandFormID_Id == "STK_Inventory")
                {
                    belongSucc = false;
                }

                GanttEntity supplyGantEntity = this.CreateGantEntryRow(
                     demandBillInfo,
                     parentRow.RowId,
                     SequentialGuid.NewGuid().ToString(),
                     false);
                this.FillGantEntryProperty(new ReserveQueryBillInfo(demandBillInfo, belongSucc), supplyGantEntity, belongSucc);
                // A row without both dates is not added, but its RowId still parents the next
                // level, so those children keep a parent id that never resolves.
                if (!ObjectUtils.IsNullOrEmpty(supplyGantEntity.Start) && !ObjectUtils.IsNullOrEmpty(supplyGantEntity.Finish))
                {
                    allFromData.Add(supplyGantEntity.DataEntity);
                }

                // Stock is an end point of the chain. Reaching it stops the recursion for this
                // link, while later links at this level are still traced.
                if (demandBillInfo.FormID == "STK_Inventory")
                {
                    continue;
                }

                // The next level uses links where this demand bill is a supply entry and the
                // source matches this link's source. The current link is removed so it is not
                // traced again under itself.
                var childLinks = this.SearchDemandLink(new ReserveQueryBillInfo(demandBillInfo, false), srcDemandBillInfo);
                if (!ListUtils.IsEmpty(childLinks))
                {
                    if (childLinks.Contains(item))
                    {
                        childLinks.Remove(item);
                    }
                }

                this.CreateFromTree(childLinks, demandBillInfo, srcDemandBillInfo, supplyGantEntity, ref allFromData, maxLevel);
            }
        }

        /// <summary>
        /// 依次追溯需求数据
        /// </summary>
        /// <param name="links">预留关系</param>
        /// <param name="parentBillInfo">ParentBillInfo</param>
        /// <param name="parentRow">父行号</param>
        /// <param name="allToData">动态对象</param>
        /// <param name="maxLevel">功能辅助属性</param>
        private void CreateToTree(IEnumerable<ReserveLinkView> links, ReserveQueryBillInfo parentBillInfo, GanttEntity parentRow, ref List<DynamicObject> allToData, int maxLevel = 30)
        {
            // Depth is limited the same way as in CreateFromTree: at most 30 levels.
            maxLevel--;
            if (maxLevel < 0)
            {
                return;
            }

            // Every supply row at this level hangs under the same parent row.
            GanttEntity upLinkRow = parentRow;
            foreach (ReserveLinkView item in links)
            {
                // The link's source bill is the demand that the supplies below serve; it is also
                // passed to the next search to keep the chain on one source.
                OriBillInfo demandInfo = new OriBillInfo(item.SrcFormID_Id, item.SrcInterID, item.SrcEntryID);
                demandInfo.BillNo = item.SrcBillNo;
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(demandInfo.FormID))
                {
                    // This only warms billDataCache for the source bill. "PRD_MO", "PLN_PLANORDER"
                    // and "SUB_SUBREQORDER" are loaded as supply, and other forms as demand.
                    if (demandInfo.FormID == "PRD_MO" || demandInfo.FormID == "PLN_PLANORDER" || demandInfo.FormID == "SUB_SUBREQORDER")
                    {
                        this.GetBillDataFromCache(new ReserveQueryBillInfo(demandInfo, false));
                    }
                    else
                    {
                        this.GetBillDataFromCache(new ReserveQueryBillInfo(demandInfo, true));
                    }
                }

                var supplyEntityInfo = item.EntityList;
                foreach (ReserveLinkView.Entity subItem in supplyEntityInfo)
                {
                    ReserveQueryBillInfo supplyBillInfo = new ReserveQueryBillInfo(
                             subItem.SupplyFormID_Id,
                             subItem.SupplyInterID,
                             subItem.SupplyEntryID,
                             false,
                             subItem.SupplyEntityKey);
                    // Each supply entry becomes a forward row under the parent and is read as
                    // supply.
                    GanttEntity supplyGantEntity = this.CreateGantEntryRow(
                            supplyBillInfo.BillInfo,
                            upLinkRow.RowId,
                            SequentialGuid.NewGuid().ToString(),
                            true);

                    // 计算剩余需求量
                    decimal needSupplyQty = subItem.BaseSupplyQty;
                    this.FillGantEntryProperty(supplyBillInfo, supplyGantEntity, false);
                    allToData.Add(supplyGantEntity.DataEntity);

                    // 如果当前处理的单据是库存，则不继续向下查找
                    if (parentBillInfo.BillInfo.FormID == "STK_Inventory")
                    {
                        continue;
                    }

                    // 如果没找到来源数据，要么是没供应，要么是需求没完全供应
                    var childLinks = this.SearchSupplyLink(supplyBillInfo, demandInfo);
                    if (!ListUtils.IsEmpty(childLinks) && childLinks.Count > 0)
                    {
                        this.CreateToTree(childLinks, supplyBillInfo, supplyGantEntity, ref allToData, maxLevel);
                    }
                    else if (needSupplyQty == 0)
                    {
                        allToData.Remove(supplyGantEntity.DataEntity);
                    }
                }
            }
        }

        /// <summary>
        /// 创建明细行数据
        /// </summary>
        /// <param name="billInfo">单据信息</param>
        /// <param name="parentRowId">父级Id</param>
        /// <param name="rowId">Id</param>
        /// <param name="isTraceDown">是否依次下查</param>
        /// <returns>GanttEntity</returns>
        private GanttEntity CreateGantEntryRow(OriBillInfo billInfo, string parentRowId, string rowId, bool isTraceDown)
        {
            // Rows carry only bill ids and their tree position at first; FillGantEntryProperty
            // adds the data, and GerenrateGantAssignmentsField later turns ParentRowId into
            // predecessors.
            Entity gantEntity = this.View.BillBusinessInfo.GetEntity("FGanttChart");
            return new GanttEntity(new DynamicObject(gantEntity.DynamicObjectType))
            {
                BillFormIdG_Id = billInfo.FormID,
                BillInterIdG = billInfo.InterID,
                BillEntryIdG = billInfo.EntryID,
                ParentRowId = parentRowId,
                RowId = rowId,
                IsTraceDown = isTraceDown,
                IsMileStone = false
            };
        }

        /// <summary>
        /// 寻找需求预留关系
        /// </summary>
        /// <param name="supplyBillInfo">供应方单据信息</param>
        /// <param name="srcDemandInfo">最早的需求方源头信息</param>
        /// <returns>ReserveLinkView 预留关系</returns>
        private List<ReserveLinkView> SearchDemandLink(ReserveQueryBillInfo supplyBillInfo, OriBillInfo srcDemandInfo = null)
        {
            List<ReserveLinkView> reserveView = new List<ReserveLinkView>();
            // Without a source, every link with a supply entry equal to the given bill is
            // returned. The form id is compared trimmed first, and then the full key with the
            // caller's direction.
            if (srcDemandInfo == null)
            {
                // 源头需求是当前需求方并且供方单据信息也相同（分次供应）
                reserveView = this.currentReserveLinkInfo.SelectMany(p => p.EntityList, (p, c) => new { p = p, c = c }).Where(
                    a => a.c.SupplyFormID_Id.Trim() == supplyBillInfo.BillInfo.FormID && new ReserveQueryBillInfo(a.c.SupplyFormID_Id, a.c.SupplyInterID, a.c.SupplyEntryID, supplyBillInfo.IsDemand, a.c.SupplyEntityKey).Equals(supplyBillInfo)).Select(a => a.p)
                    .ToList();
            }
            else
            {
                // 要有对应的需求源头信息
                reserveView = this.currentReserveLinkInfo.SelectMany(p => p.EntityList, (p, c) => new { p = p, c = c }).Where(
                   a => new OriBillInfo(a.p.SrcFormID_Id, a.p.SrcInterID, a.p.SrcEntryID).Equals(srcDemandInfo) && new ReserveQueryBillInfo(a.c.SupplyFormID_Id, a.c.SupplyInterID, a.c.SupplyEntryID, supplyBillInfo.IsDemand, a.c.SupplyEntityKey).Equals(supplyBillInfo)).Select(a => a.p).ToList();
            }

            return reserveView;
        }

        /// <summary>
        /// 寻找供应预留关系列表
        /// </summary>
        /// <param name="demandBillInfo">需求方单据信息</param>
        /// <param name="srcDemandInfo">源需求方</param>
        /// <returns>预留关系的视图数据</returns>
        private List<ReserveLinkView> SearchSupplyLink(ReserveQueryBillInfo demandBillInfo, OriBillInfo srcDemandInfo = null)
        {
            List<ReserveLinkView> reserveView = new List<ReserveLinkView>();
            if (srcDemandInfo == null)
            {
                // 单据若是工单，则会存在特殊情况，设计初衷是依次追溯，
                // 即先找父项的需求，遍历一圈，然后找父项的父项的需求，再遍历一圈。当父项为工单时下查时突兀的。
                if (this.ppbomFormId.Keys.Contains(demandBillInfo.BillInfo.FormID))
                {
                    if (demandBillInfo.BillInfo.FormID != "PLN_PLANORDER" || demandBillInfo.BillInfo.EntryID == "")
                    {
                        reserveView = this.currentReserveLinkInfo.Where(p => p.ParentFormID_Id.Trim() == demandBillInfo.BillInfo.FormID
                        && p.ParentInterID.Trim() == demandBillInfo.BillInfo.InterID && p.ParentEntryID.Trim() == demandBillInfo.BillInfo.EntryID).ToList();
                    }
                    else
                    {
                        reserveView = this.currentReserveLinkInfo.Where(p => p.DemandFormID_Id == demandBillInfo.BillInfo.FormID && p.DemandInterID == demandBillInfo.BillInfo.InterID && p.DemandEntryID == demandBillInfo.BillInfo.EntryID).ToList();
                    }
                }
                else
                {
                    reserveView = this.currentReserveLinkInfo.Where(p => p.DemandFormID_Id == demandBillInfo.BillInfo.FormID && p.DemandInterID == demandBillInfo.BillInfo.InterID && p.DemandEntryID == demandBillInfo.BillInfo.EntryID).ToList();
                }
            }
            else
            {
                // 相关方的增减
                if (this.ppbomFormId.Keys.Contains(demandBillInfo.BillInfo.FormID))
                {
                    // The same rules apply as without a source, with the added condition that the
                    // link's source equals srcDemandInfo.
                    if (demandBillInfo.BillInfo.FormID != "PLN_PLANORDER" || demandBillInfo.BillInfo.EntryID == "")
                    {
                        reserveView = this.currentReserveLinkInfo.Where(p => new OriBillInfo(p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID).Equals(srcDemandInfo) && p.ParentFormID_Id.Trim() == demandBillInfo.BillInfo.FormID && p.ParentInterID.Trim() == demandBillInfo.BillInfo.InterID && p.ParentEntryID.Trim() == demandBillInfo.BillInfo.EntryID).ToList();
                    }
                    else
                    {
                        reserveView = this.currentReserveLinkInfo.Where(p => new OriBillInfo(p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID).Equals(srcDemandInfo) && p.DemandFormID_Id == demandBillInfo.BillInfo.FormID && p.DemandInterID == demandBillInfo.BillInfo.InterID && p.DemandEntryID == demandBillInfo.BillInfo.EntryID).ToList();
                    }
                }
                else
                {
                    reserveView = this.currentReserveLinkInfo.Where(p => new OriBillInfo(p.SrcFormID_Id, p.SrcInterID, p.SrcEntryID).Equals(srcDemandInfo) && p.DemandFormID_Id == demandBillInfo.BillInfo.FormID && p.DemandInterID == demandBillInfo.BillInfo.InterID && p.DemandEntryID == demandBillInfo.BillInfo.EntryID).ToList();
                }
            }

            return reserveView;
        }

        /// <summary>
        /// 填充明细
        /// </summary>
        /// <param name="billInfo">BillInfo</param>
        /// <param name="row">动态对象</param>
        /// <param name="isDemand">是否需求</param>
        /// <param name="isRootRow">是否根行</param>
        protected void FillGantEntryProperty(ReserveQueryBillInfo billInfo, GanttEntity row, bool isDemand, bool isRootRow = false)
        {
            // 按照当前方向取数
            billInfo.IsDemand = isDemand;
            // With no cached or loadable data the row keeps only its ids; Start and Finish stay
            // unset, and CreateFromTree then leaves the row out.
            var billDataObject = this.GetBillDataFromCache(billInfo);
            if (billDataObject == null)
            {
                return;
            }

            // Both directions read the same fields. The bar runs from the start of the
            // PlanStartDate day to the end of the PlanFinishDate day.
            if (isDemand)
            {
                row.BillNoG = billDataObject.GetDynamicObjectItemValue<string>("RelationBillNo", "");
                row.MaterialIdG_Id = billDataObject.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
                row.BillSeqG = Convert.ToString(billDataObject.GetDynamicObjectItemValue<long>("RelationEntrySeq", 0));
                row.Start = billDataObject.GetDynamicObjectItemValue<DateTime>("PlanStartDate", default(DateTime)).BeginDateTimeOfDay();
                row.Finish = billDataObject.GetDynamicObjectItemValue<DateTime>("PlanFinishDate", default(DateTime)).EndDateTimeOfDay();
                row.SDate = billDataObject.GetDynamicObjectItemValue<DateTime>("PlanStartDate", default(DateTime)).ToShortDateString();
                row.EDate = billDataObject.GetDynamicObjectItemValue<DateTime>("PlanFinishDate", default(DateTime)).ToShortDateString();
                row.OrgId_Id = billDataObject.GetDynamicObjectItemValue<long>("OrgId_Id", 0);
                row.UnitIdG_Id = billDataObject.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
                row.QtyG = billDataObject.GetDynamicObjectItemValue<decimal>("BaseQty", 0);
            }
            else
            {
                row.BillNoG = billDataObject.GetDynamicObjectItemValue<string>("RelationBillNo", "");
                row.MaterialIdG_Id = billDataObject.GetDynamicObjectItemValue<long>("MaterialId_Id", 0);
                row.BillSeqG = Convert.ToString(billDataObject.GetDynamicObjectItemValue<long>("RelationEntrySeq", 0));
                row.Start = billDataObject.GetDynamicObjectItemValue<DateTime>("PlanStartDate", default(DateTime)).BeginDateTimeOfDay();
                row.Finish = billDataObject.GetDynamicObjectItemValue<DateTime>("PlanFinishDate", default(DateTime)).EndDateTimeOfDay();
                row.SDate = billDataObject.GetDynamicObjectItemValue<DateTime>("PlanStartDate", default(DateTime)).ToShortDateString();
                row.EDate = billDataObject.GetDynamicObjectItemValue<DateTime>("PlanFinishDate", default(DateTime)).ToShortDateString();
                row.OrgId_Id = billDataObject.GetDynamicObjectItemValue<long>("OrgId_Id", 0);
                row.UnitIdG_Id = billDataObject.GetDynamicObjectItemValue<long>("BaseUnitID_Id", 0);
                row.QtyG = billDataObject.GetDynamicObjectItemValue<decimal>("BaseQty", 0);
            }

            // "STK_Inventory" rows span the whole current system day.
            if (row.BillFormIdG_Id == "STK_Inventory")
            {
                DateTime start = MFGServiceHelper.GetSysDate(this.Context).BeginDateTimeOfDay();
                DateTime finish = MFGServiceHelper.GetSysDate(this.Context).EndDateTimeOfDay();
                row.Start = start;
                row.Finish = finish;
                row.SDate = start.ToShortDateString();
                row.EDate = finish.ToShortDateString();
            }

            // A bar whose start and finish are equal is widened to cover its whole finish day.
            if (row.Start == row.Finish)
            {
                row.Start = row.Finish.Value.BeginDateTimeOfDay();
                row.Finish = row.Finish.Value.EndDateTimeOfDay();
            }

            // Other bills take the plan area from the first MaterialPlan row of their material,
            // loaded on each call. "SAL_SaleOrder" and "PLN_FORECAST" always take the sale plan
            // area.
            if (row.PlanAreaG_Id == 0 && row.BillFormIdG_Id != "SAL_SaleOrder" && row.BillFormIdG_Id != "PLN_FORECAST")
            {
                DynamicObject materialDataObject = BusinessDataServiceHelper.Load(this.View.Context, new object[] { row.MaterialIdG_Id }, this.MaterialMeta.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                if (materialDataObject != null)
                {
                    row.PlanAreaG_Id = Convert.ToInt64(((DynamicObjectCollection)materialDataObject["MaterialPlan"]).ElementAt(0)["PlanWorkshop_Id"]);
                }
            }

            if (row.BillFormIdG_Id == "SAL_SaleOrder" || row.BillFormIdG_Id == "PLN_FORECAST")
            {
                row.PlanAreaG_Id = this.salePlanAreaId;
            }

            // An interim name of form id, bill number, sequence and material id joined by "-",
            // such as PRD_MO-X-1-42. FillTraceData replaces it after loading reference fields.
            row.TaskName = string.Format("{0}-{1}-{2}-{3}", row.BillFormIdG_Id, row.BillNoG, row.BillSeqG, Convert.ToString(row.MaterialIdG_Id));
        }

        /// <summary>
        /// 控件行号对应的单据对象
        /// </summary>
        /// <param name="billInfo">BillInfo</param>
        /// <returns>DynamicObject</returns>
        protected DynamicObject GetBillDataFromCache(ReserveQueryBillInfo billInfo)
        {
            DynamicObject matchedData = null;
            this.billDataCache.TryGetValue(billInfo.GetKey(), out matchedData);
            // On a miss, only this bill is loaded and the cache is read again; the result is still
            // null if the service returns no matching row.
            if (matchedData == null)
            {
                this.GetBillInfoByMrpMapInfo(new List<ReserveQueryBillInfo>() { billInfo });
                this.billDataCache.TryGetValue(billInfo.GetKey(), out matchedData);
            }

            return matchedData;
        }

        /// <summary>
        /// 根据底层码顺序重新排乱数据
        /// </summary>
        /// <param name="gantData">甘特图数据</param>
        /// <param name="llb">物料底层码顺序</param>
        /// <returns>底层码排列数据表</returns>
        private List<DynamicObject> ChangeGantDataSeq(List<DynamicObject> gantData, Dictionary<long, DynamicObject> llb)
        {
            foreach (var item in gantData)
            {
                DynamicObject dynamicObject = null;
                // Materials missing from the BOM code table keep whatever LowestBomCode the row
                // already holds.
                llb.TryGetValue(item.GetDynamicObjectItemValue<long>("MaterialIdG_Id", 0), out dynamicObject);
                if (dynamicObject != null)
                {
                    item["LowestBomCode"] = dynamicObject.GetDynamicObjectItemValue<long>("LowestBomCode", 0);
                }
            }

            // Rows are ordered by lowest BOM code and then material id, and plan area grouping is
            // applied on top of that order.
            gantData = gantData.OrderBy(i => i["LowestBomCode"]).ThenBy(j => j["MaterialIdG_Id"]).ToList();

            List<DynamicObject> ganData = this.OrderByPlanArea(gantData);

            // 重新设置Id和SeqNo字段
            int seqNo = 1;
            // Id and SeqNo are renumbered from 1 in the final order, so three rows become 1, 2 and
            // 3.
            foreach (var item in ganData)
            {
                var gantItem = (GanttEntity)item;
                ((IdView)gantItem).Id = seqNo;
                gantItem.SeqNo = seqNo;
                seqNo++;
            }

            return ganData;
        }

        /// <summary>
        /// 根据计划区域重新排序
        /// </summary>
        /// <param name="gantData">甘特图数据</param>
        /// <returns>重新排序后的数据</returns>
        private List<DynamicObject> OrderByPlanArea(List<DynamicObject> gantData)
        {
            List<long> planAreaList = new List<long>();
            List<DynamicObject> gantReSortData = new List<DynamicObject>();
            // Rows in the sale plan area come first when that area is non-zero. The area is marked
            // as done, so its rows are not added again later.
            var gantSalePlanAreaData = gantData.Where(c => this.salePlanAreaId != 0 && ((GanttEntity)c).PlanAreaG_Id == this.salePlanAreaId);
            planAreaList.Add(this.salePlanAreaId);
            gantReSortData.AddRange(gantSalePlanAreaData.ToList());
            for (int i = 0; i < gantData.Count; i++)
            {
                // Rows without a plan area stay in place relative to the groups.
                if (((GanttEntity)gantData[i]).PlanAreaG_Id == 0)
                {
                    gantReSortData.Add(gantData[i]);
                    continue;
                }

                // A group is emitted once, at the position of its last row. For areas 5, 0, 7, 5
                // with no sale area, the result is the 0 row, the 7 row and then both 5 rows.
                if (this.HasSamePaLater(gantData[i], gantData, i))
                {
                    continue;
                }

                if (planAreaList.Contains(((GanttEntity)gantData[i]).PlanAreaG_Id))
                {
                    continue;
                }

                var subGandData = gantData.Where(c => ((GanttEntity)c).PlanAreaG_Id == ((GanttEntity)gantData[i]).PlanAreaG_Id);
                planAreaList.Add(((GanttEntity)gantData[i]).PlanAreaG_Id);
                gantReSortData.AddRange(subGandData.ToList());
            }

            return gantReSortData;
        }

        /// <summary>
        /// 同计划区域是否存在后续行
        /// </summary>
        /// <param name="gantDataEntry">gantData数据行</param>
        /// <param name="gantData">gantData</param>
        /// <param name="seq">seq</param>
        /// <returns>bool</returns>
        private bool HasSamePaLater(DynamicObject gantDataEntry, List<DynamicObject> gantData, int seq)
        {
            // Scans only the rows after seq and returns true at the first row with the same plan
            // area.
            for (int i = seq + 1; i < gantData.Count; i++)
            {
                if (((GanttEntity)gantData[i]).PlanAreaG_Id == ((GanttEntity)gantDataEntry).PlanAreaG_Id)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 生成预留关系单据的依赖关系算法的依赖属性
        /// </summary>
        /// <param name="gantData">预留路径</param>
        private void GerenrateGantAssignmentsField(List<DynamicObject> gantData)
        {
            foreach (var item in gantData)
            {
                // For a source-side row, its parent's RowId is appended to its own Predecessors.
                // For a forward row, its own RowId is appended to the parent's Predecessors. In
                // both cases the row built from supply fields becomes the predecessor. ParentRowId
                // is cleared once resolved, and parents outside this list stay unresolved.
                if (!((GanttEntity)item).IsTraceDown && ((GanttEntity)item).ParentRowId != null && ((GanttEntity)item).ParentRowId != string.Empty)
                {
                    var presupposeData = gantData.Where(c => ((GanttEntity)c).RowId == ((GanttEntity)item).ParentRowId).Select(c => ((GanttEntity)c).RowId).FirstOrDefault();
                    if (presupposeData != null)
                    {
                        ((GanttEntity)item).Predecessors = !string.IsNullOrEmpty(((GanttEntity)item).Predecessors) ? ((GanttEntity)item).Predecessors + "," + string.Format("{0}", presupposeData) : string.Format("{0}", presupposeData);
                        ((GanttEntity)item).ParentRowId = null;
                    }
                }

                if (((GanttEntity)item).IsTraceDown && ((GanttEntity)item).ParentRowId != null && ((GanttEntity)item).ParentRowId != string.Empty)
                {
                    var intialyData = gantData.Where(c => ((GanttEntity)c).RowId == ((GanttEntity)item).ParentRowId).Select(c => (GanttEntity)c).FirstOrDefault();
                    if (intialyData != null)
                    {
                        intialyData.Predecessors = !string.IsNullOrEmpty(intialyData.Predecessors) ? intialyData.Predecessors + "," + string.Format("{0}", ((GanttEntity)item).RowId) : string.Format("{0}", ((GanttEntity)item).RowId);
                        ((GanttEntity)item).ParentRowId = null;
                    }
                }
            }
        }

        /// <summary>
        /// 合并追溯数据
        /// </summary>
        /// <param name="gantData">gantData</param>
        private void MergeData(List<DynamicObject> gantData)
        {
            // Rows for the same bill are grouped by form, internal id and entry id.
            var groupData1 = gantData.GroupBy(p => new { FormId = ((GanttEntity)p).BillFormIdG_Id, InterId = ((GanttEntity)p).BillInterIdG, EntryId = ((GanttEntity)p).BillEntryIdG });
            foreach (var item in groupData1)
            {
                // 存在两条
                if (item.ToList<DynamicObject>().Count() > 1)
                {
                    // The first row of a group survives and takes all members' predecessors joined
                    // with commas. The other rows are removed, and every reference to them in any
                    // Predecessors string is rewritten to the surviving RowId.
                    List<DynamicObject> itemData = item.ToList<DynamicObject>();
                    var mainId = ((GanttEntity)itemData.First()).RowId;
                    var list = itemData.Select(c => ((GanttEntity)c).RowId).ToList();
                    var other = itemData.Where(c => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(((GanttEntity)c).Predecessors)).Select(c => ((GanttEntity)c).Predecessors).ToList();
                    ((GanttEntity)itemData[0]).Predecessors = string.Join(",", other);
                    foreach (var rowId in list)
                    {
                        if (rowId != mainId)
                        {
                            // ToList forces the Select to run, which is what performs the
                            // replacement. Because RowIds are GUID strings, replacing the
                            // substring rewrites whole ids; for example, "B" becomes "A" wherever
                            // row B is referenced.
                            var update = gantData.Where(c => !ObjectUtils.IsNullOrEmptyOrWhiteSpace(((GanttEntity)c).Predecessors)).Select(c => ((GanttEntity)c).Predecessors = ((GanttEntity)c).Predecessors.Replace(rowId, mainId)).ToList();
                            gantData.RemoveAll(c => ((GanttEntity)c).RowId == rowId);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 处理直接显示的的方案
        /// </summary>
        /// <returns>Bool</returns>
        protected bool GetDirectInScheme()
        {
            // The id of the scheme set for direct entry; with none, OnLoad opens the filter
            // dialog.
            string directinSchemeId = UserParamterServiceHelper.GetNextEntrySchemeId(this.Context, "PLN_ReserveTraceBack");
            if (!ObjectUtils.IsNullOrEmpty(directinSchemeId))
            {
                FormMetadata metadata = MetaDataServiceHelper.GetFormMetaData(this.Context, "BOS_FilterScheme");
                FormMetadata filterMetadata = MetaDataServiceHelper.GetFormMetaData(this.Context, "PLN_ReserveTraceBackFilter");
                DynamicObject dynamicObjectItem = BusinessDataServiceHelper.Load(this.Context, new object[] { directinSchemeId }, metadata.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
                if (dynamicObjectItem != null)
                {
                    FilterScheme schemeDataObject = new FilterScheme(dynamicObjectItem);
                    // A scheme named "Default Scheme" or with empty content is not applied
                    // directly.
                    if (schemeDataObject.SchemeName.Equals("Default Scheme") || schemeDataObject.Scheme == null || schemeDataObject.Scheme.Equals(string.Empty))
                    {
                        return false;
                    }

                    // The scheme text is deserialized first, and then its custom filter is read
                    // against the filter form's business info with a fixed culture.
                    SchemeEntity schemaDetai = (SchemeEntity)new DcxmlSerializer(new PreInsertDataDcxmlBinder()).DeserializeFromString(schemeDataObject.Scheme, null);
                    DcxmlBinder binder = new DynamicObjectDcxmlBinder(filterMetadata.BusinessInfo);
                    binder.OnlyDbProperty = false;
                    CultureInfo culture = new CultureInfo(2052);
                    binder.Culture = culture;
                    DcxmlSerializer dcxmlSer = new DcxmlSerializer(binder);
                    DynamicObject customFilter = (DynamicObject)dcxmlSer.DeserializeFromString(schemaDetai.CustomFilterSetting, null);
                    // A readable custom filter is applied with the same steps as the filter
                    // dialog's result and returns true; every other case returns false.
                    if (!ObjectUtils.IsNullOrEmpty(customFilter))
                    {
                        this.filterParam.CustomFilter = customFilter;
                        this.startTime = this.filterParam.CustomFilter.GetDynamicObjectItemValue<DateTime>("DemandDateBegin", DateTime.MinValue);
                        this.endTime = this.filterParam.CustomFilter.GetDynamicObjectItemValue<DateTime>("DemandDateEnd", DateTime.MaxValue);
                        this.currentMaterialId = string.Empty;
                        this.ClearCache();
                        this.ClearTraceEnity();
                        this.CallMaterialTree();
                        return true;
                    }
                }
            }

           return false;
        }

        /// <summary>
        /// 显示过滤参数
        /// </summary>
        /// <param name="OnInitialize">初始化返回</param>
        protected virtual void ShowFilter(bool OnInitialize = false)
        {
            // The filter form opens modally, and its result arrives in the callback below, after
            // this method has returned.
            MFGBillUtil.ShowFilterForm(
               this.View,
               "PLN_ReserveTraceBack",
               null,
               filterResult =>
               {
                   // A returned FilterParameter replaces the filter. Unset dates become
                   // DateTime.MinValue and DateTime.MaxValue, meaning no date limit, and the
                   // material, caches, grids and tree are all reset.
                   if (filterResult.ReturnData is FilterParameter)
                   {
                       this.filterParam = filterResult.ReturnData as FilterParameter;
                       this.startTime = this.filterParam.CustomFilter.GetDynamicObjectItemValue<DateTime>("DemandDateBegin", DateTime.MinValue);
                       this.endTime = this.filterParam.CustomFilter.GetDynamicObjectItemValue<DateTime>("DemandDateEnd", DateTime.MaxValue);
                       this.currentMaterialId = string.Empty;
                       this.ClearCache();
                       this.ClearTraceEnity();
                       this.CallMaterialTree();
                   }
                   else
                   {
                       // 当过滤界面第一次显示后按过滤界面右键关闭按钮关闭过滤界面时，关掉追溯图界面
                       if (OnInitialize)
                       {
                           this.View.Close();
                       }
                   }

                   // The chart window is reset on every close of the dialog, from two days before
                   // the system date to one month after it.
                   EntryGanttGrid gantGrid = this.View.GetControl<EntryGanttGrid>("FGanttChart");
                   KDGanttChartParameter para = new KDGanttChartParameter
                   {
                       FirstScaleType = KDScaleType.EnumPageWeek,
                       SecondScaleType = KDScaleType.EnumPageDay,
                       StartTime = MFGServiceHelper.GetSysDate(this.Context).AddDays(-2),
                       EndTime = MFGServiceHelper.GetSysDate(this.Context).AddMonths(1),
                       IsCurrentTimeLineVisible = true
                   };
                   gantGrid.SetParameter(para);
                   this.View.UpdateView("FGanttChart");
               },
               "PLN_ReserveTraceBackFilter",
               ShowType.Modal);
        }

        /// <summary>
        /// 来自其他窗口调用当前窗口
        /// </summary>
        protected virtual void ShowFromOtherForm()
        {
            if (this.showOption == null)
            {
                return;
            }

            // filterParam is cleared; the option-driven paths in CallMaterialTree,
            // FillBillOrderList and CreateOrderListData do not read it.
            this.filterParam = null;
            this.currentMaterialId = string.Empty;
            this.ClearCache();
            this.ClearTraceEnity();
            this.CallMaterialTree();
        }

        /// <summary>
        /// 清除缓存
        /// </summary>
        private void ClearCache()
        {
            // Clears all three caches together, so bill lists, link trees and bill data are always
            // refetched as a set.
            this.billListByMaterialId.Clear();
            this.traceReserveLinkCacheDataByBillInfo.Clear();
            this.billDataCache.Clear();
        }

        /// <summary>
        /// 清除甘特图和追溯明细数据
        /// </summary>
        private void ClearTraceEnity()
        {
            // Deletes the rows of both grids and updates both views.
            this.View.Model.DeleteEntryData("FEntityOrder");
            this.View.Model.DeleteEntryData("FGanttChart");
            this.View.UpdateView("FGanttChart");
            this.View.UpdateView("FEntityOrder");
        }

        /// <summary>
        /// 从DB重加载数据
        /// </summary>
        /// <param name="material">物料Id</param>
        protected virtual void ReloadDataFromDb(string material)
        {
            // The selected row is read before the list is rebuilt, because FillBillOrderList moves
            // the current row to 0.
            int selectedRow = this.View.Model.GetEntryCurrentRowIndex("FEntityOrder"); // 当前选中行
            if (string.IsNullOrWhiteSpace(material))
            {
                return;
            }

            // The caches are cleared first, so the list and trace show fresh database data instead
            // of rows cached earlier.
            this.ClearCache();
            this.FillBillOrderList(material);
            int count = this.View.Model.GetEntryRowCount("FEntityOrder");
            if (count <= 0)
            {
                return;
            }

            // A selection past the new end falls back to the first row; row 5 with only 3 rows
            // left becomes row 0.
            if (count < selectedRow + 1)
            {
                selectedRow = 0;
            }

            this.Model.SetEntryCurrentRowIndex("FEntityOrder", selectedRow);
            // Focuses the row in the grid and traces it as if it had been clicked.
            this.View.SetEntityFocusRow("FEntityOrder", selectedRow); // 选中操作
            this.fillTraceData_RowIndex = selectedRow;
            this.fillTraceData_BillInfo = null;
            this.FillTraceData();
        }

        /// <summary>
        /// 判断是否为退料或冲的单据
        /// </summary>
        /// <param name="formId">formId</param>
        /// <param name="bill">bill</param>
        /// <param name="newReserveQeryBillInfo">return info</param>
        /// <returns>bool</returns>
        private bool IsReturnType(string formId, ReserveQueryBillInfo bill, ref ReserveQueryBillInfo newReserveQeryBillInfo)
        {
            long entryId;
            // An entry id that does not parse leaves 0, and the query then looks for entry id 0.
            long.TryParse(bill.BillInfo.EntryID, out entryId);
            // For "PRD_PPBOM" the line is looked up by entry id. No result counts as return-type
            // and gives true, as does a Return material type. Otherwise the method gives false and
            // returns the "PRD_MO" line from FMoId and FMOEntryID.
            if (formId == "PRD_PPBOM")
            {
                var prdParameter = new QueryBuilderParemeter
                {
                    FormId = formId,
                    SelectItems = SelectorItemInfo.CreateItems("FMaterialType as FMaterialType", "FMoId as FInterId", "FMOEntryID as FEntryId"),
                    FilterClauseWihtKey = string.Format(" {0}_FEntryId  = {1} ", "FEntity", entryId)
                };
                DynamicObjectCollection prdCollection = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, prdParameter);
                if (prdCollection == null)
                {
                    return true;
                }

                DynamicObject prdDataObject = prdCollection.FirstOrDefault();
                if (prdDataObject == null)
                {
                    return true;
                }

                bool isPrdReturn = Convert.ToInt32(prdDataObject["FMaterialType"]) == (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMMaterialType.Return;
                if (isPrdReturn)
                {
                    return isPrdReturn;
                }

                newReserveQeryBillInfo = new ReserveQueryBillInfo("PRD_MO", Convert.ToString(prdDataObject["FInterId"]), Convert.ToString(prdDataObject["FEntryId"]));
                return isPrdReturn;
            }
            else if (formId == "SUB_PPBOM")
            {
                var subParameter = new QueryBuilderParemeter
                {
                    FormId = formId,
                    SelectItems = SelectorItemInfo.CreateItems("FMaterialType as FMaterialType", "FSubReqId as FInterId", "FSubReqEntryId as FEntryId"),
                    FilterClauseWihtKey = string.Format(" {0}_FEntryId  = {1} ", "FEntity", entryId)
                };
                DynamicObjectCollection subCollection = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, subParameter);
                if (subCollection == null)
                {
                    return true;
                }

                DynamicObject subDataObject = subCollection.FirstOrDefault();
                if (subDataObject == null)
                {
                    return true;
                }

                bool isSubReturn = Convert.ToInt32(subDataObject["FMaterialType"]) == (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMMaterialType.Return;
                if (isSubReturn)
                {
                    return isSubReturn;
                }

                newReserveQeryBillInfo = new ReserveQueryBillInfo("SUB_SUBREQORDER", Convert.ToString(subDataObject["FInterId"]), Convert.ToString(subDataObject["FEntryId"]));
                return isSubReturn;
            }
            else if (formId == "PLN_PLANORDER")
            {
                var subParameter = new QueryBuilderParemeter
                {
                    FormId = formId,
                    SelectItems = SelectorItemInfo.CreateItems("FMaterialTypeChild as FMaterialType", "FID as FInterId"),
                    FilterClauseWihtKey = string.Format(" {0}_FEntryId  = {1} ", "FEntity", entryId)
                };
                DynamicObjectCollection subCollection = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, subParameter);
                if (subCollection == null)
                {
                    return true;
                }

                DynamicObject subDataObject = subCollection.FirstOrDefault();
                if (subDataObject == null)
                {
                    return true;
                }

                bool isPlanReturn = Convert.ToInt32(subDataObject["FMaterialType"]) == (int)IxbeNo.Core.MFG.EnumConst.Enums.Enu_BOMMaterialType.Return;
                if (isPlanReturn)
                {
                    return isPlanReturn;
                }

                newReserveQeryBillInfo = new ReserveQueryBillInfo("PLN_PLANORDER", Convert.ToString(subDataObject["FInterId"]), string.Empty);
                return isPlanReturn;
            }

            // Any other form id counts as return-type, so CreateFromEntryData does not replace it.
            return true;
        }
        #endregion method
    }
}
