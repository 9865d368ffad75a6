/*
 * Lets the user adjust one production line's working hours and resource count for a single
 * schedule date, then saves the result as a capacity change entry. On load, InitData reads the
 * options passed in by the parent form and loads the line record. It fills the fields from that
 * date's change entry if there is one, or from the line's standard values if not. Field edits that
 * are blank or at most zero are rejected. The OK button checks the values again, then saves them
 * through the service, closing the form on success or listing the returned errors.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EntityHelper;
using IxbeNo.Core.MFG.PRD.SrcOrderSchedule;
using IxbeNo.Core.MFG.Utils;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.ComponentModel;
using System.Linq;
using IxbeNo.Core.MFG.PRD.Line;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 产线资源调整窗体插件
    /// </summary>
    [Description("产线资源调整")]
    public class LineResourceAdjust : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 从父窗体获取产线资源调整页面需要的参数
        /// </summary>
        public DailyScheduleDetailOption lineOptions = new DailyScheduleDetailOption();

        /// <summary>
        /// 窗体初始化事件
        /// </summary>
        public override void OnLoad(EventArgs e)
        {
            // The base load runs before InitData, so the model exists when its fields are filled.
            base.OnLoad(e);

            // The fields are filled here, before the user can edit or confirm them.
            this.InitData();
        }
        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e">点击按钮时的事件参数类。包括：标识、事件参数。</param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            switch (e.Key.ToUpperInvariant())
            {
                //确认按钮
                case "FBUTTONOK":
                    // Both values default to -1 when missing, so an unset field also fails the
                    // check below.
                    decimal hour = this.View.Model.DataObject.GetDynamicValue<decimal>("CurrentHour", -1);
                    decimal rs = this.View.Model.DataObject.GetDynamicValue<decimal>("CurrentRs", -1);

                    //检查录入的调整后人机数和工时是否小于等于0，如果是那么提示
                    if (hour <= 0 || rs <= 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("调整后的人机数或工时不能小于等于0!", "0151515153530000013084", SubSystemType.MFG), string.Empty, MessageBoxType.Notice);
                        // Cancelling the click keeps the form open and skips the save, so the user
                        // can correct the values.
                        e.Cancel = true;
                        return;
                    }
                    //保存产线资源调整记录
                    this.SaveLineResourceChange();
                    break;
                //取消按钮
                case "FBUTTONCANCEL":
                    // Cancel closes the form without saving anything.
                    this.View.Close();
                    break;
            }
        }
        /// <summary>
        /// 在界面值变更之前，提示用户是否允许修改
        /// </summary>
        /// <param name="e">准备更新界面值的事件参数类。包括：标识、界面值。</param>
        public override void BeforeUpdateValue(BeforeUpdateValueEventArgs e)
        {
            base.BeforeUpdateValue(e);
            switch (e.Key)
            {
                //调整后工时的修改
                case "FCurrentHour":
                    //判断工时录入值是否为空，如果是，那么跳过
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
                    {
                        // A blank entry is cancelled without a message, so the field keeps its
                        // previous value.
                        e.Cancel = true;
                        return;
                    }
                    //检查录入的调整后工时是否小于等于0，如果是那么提示，不让录入
                    if (Convert.ToDecimal(e.Value) <= 0)
                    {
                        // Both fields show the same message, and cancelling keeps the old value in
                        // the field.
                        this.View.ShowErrMessage(ResManager.LoadKDString("当日人/机数与当日工时不允许小于等于0！", "0151515153530000013085", SubSystemType.MFG), string.Empty, MessageBoxType.Notice);
                        e.Cancel = true;
                    }

                    break;
                //调整后人机数修改
                case "FCurrentRs":
                    //判断人机数录入值是否为空，如果是，那么跳过
                    if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(e.Value))
                    {
                        e.Cancel = true;
                        return;
                    }
                    //检查录入的调整后人机数是否小于等于0，如果是那么提示，不让录入
                    if (Convert.ToDecimal(e.Value) <= 0)
                    {
                        this.View.ShowErrMessage(ResManager.LoadKDString("当日人/机数与当日工时不允许小于等于0！", "0151515153530000013085", SubSystemType.MFG), string.Empty, MessageBoxType.Notice);
                        e.Cancel = true;
                    }

                    break;
            }
        }

        #region 自定义方法
        private void InitData()
        {
            //尝试从数据包中取，取不到那么报错
            this.lineOptions = MFGBillUtil.GetParam<DailyScheduleDetailOption>(this.View, "lineOptions");
            // If the parent passed no options, only a message is shown and the fields are left
            // unset. A later OK then fails the check for values of at most zero.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.lineOptions))
            {
                this.View.ShowErrMessage(ResManager.LoadKDString("未获取到父页面数据包！", "0151515153530000017212", SubSystemType.MFG), string.Empty, MessageBoxType.Notice);
                return;
            }
            //设置变量
            long lineId = this.lineOptions.LineIds.FirstOrDefault();
            DateTime adjustDate = this.lineOptions.CurrentScheduleDate;
            //查询产线编码
            FormMetadata lineFormMetaData = (FormMetadata)MetaDataServiceHelper.Load(base.Context, "PRD_LINE");
            DynamicObject lineObj = BusinessDataServiceHelper.Load(base.Context, new object[]
            {
                lineId.ToString()
            }, lineFormMetaData.BusinessInfo.GetDynamicObjectType()).FirstOrDefault<DynamicObject>();

            //获取产线产能变更记录
            DynamicObject lineResourceAdjust = (from x in lineObj.GetDynamicObjectItemValue<DynamicObjectCollection>("ProdChangeEntity", null).ToList<DynamicObject>()
                                                where x.GetDynamicObjectItemValue<DateTime>("ChangeDate", default(DateTime)) == adjustDate
                                                select x).FirstOrDefault<DynamicObject>();

            // The line's standard hours and resource count are the defaults when no change entry
            // exists for the date.
            decimal curResource = lineObj.GetDynamicObjectItemValue<decimal>("LineStdHour", 0);
            decimal curRs = lineObj.GetDynamicObjectItemValue<decimal>("LineSource", 0);
            //如果产能变更记录不为空，那么从变更记录拿，否则从产线产能拿
            if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(lineResourceAdjust))
            {
                // The change entry is matched by exact DateTime equality with the schedule date,
                // so any time part must match too.
                curResource = lineResourceAdjust.GetDynamicObjectItemValue<decimal>("ChangeLineStdHour", 0);
                curRs = lineResourceAdjust.GetDynamicObjectItemValue<decimal>("ChangeLineSource", 0);
            }
            // FLineID is read back in SaveLineResourceChange as LineID_Id and as the LineID
            // object.
            this.View.Model.SetValue("FLineID", lineId);
            this.View.Model.SetValue("FCurrentDatetime", adjustDate);
            this.View.Model.SetValue("FCurrentHour", curResource);
            this.View.Model.SetValue("FCurrentRs", curRs);


        }
        /// <summary>
        /// 保存产线资源变更记录
        /// </summary>
        private void SaveLineResourceChange()
        {
            // The values are read from the model, so they include the user's edits, not the ones
            // InitData loaded.
            long lineId = this.View.Model.DataObject.GetDynamicValue<long>("LineID_Id", -1);
            DateTime currentDate = this.View.Model.DataObject.GetDynamicValue<DateTime>("CurrentDatetime", default(DateTime));
            decimal currentRs = this.View.Model.DataObject.GetDynamicValue<decimal>("CurrentRs", 0);
            decimal currentHour = this.View.Model.DataObject.GetDynamicValue<decimal>("CurrentHour", 0);
            // A single call saves the change entry for this line and date with the new hours and
            // resource count.
            IOperationResult result = MultiLineMoScheduleServiceHelper.SaveLineChangeEntity(new LineChangeOption
                {
                    LineId = lineId,
                    ChangeHour = currentHour,
                    ChangeResource = currentRs,
                    CurDateTime = currentDate
                },
                base.Context);
            // The line object supplies the number and Id shown in the error messages.
            DynamicObject line = this.View.Model.DataObject.GetDynamicValue<DynamicObject>("LineID", default(DynamicObject));
            OperateResultCollection result2 = new OperateResultCollection();
            if (!result.IsSuccess)
            {
                // A failure with no validation errors gives one generic warning that points to the
                // log.
                if(ListUtils.IsEmpty(result.ValidationErrors))
                {
                    result2.Add(new OperateResult
                    {
                        Message = string.Format(ResManager.LoadKDString("产线[{0}],更新产能变更记录表体后保存发生异常请查看日志！", "0151515153530000013086", SubSystemType.MFG), line.GetDynamicObjectItemValue<string>("Number", null)),
                        MessageType = MessageType.Warning,
                        Name = ResManager.LoadKDString("更新产能变更记录表体后保存发生异常", "0151515153530000013087", SubSystemType.MFG),
                        PKValue = line.GetDynamicObjectItemValue<long>("Id", 0L),
                        RowIndex = 0,
                        SuccessStatus = false
                    });
                }
                else
                {
                    //如果返回的校验信息列表不为空那么直接返回
                    foreach (ValidationErrorInfo errorInfo in result.ValidationErrors)
                    {
                        // Each validation error becomes its own warning, keyed by that error's
                        // bill id rather than the line id.
                        result2.Add(new OperateResult
                        {
                            Message = string.Format(ResManager.LoadKDString("产线[{0}]对应的{1},更新产能变更记录表体后保存不成功！", "0151515153530000013088", SubSystemType.MFG), line.GetDynamicObjectItemValue<string>("Number", null), errorInfo.Message),
                            MessageType = MessageType.Warning,
                            Name = ResManager.LoadKDString("更新产能变更记录表体后产线日产量保存不成功", "0151515153530000013089", SubSystemType.MFG),
                            PKValue = errorInfo.BillPKID,
                            RowIndex = 0,
                            SuccessStatus = false
                        });
                    }
                }
            }
            //如果结果错误集合大于0，那么弹出错误结果，否则关闭当前窗口
            if (!result2.IsEmpty<OperateResult>())
            {
                // The results are shown and the form stays open. It closes only when nothing
                // failed.
                this.View.ShowOperateResult(result2, "BOS_BatchTips");
                return;
            }
            // Success, including any case with no error entries, closes the form.
            this.View.Close();
        }
        #endregion
    }
}
