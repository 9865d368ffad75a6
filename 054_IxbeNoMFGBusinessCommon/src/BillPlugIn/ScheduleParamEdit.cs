/*
 * Edits the system-preset scheduled job of type BOS_SCHEDULETYPE for the plug-in class passed in
 * by the opening caller. BeforeBindData puts that class into FSCHEDULECLASS, loads the preset
 * record for it (or a blank one) into TargetData, and fills the name, description, timing and
 * parameter fields from it. On confirm, BuildSchedule writes the form values back into the first
 * SCHEDULEINFO row of TargetData and stores ReserveCount and EveryTimeDelCount as a JSON
 * Parameters string. It then saves the record. TargetData is shared state: it is set during
 * binding and reused on confirm. Subclasses can read extra parameters in SetChScheduleInfo and add
 * or change values in UpdateDataBeforeSave.
 */
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using IxbeNo.Core.MFG.EntityHelper;
using System;
using System.ComponentModel;
using IxbeNo.Core.MFG.Utils;

namespace IxbeNo.MFG.BusinessCommon.BillPlugIn
{
    #region 创建执行计划参数 - 表单插件
    /// <summary>
    /// 创建执行计划参数 - 表单插件
    /// </summary>
    [Description("创建执行计划参数 - 表单插件")]
    public class ScheduleParamEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 目标数据
        /// </summary>
        protected DynamicObject TargetData { get; set; }

