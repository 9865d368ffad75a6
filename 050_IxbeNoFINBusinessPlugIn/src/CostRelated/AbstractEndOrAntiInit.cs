/*
 * Runs a form that lists the enabled accounting dimensions and lets the user end initialization or
 * reverse it for selected rows. Loading builds the row list from matching dimension info. A
 * toolbar click records the chosen operation, takes a network-control result and queues Start on a
 * worker. The form's progress polling then drives the bar until the worker's callback marks
 * completion and the network-control result is committed. Start checks each selected row, calls
 * the derived class's StartEndInit or StartAntiInit, updates the row flags and passes all results
 * to ShowMessage for the error entry and the log.
 */
using Kingdee.BOS;
using Kingdee.BOS.Contracts;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.ServiceHelper;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.MessageCenter;

namespace IxbeNo.FIN.Business.PlugIn.CostRelated
{
    /// <summary>
    /// Derived classes supply InitParametrs and the two operations, and may override
    /// GetMutexNetControlResult to take a real mutex; the rest of the flow stays here.
    /// </summary>
    public abstract class AbstractEndOrAntiInit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Shared between the worker's callback and the UI progress polling: 0 before queueing, 50
        /// after, creeping up to 96 while polling, and set to 100 only by AsyncCallback.
        /// </summary>
        private int _processRate = 0;

        /// <summary>
        /// Holds the localized name of the last clicked operation; it is used in log entries and in
        /// the permission and empty-selection messages.
        /// </summary>
        protected string OperationName { get; set; }

        /// <summary>
        /// Read by LoadEntry, GetPermissionOrgIds and WriteLog, so it must be set before data is
        /// created, normally in InitParametrs.
        /// </summary>
        protected string BusinessFormId { get; set; }

        /// <summary>
        /// True for end-initialization, false for anti-initialization; set on toolbar click and
        /// read by Start on the worker to choose checks, permission item and operation.
        /// </summary>
        private bool _isInit = false;

        /// <summary>
        /// 初始化参数列表
        /// </summary>
        protected abstract void InitParametrs();

        /// <summary>
        /// 初始化操作
        /// </summary>
        /// <param name="endInitPara">维度参数集合</param>
        /// <returns></returns>
        protected abstract IOperationResult StartEndInit(EndOrAntiInitParameters endInitPara);

        /// <summary>
        /// 反初始化操作
        /// </summary>
        /// <param name="antiInitPara">维度参数集合</param>
        /// <returns></returns>
        protected abstract IOperationResult StartAntiInit(EndOrAntiInitParameters antiInitPara);

        /// <summary>
        /// Localized "yes" text written into the IsInited column when a row's flag is 1.
        /// </summary>
        private string strYesMsg
        {
            get { return ResManager.LoadKDString("是", "003043000000571", SubSystemType.FI); }
        }

        /// <summary>
        /// Localized "no" text written into the IsInited column when a row's flag is 0.
        /// </summary>
        private string strNoMsg
        {
            get { return ResManager.LoadKDString("否", "003043000000574", SubSystemType.FI); }
        }

        /// <summary>
        /// Compared against "CB" in LoadEntry to decide whether current year and period come from
        /// the matching HS dimension; also passed on as the parameter category.
        /// </summary>
        protected string SystemCategory { get; set; }

