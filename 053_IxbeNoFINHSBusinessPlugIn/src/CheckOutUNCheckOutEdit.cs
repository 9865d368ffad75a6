using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using Kingdee.BOS;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper;
using Kingdee.BOS.VerificationHelper.Verifiers;
using IxbeNo.FIN.Business.PlugIn;
using IxbeNo.FIN.Core;
using IxbeNo.FIN.Core.Object;
using IxbeNo.FIN.HS.Common.Core;
using IxbeNo.FIN.HS.ServiceHelper;
using IxbeNo.FIN.ServiceHelper;

namespace IxbeNo.FIN.HS.Business.PlugIn
{
    /// <summary>
    /// 存货核算-账簿-结账/反结账
    /// </summary>
    [Description("存货核算-账簿-结账/反结账编辑界面插件"), HotUpdate]
    public class CheckOutUNCheckOutEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// 是否检查进销存单据
        /// </summary>
        private const string IOSInnerBillCheck = "IOSInnerBillCheck";

        /// <summary>
        /// 是否结账
        /// </summary>
        private bool isCheckOut = true;

        /// <summary>
        /// Maps the grid row index of each ticked book to its CheckOutParameters. CheckOutCheck and
        /// DoActionCloseOpenControl rebuild it, and Start, GetNetMutex, QueryProgressInfo and
        /// SetCheckOutStatus read it, so a row key always means a position in the book grid as it
        /// stood when the map was built.
        /// </summary>
        private Dictionary<int, CheckOutParameters> dicCheckOutPara;
        /// <summary>
        /// 操作结果
        /// </summary>
        private OperateResultCollection _operateResults;
        /// <summary>
        /// 网控记录,存储在进程中
        /// </summary>
        private List<NetworkCtrlResult> _netCtrlResult;
        /// <summary>
        /// 进度条进度
        /// </summary>
        private int _processRate = 0;

        /// <summary>
        /// Grid row of the book that Start is processing at the moment; QueryProgressInfo uses it
        /// to pick the parameters whose progress it asks the service for.
        /// </summary>
        private int _curCheckOutParaRow = 0;

        /// <summary>
        /// One-based count of the books Start has begun so far in this run; QueryProgressInfo uses
        /// it to scale one book's progress into overall progress.
        /// </summary>
        private int _curSumCheckOutParaRow = 0;

        /// <summary>
        /// 对应的菜单功能点id
        /// </summary>
        private string perItemId = string.Empty;

        /// <summary>
        /// 功能名称
        /// </summary>
        private string operationName = string.Empty;

        #region IDynamicFormPlugIn

