/*
 * Sets up a timed intelligent inventory checkout. The header ids are filled from the open
 * parameters, and either the interval field or the CRON field is shown, depending on the chosen
 * interval unit. This choice is applied after binding and again whenever the unit changes. When
 * the confirm button passes validation, three records are saved in order: a schedule type with one
 * execution plan, a schedule info entry, and an HS_ScheduleAcctg record. The last two both point
 * at the schedule type's ID. A failed validation cancels the button click.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IxbeNo.FIN.HS.Business.PlugIn.Workbench
{
    [Description("智能结账定时设置")]
    public class WorkbenchScheduledEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 界面加载好后显示数据
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);

            BindHeadData();
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // Runs once after binding so that the initial unit value sets which field is visible.
            ChangeCronVisible();
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);

            if (e.Key == "FBTCONFIRM")
            {
                if (CheckScheduled())
                {
                    // CheckScheduled also normalizes the interval and CRON fields, so it must run
                    // before their values are copied.
                    CreateScheduled();
                }
                else
                {
                    // The reason has already been shown by CheckScheduled; cancelling stops any
                    // further handling of the click.
                    e.Cancel = true;
                    return;
                }
            }
        }

        public override void DataChanged(DataChangedEventArgs e)
        {
            base.DataChanged(e);
            // The field key is compared case-insensitively.
            if (e.Field.Key.Equals("FEXECUTEINTERVALUNIT", StringComparison.OrdinalIgnoreCase))
            {
                ChangeCronVisible();
            }
        }

        /// <summary>
        /// 绑定页面头的数据
        /// </summary>
        private void BindHeadData()
        {
            // Missing parameters convert to 0.
            var strAcctgSystemID = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("acctgSystemID"));
            var strAcctgOrgID = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("acctgOrgId"));
            var strAcctPolicyId = Convert.ToInt64(this.View.OpenParameter.GetCustomParameter("acctPolicyId"));

            this.View.Model.SetValue("FACCTGSYSTEMID", strAcctgSystemID);
            this.View.Model.SetValue("FACCTGORGID", strAcctgOrgID);
            this.View.Model.SetValue("FACCTPOLICYID", strAcctPolicyId);
        }

        private void CreateScheduled()
        {
            // 获取当前核算参数
            var paras = View.OpenParameter.GetCustomParameter("AcctgParameters") as OutStockAcctgParameters;
            var workbenchSchemeId = Convert.ToInt64(View.OpenParameter.GetCustomParameter("WorkbenchSchemeId"));
            // ***** 1、创建调度类型对象
            var bosMeta = MetaDataServiceHelper.Load(this.Context, "BOS_SCHEDULETYPE") as FormMetadata;
            var schduleTypeObj = new DynamicObject(bosMeta.BusinessInfo.GetDynamicObjectType());
            schduleTypeObj["NAME"] = this.Model.DataObject["TASKNAME"];
            schduleTypeObj["DESCRIPTION"] = this.Model.DataObject["TASKREMARKS"];
            schduleTypeObj["CREATETIME"] = TimeServiceHelper.GetSystemDateTime(this.Context);
            // The scheduler class is given as a type name and an assembly name separated by a
            // comma.
            schduleTypeObj["SCHEDULECLASS"] = "IxbeNo.FIN.HS.App.Core.Workbench.IntelligentCheckOutService,IxbeNo.FIN.HS.App.Core";

            // 调度任务类型的执行计划
            var execObj = new DynamicObject((schduleTypeObj["SCHEDULEINFO"] as DynamicObjectCollection).DynamicCollectionItemPropertyType);
            execObj["EXECUTETIME"] = Model.DataObject["EXECUTETIME"];
            execObj["EXECUTEINTERVALUNIT"] = Model.DataObject["EXECUTEINTERVALUNIT"];
            execObj["EXECUTEINTERVAL"] = Model.DataObject["EXECUTEINTERVAL"];
            execObj["BEGINTIME"] = Model.DataObject["BEGINDATE"];
            execObj["ENDTIME"] = Model.DataObject["ENDDATE"];
            execObj["ISASYNCJOB"] = true;
            execObj["FISAutoExecute"] = true; // 标识自动执行：区别于暂停和禁用
            // The new plan is stored with the CLOSED status as its numeric string, while
            // FISAutoExecute marks it as automatic.
            execObj["STATUS"] = ScheduleStatus.CLOSED.ToString("D");
            // After validation only one of CRON and the interval is meaningful: the other is a
            // single space or 0.
            execObj["FCRON"] = Model.DataObject["CRON"];
            (schduleTypeObj["SCHEDULEINFO"] as DynamicObjectCollection).Add(execObj);
            // The later steps read this object's ID, so this save must come first.
            BusinessDataServiceHelper.Save(this.Context, schduleTypeObj);

            // ***** 2、创建调度信息
            var acctMeta = MetaDataServiceHelper.Load(this.Context, "FIN_SCHEDULEINFO") as FormMetadata;
            var doType = acctMeta.BusinessInfo.GetDynamicObjectType();
            // ScheduleInfo wraps a new empty object of the FIN_SCHEDULEINFO type.
            ScheduleInfo schduleObj = new ScheduleInfo(new DynamicObject(doType));
            schduleObj.FBEGINTIME = Convert.ToDateTime(Model.DataObject["BEGINDATE"]);
            schduleObj.FScheduleId = Convert.ToString(schduleTypeObj["ID"]);
            schduleObj.FUserId_Id = this.Context.UserId;
            schduleObj.FDIMENSIONID = paras.DimensionId;
            // The accounting parameters and the scheme id are passed to the scheduled run through
            // these properties.
            schduleObj.Properties = new Dictionary<string, object>
            {
                { "AcctgParameters", paras },
                { "WorkbenchSchemeId", workbenchSchemeId}
            };
            BusinessDataServiceHelper.Save(this.Context, schduleObj);

            // ***** 3、创建智能结账定时核算记录
            var FE_Meta = MetaDataServiceHelper.Load(this.Context, "HS_ScheduleAcctg") as FormMetadata;
            var detailDataObj = new DynamicObject(FE_Meta.BusinessInfo.GetDynamicObjectType());
            detailDataObj["ACCTGSYSTEMID_ID"] = paras.AcctgSys.Id;
            detailDataObj["ACCTGORGID_ID"] = paras.AcctgOrg.Id;
            detailDataObj["ACCTPOLICYID_ID"] = paras.AcctPolicy.Id;
            detailDataObj["SCHEDULEDID_ID"] = schduleTypeObj["ID"];
            detailDataObj["ACCTGTYPE"] = "4";
            BusinessDataServiceHelper.Save(this.Context, FE_Meta.BusinessInfo, detailDataObj);

            // Disabled once the records are saved, so the button cannot be pressed again while the
            // message box is open.
            this.View.GetControl("FBTCONFIRM").Enabled = false;
            View.ShowMessage(ResManager.LoadKDString("创建定时存货智能结账成功，当前界面将会关闭，立即打开定时核算列表查看状态？", "0034861000022401", SubSystemType.FIN),
                MessageBoxOptions.YesNo, new Action<MessageBoxResult>(result =>
                {
                    // Answering Yes returns true to the parent window; the form closes after
                    // either answer.
                    if (result == MessageBoxResult.Yes)
                    {
                        this.View.ReturnToParentWindow(true);
                    }

                    View.Close();
                    return;
                }));
        }

        /// <summary>
        /// 修改CRON控件的显示状态
        /// </summary>
        private void ChangeCronVisible()
        {
            var unitVal = Convert.ToString(this.Model.GetValue("FEXECUTEINTERVALUNIT"));
            // The unit is compared with the CRON member's numeric string.
            if (unitVal == ExecuteIntervalUnit.CRON.ToString("D"))
            {
                this.View.GetControl("FEXECUTEINTERVAL").Visible = false;
                this.View.GetControl("FCRON").Visible = true;
            }
            else
            {
                this.View.GetControl("FEXECUTEINTERVAL").Visible = true;
                this.View.GetControl("FCRON").Visible = false;
            }
        }

        protected bool CheckScheduled()
        {
            // The begin date must be strictly before the end date; equal values are rejected.
            if (Convert.ToDateTime(View.Model.GetValue("FBEGINDATE"))
                >= Convert.ToDateTime(View.Model.GetValue("FENDDATE")))
            {
                View.ShowMessage(ResManager.LoadKDString("计划结束时间必须大于计划开始时间！", "003192000020028", SubSystemType.FIN));
                return false;
            }
            // Checks the raw value, because a null converted to a string would pass the later
            // comparison as a non-CRON unit.
            if ((View.Model.GetValue("FExecuteIntervalUnit")) == null)
            {
                View.ShowMessage(ResManager.LoadKDString("执行间隔单位必录！", "003192000020029", SubSystemType.FIN));
                return false;
            }
            var unitVal = Convert.ToString(this.Model.GetValue("FExecuteIntervalUnit"));
            if (unitVal != ExecuteIntervalUnit.CRON.ToString("D"))
            {
                // A zero or negative interval, or one left empty, is rejected.
                if (Convert.ToInt32(View.Model.GetValue("FExecuteInterval")) <= 0)
                {
                    View.ShowMessage(ResManager.LoadKDString("执行间隔必录！", "003192000020030", SubSystemType.FIN));
                    return false;
                }
                // Clears the CRON field with a single space so that no stale expression is saved
                // with an interval schedule.
                this.Model.SetValue("FCRON", " ");
            }
            else
            {
                var cron = Convert.ToString(Model.GetValue("FCRON"));
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(cron))
                {
                    View.ShowMessage(ResManager.LoadKDString("CRON表达式不能为空！", "002014000004182", SubSystemType.PLATFORM));
                    return false;
                }
                // A CRON expression that is present but does not parse is rejected.
                if (!CronExpression.IsValidExpression(cron))
                {
                    this.View.ShowMessage(ResManager.LoadKDString("CRON表达式不正确！", "002014000004183", SubSystemType.PLATFORM));
                    return false;
                }
                // Zeroes the interval so that only the CRON expression drives a CRON schedule.
                this.Model.SetValue("FEXECUTEINTERVAL", 0);
            }
            return true;
        }
    }
}
