/*
 * Form plugin for a screen that schedules production orders across several lines. It narrows which
 * production lines a row may pick, checks entered scheduling dates, and keeps derived row values
 * in step. BeforeF7Select and BeforeSetItemValueByNumber build PRD_LINE filters from the header
 * organization and the row's workshop, material and scheduling date. BeforeUpdateValue rejects
 * dates before today, and for FPlanStartDateC also rejects non-working days through IsWorkDay.
 * DataChanged fills daily output and standard hours when a line is chosen. It also rolls
 * schedule-detail quantities up into the order scheduling entry, sets the finish date from the
 * start date, and clears the workshop when the organization changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.BusinessFlow;
using Kingdee.BOS.Core.List;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.Utils;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 多产线生产订单生产排产界面插件
    /// </summary>
    public partial class MultiLineMoScheduling : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 基本资料F7选择前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            base.BeforeF7Select(e);
            // Only FproductLine gets extra filtering; any other field key passes through with just
            // the base behaviour.
            switch (e.FieldKey)
            {
                // 产线
                case "FproductLine":
                    e.DynamicFormShowParameter.MultiSelect = false;
                    long prdOrgId = this.Model.GetValue<long>("FPrdOrgId");
                    long workShop = this.View.Model.GetValue<long>("FWorkShopID1", e.Row);
                    long mtrlCurRow = this.View.Model.GetValue<long>("FMaterialId", e.Row);
                    // The material's default line is the DefaultLineId_Id of its first
                    // MaterialProduce entry; it stays 0 when the row has no material or no produce
                    // data.
                    DynamicObject mtrlObj = this.View.Model.GetValue<DynamicObject>("FMaterialId", e.Row, null);
                    DynamicObjectCollection mtrlProduces = mtrlObj == null ? null : mtrlObj.GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialProduce", null);
                    DynamicObject mtrlProduce = mtrlProduces == null ? null : mtrlProduces.FirstOrDefault();
                    long workShopFormMtrl = mtrlProduce == null ? 0 : mtrlProduce.GetDynamicObjectItemValue<long>("DefaultLineId_Id", 0);
                    // Only the FWorkShopID sub-entity of PRD_LINE is loaded, so reading the
                    // default line fetches just the workshop it belongs to.
                    FormMetadata formLine = (FormMetadata)Kingdee.BOS.ServiceHelper.MetaDataServiceHelper.Load(this.Context, "PRD_LINE", true);
                    // 车间产线子实体
                    BusinessInfo filedLine = formLine.BusinessInfo.GetSubBusinessInfo(new List<string>() { "FWorkShopID" });
                    DynamicObject[] lineInfos = BusinessDataServiceHelper.LoadFromCache(this.Context, new object[] { workShopFormMtrl }, filedLine.GetDynamicObjectType());
                    long workShopFormMtrlLine = default(long);
                    if (!ListUtils.IsEmpty(lineInfos))
                    {
                        // Workshop of the material's default line; it stays 0 when nothing was
                        // loaded, and it is compared with the row's workshop further down.
                        workShopFormMtrlLine = lineInfos.FirstOrDefault().GetDynamicObjectItemValue<long>("WorkShopID_Id", 0);
                    }
                    //排产日期
                    var scheduleDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FPlanStartDatenew", e.Row);
                    // Both the header organization and the row workshop must be positive. Cancel
                    // is set here, but the method does not return, so the filter below is still
                    // built with these values.
                    if (prdOrgId <= 0 || workShop <= 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先维护表体的车间和表头的组织！", "0151515153530000013100", SubSystemType.MFG), string.Empty, MessageBoxType.Notice);
                        e.Cancel = true;
                    }
                    // 根据车间或产线过滤（如果设置了参数，根据参数设置过滤）
                    DynamicObject parameterData = this.View.Model.ParameterData;
                    // "A" is the default mode, used when parameter data is empty or LineRange is
                    // unset.
                    string lineRange = "A";
                    if (!ObjectUtils.IsNullOrEmpty(parameterData))
                    {
                        lineRange = parameterData.GetDynamicObjectItemValue<string>("LineRange", "A");
                    }
                    // Base filter: with organization 100 and workshop 200 it reads "FUseOrgId =
                    // 100 AND FWorkShopID = 200".
                    string filtrStr = string.Format("FUseOrgId = {0} AND FWorkShopID = {1} ", prdOrgId, workShop);

                    // In mode "A", a line must also carry an entry for this material whose
                    // effective range holds the scheduling date: effect date on or before it,
                    // expiry date strictly after it. Any other mode filters by organization and
                    // workshop only.
                    if (StringUtils.EqualsIgnoreCase(lineRange, "A"))
                    {
                        //需要匹配固定日期
                        filtrStr = string.Format("{0} AND FMaterialId={1} AND  FEffectDate<={2} AND FExpireDate>{2} ", filtrStr, mtrlCurRow, DateTimeFormatUtils.ToKSQlFormat(scheduleDate));
                    }

                    // 过滤产线，不查询未设置对应物料日产量的产线
                    List<SelectorItemInfo> selAllInfo = new List<SelectorItemInfo>();
                    List<long> lineIds = new List<long>();
                    selAllInfo.Add(new SelectorItemInfo("FID"));
                    var parmPack = new QueryBuilderParemeter()
                    {
                        FormId = "PRD_LINE",
                        SelectItems = selAllInfo,
                        FilterClauseWihtKey = filtrStr,
                        RequiresDataPermission = false
                    };
                    // The query runs without data-permission checks and returns FID only. The loop
                    // below keeps each FID once.
                    var result = QueryServiceHelper.GetDynamicObjectCollection(this.Context, parmPack);
                    foreach (var rw in result)
                    {
                        if (lineIds.Contains(Convert.ToInt64(rw["FID"])))
                            continue;
                        lineIds.Add(Convert.ToInt64(rw["FID"]));
                    }
                    // 获取不到物料日产量，则默认取物料默认日产量所在产线
                    if (workShopFormMtrl > 0 && workShop == workShopFormMtrlLine && !lineIds.Contains(workShopFormMtrl))
                    {
                        lineIds.Add(workShopFormMtrl);
                    }
                    // No usable line means the selector is cancelled with a message asking for
                    // daily output to be maintained.
                    if (ListUtils.IsEmpty(lineIds))
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("请先维护物料对应产线日产量！", "0151515153530000016500", SubSystemType.MFG), string.Empty, MessageBoxType.Notice);
                        e.Cancel = true;
                    }
                    if (string.IsNullOrWhiteSpace(e.ListFilterParameter.Filter))
                    {
                        // 限制产线，不查询未设置对应物料日产量的产线
                        e.ListFilterParameter.Filter = string.Format("FID in({0}) ", string.Join(",", lineIds));
                    }
                    else
                        e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, string.Format("FID in({0}) ", string.Join(",", lineIds)), "AND");
                    break;
            }
        }

        /// <summary>
        /// 基础资料按编码赋值前事件
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeSetItemValueByNumber(BeforeSetItemValueByNumberArgs e)
        {
            // Applies when a line is typed by number instead of picked from the selector.
            base.BeforeSetItemValueByNumber(e);
            switch (e.BaseDataFieldKey)
            {
                // 产线
                case "FproductLine":
                    long prdOrgId = this.Model.GetValue<long>("FPrdOrgId");
                    long workShop = this.View.Model.GetValue<long>("FWorkShopID1", e.Row);
                    long mtrlCurRow = this.View.Model.GetValue<long>("FMaterialId", e.Row);
                    DateTime scheduleDate = MFGBillUtil.GetValue<DateTime>(this.View.Model, "FPlanStartDatenew", e.Row);
                    // Cancel is set without returning, so the filter below is still built.
                    if (prdOrgId <= 0 || workShop <= 0)
                    {
                        e.Cancel = true;
                    }
                    // 限制产线，不查询未设置对应物料日产量的产线
                    if (string.IsNullOrWhiteSpace(e.Filter))
                    {
                        e.Filter = string.Format("FUseOrgId = {0} AND FWorkShopID = {1} AND FMaterialId = {2} AND  FEffectDate<={3} AND FExpireDate>{3} ", prdOrgId, workShop, mtrlCurRow, DateTimeFormatUtils.ToKSQlFormat(scheduleDate));
                    }
                    else
                        e.Filter = e.Filter + " AND " + string.Format("FUseOrgId = {0} AND FWorkShopID = {1} AND FMaterialId={2} AND  FEffectDate<={3} AND FExpireDate>{3} ", prdOrgId, workShop, mtrlCurRow, DateTimeFormatUtils.ToKSQlFormat(scheduleDate));

                    break;
            }
        }
        /// <summary>
        /// 单据体赋值前事件，控制排产日期不早于当前日期且为工作日
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);

            // Two date fields are checked: FPlanStartDateC on the schedule detail and
            // FPlanStartDatenew on the order row.
            switch (e.Key)
            {
                //开始排产日期
                case "FPlanStartDateC":
                    // The comparison is against the start of today, so any time today passes and
                    // any time yesterday fails.
                    DateTime currentTime = DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);
                    // An empty value is rejected without a message.
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
                    {
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        DateTime currentDate = Convert.ToDateTime(e.Value);
                        //排产日期小于当前日期，提示操作
                        if (currentDate.CompareTo(currentTime) < 0)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("排产日期不能小于当前日期!", "0151515153530000017219", SubSystemType.MFG), MessageBoxType.Notice);
                            e.Cancel = true;
                            return;
                        }
                    }
                    //判断排产日期是否为工作日
                    StringBuilder errorInfo = new StringBuilder();
                    // The workshop comes from the row's line in FProductLineId2. IsWorkDay fills
                    // errorInfo with the text shown when the date is not a working day.
                    DynamicObject prodLine = this.View.Model.GetValue<DynamicObject>("FProductLineId2", e.Row, null);
                    long workShopId = prodLine.GetDynamicObjectItemValue<long>("WorkShopID_Id", 0);
                    if (!IsWorkDay(Convert.ToDateTime(e.Value), out errorInfo, workShopId))
                    {
                        this.View.ShowErrMessage(errorInfo.ToString(), "", MessageBoxType.Notice);
                        e.Cancel = true;
                        return;
                    }
                    break;
                //排产日期
                case "FPlanStartDatenew":
                    DateTime currentTime1 = DateTimeFormatUtils.BeginDateTimeOfDay(DateTime.Now);
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
                    {
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        DateTime currentDate = Convert.ToDateTime(e.Value);
                        //排产日期小于当前日期，提示操作
                        if (currentDate.CompareTo(currentTime1) < 0)
                        {
                            this.View.ShowMessage(ResManager.LoadKDString("排产日期不能小于当前日期!", "0151515153530000017219", SubSystemType.MFG), MessageBoxType.Notice);
                            e.Cancel = true;
                            return;
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// 数据变化事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                //产线
                case "FproductLine":
                    // Choosing a line recomputes FBaseDailyOutPutQty and FMtrlStdHour for the same
                    // row.
                    DynamicObject productLine = this.View.Model.GetValue<DynamicObject>("FproductLine", e.Row);
                    DateTime scheduleDate = this.View.Model.GetValue<DateTime>("FPlanStartDatenew", e.Row);
                    long mtrlCurRow = this.View.Model.GetValue<long>("FMaterialId", e.Row);
                    DynamicObject mtrl = this.View.Model.GetValue<DynamicObject>("FMaterialId", e.Row);
                    decimal dailyOutQty = 0;
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(productLine))
                    {
                        DynamicObjectCollection lineEntry = productLine.GetDynamicObjectItemValue<DynamicObjectCollection>("LINEENTRY", null);
                        // Picks the first line entry for this material whose range includes the
                        // scheduling date at both ends. The selector filter, by contrast, excludes
                        // the expiry date itself.
                        DynamicObject lineEntryByDateArr = lineEntry.Where(x => x.GetDynamicObjectItemValue<DateTime>("EffectDate") <= scheduleDate && x.GetDynamicObjectItemValue<DateTime>("ExpireDate") >= scheduleDate && x.GetDynamicObjectItemValue<long>("MaterialId_Id") == mtrlCurRow).FirstOrDefault();
                        decimal StdHour = 0;
                        if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(lineEntryByDateArr))
                        {
                            // Fallback when the line has no matching entry: the DailyOutQty of the
                            // material's first MaterialPlan entry, with standard hours left at 0.
                            dailyOutQty = mtrl.GetDynamicObjectItemValue<DynamicObjectCollection>("MaterialPlan", null).FirstOrDefault().GetDynamicObjectItemValue<decimal>("DailyOutQty", 0);
                        }
                        else
                        {
                            StdHour = lineEntryByDateArr.GetDynamicObjectItemValue<decimal>("MtrlStdHour", 0);
                            dailyOutQty = lineEntryByDateArr.GetDynamicObjectItemValue<decimal>("FBaseQty", 0);
                        }
                        this.Model.SetValue("FBaseDailyOutPutQty", dailyOutQty, e.Row);
                        this.Model.SetValue("FMtrlStdHour", StdHour, e.Row);
                    }
                    break;
                //基本单位排产数
                case "FBaseScheduledQty2":
                    // An unchanged value needs no roll-up.
                    if (e.NewValue == e.OldValue)
                    {
                        break;
                    }

                    // The current schedule-detail row's MoEntryId2 identifies the production order
                    // entry whose totals must be rebuilt.
                    var decisionEntity = this.View.BusinessInfo.GetEntity("FEntityScheduleDetail"); //排产明细分录
                    var decisionRowIndex = this.View.Model.GetEntryCurrentRowIndex("FEntityScheduleDetail");
                    var decisionDyo = this.View.Model.GetEntityDataObject(decisionEntity, decisionRowIndex);
                    var scheduleEntryId = decisionDyo.GetDynamicObjectItemValue<long>("MoEntryId2");    //生产订单分录标识
                    //排产明细
                    var scheduleDetails = this.View.Model.DataObject
                        .GetDynamicValue<DynamicObjectCollection>("EntityScheduleDetail")
                        .Where(x => x.GetDynamicObjectItemValue<long>("MoEntryId2") == scheduleEntryId && x.GetDynamicObjectItemValue<char>("SureStatus") == '0').ToList();
                    //生产订单排产
                    var moSchedulings = this.View.Model.DataObject
                        .GetDynamicValue<DynamicObjectCollection>("MoSchedulingEntity").ToList();
                    // With no order scheduling rows there is nothing to write the totals into, so
                    // a message is shown and the case ends.
                    if (ListUtils.IsEmpty(moSchedulings)) {
                        this.View.ShowMessage(ResManager.LoadKDString("更新生产订单表体排产数量字段失败,请检查生产订单表体数据是否为空！", "0151515153530000013101", SubSystemType.MFG), MessageBoxType.Notice);
                        break;
                    }
                    //生产订单订单与排产明细
                    var currScheduling = moSchedulings.Where(x => x.GetDynamicObjectItemValue<long>("MoEntryId") == scheduleEntryId)
                        .FirstOrDefault();
                    // Both totals are rebuilt from scratch. For example, two matching rows with
                    // base quantities 30 and 20 give BaseSchedulingQty 50; ScheduledQty2 values
                    // are summed the same way into SchedulingQty.
                    decimal scheduledQty = 0, moSchedulingNum = 0;
                    foreach (var item in scheduleDetails)
                    {
                        moSchedulingNum += item.GetDynamicObjectItemValue<decimal>("BaseScheduledQty2", 0);
                        scheduledQty += item.GetDynamicObjectItemValue<decimal>("ScheduledQty2", 0);
                    }
                    currScheduling["SchedulingQty"] = scheduledQty;
                    currScheduling["BaseSchedulingQty"] = moSchedulingNum;
                    // Only the updated order scheduling row is refreshed, and then the line
                    // schedule tab is rebound with the new totals.
                    this.View.UpdateView("FMoSchedulingEntity", moSchedulings.IndexOf(currScheduling));
                    BindLineScheduleInfoTab(true);
                    break;
                //开始排产日期;
                case "FPlanStartDateC":
                    var scheduleEntity = this.View.BusinessInfo.GetEntity("FEntityScheduleDetail"); //生产订单排产明细
                    // The start date is read back from the current detail row's data object rather
                    // than from the event arguments.
                    var rowIndex = this.View.Model.GetEntryCurrentRowIndex("FEntityScheduleDetail");
                    var scheduleDyo = this.View.Model.GetEntityDataObject(scheduleEntity, rowIndex);
                    var startDate = scheduleDyo.GetDynamicObjectItemValue<DateTime>("PlanStartDateC");
                    // Finish date is the end of the start day, so a row starting on a given day
                    // finishes at the end of that same day.
                    scheduleDyo["PlanFinishDateC"] = DateTimeFormatUtils.EndDateTimeOfDay(startDate);
                    // The detail row is refreshed before the line schedule tab is rebound, so both
                    // show the new dates.
                    this.View.UpdateView("FEntityScheduleDetail", rowIndex);
                    BindLineScheduleInfoTab(true);
                    break;
                case "FPrdOrgId":
                    // Changing the organization clears the header workshop FWorkShopID; the
                    // per-row FWorkShopID1 values are left as they are.
                    this.View.Model.SetValue("FWorkShopID", null);  //更新车间
                    break;
            }
        }
    }
}