        /// <summary>
        /// 初始化方法
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            // The default permission item is the period-close one, so permission lookups work
            // before any button has been clicked.
            base.OnInitialize(e);
            this.perItemId = "e92fc2cf27eb43e7b287cd0e4cc44954";
            // Both collections must exist before the first button click, because BarItemClick
            // clears _operateResults straight away.
            this.dicCheckOutPara = new Dictionary<int, CheckOutParameters>();
            this._operateResults = new OperateResultCollection();
        }

        /// <summary>
        /// 点击结账/反结账/查看按钮
        /// </summary>
        /// <param name="e"></param>
        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);
            // Each click starts from an empty result list and an empty error grid, so messages
            // from an earlier run never mix with the new ones.
            this._operateResults.Clear();
            this.Model.DeleteEntryData("FErrorEntity");
            // Keys are compared in upper case, so the casing of the bar item key in the layout
            // does not matter.
            switch (e.BarItemKey.ToUpperInvariant())
            {
                case "FSTART":
                    // The license check runs before any field changes, so a refused operation
                    // leaves the form state as it was.
                    LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("结账", "003043000000598", SubSystemType.HS));
                    // isCheckOut is read later by GetCheckOutParam (IsCheckOut 1 or 0), by
                    // CheckOutCheck (the start-period rule), by ConfirmCheckOut and by
                    // SetCheckOutStatus to choose its texts.
                    this.isCheckOut = true;
                    this.operationName = ResManager.LoadKDString("结账", "003043000000598", SubSystemType.HS);
                    this.perItemId = "e92fc2cf27eb43e7b287cd0e4cc44954";
                    this.DoActionUnderNetworkControl();
                    break;
                case "FUNSTART":
                    LicenseVerifier.CheckViewOnlyOperation(this.Context, ResManager.LoadKDString("反结账", "003043000000601", SubSystemType.HS));
                    this.isCheckOut = false;
                    // GetPermissionOrgIds reads perItemId, so switching it here makes the
                    // permission check use the reverse operation's item.
                    this.perItemId = "273a64635b1a42299791b3e33d36f826";
                    this.operationName = ResManager.LoadKDString("反结账", "003043000000601", SubSystemType.HS);
                    this.DoActionUnderNetworkControl();
                    break;
                // Close and open leave isCheckOut, operationName and perItemId as the last
                // period-close or reverse click set them. Before any such click these are the
                // initial values: close mode and an empty operation name.
                case "FCLOSE"://关账
                    this.DoActionCloseOpenControl(AcctCloseOpen.FClose);
                    break;
                case "FOPEN"://开账
                    this.DoActionCloseOpenControl(AcctCloseOpen.FOpen);
                    break;
            }
        }

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // The bar stays hidden until DoActionUnderNetworkControl queues a run.
            if (this.View.GetControl<ProgressBar>("FProgressBar") != null)
            {
                this.View.GetControl<ProgressBar>("FProgressBar").Visible = false;
                CommonBusinessUtils.HideProgressBarPanel(this.View, "FPanelProgress", 0);
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
            // Fills the book grid as soon as the form's data is created.
            this.SetEntryData();
        }

        /// <summary>
        /// 添加错误信息
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewEntryRow(CreateNewEntryEventArgs e)
        {
            // Only rows of the error grid are rebuilt here; rows created in any other entity pass
            // through untouched.
            if (!e.Entity.Key.Equals("FErrorEntity", System.StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            Entity entity = this.View.BusinessInfo.GetEntity("FErrorEntity");
            DynamicObjectType dyType = entity.DynamicObjectType;
            DynamicObjectCollection docs = entity.DynamicProperty.GetValue<DynamicObjectCollection>(this.Model.DataObject);
            // Falls back to a new collection of the error entity's type when the data object holds
            // none.
            if (docs == null)
            {
                docs = new DynamicObjectCollection(dyType, null);
            }

            // The row the framework just created is removed, and rows built from _operateResults
            // take its place.
            docs.Clear();

            // Only the first created row (Row 0) triggers the rebuild. CreateErrEntry empties the
            // grid and creates exactly one row, so each display rebuilds the list once.
            if (this._operateResults == null || e.Row != 0)
            {
                return;
            }

            int seq = 1;
            // RowIndex is zero-based, so the prefix shows RowIndex + 1. A result for grid row 2,
            // for example, is shown as the third entry line, followed by its message.
            string msgOriginal = ResManager.LoadKDString("第{0}行分录，", "003043000012318", SubSystemType.HS);
            var mess = this._operateResults.ToList().OrderBy(o => o.RowIndex);
            foreach (OperateResult msg in this._operateResults)
            {
                DynamicObject doc = new DynamicObject(dyType);
                doc["Message"] = string.Format(msgOriginal, msg.RowIndex + 1) + msg.Message;
                doc["Status"] = msg.SuccessStatus ? ResManager.LoadKDString("通过", "003043000000406", SubSystemType.HS) : ResManager.LoadKDString("不通过", "003043000000409", SubSystemType.HS);
                doc["Title"] = msg.Name;
                // FHideMsg keeps PKValue, which ShowMessage fills from a validation error's
                // DisplayToFieldKey; ClickAction reads it back by row.
                doc["FHideMsg"] = msg.PKValue;
                doc["Seq"] = seq++;
                docs.Add(doc);
            }
        }

        public override void OnQueryProgressValue(QueryProgressValueEventArgs e)
        {
            // The framework polls this method while the progress bar runs.
            try
            {
                this.QueryProgressInfo(e);
            }
            catch (Exception ex)
            {
                // On any error the caption and message are shown and logged, and the value is
                // forced to 100 so that the finally block still hides the bar and releases the
                // locks.
                e.Caption = ResManager.LoadKDString("出现意外", "003043000017120", SubSystemType.HS);
                this.View.ShowMessage(ex.Message, MessageBoxType.Notice);
                LoggerWithContext.Info(this.Context, "OnQueryProgressValue", ex.Message + ex.StackTrace);
                //进度条设置为100，避免用户被卡死
                e.Value = 100;
            }
            finally
            {
                // Reaching 100 ends the run: the bar is hidden and the network-control records
                // from GetNetMutex are committed so other sessions can work on the same books. The
                // list is cleared so a later poll does not commit the same records again.
                if (e.Value >= 100)
                {
                    // 设置进度条的状态为隐藏
                    this.SetProgressBarHide();

                    //解除网控
                    NetControlServiceHelper.BatchCommitNetCtrl(this.Context, this._netCtrlResult);
                    this._netCtrlResult.Clear();
                }
            }
        }

        public override void EntityRowDoubleClick(EntityRowClickEventArgs e)
        {
            base.EntityRowDoubleClick(e);
        }

        #endregion

        #region 私有方法（当全部结账成功后执行的方法（单据更新为已结账状态））

        /// <summary>
        /// 点击事件
        /// </summary>
        /// <param name="e">自定义参数</param>
        private void ClickAction(EntityRowClickEventArgs e)
        {
            // A negative row means no data row was hit, so nothing is read.
            if (e.Row < 0)
            {
                return;
            }

            // Reads the hidden key that AfterCreateNewEntryRow stored for the clicked error row.
            object hideMsg = ((DynamicObjectCollection)this.Model.DataObject["ERRORENTITY"])[e.Row]["FHideMsg"];
            string message = string.Empty;
            if (hideMsg != null)
            {
                message = hideMsg.ToString();
            }

            switch (message)
            {
                case IOSInnerBillCheck:
                    break;
            }
        }

        /// <summary>
        /// 打开进销存校验表
        /// </summary>
        private void OpenIOSCheckBill()
        {
            return;
        }

        /// <summary>
        /// 关账/开账
        /// </summary>
        /// <param name="EnumCloseOpen">关账/开账</param>
        private void DoActionCloseOpenControl(AcctCloseOpen EnumCloseOpen)
        {
            // Selection is handled as in CheckOutCheck, but no permission or start-period checks
            // are made before the books are closed or opened.
            OperateResultCollection operateResults = new OperateResultCollection();
            Entity billEntity = this.View.BillBusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entities = this.View.Model.GetEntityDataObject(billEntity);

            // 选择要结账/反结账的行.
            List<DynamicObject> selectEntitys = entities.Where(o => o.GetValue<bool>("CHECKBOX")).ToList();
            // With nothing ticked, a prompt is shown and the service is never called.
            if (selectEntitys.Count == 0)
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("请选择需要{0}的行！", "003043000011875", SubSystemType.HS), this.operationName));
                return;
            }

            string accountSyName = string.Empty;
            string accountOrgName = string.Empty;
            string accountPolicyName = string.Empty;
            string checkOutFieldsTips = string.Empty;
            int entityRow = 0;
            // 该用户有权限的组织
            List<long> accOrgIds = this.GetPermissionOrgIds();
            // Rebuilt from the ticked rows, keyed by their index in the whole grid; ticking rows 0
            // and 3, for example, gives keys 0 and 3.
            this.dicCheckOutPara.Clear();
            foreach (DynamicObject selectEntity in selectEntitys)
            {
                var isStartPeriod = selectEntity.GetValue<bool>("ISSTARTPERIOD");
                entityRow = entities.IndexOf(selectEntity);
                // GetCheckOutParam builds a new object for each row, and its IsCheckOut comes from
                // the mode of the last period-close or reverse click.
                this.dicCheckOutPara[entityRow] = this.GetCheckOutParam(selectEntity);
                accountSyName = this.dicCheckOutPara[entityRow].AcctgSysValue["NAME"].ToString();
                accountOrgName = this.dicCheckOutPara[entityRow].AcctgOrgValue["NAME"].ToString();
                accountPolicyName = this.dicCheckOutPara[entityRow].AcctPolicyValue["NAME"].ToString();
            }

            IOperationResult resultSuccess = null;
            bool anySuccess = false;
            Dictionary<int, IOperationResult> failDic = new Dictionary<int, IOperationResult>();

            // 开账/关账
            foreach (var param in this.dicCheckOutPara.Values)
            {
                var allowCloseWithZero = SystemParameterServiceHelper.GetParamter(this.Context, param.AcctgOrgValue.GetValue<long>("Id"), 0, "HS_SystemParameter", "AllowCloseWithZero", 0);

                // Recovers the grid row by reference equality. Every row has its own parameter
                // object, so each lookup finds that row's key.
                int row = this.dicCheckOutPara.Where(o => o.Value == param).FirstOrDefault().Key;
                CheckOutParameters tmpParam = null;
                if (!this.dicCheckOutPara.TryGetValue(row, out tmpParam))
                {
                    return;
                }

                // Books are opened or closed one at a time. The grid is refreshed if any book
                // succeeded, and every failure is shown afterwards.
                resultSuccess = CheckOutSericeHelper.DoActionCloseOpenControl(this.Context, tmpParam, EnumCloseOpen == AcctCloseOpen.FClose);
                if (resultSuccess.IsSuccess)
                {
                    anySuccess = true;
                }
                else
                {
                    // Failed results are kept by grid row, so ShowMessage can tag every message
                    // with the row it belongs to.
                    failDic[row] = resultSuccess;
                }
            }

            // 更新结账状态
            if (anySuccess)
            {
                // SetEntryData reloads every book from the server, which clears the ticks and
                // shows the new close or open status.
                this.SetEntryData();
            }

            if (failDic.Count > 0)
            {
                // _operateResults was cleared by BarItemClick, so the error grid shows only this
                // run's failures.
                this.ShowMessage(failDic);
            }
        }

        #endregion

        /// <summary>
        /// Writes the integer value of EnumCloseOpen into FCheckOutStatus for each row key in
        /// dicCheckOutPara, then refreshes the book grid.
        /// </summary>
        private void SetCheckOutStatus(List<CheckOutParameters> successParams, AcctCloseOpen EnumCloseOpen)
        {
            int row = 0;
            // 账簿列表信息
            foreach (var param in this.dicCheckOutPara.Values)
            {
                row = this.dicCheckOutPara.Where(o => o.Value == param).FirstOrDefault().Key;
                this.View.Model.SetValue("FCheckOutStatus", (int)EnumCloseOpen, row);
            }

            this.View.UpdateView("FENTITY");
        }

        /// <summary>
        /// 查询进度信息
        /// </summary>
        private void QueryProgressInfo(QueryProgressValueEventArgs e)
        {
            // AsyncCallback sets 100 when the worker finishes; from then on every poll reports
            // completion.
            if (this._processRate >= 100)
            {
                e.Value = 100;
                return;
            }

            int dealListCount = this.dicCheckOutPara.Count;

            // 获取进度
            CheckOutParameters param = null;
            // Before Start sets a row that is in the map, the lookup fails and this poll leaves
            // the value unchanged.
            if (!this.dicCheckOutPara.TryGetValue(this._curCheckOutParaRow, out param))
            {
                return;
            }

            Tuple<int, string> checkItemRate = CheckOutSericeHelper.GetCheckOutUnCheckOutProcessInfo(this.Context, param);
            // Scales one book's progress by its ordinal over the total. With 3 books and the
            // second one at 60, the result is 60 × 2 / 3 = 40. Convert.ToInt32 rounds the decimal
            // to the nearest integer, so 50 × 1 / 3 = 16.67 becomes 17.
            int rateValue = Convert.ToInt32(((decimal)(checkItemRate.Item1 * this._curSumCheckOutParaRow)) / ((decimal)dealListCount));
            // Checked again because AsyncCallback can set 100 on the worker while the service call
            // runs; without this, a smaller figure would overwrite completion.
            if (this._processRate >= 100)
            {
                e.Value = 100;
                return;
            }

            this._processRate = rateValue;
            e.Caption = checkItemRate.Item2;
            e.Value = this._processRate;
        }

        /// <summary>
        /// 进度条隐藏功能
        /// </summary>
        private void SetProgressBarHide()
        {
            // Collapses the progress panel and resets the bar to 0 before hiding it, so the next
            // run starts from an empty bar.
            ProgressBar control = this.View.GetControl<ProgressBar>("FProgressBar");
            CommonBusinessUtils.HideProgressBarPanel(this.View, "FPanelProgress", 0);
            if (control != null)
            {
                control.SetValue(0);
                control.Visible = false;
            }
        }

        #region 真正执行结账/反结账的方法

        /// <summary>
        /// 点击结账/反结账按钮. 当无网控报错时执行本方法（带网控，能执行账簿的结账和反结账）；调用工作核心类执行账簿的结账/反结账
        /// </summary>
        private void Start()
        {
            // Runs on the background worker queued by DoActionUnderNetworkControl, over the map
            // that CheckOutCheck built.
            string accountSyName = string.Empty;
            string accountOrgName = string.Empty;
            string accountPolicyName = string.Empty;
            string checkOutFields = string.Empty;
            string checkOutFieldsTips = string.Empty;
            Dictionary<int, IOperationResult> resultDic = new Dictionary<int, IOperationResult>();
            List<CheckOutParameters> successParams = new List<CheckOutParameters>();
            int row = 0;
            // The ordinal restarts for each run, so progress scaling begins at the first book.
            this._curSumCheckOutParaRow = 0;

            object allowCloseWithZeroObj;
            bool allowCloseWithZero;
            foreach (var param in this.dicCheckOutPara.Values)
            {
                allowCloseWithZeroObj = SystemParameterServiceHelper.GetParamter(this.Context, param.AcctgOrgValue.GetValue<long>("Id"), 0, "HS_SystemParameter", "AllowCloseWithZero", 0);
                // The system parameter is read per accounting organisation, and a null value
                // counts as false. The service receives the negated value, so when zero closing is
                // not allowed, true is passed.
                allowCloseWithZero = allowCloseWithZeroObj != null && (bool)allowCloseWithZeroObj;

                row = this.dicCheckOutPara.Where(o => o.Value == param).FirstOrDefault().Key;
                // Rows that CheckOutCheck already rejected have an entry in _operateResults and
                // are skipped, so only rows that passed the permission and start-period checks
                // reach the service.
                if (_operateResults.Any(o => o.RowIndex == row))
                { continue; }

                accountSyName = param.AcctgSysValue["NAME"].ToString();
                accountOrgName = param.AcctgOrgValue["NAME"].ToString();
                accountPolicyName = param.AcctPolicyValue["NAME"].ToString();
                checkOutFields = string.Format("{0}+{1}+{2}", accountSyName, accountOrgName, accountPolicyName);
                checkOutFieldsTips = string.Format(ResManager.LoadKDString("，{0}期间{1}年{2}期", "003043000027961", SubSystemType.HS), this.operationName, param.CurrentYear, param.CurrentPeriod);
                // Both values are set before the service call, so progress polls during the call
                // query this book and scale by its position.
                this._curCheckOutParaRow = row;
                this._curSumCheckOutParaRow++;

                IOperationResult resultSuccess = CheckOutSericeHelper.Start(this.Context, param, !allowCloseWithZero);
                // 做点其他的操作，账簿下没有再做啥操作，回调函数调用
                if (resultSuccess.IsSuccess)
                {
                    // Subclasses get a hook only for books that succeeded, called before the
                    // success is recorded and logged.
                    StartCheckOutForDevelop(param, resultSuccess);
                }

                if (resultSuccess.IsSuccess)
                {
                    successParams.Add(param);
                    this.WriteLog(true, checkOutFields, checkOutFieldsTips);
                }
                else
                {
                    // Failed service results are keyed by grid row for ShowMessage; the book's
                    // name and period still go to the log.
                    resultDic[row] = resultSuccess;
                    this.WriteLog(false, checkOutFields, checkOutFieldsTips);
                }
            }

            // 更新结账状态
            if (successParams.Count > 0)
            {
                // The grid is reloaded only when at least one book changed period.
                this.SetEntryData();
            }
            // Writes a status text into every row key of the map: a period message for the books
            // in successParams and a failure text for the rest, including skipped rows.
            this.SetCheckOutStatus(successParams);

            // Called even when nothing failed, so the error panel also lists the rows
            // CheckOutCheck rejected; with an empty dictionary only those appear.
            this.ShowMessage(resultDic);
        }

        /// <summary>
        /// 如果后续核算有额外逻辑需要处理时，覆盖此方法
        /// </summary>
        /// <param name="param">参数</param>
        /// <param name="operationResult">当前处理结果</param>
        protected virtual void StartCheckOutForDevelop(CheckOutParameters param, IOperationResult operationResult)
        {

        }
        #endregion

        #region 判断所选域是否符合条件

        /// <summary>
        /// 点击结账/反结账按钮时，判断所选择的域是否符合结账/反结账条件；然后进行下一步操作(检测所选单据是否符合条件)
        /// </summary>
        private bool CheckOutCheck()
        {
            // The local collection counts this run's rejections, so the return value can compare
            // them with the number of ticked rows.
            OperateResultCollection operateResults = new OperateResultCollection();
            Entity billEntity = this.View.BillBusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entities = this.View.Model.GetEntityDataObject(billEntity);

            //选择要结账/反结账的行.
            List<DynamicObject> selectEntitys = entities.Where(o => o.GetValue<bool>("CHECKBOX")).ToList();
            if (selectEntitys.Count == 0)
            {
                this.View.ShowMessage(string.Format(ResManager.LoadKDString("请选择需要{0}的行！", "003043000011875", SubSystemType.HS), this.operationName));
                return false;
            }

            string accountSyName = string.Empty;
            string accountOrgName = string.Empty;
            string accountPolicyName = string.Empty;
            string checkOutFieldsTips = string.Empty;
            int entityRow = 0;
            bool isStartPeriod = false;
            // 该用户有权限的组织
            List<long> accOrgIds = this.GetPermissionOrgIds();
            // The map is rebuilt from the current ticks, keyed by grid row index, so stale entries
            // from a previous run never reach Start or GetNetMutex.
            this.dicCheckOutPara.Clear();
            foreach (DynamicObject selectEntity in selectEntitys)
            {
                isStartPeriod = selectEntity.GetValue<bool>("ISSTARTPERIOD");
                entityRow = entities.IndexOf(selectEntity);
                this.dicCheckOutPara[entityRow] = this.GetCheckOutParam(selectEntity);
                accountSyName = this.dicCheckOutPara[entityRow].AcctgSysValue["NAME"].ToString();
                accountOrgName = this.dicCheckOutPara[entityRow].AcctgOrgValue["NAME"].ToString();
                accountPolicyName = this.dicCheckOutPara[entityRow].AcctPolicyValue["NAME"].ToString();
                checkOutFieldsTips = string.Format("{0}+{1}+{2}", accountSyName, accountOrgName, accountPolicyName);

                //1.判断该用户是否有所选择的账簿的结账/反结账权限
                if (!accOrgIds.Contains(this.dicCheckOutPara[entityRow].AcctgOrgValue.GetValue<long>("Id")))//检查组织是否符合要求
                {
                    //5：如果没有权限，则退出
                    OperateResult operateResult = new OperateResult()
                    {
                        RowIndex = entityRow,
                        Message = string.Format(ResManager.LoadKDString("当前用户没有{0}的权限！", "003043000000952", SubSystemType.HS), this.operationName),
                        MessageType = MessageType.Normal,
                        SuccessStatus = false,
                        Name = ResManager.LoadKDString("权限验证", "003043000011877", SubSystemType.HS)
                    };

                    // Each rejection goes into the local count and into the shared list; the
                    // shared list both feeds the error grid and makes Start skip the row.
                    operateResults.Add(operateResult);
                    _operateResults.Add(operateResult);

                    //保存错误日志
                    this.WriteLog(false, checkOutFieldsTips);
                    continue;
                }
                //2.反结账时，判断是否是启用期间
                else if (!this.isCheckOut)
                {
                    // Reversing a book that sits at its start period is refused; closing does not
                    // check this.
                    if (isStartPeriod)
                    {
                        OperateResult operateResult = new OperateResult()
                        {
                            RowIndex = entityRow,
                            Message = ResManager.LoadKDString("当前所在期间为起始期间，不能反结账！", "003043000012319", SubSystemType.HS),
                            MessageType = MessageType.Normal,
                            SuccessStatus = false,
                            Name = ResManager.LoadKDString("期间检查", "003043000000418", SubSystemType.HS)
                        };

                        operateResults.Add(operateResult);
                        _operateResults.Add(operateResult);

                        //保存错误日志
                        this.WriteLog(false, checkOutFieldsTips);
                        continue;
                    }
                }
            }

            // Returns false only when every ticked row was rejected. With 3 ticked and 1 rejected
            // it returns true, and Start later skips the rejected row.
            return operateResults.Count == selectEntitys.Count ? false : true;
        }
        /// <summary>
        /// Runs after Start and fills FCheckOutStatus for each row key in dicCheckOutPara, using
        /// the same parameter objects the service calls received.
        /// </summary>
        private void SetCheckOutStatus(List<CheckOutParameters> successParams)
        {
            int row = 0;
            string checkOutStatus = string.Empty;
            int newCheckOutYear;
            int newCheckOutPeriod;
            int oldCheckOutYear;
            int oldCheckOutPeriod;
            // 账簿列表信息
            foreach (var param in this.dicCheckOutPara.Values)
            {
                row = this.dicCheckOutPara.Where(o => o.Value == param).FirstOrDefault().Key;
                // The message shows the period the book was in when its parameters were built
                // (CurrentYear and CurrentPeriod) and the period read from CheckOutYear and
                // CheckOutPeriod.
                if (successParams.Contains(param))
                {
                    oldCheckOutYear = param.CurrentYear;
                    oldCheckOutPeriod = param.CurrentPeriod;
                    newCheckOutYear = param.CheckOutYear;
                    newCheckOutPeriod = param.CheckOutPeriod;
                    checkOutStatus = string.Empty;
                    if (isCheckOut)
                    {
                        checkOutStatus = string.Format(ResManager.LoadKDString("{0}年{1}期结账成功，当前期间是{2}年{3}期", "003043000021641", SubSystemType.HS), oldCheckOutYear, oldCheckOutPeriod, newCheckOutYear, newCheckOutPeriod);
                    }
                    else
                    {
                        checkOutStatus = string.Format(ResManager.LoadKDString("{0}年{1}期反结账成功，当前期间是{2}年{3}期", "003043000021642", SubSystemType.HS), oldCheckOutYear, oldCheckOutPeriod, newCheckOutYear, newCheckOutPeriod);
                    }
                    this.View.Model.SetValue("FCheckOutStatus", checkOutStatus, row);
                }
                else
                {
                    // Rows that failed, or were skipped after CheckOutCheck rejected them, get the
                    // failure text.
                    this.View.Model.SetValue("FCheckOutStatus", ResManager.LoadKDString("失败", "003043000000565", SubSystemType.HS), row);
                }
            }
            this.View.UpdateView("FENTITY");
        }
        #endregion

        #region 往账簿列表中读取数据
        /// <summary>
        /// 往账簿列表中读取数据
        /// </summary>
        private void SetEntryData()
        {
            // Both grids are emptied first, so the reload never leaves stale books or old errors
            // behind.
            this.View.Model.DeleteEntryData("FEntity");
            this.View.Model.DeleteEntryData("FErrorEntity");
            // 业务类别
            List<string> certainPageCodeList = new List<string>();
            certainPageCodeList.Add("e92fc2cf27eb43e7b287cd0e4cc44954");
            certainPageCodeList.Add("273a64635b1a42299791b3e33d36f826");
            certainPageCodeList.Add("6e44119a58cb4a8e86f6c385e14a17ad");
            // The three fixed ids and the form id are passed to fetch the calculation dimensions
            // matched for them.
            List<CalDimension> lstTempCalDimension = CommonServiceHelper.GetAllMatchCalDimesion(this.Context, "HS", this.View.BusinessInfo.GetForm().Id, certainPageCodeList);
            // Only dimensions that have finished initialisation are listed, ordered by accounting
            // organisation number.
            List<CalDimension> lstCalDimension = lstTempCalDimension.Where(o => o.IsEndInit).OrderBy(o => o.AcctOrg.Number).ToList();
            // With no such dimension, both grids stay empty and the view is not refreshed.
            if (lstCalDimension.Count == 0)
            {
                return;
            }

            // The second entry of the form is used as the book grid, and new rows are appended to
            // its collection.
            Entity entryEntity = this.View.BusinessInfo.Entrys[1];
            DynamicObjectCollection existEntitys = this.View.Model.GetEntityDataObject(entryEntity);
            // New rows are added between BeginIniti and EndIniti, and the view is refreshed once
            // after the loop.
            this.View.Model.BeginIniti();
            DynamicObjectCollection dyReader = null;
            CheckOutParameters pram = null;
            bool isStartPeriod = false;
            foreach (var item in lstCalDimension)
            {
                // A book is at its start period only when both the current year and the current
                // period equal the start year and start period; the same year with a later period
                // gives false.
                isStartPeriod = item.CurYear == item.StartYear && item.StartPeriod == item.CurPeriod;
                DynamicObject newRow = new DynamicObject(entryEntity.DynamicObjectType);
                newRow["FAcctgSysId_ID"] = item.AcctSystemId;
                newRow["FAcctgOrgId_ID"] = item.AcctOrgId;
                newRow["AcctPolicyId_ID"] = item.AcctPolicyId;
                newRow["FYear"] = item.CurYear;
                newRow["FPeriod"] = item.CurPeriod;
                newRow["ISSTARTPERIOD"] = isStartPeriod;
                newRow["FCloseOpenStatus"] = item.IsCloseOpenStatus;

                // 显示账簿的会计体系,核算组织,会计政策.
                DBServiceHelper.LoadReferenceObject(this.Context, new DynamicObject[] { newRow }, entryEntity.DynamicObjectType, false);

                /* 获得结账日期  开始日期 */
                pram = this.GetCheckOutParam(newRow);
                // Period dates are taken from the first returned row. The short-date string round
                // trip drops the time part; when the reader is null, both dates stay unset.
                dyReader = CheckOutSericeHelper.GetDataReader(this.Context, pram);
                if (dyReader != null)
                {
                    newRow["FStartDate"] = Convert.ToDateTime(dyReader[0].GetValue<DateTime>("FPERIODSTARTDATE").ToShortDateString());
                    newRow["FEndDate"] = Convert.ToDateTime(dyReader[0].GetValue<DateTime>("FPERIODENDDATE").ToShortDateString());
                }

                existEntitys.Add(newRow);
            }

            this.View.Model.EndIniti();
            this.View.UpdateView();
        }

        /// <summary>
        /// 取得结账参数类
        /// </summary>
        /// <param name="obj">账簿对象</param>
        /// <param name="row">行号</param>
        private CheckOutParameters GetCheckOutParam(DynamicObject obj, int row = 0)
        {
            // With no object given, the book at grid row row is read instead, and row defaults to
            // the first row.
            if (obj == null)
            {
                Entity entity = this.View.BillBusinessInfo.GetEntity("FENTITY");
                obj = this.View.Model.GetEntityDataObject(entity, row);
            }
            CheckOutParameters param = new CheckOutParameters();

            param.AcctgSysValue = obj.GetValue<DynamicObject>("FACCTGSYSID"); //会计体系
            param.AcctgOrgValue = obj.GetValue<DynamicObject>("FACCTGORGID");     //核算组织
            param.AcctPolicyValue = obj.GetValue<DynamicObject>("ACCTPOLICYID");  //会计政策

            param.CurrentYear = obj.GetValue<int>("FYEAR");//当前会计年
            param.CurrentPeriod = obj.GetValue<int>("FPERIOD");//当前会计期间
            // The mode is stored as 1 for close and 0 for reverse, taken from isCheckOut when the
            // object is built.
            param.IsCheckOut = this.isCheckOut ? 1 : 0;//结账/反结账
            // The dimension id, found from the three referenced ids, keys the book's lock in
            // GetNetMutex.
            param.DimensionId = CommonServiceHelper.GetDimensionIDByAcctPolicy(this.Context, (long)param.AcctgSysValue["ID"], (long)param.AcctgOrgValue["ID"], (long)param.AcctPolicyValue["ID"]);
            return param;
        }

        #endregion

        #region 显示结账错误信息
        /// <summary>
        /// 显示结账错误信息
        /// </summary>
        /// <param name="resultDic">结账返回结果</param>
        private void ShowMessage(Dictionary<int, IOperationResult> resultDic)
        {
            // The service's OperateResult entries are added as they are. Each validation error
            // becomes a failed result tagged with the grid row, and its DisplayToFieldKey is kept
            // in PKValue.
            foreach (int row in resultDic.Keys)
            {
                foreach (OperateResult opResult in resultDic[row].OperateResult)
                {
                    this._operateResults.Add(opResult);
                }

                foreach (ValidationErrorInfo mess in resultDic[row].ValidationErrors)
                {
                    OperateResult operateResult = new OperateResult()
                    {
                        RowIndex = row,
                        Message = mess.Message,
                        Name = mess.Title,
                        MessageType = MessageType.Normal,
                        SuccessStatus = false,
                        PKValue = mess.DisplayToFieldKey
                    };

                    _operateResults.Add(operateResult);
                }
            }

            // The error panel is rebuilt even when the dictionary is empty, so earlier check
            // rejections are still shown.
            this.CreateErrEntry();
        }

        /// <summary>
        /// 创建错误行数据集
        /// </summary>
        private void CreateErrEntry()
        {
            // Emptying the grid and creating one row fires AfterCreateNewEntryRow with Row 0,
            // which replaces that row with one row per result.
            this.Model.DeleteEntryData("FErrorEntity");
            // Opens the second panel of the splitter so the error grid is visible.
            this.View.GetControl<SplitContainer>("FSpliteContainer").HideSecondPanel(false);
            this.Model.CreateNewEntryRow("FErrorEntity");
            this.View.UpdateView("FErrorEntity");
        }
        #endregion

        #region 网控操作

        /// <summary>
        /// 业务操作,不使用公共基类直接实现业务
        /// </summary>
        private void DoActionUnderNetworkControl()
        {
            try
            {
                bool check = this.CheckOutCheck(); // 点击结账/反结账按钮时，判断所选择的域是否符合结账/反结账条件.
                if (!check)
                {
                    // When every ticked row was rejected, the errors are shown and each rejected
                    // row is marked as failed without asking for confirmation.
                    this.CreateErrEntry();
                    this._operateResults.ToList().ForEach(o => this.View.Model.SetValue("FCheckOutStatus", ResManager.LoadKDString("失败", "003043000000565", SubSystemType.HS), o.RowIndex));
                    this.View.UpdateView("FENTITY");
                    return;
                }

                // 获取当前账簿当前会计年期信息
                string checkOutString = this.ConfirmCheckOut();
                // An empty confirmation text means no row is ticked, so nothing is asked.
                if (string.IsNullOrWhiteSpace(checkOutString))
                {
                    return;
                }

                // The rest runs in the dialog's callback, only after the user answers; on No,
                // nothing further happens.
                this.View.ShowWarnningMessage(checkOutString.ToString(), string.Empty, MessageBoxOptions.YesNo, resultData =>
                {
                    if (resultData == MessageBoxResult.Yes)//正常情况下点击确定
                    {
                        // 获取互斥锁
                        if (!this.GetNetMutex())
                        {
                            return;
                        }
                        // 如果功能有进度条控件,则进度条初始化
                        if (this.View.LayoutInfo.GetAppearance("FProgressBar") != null)
                        {
                            var ProgressBarControl = this.View.GetControl<ProgressBar>("FProgressBar");
                            CommonBusinessUtils.HideProgressBarPanel(this.View, "FPanelProgress", 86);

                            if (ProgressBarControl != null)
                            {
                                ProgressBarControl.Start(1);
                                ProgressBarControl.InvokeControlMethod("SetCurrentValue", 0);
                                ProgressBarControl.SetFoldingStyle(true);
                                ProgressBarControl.Visible = true;
                                // Both buttons stay disabled until AsyncCallback enables them
                                // again, so a second run cannot start on the same form in the
                                // meantime.
                                this.View.GetMainBarItem("FStart").Enabled = false;
                                this.View.GetMainBarItem("FUnStart").Enabled = false;
                                _processRate = 0;
                                // 线程异步
                                MainWorker.QuequeTask(this.Context, Start, result => this.AsyncCallback(result));
                                // 进度条进度更新
                                _processRate = 50;
                            }
                        }
                    }
                }, MessageBoxType.Advise);
            }
            catch (Exception e)
            {
                // An exception during checks or confirmation is logged as a failure with the
                // operation name, then thrown again wrapped in a KDException.
                this.WriteLog(false, this.operationName);
                throw new KDException(ResManager.LoadKDString("操作不成功!", "003006000001954", SubSystemType.HS), e.Message);
            }
        }

        /// <summary>
        /// 获取互斥锁
        /// </summary>
        /// <returns>true-成功；否则失败</returns>
        private bool GetNetMutex()
        {
            Form FormMeta = this.View.BusinessInfo.GetForm();
            LocaleValue businessName = FormMeta.Name;
            // A new list is made for each attempt; OnQueryProgressValue and the failure path below
            // commit it.
            this._netCtrlResult = new List<NetworkCtrlResult>();
            #region 客户端互斥网控[账簿,会计体系,核算组织,会计政策完全一致]
            foreach (int row in dicCheckOutPara.Keys) // 获取 当前账簿 当前会计年期 信息
            {
                CheckOutParameters param = this.dicCheckOutPara[row];
                // 网控
                NetworkCtrlObject networkCtrlObj = NetworkCtrlServiceHelper.AddNetCtrlObj(this.Context, businessName, this.GetType().Name, this.GetType().Name + this.dicCheckOutPara[row].DimensionId);
                NetworkCtrlServiceHelper.AddMutexNetCtrlObj(this.Context, networkCtrlObj.Id, networkCtrlObj.Id);

                // 存货核算关账
                LocaleValue closeAccounts = new LocaleValue(ResManager.LoadKDString("存货核算关账", "003043000014844", SubSystemType.HS), base.Context.UserLocale.LCID);
                string acctOrgNumber = Convert.ToString(this.dicCheckOutPara[row].AcctgOrgValue["NUMBER"]);

                // 增加关账网控  key值：AccountOpenClose+组织编码
                NetworkCtrlObject closeNetworkCtrlObj = NetworkCtrlServiceHelper.AddNetCtrlObj(this.Context, closeAccounts, "AccountOpenClose", "AccountOpenClose" + acctOrgNumber);
                NetworkCtrlServiceHelper.AddMutexNetCtrlObj(this.Context, networkCtrlObj.Id, closeNetworkCtrlObj.Id);

                // Fetches the organisation ids linked to this accounting organisation within the
                // accounting system.
                List<long> lstOrgId = CommonServiceHelper.GetOrgIdsdByAccountOrgId(Context, Convert.ToInt64(param.AcctgSysValue["ID"]), Convert.ToInt64(param.AcctgOrgValue["ID"]));// 优化,查缓存

                if (!ListUtils.IsEmpty(lstOrgId))
                {
                    // 查表，不会查缓存
                    QueryBuilderParemeter paramater = new QueryBuilderParemeter
                    {
                        FormId = "ORG_Organizations",
                        SelectItems = SelectorItemInfo.CreateItems("FNUMBER"),
                        FilterClauseWihtKey = $" FORGID in ({string.Join(",", lstOrgId)}) "
                    };

                    var orgResult = QueryServiceHelper.GetDynamicObjectCollection(this.Context, paramater);
                    List<string> lstNumber = orgResult.Select(i => Convert.ToString(i["FNUMBER"])).ToList();
                    if (!ListUtils.IsEmpty(lstNumber))
                    {
                        // The accounting organisation's own number is already covered above, so it
                        // is removed before the remaining organisations are added.
                        lstNumber.Remove(acctOrgNumber);
                        foreach (var iNumber in lstNumber)
                        {
                           // Each other linked organisation gets its own AccountOpenClose object,
                           // which is also made exclusive with the book's lock.
                           var subOrgNetworkCtrlObj = NetworkCtrlServiceHelper.AddNetCtrlObj(this.Context, closeAccounts, "AccountOpenClose", "AccountOpenClose" + iNumber);
                            NetworkCtrlServiceHelper.AddMutexNetCtrlObj(this.Context, networkCtrlObj.Id, subOrgNetworkCtrlObj.Id);
                        }
                    }
                }

                NetWorkRunTimeParam networkRunParam = new NetWorkRunTimeParam();
                networkRunParam.BillName = businessName;
                LocaleValue localValue = new LocaleValue(string.Format("{0}-{1}-({2}+{3}+{4})", businessName.ToString(), this.operationName, param.AcctgSysValue["NAME"], param.AcctgOrgValue["NAME"], param.AcctPolicyValue["NAME"]), base.Context.UserLocale.LCID);
                networkRunParam.OperationName = new LocaleValue(this.operationName, base.Context.UserLocale.LCID);
                networkRunParam.OperationDesc = (string)localValue;
                // Starts network control for the book and keeps the result, whether it succeeded
                // or not.
                NetworkCtrlResult result = NetworkCtrlServiceHelper.BeginNetCtrl(this.Context, networkCtrlObj, networkRunParam);
                _netCtrlResult.Add(result);
            }
            #endregion
            // The step is all or nothing: if any book fails to start, the messages are shown
            // together, every record from this attempt is released, including the successful ones,
            // and false is returned.
            List<string> mark = this._netCtrlResult.Where(i => !i.StartSuccess).Select(i => i.Message).ToList();
            if (mark != null && mark.Count > 0)
            {
                this.View.ShowWarnningMessage(string.Join("\n", mark));
                //解除网控
                NetworkCtrlServiceHelper.BatchCommitNetCtrl(this.Context, this._netCtrlResult);
                this._netCtrlResult.Clear();
                return false;
            }

            return true;
        }

        /// <summary>
        /// 执行结账后的回调函数. 执行到回调函数时，结账操作已结束，是否结账成功，需要根据 回调函数的result参数来判断
        /// </summary>
        /// <param name="result">执行结果</param>
        private void AsyncCallback(AsynResult result)
        {
            // Setting 100 makes the next progress poll report completion, hide the bar and release
            // the network-control records.
            _processRate = 100;
            // 出错时
            if (result.Success == false && result.Exception != null)
            {
                string strExp = string.Empty;
                if (result.Exception.InnerException != null)
                {
                    strExp = result.Exception.Message + result.Exception.InnerException.Message + "\n-- InnerException.StackTrace --\n" + result.Exception.InnerException.StackTrace;
                    LoggerWithContext.Error(
                            this.Context,
                            LogSubSystem.HS.ToString(),
                            ResManager.LoadKDString("存货核算期末结账", "003043000014846", SubSystemType.HS),
                            result.Exception.InnerException);
                }
                else
                {
                    LoggerWithContext.Error(this.Context, LogSubSystem.HS.ToString(), ResManager.LoadKDString("存货核算期末结账", "003043000014846", SubSystemType.HS), result.Exception);
                    strExp = result.Exception.ToString();
                }

                this.View.ShowErrMessage(strExp);
            }

            // 线程中处理，隐藏提示框，启用【结账/反结账】按钮
            this.View.GetMainBarItem("FStart").Enabled = true;
            this.View.GetMainBarItem("FUnStart").Enabled = true;
        }

        #endregion

        #region 日志记录
        /// <summary>
        /// Returns the organisations the user has rights to for the permission item in perItemId,
        /// so the result depends on which button was clicked last.
        /// </summary>
        private List<long> GetPermissionOrgIds()
        {
            BusinessObject permissionObj = new BusinessObject();
            permissionObj.Id = "HS_CheckOut_UNCheckOut";
            permissionObj.SubSystemId = this.View.Model.SubSytemId;
            permissionObj.PermissionControl = 1;
            return BaseFunction.GetPermissionOrgIdList(this.Context, this.View, perItemId);
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="isSuccess">是否成功</param>
        /// <param name="fieldTipes">信息</param>
        /// <param name="periodStr">期间</param>
        private void WriteLog(bool isSuccess, string fieldTipes, string periodStr = "")
        {
            // The description joins the book text, the operation name, the result text and the
            // optional period text; for example, the system, organisation and policy names joined
            // with "+", followed by the operation name and the success text.
            string result = isSuccess ? ResManager.LoadKDString("成功", "003043000000562", SubSystemType.HS) : ResManager.LoadKDString("失败", "003043000000565", SubSystemType.HS);
            LogObject logObject = new LogObject();
            logObject.Environment = OperatingEnvironment.Object;
            logObject.OperateName = this.operationName;
            logObject.ObjectTypeId = "HS_CheckOut_UNCheckOut";
            logObject.SubSystemId = this.View.OpenParameter.SubSystemId;
            logObject.Description = string.Format("{0}{1}{2}{3}", fieldTipes, this.operationName, result, periodStr);
            LogServiceHelper.WriteLog(this.Context, logObject);
        }

        /// <summary>
        /// 结账时，用弹出对话框确认所选择的选项
        /// </summary>
        /// <returns>返回字符串：表示用户确认结账</returns>
        private string ConfirmCheckOut()
        {
            Entity billEntity = this.View.BillBusinessInfo.GetEntity("FEntity");
            DynamicObjectCollection entities = this.View.Model.GetEntityDataObject(billEntity);

            //选择要结账/反结账的行.
            List<DynamicObject> selectEntitys = entities.Where(o => o.GetValue<bool>("CHECKBOX")).ToList();

            // Builds a heading for the current mode, one line per ticked book with its names and
            // current year and period, and a closing question. With nothing ticked, it returns an
            // empty string.
            StringBuilder sb = new StringBuilder();
            if (selectEntitys.Count > 0)
            {
                if (this.isCheckOut)
                {
                    sb.AppendLine(ResManager.LoadKDString("您将对以下组织进行结账：", "003043000021637", SubSystemType.HS));
                }
                else
                {
                    sb.AppendLine(ResManager.LoadKDString("您将对以下组织进行反结账：", "003043000021638", SubSystemType.HS));
                }

                CheckOutParameters param;
                string accountSyName;
                string accountOrgName;
                string accountPolicyName;
                int currentYear;
                int currentPeriod;
                foreach (DynamicObject selectEntity in selectEntitys)
                {
                    param = this.GetCheckOutParam(selectEntity);
                    accountSyName = param.AcctgSysValue["NAME"].ToString();
                    accountOrgName = param.AcctgOrgValue["NAME"].ToString();
                    accountPolicyName = param.AcctPolicyValue["NAME"].ToString();

                    currentYear = param.CurrentYear;
                    currentPeriod = param.CurrentPeriod;

                    sb.AppendFormat(ResManager.LoadKDString("{0}+{1}+{2}，当前会计期间为{3}年{4}期", "003043000021639", SubSystemType.HS), accountSyName, accountOrgName, accountPolicyName, currentYear, currentPeriod);
                    sb.AppendLine();
                }

                sb.AppendLine(ResManager.LoadKDString("是否继续？", "003043000021640", SubSystemType.HS));
            }

            return sb.ToString();
        }

        #endregion
    }
}
