/*
 * Lets the user adjust one capacity center's daily machine count and standard hours over a time
 * range received from the parent page. On load, the range and center id come from the view's
 * parameters, and the grid is filled with one row per day. Each row starts from the center's base
 * values, or from a stored change row for that date. Edits to either value recompute the row's
 * adjustment rate against the center's base capacity. Saving sends the rows that have both values
 * positive to the master plan approval service, and the form closes only when no errors come back.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PLN.DynamicReport;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PLN;
using System;
using System.ComponentModel;
using System.Linq;

namespace IxbeNo.MFG.PLN.Business.PlugIn.DynamicForm.MasterPlanApproval
{
    /// <summary>
    ///     能力中心资源调整
    /// </summary>
    [Description("能力中心资源调整")]
    public class CenterResourceAdjust : AbstractDynamicFormPlugIn
    {
        /// <summary>
        ///     能力中心Id
        /// </summary>
        public long CapCenterId { get; set; }

        /// <summary>
        ///     产能变更时间范围
        /// </summary>
        public PLNTimeZoneField CurTimeField { get; set; }

        /// <summary>
        ///     打开窗体时处理
        /// </summary>
        /// <param name="e"></param>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Runs after the base load so the view's parameters and model are ready to be read.
            this.InitData();
        }

        /// <summary>
        ///     初始化数据
        /// </summary>
        private void InitData()
        {
            this.CapCenterId = MFGBillUtil.GetParam(this.View, "capCenterId", 0L);
            this.CurTimeField = MFGBillUtil.GetParam<PLNTimeZoneField>(this.View, "curTimeField", null);
            // If either parent parameter is missing, only the message is shown: the center field
            // stays unset and the grid stays empty.
            if (ObjectUtils.IsNullOrEmpty(this.CurTimeField) || this.CapCenterId <= 0L)
            {
                this.View.ShowErrMessage("未获取到父页面数据包！");
                return;
            }
            // The center reference set here is what DataChanged later reads the base hours and
            // machine count from, and what SaveLineResourceChange reads the center number and Id
            // from.
            this.View.Model.SetValue("FCapCenterId", this.CapCenterId);
            this.FillEntityData();
        }

        /// <summary>
        ///     菜单项点击时处理
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            switch (e.BarItemKey)
            {
                case "tbSave":
                    // Reads the ProdChangeEntity grid rows that FillEntityData built.
                    var list =
                        this.Model.DataObject
                            .GetDynamicValue<DynamicObjectCollection>("ProdChangeEntity", null);
                    // Saving goes ahead when at least one row has both adjusted hours and adjusted
                    // machine count above zero. Rows that fail this test are filtered out again in
                    // SaveLineResourceChange.
                    if (list.Any(x =>
                        x.GetDynamicObjectItemValue("ChangeCenterStdHour", 0.0M) > 0M &&
                        x.GetDynamicObjectItemValue("ChangeCenterSource", 0.0M) > 0M))
                    {
                        SaveLineResourceChange();
                        return;
                    }
                    this.View.ShowErrMessage("当日调整后的人机数或工时不能小于等于0!");
                    // Setting Cancel stops the base save handling when no row qualifies.
                    e.Cancel = true;
                    break;

                case "tbCancel":
                    // Passes the button key back to the parent window before this form closes.
                    this.View.ReturnToParentWindow(e.BarItemKey);
                    this.View.Close();
                    break;
            }
        }

        /// <summary>
        ///     更新字段时处理
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            switch (e.Field.Key)
            {
                case "FChangeCenterSource":
                case "FChangeCenterStdHour":
                    // Reads the capacity center set in InitData. The rate is measured against this
                    // center's base hours multiplied by its base machine count.
                    var pojo = MFGBillUtil.GetValue<DynamicObject>(this.View.Model, "FCapCenterId", -1, null);
                    decimal centerStdHour = pojo.GetDynamicObjectItemValue("CenterStdHour", 0.00M);
                    decimal centerSource = pojo.GetDynamicObjectItemValue("CenterSource", 0.00M);
                    decimal changeValue = 0.00M;
                    decimal changeRate = 1;
                    // The field that just changed supplies its new value through e.NewValue. The
                    // other factor is read from the same row of the model.
                    if (e.Field.Key.Equals("FChangeCenterSource"))
                    {
                        changeValue = MFGBillUtil.GetValue<decimal>(this.View.Model, "FChangeCenterStdHour", e.Row);
                    } 
                    else
                    {
                        changeValue = MFGBillUtil.GetValue<decimal>(this.View.Model, "FChangeCenterSource", e.Row);
                    }

                    if (centerStdHour > 0.00M && centerSource > 0.00M)
                    {
                        // Rate is adjusted capacity over base capacity. For example, base hours 8
                        // and base machines 10 give 80; a row with hours 8 whose machine count is
                        // changed to 12 gives 8 * 12 / 80 = 1.2.
                        changeRate = changeValue * e.NewValue.ConvertTo(0.00M) / (centerStdHour * centerSource);
                    }
                    // If either base value is zero or less, the rate falls back to 1 so that the
                    // code never divides by zero.
                    this.View.Model.SetValue("FChangeRate", changeRate, e.Row);
                    break;
            }
        }

        /// <summary>
        /// 数据更新前
        /// </summary>
        /// <param name="e"></param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                case "FChangeCenterSource":
                case "FChangeCenterStdHour":
                    // Rejects zero or negative input before it reaches the model, so DataChanged
                    // only recomputes the rate for positive values.
                    if (e.Value.ConvertTo(0.00M) <= 0.00M)
                    {
                        this.View.ShowErrMessage("当日调整后的人机数或工时不能小于等于0!");
                        e.Cancel = true;
                    }
                    break;
            }
        }

        #region private method

        /// <summary>
        ///     初始化表体数据
        /// </summary>
        private void FillEntityData()
        {
            var metadata = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "PLN_CompetentCenter", true);
            // Loads the full capacity center record by its id and takes the first match. Its
            // change rows give the stored per-day adjustments.
            var capCenter = BusinessDataServiceHelper.Load(this.Context, new object[] { this.CapCenterId.ToString() }, metadata.BusinessInfo.GetDynamicObjectType()).FirstOrDefault();
            var changeList = capCenter.GetDynamicObjectItemValue<DynamicObjectCollection>("CapacityChangeEntity", null).ToList();
            var entity = this.View.BusinessInfo.GetEntity("FProdChangeEntity");
            var entityDataObject = this.View.Model.GetEntityDataObject(entity);
            // BeginIniti and EndIniti bracket the bulk row rebuild. UpdateView then refreshes the
            // grid once the rows are in place.
            this.View.Model.BeginIniti();
            // Clears existing rows so the grid is rebuilt from scratch on each load.
            entityDataObject.Clear();
            // Days is the count of whole days between the two dates. If the end date is three days
            // after the begin date, rows are made for the begin date and the two days after it.
            // The end date itself gets no row.
            var days = this.CurTimeField.EndDate.Subtract(this.CurTimeField.BeginDate).Days;
            for (var i = 0; i < days; i++)
            {
                var curDate = this.CurTimeField.BeginDate.AddDays(i);
                //当日人机数
                var changeSource = capCenter.GetDynamicObjectItemValue("CenterSource", 0.00M);
                //当日工时
                var changeStdHour = capCenter.GetDynamicObjectItemValue("CenterStdHour", 0.00M);
                // 资源调整系数
                decimal changeRate = 1;
                //给明细行赋值
                if (!changeList.IsEmpty())
                {
                    // Matches on exact DateTime equality, so a stored change date with a different
                    // time of day is not found. Those days keep the base values.
                    var change = changeList.Where(x => x.GetDynamicObjectItemValue("ChangeDate", default(DateTime)) == curDate).FirstOrDefault();
                    if (!ObjectUtils.IsNullOrEmpty(change))
                    {
                        changeStdHour = change.GetDynamicObjectItemValue("ChangeCenterStdHour", 0.00M);
                        changeSource = change.GetDynamicObjectItemValue("ChangeCenterSource", 0.00M);
                        // A matched change row supplies its own stored rate, which defaults to 0
                        // if the field is empty.
                        changeRate = change.GetDynamicObjectItemValue("ChangeRate", 0.00M);
                    }
                }
                var dy = new DynamicObject(entity.DynamicObjectType);
                dy.SetDynamicObjectItemValue("ChangeCenterSource", changeSource);
                dy.SetDynamicObjectItemValue("ChangeCenterStdHour", changeStdHour);
                dy.SetDynamicObjectItemValue("ChangeDate", curDate);
                dy.SetDynamicObjectItemValue("ChangeRate", changeRate);
                entityDataObject.Add(dy);
            }
            View.Model.EndIniti();
            View.UpdateView("FProdChangeEntity");
        }

        private void SaveLineResourceChange()
        {
            // 修改过的数据(明细表数据)
            var list =
                        this.Model.DataObject.GetDynamicValue<DynamicObjectCollection>("ProdChangeEntity", null)
                            .ToList();

            // 获取人机或工时有变动的行(筛选出变动行)
            list = list
                        .Where(x =>
                            x.GetDynamicObjectItemValue("ChangeCenterStdHour", 0.0M) > 0M &&
                            x.GetDynamicObjectItemValue("ChangeCenterSource", 0.0M) > 0M)
                        .ToList();
            var capCenterId = this.CapCenterId;
            var errs = new OperateResultCollection();
            // 批量赋值
            var result = MasterPlanApprovalServiceHelper.SaveLineChangeEntity(list, this.Context, capCenterId);
            var pojo = this.View.Model.DataObject.GetDynamicValue<DynamicObject>("CapCenterId", null);
            if (!result.IsSuccess)
            {
                // A failed result with no validation errors produces one generic warning keyed by
                // the center's Id.
                if (result.ValidationErrors.IsEmpty())
                {
                    errs.Add(new OperateResult
                    {
                        Message = string.Format("能力中心[{0}],更新产能变更记录表体后保存发生异常请查看日志！", 
                        pojo.GetDynamicObjectItemValue<string>("Number", null)),
                        MessageType = MessageType.Warning,
                        Name = "更新产能变更记录表体后保存发生异常",
                        PKValue = pojo.GetDynamicObjectItemValue("Id", 0L),
                        RowIndex = 0,
                        SuccessStatus = false
                    });
                }
                else
                {
                    // Each validation error becomes its own warning, keyed by the failing bill's
                    // primary key and naming the center number.
                    foreach (var item in result.ValidationErrors)
                    {
                        errs.Add(new OperateResult
                        {
                            Message = string.Format("能力中心[{0}]对应的{1},更新产能变更记录表体后保存不成功！", pojo.GetDynamicObjectItemValue<string>("Number", null),item.Message),
                            MessageType = MessageType.Warning,
                            Name = "更新产能变更记录表体后能力中心保存不成功",
                            PKValue = item.BillPKID,
                            RowIndex = 0,
                            SuccessStatus = false
                        });
                    }
                }
            }
            if (!errs.IsEmpty())
            {
                // With errors the form stays open and shows them in the batch tips dialog.
                this.View.ShowOperateResult(errs, "BOS_BatchTips");
                return;
            }
            // Reached when the service reports success or when no warnings were collected; the
            // form then closes.
            this.View.Close();
        }

        #endregion private method
    }
}
