/*
 * Builds and edits a grid of the daily schedule lines of production orders, and lets the user
 * cancel scheduling for chosen lines. On Refresh, FillScheduleDetailEntity turns the header fields
 * into a MoSchedulDetailOption and calls the detail service. It can re-spread the in-stock
 * quantities through UpdateInstockQty, then sorts the rows and puts them straight into the FEntity
 * grid. Header edits cascade through DataChanged, so a change to a parent filter clears the
 * filters and rows that depend on it. Cancelling runs as a background task from ScheduleCancelAll,
 * after validateCanScheduleCancel has removed the rows that system parameters forbid; the callback
 * then deletes the rows of orders that succeeded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.CommonFilter;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.Common;
using IxbeNo.MFG.BusinessCommon;
using IxbeNo.Core.MFG.PLN.ParamOption;
using IxbeNo.Core.MFG.PRD.MoSchedulDetail;
using Kingdee.BOS.Core.Validation;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using IxbeNo.MFG.ServiceHelper.PRD;
using IxbeNo.MFG.ServiceHelper;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// The plug-in keeps no fields of its own; every method reads the current header values from
    /// the view model when it runs, so results always follow what is on screen at that moment.
    /// </summary>
    [Description("生产订单排产明细")]
    public class MoSchedulDetailRpt : AbstractDynamicFormPlugIn
    {
        #region 插件重写

        /// <summary>
        /// PreOpenForm
        /// </summary>
        /// <param name="e"></param>
        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            // The license check needs only the opening context, so it runs here before the form's
            // model and load events come into play.
            base.PreOpenForm(e);
            // 检查是否允许生产调度
            MFGLicenseVerifier.CheckDailyProduction(e.Context, 300);
        }

        /// <summary>
        /// 加载时设置默认截止日期
        /// </summary>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // 默认截止日期=截止日期+3天
            DateTime deadLine = MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleDeadLine");
            // The deadline is moved three days past its loaded value and set to the end of that
            // day; for example, a loaded deadline on day D at any hour becomes day D+3 at its last
            // moment, so all of that day's schedule lines fall inside the range.
            this.View.Model.SetValue("FScheduleDeadLine", DateTimeFormatUtils.EndDateTimeOfDay(deadLine.AddDays(3)));
        }

        /// <summary>
        /// 单据头工具栏按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            switch (e.BarItemKey)
            {
                // Refresh is cancelled with an error, and the grid is left as it was, when
                // RefreashVerify fails (currently only when no production organization is chosen).
                case "tbRefresh"://刷新
                    string errMsg = string.Empty;
                    if (!this.RefreashVerify(out errMsg))
                    {
                        this.View.ShowErrMessage(errMsg);
                        e.Cancel = true;
                        return;
                    }
                    this.FillScheduleDetailEntity();
                    break;
                case "tbExit"://退出
                    this.View.Close();
                    break;
            }
        }

        /// <summary>
        /// 引出、打印权限校验
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeDoOperation(BeforeDoOperationEventArgs e)
        {
            base.BeforeDoOperation(e);

            // Only export and print are gated here; other operations pass through untouched.
            if (e.Operation.FormOperation.IsEqualOperation("EntityExport") || 
                e.Operation.FormOperation.IsEqualOperation("Print"))
            {
                // Permission is checked against this form's own id and the permission item of the
                // operation being run, so each of the two operations can be granted separately.
                bool result = MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, this.View.BillBusinessInfo.GetForm().Id,
                    e.Operation.FormOperation.PermissionItemId);
                if (!result)
                {
                    // The operation name is taken in the user's locale, so the message names the
                    // action the way the user sees it.
                    this.View.ShowErrMessage(string.Format(ResManager.LoadKDString("没有生产订单排产明细的{0}权限", "0151515153530000017902"), e.Operation.FormOperation.OperationName[this.Context.UserLocale.LCID]));
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// 值更新前校验排产日期与截止日期
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);

            switch (e.Key)
            {
                case "FScheduleStartDate":
                    {
                        // A new start date (e.Value) is checked against the deadline currently
                        // held in the model; an equal date passes, a later one is rejected by
                        // cancelling, so the model keeps the old start. A null value converts to
                        // DateTime.MinValue and so always passes.
                        DateTime scheduleStartDate = MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleDeadLine");
                        if (scheduleStartDate < Convert.ToDateTime(e.Value))
                        {
                            // 排产日期不能大于截止日期【至】,请重新输入！
                            this.View.ShowErrMessage(ResManager.LoadKDString("排产日期不能大于截止日期【至】,请重新输入！", "0151515153530000021015"));
                            e.Cancel = true;
                            return;
                        }
                    }
                    break;
                case "FScheduleDeadLine":
                    {
                        // The mirror check for the deadline: a new deadline earlier than the
                        // current start date is rejected. Clearing the deadline turns e.Value into
                        // DateTime.MinValue, which is rejected whenever a start date later than
                        // that is set.
                        DateTime scheduleStartDate = MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleStartDate");
                        if (scheduleStartDate > Convert.ToDateTime(e.Value))
                        {
                            // 截止日期【至】不能小于排产日期,请重新输入！
                            this.View.ShowErrMessage(ResManager.LoadKDString("截止日期【至】不能小于排产日期,请重新输入！", "0151515153530000021016"));
                            e.Cancel = true;
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// F7选择前，对产线和生产订单进行过滤
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            //生产订单过滤
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                case "FHeadPrdLine":
                    // Production lines can only be picked once an organization and at least one
                    // workshop are set; SplitBaseData returns null for an empty workshop list,
                    // which ListUtils.IsEmpty also treats as empty.
                    long orgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
                    var lstWorkshopIds = SplitBaseData("FHeadWorkShopID");
                    if ((orgId <= 0) || (ListUtils.IsEmpty(lstWorkshopIds)))
                    {
                        // 请先录入车间和组织
                        this.View.ShowMessage(ResManager.LoadKDString("请先录入车间和组织！", "0151515153530000012874"));
                        e.Cancel = true;
                        return;
                    }

                    // The restriction is added to any filter the lookup already carries instead of
                    // replacing it; e.g. organization 100001 with workshops 5 and 7 gives
                    // "FUseOrgId = 100001 AND FWorkShopID IN (5,7)".
                    if (string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
                    {
                        e.ListFilterParameter.Filter = string.Format("FUseOrgId = {0} AND FWorkShopID IN ({1})", orgId, string.Join(",", lstWorkshopIds));
                    }
                    else
                    {
                        e.ListFilterParameter.Filter += " AND " + string.Format("FUseOrgId = {0} AND FWorkShopID IN ({1}) ", orgId, string.Join(",", lstWorkshopIds));
                    }
                    break;
                case "FBillNo":
                    // Order numbers do not use the standard lookup; SelectMoBillNo opens its own
                    // filtered list and writes the chosen numbers back into FBillNo.
                    this.SelectMoBillNo(e);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// DataChanged事件，用于界面联动后将UI改动后认为变化的内容保存到界面控件绑定的数据包
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Key)
            {
                // Changing the organization clears both the workshop and the line, because their
                // earlier values were filtered by the old organization.
                case "FPrdOrgId":
                    this.View.Model.SetValue("FHeadPrdLine", null);
                    this.View.Model.SetValue("FHeadWorkShopID", null);
                    break;
                case "FHeadWorkShopID":
                    this.View.Model.SetValue("FHeadPrdLine", null);
                    break;
                case "FHeadPrdLine":
                    // Any change of production line clears the detail grid, so rows from an
                    // earlier query are not shown under a different line filter.
                    this.ClearScheduleDetail("FEntity");
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// 单据体工具栏按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void EntryBarItemClick(BarItemClickEventArgs e)
        {
            base.EntryBarItemClick(e);

            switch (e.BarItemKey)
            {
                case "tbCancleSchedule":
                    // The dialog is asynchronous; ScheduleCancelAll runs only inside the callback
                    // and only when the user answers Yes.
                    this.View.ShowMessage(ResManager.LoadKDString("是否取消排产？", "0151515153530000012875"), MessageBoxOptions.YesNo, (ret) =>
                    {
                        if (ret == MessageBoxResult.Yes)
                        {
                            ScheduleCancelAll();
                        }
                    });
                    break;
            }
        }

        /// <summary>
        /// 单据体按钮列点击事件。
        /// </summary>
        /// <param name="e"></param>
        public override void EntryButtonCellClick(EntryButtonCellClickEventArgs e)
        {
            base.EntryButtonCellClick(e);
            // Clicking the order-number button cell opens that production order, but only for
            // users holding the order's view permission.
            if (Kingdee.BOS.Util.StringUtils.EqualsIgnoreCase(e.FieldKey, "FMOBillNo"))
            {
                // 没有生产订单的“查看”权限！
                if (!Convert.ToBoolean(MFGCommonUtil.AuthPermissionBeforeShowF7Form(this.View, "PRD_MO", "6e44119a58cb4a8e86f6c385e14a17ad")))
                {
                    this.View.ShowMessage(ResManager.LoadKDString("没有生产订单的“查看”权限！", "015078000018911"));
                    return;
                }
                // A row index of -1 means no entry row, so nothing is opened.
                if (e.Row != -1)
                {
                    string values = string.Empty;

                    values = MFGBillUtil.GetValue<string>(this.View.Model, "FMOBillNo", e.Row);

                    // The order's internal id is looked up by its bill number with data
                    // permissions applied, so an order outside the user's data scope returns no
                    // row and nothing opens. A null cell is sent as an empty string so the
                    // parameter always has a value.
                    QueryBuilderParemeter queryBuilderParemeter = new QueryBuilderParemeter();
                    queryBuilderParemeter.SelectItems.Add(new SelectorItemInfo("FID"));
                    queryBuilderParemeter.FilterClauseWihtKey = " FBillNo = @BillNo ";
                    queryBuilderParemeter.FormId = "PRD_MO";
                    queryBuilderParemeter.RequiresDataPermission = true;

                    List<SqlParam> paramList = new List<SqlParam> { new SqlParam("@BillNo", KDDbType.String, values ?? string.Empty) };
                    DynamicObjectCollection moInfo = QueryServiceHelper.GetDynamicObjectCollection(this.Context, queryBuilderParemeter, paramList);
                    if (moInfo != null && moInfo.Count > 0)
                    {
                        // The first column of the first row is the selected FID; if several orders
                        // shared the number, only the first one returned is opened.
                        long interId = Convert.ToInt64(moInfo[0][0]);
                        MFGBillUtil.ShowBillForm(this.View, "PRD_MO", interId, OperationStatus.EDIT);
                    }
                }
            }
        }

        public override void OnPrepareNotePrintData(PreparePrintDataEventArgs e)
        {
            base.OnPrepareNotePrintData(e);
            List<DynamicObject> dataObjectsToSetSource = null;
            // The header data source gets the single model data object, and FEntity gets every
            // grid row; any other data source is handed on with a null list.
            if (e.DataSourceId.Equals("FBillHead", StringComparison.OrdinalIgnoreCase))
            {
                dataObjectsToSetSource = new[] { this.View.Model.DataObject }.ToList();
            }
            if (e.DataSourceId.Equals("FEntity", StringComparison.OrdinalIgnoreCase))
            {
                dataObjectsToSetSource = this.Model.GetEntityDataObject(this.View.BusinessInfo.GetEntity("FEntity")).ToList();
            }
            e.DataObjects = MFGCommonUtil.ReflushDynamicObjectTypeSource(this.View, this.View.BusinessInfo, e.DataSourceId, e.DynamicObjectType, dataObjectsToSetSource);
        }
        #endregion

        #region private method

        /// <summary>
        /// 查询取数并填充排产明细分录
        /// </summary>
        /// <returns></returns>
        private void FillScheduleDetailEntity()
        {
            // The grid collection is taken up front, but it is cleared only after the service call
            // succeeds, so a failed query leaves the previous rows on screen.
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entryCollection = this.View.Model.GetEntityDataObject(entity);
            // 条件组装
            MoSchedulDetailOption options = new MoSchedulDetailOption();
            options.PrdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
            options.ScheduleDeadLine = MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleDeadLine");
            options.ScheduleDate = MFGBillUtil.GetValue<DateTime>(this.Model, "FScheduleStartDate");
            options.WorkShopIds = SplitBaseData("FHeadWorkShopID");
            options.PrdLineIds = SplitBaseData("FHeadPrdLine");
            options.MaterialIds = SplitBaseData("FHeadMaterialId");
            options.MoBillNos = SplitMoBillNo();
            // An empty basis value falls back to "1", so a blank field behaves the same as
            // choosing basis 1.
            options.InstockQtyBasisOfValue = ((MFGBillUtil.GetValue<string>(this.Model, "FInstockQtyBasisOfValue")).IsNullOrEmptyOrWhiteSpace()) ? "1" : MFGBillUtil.GetValue<string>(this.Model, "FInstockQtyBasisOfValue");
            var operationResult = IxbeNo.MFG.ServiceHelper.PRD.MoSchedulDetailServiceHelper.GetMoScheduleDetailData(this.Context, options);
            if (!operationResult.IsSuccess)
            {
                FormUtils.ShowOperationResult(this.View, operationResult);
                return;
            }

            List<DynamicObject> lstOrderNo = (List<DynamicObject>)operationResult.FuncResult;

            // Rows are replaced wholesale; nothing from the previous query is merged with the new
            // result.
            entryCollection.Clear();

            //以工单内码为key，进行分组
            var resultlstOrderByMoEntryId = lstOrderNo.GroupBy(x => x.GetDynamicObjectItemValue<long>("MoEntryId", 0)).ToDictionary(x => x.Key, x=>x);
            if (options.InstockQtyBasisOfValue.Equals("1"))
            {
                // With basis "1" the list is replaced by the rows UpdateInstockQty returns; every
                // row of every group is added back exactly once, so the row count is kept.
                lstOrderNo = UpdateInstockQty(resultlstOrderByMoEntryId);
            }
            //按计划开工日期、车间、产线和工单排序
            lstOrderNo = lstOrderNo.OrderBy(x => x.GetDynamicObjectItemValue<DateTime>("PlanStartDateNew"))
                .ThenBy(x => x.GetDynamicObjectItemValue<long>("WorkshopID_Id"))
                .ThenBy(x => x.GetDynamicObjectItemValue<long>("PrdLineId_Id"))
                .ThenBy(x => x.GetDynamicObjectItemValue<long>("MoId")).ToList();

            foreach (var reportData in lstOrderNo)
            {
                // The service's DynamicObjects are added directly as grid rows, so their
                // properties must match the FEntity structure.
                entryCollection.Add(reportData);
            }
            // The extended field mapping runs after the rows are in place, because it reads FMoId
            // and FMoEntryId from the model's data object.
            LoadMoEntryFieldMaps("FEntity", "Entity", "FMoId", "FMoEntryId", "MappingMOField");
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 获取自定义字段信息
        /// </summary>
        /// <param name="entryKey"></param>
        /// <param name="entryProp"></param>
        /// <param name="billInterIdKey"></param>
        /// <param name="billEntryIdKey"></param>
        /// <param name="operationName"></param>
        private void LoadMoEntryFieldMaps(string entryKey, string entryProp, string billInterIdKey, string billEntryIdKey, string operationName)
        {
            // The operation named by operationName is matched case-insensitively; when it is
            // empty, no custom fields are loaded.
            FormOperation operation = this.View.BusinessInfo.GetForm().FormOperations.Where(w => StringUtils.EqualsIgnoreCase(w.Operation, operationName)).First();
            if (ObjectUtils.IsNullOrEmpty(operation))
            {
                return;
            }

            // The option tells the service which grid and which order-id keys to use to map fields
            // of PRD_MO onto this report's rows; the whole model data object is passed so the rows
            // can be filled in place.
            ExtFieldMapOption option = new ExtFieldMapOption();
            option.FormId = "PRD_MoSchedulDetailRpt";
            option.EntryKey = entryKey;
            option.EntryProp = entryProp;
            option.OperationNumber = operationName;
            option.BillFormId = "PRD_MO";
            option.BillInterIdKey = billInterIdKey;
            option.BillEntryIdKey = billEntryIdKey;
            option.Data = this.View.Model.DataObject;
            SupplyDemandStateRptServiceHelper.LoadCustPropertyByEFM(this.Context, option);
        }

        /// <summary>
        /// 更新各分录入库数量
        /// </summary>
        /// <param name="resultlstOrderByMoEntryId"></param>
        /// <returns></returns>
        private List<DynamicObject> UpdateInstockQty(Dictionary<long, IGrouping<long, DynamicObject>> resultlstOrderByMoEntryId)
        {
            // For each order line, spreads the planned in-stock quantity over its schedule days in
            // date order, and returns all processed rows in one flat list; an empty dictionary
            // returns an empty list.
            List<DynamicObject> lstReturn = new List<DynamicObject>();
            if (ListUtils.IsEmpty(resultlstOrderByMoEntryId))
            {
                return lstReturn;
            }
            var lstMoEntryIds = resultlstOrderByMoEntryId.Keys.ToList();
            //入库下限计数基本
            var instockQtyBasisOfValue = ((MFGBillUtil.GetValue<string>(this.Model, "FInstockQtyBasisOfValue")).IsNullOrEmptyOrWhiteSpace()) ? "1" : MFGBillUtil.GetValue<string>(this.Model, "FInstockQtyBasisOfValue");

            foreach (var moEntryId in lstMoEntryIds)
            {
                IGrouping<long, DynamicObject> operationObjGroup = null;
                if (resultlstOrderByMoEntryId.TryGetValue(moEntryId, out operationObjGroup))
                {
                    // The plan values are read from the group's first row as the service returned
                    // it, while the spreading walks the same rows sorted by planned start date.
                    var lstOrderByDate = operationObjGroup.OrderBy(x => x.GetDynamicObjectItemValue<DateTime>("PlanStartDateNew")).ToList();
                    var firstOperationObj = operationObjGroup.FirstOrDefault();
                    var planInStockQty = firstOperationObj.GetDynamicObjectItemValue<decimal>("InstockQty");
                    var planInStockBaseQty = firstOperationObj.GetDynamicObjectItemValue<decimal>("BaseInstockQty");

                    // 排产数量
                    // 排产基本数量
                    decimal qty = 0;
                    decimal baseQty = 0;
                    // 校验标识
                    int seq = 0;
                    // 在此循环的时候订单中所有安排的日期都已经  PlanStartDateNew 按工单排产日期从小—大
                    foreach (var operationObj in lstOrderByDate)
                    {
                        seq++;
                        // Once the remaining planned base quantity is zero (from the start, or
                        // used up by an earlier day), every further day gets zero in-stock
                        // quantity.
                        if (planInStockBaseQty == 0)
                        {
                            operationObj.SetDynamicObjectItemValue("BaseInstockQty", 0);
                            operationObj.SetDynamicObjectItemValue("InstockQty", 0);
                            lstReturn.Add(operationObj);
                            continue;
                        }
                        // 已安排排产基本数量 小于 计划入库数量，继续往后排产
                        if (operationObj.GetDynamicObjectItemValue<decimal>("BaseScheduledQty") < planInStockBaseQty)
                        {
                            // Worked example with plan 100 and days of 30, 40 and 20 base: day 1
                            // gets 30 (left 70, sum 30), day 2 gets 40 (left 30, sum 70), and day
                            // 3, the last, takes the last-row path below.
                            if (instockQtyBasisOfValue == "1")
                            {
                                //最后一条
                                if (seq == lstOrderByDate.Count())
                                {
                                    //最后一笔的剩余数量
                                    var instockQty = operationObj.GetDynamicObjectItemValue<decimal>("InstockQty") - qty;
                                    // On the last day, the in-stock quantity is that row's own
                                    // BaseInstockQty minus the sum of earlier days; e.g. 100 - 70
                                    // = 30. The row is added here, and the loop breaks before the
                                    // shared add at the end.
                                    var baseInstockQty = operationObj.GetDynamicObjectItemValue<decimal>("BaseInstockQty") - baseQty;

                                    operationObj.SetDynamicObjectItemValue("BaseInstockQty", baseInstockQty);
                                    operationObj.SetDynamicObjectItemValue("InstockQty", instockQty);
                                    lstReturn.Add(operationObj);
                                    break;
                                }

                                // （入库BOM）排产基数 = 入库BOM对应分录 下所有排产的数量
                                // (入库BOM)排产基本数量 = 入库BOM对应分录 下所有排产的基本数量
                                qty += operationObj.GetDynamicObjectItemValue<decimal>("ScheduledQty");
                                // Running sums of the scheduled quantities of earlier days, used
                                // only by the last-day remainder above.
                                baseQty += operationObj.GetDynamicObjectItemValue<decimal>("BaseScheduledQty");

                            }
                            // A day scheduled for less than what remains is counted as fully put
                            // in stock, and its scheduled quantity is subtracted from the
                            // remaining plan.
                            operationObj.SetDynamicObjectItemValue("BaseInstockQty", operationObj.GetDynamicObjectItemValue<decimal>("BaseScheduledQty"));
                            operationObj.SetDynamicObjectItemValue("InstockQty", operationObj.GetDynamicObjectItemValue<decimal>("ScheduledQty"));

                            planInStockBaseQty -= operationObj.GetDynamicObjectItemValue<decimal>("BaseScheduledQty");
                            planInStockQty -= operationObj.GetDynamicObjectItemValue<decimal>("ScheduledQty");

                        }
                        else
                        {
                            // A day whose scheduled quantity reaches or exceeds what remains gets
                            // only the remainder; e.g. 50 scheduled with 30 left gives 30. The
                            // remainder then drops to zero, so all later days get zero.
                            operationObj.SetDynamicObjectItemValue("BaseInstockQty", planInStockBaseQty);
                            operationObj.SetDynamicObjectItemValue("InstockQty", planInStockQty);
                            planInStockBaseQty = 0;
                            planInStockQty = 0;
                        }
                        // Rows from the partial and remainder branches are added here, and
                        // zero-plan and last-day rows are added earlier, so each row is added
                        // once.
                        lstReturn.Add(operationObj);
                    }
                }
            }
            return lstReturn;
        }

        /// <summary>
        /// 拆分与基础资料相关的值
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private List<long> SplitBaseData(string key)
        {
            List<long> lstBaseDataIds = new List<long>();

            // Multi-select base-data fields hold a collection of rows, each with a reference id
            // property named after the field.
            DynamicObjectCollection dataCol = MFGBillUtil.GetValue<DynamicObjectCollection>(this.Model, key);
            if (ListUtils.IsEmpty(dataCol))
            {
                // Null, not an empty list, is returned for an empty selection; callers and the
                // option object treat null as "no restriction".
                return null;
            }
            // An unknown key gives an empty, non-null list; a row without an id adds 0.
            switch (key)
            {
                case "FHeadWorkShopID":
                    lstBaseDataIds.AddRange(dataCol.Select(s => s.GetDynamicObjectItemValue<long>("HeadWorkShopID_Id", 0)));
                    break;

                case "FHeadPrdLine":
                    lstBaseDataIds.AddRange(dataCol.Select(s => s.GetDynamicObjectItemValue<long>("HeadPrdLine_Id", 0)));
                    break;

                case "FHeadMaterialId":
                    lstBaseDataIds.AddRange(dataCol.Select(s => s.GetDynamicObjectItemValue<long>("HeadMaterialId_Id", 0)));
                    break;

                default:
                    break;
            }

            return lstBaseDataIds;
        }

        /// <summary>
        /// 拆分生产订单编号
        /// </summary>
        /// <returns></returns>
        private List<string> SplitMoBillNo()
        {
            List<string> lstMoBillNos = new List<string>();
            string moBillNoInfo = MFGBillUtil.GetValue<string>(this.Model, "FBillNo");
            // A blank field returns null, so the service applies no order-number filter.
            if (moBillNoInfo.IsNullOrEmptyOrWhiteSpace())
            {
                return null;
            }
            // The field holds numbers joined with ';' by GetBillNoByF7; every piece is kept as is,
            // so "A;;B" yields an empty entry between A and B.
            string[] splitNos = moBillNoInfo.Split(';');
            for (int i = 0; i < splitNos.Length; i++)
            {
                lstMoBillNos.Add(splitNos[i]);
            }
            return lstMoBillNos;
        }

        /// <summary>
        /// 点击刷新按钮时，对必填项的校验
        /// </summary>
        /// <param name="errMsg"></param>
        /// <returns></returns>
        private bool RefreashVerify(out string errMsg)
        {
            // Only the production organization is required; messages are collected with
            // AppendLine, so errMsg ends with a line break when set.
            bool result = true;
            StringBuilder verifyMsg = new StringBuilder();
            var prdOrgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
            if (prdOrgId <= 0)
            {
                // 请选择生产组织!
                verifyMsg.AppendLine(ResManager.LoadKDString("请选择生产组织!", "0151515153530000012876"));
                result = false;
            }

            errMsg = verifyMsg.ToString();
            return result;
        }

        /// <summary>
        /// 选择生产订单过滤
        /// </summary>
        /// <param name="e"></param>
        private void SelectMoBillNo(BeforeF7SelectEventArgs e)
        {
            string errMsg = string.Empty;
            // An order can only be picked once an organization is chosen, because the filter below
            // is built on it.
            if (!this.RefreashVerify(out errMsg))
            {
                this.View.ShowErrMessage(errMsg);
                e.Cancel = true;
                return;
            }
            long orgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");
            var lstWorkshopIds = SplitBaseData("FHeadWorkShopID");

            StringBuilder filter = new StringBuilder();
            // The filter keeps production type 1, document status C, cancel status A,
            // non-suspended orders, and FStatus values 2, 4, 3, 5, 6 and 7 of the chosen
            // organization. The placeholders are out of order: {4} is the organization id.
            filter.AppendLine(string.Format(" FProductType='1' AND FDocumentStatus = '{0}' AND FCancelStatus = 'A' AND FIsSuspend ='0' " +
                 "AND FStatus in ('{1}','{2}','{3}','{5}','{6}','{7}')" +
                 "   AND FPRDORGID = {4} ",
                 'C', 2, 4, 3, orgId, 5, 6, 7));
            // Workshops narrow the list only when some are chosen; with none, orders from every
            // workshop of the organization are offered.
            if (!ListUtils.IsEmpty(lstWorkshopIds))
            {
                filter.AppendLine(string.Format(" AND FWORKSHOPID IN ({0})", string.Join(",", lstWorkshopIds)));
            }
            this.GetBillNoByF7(e, "PRD_MO", filter.ToString());

        }

        /// <summary>
        /// 通过F7弹出下级单据时，对下级单进行条件过滤。
        /// </summary>
        /// <param name="e"></param>
        /// <param name="filter"></param>
        /// <param name="formID"></param>
        private void GetBillNoByF7(BeforeF7SelectEventArgs e, string formId, string filter = "")
        {
            // An empty form id opens nothing.
            if (formId.Length == 0)
            {
                return;
            }
            // The list opens in lookup mode with the view permission item, the given filter and
            // ascending bill-number order, and with this page as parent so the result returns to
            // the callback.
            ListSelBillShowParameter param = new ListSelBillShowParameter
            {
                FormId = formId,
                PermissionItemId = "6e44119a58cb4a8e86f6c385e14a17ad",   //查看
                ParentPageId = this.View.PageId,
                IsShowApproved = e.IsShowApproved,
                IsLookUp = true,
                ListFilterParameter = new ListRegularFilterParameter
                {
                    Filter = filter,
                    OrderBy = " FBILLNO ASC "
                }
            };

            this.View.ShowForm(param, (result) =>
            {
                long primaryKeyValue;
                // The callback does nothing when the list is closed without a selection.
                if (result != null && result.ReturnData != null && (result.ReturnData as ListSelectedRowCollection).Count > 0)
                {
                    ListSelectedRowCollection selectedData = (ListSelectedRowCollection)result.ReturnData;
                    if (long.TryParse(selectedData[0].EntryPrimaryKeyValue, out primaryKeyValue) && primaryKeyValue <= 0)
                    {
                        // 请选择生产订单的一条分录
                        this.View.ShowMessage(ResManager.LoadKDString("请选择生产订单的一条分录", "015078000002333"));
                        return;
                    }
                    string errMsg = string.Empty;
                    // 收集单据编码
                    foreach (var item in selectedData)
                    {
                        // One bill number is written per selected row and joined with ';', e.g.
                        // "MO001;MO002"; choosing several rows of one order repeats its number.
                        errMsg = errMsg + item.BillNo + ";";
                    }
                    this.View.Model.SetValue("FBillNo", errMsg.TrimEnd(';'));
                }
            });

        }

        /// <summary>
        /// 清空排产明细
        /// </summary>
        /// <param name="entityKey"></param>
        private void ClearScheduleDetail(string entityKey)
        {
            // Clearing the collection and then UpdateView is needed to empty the grid on screen as
            // well as in the model.
            Entity entity = this.View.BusinessInfo.GetEntity(entityKey);
            DynamicObjectCollection entryCollection = this.View.Model.GetEntityDataObject(entity);
            entryCollection.Clear();
            this.View.UpdateView(entityKey);
        }

        /// <summary>
        /// 获取当前单据体明细数据（所有复选框为true的数据）
        /// </summary>
        /// <param name="entityOrmKey"></param>
        /// <param name="fieldOrmKey"></param>
        /// <returns></returns>
        private List<DynamicObject> GetSelectRows(string entityOrmKey, string fieldOrmKey)
        {
            // Reads the grid by its ORM property name ("Entity"), not its field key, and keeps
            // rows whose flag property is true.
            DynamicObjectCollection entityColl = this.View.Model.DataObject[entityOrmKey] as DynamicObjectCollection;
            return entityColl.Where(p => p.GetDynamicObjectItemValue<bool>(fieldOrmKey)).ToList();
        }

        /// <summary>
        /// 取消排产操作
        /// </summary>
        private void ScheduleCancelAll()
        {
            // Only checked rows are handled. validateCanScheduleCancel removes the forbidden rows
            // from selectRowsLst in place, so the later grouping and the task see only rows that
            // may be cancelled.
            var selectRowsLst = GetSelectRows("Entity", "IsSelect");
            if (ListUtils.IsEmpty(selectRowsLst))
            {
                this.View.ShowMessage(ResManager.LoadKDString("至少选择一行已排产明细分录进行取消排产！", "0151515153530000012877"));
                return;
            }


            //验证是否允许取消排产
            List<DynamicObject> cannotCancelData = validateCanScheduleCancel(selectRowsLst);
            if (ListUtils.IsEmpty(selectRowsLst))
            {
                this.View.ShowMessage(ResManager.LoadKDString("检查日排产参数是否勾选不允许删除当前日期之前的排产数据或不允许删除已执行的排产明细！", "0151515153530000025223"));
                return;
            }

            // 以订单内码为key进行分组
            var dictMoIdScheduleRows = selectRowsLst.GroupBy(x => x.GetDynamicObjectItemValue<long>("MoId"))
                .ToDictionary(x => x.Key, x => x);
            // 单据在进行取消排产操作时，会弹出进度条
            var args = new TaskProxyItem();
            // The background call receives the context, the selected rows grouped by order id, the
            // task id used for progress polling, a flag and this report's form id, in that order,
            // which the target method's parameters must match.
            var collectionParameter = new List<object>(5)
            {
                this.Context, dictMoIdScheduleRows, args.TaskId, true, "PRD_MoSchedulDetailRpt"
            };
            args.Parameters = collectionParameter.ToArray();
            // The service class is named by assembly-qualified name and loaded by the loading
            // form, so the class name and the method name must stay in step with that assembly.
            args.ClassName = "IxbeNo.MFG.PRD.App.Core.MoScheduling.MoSchedulingService,IxbeNo.MFG.PRD.App.Core";
            args.MethodName = "ScheduleCancel";
            // Progress is polled at the smallest interval while the task runs.
            args.ProgressQueryInterval = 1;
            args.Title = ResManager.LoadKDString("生产订单排产明细表体-[取消排产]操作", "0151515153530000012878");
            // The callback runs after the background task ends and turns its outcome into one
            // result list for the user.
            FormUtils.ShowLoadingForm(this.View, args, null, true, op =>
            {
                // Maps each order id to its bill number, taken from the first selected row of that
                // order, for use in the error messages.
                Dictionary<long, string> dictMO = selectRowsLst.DistinctBy(x => x.GetDynamicObjectItemValue<long>("MoId"))
                .ToDictionary(x => x.GetDynamicObjectItemValue<long>("MoId"), x => x.GetDynamicObjectItemValue<string>("MOBillNo"));
                OperateResultCollection result = new OperateResultCollection();

                // Each validation error's BillPKID is read as an order id and must be among the
                // selected orders, or the lookup into dictMO fails.
                foreach (var error in op.ValidationErrors)
                {
                    result.Add(new OperateResult()
                    {
                        // 生产订单[{0}]对应的{1}
                        Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1}", "0151515153530000012879"), dictMO[Convert.ToInt64(error.BillPKID)], error.Message),
                        MessageType = MessageType.FatalError,
                        // 生产订单保存
                        Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880"),
                        PKValue = error.BillPKID,
                        RowIndex = 0,
                        SuccessStatus = false
                    });
                }
                // Results coming back from the service are shown as normal messages marked
                // successful.
                foreach (var error in op.OperateResult)
                {
                    result.Add(new OperateResult()
                    {
                        Message = error.Message,
                        MessageType = MessageType.Normal,
                        // 生产订单保存
                        Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880"),
                        PKValue = error.PKValue,
                        RowIndex = 0,
                        SuccessStatus = true
                    });
                }

                // Rows blocked by the system parameters are reported alongside the service
                // results, by order number, order line and planned date.
                if (!ListUtils.IsEmpty(cannotCancelData))
                {
                    foreach (var error in cannotCancelData)
                    {
                        result.Add(new OperateResult()
                        {
                            Message = string.Format(ResManager.LoadKDString("生产订单[{0}]第{1}行排产日期为[{2}]的明细行不能取消排产,请检查日排产参数是否勾选不允许删除当前日期之前的排产数据或不允许删除已执行的排产明细！", "0151515153530000025224"),
                                error.GetDynamicObjectItemValue<string>("MOBillNo"), error.GetDynamicObjectItemValue<string>("MOSeq"), error.GetDynamicObjectItemValue<DateTime>("PlanStartDateNew")),
                            MessageType = MessageType.Normal,
                            Name = ResManager.LoadKDString("生产订单取消排产", "0151515153530000025225"),
                            PKValue = error.GetDynamicObjectItemValue<string>("RowId1"),
                            RowIndex = 0,
                            SuccessStatus = false
                        });
                    }
                }
                if (!ListUtils.IsEmpty(result))
                {
                    this.View.ShowOperateResult(result, "BOS_BatchTips");
                }
                // 获取取消排产成功的行，移除对应的体  目前这个传入的参数不只有MO体的内码了
                List<long> needControlMoIds = op.OperateResult.Where(x => x.SuccessStatus).Select(x => Convert.ToInt64(x.PKValue)).ToList();
                // Results are cleared only after the successful order ids have been read, so the
                // same results are not shown twice.
                op.OperateResult.Clear();
                op.ValidationErrors.Clear();
                if (ListUtils.IsEmpty(needControlMoIds))
                {
                    return;
                }
                // Every selected row of a successful order is removed, including rows of that
                // order that the service did not report separately.
                List<DynamicObject> removeRows = selectRowsLst.Where(x => needControlMoIds.Contains(x.GetDynamicObjectItemValue<long>("MoId"))).ToList();
                var entity = this.View.BusinessInfo.GetEntity("FEntity");

                foreach (var obj in removeRows)
                {
                    // The row index is looked up again before each delete, because deleting a row
                    // shifts the indexes of the rows after it.
                    var rowIndex = View.Model.GetRowIndex(entity, obj);
                    View.Model.DeleteEntryRow("FEntity", rowIndex);
                }
                // 取消排产优化当前页分录刷新
                this.View.UpdateView("FEntity");
            });
        }

        /// <summary>
        /// 根据日排产参数验证是否允许取消排产
        /// </summary>
        /// <param name="selectRowsLst">选择的行映射表头内码</param>
        /// <returns>不允许取消排产的行</returns>
        private List<DynamicObject> validateCanScheduleCancel(List<DynamicObject> selectRowsLst)
        {

            // Rows are matched to the server result by their schedule row id (RowId1).
            List<string> scheduleRowIds = selectRowsLst.Select(x => x.GetDynamicObjectItemValue<string>("RowId1")).ToList();
            //返回所有不允许取消排产的列表
            List<DynamicObject> cannotCancelData = new List<DynamicObject>();
            
            if(ListUtils.IsEmpty(scheduleRowIds))
            {
                return cannotCancelData;
            }

            var orgId = MFGBillUtil.GetValue<long>(this.Model, "FPrdOrgId");

            // Two organization-level system parameters decide the check; both default to false
            // when not set.
            bool hasNotForwardScheduled = MFGServiceHelper.GetSystemProfile<bool>(Context,
                orgId,
                "MFG_SBDSysParameter",
                "NotAllowDeleteBeforeDateDetail", false);

            bool allowDeleteBeforeReleaseQty = MFGServiceHelper.GetSystemProfile<bool>(Context,
                orgId,
                "MFG_SBDSysParameter",
                "NotAllowDeleteScheduledDetail", false);
           
            //不需要校验时直接返回
            if(!hasNotForwardScheduled && !allowDeleteBeforeReleaseQty)
            {
                // When neither parameter is on, no server query is made and every selected row
                // stays cancellable.
                return cannotCancelData;
            }

            //查出时间不符合的行
            List<DynamicObject> lstMoScheduleNeedPointOut = MoSchedulDetailServiceHelper.GetCanNotCanceleRowId(scheduleRowIds, orgId, Context);

            //返回不允许取消排产的数据

            List<string> scheduleRowIdNeedPointOut = lstMoScheduleNeedPointOut.Select(x => x.GetDynamicValue<string>("FSCHDTLROWID")).ToList();

            // Blocked rows are copied into the return list and removed from the caller's list; the
            // caller relies on this side effect.
            if (!ListUtils.IsEmpty(scheduleRowIdNeedPointOut))
            {
                //筛出来
                cannotCancelData = selectRowsLst.Where(x => scheduleRowIdNeedPointOut.Contains(x.GetDynamicObjectItemValue<string>("RowId1"))).ToList() ;
                //移除需要弹出的单据
                selectRowsLst.RemoveAll(x => scheduleRowIdNeedPointOut.Contains(x.GetDynamicObjectItemValue<string>("RowId1")));
            }

            // Returns an empty list when nothing is blocked.
            return cannotCancelData;
        }
        #endregion
    }
}
