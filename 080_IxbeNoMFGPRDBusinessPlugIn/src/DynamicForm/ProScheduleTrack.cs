/*
 * Runs a progress-tracking form for sales orders and forecast orders and the downstream documents
 * matched to them. A refresh clears all plugin state, loads the order lines into FEntity, and then
 * asks a service for matching documents in a background loading task. The completion callback
 * spreads those matches over at most ten tab pages, each with a SubEntityN collection nested under
 * every order line. A later merge rebuilds FLEntity's columns as "_EXPORT" copies of the order and
 * tab fields and flattens each order line with its matches into rows, which BeforeEntityExport
 * then exports. The refresh flag allows one merge per refresh, and the drill-down reports read the
 * FEntity row that has focus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using Kingdee.BOS;
using Kingdee.BOS.Util;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata.ControlElement;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.Core.MFG.PRD.ParamOption;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.ServiceHelper;

using IxbeNo.Core.MFG.Common;
using IxbeNo.MFG.ServiceHelper;
using Kingdee.BOS.Core.Report;
using Kingdee.BOS.Core.Metadata.FieldElement;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// The public lists and the dictionary below hold the result of the last refresh. InitDatas
    /// clears them, GetDatas and SetTabEntryDatas refill them, and the merge and report actions
    /// only read them. An action that runs before any refresh finds them empty and shows a message
    /// instead of working.
    /// </summary>
    [Description("生产进度跟踪插件")]
    public class ProScheDuleTrack : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 原始单据数据
        /// </summary>
        public List<DynamicObject> billDatas = new List<DynamicObject>();
        /// <summary>
        /// 匹配到订单数据
        /// </summary>
        public List<DynamicObject> matchBillDatas = new List<DynamicObject>();
        /// <summary>
        /// 动态对象集合
        /// <匹配分组_分组名称,订单进度标页单据体Key>
        /// </summary>
        public Dictionary<string, string> dicMatchDatas = new Dictionary<string, string>();
        /// <summary>
        /// 匹配结果集合动态对象Key
        /// </summary>
        public List<string> MatchOrmKeys = new List<string>();

        /// <summary>
        /// 当前订单列表数据
        /// </summary>
        public List<DynamicObject> currEntyDatas = new List<DynamicObject>();

        /// <summary>
        /// Working business metadata set up in OnSetBusinessInfo. ReBuildFields, InitDatas and the
        /// Add* helpers remove and add FLEntity fields on this object at runtime, so it must stay
        /// the same object the view was given.
        /// </summary>
        Kingdee.BOS.Core.Metadata.BusinessInfo _currInfo;
        /// <summary>
        /// Layout taken from the same metadata object as _currInfo. Each field removed from or
        /// added to _currInfo gets its appearance removed from or added here as well, so field keys
        /// and column appearances stay paired.
        /// </summary>
        Kingdee.BOS.Core.Metadata.ControlElement.LayoutInfo _currLayout;

        /// <summary>
        /// 是否当前订单进度表明细数据已经刷新
        /// 刷新是 可以导出
        /// 刷新后 如果不需要导出 则 值还原为 false
        /// </summary>
        public bool isRefreash = false;


        /// <summary>
        /// 设置表单metadata
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetBusinessInfo(SetBusinessInfoArgs e)
        {
            // Runs before the view is built, so any metadata handed over here is what
            // View.BusinessInfo returns later.
            base.OnSetBusinessInfo(e);
            // The opening metadata goes through ObjectUtils.CreateCopy first, and every later
            // runtime field change is made on that result rather than on the metadata object in
            // the open parameter.
            Kingdee.BOS.Core.Metadata.FormMetadata metaData = (Kingdee.BOS.Core.Metadata.FormMetadata)Kingdee.BOS.Util.ObjectUtils.CreateCopy(View.OpenParameter.FormMetaData);

            // Business info and layout must come from the same metadata object, or the field keys
            // and appearances edited later would not line up.
            _currInfo = metaData.BusinessInfo;
            _currLayout = metaData.GetLayoutInfo();

            // Both properties point at the one object, so View.BusinessInfo and
            // View.BillBusinessInfo (used by ValidatePermission, GetBillDatas and
            // LoadSaleOrderFieldExt) see the runtime field edits.
            e.BusinessInfo = _currInfo;
            e.BillBusinessInfo = _currInfo;
        }

        /// <summary>
        /// 设置布局内容-BillUI.xml
        /// 用于合并动态结构的情况
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetLayoutInfo(SetLayoutInfoArgs e)
        {
            base.OnSetLayoutInfo(e);
            // The layout is replaced with the stored one so that FLEntity columns added by
            // ReBuildFields can be rendered from _currLayout.
            e.LayoutInfo = this._currLayout;
            e.BillLayoutInfo = this._currLayout;
        }

        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // On open, the second panel of FDSC is hidden. A refresh hides it again, and a merge
            // hides the first panel instead.
            SplitContainer spFdSc = this.View.GetControl<SplitContainer>("FDSC");
            spFdSc.HideSecondPanel(true);

            // These custom parameters are set only when another form opens this one for a given
            // order. With no such parameters the form waits for the user to enter criteria and
            // press refresh.
            object saleBillNo = Model.OpenParameter.GetCustomParameter("SaleOrderNo");
            object saleOrg = Model.OpenParameter.GetCustomParameter("SaleOrg");
            object saleEntryId = Model.OpenParameter.GetCustomParameter("SaleEntryId");
            // Both the order number and the organization must be present to load at once.
            // SaleEntryId is optional and converts to a null string when it is absent.
            if (saleBillNo.IsNullOrEmpty() == false && saleOrg.IsNullOrEmpty() == false)
            {
                // Filling the criteria fields first is needed because GetBillDatas reads FOrgId,
                // FSaleNo and FSoEntryId from the model, not from the open parameters.
                this.Model.SetValue("FSaleNo", saleBillNo.ConvertTo<string>(null));
                this.Model.SetValue("FOrgId", saleOrg.ConvertTo<long>(0));
                // FSoEntryId limits which order lines GetBillDatas keeps, unless the user
                // parameter asks for every fetched line.
                this.Model.SetValue("FSoEntryId", saleEntryId.ConvertTo<string>(null));

                //获取到数据
                InitDatas();
                // GetDatas only starts a loading task and returns. The flag below is set right
                // away, before any data has arrived.
                GetDatas();
                // Setting the flag lets the next merge click rebuild the export structure once.
                this.isRefreash = true;
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // Every tab page except FTab_P0 starts hidden. SetTabEntryDatas later shows one page
            // for each match group, up to ten.
            TabControlAppearance tabControl = this.View.LayoutInfo.GetAppearance("FTab") as TabControlAppearance;
            foreach (TabPageAppearance tabPage in tabControl.TabPages)
            {
                if (tabPage.Key != "FTab_P0")
                {
                    View.GetControl(tabPage.Key).Visible = false;
                }
            }

            // The FEntity grid is rebuilt from its layout appearance with user layout settings
            // turned off, so the grid matches this form's runtime metadata and not a saved column
            // layout.
            EntityAppearance appearance = View.LayoutInfo.GetEntityAppearance("FEntity");
            EntryGrid entryGrid_1 = this.View.GetControl<EntryGrid>("FEntity");
            entryGrid_1.SetAllowLayoutSetting(false);
            entryGrid_1.CreateDyanmicList(appearance);
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbMerge":
                    // currEntyDatas is filled only after a refresh has loaded order lines, so an
                    // empty list means there is nothing to merge or export.
                    if (currEntyDatas.IsEmpty())
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("没有数据需要引出", "0151515151805000013355", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    //刷新操作后才能导出
                    if (this.ValidatePermission() == false)
                    {
                        e.Cancel = true;
                        break;
                    }

                    // The merge runs once per refresh. A second click without a new refresh passes
                    // this check with the flag false and does nothing.
                    if (isRefreash)
                    {
                        CreateExportData();
                        // The flag is cleared as soon as the loading task starts, not when it
                        // ends.
                        isRefreash = false;
                    }
                    break;
                case "tbRefreash":
                    // A refresh restores the normal view by hiding the second panel, undoing what
                    // a merge shows.
                    SplitContainer spFdSc = this.View.GetControl<SplitContainer>("FDSC");
                    spFdSc.HideSecondPanel(true);
                    string saleNo = MFGBillUtil.GetValue<string>(this.View.Model, "FSaleNo");
                    string forecastNo = MFGBillUtil.GetValue<string>(this.View.Model, "FForecastNo");
                    // At least one of the sales order number or the forecast number is required.
                    // The organization is not checked here; BeforeF7Select requires it only when a
                    // number is picked from a list.
                    if (string.IsNullOrWhiteSpace(saleNo) && string.IsNullOrWhiteSpace(forecastNo))
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("请先录入销售订单编号或预测单编号", "0151515151805000013356", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }

                    // InitDatas must run before GetDatas because it clears the lists, tab pages
                    // and FLEntity columns from the previous result that GetDatas and
                    // SetTabEntryDatas would otherwise add to.
                    InitDatas();
                    GetDatas();
                    this.isRefreash = true;
                    break;
                // Both buttons open the same modal parameter form with no close callback.
                // GetBillDatas reads the user parameter again on every refresh.
                case "tbSplitButton":
                case "tbOption":
                    DynamicFormShowParameter param = new DynamicFormShowParameter();
                    param.FormId = "PRD_PSTUserParam";
                    param.OpenStyle.ShowType = ShowType.Modal;
                    this.View.ShowForm(param);
                    break;
                // Each detail button opens a report for the FEntity row that has focus, using the
                // matches of one document type.
                case "tbMoExecDetail":
                    ShowMoDetailRpt();
                    break;
                case "tbSubExecDetail":
                    ShowSubDetailRpt();
                    break;
                case "tbPurExecDetail":
                    ShowPurDetailRpt();
                    break;
                default:
                    break;
            }
        }

        public override void BeforeEntityExport(BeforeEntityExportArgs e)
        {
            base.BeforeEntityExport(e);
            // The export list is emptied first so that, when the checks below pass, FLEntity is
            // the only entity exported.
            e.ExportEntityKeyList.Clear();

            // "LEntity" is the property behind FLEntity. It holds rows only after a merge has run
            // SetData.
            var matchDatas = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("LEntity", null).ToList();//匹配到的订单
            // Without merged rows the method returns with an empty export list.
            if (matchDatas.IsEmpty())
            {
                View.ShowErrMessage(ResManager.LoadKDString("请先【合并】后再执行引出！", "0151515151805000025235", SubSystemType.MFG));
                return;
            }

            // The data source is keyed by entity key, and the rows exported are the merged
            // FLEntity rows of the model.
            e.ExportEntityKeyList.Add("FLEntity");
            Dictionary<string, List<DynamicObject>> dt = new Dictionary<string, List<DynamicObject>>();
            dt.Add("FLEntity", matchDatas);
            e.DataSource = dt;
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // The organization is read once for all three cases. A value of 0 means no
            // organization has been chosen yet.
            long orgId = MFGBillUtil.GetValue<long>(this.View.Model, "FOrgId");
            switch (e.FieldKey)
            {
                case "FSaleNo":
                    // ShowBill passes the organization as UseOrgId to the selection list, so the
                    // pick is refused until one is set.
                    if (orgId == 0)
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("请先录入查询组织的内容！", "0151515151805000013357", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    // The platform's own lookup is replaced by ShowBill, which writes the chosen
                    // bill numbers and entry ids back itself.
                    ShowBill(orgId, "SAL_SaleOrder", e.FieldKey);
                    break;
                case "FForecastNo":
                    if (orgId == 0)
                    {
                        View.ShowErrMessage(ResManager.LoadKDString("请先录入查询组织的内容！", "0151515151805000013357", SubSystemType.MFG));
                        e.Cancel = true;
                        return;
                    }
                    ShowBill(orgId, "PLN_FORECAST", e.FieldKey);
                    break;
                // For the organization field, the list of organizations already in use is switched
                // off whenever the service reports that forbid-org-query is enabled.
                case "FOrgId":
                    bool isOpenForbitOrgQuery = IxbeNo.MFG.ServiceHelper.MFGServiceHelper.IsEnabledForbidOrgQuery(this.Context);
                    if (isOpenForbitOrgQuery)
                    {
                        e.IsShowUsed = false;
                    }
                    break;
            }
        }

        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            //点击+号不处理
            if (e.Row == -1)
            {
                return;
            }
            //主列表页签不处理
            if (e.EntryKey.EqualsIgnoreCase("FLEntity"))
            {
                return;
            }
            ShowEntryBill(e);
        }

        private void ShowMoDetailRpt()
        {
            // Both lists must be filled, which happens only after a refresh that found matches.
            if (!matchBillDatas.IsEmpty() && !currEntyDatas.IsEmpty())
            {
                // The focused row index of FEntity is used as an index into currEntyDatas. This
                // depends on currEntyDatas being read from the same "Entity" collection in the
                // same order.
                DynamicObject currRowData = currEntyDatas.ElementAt(Model.GetEntryCurrentRowIndex("FEntity"));
                //根据当前行原单据Id和单据编号查询目标订单
                List<DynamicObject> matchDatas = matchBillDatas.Where(w => w.GetDynamicValue<long>("SRCENTRYID") == currRowData.GetDynamicValue<long>("BILLENTRYID")
                                                       && w.GetDynamicValue<string>("FORMID") == "PRD_MO")
                                          .ToList();
                if (matchDatas.IsEmpty())
                {
                    View.ShowMessage(ResManager.LoadKDString("无关联的生产数据！", "0151515151805000016501", SubSystemType.MFG));
                    return;
                }

                //生产订单执行详情
                SysReportShowParameter param = new SysReportShowParameter();
                param.FormId = "PRD_MOExecuteDetailRpt";
                param.ParentPageId = View.PageId;
                param.IsShowFilter = false;//不显示筛选方案
                param.IsConnDetail = false;//不展示从列表、单据转入报表的信息
                param.OpenStyle.ShowType = ShowType.MainNewTabPage;
                //过滤条件：生产订单范围 开始日期 结束时间 组业ID
                List<long> matchBillIds = matchDatas.Select(s => s.GetDynamicValue<long>("BillId")).Distinct().ToList();
                // The FID list is built by joining long values, so the clause holds only digits
                // and commas. For example, ids 1001 and 1002 give "FID IN (1001,1002) ".
                var extendParam = new QueryBuilderParemeter()
                {
                    FormId = "PRD_MO",
                    SelectItems = Kingdee.BOS.Core.Metadata.SelectorItemInfo.CreateItems("FPrdOrgId"),
                    FilterClauseWihtKey = string.Format("FID IN ({0}) ", string.Join<long>(",", matchBillIds))
                };//获取匹配到所有组织，之前单据界面操作传不同单据会有权限问题
                var dyc = QueryServiceHelper.GetDynamicObjectCollection(this.Context, extendParam);
                // One organization id is taken per returned row and the list is not deduplicated,
                // so the joined string can repeat an id.
                List<long> orgIds = dyc.Select(s => s.GetDynamicValue<long>("FPrdOrgId")).ToList();

                List<string> moBillNos = matchDatas.Select(s => s.GetDynamicValue<string>("BillNo")).Distinct().ToList();
                // The range runs from the earliest planned start at midnight to the latest planned
                // finish at 23:59:59 of that day. A finish at 10:30 on day D becomes D 23:59:59,
                // so orders finishing late in the day stay inside the range.
                DateTime startDate = matchDatas.Select(s => s.GetDynamicValue<DateTime>("PLANSTARTDATE")).Min().Date;
                DateTime endDate = matchDatas.Select(s => s.GetDynamicValue<DateTime>("PLANFINISHDATE")).Max().Date
                                             .AddHours(23).AddMinutes(59).AddSeconds(59);
                // These keys are the contract with the report. FromProSchedule marks the call, and
                // organizations are passed as one comma-joined string while bill numbers are
                // passed as a list.
                param.CustomComplexParams.Add("FromProSchedule", true);
                param.CustomComplexParams.Add("PrdOrgId", string.Join<long>(",", orgIds));
                param.CustomComplexParams.Add("MoBillNo", moBillNos);
                param.CustomComplexParams.Add("StartDate", startDate);
                param.CustomComplexParams.Add("EndDate", endDate);
                this.View.ShowForm(param);
            }
            else
            {
                View.ShowMessage(ResManager.LoadKDString("无数据或数据已过期，请刷新后执行！", "0151515151805000016502", SubSystemType.MFG));
            }
        }
        private void ShowSubDetailRpt()
        {
            if (!matchBillDatas.IsEmpty() && !currEntyDatas.IsEmpty())
            {
                // Same lookup as the production report: the focused FEntity index selects the
                // order line in currEntyDatas.
                DynamicObject currRowData = currEntyDatas.ElementAt(Model.GetEntryCurrentRowIndex("FEntity"));
                //根据当前行原单据Id和单据编号查询目标订单
                List<DynamicObject> matchDatas = matchBillDatas.Where(w => w.GetDynamicValue<long>("SRCENTRYID") == currRowData.GetDynamicValue<long>("BILLENTRYID")
                                                       && w.GetDynamicValue<string>("FORMID") == "SUB_SUBREQORDER")
                                          .ToList();
                if (matchDatas.IsEmpty())
                {
                    View.ShowMessage(ResManager.LoadKDString("无关联的委外数据！", "0151515151805000025236", SubSystemType.MFG));
                    return;
                }

                //委外订单执行详情
                SysReportShowParameter param = new SysReportShowParameter();
                param.FormId = "SUB_ROExecuteDetailRpt";
                param.ParentPageId = View.PageId;
                param.IsShowFilter = false;//不显示筛选方案
                param.IsConnDetail = false;//不展示从列表、单据转入报表的信息
                param.OpenStyle.ShowType = ShowType.MainNewTabPage;
                //过滤条件：委外订单范围 开始日期 结束时间 组业ID
                List<long> matchBillIds = matchDatas.Select(s => s.GetDynamicValue<long>("BillId")).Distinct().ToList();
                // The subcontract organization comes from FSubOrgId of each matched bill, queried
                // by FID like the production case.
                var extendParam = new QueryBuilderParemeter()
                {
                    FormId = "SUB_SUBREQORDER",
                    SelectItems = Kingdee.BOS.Core.Metadata.SelectorItemInfo.CreateItems("FSubOrgId"),
                    FilterClauseWihtKey = string.Format("FID IN ({0}) ", string.Join<long>(",", matchBillIds))
                };//获取匹配到所有组织，之前单据界面操作传不同单据会有权限问题
                var dyc = QueryServiceHelper.GetDynamicObjectCollection(this.Context, extendParam);
                List<long> orgIds = dyc.Select(s => s.GetDynamicValue<long>("FSubOrgId")).ToList();

                List<string> moBillNos = matchDatas.Select(s => s.GetDynamicValue<string>("BillNo")).Distinct().ToList();
                DateTime startDate = matchDatas.Select(s => s.GetDynamicValue<DateTime>("PLANSTARTDATE")).Min().Date;
                DateTime endDate = matchDatas.Select(s => s.GetDynamicValue<DateTime>("PLANFINISHDATE")).Max().Date
                                             .AddHours(23).AddMinutes(59).AddSeconds(59);
                // The subcontract report gets the same parameter keys as the production report,
                // with the subcontract organizations under PrdOrgId and the subcontract bill
                // numbers under MoBillNo.
                param.CustomComplexParams.Add("FromProSchedule", true);
                param.CustomComplexParams.Add("PrdOrgId", string.Join<long>(",", orgIds));
                param.CustomComplexParams.Add("MoBillNo", moBillNos);
                param.CustomComplexParams.Add("StartDate", startDate);
                param.CustomComplexParams.Add("EndDate", endDate);
                this.View.ShowForm(param);
            }
            else
            {
                View.ShowMessage(ResManager.LoadKDString("无数据或数据已过期，请刷新后执行！", "0151515151805000016502", SubSystemType.MFG));
            }
        }
        private void ShowPurDetailRpt()
        {
            if (!matchBillDatas.IsEmpty() && !currEntyDatas.IsEmpty())
            {
                // Same focused-row lookup as the other two reports, keyed by the purchase order
                // form id.
                DynamicObject currRowData = currEntyDatas.ElementAt(Model.GetEntryCurrentRowIndex("FEntity"));
                //根据当前行原单据Id和单据编号查询目标订单
                List<DynamicObject> matchDatas = matchBillDatas.Where(w => w.GetDynamicValue<long>("SRCENTRYID") == currRowData.GetDynamicValue<long>("BILLENTRYID")
                                                       && w.GetDynamicValue<string>("FORMID") == "PUR_PurchaseOrder")
                                          .ToList();
                if (matchDatas.IsEmpty())
                {
                    View.ShowMessage(ResManager.LoadKDString("无关联的采购数据！", "0151515151805000025237", SubSystemType.MFG));
                    return;
                }

                //采购订单执行详情
                SysReportShowParameter param = new SysReportShowParameter();
                param.FormId = "PUR_PurchaseOrderDetailRpt";
                param.ParentPageId = View.PageId;
                param.IsShowFilter = false;//不显示筛选方案
                param.IsConnDetail = false;//不展示从列表、单据转入报表的信息
                param.OpenStyle.ShowType = ShowType.MainNewTabPage;
                //过滤条件：采购订单范围 开始日期 结束时间 组业ID
                List<long> matchBillIds = matchDatas.Select(s => s.GetDynamicValue<long>("BillId")).Distinct().ToList();
                // The purchase organization of every matched purchase order is read by FID to fill
                // the report's organization parameter.
                var extendParam = new QueryBuilderParemeter()
                {
                    FormId = "PUR_PurchaseOrder",
                    SelectItems = Kingdee.BOS.Core.Metadata.SelectorItemInfo.CreateItems("FPurchaseOrgId"),
                    FilterClauseWihtKey = string.Format("FID IN ({0}) ", string.Join<long>(",", matchBillIds))
                };//获取匹配到所有组织，之前单据界面操作传不同单据会有权限问题
                var dyc = QueryServiceHelper.GetDynamicObjectCollection(this.Context, extendParam);
                List<long> orgIds = dyc.Select(s => s.GetDynamicValue<long>("FPurchaseOrgId")).ToList();

                List<string> billNos = matchDatas.Select(s => s.GetDynamicValue<string>("BillNo")).Distinct().ToList();
                // The date range is built the same way as the other reports: earliest planned
                // start at midnight through the latest planned finish at 23:59:59.
                DateTime startDate = matchDatas.Select(s => s.GetDynamicValue<DateTime>("PLANSTARTDATE")).Min().Date;
                DateTime endDate = matchDatas.Select(s => s.GetDynamicValue<DateTime>("PLANFINISHDATE")).Max().Date
                                             .AddHours(23).AddMinutes(59).AddSeconds(59);
                // The purchase report uses its own key names (PurchaseOrgId, PurchaseBillNo,
                // OrderStartDate, OrderEndDate) in place of the production keys.
                param.CustomComplexParams.Add("FromProSchedule", true);
                param.CustomComplexParams.Add("PurchaseOrgId", string.Join<long>(",", orgIds));
                param.CustomComplexParams.Add("PurchaseBillNo", billNos);
                param.CustomComplexParams.Add("OrderStartDate", startDate);
                param.CustomComplexParams.Add("OrderEndDate", endDate);
                this.View.ShowForm(param);
            }
            else
            {
                View.ShowMessage(ResManager.LoadKDString("无数据或数据已过期，请刷新后执行！", "0151515151805000016502", SubSystemType.MFG));
            }
        }



        #region 导出准备

        /// <summary>
        /// 简单权限控制-导出 仿日常业务单据引出权限
        /// </summary>
        private bool ValidatePermission()
        {
            bool result = true;
            // The check goes through MFGCommonUtil with this form's id and a fixed permission item
            // id. A false result makes the caller cancel the merge.
            result = MFGCommonUtil.AuthPermissionBeforeShowF7Form(View, View.BillBusinessInfo.GetForm().Id,
                                                      "1ce1e2c39990476d900a34b07d664343");
            if (!result)
            {
                // The message is shown here so the caller only has to cancel.
                View.ShowMessage(ResManager.LoadKDString("当前用户没有订单进度跟踪的引出权限！", "0151515151805000013358", SubSystemType.MFG));
                result = false;
            }
            return result;
        }

        /// <summary>
        /// 【导出】处理:先合并页签结构
        /// </summary>
        private void CreateExportData()
        {
            //界面隐藏复合查询条件以及不可引出项
            SplitContainer spFdSc = this.View.GetControl<SplitContainer>("FDSC");
            // The merge hides the first panel of FDSC, the part with the query criteria, and a
            // later refresh hides the second panel again.
            spFdSc.HideFirstPanel(true);

            //获取数据
            TaskProxyItem loadingItem = new TaskProxyItem();
            List<object> para = new List<object>();
            para.Add(this.Context);
            loadingItem.ProgressQueryInterval = 1;
            loadingItem.Title = ResManager.LoadKDString("正在合并页签结构....", "0151515151805000025238", SubSystemType.MFG);
            // Order of steps inside the task: the FLEntity fields are rebuilt in metadata, the
            // grid is recreated from the new layout, and only then are rows created. SetData
            // writes to "_EXPORT" keys that exist only after ReBuildFields.
            loadingItem.BizActionCallback = new Action<object[]>(o =>
            {
                //构造双层表头，设置是否显示
                IxbeNo.MFG.ServiceHelper.TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, loadingItem.TaskId, ResManager.LoadKDString("正在构造双层表头", "0151515151805000013360", SubSystemType.MFG));
                IxbeNo.MFG.ServiceHelper.TaskProxyServiceHelper.SetTaskProgressValue(this.Context, loadingItem.TaskId, 30);
                // An exception at any step is logged under PRD_PROSCHEDULETRACK and shown with its
                // text. Later steps in the block do not run.
                try
                {
                    ReBuildFields();
                    EntryGrid grid = this.View.GetControl<EntryGrid>("FLEntity");
                    // The merged grid is read-only, and user layout settings are blocked so the
                    // rebuilt column set is shown as built.
                    grid.Enabled = false;//菜单禁用
                    grid.SetAllowLayoutSetting(false);
                    // The appearance comes from _currLayout, which now holds the "_EXPORT" columns
                    // added by ReBuildFields.
                    EntityAppearance appearance = _currLayout.GetEntityAppearance("FLEntity");
                    grid.CreateDyanmicList(appearance);
                    IxbeNo.MFG.ServiceHelper.TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, loadingItem.TaskId, ResManager.LoadKDString("正在构造数据", "0151515151805000013361", SubSystemType.MFG));
                    IxbeNo.MFG.ServiceHelper.TaskProxyServiceHelper.SetTaskProgressValue(this.Context, loadingItem.TaskId, 60);
                    //加载数据
                    SetData();
                }
                catch (Exception ex)
                {
                    Kingdee.BOS.Log.LoggerWithContext.Error(this.Context, "PRD_PROSCHEDULETRACK", ResManager.LoadKDString("构造引出结构异常", "0151515151805000013362", SubSystemType.MFG), ex);
                    View.ShowErrMessage(ResManager.LoadKDString("合并页签结构异常！", "0151515151805000025239", SubSystemType.MFG) + ex.Message.ToString());
                }
            });

            //运行任务
            FormUtils.ShowLoadingForm(View, loadingItem, null, true, delegate (IOperationResult op)
            {
                if (op.IsSuccess)
                {
                    //调用异步队列
                    View.SendAynDynamicFormAction(View);
                    //导出控件设置显示
                    Entity entity = _currInfo.GetEntity("FLEntity");
                    // Every field of every merged row is disabled, and each column takes the
                    // visibility of the control it was copied from.
                    DynamicObjectCollection dys = View.Model.GetEntityDataObject(entity);
                    for (int i=0; i < dys.Count; i++)
                    {
                        foreach (var field in entity.Fields)
                        {
                            MFGBillUtil.SetEnabled(this.View, field.Key, dys[i], false);
                            //主控件关联页签设置
                            string viewKey = field.Key.Substring(0,field.Key.LastIndexOf("_"));
                            View.GetControl(field.Key).Visible = View.GetControl(viewKey).Visible;
                        }
                    }
                }
            });
        }

        /// <summary>
        /// 执行导出操作时，对导出结构进行重构
        /// </summary>
        private void ReBuildFields()
        {
            //原先主列表,辅助列表字段及布局
            Entity entity1 = _currInfo.GetEntity("FLEntity");
            Entity entity2 = _currInfo.GetEntity("FEntity");
            // Sorting by Tabindex makes the order-info columns follow FEntity's on-screen order.
            List<Field> orderFields = entity2.Fields.OrderBy(o => o.Tabindex).ToList();
            this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
            //重构生产进度表字段及布局
            //【删除】源字段及布局
            int fieldCount1 = entity1.Fields.Count();
            // The loop runs from the last index down, which keeps the indices still to visit valid
            // if each removal also shrinks entity1.Fields.
            for (int i = fieldCount1 - 1; i >= 0; i--)
            {
                Field field = entity1.Fields[i];
                _currInfo.Remove(field);
                Appearance appearance = _currLayout.GetAppearance(field.Key);
                _currLayout.Remove(appearance);
            }

            // One counter runs through both loops, so the order columns come first and each tab
            // group's columns follow in dicMatchDatas order.
            int tabIndex = 1;
            //一、新建的字段及布局 订单字段
            for (int i = 0; i < orderFields.Count; i++)
            {
                Field srcField = orderFields[i];
                // Id, form id, entry id and FSalQty are left out of the export.
                if (srcField.Key == "FBillId" || srcField.Key == "FFormId" || srcField.Key == "FBillEntryId" || srcField.Key == "FSalQty")
                {
                    continue;
                }
                // Every order field gets the same group title, which becomes the upper line of the
                // two-level header built by the Add* helpers.
                CopyField(ResManager.LoadKDString("订单信息", "0151515151805000013363", SubSystemType.MFG), srcField, tabIndex);
                tabIndex++;
            }

            //二、新建的字段及布局 匹配数据字段
            foreach (KeyValuePair<string, string> mdata in this.dicMatchDatas)
            {
                //①获取匹配数据结构
                Entity orderEntity = _currInfo.GetEntity(mdata.Value);
                var fields = orderEntity.Fields;
                foreach (Field field in fields)
                {
                    //②后台属性排除不显示
                    if (!field.Key.Contains("FFormId") && !field.Key.Contains("FBillId")
                        && !field.Key.Contains("FBillEntryId") && !field.Key.Contains("FSrcEntryId"))
                    {
                        //③获取匹配结果标页结构
                        string title = mdata.Key.Substring(mdata.Key.IndexOf('_') + 1);
                        CopyField(title, field, tabIndex);
                        tabIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// 构造字段
        /// </summary>
        /// <param name="title"></param>
        /// <param name="field"></param>
        /// <param name="tabIndex"></param>
        private void CopyField(string title, Field field, int tabIndex)
        {
            // The source appearance is looked up by the same key and supplies the column settings
            // copied in most branches below.
            Appearance srcAppearance = _currLayout.GetAppearance(field.Key);

            #region 基础资料及分类码字段重构
            // The branches are tested in this order and the first type that matches wins. A field
            // that fits none of them gets no export column.
            if (field is RelatedFlexGroupField)
            {
                RelatedFlexGroupField newField = (RelatedFlexGroupField)ObjectUtils.CreateCopy(field);
                RelatedFlexGroupFieldAppearance newFieldAppearance = (RelatedFlexGroupFieldAppearance)ObjectUtils.CreateCopy(srcAppearance);
                AddRelatedFlexGroupField(title, field, newField,
                                        newFieldAppearance, tabIndex);
            }
            #endregion

            #region 文本控件重构
            //物料名称、规格型号不按文本字段重构
            else if(field is TextField && !field.Key.Contains("FMtrlName") && !field.Key.Contains("FMtrlModel"))
            {
                TextField newField = (TextField)ObjectUtils.CreateCopy(field);
                TextFieldAppearance newFieldAppearance = (TextFieldAppearance)ObjectUtils.CreateCopy(srcAppearance);
                AddCustomFileds(title, field, newField,
                                         newFieldAppearance, tabIndex);
            }
            #endregion

            #region 整数字段重构
            // 整数字段重构
            else if (field is IntegerField)
            {
                // Integer fields are copied with their appearance, keeping the integer editor in
                // the export column.
                IntegerField newField = (IntegerField)ObjectUtils.CreateCopy(field);
                IntegerFieldAppearance newFieldAppearance = (IntegerFieldAppearance)ObjectUtils.CreateCopy(srcAppearance);

                AddCustomFileds(title, field, newField,
                                         newFieldAppearance, tabIndex);
            }
            #endregion

            #region 基础资料字段重构
            // 基础资料字段重构
            else if (field is BaseDataField)
            {
                // Base data fields keep their type, so SetData can assign whole referenced objects
                // such as the unit or material.
                BaseDataField newField = (BaseDataField)ObjectUtils.CreateCopy(field);
                BaseDataFieldAppearance newFieldAppearance = (BaseDataFieldAppearance)ObjectUtils.CreateCopy(srcAppearance);

                AddCustomFileds(title, field, newField,
                                         newFieldAppearance, tabIndex);
            }
            #endregion

            #region 基础属性字段、数量、单价、金额字段重构
            else if (field is BasePropertyField || field is QtyField || field is PriceField || field is AmountField)
            {
                TextField newField = new TextField();
                TextFieldAppearance newFieldAppearance = new TextFieldAppearance();
                AddCustomFileds(title, field, newField,
                                         newFieldAppearance, tabIndex);
            }
            #endregion

            #region 日期控件重构
            else if (field is DateTimeField)
            {
                // Date fields are copied with their appearance, so the exported dates keep their
                // date type.
                DateTimeField newField = (DateTimeField)ObjectUtils.CreateCopy(field);
                DateTimeFieldAppearance newFieldAppearance = (DateTimeFieldAppearance)ObjectUtils.CreateCopy(srcAppearance);

                AddCustomFileds(title, field, newField,
                                         newFieldAppearance, tabIndex);
            }
            #endregion

            #region 下拉控件重构
            else if (field is ComboField)
            {
                // Combo fields keep their type and items, so the exported value is the combo's own
                // value.
                ComboField newField = (ComboField)ObjectUtils.CreateCopy(field);
                ComboFieldAppearance newFieldAppearance = (ComboFieldAppearance)ObjectUtils.CreateCopy(srcAppearance);

                AddCustomFileds(title, field, newField,
                                         newFieldAppearance, tabIndex);
            }
            #endregion
        }

        /// <summary>
        ///基础资料及分类码字段重构
        /// </summary>
        private void AddRelatedFlexGroupField(string title, Field srcField, RelatedFlexGroupField newField,
                                              RelatedFlexGroupFieldAppearance newFieldAppearance, int tabIndex)
        {
            // Same key and caption rules as AddCustomFileds, plus the link to the related base
            // data field, which must also point at an exported copy.
            RelatedFlexGroupField FlexGroupField = (RelatedFlexGroupField)srcField;
            Entity MainEntity = _currInfo.GetEntity("FLEntity");

            // The "_EXPORT" suffix keeps the copy's key apart from the source field. SetData and
            // the completion delegate in CreateExportData build keys with this suffix.
            newField.Key = srcField.Key + "_EXPORT";

            //重构标题
            string caption = title + "&";
            string baseFieldName = srcField.Name[base.Context.UserLocale.LCID];
            if (!baseFieldName.Contains("&"))
            {
                baseFieldName = "&" + baseFieldName;
            }
            caption += baseFieldName;
            newField.Name = new LocaleValue(caption, base.Context.UserLocale.LCID);

            // The property name gets the same suffix, so FLEntity rows expose properties that do
            // not collide with the source entity's.
            newField.PropertyName = srcField.PropertyName + "_EXPORT";
            newField.EntityKey = "FLEntity";
            newField.Entity = MainEntity;
            // The related field reference is suffixed too, so the copy refers to the exported copy
            // of its base data field rather than the original in another entity.
            newField.RelatedBaseDataFlexGroupField = FlexGroupField.RelatedBaseDataFlexGroupField + "_EXPORT";
            newField.FlexDisplayFormat = FlexType.Format.Name;
            _currInfo.Add(newField);

            newFieldAppearance.Key = newField.Key;
            newFieldAppearance.Caption = newField.Name;
            newFieldAppearance.EntityKey = newField.EntityKey;
            newFieldAppearance.Field = newField;
            newFieldAppearance.Tabindex = tabIndex;
            // Every export column gets a fixed width and label width of 100, whatever the source
            // appearance held.
            newFieldAppearance.Width = new LocaleValue("100");
            newFieldAppearance.LabelWidth = new LocaleValue("100");
            newFieldAppearance.BlAppLstColStyle = 0;
            _currLayout.Add(newFieldAppearance);
        }

        /// <summary>
        /// Gives a copied or new field a "_EXPORT" key and property, a two-part caption, and
        /// FLEntity as its entity, then registers it with its appearance in _currInfo and
        /// _currLayout.
        /// </summary>
        private void AddCustomFileds(string title, Field srcField, Field newField,
                                              FieldAppearance newFieldAppearance, int tabIndex)
        {
            Entity MainEntity = _currInfo.GetEntity("FLEntity");

            newField.Key = srcField.Key + "_EXPORT";

            //重构标题
            string caption = title + "&";
            string baseFieldName = srcField.Name[base.Context.UserLocale.LCID];
            if (!baseFieldName.Contains("&"))
            {
                baseFieldName = "&" + baseFieldName;
            }
            caption += baseFieldName;
            newField.Name = new LocaleValue(caption, base.Context.UserLocale.LCID);

            newField.PropertyName = srcField.PropertyName + "_EXPORT";
            newField.EntityKey = "FLEntity";
            newField.Entity = MainEntity;
            // The field must be added to _currInfo before its appearance is bound and added to the
            // layout.
            _currInfo.Add(newField);

            newFieldAppearance.Key = newField.Key;
            newFieldAppearance.Caption = newField.Name;
            newFieldAppearance.EntityKey = newField.EntityKey;
            newFieldAppearance.Field = newField;
            // Tabindex comes from the caller's running counter and sets the column position in the
            // merged grid.
            newFieldAppearance.Tabindex = tabIndex;
            newFieldAppearance.Width = new LocaleValue("100");
            newFieldAppearance.LabelWidth = new LocaleValue("100");

            newFieldAppearance.BlAppLstColStyle = 0;
            _currLayout.Add(newFieldAppearance);
        }

        /// <summary>
        /// 为动态对象设置数据
        /// </summary>
        private void SetData()
        {

            // The query criteria are read first because CreateNewData below builds a new data
            // object. They are written back after the rows are filled.
            long orgId = MFGBillUtil.GetValue<long>(this.View.Model, "FOrgId");
            string sBillNo = MFGBillUtil.GetValue<string>(this.View.Model, "FSaleNo");
            string fBillNo = MFGBillUtil.GetValue<string>(this.View.Model, "FForecastNo");
            string soEntryIds = MFGBillUtil.GetValue<string>(this.View.Model, "FSoEntryId");
            string foEntryIds = MFGBillUtil.GetValue<string>(this.View.Model, "FFoEntryId");
            string trackMode = MFGBillUtil.GetValue<string>(this.View.Model, "FTrackMode");

            //创建数据
            DynamicObjectType bsDyType = _currInfo.GetDynamicObjectType(true);
            // The new data object is built from the changed metadata, so FLEntity rows carry the
            // "_EXPORT" properties. FEntity is filled again at the end from currEntyDatas.
            this.View.Model.CreateNewData();

            //NOTE ： 不能使用左侧动态表+右侧动态表的动态对象  因为会多出 FSubEntityxx 以及多出 FBillId 里面字段等导出表结构
            //因此这一处暂时只去获取左侧的动态表自身的动态对象
            Entity entity1 = _currInfo.GetEntity("FLEntity");

            // [beginIndex, endIndex) is the block of FLEntity rows that belongs to the current
            // order line.
            int beginIndex = 0;
            int endIndex = 0;
            DynamicObjectCollection objs1 = this.View.Model.GetEntityDataObject(entity1);
            List<string> copyProperty = new List<string>();
            // The extension field list comes from the SaleOrderFieldExt operation parameter. Only
            // the Value part of each pair is used, as a field key, and duplicates are dropped.
            List<KeyValuePair<string, string>> extFields = GetExtFieldKeys(this.Context, "PRD_PROSCHEDULETRACK");
            if (!extFields.IsEmpty())
            {
                foreach (KeyValuePair<string, string> extKey in extFields)
                {
                    string property = extKey.Value;
                    if (!copyProperty.Contains(property))
                    {
                        copyProperty.Add(property);
                    }
                }
            }

            #region 模型中进行实体模型赋值
            //从订单编号匹配到动态表
            foreach (DynamicObject data in currEntyDatas)
            {
                //创建数据对象
                int row = 1;
                foreach (var key in this.MatchOrmKeys)
                {
                    int currentRow = data.GetDynamicValue<DynamicObjectCollection>(key, null).Count;
                    row = (currentRow > row) ? currentRow : row;
                }

                // The rows are appended, so blocks for successive order lines follow one another
                // in FLEntity.
                this.View.Model.BatchCreateNewEntryRow("FLEntity", row);
                endIndex += row;

                // tabIndex counts rows inside the block from 1 and is compared with each match's
                // Seq, which SetTabEntryDatas also numbers from 1.
                int tabIndex = 1;
                for (int i = beginIndex; i < endIndex; i++)
                {
                    //判断为第一次进来的时候触发
                    if (i == beginIndex)
                    {
                        this.View.Model.SetValue("FBillNo_EXPORT", data.GetDynamicValue<string>("BillNo"), i);
                        this.View.Model.SetValue("FBillSeq_EXPORT", data.GetDynamicValue<int>("BillSeq"), i);

                        //物料基础资料
                        DynamicObject _mtrlObj = data.GetDynamicValue<DynamicObject>("MtrlId");
                        if (!_mtrlObj.IsNullOrEmpty())
                        {
                            this.View.Model.SetValue("FMtrlId_EXPORT", _mtrlObj, i);
                            // Name and specification are taken from the material object in the
                            // user's locale and written to their own text columns.
                            this.View.Model.SetValue("FMtrlName_EXPORT", _mtrlObj.GetDynamicValue<LocaleValue>("Name")[base.Context.UserLocale.LCID], i);
                            //规格型号
                            this.View.Model.SetValue("FMtrlModel_EXPORT", _mtrlObj.GetDynamicValue<LocaleValue>("Specification")[base.Context.UserLocale.LCID], i);
                        }
                        //计量单位
                        DynamicObject _unitObj = data.GetDynamicValue<DynamicObject>("UnitID");
                        this.View.Model.SetValue("FUnitID_EXPORT", _unitObj, i);
                        //数量
                        this.View.Model.SetValue("FQty_EXPORT", SetQty(_unitObj, data.GetDynamicValue<decimal>("Qty")), i);
                        //结算币别
                        DynamicObject _settlecurrObj = data.GetDynamicValue<DynamicObject>("SettleCurrId");
                        if (!_settlecurrObj.IsNullOrEmpty())
                        {
                            // The currency is written only when present, but SetPrice is still
                            // called with it. When it is missing, prices and amounts are rounded
                            // to whole numbers.
                            this.Model.SetValue("FSettleCurrId_EXPORT", _settlecurrObj, i);
                        }
                        // 含税单价
                        this.Model.SetValue("FPrice_EXPORT", SetPrice(_settlecurrObj, data.GetDynamicValue<decimal>("Price"), 1), i);
                        //价税合计
                        this.Model.SetValue("FAllAmount_EXPORT", SetPrice(_settlecurrObj, data.GetDynamicValue<decimal>("AllAmount"), 2), i);
                        //要货日期
                        this.Model.SetValue("FDeliveryDate_EXPORT", data.GetDynamicValue<DateTime>("DeliveryDate"), i);
                        //发货数量
                        this.Model.SetValue("FOutQty_EXPORT", SetQty(_unitObj, data.GetDynamicValue<decimal>("OutQty")), i);
                        //发货金额
                        this.Model.SetValue("FAlreadyAmount_EXPORT", SetPrice(_settlecurrObj, data.GetDynamicValue<decimal>("AlreadyAmount"), 2), i);
                        //退货数量
                        this.Model.SetValue("FReturnsQty_EXPORT", SetQty(_unitObj, data.GetDynamicValue<decimal>("ReturnsQty")), i);
                        //退货金额
                        this.Model.SetValue("FReturnsAmount_EXPORT", SetPrice(_settlecurrObj, data.GetDynamicValue<decimal>("ReturnsAmount"), 2), i);
                        //应收数量
                        this.Model.SetValue("FRecQty_EXPORT", SetQty(_unitObj, data.GetDynamicValue<decimal>("RecQty")), i);
                        //应收金额
                        this.Model.SetValue("FRecAmount_EXPORT", SetPrice(_settlecurrObj, data.GetDynamicValue<decimal>("RecAmount"), 2), i);
                        //已收款
                        this.Model.SetValue("FRecAmounted_EXPORT", data.GetDynamicValue<decimal>("RecAmounted"), i);
                        //预收可用余额
                        this.Model.SetValue("FAutoMatchPreRecAmount_EXPORT", SetPrice(_settlecurrObj, data.GetDynamicValue<decimal>("AutoMatchPreRecAmount"), 2), i);
                        //预收已匹配金额
                        this.Model.SetValue("FRelatedPreAmount_EXPORT", SetPrice(_settlecurrObj, data.GetDynamicValue<decimal>("RelatedPreAmount"), 2), i);
                        //未核销发票金额
                        this.Model.SetValue("FInvoiceAmount_EXPORT", SetPrice(_settlecurrObj, data.GetDynamicValue<decimal>("InvoiceAmount"), 2), i);
                        //已核销发票数量
                        this.Model.SetValue("FInvoiceQty_EXPORT", SetQty(_unitObj, data.GetDynamicValue<decimal>("InvoiceQty")), i);
                        //核销应收金额
                        this.Model.SetValue("FWriteOffAmount_EXPORT", SetPrice(_settlecurrObj, data.GetDynamicValue<decimal>("WriteOffAmount"), 2), i);
                        //发货关联数量
                        this.Model.SetValue("FDeliveryQty_EXPORT", SetQty(_unitObj, data.GetDynamicValue<decimal>("DeliveryQty")), i);
                        //发货关联金额
                        this.Model.SetValue("FDeliveryAmount_EXPORT", SetPrice(_settlecurrObj, data.GetDynamicValue<decimal>("DeliveryAmount"), 2), i);
                        //转调拨数量
                        this.Model.SetValue("FTransferQty_EXPORT", SetQty(_unitObj, data.GetDynamicValue<decimal>("TransferQty")), i);
                        //转调拨金额
                        this.Model.SetValue("FTransferAmount_EXPORT", SetPrice(_settlecurrObj, data.GetDynamicValue<decimal>("TransferAmount"), 2), i);
                        //超额入库金额
                        this.Model.SetValue("FOverRecAmount_EXPORT", SetPrice(_settlecurrObj, data.GetDynamicValue<decimal>("OverRecAmount"), 2), i);

                        // The auxiliary property is set by its id alone, read from the "_Id"
                        // property of the order line.
                        long auxPropId = data.GetDynamicValue<long>("AuxPropId_Id");
                        this.Model.SetValue("FAuxPropId_EXPORT", auxPropId, i);
                        this.Model.SetValue("FMTONO_EXPORT", data.GetDynamicValue<string>("MTONO"), i);

                        //SaleOrderFieldExt 扩展字段
                        if (copyProperty.Count > 0)
                        {
                            // The form metadata is loaded here to find each extension field's type
                            // and property name by key.
                            FormMetadata fm = MetaDataServiceHelper.Load(base.Context, "PRD_PROSCHEDULETRACK", true) as FormMetadata;
                            foreach (string property in copyProperty)
                            {
                                Field field = fm.BusinessInfo.GetField(property);
                                if ((field is BaseDataField) || (field is RelatedFlexGroupField))
                                {
                                    // Reference fields are set by id and not by object.
                                    this.Model.SetValue(field.Key + "_EXPORT", data.GetDynamicValue<long>(field.PropertyName + "_Id"), i);
                                }
                                else if (field is QtyField)
                                {
                                    // Extension quantities are written without unit rounding,
                                    // unlike the fixed quantity columns above.
                                    this.Model.SetValue(field.Key + "_EXPORT", data.GetDynamicValue<decimal>(field.PropertyName), i);
                                }
                                else if (field is PriceField || field is AmountField)
                                {
                                    this.Model.SetValue(field.Key + "_EXPORT",
                                                        SetPrice(_settlecurrObj, data.GetDynamicValue<decimal>(field.PropertyName), 2), i);
                                }
                                else if (field is TextField || field is ComboField)
                                {
                                    this.Model.SetValue(field.Key + "_EXPORT",
                                                        data.GetDynamicValue<string>(field.PropertyName), i);
                                }
                                else if (field is DateTimeField)
                                {
                                    this.Model.SetValue(field.Key + "_EXPORT",
                                                        data.GetDynamicValue<DateTime>(field.PropertyName), i);
                                }
                                else if (field is IntegerField)
                                {
                                    this.Model.SetValue(field.Key + "_EXPORT",
                                                        data.GetDynamicValue<int>(field.PropertyName), i);
                                }
                            }
                        }
                    }
                    // Index n addresses SubEntity n and the fields suffixed n. MatchOrmKeys lists
                    // the SubEntityN properties in tab order, so entry n-1 is "SubEntity" + n.
                    for (int index = 1; index <= this.MatchOrmKeys.Count; index++)
                    {
                        string dataKey = this.MatchOrmKeys[index - 1];
                        var currDys = data.GetDynamicValue<DynamicObjectCollection>(dataKey, null);
                        // The row at position k of the block takes the match whose Seq is k. For
                        // example, in a three-row block the third row gets SubEntity1's Seq 3
                        // entry and nothing from a SubEntity2 that holds only Seq 1.
                        List<DynamicObject> mDys = currDys.Where(w => w.GetDynamicValue<int>("Seq") == tabIndex).ToList();
                        if (!mDys.IsEmpty())
                        {
                            //基础资料名称以及规格型号放在外围处理
                            this.View.Model.SetValue("FBillNo" + index + "_EXPORT", mDys.FirstOrDefault().GetDynamicValue<string>("BillNo" + index), i);
                            this.View.Model.SetValue("FBillSeq" + index + "_EXPORT", mDys.FirstOrDefault().GetDynamicValue<int>("BillSeq" + index), i);

                            DynamicObject _mtrlObjex = mDys.FirstOrDefault().GetDynamicValue<DynamicObject>("MtrlId" + index);
                            if (!_mtrlObjex.IsNullOrEmpty())
                            {
                                this.View.Model.SetValue("FMtrlId" + index + "_EXPORT", _mtrlObjex, i);
                                this.View.Model.SetValue("FMtrlName" + index + "_EXPORT", _mtrlObjex.GetDynamicValue<LocaleValue>("Name")[base.Context.UserLocale.LCID], i);
                                //规格型号
                                this.View.Model.SetValue("FMtrlModel" + index + "_EXPORT", _mtrlObjex.GetDynamicValue<LocaleValue>("Specification")[base.Context.UserLocale.LCID], i);
                            }
                            // The unit of the match decides the rounding of its quantities, which
                            // can differ from the order line's unit.
                            DynamicObject _unitObjex = mDys.FirstOrDefault().GetDynamicValue<DynamicObject>("UnitID" + index);
                            this.View.Model.SetValue("FUnitID" + index + "_EXPORT", _unitObjex, i);

                            this.View.Model.SetValue("FQty" + index + "_EXPORT", SetQty(_unitObjex, mDys.FirstOrDefault().GetDynamicValue<decimal>("Qty" + index)), i);
                            this.View.Model.SetValue("FPickQty" + index + "_EXPORT", SetQty(_unitObjex, mDys.FirstOrDefault().GetDynamicValue<decimal>("PickQty" + index)), i);
                            this.View.Model.SetValue("FInstockQty" + index + "_EXPORT", SetQty(_unitObjex, mDys.FirstOrDefault().GetDynamicValue<decimal>("InstockQty" + index)), i);
                            this.View.Model.SetValue("FPlanStartDate" + index + "_EXPORT", mDys.FirstOrDefault().GetDynamicValue<DateTime>("PlanStartDate" + index), i);
                            this.View.Model.SetValue("FPlanFinishDate" + index + "_EXPORT", mDys.FirstOrDefault().GetDynamicValue<DateTime>("PlanFinishDate" + index), i);

                            // Auxiliary property and bill type are set by id, from the "_Id"
                            // properties filled in SetTabEntryDatas.
                            this.View.Model.SetValue("FAuxPropId" + index + "_EXPORT", mDys.FirstOrDefault().GetDynamicValue<long>("AuxPropId" + index + "_Id"), i);
                            this.View.Model.SetValue("FMTONO" + index + "_EXPORT", mDys.FirstOrDefault().GetDynamicValue<string>("MTONO" + index), i);
                            this.View.Model.SetValue("FBillTypeId" + index + "_EXPORT", mDys.FirstOrDefault().GetDynamicValue<string>("BillTypeId" + index + "_Id"), i);
                            this.View.Model.SetValue("FSourceInfo" + index + "_EXPORT", mDys.FirstOrDefault().GetDynamicValue<string>("SourceInfo" + index), i);
                            this.View.Model.SetValue("FReserveType" + index + "_EXPORT", mDys.FirstOrDefault().GetDynamicValue<string>("ReserveType" + index), i);
                            this.View.Model.SetValue("FReserveQty" + index + "_EXPORT", mDys.FirstOrDefault().GetDynamicValue<decimal>("ReserveQty" + index), i);
                        }
                    }
                    // The row counter advances once per row of the block, whether or not any tab
                    // had a match for it.
                    tabIndex++;
                }

                // The next order line's block starts where this one ended.
                beginIndex = endIndex;
            }

            //还原查询条件
            this.View.Model.SetValue("FSaleNo", sBillNo);
            this.View.Model.SetValue("FForecastNo", fBillNo);
            this.View.Model.SetValue("FOrgId", orgId);
            this.View.Model.SetValue("FSoEntryId", soEntryIds);
            this.View.Model.SetValue("FFoEntryId", foEntryIds);
            this.View.Model.SetValue("FTrackMode", trackMode);

            #endregion

            //写入动态表 --其实直接获取动态表就可以 不需要写动态表
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection objs = this.View.Model.GetEntityDataObject(entity);
            foreach(DynamicObject obj in currEntyDatas)
            {
                objs.Add(obj);
            }

            // FEntity is redrawn to show the re-added order lines.
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 获取扩展字段集合
        /// </summary>
        /// <param name="ctx"></param>
        /// <param name="formId"></param>
        /// <returns></returns>
        private List<KeyValuePair<string, string>> GetExtFieldKeys(Context ctx, string formId)
        {
            // An empty list is returned when the operation or its parameter is missing, and
            // SetData then writes no extension fields.
            List<KeyValuePair<string, string>> extFields = new List<KeyValuePair<string, string>>();
            // Metadata is loaded by form id rather than taken from the view, so it is the stored
            // definition and not the runtime copy.
            FormMetadata meta = Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(ctx, formId, true) as FormMetadata;
            Kingdee.BOS.Core.Metadata.FormElement.Form form = meta.BusinessInfo.GetForm();
            // The operation is found by its operation name, case-insensitively, and then fetched
            // again by id to read its parameter.
            var defineOper = form.FormOperations.Where(
                w => w.Operation.EqualsIgnoreCase("SaleOrderFieldExt"))
                .FirstOrDefault();
            if (defineOper.IsNullOrEmpty())
            {
                return extFields;
            }
            Kingdee.BOS.Core.Metadata.FormElement.FormOperation _Operation = form.GetOperation(defineOper.Id);           
            // A missing operation, missing parameter or blank expression each leave the list
            // empty.
            if (_Operation.IsNullOrEmpty() || _Operation.Parmeter.IsNullOrEmpty()
                || _Operation.Parmeter.ExpressValue.IsNullOrEmptyOrWhiteSpace())
            {
                return extFields;
            }
            // Parsing the parameter text is done by MFGCommonUtil.GetParas. SetData reads only the
            // Value of each pair.
            extFields = MFGCommonUtil.GetParas(_Operation.Parmeter.ExpressValue);
            return extFields;
        }

        /// <summary>
        /// 获取数量
        /// </summary>
        /// <param name="unitObj">物料单位对象</param>
        /// <param name="qty">来源数量</param>
        /// <returns></returns>
        private decimal SetQty(DynamicObject unitObj, decimal qty)
        {
            // A null unit leaves the quantity unrounded.
            if (!unitObj.IsNullOrEmpty())
            {
                //处理明细的小数位
                decimal PickQty = IxbeNo.Core.BD.UnitConvert.RoundQty(qty,
                         unitObj.GetDynamicValue<long>("Precision", 0),
                         unitObj.GetDynamicValue<string>("RoundType", null));
                return PickQty;
            }
            return qty;
        }

        /// <summary>
        /// 设置金额
        /// </summary>
        /// <param name="currId"></param>
        /// <param name="amount"></param>
        /// <param name="precisionType">币别精度类型 1：单价精度；2：金额精度 </param>
        /// <returns></returns>
        private decimal SetPrice(DynamicObject currId, decimal amount, int precisionType)
        {
            // Digits default to 0, so a missing currency or a precision type other than 1 or 2
            // rounds to a whole number. For example, 99.4 becomes 99.
            int priceDigits = 0;
            if (!currId.IsNullOrEmpty())
            {
                switch (precisionType)
                {
                    case 1:
                        priceDigits = currId.GetDynamicValue<int>("PriceDigits");
                        break;
                    case 2:
                        priceDigits = currId.GetDynamicValue<int>("AmountDigits");
                        break;
                }
            }
            // MathUtil.Round applies the chosen number of digits to the price or amount.
            return MathUtil.Round(amount, priceDigits);
        }
        #endregion

        #region 界面显示数据monitor事件

        /// <summary>
        /// 显示订单单据列表
        /// </summary>
        private void ShowBill(long orgId, string formId, string key)
        {
            // A multi-select lookup list over the given form, restricted to the chosen
            // organization, with its filter scheme hidden.
            ListSelBillShowParameter param = new ListSelBillShowParameter();
            param.UseOrgId = orgId;
            param.FormId = formId;
            // A fixed permission item id is passed with the list request.
            param.PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad";
            param.IsShowApproved = true;
            param.IsShowFilter = false;
            param.MultiSelect = true;
            param.ParentPageId = this.View.PageId;
            param.IsLookUp = true;
            //过滤审核过的单据
            param.ListFilterParameter.Filter = " FDocumentStatus = 'C' AND FCancelStatus = 'A' ";
            this.View.ShowForm(param, res =>
            {
                // The callback runs when the list closes. Anything other than a selected-row
                // collection, or an empty selection, leaves the fields unchanged.
                object result = res.ReturnData;
                if (result is ListSelectedRowCollection)
                {
                    ListSelectedRowCollection billNos = result as ListSelectedRowCollection;
                    if (billNos.Count > 0)
                    {
                        object bNo = null;
                        // Distinct bill numbers are joined with ";". For example, entries 11 and
                        // 12 of SO1 and entry 21 of SO2 give "SO1;SO2".
                        bNo = string.Join(";",
                                          billNos.Select(w => w.BillNo).Distinct());
                        this.View.Model.SetValue(key, bNo);

                        //存储选中单据明细id
                        var entryIds = string.Join(";",
                                                      billNos.Select(s => s.EntryPrimaryKeyValue).Distinct().ToList());
                        // The field that opened the list decides which entry-id field is filled,
                        // so sales and forecast picks are kept apart.
                        if (key.EqualsIgnoreCase("FSaleNo"))
                        {
                            this.Model.SetValue("FSoEntryId", entryIds);
                        }
                        if (key.EqualsIgnoreCase("FForecastNo"))
                        {
                            this.Model.SetValue("FFoEntryId", entryIds);
                        }
                    }
                }

            });
        }

        /// <summary>
        /// 则初始化表单数据：转换公共参数
        /// </summary>
        private void InitDatas()
        {
            // All five collections are emptied so that nothing from the previous refresh reaches
            // the new tabs, the merge or the reports.
            if (!billDatas.IsEmpty())
            {
                billDatas.Clear();
            }
            if (!matchBillDatas.IsEmpty())
            {
                matchBillDatas.Clear();
            }
            if (!dicMatchDatas.IsEmpty())
            {
                dicMatchDatas.Clear();
            }
            if (!MatchOrmKeys.IsEmpty())
            {
                MatchOrmKeys.Clear();
            }
            if (!currEntyDatas.IsEmpty())
            {
                currEntyDatas.Clear();
            }

            // Match tab pages from the previous refresh are hidden again, and SetTabEntryDatas
            // shows only the groups found this time.
            TabControlAppearance tabControl = this.View.LayoutInfo.GetAppearance("FTab") as TabControlAppearance;
            foreach (TabPageAppearance tabPage in tabControl.TabPages)
            {
                if (tabPage.Key != "FTab_P0")
                {
                    View.GetControl(tabPage.Key).Visible = false;
                }
            }

            //生产进度跟踪界面清空
            Entity entity = this._currInfo.GetEntity("FLEntity");
            DynamicObjectCollection objs = this.View.Model.GetEntityDataObject(entity);
            objs.Clear();
            this.View.UpdateView("FLEntity");

            //1、清空合并页签后对生产进度跟踪界面进行赋值操作（移除动态表结构的所有列，构造字段不可编辑）
            int orderFieldCount = entity.Fields.Count();
            for (int i = orderFieldCount - 1; i >= 0; i--)
            {
                Field field = entity.Fields[i];
                _currInfo.Remove(field);
                Appearance appearance = _currLayout.GetAppearance(field.Key);
                _currLayout.Remove(appearance);
            }
            // The empty grid is recreated from the emptied appearance, read-only and without user
            // layout settings.
            EntryGrid grid = this.View.GetControl<EntryGrid>("FLEntity");
            grid.Enabled = false;//菜单禁用
            grid.SetAllowLayoutSetting(false);
            EntityAppearance appearance1 = _currLayout.GetEntityAppearance("FLEntity");
            grid.CreateDyanmicList(appearance1);
            // Called last, after the grid has been recreated.
            this.View.SendAynDynamicFormAction(this.View);
        }

        /// <summary>
        /// 转换公共参数，参数一多后续再统一考虑参数类
        /// </summary>
        private void GetDatas()
        {
            //获取数据
            TaskProxyItem loadingItem = new TaskProxyItem();
            List<object> para = new List<object>();
            para.Add(this.Context);
            loadingItem.ProgressQueryInterval = 1;
            loadingItem.Title = ResManager.LoadKDString("获取数据....", "0151515151805000013364", SubSystemType.MFG);
            // The order of steps matters: GetBillDatas fills billDatas, whose entry ids are then
            // sent to the match service.
            loadingItem.BizActionCallback = new Action<object[]>(o =>
            {
                IxbeNo.MFG.ServiceHelper.TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, loadingItem.TaskId, ResManager.LoadKDString("正在获取销售订单或预测单数据", "0151515151805000013365", SubSystemType.MFG));
                IxbeNo.MFG.ServiceHelper.TaskProxyServiceHelper.SetTaskProgressValue(this.Context, loadingItem.TaskId, 30);
                try
                {
                    //获取前端页面匹配参数
                    GetBillDatas();

                    //匹配订单规则
                    IxbeNo.MFG.ServiceHelper.TaskProxyServiceHelper.SetTaskProgressMessage(this.Context, loadingItem.TaskId, ResManager.LoadKDString("正在根据销售订单或预测单匹配订单数据", "0151515151805000013366", SubSystemType.MFG));
                    IxbeNo.MFG.ServiceHelper.TaskProxyServiceHelper.SetTaskProgressValue(this.Context, loadingItem.TaskId, 60);
                    // With no order lines the match service is not called, and matchBillDatas
                    // stays empty from InitDatas.
                    if (!this.billDatas.IsEmpty())
                    {
                        ProScheduleTrackOption option = new ProScheduleTrackOption();
                        // The entry ids come from every fetched line, including lines that
                        // GetBillDatas left out of FEntity. Matches for those lines are dropped in
                        // SetTabEntryDatas because no FEntity row has their key.
                        List<long> saleEntryIds = this.billDatas.Where(w => w.GetDynamicValue<string>("FormId") == "SAL_SaleOrder")
                            .Select(s => s.GetDynamicValue<long>("BillEntryId")).ToList();
                        List<long> forecastEntryIds = this.billDatas.Where(w => w.GetDynamicValue<string>("FormId") == "PLN_FORECAST")
                            .Select(s => s.GetDynamicValue<long>("BillEntryId")).ToList();
                        option.SalEntryIds = saleEntryIds;
                        option.ForecastEntryIds = forecastEntryIds;
                        //获取参数界面的单据显示参数
                        string mode = MFGBillUtil.GetValue<string>(this.Model, "FTrackMode");
                        option.TrackMode = mode;
                        //存储用户选择的单据类型
                        object billTypeSort = Model.OpenParameter.GetCustomParameter("BillTypeSort");
                        if (billTypeSort != null)
                        {
                            Dictionary<string, object> extendOption = new Dictionary<string, object>();
                            extendOption["BillTypeSort"] = billTypeSort;
                            option.extendOption = extendOption;
                        }                       
                        // The service result replaces the list wholesale.
                        matchBillDatas = ProScheduleTrackServiceHelper.GetMatchDatasByEntryIds(this.Context, option);
                    }

                }
                catch (Exception ex)
                {
                    Kingdee.BOS.Log.LoggerWithContext.Error(this.Context, "PRD_PROSCHEDULETRACK", ResManager.LoadKDString("获取数据异常", "0151515151805000013367", SubSystemType.MFG), ex);
                    View.ShowErrMessage(ResManager.LoadKDString("获取数据异常", "0151515151805000013367", SubSystemType.MFG) + ex.Message.ToString());
                }
            });

            //运行任务
            FormUtils.ShowLoadingForm(View, loadingItem, null, true, delegate (IOperationResult op)
            {
                // This message covers an empty fetch. A fetch that found lines but no matches
                // shows nothing and leaves the tabs hidden.
                if (op.IsSuccess && this.billDatas.IsEmpty())
                {
                    View.ShowMessage(ResManager.LoadKDString("未过滤出来数据，请重新选择过滤条件", "0151515151805000013368", SubSystemType.MFG));
                }
                if (op.IsSuccess && !this.matchBillDatas.IsEmpty())
                {
                    //标页赋值
                    SetTabEntryDatas();
                    //获取当前订单动态对象
                    currEntyDatas = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null).ToList();//订单
                    // This counts distinct FPROSCHETRACKID groups, the same grouping
                    // SetTabEntryDatas uses. More than ten means some groups got no tab page, and
                    // the user is warned.
                    int currRowsKey = matchBillDatas.OrderBy(o => o.GetDynamicValue<string>("FNUMBER"))
                                    .GroupBy(g => g.GetDynamicValue<string>("FPROSCHETRACKID")).ToDictionary(k => k.Key).Keys.Count();
                    if (currRowsKey > 10)
                    {
                        View.ShowWarnningMessage(ResManager.LoadKDString("查询数据关联的订单进度分组大于10个，无法完整展示数据，请优化订单进度分组或减少查询订单数量！", "0151515151805000013369", SubSystemType.MFG));
                    }

                }
            });
        }

        /// <summary>
        /// 获取原始数据 分类码处理
        /// </summary>
        private void GetBillDatas()
        {
            // The criteria are read from the model, whether typed, picked with ShowBill or set
            // from open parameters in OnLoad.
            long orgId = MFGBillUtil.GetValue<long>(this.View.Model, "FOrgId");
            string sBillNo = MFGBillUtil.GetValue<string>(this.View.Model, "FSaleNo");
            string fBillNo = MFGBillUtil.GetValue<string>(this.View.Model, "FForecastNo");
            ProScheduleTrackOption option = new ProScheduleTrackOption();
            option.OrgId = orgId;
            option.SalBillNo = sBillNo;
            option.ForecastNo = fBillNo;

            //调用生产进度跟踪服务类获取数据
            this.billDatas = ProScheduleTrackServiceHelper.GetOrderDatas(this.Context, option);

            //填充数据(FEntity 生产进度跟踪表)
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection objs = this.View.Model.GetEntityDataObject(entity);
            // FEntity is emptied even when the service returns nothing.
            objs.Clear();
            if (!this.billDatas.IsEmpty())
            {
                //获取用户参数
                string userParam = Kingdee.BOS.ServiceHelper.UserParamterServiceHelper.Load(this.Context, "PRD_PROSCHEDULETRACK", Context.UserId, "UserParameter");
                bool isMatchAll = userParam.EqualsIgnoreCase("True") ? true : false;
                List<long> saleEntryIds = new List<long>();
                List<long> fEntryIds = new List<long>();

                string sEntryIds = MFGBillUtil.GetValue<string>(Model, "FSoEntryId");
                if (!sEntryIds.IsNullOrEmptyOrWhiteSpace())
                {
                    saleEntryIds.AddRange(sEntryIds.Split(';').Select(s => s.ConvertTo<long>(0)).Distinct());
                }

                string fEnrtyIds = MFGBillUtil.GetValue<string>(Model, "FFoEntryId");
                if (!fEnrtyIds.IsNullOrEmptyOrWhiteSpace())
                {
                    fEntryIds.AddRange(fEnrtyIds.Split(';').Select(s => s.ConvertTo<long>(0)).Distinct());
                }
                // The lines are added between BeginIniti and EndIniti, so the field extension and
                // formatting below run on the full set.
                Model.BeginIniti();
                foreach (DynamicObject data in this.billDatas)
                {
                    // When the parameter is not True and both entry-id fields are empty, no line
                    // is added.
                    if (isMatchAll)
                    {
                        objs.Add(data);
                    }
                    else
                    {
                        string formId = data.GetDynamicValue<string>("FormId");
                        long orderEntryId = data.GetDynamicValue<long>("BillEntryId");
                        //此处根据选中的明细去添加
                        if ((formId.EqualsIgnoreCase("SAL_SaleOrder") && saleEntryIds.Contains(orderEntryId))
                            || (formId.EqualsIgnoreCase("PLN_FORECAST") && fEntryIds.Contains(orderEntryId)))
                        {
                            objs.Add(data);
                        }
                    }
                }
                // Extension fields are loaded while still inside the init block, using the FEntity
                // rows just added.
                LoadSaleOrderFieldExt();

                //对填充数据的结果进行设置格式
                Model.EndIniti();
                //数据赋值结束
                //处理隐藏部分字段对应跟踪信息：如金额、应收匹配信息
                List<string> priceAmountKey = GetPriceAmountFieldKey();
                List<string> finKey = GetFinDataFieldKey();
                // A fixed permission item id guards the price and amount columns. Without it these
                // columns are hidden, and the merge later hides their copies as well.
                if (!IsCanViewAmount("5e609c249e0e2a"))
                {
                    foreach (var key in priceAmountKey)
                    {
                        View.GetControl(key).Visible = false;
                    }
                }
                // A second fixed permission item id guards the receivable tracking columns in the
                // same way.
                if (!IsCanViewAmount("5e609c689e0e2d"))
                {
                    foreach (var key in finKey)
                    {
                        View.GetControl(key).Visible = false;
                    }
                }

                //处理超额入库属性只针对一个订单
                List<string> merge = new List<string> { "OverRecAmount" };
                MergeField(merge);
                View.UpdateView("FEntity");

                //刷新数据之后 获取数据结果只有当前订单动态对象
                currEntyDatas = this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null).ToList();//订单

            }

        }


        /// <summary>
        /// 1、将获取订单数据进行字段增强（调用通用销售的加载自定义属性）
        /// </summary>
        private void LoadSaleOrderFieldExt()
        {
            //通用销售操作名称为：SaleOrderFieldExt
            Kingdee.BOS.Core.Metadata.FormElement.FormOperation _Operation = this.View.BusinessInfo.GetForm().FormOperations.Where(
               w => w.Operation.EqualsIgnoreCase("SaleOrderFieldExt"))
               .FirstOrDefault();
            //先校验服务器是否安装HOTFIX包，否则会导致异常
            if (_Operation.IsNullOrEmpty())
            {
                return;
            }
            // The option tells the service where the order lines live (entry FEntity, property
            // Entity) and which fields hold their form id, bill id and entry id.
            ExtFieldMapOption option = new ExtFieldMapOption();
            option.FormId = "PRD_PROSCHEDULETRACK";
            option.EntryKey = "FEntity";
            option.EntryProp = "Entity";
            option.OperationNumber = _Operation.Id;
            option.BillFormIdKey = "FFormId";
            option.BillInterIdKey = "FBillId";
            option.BillEntryIdKey = "FBillEntryId";
            // The whole model data object is passed, so whatever the service loads applies to the
            // rows now in FEntity.
            option.Data = this.View.Model.DataObject;
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(Context, option);
        }


        /// <summary>
        /// 获取价格和金额字段属性
        /// </summary>
        private List<string> GetPriceAmountFieldKey()
        {

            // These keys are hidden together when the first view permission in GetBillDatas fails.
            // FOverRecAmount is included so the over-receipt amount is hidden with them.
            List<string> priceAmountKey = new List<string>();
            priceAmountKey.Add("FSETTLECURRID");
            priceAmountKey.Add("FPrice");
            priceAmountKey.Add("FALLAMOUNT");
            priceAmountKey.Add("FALREADYAMOUNT");
            priceAmountKey.Add("FRETURNSAMOUNT");
            //超额入库金额：只有一个订单编号才显示
            priceAmountKey.Add("FOverRecAmount");

            return priceAmountKey;
        }

        /// <summary>
        /// 获取财务应收跟踪字段属性
        /// </summary>
        private List<string> GetFinDataFieldKey()
        {
            // These keys are hidden together when the second view permission in GetBillDatas
            // fails.
            List<string> finKey = new List<string>();
            finKey.Add("FRecQty");
            finKey.Add("FRecAmount");
            finKey.Add("FWriteOffAmount");
            finKey.Add("FInvoiceQty");
            finKey.Add("FInvoiceAmount");
            finKey.Add("FRelatedPreAmount");
            finKey.Add("FRecAmounted");
            finKey.Add("FAutoMatchPreRecAmount");

            return finKey;
        }

        /// <summary>
        /// 合并结果 超额入库只取第一条
        /// </summary>
        /// <param name="propertys">动态对象属性集合</param>
        private void MergeField(List<string> propertys)
        {
            Entity entity = this.Model.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection objs = this.Model.GetEntityDataObject(entity);
            // Rows are grouped by BillId. Each bill's key stays in the dictionary only until its
            // first row has been seen.
            Dictionary<long, IGrouping<long, DynamicObject>> dysOrder = objs.GroupBy(g => g.GetDynamicValue<long>("BillId")).ToDictionary(x => x.Key);
            IGrouping<long, DynamicObject> dyOrder = null;
            foreach (var obj in objs)
            {
                //同一单据只保留第一行的值
                if (!dysOrder.TryGetValue(obj.GetDynamicValue<long>("BillId"), out dyOrder))
                {
                    //清空值
                    foreach (var pro in propertys)
                    {
                        obj.SetDynamicObjectItemValue(pro, 0);
                    }
                    continue;
                }
                // Removing the key is what makes every later row of the same bill take the zeroing
                // branch.
                dysOrder.Remove(dyOrder.Key);
            }
        }

        /// <summary>
        /// 是否有查看权限
        /// </summary>
        /// <param name="perItemId">权限项</param>
        private bool IsCanViewAmount(string perItemId)
        {
            BusinessObject bizObject = new BusinessObject();
            bizObject.Id = "PRD_PROSCHEDULETRACK";
            // This is a function permission check on PRD_PROSCHEDULETRACK for the given item, and
            // the Passed flag is returned.
            PermissionAuthResult authResult = PermissionServiceHelper.FuncPermissionAuth(this.Context, bizObject, perItemId);
            return authResult.Passed;
        }
        #endregion

        /// <summary>
        /// 订单进度跟踪表 标页结构 Entity子结构处理
        /// 每个标页分类显示
        /// </summary>
        private void SetTabEntryDatas()
        {
            // Matches are grouped by FPROSCHETRACKID after sorting by FNUMBER, and each group
            // becomes one tab page with its SubEntityN collection nested under every order line.
            TabControlAppearance tabControl = this.View.LayoutInfo.GetAppearance("FTab") as TabControlAppearance;
            //分类码分组
            var orderDatas = matchBillDatas.OrderBy(o => o.GetDynamicValue<string>("FNUMBER"))
                            .GroupBy(g => g.GetDynamicValue<string>("FPROSCHETRACKID")).ToDictionary(k => k.Key);
            //填充标页数据，最多10个
            int index = 1;
            //订单行按 单据标识_分录Id 分组
            DynamicObjectCollection orderRows = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity", null);
            // Order rows are keyed by form id, "_", entry id, for example "SAL_SaleOrder_1001".
            // Matches are joined to them through the same key built from SRCFORMID and SRCENTRYID.
            Dictionary<string, IGrouping<string, DynamicObject>> dicOrderRows = orderRows
                            .GroupBy(g => g.GetDynamicValue<string>("FormId") + "_" + g.GetDynamicValue<long>("BillEntryId"))
                            .ToDictionary(d => d.Key);
            foreach (var orderData in orderDatas)
            {
                // Only ten groups can be shown. Further groups are not filled, which is why
                // GetDatas warns when there are more than ten.
                if (index > 10)
                {
                    //超过10个不再填充
                    break;
                }
                // The first match's FDATAVALUE names the tab and later forms the group title in
                // ReBuildFields.
                var destKey = orderData.Value.FirstOrDefault().GetDynamicValue<string>("FDATAVALUE");
                // Page 0 is FTab_P0, so group n uses page n. This needs at least eleven tab pages
                // for ten groups.
                var tabPage = tabControl.TabPages[index];

                tabPage.Caption = new LocaleValue(destKey, Context.LogLocale.LCID);

                View.GetControl(tabPage.Key).Visible = true;
                View.GetControl(tabPage.Key).SetCustomPropertyValue("title", destKey);
                View.UpdateView(tabPage.Key);

                // 1、获取子动态表
                string EntityKey = "FSubEntity" + index;
                string FEntityKey = "SubEntity" + index;
                //获取对应结构
                Entity entity = View.BusinessInfo.GetEntity(EntityKey);
                DynamicObjectCollection objs = View.Model.GetEntityDataObject(entity);
                // The entity's model collection is cleared. The rows themselves go into each order
                // line's own SubEntityN collection below.
                objs.Clear();
                if (!orderData.Value.IsEmpty())
                {
                    string currKey = string.Empty;
                    // Seq restarts at 1 when the source key changes from the previous match. For
                    // example, matches for entries X, X, Y get 1, 2, 1, and SetData lays them on
                    // rows 1, 2 and 1 of their order blocks.
                    int seq = 1;//订单进度跟踪表的排序是从1开始
                    foreach (DynamicObject data in orderData.Value)
                    {
                        //区分原始单据标记
                        string formId = data.GetDynamicValue<string>("SRCFORMID");
                        long entryId = data.GetDynamicValue<long>("SRCENTRYID");
                        string matchKey = formId + "_" + entryId;
                        if (!currKey.EqualsIgnoreCase(matchKey))
                        {
                            seq = 1;
                        }
                        IGrouping<string, DynamicObject> orderRow;
                        // A match whose source line is not in FEntity is skipped, for instance a
                        // line that GetBillDatas filtered out.
                        if (dicOrderRows.TryGetValue(matchKey, out orderRow))
                        {
                            // The new row goes into the SubEntityN collection of the first order
                            // row with that key, so each order line keeps its own matches per tab.
                            var mdys = orderRow.FirstOrDefault().GetDynamicValue<DynamicObjectCollection>(FEntityKey, null);
                            // Each property name carries the tab number n, matching the numbered
                            // fields of FSubEntityN.
                            DynamicObject dataObj = new DynamicObject(entity.DynamicObjectType);
                            dataObj.SetDynamicObjectItemValue("BillNo" + index, data.GetDynamicValue<string>("BillNo"));
                            dataObj.SetDynamicObjectItemValue("BillSeq" + index, data.GetDynamicValue<int>("BillSeq"));
                            //对应动态属性
                            dataObj.SetDynamicObjectItemValue("MtrlId" + index + "_ID", data.GetDynamicValue<long>("MtrlId_ID"));
                            dataObj.SetDynamicObjectItemValue("UnitID" + index + "_ID", data.GetDynamicValue<long>("UnitID_Id"));
                            dataObj.SetDynamicObjectItemValue("BillDate" + index, data.GetDynamicValue<DateTime>("BILLDATE"));
                            dataObj.SetDynamicObjectItemValue("QTY" + index, data.GetDynamicValue<decimal>("QTY"));
                            dataObj.SetDynamicObjectItemValue("PickQty" + index, data.GetDynamicValue<decimal>("PickQty"));
                            dataObj.SetDynamicObjectItemValue("InstockQty" + index, data.GetDynamicValue<decimal>("InstockQty"));
                            dataObj.SetDynamicObjectItemValue("FORMID" + index, data.GetDynamicValue<string>("FORMID"));
                            dataObj.SetDynamicObjectItemValue("BILLID" + index, data.GetDynamicValue<string>("BILLID"));
                            dataObj.SetDynamicObjectItemValue("BILLENTRYID" + index, data.GetDynamicValue<string>("BILLENTRYID"));
                            dataObj.SetDynamicObjectItemValue("SRCENTRYID" + index, data.GetDynamicValue<string>("SRCENTRYID"));
                            dataObj.SetDynamicObjectItemValue("PLANSTARTDATE" + index, data.GetDynamicValue<DateTime>("PLANSTARTDATE"));
                            dataObj.SetDynamicObjectItemValue("PLANFINISHDATE" + index, data.GetDynamicValue<DateTime>("PLANFINISHDATE"));
                            dataObj.SetDynamicObjectItemValue("BillTypeId" + index + "_Id", data.GetDynamicValue<string>("BillTypeId_Id"));
                            dataObj.SetDynamicObjectItemValue("SourceInfo" + index, data.GetDynamicValue<string>("SourceInfo"));
                            dataObj.SetDynamicObjectItemValue("ReserveType" + index, data.GetDynamicValue<string>("ReserveType"));
                            dataObj.SetDynamicObjectItemValue("ReserveQty" + index, data.GetDynamicValue<string>("ReserveQty"));
                            dataObj.SetDynamicObjectItemValue("MTONO" + index, data.GetDynamicValue<string>("MTONO"));
                            dataObj.SetDynamicObjectItemValue("Seq", seq);
                            dataObj.SetDynamicObjectItemValue("AuxPropId" + index + "_ID", data.GetDynamicValue<long>("AuxPropId_Id"));
                            //加载引用对象
                            Kingdee.BOS.ServiceHelper.DBServiceHelper.LoadReferenceObject(this.Context, new DynamicObject[] { dataObj }, entity.DynamicObjectType, false);
                            mdys.Add(dataObj);
                            seq++;
                            currKey = matchKey;
                        }
                    }

                    //记录匹配结果关联关系，后续生产订单执行详情、委外、采购订单执行详情 使用
                    string destKeyData = orderData.Key + "_" + destKey;
                    dicMatchDatas.Add(destKeyData, EntityKey);
                    //存储匹配数据逻辑结果动态对象集合
                    MatchOrmKeys.Add(FEntityKey);
                }

                // 3、标页结构赋值
                View.UpdateView(EntityKey);
                index++;
            }
        }

        #region 单据列表弱控件

        #region 特殊处理
        /// <summary>
        /// 关联单据 单据、单据体、单据体Id关联
        /// </summary>
        private void ShowEntryBill(EntryButtonCellClickEventArgs e)
        {
            string sBillNo = string.Empty;
            string billFormId = string.Empty;
            // FBillNo10 is checked first because taking its last character would give "0" and not
            // 10.
            if (e.FieldKey.EqualsIgnoreCase("FBillNo10"))
            {
                sBillNo = MFGBillUtil.GetValue<string>(this.View.Model, e.FieldKey, e.Row, "", e.EntryKey);
                billFormId = MFGBillUtil.GetValue<string>(this.View.Model, "FFormId10", e.Row, "", e.EntryKey);
            }
            else if (e.FieldKey.EqualsIgnoreCase("FBillNo"))
            {
                sBillNo = MFGBillUtil.GetValue<string>(this.View.Model, e.FieldKey, e.Row, "", e.EntryKey);
                billFormId = MFGBillUtil.GetValue<string>(this.View.Model, "FFormId", e.Row, "", e.EntryKey);
            }
            else
            {
                // For the other tab grids the last character of the key is the tab number. For
                // example, a click on "FBillNo3" reads FBillNo3 and FFormId3. This holds only for
                // tabs 1 to 9.
                string index = e.FieldKey.Substring(e.FieldKey.Length - 1, 1);
                sBillNo = MFGBillUtil.GetValue<string>(this.View.Model, "FBillNo" + index, e.Row, "", e.EntryKey);
                billFormId = MFGBillUtil.GetValue<string>(this.View.Model, "FFormId" + index, e.Row, "", e.EntryKey);
            }

            // The document id is looked up by bill number, with the number bound as the @BillNo
            // parameter rather than placed in the filter text.
            QueryBuilderParemeter param = new QueryBuilderParemeter();
            param.SelectItems.Add(new SelectorItemInfo("FID"));
            param.FilterClauseWihtKey = " FBillNo = @BillNo ";
            param.FormId = billFormId;
            // Without a form id no query is made and nothing opens.
            if (!billFormId.IsNullOrEmptyOrWhiteSpace())
            {
                List<SqlParam> sqlParams = new List<SqlParam>();
                sqlParams.Add(new SqlParam("@BillNo", KDDbType.String, sBillNo));
                DynamicObjectCollection fObj = QueryServiceHelper.GetDynamicObjectCollection(this.Context,
                                                                                             param, sqlParams);
                if (fObj != null && fObj.Count > 0)
                {
                    // The first result's first column is the FID. If several bills of that form
                    // share the number, the first one returned is opened in view mode.
                    long orderId = Convert.ToInt64(fObj[0][0]);
                    MFGBillUtil.ShowBillForm(View, billFormId, orderId, OperationStatus.VIEW);
                }

            }

        }
        #endregion
        #endregion

    }

}