        /// <summary>
        /// Kept as a field because the commit happens later in OnQueryProgressValue when a task was
        /// queued, not in the method that obtained it.
        /// </summary>
        private NetworkCtrlResult _netCtrlResult;

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // The bar item key is upper-cased, so matching is case-insensitive; other keys do
            // nothing beyond the base handling.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "TBINIT": // 结束初始化
                    OperationName = ResManager.LoadKDString("结束初始化", "003043000000442", SubSystemType.FI);
                    // The flag must be set before queueing because Start reads it on the worker
                    // thread.
                    _isInit = true;
                    DoActionUnderNetworkControl(() =>
                    {
                        Start();
                    });
                    break;
                case "TBUNINIT": // 反初始化
                    OperationName = ResManager.LoadKDString("反初始化", "003043000000445", SubSystemType.FI);
                    _isInit = false;
                    DoActionUnderNetworkControl(() =>
                    {
                        Start();
                    });
                    break;
                default:
                    return;
            }
        }

        /// <summary>
        /// InitParametrs runs first so that SystemCategory and BusinessFormId, which LoadEntry
        /// reads, are in place before the rows are built.
        /// </summary>
        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);

            InitParametrs();

            LoadEntry();

            BaseFunction.SetSimplizationColumns(this.View, "FErrEntity", "FErrSeqNo");
        }

        /// <summary>
        /// Starts with the progress bar and its panel hidden; DoActionUnderNetworkControl shows
        /// them only when an operation is queued.
        /// </summary>
        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            if (this.View.GetControl<ProgressBar>("FProgressBar") != null)
            {
                this.View.GetControl<ProgressBar>("FProgressBar").Visible = false;
            }

            this.setPanelVisible(false);
        }

        /// <summary>
        /// 增加网控
        /// </summary>
        /// <param name="endOrAntiInit">结束&反结束 初始化</param>
        protected virtual void DoActionUnderNetworkControl(Action endOrAntiInit)
        {
            // Assigned before the try so the finally block always has a result to commit, even if
            // GetMutexNetControlResult throws.
            _netCtrlResult = new NetworkCtrlResult();
            var isQueued = false;

            try
            {
                _netCtrlResult = GetMutexNetControlResult();

                // On a failed start the method returns; the finally block still commits, because
                // nothing was queued.
                if (!_netCtrlResult.StartSuccess)
                {
                    // 此情景，通常提示的信息是正在进行其他操作请稍后再试
                    this.View.ShowWarnningMessage(_netCtrlResult.Message);
                    return;
                }

                // If the layout has no FProgressBar or the control is missing, the action is never
                // queued and the network control is committed at once in finally.
                if (this.View.LayoutInfo.GetAppearance("FProgressBar") != null)
                {
                    var progressBar1 = this.View.GetControl<ProgressBar>("FProgressBar");

                    if (progressBar1 != null)
                    {
                        // 打开进度条控件
                        this.setPanelVisible(true);
                        progressBar1.Start(1);

                        progressBar1.InvokeControlMethod("SetCurrentValue", 0);
                        progressBar1.SetFoldingStyle(true);
                        progressBar1.Visible = true;

                        // Both buttons stay disabled until polling reaches 100, which prevents a
                        // second run from starting while the worker is busy.
                        this.View.GetMainBarItem("TBINIT").Enabled = false;
                        this.View.GetMainBarItem("TBUNINIT").Enabled = false;

                        this._processRate = 0;

                        // Start runs on the worker and AsyncCallback fires when it finishes;
                        // isQueued hands responsibility for the commit over to
                        // OnQueryProgressValue.
                        MainWorker.QuequeTask(this.Context, endOrAntiInit, AsyncCallback);
                        isQueued = true;

                        this._processRate = 50;
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged as a failure of the current operation and rethrown as a
                // KDException that carries the original message.
                this.WriteLog(false, this.BusinessFormId, this.OperationName);

                throw new KDException(ResManager.LoadKDString("操作不成功!", "003006000001954", SubSystemType.FI),
                                      ex.Message);
            }
            finally
            {
                // This commit runs only when no task was queued. Otherwise OnQueryProgressValue
                // commits the result when progress reaches 100.
                if (!isQueued)
                {
                    NetControlServiceHelper.CommitNetCtrl(this.Context, _netCtrlResult);
                }
            }
        }

        /// <summary>
        /// 获取互斥网控操作项。默认返回激活网控成功
        /// </summary>
        /// <returns>互斥网控操作项</returns>
        protected virtual NetworkCtrlResult GetMutexNetControlResult()
        {
            // Default needs no mutex: it reports success, so the operation always proceeds unless
            // a derived class returns a failed result.
            return new NetworkCtrlResult() { StartSuccess = true };
        }

        /// <summary>
        /// Called repeatedly while the bar is running. For example, after queueing the rate is 50,
        /// each poll adds 1 until it reaches 96, and it then holds at 96 until AsyncCallback sets
        /// 100.
        /// </summary>
        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            if (this._processRate <= 95)
            {
                this._processRate = this._processRate + 1;
            }

            e.Caption = string.Format(ResManager.LoadKDString("操作正在进行{0}%", "003043000009184", SubSystemType.FI), _processRate);

            e.Value = _processRate;

            // On reaching 100 the bar and panel are hidden, the buttons are enabled again and the
            // network control taken before queueing is committed.
            if (e.Value >= 100)
            {
                SetProgressBarHide();

                this.setPanelVisible(false);

                this.View.GetMainBarItem("TBINIT").Enabled = true;
                this.View.GetMainBarItem("TBUNINIT").Enabled = true;

                NetControlServiceHelper.CommitNetCtrl(this.Context, _netCtrlResult);
            }
        }

        /// <summary>
        /// Resets the bar to 0 as well as hiding it, so the next run starts from an empty bar.
        /// </summary>
        private void SetProgressBarHide()
        {
            var progressControl = this.View.GetControl<ProgressBar>("FProgressBar");

            if (progressControl != null)
            {
                progressControl.SetValue(0);
                progressControl.Visible = false;
            }
        }

        /// <summary>
        /// Does nothing if the form has no FPanel1.
        /// </summary>
        private void setPanelVisible(Boolean Visible)
        {
            if (this.View.GetControl<Panel>("FPanel1") != null)
            {
                this.View.GetControl<Panel>("FPanel1").Visible = Visible;
            }
        }

        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="isSuccess">成功标识</param>
        /// <param name="objTypeId">业务对象</param>
        /// <param name="operationName">动作名称</param>
        public void WriteLog(bool isSuccess, string objTypeId, string operationName)
        {
            // Writes one log line for each call; the description is the operation name followed by
            // the localized success or failure suffix.
            var logObject = new LogObject();

            logObject.Environment = OperatingEnvironment.Client;  // 客户端还是服务端产生的日志
            logObject.OperateName = operationName;
            logObject.ObjectTypeId = objTypeId;
            logObject.SubSystemId = this.View.OpenParameter.SubSystemId; // 所属子系统应该采用 this.View.OpenParameter.SubSystemId，这个属性是当前业务单所属的子系统

            if (isSuccess)
            {
                logObject.Description = string.Format(ResManager.LoadKDString("{0}成功!", "003043000000289", SubSystemType.FI), operationName);
            }
            else
            {
                logObject.Description = string.Format(ResManager.LoadKDString("{0}失败!", "003043000000292", SubSystemType.FI), operationName);
            }

            LogServiceHelper.WriteLog(this.Context, logObject);
        }

        /// <summary>
        /// Sets the rate to 100 whether the task succeeded or not, so the next poll always finishes
        /// the bar and commits the network control; a failure also shows the innermost exception
        /// message.
        /// </summary>
        private void AsyncCallback(AsynResult result)
        {
            this._processRate = 100;

            if ((result != null) && (!result.Success))
            {
                this.View.ShowErrMessage(result.Exception.GetBaseException().Message);
            }
        }

        /// <summary>
        /// 加载分录
        /// </summary>
        private void LoadEntry()
        {
            // 1.额外维度
            var dimensions = new List<string>();
            // The same two fixed strings are reused in Start as the permission item for
            // end-initialization and for anti-initialization.
            dimensions.Add("b9fdbd57c6c34bd49d9e668ce35418d2");
            dimensions.Add("e919c89baa4944ffa8a7ec96c4b5240e");
            // Only started dimensions are kept, ordered by accounting system, then organization,
            // then policy; this order is the row order of FEntity.
            var dimensionInfos = CommonServiceHelper.GetAllMatchCalDimesion(Context, SystemCategory, BusinessFormId, dimensions);
            // 本位币启用的维度不影响后续操作
            var startDimensionInfos = dimensionInfos.Where(o => o.IsStarted).OrderBy(o => o.AcctSystemId).ThenBy(o => o.AcctOrgId).ThenBy(o => o.AcctPolicyId).ToList();
            List<CalDimension> hsDimensions = null;
            var isCB = SystemCategory == "CB";
            // For the CB category the HS dimensions are fetched once here and matched per row in
            // the loop below.
            if (isCB)
            {
                // 获取启用的财务核算维度信息（HS）
                hsDimensions = CommonServiceHelper.GetAllMatchCalDimesion(Context, "HS");
            }

            // With no started dimension the method returns before clearing, so existing FEntity
            // and FErrEntity rows are left as they were.
            if (startDimensionInfos.Count == 0)
            {
                return;
            }

            // 拼接分录集合
            this.Model.DeleteEntryData("FEntity");
            this.Model.DeleteEntryData("FErrEntity");

            var entity = this.View.Model.BusinessInfo.GetEntity("FEntity");
            var entitys = this.View.Model.GetEntityDataObject(entity);

            var i = 0;

            CalDimension cd = null;
            // BeginIniti and EndIniti bracket the bulk row creation.
            View.Model.BeginIniti();
            foreach (var dime in startDimensionInfos)
            {

                var newEntity = new DynamicObject(entity.DynamicObjectType);
                // SEQ is 1-based: the first started dimension gets 1, the second 2.
                newEntity["SEQ"] = ++i;
                newEntity["ACCTGSYSID_ID"] = dime.AcctSystemId;
                newEntity["ACCTGORGID_ID"] = dime.AcctOrgId;
                newEntity["ACCTPOLICYID_ID"] = dime.AcctPolicyId;
                // The flag holds 1 or 0 from IsEndInit; Start reads it back as a string and
                // compares it with "1" and "0".
                newEntity["IsInitedFlag"] = Convert.ToInt32(dime.IsEndInit);
                newEntity["IsInited"] = dime.IsEndInit ? strYesMsg : strNoMsg;
                newEntity["StartYear"] = dime.StartYear;
                newEntity["StartPeriod"] = dime.StartPeriod;
                newEntity["CheckBox"] = false;

                // 存货维度关联成本中心维度后存在一对多，当成本中心维度发生关账时，会影响存储维度的期间；所以要以启用的维度期间为主。
                if (isCB)
                {
                    // A match needs the same system, organization and policy on a started HS
                    // dimension; with no match, CurrentYear and CurrentPeriod are not set for that
                    // row.
                    cd = hsDimensions.Where(o => o.IsStarted && o.AcctSystemId == dime.AcctSystemId
                    && o.AcctOrgId == dime.AcctOrgId
                    && o.AcctPolicyId == dime.AcctPolicyId).FirstOrDefault();
                if (cd != null)
                {
                    newEntity["CurrentYear"] = cd.CurYear;
                    newEntity["CurrentPeriod"] = cd.CurPeriod;
                    }
                }
                else
                {
                    newEntity["CurrentYear"] = dime.CurYear;
                    newEntity["CurrentPeriod"] = dime.CurPeriod;
                }

                entitys.Add(newEntity);
            }

            // Fills in the referenced objects for the *_ID values, so Start can read AcctgSysId,
            // AcctgOrgId and AcctPolicyId as DynamicObjects.
            DBServiceHelper.LoadReferenceObject(this.Context, entitys.ToArray(), entity.DynamicObjectType, false);

            View.Model.EndIniti();
            this.View.UpdateView("FEntity");
        }

        /// <summary>
        /// 开始初始化 or 反初始化 操作
        /// </summary>
        private void Start()
        {
            var entity = View.BusinessInfo.GetEntity("FEntity");
            var entitys = View.Model.GetEntityDataObject(entity);

            var rows = entitys.Where(o => o.GetValue<bool>("CheckBox")).ToList();

            List<IOperationResult> operationResults = new List<IOperationResult>();

            var selRow = 0;
            var entityNumberName = "";
            // The permission item follows _isInit, so the allowed organization list is fetched
            // once for the whole batch.
            var strPermissItem = _isInit ? "b9fdbd57c6c34bd49d9e668ce35418d2" : "e919c89baa4944ffa8a7ec96c4b5240e";
            var permissionOrgIds = GetPermissionOrgIds(strPermissItem);
            foreach (var dynamicObject in rows)
            {
                IOperationResult operationResult = new OperationResult();
                var jsonParameters = new EndOrAntiInitParameters();
                jsonParameters.Category = SystemCategory;
                jsonParameters.AcctgSys = dynamicObject.GetValue<DynamicObject>("AcctgSysId");
                jsonParameters.lOrgOrBook = dynamicObject.GetValue<DynamicObject>("AcctgOrgId");
                jsonParameters.AcctPolicy = dynamicObject.GetValue<DynamicObject>("AcctPolicyId");
                jsonParameters.OrgOrBookLogo = 3;
                // 1 when ending initialization, 2 when reversing it, following _isInit.
                jsonParameters.IsEndInitial = _isInit ? 1 : 2;
                // selRow is the zero-based index in FEntity, so the third row gives index 2 and
                // the message label uses 3.
                selRow = entitys.IndexOf(dynamicObject);
                entityNumberName = string.Format(ResManager.LoadKDString("第{0}行", "003192000011315", SubSystemType.FI), selRow + 1);
                if (_isInit)
                {
                    if (dynamicObject.GetValue<String>("IsInitedFlag") == "1")
                    {
                        operationResult.ValidationErrors.Add(new ValidationErrorInfo(
                                                             string.Empty,
                                                             string.Empty,
                                                             0, selRow, "3", string.Format(ResManager.LoadKDString("{0}分录已经结束初始化！", "003192000011316", SubSystemType.FI), entityNumberName),
                                                             ResManager.LoadKDString("结束初始化检查", "003043000000457", SubSystemType.FI),
                                                             ErrorLevel.Error));
                    }
                    // An empty or null enable-info result means the row's system, organization and
                    // policy combination is not enabled, which blocks ending initialization.
                    var sysSet = CommonServiceHelper.GetSystemEnableInfo(Context, Convert.ToInt64(jsonParameters.AcctgSys["Id"]), Convert.ToInt64(jsonParameters.lOrgOrBook["Id"]),
                        Convert.ToInt64(jsonParameters.AcctPolicy["Id"]), jsonParameters.Category);
                    if (sysSet == null || sysSet.Count == 0)
                    {
                        operationResult.ValidationErrors.Add(new ValidationErrorInfo(
                                                             string.Empty,
                                                             string.Empty,
                                                             0, selRow, "3", string.Format(ResManager.LoadKDString("{0}分录未被启用，不能结束初始化！", "003192000022333", SubSystemType.FI), entityNumberName),
                                                             ResManager.LoadKDString("结束初始化检查", "003043000000457", SubSystemType.FI),
                                                             ErrorLevel.Error));
                    }
                }
                if (!_isInit && dynamicObject.GetValue<String>("IsInitedFlag") == "0")
                {
                    operationResult.ValidationErrors.Add(new ValidationErrorInfo(
                                                         string.Empty,
                                                         string.Empty,
                                                         0, selRow, "3", string.Format(ResManager.LoadKDString("{0}分录未被结束初始化！", "003192000011317", SubSystemType.FI), entityNumberName),
                                                         ResManager.LoadKDString("反初始化检查", "003192000011318", SubSystemType.FI),
                                                         ErrorLevel.Error));
                }
                // The row's organization Id must appear in the list returned for the chosen
                // permission item.
                if (!permissionOrgIds.Contains(jsonParameters.lOrgOrBook.GetValue<Int64>("Id")))
                {
                    operationResult.ValidationErrors.Add(new ValidationErrorInfo(
                                                         string.Empty,
                                                         string.Empty,
                                                         0, selRow, "3", string.Format(ResManager.LoadKDString("{0}核算组织,当前用户没有{1}的权限！", "003192000011319", SubSystemType.FI),entityNumberName,this.OperationName),
                                                         ResManager.LoadKDString("权限验证", "003192000011311", SubSystemType.FI),
                                                         ErrorLevel.Error));
                }

                // Any failed check keeps the row from reaching StartEndInit or StartAntiInit; its
                // errors are still reported.
                if (operationResult.ValidationErrors.Count > 0)
                {
                    operationResults.Add(operationResult);
                    continue;
                }

                if (_isInit)
                {
                    operationResult = StartEndInit(jsonParameters);
                }
                else
                {
                    operationResult = StartAntiInit(jsonParameters);
                }

                // A single validation error whose DisplayToFieldKey is "-1" triggers a Yes/No
                // prompt instead of a plain failure; every other result is handled directly below.
                if (!operationResult.IsSuccess && operationResult.ValidationErrors.Count == 1 && operationResult.ValidationErrors[0].DisplayToFieldKey == "-1")
                {
                    // The callback runs later, after selRow has moved on to other rows, so the row
                    // index is captured in its own variable here.
                    var curRow = selRow;
                    View.ShowMessage(
                        string.Format(ResManager.LoadKDString("{0}核算组织对应的库存组织未结束初始化，是否将其强制结束初始化？", "003192000011375", SubSystemType.FI), entityNumberName),
                        MessageBoxOptions.YesNo, result =>
                        {
                            if (result.Equals(MessageBoxResult.Yes))
                            {
                                // Answering Yes retries StartEndInit with IsContinue set;
                                // answering No adds a failure entry to the result.
                                jsonParameters.IsContinue = true;
                                // 继续
                                operationResult = StartEndInit(jsonParameters);
                            }
                            else
                            {
                                ValidationErrorInfo items = new ValidationErrorInfo(
                                                                                   id: String.Empty,
                                                                                   billPKID: String.Empty,
                                                                                   rowIndex: 0,
                                                                                   dataEntityIndex: 0,
                                                                                   displayToFieldKey: "4",
                                                                                   message: ResManager.LoadKDString("库存系统未结束初始化！", "003043000000622", SubSystemType.FI),
                                                                                   title: ResManager.LoadKDString("库存组织初始化", "003043000000463", SubSystemType.FI),
                                                                                   level: ErrorLevel.Error);

                                operationResult.IsSuccess = false;
                                operationResult.ValidationErrors.Add(items);
                            }

                            // Row flags are updated only for a success with no validation errors,
                            // on the captured row.
                            if (operationResult.ValidationErrors.Count == 0 && operationResult.IsSuccess == true)
                            {
                                View.Model.SetValue("FIsInitedFlag", _isInit ? "1" : "0", curRow);
                                View.Model.SetValue("FIsInited", _isInit ? strYesMsg : strNoMsg, curRow);
                            }
                        });
                }
                else if (operationResult.ValidationErrors.Count == 0 && operationResult.IsSuccess == true)
                {
                    // On success the stored flag and the yes/no text are updated together so later
                    // checks on this row see the new state.
                    View.Model.SetValue("FIsInitedFlag", _isInit ? "1" : "0", selRow);
                    View.Model.SetValue("FIsInited", _isInit ? strYesMsg : strNoMsg, selRow);
                }

                operationResults.Add(operationResult);
            }

            // With no checked row, a single failure result asks the user to select rows, so
            // ShowMessage still has something to show.
            if (rows.Count == 0)
            {
                var operationResult = new OperationResult();

                operationResult.IsSuccess = false;
                operationResult.ValidationErrors.Add(new ValidationErrorInfo(
                                                         string.Empty,
                                                         string.Empty,
                                                         0, 0, "4", string.Format(ResManager.LoadKDString("请选择需要{0}的分录行！", "003192000010830", SubSystemType.FI), OperationName),
                                                         "",
                                                         ErrorLevel.Error));

                operationResults.Add(operationResult);
            }

            ShowMessage(operationResults);
        }

        /// <summary>
        /// Rebuilds FErrEntity from the results: each result's OperateResult entries come first,
        /// then its ValidationErrors, and one log line is written for each result.
        /// </summary>
        private void ShowMessage(List<IOperationResult> operationResults)
        {
            // seq runs across all results, so error rows are appended in order after the previous
            // result's rows.
            var seq = 0;

            this.View.Model.DeleteEntryData("FErrEntity");

            // Makes sure the panel that holds the error entry is visible.
            this.View.GetControl<SplitContainer>("FSpliteContainer").HideSecondPanel(false);

            foreach (var operationResult in operationResults)
            {
                var errorCount = 0;

                var operateResults = new OperateResultCollection();
                // operateResults is only a copy used to check whether any OperateResult entries
                // exist; the rows are built from the original collection.
                foreach (var errorInfo in operationResult.OperateResult)
                {
                    operateResults.Add(errorInfo);

                    if (errorInfo.SuccessStatus == false)
                    {
                        errorCount++;
                    }
                }

                View.Model.BeginIniti();

                if (operateResults.Count > 0)
                {
                    // Every OperateResult entry is labelled by its status.
                    // Failures among them also affect errorCount and the log.
                    foreach (var errorInfo in operationResult.OperateResult)
                    {
                        this.Model.InsertEntryRow("FErrEntity", seq);
                        this.Model.SetValue("FErrTitle", errorInfo.Name, seq);
                        this.Model.SetValue("FErrStatus", errorInfo.SuccessStatus
                                                ? ResManager.LoadKDString("通过", "003043000000406", SubSystemType.FI)
                                                : ResManager.LoadKDString("不通过", "003043000000409", SubSystemType.FI), seq);
                        this.Model.SetValue("FErrMsg", errorInfo.Message, seq++);
                    }
                }

                // Validation errors are labelled as a warning or as failed by their level; they
                // add rows but do not change errorCount.
                foreach (var errorInfo in operationResult.ValidationErrors)
                {
                    this.Model.InsertEntryRow("FErrEntity", seq);
                    this.Model.SetValue("FErrTitle", errorInfo.Title, seq);
                    var msg = errorInfo.Level == ErrorLevel.Warning
                                ? ResManager.LoadKDString("警告", "003043000000472", SubSystemType.FI)
                                : ResManager.LoadKDString("不通过", "003043000000409", SubSystemType.FI);
                    this.Model.SetValue("FErrStatus", msg, seq);
                    this.Model.SetValue("FErrMsg", errorInfo.Message, seq++);
                }

                View.Model.EndIniti();

                this.View.UpdateView("FErrEntity");

                // One log entry is written per result, as a failure only when errorCount is above
                // zero.
                if (errorCount > 0)
                {
                    WriteLog(false, this.BusinessFormId, this.OperationName);
                }
                else
                {
                    WriteLog(true, this.BusinessFormId, this.OperationName);
                }
            }
        }   

        /// <summary>
        /// Returns the organization Ids on which the current user holds the given permission item,
        /// as reported by BaseFunction for this view.
        /// </summary>
        private List<long> GetPermissionOrgIds(string permissItem)
        {
            var business = new BusinessObject();
            business.Id = BusinessFormId;
            business.SubSystemId = this.View.Model.SubSytemId;
            business.PermissionControl = 1;

            return BaseFunction.GetPermissionOrgIdList(this.Context, this.View, permissItem);
        }

    }
}