        /// <summary>
        /// 绑定数据之前，设置界面与数据关联
        /// </summary>
        public override void BeforeBindData(EventArgs e)
        {
            base.BeforeBindData(e);

            // 获取调度计划基本信息
            var scheduleName = this.View.OpenParameter.GetCustomParameter("MFG_ScheduleParams_Name", true);
            var scheduleDesc = this.View.OpenParameter.GetCustomParameter("MFG_ScheduleParams_Description", true);
            // All three values come from the custom parameters the caller set when opening this
            // form.
            var schedulePluginClass = this.View.OpenParameter.GetCustomParameter("MFG_ScheduleParams_PluginClass", true);

            // 设置调度计划基本信息
            this.View.Model.SetValue("FSCHEDULECLASS", schedulePluginClass);

            // 获取调度计划信息
            this.TargetData = this.GetMrpLogDelData();

            // A name stored on the record wins. The passed-in name is only the fallback, as for a
            // blank record that has no NAME yet.
            LocaleValue sceheduleName = this.TargetData.GetDynamicValue<LocaleValue>("NAME", null);
            if (ObjectUtils.IsNullOrEmpty(sceheduleName))
            {
                this.View.Model.SetValue("FNAME", scheduleName);
            }
            else
            {
                this.View.Model.SetValue("FNAME", sceheduleName);
            }

            // Same precedence as the name: the stored description is used first, and the passed-in
            // one is the fallback.
            LocaleValue sceheduleDes = this.TargetData.GetDynamicValue<LocaleValue>("DESCRIPTION", null);
            if (ObjectUtils.IsNullOrEmpty(sceheduleDes))
            {
                this.View.Model.SetValue("FDESCRIPTION", scheduleDesc);
            }
            else
            {
                this.View.Model.SetValue("FDESCRIPTION", sceheduleDes);
            }

            // Must run after TargetData is assigned, because it reads the SCHEDULEINFO rows from
            // it.
            this.SetScheduleInfo();
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // The key is upper-cased, so the button keys match regardless of their case in the
            // form metadata.
            string key = e.Key.ToUpperInvariant();

            switch (key)
            {
                case "FBTNCONFIRM":
                    this.BuildSchedule();
                    break;

                case "FBTNCANCEL":                
                    this.View.Close();
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 设置调度任务相关信息
        /// </summary>
        private void SetScheduleInfo()
        {
            // 取得调度任务信息
            DynamicObject scheduleInfo = this.TargetData.GetDynamicValue<DynamicObjectCollection>("SCHEDULEINFO", null).FirstOrDefault();

            // 表示之前设置过调度任务
            if (scheduleInfo != null)
            {
                // Fields are only filled when the record already has a schedule row. For a blank
                // record the form keeps its own defaults.
                this.View.Model.SetValue("FEXECUTEINTERVAL", scheduleInfo.GetDynamicValue<long>("EXECUTEINTERVAL", 0L), 0);
                this.View.Model.SetValue("FEXECUTEINTERVALUNIT", scheduleInfo.GetDynamicValue<string>("EXECUTEINTERVALUNIT", null), 0);
                this.View.Model.SetValue("FEXECUTETIME", scheduleInfo.GetDynamicValue<DateTime>("EXECUTETIME", default(DateTime)), 0);
                this.View.Model.SetValue("FBEGINTIME", scheduleInfo.GetDynamicValue<DateTime>("BEGINTIME", default(DateTime)), 0);
                this.View.Model.SetValue("FENDTIME", scheduleInfo.GetDynamicValue<DateTime>("ENDTIME", default(DateTime)), 0);

                // 设置调度参数
                JSONObject args = KDObjectConverter.DeserializeObject<JSONObject>(scheduleInfo.GetDynamicValue<string>("Parameters", null));
                
                // When args is null, neither parameter field is set.
                if (args != null)
                {
                    long reserveCount = 30; // 默认值30
                    // The preset value is passed as the fallback, so a Parameters string without
                    // ReserveCount leaves 30 in the field.
                    args.TryGetValue("ReserveCount", reserveCount, out reserveCount);
                    this.View.Model.SetValue("FReserveCount", reserveCount, 0);

                    long everyTimeDelCount = 10; // 默认值10
                    args.TryGetValue("EveryTimeDelCount", everyTimeDelCount, out everyTimeDelCount);
                    this.View.Model.SetValue("FEveryTimeDelCount", everyTimeDelCount, 0);

                }

                // This is called even when args is null, so overrides must handle a null argument.
                this.SetChScheduleInfo(args);
            }
        }

        /// <summary>
        /// 设置特有调度参数
        /// </summary>
        /// <param name="paramData">参数对象</param>
        protected virtual void SetChScheduleInfo(JSONObject paramData)
        {
        }

        /// <summary>
        /// 创建执行计划
        /// </summary>
        private void BuildSchedule()
        {
            // The metadata is needed both to build a new SCHEDULEINFO row from its SubHeadEntity
            // and to save the record.
            FormMetadata meta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "BOS_SCHEDULETYPE");
            DynamicObject srcData = this.View.Model.DataObject;
            string scheduleClass = srcData.GetDynamicValue<string>("SCHEDULECLASS", null);
            // The creator and creation time are overwritten on every save, including edits of an
            // existing record.
            this.TargetData.SetDynamicObjectItemValue("SCHEDULECLASS", scheduleClass);
            this.TargetData.SetDynamicObjectItemValue("CREATEUSERID_Id", this.Context.UserId);
            this.TargetData.SetDynamicObjectItemValue("CREATETIME", DateTime.Now);
            this.TargetData.SetDynamicObjectItemValue("NAME", srcData.GetDynamicValue<LocaleValue>("NAME", null));
            this.TargetData.SetDynamicObjectItemValue("DESCRIPTION", srcData.GetDynamicValue<LocaleValue>("DESCRIPTION", null));
            DynamicObjectCollection scheduleInfos = this.TargetData.GetDynamicValue<DynamicObjectCollection>("SCHEDULEINFO", null);
            DynamicObject scheduleInfo = null;
            // A first-time record gets a new row with fixed defaults. ISSYSPRESET true is what
            // lets GetMrpLogDelData find this record again, because its filter requires
            // FISSYSPRESET='1'.
            if (scheduleInfos.IsEmpty())
            {
                Entity subEntity = meta.BusinessInfo.GetEntity("SubHeadEntity");
                scheduleInfo = new DynamicObject(subEntity.DynamicObjectType);
                scheduleInfo.SetDynamicObjectItemValue("ISASYNCJOB", false);
                scheduleInfo.SetDynamicObjectItemValue("FISAutoExecute", true);
                scheduleInfo.SetDynamicObjectItemValue("FAutoRecoveryTime", 1440);
                scheduleInfo.SetDynamicObjectItemValue("ISSYSPRESET", true);
                scheduleInfos.Add(scheduleInfo);
            }
            else
            {
                scheduleInfo = scheduleInfos.First();
            }

            // STATUS is reset to "0" on every save, whatever it was before.
            scheduleInfo.SetDynamicObjectItemValue("STATUS", "0");
            scheduleInfo.SetDynamicObjectItemValue("EXECUTEINTERVAL", srcData.GetDynamicValue<long>("EXECUTEINTERVAL", 0));
            string ExecuteIntervalUnit = srcData.GetDynamicValue<string>("EXECUTEINTERVALUNIT", null);
            // A blank interval unit is stored as "0" rather than left empty.
            ExecuteIntervalUnit = ExecuteIntervalUnit.IsNullOrEmptyOrWhiteSpace() ? "0" : ExecuteIntervalUnit;
            scheduleInfo.SetDynamicObjectItemValue("EXECUTEINTERVALUNIT", ExecuteIntervalUnit);
            scheduleInfo.SetDynamicObjectItemValue("EXECUTETIME", srcData.GetDynamicValue<DateTime>("EXECUTETIME", default(DateTime)));
            scheduleInfo.SetDynamicObjectItemValue("BEGINTIME", srcData.GetDynamicValue<DateTime>("BEGINTIME", default(DateTime)));
            scheduleInfo.SetDynamicObjectItemValue("ENDTIME", srcData.GetDynamicValue<DateTime>("ENDTIME", default(DateTime)));
            // Parameters is rebuilt from scratch, so other keys from the previous JSON are dropped
            // unless UpdateDataBeforeSave adds them back. Empty form values are stored as 0.
            JSONObject args = new JSONObject();
            args.Put("ReserveCount", srcData.GetDynamicValue<long>("ReserveCount", 0L));
            args.Put("EveryTimeDelCount", srcData.GetDynamicValue<long>("EveryTimeDelCount", 0L));
            scheduleInfo.SetDynamicObjectItemValue("Parameters", args.ToJSONString());

            // The hook receives the form data and the schedule row, not TargetData. It runs after
            // the standard fields are set and before the save.
            this.UpdateDataBeforeSave(srcData, scheduleInfo);

            // The whole TargetData is saved, with its SCHEDULEINFO collection, as one record.
            var saveResult = BusinessDataServiceHelper.Save(Context,meta.BusinessInfo,this.TargetData);
            if (saveResult.IsSuccess)
            {
                string tipMsg = ResManager.LoadKDString("创建执行计划成功！", "015065000020339", SubSystemType.MFG);
                // The first operation message replaces the default tip. It is only shown in the No
                // branch.
                if (!saveResult.OperateResult.IsEmpty()) tipMsg = saveResult.OperateResult.First().Message;
                View.ShowMessage(ResManager.LoadKDString("调度任务已创建，当前界面将会关闭，请到计划任务执行中心查看任务执行状态，立即打开任务执行中心？Y/N", "015098000002961", SubSystemType.MFG), MessageBoxOptions.YesNo, (showAction) =>
                {
                    if (showAction == MessageBoxResult.Yes)
                    {
                        // Yes opens the BOS_SCHEDULETYPE list in a new main tab through the parent
                        // view, filtered to this class, then closes this form. Without a parent
                        // view nothing happens and this form stays open.
                        if (!ObjectUtils.IsNullOrEmpty(View.ParentFormView) && !ObjectUtils.IsNullOrEmpty(View))
                        {
                            ListShowParameter listParameter = new ListShowParameter();
                            // Single quotes are doubled so the class name stays inside the SQL
                            // string literal.
                            listParameter.ListFilterParameter.Filter = $" FSCHEDULECLASS='{(scheduleClass ?? string.Empty).Replace("'", "''")}' ";
                            //底层硬编码 BOS_SCHEDULETYPE 表单
                            listParameter.FormId = "BOS_SCHEDULETYPE";
                            listParameter.OpenStyle.ShowType = ShowType.MainNewTabPage;
                            View.ParentFormView.ShowForm(listParameter);
                            View.SendAynDynamicFormAction(View.ParentFormView);
                            View.Close();
                        }
                    }
                    else
                    {
                        if (!ObjectUtils.IsNullOrEmpty(View.ParentFormView) && !ObjectUtils.IsNullOrEmpty(View))
                        {
                            // No shows the tip message and the menu path on the parent view, then
                            // closes this form.
                            View.ParentFormView.ShowMessage(string.Format(ResManager.LoadKDString("{0} 请到基础管理->公共设置->其他->执行计划列表查看", "015065000020340", SubSystemType.MFG), tipMsg));
                            View.SendAynDynamicFormAction(View.ParentFormView);
                            View.Close();
                        }
                    }
                });
            }
            else
            {
                // The error text collects every validation error plus each operation result that
                // did not succeed. Successful results are skipped.
                StringBuilder popErrorMsg = new StringBuilder();
                popErrorMsg.AppendLine(ResManager.LoadKDString("创建执行计划失败！", "015065000020341", SubSystemType.MFG));
                foreach (var errInfo in saveResult.ValidationErrors)
                {
                    popErrorMsg.AppendLine(errInfo.Message);
                }
                foreach (var result in saveResult.OperateResult)
                {
                    if (result.SuccessStatus)
                    {
                        continue;
                    }

                    popErrorMsg.AppendLine(result.Message);
                }
                View.ShowErrMessage(popErrorMsg.ToString());
            }

        }

        /// <summary>
        /// 获取计划任务数据包，没有则创建默认的数据包
        /// </summary>
        /// <returns>计划任务数据包</returns>
        private DynamicObject GetMrpLogDelData()
        {
            // This reads the class that BeforeBindData set just before the call, so that call
            // order is required.
            var scheduleClass = this.View.Model.GetValue<string>("FSCHEDULECLASS");

            // Both the class and the preset flag must match. Quotes are doubled as in
            // BuildSchedule.
            var fitler = string.Format(" FSCHEDULECLASS='{0}' AND FISSYSPRESET='1' ", (scheduleClass ?? string.Empty).Replace("'", "''"));
            FormMetadata schemeMeta = (FormMetadata)MetaDataServiceHelper.Load(this.Context, "BOS_SCHEDULETYPE");

            DynamicObject[] schemeObjs = BusinessDataServiceHelper.Load(this.View.Context, schemeMeta.BusinessInfo.GetDynamicObjectType(), new QueryBuilderParemeter()
            {
                BusinessInfo = schemeMeta.BusinessInfo,
                FilterClauseWihtKey = fitler
            });

            DynamicObject result = null;
            // If several records match, the first is used. If none match, a blank object of the
            // same type is returned, and BuildSchedule adds its schedule row.
            if (!schemeObjs.IsEmpty())
            {
                result = schemeObjs.FirstOrDefault();
            }
            else
            {
                result = new DynamicObject(schemeMeta.BusinessInfo.GetDynamicObjectType());
            }

            return result;
        }

        /// <summary>
        /// 保存调度任务的信息
        /// </summary>
        /// <param name="sourceData">源数据</param>
        /// <param name="targetData">目标数据</param>
        protected virtual void UpdateDataBeforeSave(DynamicObject sourceData, DynamicObject targetData)
        {
        }

    }
    #endregion
}
