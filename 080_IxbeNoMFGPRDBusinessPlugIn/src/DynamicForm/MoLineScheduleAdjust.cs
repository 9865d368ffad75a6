/*
 * Drives a pop-up form for adjusting per-day production scheduling rows of production orders. On
 * load it reads an option object from the parent page, lists every calendar day from the schedule
 * start to end date, and fills the "FEntity" grid from MultiLineMoScheduleServiceHelper, adding
 * copied blank rows for days that have no row and sorting the grid by date. After binding, it
 * enables or disables the line, quantity and lock fields and the toolbar from the option's
 * IsCanModify flag, then locks rows according to two system parameters. Line selection is narrowed
 * by organization, workshop and optionally the material's dated daily output, and a line change
 * recomputes the row's base daily output. On OK, the rows worth saving are grouped by MoId and
 * sent to a background task; the form closes only when the task reports no validation errors.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.Common;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.MOScheduling;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产日排产调整
    /// </summary>
    [Description("生产日排产调整")]
    public class MoLineScheduleAdjust: AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Replaced in InitData by the object the parent page passed in; supplies the schedule
        /// start and end dates, the IsCanModify flag and, once set, the grid's entity metadata for
        /// the service call.
        /// </summary>
        public MoLineScheduleAdjustOption moLineScheduleAdjustOption = new MoLineScheduleAdjustOption();
        /// <summary>
        /// Each calendar day of the schedule window, built once in InitData and later compared with
        /// the grid's row dates to find days that need a padding row.
        /// </summary>
        public List<DateTime> dateRange = new List<DateTime>();
        /// <summary>
        /// Runs after OnLoad has filled the grid, so both passes see the final rows; locking runs
        /// after enabling, so the row locks are applied last.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            this.SetFieldOrButtonEnable();
            this.LockEntity();
        }
        /// <summary>
        /// Loads and fills the data during OnLoad so the rows exist before AfterBindData adjusts
        /// them.
        /// </summary>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.InitData();
        }

        private void InitData()
        {
            // Reads the custom parameter the parent form stored under the key
            // "moLineScheduleAdjustOption".
            moLineScheduleAdjustOption = MFGBillUtil.GetParam<MoLineScheduleAdjustOption>(this.View, "moLineScheduleAdjustOption");
            // Without the parent's option there is nothing to query, so the message is shown and
            // the grid is left unfilled.
            if (moLineScheduleAdjustOption.IsNullOrEmptyOrWhiteSpace())
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("未获取到父页面数据包！", "0151515153530000017212", Kingdee.BOS.Resource.SubSystemType.PRD, new object[0]), "", MessageBoxType.Advise);
                return;
            }
            // Hands the grid entity to the option, which FillEntityData passes to the service that
            // builds the rows.
            moLineScheduleAdjustOption.ScheduleAdjustEntity = this.View.BusinessInfo.GetEntity("FEntity");
            //计算日期区间
            var dateDays = (moLineScheduleAdjustOption.ScheduleEndDate.AddDays(1) - moLineScheduleAdjustOption.ScheduleStartDate).Days;
            // The day count is (end + 1 day − start).Days, making both ends inclusive: start on
            // day 1 and end on day 5 give 5 days, so days 1 to 5 are added. An end before the
            // start gives zero or fewer days and an empty range.
            for (int i = 0; i < dateDays; i++)
            {
                var time = moLineScheduleAdjustOption.ScheduleStartDate.AddDays(i);
                dateRange.Add(time);
            }
            //初始化赋值
            this.FillEntityData();
        }
        /// <summary>
        /// 生产线F7带出条件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            switch (e.FieldKey)
            {
                // Builds a list filter of allowed line IDs from the current row's organization,
                // workshop and material, plus the material's default production line.
                case "FLineId":
                    //生产组织
                    var prdOrgId = MFGBillUtil.GetValue<long>((IDynamicFormModel)this.Model, "FPrdOrgId", e.Row);
                    //生产车间
                    var workShop = MFGBillUtil.GetValue<long>(this.View.Model, "FWorkShopId", e.Row);
                    //产品Id
                    var materialId = MFGBillUtil.GetValue<long>(this.View.Model, "FMaterialId", e.Row);
                    //默认生产线Id
                    var defauleLineId = this.View.Model.GetValue<DynamicObject>("FMaterialId", e.Row).GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialProduce").FirstOrDefault().GetDynamicObjectItemValue("DefaultLineId_Id", 0L);
                    //设置(生产线)默认车间带出对应车间下的生产线 
                    var lineForm = (FormMetadata)Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.Context, "PRD_LINE", true);
                    // Only the workshop field of the line metadata is loaded, so the cache read
                    // below fetches just the default line's workshop.
                    var lineBusnessObj = lineForm.BusinessInfo.GetSubBusinessInfo(new List<string> { "FWorkShopID" });
                    var dynamicObjects = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { defauleLineId }, lineBusnessObj.GetDynamicObjectType());
                    // Holds the default line's workshop ID, and stays 0 when the default line
                    // cannot be loaded.
                    var dynamicObject = 0L;
                    if (!dynamicObjects.IsEmpty())
                    {
                        dynamicObject = dynamicObjects.FirstOrDefault().GetDynamicObjectItemValue("WorkShopID_Id", 0L);
                    }
                    var scheduleStartDate = MFGBillUtil.GetValue<DateTime>((IDynamicFormModel)this.View.Model, "FScheduleStartDate", e.Row, new DateTime(), null);
                    // Cancels the selector when organization or workshop is missing; the filter
                    // below is still built.
                    if (prdOrgId <= 0 || workShop <= 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("生产车间或生产组织获取不到！", "0151515153530030041553", Kingdee.BOS.Resource.SubSystemType.PRD, new object[0]), "", MessageBoxType.Advise);
                        e.Cancel = true;
                    }
                    var formMetadata = (FormMetadata)Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.Context, "PRD_MoScheduleParam", true);
                    // Reads the user's "LineRange" option from the PRD_MOSchedulingNew user
                    // parameter, defaulting to "A" when no parameter is stored.
                    var dynamicObjectParam = Kingdee.BOS.ServiceHelper.UserParamterServiceHelper.Load(this.Context, formMetadata.BusinessInfo, this.Context.UserId, "PRD_MOSchedulingNew", "UserParameter");  //获得参数值
                    var serchParValue = "A";
                    if (!dynamicObjectParam.IsNullOrEmpty())
                    {
                        serchParValue = dynamicObjectParam.GetDynamicObjectItemValue("LineRange", "A");
                    }
                    // In every mode the lines must belong to the row's organization and workshop.
                    var filter = String.Format("FUseOrgId = {0} AND FWorkShopID = {1} ", prdOrgId, workShop);
                    // In mode "A" a line qualifies only if it has a daily output entry for this
                    // material valid on the row's schedule date: effect date on or before it and
                    // expiry date after it, so an entry expiring on that very day is excluded.
                    if (StringUtils.EqualsIgnoreCase(serchParValue, "A"))
                    {//产线带出类型为“带出进产品时需先维护该产线生产该产品日产量”时的SQL，当带出类型为“带出生产线”的SQL
                        filter = string.Format("{0} AND FMaterialId={1} AND  FEffectDate<={2} AND FExpireDate>{2}  "
                                        , filter, materialId, DateTimeFormatUtils.ToKSQlFormat(scheduleStartDate));
                    }
                    var logiclist = new List<SelectorItemInfo>();
                    // Collects distinct line IDs, since the material condition can match several
                    // output entries of one line and return its FID more than once.
                    var longslist = new List<long>();
                    logiclist.Add(new SelectorItemInfo("FID"));
                    //然后查询生产线
                    var parameters = new QueryBuilderParemeter()
                    {
                        FormId = "PRD_LINE",
                        SelectItems = logiclist,
                        FilterClauseWihtKey = filter,
                        RequiresDataPermission = false
                    };
                    var list = QueryServiceHelper.GetDynamicObjectCollection(this.Context, parameters);
                    foreach (DynamicObject scheduleRow in list)
                    {
                        if (!longslist.Contains(Convert.ToInt64(scheduleRow["FID"])))
                        {
                            longslist.Add(Convert.ToInt64(scheduleRow["FID"]));
                        }
                    }

                    // The material's default line is allowed even when the query above left it
                    // out, but only if it belongs to the row's workshop.
                    if (defauleLineId > 0 && workShop == dynamicObject && !longslist.Contains(defauleLineId))
                    {
                        longslist.Add(defauleLineId);
                    }
                    // No allowed line at all means no daily output is maintained for this
                    // material, so the selector is cancelled with a message.
                    if (longslist.IsEmpty())
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先维护物料对应产线日产量！", "0151515153530000016500", Kingdee.BOS.Resource.SubSystemType.PRD, new object[0]), "", MessageBoxType.Advise);
                        e.Cancel = true;
                    }
                    // Any filter already on the selector is kept and ANDed with the FID list
                    // rather than replaced.
                    if (e.ListFilterParameter.Filter.IsNullOrEmptyOrWhiteSpace())
                    {
                        e.ListFilterParameter.Filter = string.Format("FID in({0}) ", string.Join(",", longslist));
                    }
                    else
                    {
                        e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, string.Format("FID in({0}) ", string.Join(",", longslist)), "AND");
                    }
                    break;
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                // A line change resets the row's base daily output to the output that applies to
                // the new line, material and schedule date.
                case "FLineId":
                    //排产订单所在分录行
                    {
                        //产线发生变化时, 同步修改排产明细基本计量数量
                        if (e.NewValue != e.OldValue)
                        {
                            Func<DynamicObject, bool> filterPredicate = null;
                            {
                                var entity = this.View.BusinessInfo.GetEntity("FEntity");
                                // The entry object is read from the grid's current row, while the
                                // schedule date and material below are read from the changed row
                                // e.Row.
                                var row = this.View.Model.GetEntryCurrentRowIndex("FEntity");
                                var entryObj = this.View.Model.GetEntityDataObject(entity, row);
                                var materialObj = entryObj.GetDynamicObjectItemValue<DynamicObject>("MaterialId");
                                var lineObj = entryObj.GetDynamicObjectItemValue<DynamicObject>("LineId");
                                var scheduleDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FScheduleStartDate", e.Row);
                                long mtrlCurRow = MFGBillUtil.GetValue<long>((IDynamicFormModel)this.Model, "FMaterialId", e.Row);
                                //默认日产量
                                var defaultQty = 0m;
                                // When the line is cleared nothing is recalculated, so
                                // FBaseDailyOutQty keeps its previous value.
                                if (!lineObj.IsNullOrEmptyOrWhiteSpace())
                                {
                                    var coll = lineObj.GetDynamicObjectItemValue<DynamicObjectCollection>("LINEENTRY");
                                    // The predicate is always null here, so it is built on each
                                    // line change and captures this row's schedule date and
                                    // material.
                                    if (filterPredicate == null)
                                    {
                                        filterPredicate = (x) =>
                                        {
                                            var materialId = x.GetDynamicObjectItemValue("MaterialId_Id", 0L);
                                            var effectDate = x.GetDynamicObjectItemValue<DateTime>("EffectDate", new DateTime());
                                            var expireDate = x.GetDynamicObjectItemValue<DateTime>("ExpireDate", new DateTime());
                                            // Both date bounds are inclusive here, whereas the
                                            // line query in BeforeF7Select excludes the expiry
                                            // day.
                                            return effectDate <= scheduleDate
                                            && expireDate >= scheduleDate
                                            && materialId == mtrlCurRow;
                                        };
                                    }
                                    var lineDailyOutput = coll.Where(filterPredicate).FirstOrDefault();
                                    // Without a matching line output entry, the material plan's
                                    // DailyOutQty is the fallback default.
                                    if (lineDailyOutput.IsNullOrEmptyOrWhiteSpace())
                                    {
                                        defaultQty = materialObj.GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialPlan").FirstOrDefault().GetDynamicObjectItemValue("DailyOutQty", 0m);
                                    }
                                    else
                                    {
                                        // A matching entry supplies the line-specific FBaseQty,
                                        // which takes precedence over the material's own daily
                                        // output.
                                        defaultQty = lineDailyOutput.GetDynamicObjectItemValue<decimal>("FBaseQty", 0m);
                                    }

                                    Model.SetValue("FBaseDailyOutQty", defaultQty, e.Row);
                                }
                            }
                        }
                    }
                    break;
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                // OK submits only the rows that have something to save, then runs the server
                // confirmation.
                case "tbOKBtn":
                    {
                        //选择的行
                        var regRows = View.Model.DataObject.GetDynamicObjectItemValue<DynamicObjectCollection>("Entity").ToList();
                        if (regRows.IsEmpty()) return;
                        // Keeps rows already linked to a schedule detail entry (ScheDetailEntryId
                        // > 0), and new rows only when BaseScheduleQty > 0. A padded day row has
                        // ID 0 and quantity 0 and is dropped unless the user entered a quantity.
                        regRows = regRows.Where(x => x.GetDynamicObjectItemValue<long>("ScheDetailEntryId", 0) > 0
                        || (x.GetDynamicObjectItemValue<long>("ScheDetailEntryId", 0) <= 0 && x.GetDynamicObjectItemValue<decimal>("BaseScheduleQty", 0) > 0)).ToList();
                        if (regRows.IsEmpty())
                        {
                            View.ShowMessage(ResManager.LoadKDString("只能更新生产订单排产明细存在的行或更新排产明细不存在的行但排产数量需>0!", "0151515153530030041554", Kingdee.BOS.Resource.SubSystemType.PRD, new object[0]), Kingdee.BOS.Core.DynamicForm.MessageBoxType.Advise);
                            return;
                        }
                        UpdateAdjustData(regRows);
                        break;
                    }
                // Closing here sends nothing to the server, so the adjustments are discarded.
                case "tbCancle":
                    this.View.Close();
                    break;
            }
        }

        /// <summary>
        /// 更新调整数据
        /// </summary>
        private void UpdateAdjustData(List<DynamicObject> entryRows)
        {
            //按订单分组
            var moScheduleAdjustGroups = entryRows.GroupBy(o => o.GetDynamicObjectItemValue("MoId", 0L))
                                            .ToDictionary(x => x.Key, x => x);
            // Each group holds all submitted rows of one production order, keyed by its MoId.
            if (!moScheduleAdjustGroups.IsEmpty())
            {
                var taskProxyItem = new TaskProxyItem();
                // The argument order (context, MoId groups, task ID) must match the server method
                // named below, which is resolved by class and method name at run time.
                taskProxyItem.Parameters = new List<object> { Context, moScheduleAdjustGroups, taskProxyItem.TaskId }.ToArray();
                taskProxyItem.ClassName = "IxbeNo.MFG.PRD.App.Core.MultiLineMoScheduling.MultiLineMoScheduleService,IxbeNo.MFG.PRD.App.Core";
                taskProxyItem.MethodName = "MoScheduleAdjustConfirm";
                // Progress is polled every 1 unit while the loading form is shown.
                taskProxyItem.ProgressQueryInterval = 1;
                taskProxyItem.Title = ResManager.LoadKDString("生产日排产调整[确定]操作", "0151515153530000021422", Kingdee.BOS.Resource.SubSystemType.PRD, new object[0]);
                // The callback runs once the background task finishes and turns its validation
                // errors into a result list.
                FormUtils.ShowLoadingForm(this.View, taskProxyItem, null, true, op =>
                {
                    //处理分析结果
                    OperateResultCollection result = new OperateResultCollection();
                    // Maps each submitted MoId to its bill number; each error's BillPKID is looked
                    // up as a MoId key in this map to name the order.
                    var moBillNo = entryRows.DistinctBy(x => x.GetDynamicObjectItemValue("MoId", 0L)).ToDictionary(x => x.GetDynamicObjectItemValue("MoId", 0L), x => x.GetDynamicObjectItemValue<string>("MoBillNo", null));
                    foreach (var item in op.ValidationErrors)
                    {
                        result.Add(new OperateResult
                        {
                            Message = string.Format(ResManager.LoadKDString("生产订单[{0}]对应的{1}", "0151515153530000012879", Kingdee.BOS.Resource.SubSystemType.PRD, new object[0]), moBillNo[Convert.ToInt64(item.BillPKID)], item.Message),
                            MessageType = MessageType.Normal,
                            Name = ResManager.LoadKDString("生产订单保存", "0151515153530000012880", Kingdee.BOS.Resource.SubSystemType.PRD, new object[0]),
                            PKValue = item.BillPKID,
                            RowIndex = 0,
                            SuccessStatus = false
                        });
                    }
                    //显示错误结果提示，并提示错误
                    if (!result.IsEmpty())
                    {
                        this.View.ShowOperateResult(result, "BOS_BatchTips");
                    }
                    else
                    {
                        this.View.Close();
                    }
                    // Empties the operation's result and error collections after they have been
                    // turned into the messages shown above.
                    op.OperateResult.Clear();
                    op.ValidationErrors.Clear();
                });
            }
        }

        private void FillEntityData()
        {
            // The service builds rows from the option's window and orders; an empty result leaves
            // the grid as it is and adds no padding rows.
            var result = MultiLineMoScheduleServiceHelper.GetMoScheduleAdjustData(moLineScheduleAdjustOption, this.Context);
            if (result.IsEmpty()) return;
            var entity = this.View.BusinessInfo.GetEntity("FEntity");
            // The loaded rows replace whatever the entry collection held, and are added while the
            // model is in its initialization mode.
            this.View.Model.BeginIniti();
            var entryColl = this.View.Model.GetEntityDataObject(entity);
            entryColl.Clear();
            foreach (var item in result)
            {
                entryColl.Add(item);
            }
            View.Model.EndIniti();
            //界面上的日期无排产行， 则补足行
            View.UpdateView("FEntity");
            // Distinct row dates are compared with the full date range. With a range of days 1–5
            // and rows on days 1, 2 and 4, the missing days are 3 and 5. The comparison uses whole
            // DateTime values, so a row date with a time part does not match its day.
            var resultDate = entryColl.Select(x => x.GetDynamicObjectItemValue("ScheduleStartDate", new DateTime())).Distinct().ToList();
            var diffDate = dateRange.Except(resultDate).ToList();
            if (!diffDate.IsEmpty())
            {
                // Passes the current row count, so every padding row is copied from the last
                // loaded row.
                AddNewEntry(entryColl.Count(), diffDate);
            }

            // Padding rows are appended at the end, so the grid is re-sorted by date; OrderBy is
            // stable, so rows that share a date keep their order.
            var sortResult = entryColl.OrderBy(x => x.GetDynamicObjectItemValue("ScheduleStartDate", new DateTime())).ToList();

            // The collection is rebuilt from the sorted copy because the entry collection itself
            // is not reordered in place.
            entryColl.Clear();
            foreach (var item in sortResult)
            {
                entryColl.Add(item);
            }
            View.UpdateView("FEntity");
        }
        /// <summary>
        /// 补充新数据行
        /// </summary>
        /// <param name="row"></param>
        /// <param name="diffDate"></param>
        private void AddNewEntry(int row, List<DateTime> diffDate)
        {

            // An empty list of missing days adds nothing.
            if (diffDate.IsEmpty()) return;
            foreach (var diff in diffDate)
            {
                View.Model.BeginIniti();
                // Each copy takes the row at index row − 1 and inserts it at index row, so every
                // padding row starts as a copy of the same source row, then gets its own date.
                View.Model.CopyEntryRow("FEntity", row - 1, row, false);
                // Relies on the copy having made the new row current, so the values below land on
                // it.
                var insertRow = View.Model.GetEntryCurrentRowIndex("FEntity");
                View.Model.SetValue("FScheduleStartDate", diff, insertRow);
                // Resetting the detail ID and quantities makes the copy a new, empty row; with ID
                // 0 it is saved on OK only if a quantity above 0 is entered.
                View.Model.SetValue("FScheDetailEntryId", 0, insertRow);
                View.Model.SetValue("FScheduleQty", 0, insertRow);
                View.Model.SetValue("FBaseScheduleQty", 0, insertRow);
                View.Model.SetValue("FIsLock", false, insertRow);
                View.Model.EndIniti();
            }
        }

        private void LockEntity()
        {
            var rowCount = Model.GetEntryRowCount("FEntity");
            var entity = this.View.Model.BusinessInfo.GetEntity("FEntity");
            // The organization that selects the system parameters is read from the last grid row.
            var currentPrdOrgId = MFGBillUtil.GetValue<long>((IDynamicFormModel)Model, "FPrdOrgId", rowCount - 1);
            //获取选项
            var isNotAllowDeleteBeforeDateDetail = MFGServiceHelper.GetSystemProfile(this.Context, currentPrdOrgId, "MFG_SBDSysParameter", "NotAllowDeleteBeforeDateDetail", false);
            var isNotAllowDeleteScheduledDetail = MFGServiceHelper.GetSystemProfile(this.Context, currentPrdOrgId, "MFG_SBDSysParameter", "NotAllowDeleteScheduledDetail", false);
            //服务器时间
            var serverDate = MFGServiceHelper.GetSysDate(Context).BeginDateTimeOfDay();

            if (isNotAllowDeleteBeforeDateDetail)//禁止删除过期日开工日的排产明细 则开工日期小于当前时间的改行禁止改动  
            {
                for (int i = 0; i < rowCount; i++)
                {
                    var rowObj = Model.GetEntityDataObject(entity, i);
                    var startDate = rowObj.GetDynamicObjectItemValue<DateTime>("ScheduleStartDate", new DateTime()).BeginDateTimeOfDay();
                    //小于服务器时间
                    if (startDate < serverDate)
                    {
                        MFGBillUtil.LockEntityRow((IDynamicFormView)this.View, i, "FEntity", new List<string>());
                    }

                }
            }

            //禁止删除包含完工数量、发料数量、匹配数量1、匹配数量2大于0的工单排产明细
            if (isNotAllowDeleteScheduledDetail)
            {
                for (int i = 0; i < rowCount; i++)
                {
                    var rowObj = Model.GetEntityDataObject(entity, i);
                    var matchQty1 = rowObj.GetDynamicObjectItemValue<decimal>("MatchQty1");
                    var matchQty2 = rowObj.GetDynamicObjectItemValue<decimal>("MatchQty2");
                    var finishQty = rowObj.GetDynamicObjectItemValue<decimal>("FINISHEDQTY");
                    var issueQty = rowObj.GetDynamicObjectItemValue<decimal>("IssueQty");
                    // Any progress on the row (matched, finished or issued quantity above 0) locks
                    // it, regardless of its date.
                    if (matchQty1 > 0 || matchQty2 > 0 || finishQty > 0 || issueQty > 0)
                    {
                        MFGBillUtil.LockEntityRow((IDynamicFormView)this.View, i, "FEntity", new List<string>());
                    }
                }
            }
        }

        private void SetFieldOrButtonEnable()
        {
            var dynamicObjects = this.View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
            foreach (var element in dynamicObjects)
            {
                // IsCanModify from the parent decides per row whether the line, quantity and lock
                // fields are editable.
                if (this.moLineScheduleAdjustOption.IsCanModify)
                {
                    MFGBillUtil.SetEnabled(this.View, "FLineId", element, true, "");
                    MFGBillUtil.SetEnabled(this.View, "FScheduleQty", element, true, "");
                    MFGBillUtil.SetEnabled(this.View, "FIsLock", element, true, "");
                    // The toolbar state is set inside the row loop, so with no rows the buttons
                    // keep their default state.
                    this.View.GetBarItem("ToolBar", "tbCancle").Enabled = true;
                    this.View.GetBarItem("ToolBar", "tbOKBtn").Enabled = true;
                }
                else
                {
                    MFGBillUtil.SetEnabled(this.View, "FLineId", element, false, "");
                    MFGBillUtil.SetEnabled(this.View, "FScheduleQty", element, false, "");
                    MFGBillUtil.SetEnabled(this.View, "FIsLock", element, false, "");
                    //生产线反写需求时，不显示按钮
                    this.View.GetBarItem("ToolBar", "tbCancle").Enabled = false;
                    this.View.GetBarItem("ToolBar", "tbOKBtn").Enabled = false;
                }
            }
        }
    }
}
