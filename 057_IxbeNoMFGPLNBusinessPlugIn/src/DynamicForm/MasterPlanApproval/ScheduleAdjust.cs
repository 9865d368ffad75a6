/*
 * Fills a daily schedule adjustment grid from a ScheduleAdjustOption that the parent page passes
 * in, and returns the edited rows to the parent. OnLoad reads the option, copies header values,
 * and then fills the FEntity rows. FillEntityData uses CurTimeField, which InitData sets, so it
 * must run after InitData. When the option carries rows from an earlier adjustment, those rows are
 * reused. Otherwise one row is built per day of the current time zone, holding the summed
 * plan-order quantity and a load percentage. tbOk sends the whole entity collection back to the
 * parent and closes; tbCancle only closes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.PLN.MasterPlanApproval;
using IxbeNo.Core.MFG.Utils;
using System;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.MasterPlanApproval
{
    /// <summary>
    /// 主计划排产调整
    /// </summary>
    [Description("主计划排产调整")]
    public class ScheduleAdjust : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 调整必要参数
        /// </summary>
        public ScheduleAdjustOption scheduleOption = new ScheduleAdjustOption();

        /// <summary>
        /// 看板右侧时间轴的当前所展示的日期组
        /// </summary>
        public PLNTimeZoneField CurTimeField { get; set; }

        /// <summary>
        /// 打开界面时初始化数据
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            this.InitData();
        }

        /// <summary>
        /// 初始化界面的数据
        /// </summary>
        private void InitData()
        {

            this.scheduleOption = MFGBillUtil.GetParam<ScheduleAdjustOption>(View, "scheduleOption");
            // Without the parent's option the form shows an error and stops, so the grid stays
            // empty and CurTimeField stays unset.
            if (ObjectUtils.IsNullOrEmpty(this.scheduleOption))
            {
                View.ShowErrMessage("未获取到父页面数据包！");
                return;
            }
            this.CurTimeField = this.scheduleOption.CurDateTimeZone;
            View.Model.SetValue("FCenterId", this.scheduleOption.CenterId);
            // The source form id and bill number come from the parent row the adjustment was
            // opened for.
            View.Model.SetValue("FSrcFormId", this.scheduleOption.ParentRow.GetDynamicValue<string>("SrcFormId_Id"));
            View.Model.SetValue("FBillNo", this.scheduleOption.ParentRow.GetDynamicValue<string>("BillNo"));
            this.FillEntityData();

        }

        /// <summary>
        /// 数据绑定完成后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            bool isModuleConfigEnable = MFGBillUtil.GetParam<bool>(View, "isModifyStatus");
            // FScheduleQty's lock state changes only when the parent's isModifyStatus parameter is
            // false.
            if (!isModuleConfigEnable)
            {
                this.View.LockField("FScheduleQty", false);
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                // 保存
                case "tbOk":
                    this.ReturnDataToParentView();
                    break;

                // 取消
                case "tbCancle":
                    this.View.Close();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 向父窗口传递数据
        /// </summary>
        private void ReturnDataToParentView()
        {
            // All rows, including those the user edited, become the parent's result; the parent
            // can pass them back later as CurAdjustReturnData.
            DynamicObjectCollection returnData = View.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("Entity");
            this.View.ReturnToParentWindow(returnData);
            View.Close();
        }

        /// <summary>
        /// 填充界面日视图的数据
        /// </summary>
        private void FillEntityData()
        {
            Entity entity = this.View.BusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection data = View.Model.GetEntityDataObject(entity);
            // The collection is cleared inside the BeginIniti/EndIniti bracket, so a rebuild
            // replaces rows instead of appending to them.
            View.Model.BeginIniti();
            data.Clear();

            // Earlier adjustment rows are reused as they are, so reopening keeps the previous
            // edits instead of recomputing them.
            if (!ListUtils.IsEmpty(this.scheduleOption.CurAdjustReturnData))
            {
                foreach (var item in this.scheduleOption.CurAdjustReturnData)
                {
                    data.Add(item);
                }
            }
            else
            {
                // Whole days in the half-open range from BeginDate to EndDate. For example, a
                // begin on the 1st at midnight and an end on the 8th at midnight give 7 rows,
                // dated the 1st through the 7th.
                var totalDay = (this.CurTimeField.EndDate - this.CurTimeField.BeginDate).Days;
                //当天的负荷量数据
                var dailyLoad = this.scheduleOption.DailyLoad.Where(x =>
                    x.GetDynamicValue<DateTime>("FdateTime") >= this.CurTimeField.BeginDate
                    && x.GetDynamicValue<DateTime>("FdateTime") < this.CurTimeField.EndDate
                    && x.GetDynamicValue<long>("FCENTERID") == this.scheduleOption.CenterId).ToList();
                //同一天负荷量数据
                var dicDailyLoad = dailyLoad.GroupBy(x => x.GetDynamicValue<DateTime>("FdateTime")).ToDictionary(x => x.Key);
                var endDay = this.CurTimeField.EndDate.BeginDateTimeOfDay();
                //单位
                var preUnitId = this.scheduleOption.ParentRow.GetDynamicValue<long>("UnitID_Id");
                //基本单位
                var baseUnitId = this.scheduleOption.ParentRow.GetDynamicValue<long>("BaseUnitID_Id");
                //物料ID
                var materialId = this.scheduleOption.ParentRow.GetDynamicValue<long>("MaterialId_Id");



                for (int i = 0; i < totalDay; i++)
                {
                    var dt = this.CurTimeField.BeginDate.AddDays(i).BeginDateTimeOfDay();
                    DynamicObject weekItem = new DynamicObject(entity.DynamicObjectType);
                    weekItem.SetDynamicObjectItemValue("ScheduleDate", dt);
                    weekItem.SetDynamicObjectItemValue("PrdUnitID_Id", preUnitId);
                    weekItem.SetDynamicObjectItemValue("BaseUnitID_Id", baseUnitId);
                    weekItem.SetDynamicObjectItemValue("MaterialId_Id", materialId);

                    //此处为排产量赋值
                    decimal val = 0M;
                    // The base quantity for a day is the sum of FBASEQTY over plan orders whose
                    // FSCHEDULEDATE falls on that date. For example, orders of 30 and 20 on the
                    // 3rd give 50.
                    if (!ListUtils.IsEmpty(this.scheduleOption.CurDateTimeZonePlanOrder))
                    {
                        foreach (var plan in this.scheduleOption.CurDateTimeZonePlanOrder)
                        {
                            if (plan.GetDynamicValue<DateTime>("FSCHEDULEDATE").BeginDateTimeOfDay() == dt)
                            {
                                val += plan.GetDynamicValue<decimal>("FBASEQTY");
                            }
                        }
                    }

                    // BaseScheduleQty keeps the base-unit sum, while ScheduleQty holds the same
                    // amount converted by CurMtrlUC.
                    var convert = this.scheduleOption.CurMtrlUC.ConvertQty(val, string.Empty);
                    weekItem.SetDynamicObjectItemValue("BaseScheduleQty", val);
                    weekItem.SetDynamicObjectItemValue("ScheduleQty", convert);

                    //负荷设定
                    string lc = "0.00%";
                    var dtzone = this.CurTimeField.BeginDate.AddDays(i);
                    IGrouping<DateTime, DynamicObject> dicLoad = null;
                    //赋值
                    if (dicDailyLoad.TryGetValue(dtzone, out dicLoad) && !ListUtils.IsEmpty(this.scheduleOption.DailyLoad))
                    {
                        // Load is the day's summed fbaseScheduleQty over the sum of
                        // FbaseProductQty times FCHANGERATE (rate 1 when absent), times 100. For
                        // example, a scheduled quantity of 150 against a product quantity of 100
                        // at rate 2 gives "75.00%".
                        var fbaseScheduleQty = dicLoad.Sum(x => x.GetDynamicValue<decimal>("fbaseScheduleQty"));
                        decimal preQty = 0M;
                        foreach (var item in dicLoad)
                        {
                            var qty = item.GetDynamicValue<decimal>("FbaseProductQty");
                            var rate = item.GetDynamicValue<decimal>("FCHANGERATE", 1M);
                            preQty = preQty + qty * rate;
                        }

                        // The zero check keeps the division from throwing when the day has no
                        // capacity.
                        if (preQty != 0M)
                        {
                            lc = (fbaseScheduleQty * 100 / preQty).ToString("f2") + "%";
                        }
                    }
                    weekItem.SetDynamicObjectItemValue("DailyLoad", lc);

                    data.Add(weekItem);
                }
            }


            View.Model.EndIniti();
            // Loads the objects referenced by the id fields set above, such as units and material,
            // and then refreshes the grid.
            DBServiceHelper.LoadReferenceObject(base.Context, data.ToArray(), entity.DynamicObjectType, false);
            View.UpdateView("FEntity");
        }


    }
}
