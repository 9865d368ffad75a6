/*
 * Runs the production-order scheduling screen. On load it reads the open status, compute ID and
 * org-range option from the open parameters. It then embeds the line-selection form under a fixed
 * page ID so later steps can reach it. Clicking schedule validates that form, locks it and queues
 * the scheduling run on a background worker. OnQueryProgressValue polls progress by compute ID or
 * from the run's result, and at 100 it calls FinishSchedule to show the outcome. The error-record
 * ID set while finishing is reused when the log form is opened.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.ConvertElement.ServiceArgs;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Util;
using IxbeNo.BD.ServiceHelper;
using IxbeNo.Core.MFG.EnumConst;
using IxbeNo.Core.MFG.PRD.MoSchedule;
using IxbeNo.MFG.ServiceHelper.PRD;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IxbeNo.Core.MFG.Utils;

namespace IxbeNo.MFG.PRD.Business.PlugIn.DynamicForm
{
    /// <summary>
    /// 生产订单-排程界面
    /// </summary>
    [Description("订单排程")]
    public class MoSchedule : AbstractDynamicFormPlugIn
    {
        #region 字段

        /// <summary>
        /// Status the screen was opened with. It keeps its default when the open parameter is
        /// missing or is not an OperationStatus, and only ADDNEW opens the embedded form in new
        /// mode.
        /// </summary>
        private OperationStatus status;

        /// <summary>
        /// Key of this scheduling run, shared by the embedded form, the progress service and the
        /// exception-record lookup.
        /// </summary>
        private string computeId = string.Empty;

        private string TagetContainerName = "FTabSelLine";

        private string lineSelFormId = "PRD_MOScheduleLineSel";

        /// <summary>
        /// Page ID fixed for this plugin instance and given to the embedded form, so that
        /// View.GetView(selPageId) finds the same view in validation, locking, execution and
        /// finishing.
        /// </summary>
        private string selPageId = SequentialGuid.NewGuid().ToString();

        private List<long> lstSelectedIds = new List<long>();

      

        /// <summary>
        /// Set by the worker's completion callback when the run fails, then checked on each
        /// progress poll. DoSchedule resets it before every run.
        /// </summary>
        private bool _catchThreadException = false;

       
        #endregion

        #region 属性

        /// <summary>
        /// 排程失败记录的ID
        /// </summary>
        protected string ErrorId { get; private set; }

        /// <summary>
        /// 业务组织顺序下拉编码
        /// </summary>
        public string OrgRangeOption { get; private set; }

        /// <summary>
        /// 操作结果
        /// </summary>
        protected IOperationResult OperationResult { get; set; }
        #endregion

        #region 控件事件
       
        /// <summary>
        /// 界面创建时，解析界面参数
        /// </summary>
        public override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Parameters must be parsed first, because ShowLineSelForm branches on status and
            // passes computeId to the embedded form.
            AnalysisParams();
            ShowLineSelForm();
        }


        /// <summary>
        /// 绑定数据后，设置控件的可见性
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);

            // Exit, log and progress controls stay hidden until a run starts. DoSchedule shows the
            // bar, and FinishSchedule shows exit and log.
            View.GetControl("FBtnExit").Visible = false;
            View.GetControl("FBtnViewLog").Visible = false;
            View.GetControl("FProgressBar").Visible = false;
        }

        /// <summary>
        /// 按钮点击事件
        /// </summary>
        /// <param name="e"></param>
        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // The key is upper-cased so the match ignores case, and any other button falls through
            // with no action.
            switch (e.Key.ToUpper())
            {
                case "FBTNSCHEDULE":
                    DoSchedule();
                    break;
                case "FBTNVIEWLOG":
                    ShowLogForm();
                    break;
                default:
                    break;
            }
        }


        #endregion

        #region 界面数据初始化


        /// <summary>
        /// 解析界面打开参数
        /// </summary>
        private void AnalysisParams()
        {
            var openParam = View.OpenParameter;

            var customStatus = openParam.GetCustomParameter("openStatus");
            // The type check keeps a foreign value from being cast, which would throw.
            if (customStatus != null && customStatus is OperationStatus)
            {

                this.status = (OperationStatus)customStatus;
            }
            var customComId = openParam.GetCustomParameter("computeId");
            // A missing or blank compute ID is replaced by a new sequential GUID, so a screen
            // opened without one still gets its own run key.
            this.computeId = (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(customComId))
                ? customComId.ToString()
                : SequentialGuid.NewGuid().ToString();

            // A missing option becomes an empty string through Convert.ToString. It is later
            // handed to the scheduling service in DoAsynExecute.
            this.OrgRangeOption = Convert.ToString(openParam.GetCustomParameter("OrgRangeOption"));
        }

        /// <summary>
        /// 显示物料路线选择界面
        /// </summary>
        private void ShowLineSelForm()
        {
            if (OperationStatus.ADDNEW.Equals(this.status))
            {//新建
                this.ShowBillForm_AddNew();
            }
            else
            {//查看
                string computeId = string.Empty;
                // Any status other than ADDNEW opens the embedded form in view mode, and only when
                // a non-blank bill key is returned.
                if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.computeId))
                {
                    string billDataPKey = GetBillDataPKey(computeId);
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(billDataPKey))
                    {
                        this.ShowBillForm_View(billDataPKey);
                    }
                }
            }
        }

        /// <summary>
        /// 获取当前排程计算结果
        /// </summary>
        /// <param name="computerId">计算ID</param>
        /// <returns></returns>
        private string GetBillDataPKey(string computerId)
        {
            return string.Empty;
        }
        #region 显示范围内界面

        /// <summary>
        /// 显示新增界面
        /// </summary>
        private void ShowBillForm_AddNew()
        {
            BillShowParameter param = new BillShowParameter();
            // The form is shown inside the FTabSelLine container rather than as a separate page.
            // Its page ID is the fixed selPageId.
            param.OpenStyle.ShowType = ShowType.InContainer;
            param.OpenStyle.TagetKey = TagetContainerName;
            param.FormId = lineSelFormId;
            param.ParentPageId = View.PageId;
            param.PageId = selPageId;
            param.Status = OperationStatus.ADDNEW;
            // Passing the compute ID lets the embedded form and the progress service use the same
            // run key as this screen.
            param.CustomParams.Add("ComputeId", this.computeId);
            this.View.ShowForm(param);

            this.View.SendDynamicFormAction(this.View);        
        }


        /// <summary>
        /// 显示查看界面
        /// </summary>
        /// <param name="billDataPKey"></param>
        private void ShowBillForm_View(string billDataPKey)
        {
        }

        #endregion

        /// <summary>
        /// 显示异常界面
        /// </summary>
        private void ShowLogForm()
        {
            // If FinishSchedule already stored an error ID, the lookup is skipped. Otherwise the
            // exception record is fetched by compute ID.
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.ErrorId))
            {
                //查日志
                var runErrorObj = GetRunException();
                //有错误
                if (runErrorObj != null)
                {
                    this.ErrorId = runErrorObj["Id"].ToString();
                }
            }
            //仍然没有错误，直接退出
            if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(this.ErrorId))
            {
                // Without an exception record there is nothing to show, so no form opens.
                return;
            }

            BillShowParameter param = new BillShowParameter();
            // The exception bill opens in a new main tab in edit status, keyed by ErrorId, with
            // IsShowLineSelTab passed as "false".
            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
            param.FormId = "PRD_MoScheduleException";
            param.ParentPageId = View.PageId;
            param.PKey = ErrorId;
            param.Status = OperationStatus.EDIT;
            param.CustomParams.Add("IsShowLineSelTab", "false");
            this.View.ShowForm(param);
        }
        #endregion

        #region 排程

        /// <summary>
        /// 排程前校验
        /// </summary>
        /// <returns></returns>
        private bool ScheduleValidate()
        {
            bool validateResult = true;

            var lineSelView = this.View.GetView(selPageId);
            // The rows are read from the embedded form's model, not from this screen.
            var entityRows = lineSelView.Model.DataObject["Entry"] as DynamicObjectCollection;

            // Convert.ToBoolean turns a null flag into false, so rows without a value count as
            // unselected. Where never returns null, so in practice the emptiness check is what
            // decides.
            var selectedRows = entityRows.Where(o => Convert.ToBoolean(o["IsSelected"]));
            if (selectedRows == null || selectedRows.IsEmpty())
            {
                View.ShowErrMessage(ResManager.LoadKDString("请至少选择一条生产线！", "015884000008454", SubSystemType.MFG, new object[0]), "");
                return false;
            }

            var lowerUnit = lineSelView.Model.DataObject["LowerUnitId"];
            var upperUnit = lineSelView.Model.DataObject["UpperUnitId"];

            // Both grace-period unit references must be set. Each failed check shows its message
            // and returns false before anything is locked or queued.
            if (lowerUnit == null || upperUnit == null)
            {
                View.ShowErrMessage(ResManager.LoadKDString("提前宽限期单位与延后宽限期单位均不能为空！", "015078000020008", SubSystemType.MFG, new object[0]), "");
                return false;
            }
            return validateResult;
        }

        /// <summary>
        /// 排程的时候，锁定单据
        /// </summary>
        /// <param name="enabled"></param>
        private void SetViewEnabel(bool enabled)
        {
            var lineSelView = View.GetView(selPageId);
            // Locks the embedded bill so its data can't be edited while the background run reads
            // it.
            lineSelView.LockBill();
        }

        /// <summary>
        /// 执行排程请求
        /// </summary>
        private void DoSchedule()
        {
            // Only an AggregateException is caught here. It is rethrown as a business exception
            // carrying the formatted text of its first inner exception.
            try
            {
                //检查排程数据
                if (ScheduleValidate())
                {

                    //锁死界面
                    SetViewEnabel(false);
                    //控制排程按钮
                    View.GetControl("FBtnSchedule").Enabled = false;

                    View.GetControl("FProgressBar").Visible = true ;
                    // Starting the bar begins the polling that drives OnQueryProgressValue.
                    View.GetControl<ProgressBar>("FProgressBar").Start(1);
                    _catchThreadException = false;
                    // DoAsynExecute runs on a worker thread. The callback only raises the failure
                    // flag, and a successful outcome is seen through OperationResult.
                    MainWorker.QuequeTask(this.Context, new Action(this.DoAsynExecute), delegate (AsynResult result)
                    {
                        if (!result.Success)
                        {
                            _catchThreadException = true;
                        }
                    });
                }
            }
            catch (AggregateException e)
            {
                // 如果任务在执行的过程中抛出了异常，报异常
                throw new KDBusinessException(SequentialGuid.NewGuid().ToString(), MFGCommonUtil.FormatException(e.InnerExceptions.FirstOrDefault()));
            }
        }

        /// <summary>
        /// 异步执行排程请求
        /// </summary>
        protected void DoAsynExecute()
        {
            OperateOption option = OperateOption.Create();
            // The org-range option chosen when the screen was opened travels to the service as an
            // operation variable.
            option.SetVariableValue("OrgRangeOption", this.OrgRangeOption);

            // 克隆数据是为了防止在进行冲减可变数据包的时候，对原始数据包产生影响
            DynamicObject dataObj = this.View.GetView(selPageId).Model.DataObject;
            // The service works on a clone, so changes it makes to the data package don't reach
            // the embedded form's live model.
            var clonedObj = Kingdee.BOS.Orm.OrmUtils.Clone(dataObj, false, true) as DynamicObject;
            // OperationResult stays null until the service returns. Progress polling uses this to
            // tell a running job from a finished one.
            this.OperationResult = MoScheduleServiceHelper.RunSchedule(this.Context, clonedObj, option);
        }

        /// <summary>
        /// 获取进度
        /// </summary>
        /// <param name="e"></param>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {

            base.OnQueryProgressValue(e);
            // A failed worker task ends the run at once, overrides FinishSchedule's caption with
            // the abort message and copies it to the message label.
            if (_catchThreadException)
            {
                FinishSchedule(e, null);
                e.Caption = ResManager.LoadKDString("运行中止，请查看日志中的例外信息", "015078000020018", SubSystemType.MFG);
                View.GetControl("FScheduleMsg").Text = e.Caption;
                return;
            }
            LoggerWithContext.Info(this.Context, "MFG.BUSINESS", ResManager.LoadKDString("开始获取进度", "015078000020010", SubSystemType.MFG));
            MoSchdProgressContext mfgProgCont = null;
            // A failed result forces the bar to 100 and takes its progress context from the
            // result. If that result carries no MoSchdProgressContext, FinishSchedule isn't called
            // below.
            if (null != this.OperationResult && !this.OperationResult.IsSuccess)
            {
                LoggerWithContext.Info(this.Context, "MFG.BUSINESS", ResManager.LoadKDString("获取进度，有错误结果", "015078000020011", SubSystemType.MFG));
                e.Value = 100;
                mfgProgCont = this.OperationResult.FuncResult as MoSchdProgressContext;
            }
            else
            {
                // While the run is going, progress is fetched by compute ID.
                IOperationResult progress = MoScheduleServiceHelper.GetProgressRate(this.Context, this.computeId);
                mfgProgCont = progress.FuncResult as MoSchdProgressContext;
                // A non-null result here means the service returned successfully. Progress is then
                // forced to 100, falling back to the result's own context when the service
                // returned none.
                if (null != this.OperationResult)
                {
                    LoggerWithContext.Info(this.Context, "MFG.BUSINESS", ResManager.LoadKDString("获取进度，返回结果不为空", "015078000020012", SubSystemType.MFG));
                    if (null == mfgProgCont)
                    {
                        mfgProgCont = this.OperationResult.FuncResult as MoSchdProgressContext;
                        LoggerWithContext.Info(this.Context, "MFG.BUSINESS", ResManager.LoadKDString("获取进度，进度返回的进度对象为空", "015078000020013", SubSystemType.MFG));
                    }
                    if (null != mfgProgCont)
                    {
                        mfgProgCont.ProgressValue = new decimal(100);
                        e.Value = 100;
                    }
                }
                // The value only moves forward. For example, ProgressValue 42.7 floors to 42, so
                // an incoming value of 40 advances to 42 with the service's message, while an
                // incoming 50 is left unchanged.
                if (null != mfgProgCont && Convert.ToInt32(Math.Floor(mfgProgCont.ProgressValue)) >= e.Value)
                {
                    LoggerWithContext.Info(this.Context, "MFG.BUSINESS", string.Format(ResManager.LoadKDString("更新进度，{0}", "015078000020014", SubSystemType.MFG), e.Value));
                    e.Value = Convert.ToInt32(Math.Floor(mfgProgCont.ProgressValue));
                    e.Caption = mfgProgCont.ProgressMessage;
                }

            }
            // A blank caption is replaced by spaces so the caption area keeps its space on screen.
            if (string.IsNullOrWhiteSpace(e.Caption))
            {
                //保证文本显示正常，空间被挤占
                e.Caption = "     ";
            }
            // Finishing needs both 100 and a progress context. Without them, polling goes on.
            if (e.Value >= 100 && null != mfgProgCont)
            {
                FinishSchedule(e, mfgProgCont.ConditionObject);
            }


        }

        /// <summary>
        /// 获取排程异常记录
        /// </summary>
        /// <returns></returns>
        private DynamicObject GetRunException()
        {
          // Returns the exception record of this run's compute ID, or null when none exists. Both
          // ShowLogForm and FinishSchedule rely on that null check.
          return IxbeNo.MFG.ServiceHelper.PRD.MoScheduleServiceHelper.GetRunExceptionObject(this.Context, this.computeId);
        }

        /// <summary>
        /// 排程完成
        /// </summary>
        private void FinishSchedule(QueryProgressValueEventArgs e, DynamicObject funcResult)
        {
            LoggerWithContext.Info(this.Context, "MFG.BUSINESS", ResManager.LoadKDString("进入FinishSchedule方法", "015078000020015", SubSystemType.MFG));
            e.Caption = ResManager.LoadKDString("排程完成", "015078000020016", SubSystemType.MFG);
            // The default caption is "completed" at 100. It changes only when blocking exception
            // rows are found.
            e.Value = 100;
            //获取排程过程中的异常数
            DynamicObject runErrorObj = GetRunException();
            if (runErrorObj != null)
            {
                LoggerWithContext.Info(this.Context, "MFG.BUSINESS", ResManager.LoadKDString("有运行日志", "015078000020017", SubSystemType.MFG));
                // Storing the record ID lets ShowLogForm open it without a second lookup.
                this.ErrorId = runErrorObj["Id"].ToString();

                var entityRows = runErrorObj["Entry"] as DynamicObjectCollection;
                if (entityRows != null)
                {
                    // Rows whose ExceptType is "B", compared without case, switch the caption to
                    // the abort message. Other types leave "completed".
                    var errorRows = entityRows.Where(o => StringUtils.EqualsIgnoreCase("B", o["ExceptType"].ToString()));
                    if (errorRows != null && errorRows.Count() > 0)
                    {
                        e.Caption = ResManager.LoadKDString("运行中止，请查看日志中的例外信息", "015078000020018", SubSystemType.MFG);
                    }
                }
            }

            // The schedule button is hidden, so a finished screen can't be run again. Exit and log
            // become the only actions.
            View.GetControl("FBtnExit").Visible = true;
            View.GetControl("FBtnSchedule").Visible = false;
            var runStatus = this.View.GetView(selPageId);
            var res = runStatus.Model.GetValue("FRunStatus");

            View.GetControl("FProgressBar").Visible = false;
            View.GetControl("FScheduleMsg").Visible = true;
            // The label shows the final caption after the progress bar is hidden.
            View.GetControl("FScheduleMsg").Text = e.Caption;
            View.GetControl("FBtnViewLog").Visible = true;

           

            LoggerWithContext.Info(this.Context, "MFG.BUSINESS", ResManager.LoadKDString("结束FinishSchedule方法", "015078000020019", SubSystemType.MFG));
        }

        #endregion
    }
}
