/*
 * Submits bills, either from a list view for many rows or from a single bill view, and starts a
 * workflow process when workflow templates apply. DoAuthPermission runs first: it loads the
 * workflow template permissions, then validates the data. For a list it filters the selected ids;
 * for a bill it decides whether to save first and runs BeforeCommit validation. ExecuteOperation
 * then routes to the list or bill path, and both reach DoSubmit, which trims the id set and, where
 * there is no template, calls the plain submit; otherwise it calls DoWorkflowSubmit, which walks
 * template, post, process and opinion steps. Any step can open a dialog and return null to pause;
 * its callback calls Operation again, and the Had* flags in _subParamInfo keep finished steps from
 * repeating. After a successful non-workflow submit, AfterSubmit can invoke Audit, and the bill
 * view reloads key fields in ResetAfterSubmit.
 */
using Kingdee.BOS;
using Kingdee.BOS.Business.Bill.Operation.Workflow;
using Kingdee.BOS.Business.Bill.Utils;
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Enums;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Core.NetworkCtrl;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.VerificationHelper.Verifiers;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Template;
using Kingdee.BOS.Workflow.Models.Util;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 提交
    /// 增加处理“批量提交校验”的返回结果用于批量提交界面显示
    /// </summary>
    public class Submit : AbstractDynamicFormOperationExt
    {
        /// <summary>
        /// Filled by DoAuthPermission before any validation. SubmitHelper.IsNoTemplate on it
        /// chooses between plain submit and workflow submit, its first element supplies the
        /// templates in SelectTemplate, and a mix of INVALID and other result types blocks a batch
        /// in BatSubmit.
        /// </summary>
        private Kingdee.BOS.Workflow.Models.Template.PermissionResult[] _wfTemplatePermissionResults;
        /// <summary>
        /// The ids the current pass will submit. They come from PassIds in ValidateListData, from
        /// the bill's primary key in ExecuteBillOperation, or from the single id in
        /// ExecuteSingleOperation. Validation, the process-instance check and the filters at the
        /// top of DoSubmit then narrow them. SelectTemplate uses the first entry as the PKValue of
        /// its error, and GetMainOrgId reads all of them.
        /// </summary>
        private string[] _idList;

        // 保存操作的标记：true时多一次保存，false时单据已经在插件中保存了，不需要重复保存
        private bool _doSave = false;

        //校验结果
        private IOperationResult _validateResult = null;

        //提交参数信息,包括： 是否提交，提交意见，人员ID，模版，流程文件ID 等信息
        private SubmitParameterInfo _subParamInfo = new SubmitParameterInfo();

        //所有业务错误单据ID集合-仅用于工作流提醒列表中批量操作显示业务级错误
        private List<string> _verifyProcErrorIdList = new List<string>();

        /// <summary>
        /// 获取状态转换实例替换掉基类实例
        /// </summary>
        /// <returns></returns>
        public override IFormOperation GetNewInstance()
        {
            // A new instance starts with unset Had* flags, no ids and no validation result, so
            // nothing carries over from another operation run.
            return new Submit();
        }

        #region 提交校验
        /// <summary>
        /// 校验权限：没有工作流的提交权限和没有提交权限则没有提交权限
        /// 操作权限前置插件具有最高优先级。
        /// </summary>
        /// <returns></returns>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            // A failed mobile check ends authorization without any further message from this
            // method.
            if (!OperationUtils.MobileOperationValidate(this.View, this.FormOperation))
            {
                return false;
            }
            // 校验是否选中了数据
            if (this.View is IListView)
            {
                // An empty selection ends the list path with a warning before any permission or
                // validation work is done.
                if (this.ListView.CurrentSelectedRowInfo == null)
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                    return false;
                }
                // PassIds are read later by ValidateListData, to build _idList, and by DoSubmit,
                // to intersect with it.
                PassIds = this.SelectedRows.GetPrimaryKeyValues();
            }

            var msg = "";
            // 加载模板权限
            this._wfTemplatePermissionResults = SubmitHelper.LoadWFPermission(this.View, this.FormOperation);
            // 检查模板权限
            var allPass = SubmitHelper.ValidateTemplatePermission(this._wfTemplatePermissionResults, ref msg);
            if (!allPass)
            {
                // When the helper leaves no text, the fallback message names the form and the
                // operation, for example "form X" and "Submit".
                if (string.IsNullOrWhiteSpace(msg))
                {
                    // 没有权限！
                    msg = string.Format(ResManager.LoadKDString("您没有“{0}”的“{1}”权限！", "002095030012160", SubSystemType.BOS), View.BillBusinessInfo.GetForm().Name, FormOperation.OperationName);
                }
                this.View.ShowMessage(msg, MessageBoxType.Notice);
                return allPass;
            }
            // 工作流权限之外需要判断自身权限
            allPass = ValidateData();
            return allPass;
        }

        /// <summary>
        /// 基类执行操作方法，用于批量操作
        /// 区分是单据界面还是列表界面执行提交操作
        /// </summary>
        protected override IOperationResult ExecuteOperation()
        {
            //批量操作参数
            IOperationResult operationResult = new OperationResult();
            OperateOption option = this.Option;
            //从列表界面执行操作
            if (this.View is IListView)
            {
                // A null return here skips the after-processing at the end of this method, so
                // nothing is returned to the base result handling.
                if (this.ListView.CurrentSelectedRowInfo == null)
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS));
                    return null;
                }


                operationResult = this.ExecuteListOperation(option);

                // When DoSubmit switched to a background task, the task itself runs
                // AfterExecuteListOperation on its results. Skipping it here stops the after-steps
                // from running twice.
                if (!this._bUseMultiThread)
                {
                    this.AfterExecuteListOperationExt(operationResult);
                }
            }
            else//从单据界面执行操作
            {
                operationResult = this.ExecuteBillOperation(option);
                // A null result means a dialog paused the submit, or a check such as
                // CheckGroupField stopped it, so the audit follow-up and the reload only run on a
                // real success.
                if (operationResult != null && operationResult.IsSuccess)//属于提交工作流操作
                {
                    this.AfterSubmit(false);
                    // 目的是能支持界面多次 点保存--获取最新的界面状态--执行工作流提交操作
                    this.ResetAfterSubmit();
                }
            }
            // Same guard as above. In the threaded case the queued task calls
            // AfterExecuteListOperationExtOp through AfterExecuteListOperation.
            if (!this._bUseMultiThread)
            {
                this.AfterExecuteListOperationExtOp(operationResult);
            }

            return operationResult;
        }

        /// <summary>
        /// 提供可重载的方法：用于列表执行完提交后销毁必要的容器对象，将必要的结果对象添加到批量操作结果集中
        /// </summary>
        /// <param name="fullResult"></param>
        private void AfterExecuteListOperationExtOp(IOperationResult fullResult)
        {
            // The rows rejected during validation are folded into the final result so that they
            // appear next to the submit outcome.
            if (fullResult != null && this._validateResult != null)
            {
                fullResult.MergeResult(this._validateResult);

                //当前校验是否产生警告
                if (this._validateResult.ValidationErrors != null)
                {
                    List<string> lstResBusiErrorIds = new List<string>();

                    // BillPKID can hold several ids separated by commas. Only Warning-level
                    // entries are used; Error entries are left out.
                    var pks = this._validateResult.ValidationErrors
                        .Where(o => o.Level == ErrorLevel.Warning).Select(p => p.BillPKID); ;
                    foreach (var item in pks)
                    {
                        if (pks != null)
                        {
                            // Example: a BillPKID of "101,102," splits into "101", "102" and an
                            // empty string. The blank one is dropped, leaving 101 and 102.
                            string[] pkIds = item.Split(',');
                            var pkIdList = pkIds.Where(o => !string.IsNullOrWhiteSpace(o)).ToList();
                            if (pkIdList.Count > 0)
                            {
                                lstResBusiErrorIds.AddRange(pkIdList);
                            }
                        }
                    }

                    List<string> lstRedoIds = lstResBusiErrorIds;
                    if (lstRedoIds.Count > 0)
                    {
                        // The warned ids are unioned into the redo ids kept on the option.
                        // Example: existing redo ids 100 and 101 plus warned ids 101 and 102 give
                        // 100, 101 and 102. A later IsRedo pass submits these (see DoSubmit).
                        string[] arrIds = OperateOptionUtils.GetRedoIds(this.Option);
                        if (arrIds == null)
                        {
                            arrIds = new string[] { };
                        }
                        arrIds = arrIds.Union(lstRedoIds).ToArray();
                        OperateOptionUtils.SetRedoIds(this.Option, arrIds);
                    }
                }

                // Cleared so that the same validation rows are not merged again by a later call.
                this._validateResult = null;
            }

            // The result may be null here; it is handed to the base ReturnOperationResult and then
            // to the interaction handling.
            this.ReturnOperationResult(fullResult);

            this.DoInteraction(fullResult, o =>
            {
                if (o is IOperationResult)
                {
                    var ret = (o as IOperationResult).IsSuccess;
                }
            });
        }

        /// <summary>
        /// 提供可重载的方法：用于工作流中操作批量列表使用，列表执行完提交后销毁必要的容器对象
        /// </summary>
        /// <param name="fullResult"></param>
        private void AfterExecuteListOperationExt(IOperationResult fullResult)
        {
            // Passing true makes AfterSubmit read the list flag FListSubmitAndAudit.
            if (fullResult != null && fullResult.IsSuccess)//属于提交工作流操作
            {
                this.AfterSubmit(true);
            }

            // fullResult为null表示,批量操作方法返回了空的结果对象，意味着执行界面上层校验失败中断了
            if (fullResult != null && this.IsRefreshList(fullResult))
            {
                // The list is only refreshed when IsRefreshList accepts the result and the view's
                // parameter does not forbid refreshing. AddCurOperationId runs before Refresh.
                if (!ParameterUtils.GetForbidOpRefleshData(this.ListView))
                {
                    this.AddCurOperationId();
                    this.ListView.Refresh();
                }
            }
        }

        /// <summary>
        /// 执行列表操作后的处理
        /// </summary>
        /// <param name="fullResult"></param>
        /// <returns></returns>
        private IOperationResult AfterExecuteListOperation(IOperationResult fullResult)
        {
            // Within this class it is called only by the background task in DoSubmit, which
            // bundles the two after-steps that ExecuteOperation skipped in threaded mode.
            AfterExecuteListOperationExt(fullResult);

            AfterExecuteListOperationExtOp(fullResult);

            return fullResult;
        }

        /// <summary>
        /// 执行单个操作
        /// </summary>
        /// <param name="Id">参数</param>
        /// <returns></returns>
        protected override IOperationResult ExecuteSingleOperation(object Id)
        {
            IOperationResult results;
            OperateOption option = this.Option;
            // Warnings are ignored for single-row runs, so one id does not stop on a confirmation.
            OperateOptionUtils.SetIgnoreWarning(option, true);

            string[] idList = new string[] { Id.ToString() };
            //修复在批量操作中执行前端插件RowDoubleClick对工作流影响
            this._idList = idList;
            // With no validation result, DoSubmit has no warning ids to subtract. The single id
            // therefore goes through unless PassIds excludes it.
            this._validateResult = null;

            if (this.View is IListView)
            {
                results = this.ExecuteListOperation(option);

                if (results != null && results.IsSuccess)//属于提交工作流操作
                {
                    this.AfterSubmit(true);
                }

                // Same refresh rule as AfterExecuteListOperationExt, inlined for the single-row
                // case.
                if (!ParameterUtils.GetForbidOpRefleshData(this.ListView) && results != null && this.IsRefreshList(results))
                {
                    this.AddCurOperationId();
                    this.ListView.Refresh();
                }
            }
            else
            {
                results = this.ExecuteBillOperation(option);

                if (results != null && results.IsSuccess)//属于提交工作流操作
                {
                    this.AfterSubmit(false);
                    this.ResetAfterSubmit();
                }
            }

            return results;
        }

        /// <summary>
        /// 提供可重载方法--是否显示操作结果
        /// </summary>
        /// <param name="result">校验的结果</param>
        public override void ShowOperationResult(IOperationResult result)
        {
            //默认基类设置了显示结果,根据参数控制
            bool isSubmitAndAudit = false;
            // The message is suppressed on success when the run is a workflow submit, or when the
            // submit-and-audit parameter is set. Example: a list view whose ParameterData has
            // FListSubmitAndAudit true shows nothing here and leaves the message to the audit. A
            // failed or null result always reaches the base display.
            if (result == null || !result.IsSuccess)
            {
                isSubmitAndAudit = false;
            }
            else if (this._subParamInfo != null && this._subParamInfo.SubmitWorkFlow)
            {
                //不再抛出提交结果信息
                isSubmitAndAudit = false;
            }
            else if (this.View is IListView)
            {
                //若为提交并审核，提示的内容由后续的审核操作提示，此时则屏蔽提交信息提示
                if (this.View.Model.ParameterData != null && this.View.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FListSubmitAndAudit"))
                {
                    // The property is checked with ContainsKey first, so a ParameterData type
                    // without this key leaves the flag false.
                    isSubmitAndAudit = Convert.ToBoolean(this.View.Model.ParameterData["FListSubmitAndAudit"]);
                }
            }
            else if (this.View is IBillView)
            {
                //存在ParameterData参数时屏蔽提示信息
                if (View.Model.ParameterData != null && View.Model.ParameterData.DynamicObjectType.Properties.ContainsKey("FSubmitAndAudit"))
                {
                    isSubmitAndAudit = Convert.ToBoolean(View.Model.ParameterData["FSubmitAndAudit"]);
                }
            }

            if (!isSubmitAndAudit)
            {
                base.ShowOperationResult(result);
            }
        }

        /// <summary>
        /// 校验数据
        /// </summary>
        /// <returns></returns>
        private bool ValidateData()
        {
            var result = true;
            if (this.View is IListView)
            {
                result = this.ValidateListData();
            }
            else
            {
                result = this.ValidateBillData();
            }
            return result;
        }

        /// <summary>
        /// 校验单数据
        /// </summary>
        /// <returns></returns>
        private bool ValidateBillData()
        {
            this._doSave = false;
            // NeedSave reports both whether a save is needed and whether a workflow instance
            // exists. In the latter case submit stops silently in this method.
            SubmitHelper.NeedSave(this.View, this.FormOperation, this.Option, out this._doSave, out var wfInstExsit);

            if (wfInstExsit)
            {
                return false;
            }

            var entityID = this.View.BillBusinessInfo.GetForm().Id;
            var pkId = Convert.ToString(this.View.Model.DataObject["Id"]);
            // When an uncompleted process instance exists and FDocumentStatus is "D", Audit is
            // invoked in place of submit. For any other status, a failed operate row is shown and
            // submit stops.
            if (WorkflowHelper.CheckUnCompletePrcInstExsit(this.View.Context, entityID, pkId))
            {
                if ((this.View.Model.GetValue("FDocumentStatus") ?? "").ToString() == "D")
                {
                    this.View.InvokeFormOperation("Audit");
                    return false;
                }

                this._validateResult = new OperationResult();
                this._validateResult.OperateResult.Add(new OperateResult
                {
                    PKValue = Convert.ToString(this.View.Model.DataObject["Id"]),
                    Message = string.Format(ResManager.LoadKDString("单据已绑定流程实例，不能进行提交操作！", "002012030003514", SubSystemType.BOS)),
                    Name = this.View.BillBusinessInfo.GetBillNoField().Key,
                    SuccessStatus = false
                });
                this.ShowOperationResult(this._validateResult);
                return false;
            }

            //合计并清除无效行
            this.View.Model.ClearNoDataRow();

            DynamicObject dataEntity = this.View.Model.DataObject;
            // Only the current DataObject is validated, at the BeforeCommit timing point, with
            // this operation's option. The result stays in _validateResult for later id filtering.
            this._validateResult = BusinessDataServiceHelper.Validate(this.View.Context, this.View.BusinessInfo, new DynamicObject[] { dataEntity }, this.FormOperation.Operation, Enum_TimingPoint.BeforeCommit, this.Option);

            // With any validation error, any Error or FatalError is shown as a result.
            // If only warnings remain, they go to the interaction flow so the user can confirm. In
            // both cases submit stops for this pass.
            if (this._validateResult.ValidationErrors.Count > 0)
            {
                // Marks the model as unchanged before the submit returns false.
                this.View.Model.DataChanged = false;

                if (this._validateResult.ValidationErrors.Where(
                    p => p.Level == ErrorLevel.Error || p.Level == ErrorLevel.FatalError).Count() > 0)
                {
                    this.ShowOperationResult(this._validateResult);
                }
                else
                {
                    //返回的校验的结果直接返回到前端交互处理
                    this.DoInteraction(this._validateResult, null);
                }

                // Any validation row, even a single warning, stops this pass. A confirmed
                // interaction comes back with interaction flags, which ExecuteBillOperation treats
                // as a reason to save again.
                return false;
            }
            return true;
        }

        /// <summary>
        /// 校验列表数据
        /// </summary>
        /// <returns></returns>
        private bool ValidateListData()
        {
            //批量操作参数
            OperateOption option = this.Option;

            // A redo pass skips validation, because DoSubmit takes its ids from the redo ids on
            // the option rather than from _idList.
            if (this.IsRedo)
            {
                return true;
            }

            //记录原来的id，以便单据校验不通过时恢复原来的状态
            this._idList = ((object[])PassIds).Select(t => t.ToString()).ToArray();
            // Validation here is by id, so the service loads the bills. BillBusinessInfo is used,
            // while the bill path passes BusinessInfo with a data object.
            this._validateResult = BusinessDataServiceHelper.Validate(this.View.Context, this.View.BillBusinessInfo, this._idList, FormOperation.Operation, Enum_TimingPoint.BeforeCommit, option);

            // Ids with validation errors are removed. If none remain, the errors are shown and
            // submit stops for the whole selection.
            this._idList = SubmitHelper.GetPassValidateIds(this._idList, this._validateResult.ValidationErrors);
            if (this._idList.Length == 0)
            {
                this.ShowOperationResult(this._validateResult);
                return false;
            }

            //校验单据是否存在工作流
            this._idList = GetNoUnCompleteProcInstIds(this._idList, ref this._validateResult);
            if (this._idList.Length == 0)
            {
                this.ShowOperationResult(this._validateResult);
                return false;
            }
            return true;
        }

        /// <summary>
        /// 获取不在工作流流程中的实例
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="result"></param>
        /// <returns></returns>
        protected string[] GetNoUnCompleteProcInstIds(string[] ids, ref IOperationResult result)
        {
            // Returns the ids without an uncompleted instance and adds a warning row to result for
            // each excluded id, so result must not be null.
            var entityID = ((Element)this.View.BillBusinessInfo.GetForm()).Id;

            // 判断哪些单据已经关联未完成的流程实例
            var nonCompletePrcInstIds = ProcManageServiceHelper.GetUnCompletePrcInstIds(this.View.Context, entityID, ids);
            var WFInstIds = nonCompletePrcInstIds.Select(p => p.ToString()).ToArray();
            var noWFIds = ids.Where(p => !WFInstIds.Contains(p)).ToArray();

            // Example: ids 1, 2 and 3 with an instance on 2 give a warning for 2 and return 1 and
            // 3. If every id has an instance, Audit is invoked and an empty array is returned,
            // with no warnings added.
            if (WFInstIds.Any() && noWFIds.IsEmpty())
            {
                this.View.InvokeFormOperation("Audit");
                return new string[] { };
            }

            //更新变更的记录信息
            foreach (var id in WFInstIds)
            {
                result.OperateResult.Add(new OperateResult
                {
                    Message = ResManager.LoadKDString("单据已关联工作流实例，当前用户不是待办任务的处理人，没有任务处理权限。", "002012030003241", SubSystemType.BOS),
                    PKValue = id,
                    SuccessStatus = false,
                    MessageType = MessageType.Warning
                });
            }

            return noWFIds;
        }

        /// <summary>
        /// 基础管理参数是否允许在存在子分组的分组下新增
        /// </summary>
        /// <returns></returns>
        private bool IsAllowAddWhenHasChild()
        {
            object paramValue = null;
            // Any failure while reading the parameter is swallowed and treated like a missing
            // value.
            try
            {
                paramValue = SystemParameterServiceHelper.GetParamter(this.View.Context, FormConst.DataCenterOrgID, 0L, "BD_BaseDataParameter", "IsParentAdd", 0L);
            }
            catch
            {
            }
            // A missing value counts as allowed. Only an explicit false blocks adding under a
            // group that has child groups.
            if (paramValue == null || Convert.ToBoolean(paramValue))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 检查当前分组下是否存在子分组
        /// </summary>
        /// <returns></returns>
        private bool CheckGroupField()
        {
            //判断操作是否在本组下可进行操作(有子分组不允许新增)
            var allowAdd = IsAllowAddWhenHasChild();
            // The child-group lookup only runs when the parameter forbids adding, and a true
            // result shows an error and blocks submit.
            if (allowAdd)
            {
                return true;
            }
            var result = BusinessDataServiceHelper.IsHaveChildGroup(View.Context
                , View.BillBusinessInfo, View.Model.DataObject);
            if (result)
            {
                View.ShowErrMessage(string.Format(ResManager.LoadKDString("当前分组下存在子分组，根据基础管理参数的控制，在当前分组下不能新增【{0}】。", "002012030003424", SubSystemType.BOS), View.BillBusinessInfo.GetForm().Name), "", MessageBoxType.Notice);
                return false;
            }
            return true;
        }

        #endregion

        #region 执行提交
        /// <summary>
        /// 获取单据编码。
        /// 批量操作日志需要填充单据编码字段
        /// </summary>
        /// <param name="billIds"></param>
        /// <returns></returns>
        private Dictionary<string, string> GetBillNo(string[] billIds)
        {
            Dictionary<string, string> billNoDictionary = new Dictionary<string, string>();
            // Only list views are looked up, and only rows with a non-blank bill number are added.
            // Primary keys are compared without regard to case, and missing ids are simply absent,
            // so callers fall back to an empty string.
            if (this.View is IListView && !billIds.IsEmpty())
            {
                IListView listView = this.View as IListView;
                foreach (var billId in billIds)
                {
                    foreach (var rowInfo in listView.SelectedRowsInfo)
                    {
                        if (rowInfo.PrimaryKeyValue.EqualsIgnoreCase(billId) && !rowInfo.BillNo.IsNullOrEmptyOrWhiteSpace())
                        {
                            billNoDictionary[billId] = rowInfo.BillNo;
                        }
                    }
                }
            }
            return billNoDictionary;
        }

        /// <summary>
        /// 执行列表界面提交操作
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        private IOperationResult ExecuteListOperation(OperateOption option = null)
        {
            // Validation and id filtering already ran in DoAuthPermission, so the list path goes
            // straight to DoSubmit with a fresh result.
            IOperationResult operateResult = new OperationResult();
            operateResult = this.DoSubmit(operateResult);

            return operateResult;
        }

        /// <summary>
        /// 执行单据界面的提交操作
        /// </summary>
        /// <param name="option"></param>
        /// <returns></returns>
        private IOperationResult ExecuteBillOperation(OperateOption option = null)
        {
            IOperationResult fullResult = new OperationResult();
            var view = this.View;
            var entityDomObject = view.Model.DataObject;

            // A null return makes ExecuteOperation skip both the audit follow-up and the reload.
            if (!this.CheckGroupField())
            {
                return null;
            }

            // A required save runs before submit. A failed save leaves fullResult unsuccessful and
            // nothing is submitted.
            if (this._doSave)
            {
                this.DoSaveBill(option, fullResult);

                if (fullResult.IsSuccess)
                {
                    this._doSave = false;

                    // A new bill gets network control started after its first save.
                    // StartNetworkCtrl can also switch the view to EDIT or VIEW status.
                    if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
                    {
                        //桌面环境，启动信号量(过程中需要将保存的数据收集到Opetion,此时视图会认为数据已保存成功，则清除内存保存的数据)
                        this.StartNetworkCtrl();
                    }

                    //保存成功则执行提交动作
                    this._idList = new string[] { Convert.ToString(entityDomObject[0]) };

                    // A null result means a workflow dialog is pending. The save outcome is merged
                    // into the submit result so that save failures and warnings remain visible.
                    var submitResult = this.DoSubmit(fullResult);

                    if (submitResult == null)
                    {
                        return null;
                    }
                    submitResult.MergeResult(fullResult);

                    fullResult = submitResult;

                }
            }
            else
            {
                // Interaction flags mark a pass that resumes after a confirmation. The bill is
                // saved for real this time (SetOnlyValidate false) and then submitted exactly as
                // in the _doSave branch.
                var interactionFlags = option.GetInteractionFlag();
                if (interactionFlags != null && interactionFlags.Count > 0)
                {
                    //存在交互确认的情况下需要重新保存
                    OperateOptionUtils.SetOnlyValidate(option, false);
                    this.DoSaveBill(option, fullResult);

                    if (fullResult.IsSuccess)
                    {
                        this._doSave = false;

                        if (this.View.OpenParameter.Status == OperationStatus.ADDNEW)
                        {
                            //桌面环境，启动信号量(过程中需要将保存的数据收集到Opetion,此时视图会认为数据已保存成功，则清除内存保存的数据)
                            this.StartNetworkCtrl();
                        }

                        //保存成功则执行提交动作
                        this._idList = new string[] { Convert.ToString(entityDomObject[0]) };

                        var submitResult = this.DoSubmit(fullResult);

                        if (submitResult == null)
                        {
                            return null;
                        }
                        submitResult.MergeResult(fullResult);

                        fullResult = submitResult;
                    }
                }
                else
                {
                    //无需保存则直接执行提交动作
                    this._idList = new string[] { Convert.ToString(entityDomObject[0]) };

                    // This branch has no save step, so the submit result replaces fullResult
                    // directly.
                    fullResult = this.DoSubmit(fullResult);

                    if (fullResult == null)
                    {
                        return null;
                    }
                }
            }

            return fullResult;
        }

        /// <summary>
        /// 保存并更新UI以刷新必要的字段
        /// </summary>
        /// <param name="option"></param>
        /// <param name="fullResult"></param>
        private void DoSaveBill(OperateOption option, IOperationResult fullResult)
        {

            // Save can change the open status, so the status is captured here and restored right
            // after the save.
            OperationStatus initOpenStatus = this.BillView.OpenParameter.Status;
            IOperationResult saveBillResult = new SaveOperationResult();

            var interactionFlags = option.GetInteractionFlag();//支持保存操作中，有弹出交互确认的功能，且得到确认不需要进行交互的处理，提高性能。从基类派生时基类构造OperateOption方法中构造了该对象，不需要判空
            saveBillResult = this.BillView.Model.Save(option);
            // When the save raised an interaction, its success, context and sponsor are copied to
            // fullResult. The local option is replaced by the merged one, which
            // UpdateAttachmentCount uses below.
            if (saveBillResult != null && saveBillResult.InteractionContext != null)
            {
                fullResult.IsSuccess = saveBillResult.IsSuccess;
                fullResult.InteractionContext = saveBillResult.InteractionContext;
                fullResult.Sponsor = saveBillResult.Sponsor;
                option = option.Merge(saveBillResult.InteractionContext.Option);
            }
            else if (interactionFlags != null && interactionFlags.Count > 0)
            {
                option.SetInteractionFlag(interactionFlags);
            }

            this.BillView.OpenParameter.Status = initOpenStatus;

            //添加保存失败信息到操作结果容器中
            var operateResults = saveBillResult.OperateResult.Where(p => !p.SuccessStatus);
            foreach (var result in operateResults)
            {
                fullResult.OperateResult.Add(result);
            }

            if (saveBillResult.ValidationErrors != null && saveBillResult.ValidationErrors.Count > 0)
            {
                foreach (var valiError in saveBillResult.ValidationErrors)
                {
                    fullResult.ValidationErrors.Add(valiError);
                }
            }

            // The AND keeps any failure already recorded in fullResult, even if this save
            // succeeded.
            fullResult.IsSuccess = fullResult.IsSuccess && saveBillResult.IsSuccess;

            // 更新附件状态---用于工作流执行流程审批提交中，保存单据，更新附件已上传标志的字段信息
            if (fullResult.IsSuccess)
            {
                OperationUtils.UpdateAttachmentCount(this.View, option);
            }
        }

        private void StartNetworkCtrl()
        {
            IFormOperation saveFormOperation;
            this.View.TryGetFormOperation(FormOperationEnum.Save, out saveFormOperation);

            if (saveFormOperation != null)
            {
                this.View.OpenParameter.Status = OperationStatus.EDIT;

                if (saveFormOperation.FormOperation != null && !string.IsNullOrWhiteSpace(saveFormOperation.FormOperation.PermissionItemId))
                {
                    Kingdee.BOS.Core.Metadata.FormElement.Form form = this.View.BillBusinessInfo.GetForm();
                    BusinessObject obj = new BusinessObject
                    {
                        Id = form.Id,
                        pkId = "",
                        SubSystemId = this.View.OpenParameter.SubSystemId,
                        PermissionControl = form.SupportPermissionControl
                    };
                    PermissionAuthResult authResult = PermissionServiceHelper.FuncPermissionAuth(View.Context, obj, saveFormOperation.FormOperation.PermissionItemId);
                    // Only a checked permission that failed downgrades the view. A null result, or
                    // one where PermissionAuth is false, leaves EDIT in place.
                    if (authResult != null && authResult.PermissionAuth && !authResult.Passed)
                    {
                        this.View.OpenParameter.Status = OperationStatus.VIEW;
                    }
                }

                if (this.View.OpenParameter.Status == OperationStatus.EDIT)
                {
                    NetworkCtrlResult resultNetwork = this.BillView.StartNetworkCtrl();

                    // A failed start shows its message and leaves the view in VIEW status. A null
                    // result is treated as success.
                    if (resultNetwork != null && !resultNetwork.StartSuccess)
                    {
                        this.View.ShowMessage(resultNetwork.Message, MessageBoxType.Notice);

                        this.View.OpenParameter.Status = OperationStatus.VIEW;
                    }
                }
            }
        }

        /// <summary>
        /// 重构提交操作--支持批量提交,执行原提交操作添加工作流提交操作
        /// 1.列表界面批量提交，数据量大且界面有进度条时使用多线程提交
        /// 2.单据界面根据是否存在工作流模板决定直接提交还是工作流提交
        /// </summary>
        /// <returns></returns>
        private IOperationResult DoSubmit(IOperationResult fullResult)
        {
            IOperationResult result = new OperationResult();

            // Example: _idList holds 1, 2 and 3 while PassIds holds 2, 3 and 4. The intersection
            // keeps 2 and 3, and if a warning row names 3, only 2 is submitted. This keeps a
            // submit triggered by row clicks limited to ids that are both validated and still
            // selected.
            if (this._idList != null && this.PassIds != null)
            {

                //修复单据体行点击事件--单据验证成功，工作流校验失败，此时单据自动提交了导致的问题
                var newIdList = ((object[])this.PassIds).Select(t => t.ToString()).ToArray();
                if (!this._idList.SequenceEqual(newIdList))
                {
                    this._idList = this._idList.Intersect(newIdList).ToArray();
                }

                //若存在警告级的ids，则应在本次提交的ids中去掉此部分ids
                if (this._validateResult != null && this._validateResult.ValidationErrors != null)
                {
                    var lstResBusiErrorVali = this._validateResult.ValidationErrors.Where(p => p.Level == ErrorLevel.Warning).ToList();
                    // A null BillPKID becomes an empty string, and splitting on commas handles
                    // rows that name several bills.
                    string[] lstResBusiErrorIds = lstResBusiErrorVali.SelectMany(p => (p.BillPKID ?? string.Empty).Split(',')).ToArray();
                    this._idList = this._idList.Except(lstResBusiErrorIds).ToArray();
                }
            }

            // A redo pass submits the stored redo ids instead of _idList. With no ids left, the
            // empty result created above is returned.
            var doIds = IsRedo ? OperateOptionUtils.GetRedoIds(this.Option) : this._idList;

            if (doIds.Length > 0)
            {
                //列表界面批量提交单据数据
                if (this.View is IListView)
                {
                    IOperationResult results = new OperationResult();
                    int sp;
                    // GetLoopTimes works out the number of batches and, through sp, the batch
                    // size. Both are passed on to BatSubmit.
                    var loopTimes = this.GetLoopTimes(doIds, out sp);
                    // Threading is used only when the id count reaches the batch control threshold
                    // and the layout and view both contain the FProgressBar control.
                    if (doIds.Length >= this.GetBatControlTimes())
                    {
                        if (((IDynamicFormView)ListView).LayoutInfo.GetAppearance("FProgressBar") != null)//进度条是否添加到了界面
                        {
                            if (this.View.GetControl<ProgressBar>("FProgressBar") != null)
                            {
                                this._bUseMultiThread = true;
                            }
                        }
                    }

                    //提交时是使用多线程的方式
                    if (this._bUseMultiThread)
                    {
                        ViewUtils.ShowProcessForm(this.View, fr =>
                        {

                        }, true, ResManager.LoadKDString("正在提交数据", "002012030026873", SubSystemType.BOS));

                        // The task does the batch submit and the after-steps. It reports
                        // out-of-memory separately from other errors, and in its finally block it
                        // commits network control, sets the progress rate to 100 and redraws the
                        // view.
                        Action act = () =>
                        {
                            try
                            {
                                results = this.BatSubmit(loopTimes, sp, doIds.Select(p => p.ToString()).ToArray(), fullResult);
                                this.AfterOperation(this.UseMultiThreadAfterExecuteOperation(this.AfterExecuteListOperation(results), this._resultMultiThread, this._callbackwfUseMultiThread));
                            }
                            catch (Exception ex)
                            {
                                if ((ex is System.OutOfMemoryException) || (ex.InnerException is System.OutOfMemoryException))
                                {
                                    this.View.ShowMessage(ResManager.LoadKDString("内存不足，请改变过滤条件，分批提交数据。", "002012030026874", SubSystemType.BOS), MessageBoxType.Notice);
                                }
                                else
                                {
                                    this.View.ShowErrMessage(ex.Message, "", MessageBoxType.Notice);
                                    Logger.Error("DoSubmit", "执行提交操作出错。", ex);
                                }
                                this.View.SendDynamicFormAction(this.View);
                            }
                            finally
                            {
                                this.CommitNetworkCtrl(this.StartedNetworkCtrlResults);
                                //complete
                                this.View.Session["ProcessRateValue"] = 100;
                                //绘制进度条
                                this.View.SendDynamicFormAction(this.View);
                            }
                        };

                        // The method returns before the queued task has necessarily run, so in
                        // threaded mode the caller receives the empty result created above. Errors
                        // the task does not catch are only logged here.
                        MainWorker.QuequeTask(this.View.Context, act, asynTaskResult =>
                        {
                            if (!asynTaskResult.Success && asynTaskResult.Exception != null)
                            {
                                Logger.Error("DoSubmit", "执行提交操作出错。", asynTaskResult.Exception);
                            }
                        });
                    }
                    else
                    {
                        results = this.BatSubmit(loopTimes, sp, doIds.Select(p => p.ToString()).ToArray(), fullResult);
                    }
                    return results;
                }
                else//单据提交数据
                {
                    // A bill without any workflow template uses the plain submit service.
                    // Otherwise it goes through the workflow steps.
                    if (SubmitHelper.IsNoTemplate(this._wfTemplatePermissionResults))
                    {
                        result = BusinessDataServiceHelper.Submit(this.View.Context, this.View.BillBusinessInfo, doIds, this.FormOperation.Operation, this.Option);
                    }
                    else//工作流提交操作
                    {
                        result = this.DoWorkflowSubmit(fullResult, doIds.Select(p => p.ToString()).ToArray());
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 批量提交
        /// </summary>
        /// <param name="loopTimes"></param>
        /// <param name="iBat"></param>
        /// <param name="ids"></param>
        /// <param name="fullResult"></param>
        /// <returns></returns>
        private IOperationResult BatSubmit(int loopTimes, int iBat, string[] ids, IOperationResult fullResult)
        {
            IOperationResult result;
            var actPatSubmit = (BatOperate)null;  //未启用工作流的提交
            //以下特殊处理，使批量提交非工作流列表提交路径不触发高级校验中高级审批的校验
            OperateOptionUtils.SetBOSValidateFlag(this.Option, false);

            result = new OperationResult();

            //不同组织不能进行批量提交
            if (this._wfTemplatePermissionResults != null)
            {
                if (this._wfTemplatePermissionResults.Any(r => r.ResultType == PermissionResultType.INVALID))
                {
                    if (this._wfTemplatePermissionResults.Any(r => r.ResultType != PermissionResultType.INVALID))
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("不同组织的单据不能批量提交。", "002012030031743", SubSystemType.BOS), MessageBoxType.Notice);
                        return result;
                    }
                }
            }

            // Without a template, the ids are submitted batch by batch through DoBatOperate with
            // the plain submit service.
            if (SubmitHelper.IsNoTemplate(this._wfTemplatePermissionResults))
            {
                if (actPatSubmit == null)
                {
                    actPatSubmit = (pids, option, paras) =>
                    {
                        return BusinessDataServiceHelper.Submit(this.View.Context, this.View.BillBusinessInfo, pids, this.FormOperation.Operation, option);
                    };
                }

                result = DoBatOperate(actPatSubmit, loopTimes, iBat, ids, fullResult, null);
            }
            else//工作流提交操作
            {
                // Workflow submit for a batch requires that the org check accepts the permission
                // results. Otherwise a message is shown and the empty result is returned.
                bool same = WorkFlowModelUtil.CanDoWorkFlowSubmitByOrgCheck(this._wfTemplatePermissionResults);
                if (same)
                {
                    result = this.DoWorkflowSubmit(fullResult, ids);
                }
                else
                {
                    this.View.ShowMessage(ResManager.LoadKDString("所选单据启用工作流的的主业务组织不一致，不允许批量提交", "002012030028191", SubSystemType.BOS), MessageBoxType.Notice);
                }
            }
            return result;
        }

        /// <summary>
        /// 执行保存、提交后的处理
        /// </summary>
        private void ResetAfterSubmit()
        {
            IBillModel model = (IBillModel)this.View.Model;
            // A bill without a primary key value is left as it is, with no reload and no refresh
            // of the parent.
            object pkValue = model.GetPKValue();

            if (pkValue != null)
            {
                ((BillOpenParameter)this.View.OpenParameter).PkValue = pkValue;

                // The reload keys are copied so that adding to them never changes the operation's
                // own ReLoadKeys list.
                List<string> reloadKeys = this.FormOperation.ReLoadKeys == null ? new List<string>() : new List<string>(this.FormOperation.ReLoadKeys);

                //获取转换参数加载对应字段值
                StatusConvertItem param = this.FormOperation.Parmeter as StatusConvertItem;
                AbstractStatusConvert.AddOperationKeyFields(model, reloadKeys, param);

                Element billnoField = ((IDynamicFormView)this.BillView).BillBusinessInfo.GetBillNoField();
                // The bill number field is always reloaded, and added only once when it is already
                // listed.
                if (billnoField != null)
                {
                    if (!reloadKeys.Contains(billnoField.Key))
                    {
                        reloadKeys.Add(billnoField.Key);
                    }
                }

                //刷新UI，避免双击修改数据后由于修改后的数据信息没有刷新到UI中导致工作流回写失败
                model.SynDataFromDB(reloadKeys);
                // After the reload, the view state and the reloaded fields are reset and the data
                // is marked clean, so closing the bill does not ask to save.
                this.BillView.UpdateViewState();
                this.BillView.ResetState(reloadKeys);
                model.DataObject.DataEntityState.SetDirty(false);

                //UI已刷新重置状态信息不再弹出修改是否保存的提示
                model.DataChanged = false;

                //单据是从列表打开时，刷新列表上的界面
                JSONObject root = new JSONObject();
                root.Put("refresh", true);
                View.ReturnToParentWindow(root);
            }
        }

        private IOperationResult DoWorkflowSubmit(IOperationResult fullResult, string[] ids)
        {

            IOperationResult result;
            StatusConvertItem param;
            var iBat = 0;
            var loopTimes = 0;
            var actPatSubmit = (BatOperate)null;//工作流提交操作路径，启用工作流的租户走该路径的提交操作
            result = new OperationResult();

            #region 以下代码块为超越目前程序执行顺序的方式进行了各项检查
            // The workflow feature is checked only once per instance, even when dialogs make this
            // method run several times.
            if (!this._subParamInfo.HadCheckWorkFlowFeature)
            {
                //检查是否购买了工作流特性--这个操作放在提交的过程中进行,减少性能消耗
                FeatureVerifier.CheckFeature(this.View.Context, "BOS_WorkFlowFeatureRule");
                this._subParamInfo.HadCheckWorkFlowFeature = true;
            }

            //选择模板
            if (!this._subParamInfo.HadSelectedTemplate)
            {
                // A null result means the template dialog is open. A failed result means no
                // template applies, and that failure is returned as it is.
                result = SelectTemplate(fullResult);
                if (result == null)
                {
                    return null;
                }
                else if (!result.IsSuccess)
                {
                    return result;
                }
            }

            //选择提交岗位
            if (!this._subParamInfo.HadSelectedPost)
            {
                // Post selection always counts as done once it returns a non-null result. The flag
                // inside SelectPost prevents a second prompt.
                result = SelectPost(fullResult);
                if (result == null)
                {
                    return null;
                }
            }

            //选择流程
            if (!this._subParamInfo.HadSelectedProcessVer)
            {
                // SelectProcess sets SubmitWorkFlow to true, and the process lookup may set it
                // back to false when no process is used.
                result = SelectProcess(fullResult, ids);
                if (result == null)
                {
                    return null;
                }
            }

            // Bills rejected during process matching are removed. If none remain, the last step's
            // result is returned without submitting anything.
            ids = ids.Except(this._verifyProcErrorIdList).ToArray();
            if (ids.IsEmpty())
            {
                return result;
            }

            //提交意见
            if (this._subParamInfo.SubmitWorkFlow && !this._subParamInfo.HadSubmitOpinion)
            {
                result = SubmitOpinion(fullResult);
                if (result == null)
                {
                    return null;
                }
            }

            param = this.FormOperation.Parmeter as StatusConvertItem;
            if (param != null)
            {
                // The status-convert key travels to the workflow service through an option
                // variable.
                this.Option.SetVariableValue("WorkflowSubmitStatusKey", param.ConvertStatusKey);
            }

            //已经选择了提交类型
            if (!FormOperationEnum.Submit.ToString().EqualsIgnoreCase(this.FormOperation.Operation))
            {
                OperateOptionUtils.SetWorkflowSubmitOperation(this.Option, this.FormOperation.Operation);
            }
            #endregion

            #region 提交操作路径
            //列表执行提交操作
            if (this.View is IListView)
            {
                loopTimes = this.GetLoopTimes(ids, out iBat);
                if (actPatSubmit == null)
                {
                    // Each batch uses ListSubmit with the chosen post and per-bill process list
                    // when SubmitWorkFlow is true. Otherwise it uses the plain submit service with
                    // an empty operation code.
                    actPatSubmit = (pids, option, paras) =>
                    {
                        return this._subParamInfo.SubmitWorkFlow ? BOSWorkflowServiceHelper.ListSubmit(this.View.Context, this.View.BillBusinessInfo,
                            this._subParamInfo.SelectedPostId, pids, this._subParamInfo.SelectedPrcList, option)
                            : BusinessDataServiceHelper.Submit(this.View.Context, this.View.BillBusinessInfo, pids, "", option);

                    };
                }
                result = DoBatOperate(actPatSubmit, loopTimes, iBat, ids, fullResult, null);
            }
            else//单据执行提交操作
            {
                if (this._subParamInfo.SubmitWorkFlow)
                {
                    // A single bill is submitted with its in-memory data object and the chosen
                    // process version and post.
                    result = BOSWorkflowServiceHelper.BillSubmit(this.View.Model.DataObject, this.View.Context, this._subParamInfo.SelectedProcessVer, this._subParamInfo.SelectedPostId, this.View.BillBusinessInfo, this.Option);
                }
                else
                {
                    result = BusinessDataServiceHelper.Submit(this.View.Context, this.View.BillBusinessInfo, ids, "", this.Option);
                }
            }
            #endregion

            if (!(this.View is IListView))
            {
                // After a workflow submit from a bill, the view is set to VIEW status and its
                // title changes to match.
                if (this._subParamInfo.SubmitWorkFlow)
                {
                    this.View.OpenParameter.Status = OperationStatus.VIEW;
                    //提交完是当成查看操作，修改表单窗体标题名
                    this.SetFormTitle();
                }
            }
            
            return result;
        }

        /// <summary>
        /// 选择提交类型（工作流模板）
        /// </summary>
        /// <returns></returns>
        private IOperationResult SelectTemplate(IOperationResult fullResult)
        {
            IOperationResult result = new OperationResult();

            //setp 1 选择提交类型
            this._subParamInfo.HadSelectedTemplate = true;//进入选择提交类型操作
            // Only the first permission result's templates are used. With none, a failed row is
            // returned for the first id and submit stops.
            var permissionResult = this._wfTemplatePermissionResults[0];
            if (permissionResult.TemplateModels == null || permissionResult.TemplateModels.Length == 0)
            {
                result.OperateResult.Add(new OperateResult
                {
                    PKValue = Convert.ToString(this._idList[0]),
                    Message = ResManager.LoadKDString("缺少适用的工作流模板", "002012030021437", SubSystemType.BOS),
                    Name = this.View.BillBusinessInfo.GetBillNoField().Key,
                    SuccessStatus = false
                });

                result.IsSuccess = false;
                return result;
            }

            var template = this._wfTemplatePermissionResults[0].TemplateModels[0];

            // With exactly one template, it is taken without a dialog.
            if (permissionResult.TemplateModels.Length == 1)//1.选择提交类型,若只有一种操作则不弹出提交类型选择界面，默认第一个值
            {

                this._subParamInfo.SelectedTemplate = template;
                result.IsSuccess = true;
                return result;
            }
            else//存在多种提交类型，使用对话框选择提交类型
            {
                // With several templates a list dialog opens. The chosen row's primary key is
                // matched to a template ID, an empty selection keeps the first template, and a
                // null return value leaves the submit paused.
                SubmitHelper.ShowTemplateListForm(this.View, permissionResult, templateResult =>
                {
                    object rtDate = templateResult.ReturnData;
                    if (rtDate == null)
                    {
                        return;
                    }
                    //取工作流提交的数据
                    if (rtDate is ListSelectedRowCollection)
                    {
                        var listData = rtDate as ListSelectedRowCollection;
                        if (listData != null)
                        {
                            if ((listData).Count > 0)
                            {
                                template = permissionResult.TemplateModels.First(t => t.ID == Convert.ToInt64(listData[0].PrimaryKeyValue));
                            }
                        }

                        this._subParamInfo.SelectedTemplate = template;

                        //继续操作
                        this.Operation(fullResult);
                    }
                });

                //返回null，则在Operate中接取后，止提交
                return null;
            }
        }

        /// <summary>
        /// 选择提交者的岗位
        /// </summary>
        /// <param name="fullResult"></param>
        /// <returns></returns>
        private IOperationResult SelectPost(IOperationResult fullResult)
        {
            IOperationResult result = new OperationResult();

            #region Step2.2 选择提交者的岗位,只需选择一次
            // Marked as done before anything else, so a later pass never prompts for a post again.
            this._subParamInfo.HadSelectedPost = true;//进入岗位选择步骤

            long mainOrgId = 0;
            var bizInfo = this.View.Model.BillBusinessInfo.GetForm();
            //单据的主组织--使用的是单据头抽取的组织为主
            if (((Element)bizInfo).ElementType == 100)
            {
                var mainOrgField = this.View.Model.BillBusinessInfo.MainOrgField;
                if (mainOrgField != null)
                {
                    if (this.View is IListView)
                    {
                        mainOrgId = this.GetMainOrgId(mainOrgId, this.View.Model.BillBusinessInfo, ((Element)mainOrgField).Key);
                    }
                    else if (this.View is IBillView)
                    {
                        var dy = mainOrgField.GetFieldValue(this.View.Model.DataObject);
                        mainOrgId = Convert.ToInt64(((DynamicObject)dy)["Id"]);
                    }
                }
            }
            else//列表时的单据主组织--使用的是列表中的配置的主业务组织为主
            {
                if (((Element)bizInfo).ElementType == 400
                    && !string.IsNullOrWhiteSpace(bizInfo.UseOrgFieldKey))
                {
                    if (this.View is IListView)
                    {
                        mainOrgId = this.GetMainOrgId(mainOrgId, this.View.Model.BillBusinessInfo, bizInfo.UseOrgFieldKey);
                    }
                    else if (this.View is IBillView)
                    {
                        DynamicObject dy = this.View.Model.GetValue(bizInfo.UseOrgFieldKey) as DynamicObject;
                        if (dy != null)
                        {
                            mainOrgId = Convert.ToInt64(dy["Id"]);
                        }
                    }
                }
            }

            string baseDataPolicyType = BaseDataServiceHelper.GetBaseDataPolicyType(this.View.Context, "HR_ORG_HRPOST");
            List<KeyValuePair<int, string>> postList;
            List<KeyValuePair<int, string>> firstPosts;
            // Posts are filtered by org only when one main org was found and the post data policy
            // is not CentralPure. The policy is compared as its decimal enum value in text.
            if (mainOrgId != 0 && baseDataPolicyType != ((int)BOSEnums.Enu_BaseDataPolicyType.CentralPure).ToString("D"))
            {
                postList = SubmitHelper.GetValidPosts(this.View.Context, this._subParamInfo.SelectedTemplate, mainOrgId);
                firstPosts = WorkflowParticipantServiceHelper.GetFirstPost(View.Context, View.Context.UserId, mainOrgId).ToList();
            }
            else
            {
                postList = SubmitHelper.GetValidPosts(this.View.Context, this._subParamInfo.SelectedTemplate);
                firstPosts = WorkflowParticipantServiceHelper.GetFirstPost(View.Context, View.Context.UserId).ToList(); ;
            }

            #region 按照提交部门过滤岗位
            if (this._subParamInfo.SelectedTemplate != null && !string.IsNullOrWhiteSpace(this._subParamInfo.SelectedTemplate.DepartmentVariable))
            {
                var doubtParamStr = this._subParamInfo.SelectedTemplate.DepartmentVariable.Trim();
                // The field key is the text after the last "(" with the trailing ")" removed.
                // Example: a variable "Dept(FDeptId)" gives "FDeptId".
                var depFieldID = doubtParamStr.Substring(doubtParamStr.LastIndexOf('(') + 1).TrimEnd(')');
                //通过提交部门确定可选岗位，禁止跨部门选择岗位
                //1.批量操作时所选的是相同部门数据，批量操作时所选的是不同部门数据
                if (this.View is IListView)
                {
                    if (postList.Count > 0 || firstPosts.Count > 0)
                    {
                        var lv = this.View as IListView;
                        // Department filtering in a list applies only when every selected row
                        // carries the department id column.
                        if (lv.SelectedRowsInfo.Select(rowInfo => rowInfo.DataRow as DynamicObjectDataRow).All(dr => dr != null && dr.DynamicObject.Contains(depFieldID + "_Id")))//所有单据都有部门
                        {
                            var lstDeps = lv.SelectedRowsInfo.Select(rowInfo => rowInfo.DataRow as DynamicObjectDataRow).Where(dr => dr[depFieldID + "_Id"] != null).Select(dr => long.Parse(dr[depFieldID + "_Id"].ToString())).Distinct().ToArray();
                            // Rows from more than one department show an error and return null,
                            // which stops submit without a dialog.
                            if (lstDeps.Length > 1)
                            {
                                this.View.ShowErrMessage(ResManager.LoadKDString("已设置提交岗位按部门过滤，无法批量提交多个部门的单据", "002012030034962", SubSystemType.BOS), "", MessageBoxType.Notice);
                                return null;
                            }
                            if (lstDeps.Length == 1)//仅当只存在一个部门时进行限定范围
                            {
                                var curDepId = lstDeps[0];
                                var deptPostIds = WorkflowParticipantServiceHelper.GetPostsByDepartment(this.View.Context, curDepId, true);
                                postList = postList.Where(r => deptPostIds.Contains(r.Key)).ToList();
                                firstPosts = firstPosts.Where(r => deptPostIds.Contains(r.Key)).ToList();
                            }
                        }
                    }
                }
                else
                {
                    //单据界面提交部门的取值不能从变量中进行集体处理
                    var dep = this.View.Model.GetValue(depFieldID) as DynamicObject;
                    // A bill without a department value keeps the unfiltered post lists.
                    if (dep != null)
                    {
                        var depId = long.Parse(dep["Id"].ToString());
                        var deptPostIds = WorkflowParticipantServiceHelper.GetPostsByDepartment(this.View.Context, depId, true);
                        postList = postList.Where(r => deptPostIds.Contains(r.Key)).ToList();
                        firstPosts = firstPosts.Where(r => deptPostIds.Contains(r.Key)).ToList();
                    }
                }
            }
            #endregion

            // With zero posts, no post id is recorded. With one, it is used without asking.
            if (postList.Count <= 1)//非选择岗位情况
            {
                this._subParamInfo.SelectedPostId = null;
                if (postList.Count == 1)
                {
                    this._subParamInfo.SelectedPostId = postList[0].Key;//记录岗位ID
                }
                result.IsSuccess = true;
                return result;
            }
            else if (postList.Count > 1 && this._subParamInfo.SelectedTemplate != null && !this._subParamInfo.SelectedTemplate.ShowPostSelect)
            {
                //第二岗位不支持选择岗位时且存在多个兼任岗位的情况，默认主岗位为提交岗位
                if (firstPosts.Count > 0)
                {
                    this._subParamInfo.SelectedPostId = firstPosts[0].Key;
                }
                else//兼岗存在的情况下第二岗位不作支持则取第一条进行提交
                {
                    this._subParamInfo.SelectedPostId = postList[0].Key;
                }

                result.IsSuccess = true;
                return result;
            }
            else//存在多个岗位
            {
                // Several posts and a visible selection open a dialog. An empty return leaves the
                // submit paused, and a chosen value is stored as an int before Operation is called
                // again.
                SubmitHelper.ShowPostListForm(this.View, postList, postResult =>
                {
                    if (!ObjectUtils.IsNullOrEmptyOrWhiteSpace(postResult.ReturnData))
                    {
                        this._subParamInfo.SelectedPostId = System.Convert.ToInt32(postResult.ReturnData);

                        //继续操作
                        this.Operation(fullResult);
                    }
                });

                //return null，则在Operate中接取后，止提交
                return null;
            }
            #endregion
        }
        /// <summary>
        /// 返回唯一主业务组织的ID
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="businessInfo"></param>
        /// <param name="orgFieldKey"></param>
        /// <returns></returns>
        private long GetMainOrgId(long orgId, BusinessInfo businessInfo, string orgFieldKey)
        {
            // Example: org values 100 and 100 give 100, while 100 and 200 give 0 (no single org).
            // With no values, id stays -1 and the orgId passed in is returned unchanged.
            Dictionary<string, long> ids = SubmitHelper.GetMainOrgIds(this.View.Context, businessInfo, orgFieldKey, this._idList);
            long id = -1;

            foreach (long value in ids.Values)
            {
                if (id == -1)
                {
                    id = value;
                }

                if (id != value)
                {
                    id = 0;
                    break;
                }
            }

            if (id != -1)
            {
                orgId = id;
            }
            return orgId;
        }

        /// <summary>
        /// 选择流程
        /// </summary>
        /// <param name="fullResult"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        private IOperationResult SelectProcess(IOperationResult fullResult, string[] ids)
        {
            this._subParamInfo.HadSelectedProcessVer = true;//进入流程选择步骤
            // Reaching process selection means a workflow submit is assumed. The lookup can still
            // set it back to false when no process applies.
            this._subParamInfo.SubmitWorkFlow = true;//进入选择流程环节则确定是工作流提交
            if (this.View is IListView)
            {
                return this.SelectProcessInListForm(fullResult, ids);
            }
            else
            {
                return this.SelectProcessInEditForm(fullResult);
            }
        }

        /// <summary>
        /// 单据界面选择流程
        /// </summary>
        /// <param name="fullResult"></param>
        /// <returns></returns>
        private IOperationResult SelectProcessInEditForm(IOperationResult fullResult)
        {
            IOperationResult result = new OperationResult();
            TemplateParameter templateParameter = this.CreateTemplateParameter(this._subParamInfo.SelectedTemplate, this._subParamInfo.SelectedPostId);

            FindPrcResult findPrcResult = WorkflowSubmitServiceHelper.GetTemplateProcessList(
                this.View.Context, templateParameter, this.View.Model.DataObject);

            // No valid process throws. UseBackVersion continues as a non-workflow submit, and a
            // Normal result with exactly one process is taken directly.
            if (findPrcResult.Result == TemplateResultType.HasNoValidPro)
            {
                result.IsSuccess = false;
                throw new KDException("###", ResManager.LoadKDString("没有符合条件的流程。", "002012030003565", SubSystemType.BOS));
            }
            else if (findPrcResult.Result == TemplateResultType.UseBackVersion)//无流程操作
            {
                result.IsSuccess = true;
                this._subParamInfo.SubmitWorkFlow = false;
            }
            else if (findPrcResult.Result == TemplateResultType.Normal && findPrcResult.ProcessIdList.Count == 1)
            {
                result.IsSuccess = true;
                this._subParamInfo.SelectedProcessVer = findPrcResult.ProcessIdList[0];
            }
            else//流程数大于1的进行选择
            {
                // Any other case, including NoMatchPro, which adds a prompt text, opens a process
                // dialog. The chosen entry is found by its version ID and template ID, compared
                // without regard to case.
                SubmitHelper.ShowPrcListForm(this.View, findPrcResult.ProcessIdList, notation =>
                {
                    if (notation.ReturnData != null)
                    {
                        var modelKey = notation.ReturnData as Dictionary<string, string>;//流程标识及版本

                        string templateID = modelKey["TemplateID"];
                        string verID = modelKey["VerID"];
                        TemplateVer processVer = findPrcResult.ProcessIdList.Where(p => p.VersionID.EqualsIgnoreCase(verID) && p.TemplateID.ToString().EqualsIgnoreCase(templateID)).FirstOrDefault();

                        //选择的单条流程传递给全局
                        this._subParamInfo.SelectedProcessVer = processVer;
                        this.Operation(fullResult);
                    }
                }, findPrcResult.Result == TemplateResultType.NoMatchPro ? ResManager.LoadKDString("没有符合条件的流程，请选择关联流程。", "002012030003568", SubSystemType.BOS) : "");
                //需要选择流程
                return null;
            }

            return result;
        }

        /// <summary>
        /// 列表界面选择流程
        /// </summary>
        /// <param name="fullResult"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        private IOperationResult SelectProcessInListForm(IOperationResult fullResult, string[] ids)
        {
            IOperationResult operateResult = new OperationResult();
            TemplateParameter templateParameter = this.CreateTemplateParameter(this._subParamInfo.SelectedTemplate, this._subParamInfo.SelectedPostId);
            List<FindPrcResult> findPrcResults = WorkflowSubmitServiceHelper.GetTemplateProcessList(this.View.Context, templateParameter, ids);
            //1.选中的数据中存在不同匹配结果的情况，则从选中数据中去掉不可提交的数据
            if (findPrcResults.GroupBy(t => t.Result).Count() > 1)
            {
                return SelectProcessInList(ids, findPrcResults);
            }

            List<TemplateVer> prcIdList = new List<TemplateVer>();
            findPrcResults.ForEach(t => prcIdList.AddRange(t.ProcessIdList));

            // No process at all with UseBackVersion falls back to a plain submit. No process with
            // any other result throws.
            if (prcIdList.Count == 0 &&
                findPrcResults[0].Result == TemplateResultType.UseBackVersion)//无流程操作
            {
                this._subParamInfo.SubmitWorkFlow = false;
                operateResult.IsSuccess = true;
                return operateResult;
            }
            else if (prcIdList.Count == 0)
            {
                operateResult.IsSuccess = false;
                throw new KDException("###", ResManager.LoadKDString("没有符合条件的流程。", "002012030003565", SubSystemType.BOS));
            }

            // Several bills matched different process versions, so they are filtered through
            // SelectProcessInList.
            if (findPrcResults.Count > 1)
            {
                if (prcIdList.GroupBy(t => t.VersionID).Count() > 1)//存在不同流程版本的情况
                {
                    return SelectProcessInList(ids, findPrcResults);
                }
            }

            if (findPrcResults.Count == 1)
            {
                // A single lookup result prompts when it offers several processes, or one process
                // under a result other than Normal.
                if (findPrcResults[0].ProcessIdList.Count > 1
                || findPrcResults[0].ProcessIdList.Count == 1 && findPrcResults[0].Result != TemplateResultType.Normal)
                //流程数大于1的进行选择
                {
                    var processIdList = findPrcResults[0].ProcessIdList;
                    SubmitHelper.ShowPrcListForm(this.View, processIdList, templateResult =>
                    {
                        if (templateResult.ReturnData != null)
                        {
                            var modelKey = templateResult.ReturnData as Dictionary<string, string>;//流程标识及版本

                            string templateID = modelKey["TemplateID"];
                            string verID = modelKey["VerID"];
                            TemplateVer processVer = findPrcResults[0].ProcessIdList.Where(p => p.VersionID.EqualsIgnoreCase(verID) && p.TemplateID.ToString().EqualsIgnoreCase(templateID)).FirstOrDefault();

                            //选择的单条流程传递给全局
                            this._subParamInfo.SelectedProcessVer = processVer;

                            //重建全局单据流程版本ID
                            List<FindPrcResult> selectPrcResults = new List<FindPrcResult>();
                            // Each bill's result is rebuilt to hold only the chosen version, so
                            // ListSubmit sends every bill with that one process.
                            foreach (FindPrcResult prcResult in findPrcResults)
                            {
                                FindPrcResult selectPrcResut = new FindPrcResult();
                                selectPrcResut.KeyValue = prcResult.KeyValue;
                                selectPrcResut.ProcessIdList = new List<TemplateVer>() { processVer };
                                selectPrcResut.Result = prcResult.Result;
                                selectPrcResults.Add(selectPrcResut);
                            }
                            this._subParamInfo.SelectedPrcList = selectPrcResults;

                            this.Operation(fullResult);
                        }
                    }, findPrcResults[0].Result == TemplateResultType.NoMatchPro ? ResManager.LoadKDString("没有符合条件的流程，请选择关联流程。", "002012030003568", SubSystemType.BOS) : "");
                    //需要选择流程
                    return null;
                }
            }

            //没有发现异常的情况下，取第一个不为空的流程版本（因为此时已经存在统一的流程版本）
            FindPrcResult findPrc = findPrcResults.FirstOrDefault(t => t.ProcessIdList.Count > 0);
            if (findPrc != null)
            {
                operateResult.IsSuccess = true;
                this._subParamInfo.SelectedProcessVer = findPrc.ProcessIdList[0];
                //重建全局单据流程版本ID
                this._subParamInfo.SelectedPrcList = findPrcResults;
            }
            return operateResult;
        }

        /// <summary>
        /// 选中数据匹配到的流程不一致时，去掉不可提交的数据后再提交
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="findPrcResults"></param>
        /// <returns></returns>
        private IOperationResult SelectProcessInList(string[] ids, List<FindPrcResult> findPrcResults)
        {
            IOperationResult operateResult = new OperationResult();
            // The rejected bills are written into _validateResult, so it is created first when
            // validation did not set it.
            if (this._validateResult == null)
            {
                this._validateResult = new OperationResult();
            }

            string billNo = string.Empty;
            string busiArg = ResManager.LoadKDString("工作流", "002012030032120", SubSystemType.BOS);
            string pkID = string.Empty;
            Dictionary<string, string> dictionary = this.GetBillNo(ids);//获取批量操作所有界面行的编码信息

            #region 从列表选中的数据中去掉不可提交的数据或者是需要选择流程的数据
            //1.存在不同匹配结果的情况：去除未匹配到流程的数据后再提交
            if (findPrcResults.GroupBy(t => t.Result).Count() > 1)
            {
                //Ok 可以提交
                var nDomains = findPrcResults.Where(p => p.Result != TemplateResultType.Normal);
                if (!nDomains.IsEmpty())
                {
                    foreach (FindPrcResult prcResult in nDomains)
                    {
                        pkID = ObjectUtils.Object2String(prcResult.KeyValue);
                        this._verifyProcErrorIdList.Add(pkID);//不符合条件的单据,业务错误
                        billNo = string.Format(ResManager.LoadKDString("单据：{0}未匹配到流程", "002012030032121", SubSystemType.BOS), dictionary.ContainsKey(pkID) ? dictionary[pkID] : "");
                        this._validateResult.OperateResult.Add(new OperateResult { Name = busiArg, Message = billNo, PKValue = pkID, SuccessStatus = false, MessageType = MessageType.Normal });//变更的记录信息
                    }

                    findPrcResults = findPrcResults.Except(nDomains).ToList();
                }
            }
            //2.去除未匹配到流程或匹配到多个流程的数据
            if (!findPrcResults.IsEmpty())
            {
                // Step two: bills with no process or with several processes are rejected, each
                // with its own message. Example: A (Normal, one process), B (NoMatch) and C
                // (Normal, two processes) leave only A.
                var nDomains = findPrcResults.Where(p => p.ProcessIdList.Count > 1 || p.ProcessIdList.IsEmpty());
                if (!nDomains.IsEmpty())
                {
                    foreach (FindPrcResult prcResult in nDomains)
                    {
                        pkID = ObjectUtils.Object2String(prcResult.KeyValue);
                        this._verifyProcErrorIdList.Add(pkID);//不符合条件的单据,业务错误
                        billNo = prcResult.ProcessIdList.IsEmpty() ?
                            string.Format(ResManager.LoadKDString("单据：{0}未匹配到流程", "002012030032121", SubSystemType.BOS), dictionary.ContainsKey(pkID) ? dictionary[pkID] : "")
                            : string.Format(ResManager.LoadKDString("单据：{0}匹配到多个流程，请在单据中发起流程", "002012030032122", SubSystemType.BOS), dictionary.ContainsKey(pkID) ? dictionary[pkID] : "");
                        this._validateResult.OperateResult.Add(new OperateResult { Name = busiArg, Message = billNo, PKValue = pkID, SuccessStatus = false, MessageType = MessageType.Normal });//变更的记录信息
                    }

                    findPrcResults = findPrcResults.Except(nDomains).ToList();
                }
            }

            // When nothing can be submitted, the rejections are shown through the base display and
            // null stops the submit.
            if (findPrcResults.IsEmpty())
            {
                base.ShowOperationResult(this._validateResult);
                return null;
            }

            #endregion

            #region 选中数据中流程一致的情况--由第一个不为空的值取流程
            // The remaining bills share one usable process, so the first non-empty list sets the
            // version, and ListSubmit later uses the remaining results.
            FindPrcResult findPrc = findPrcResults.FirstOrDefault(t => t.ProcessIdList.Count > 0);
            if (findPrc != null)
            {
                operateResult.IsSuccess = true;
                this._subParamInfo.SelectedProcessVer = findPrc.ProcessIdList[0];
                //操作选择处理者时使用使用
                this._subParamInfo.SelectedPrcList = findPrcResults;
            }
            return operateResult;
            #endregion
        }

        /// <summary>
        /// 提交意见
        /// </summary>
        /// <param name="fullResult"></param>
        /// <returns></returns>
        private IOperationResult SubmitOpinion(IOperationResult fullResult)
        {
            IOperationResult result = new OperationResult();
            // Marked as done first, so the opinion prompt appears at most once per instance.
            this._subParamInfo.HadSubmitOpinion = true;

            // The dialog opens only when the template allows an opinion. The text is written to
            // the option, with the old value removed before the new one is set, before the
            // operation resumes.
            if (this._subParamInfo.SelectedTemplate != null && this._subParamInfo.SelectedTemplate.AllowSubmitOpinion)
            {
                SubmitHelper.ShowSubmitOpinionForm(this.View, opinionResult =>
                {
                    if (opinionResult.ReturnData != null)
                    {
                        this._subParamInfo.SubmitOpinion = System.Convert.ToString(opinionResult.ReturnData);

                        this.Option.RemoveVariable(WFBillConst.KEY_SubmitOpinion);
                        this.Option.SetVariableValue(WFBillConst.KEY_SubmitOpinion, this._subParamInfo.SubmitOpinion);

                        //继续操作
                        this.Operation(fullResult);
                    }
                });

                //return null，则在Operate中接取后，止提交
                return null;
            }
            else
            {
                result.IsSuccess = true;
            }

            return result;
        }

        /// <summary>
        /// 根据基类创建需要传递的工作流参数
        /// </summary>
        /// <param name="templateModel"></param>
        /// <param name="postId"></param>
        /// <returns></returns>
        private TemplateParameter CreateTemplateParameter(WorkFlowTemplateModel templateModel, int? postId)
        {
            // Combines the template, the bill's business info, the originator post, the optional
            // status-convert key and the document status field key for the process lookup.
            TemplateParameter templateParameter = new TemplateParameter
            {
                TemplateModel = templateModel,
                BillBusinessInfo = this.View.BillBusinessInfo,
                OriginatorPost = postId
            };

            StatusConvertItem param = this.FormOperation.Parmeter as StatusConvertItem;
            if (param != null)
            {
                templateParameter.ConvertStatusKey = param.ConvertStatusKey;
            }

            templateParameter.DocumentStatusKey = this.View.BillBusinessInfo.GetForm().DocumentStatusFieldKey;

            return templateParameter;
        }

        #endregion

        #region 提交后界面操作

        /// <summary>
        /// 修改表单窗体标题为查看状态
        /// </summary>
        protected void SetFormTitle()
        {
            LocaleValue caption = this.View.LayoutInfo.GetFormAppearance().Caption;
            LocaleValue title = new LocaleValue();
            LocaleValue viewText = new LocaleValue(ResManager.LoadKDString("查看", "002012030003421", SubSystemType.BOS), this.View.Context.UserLocale.LCID);
            // The new title is the form caption followed by " - " and the localized view text.
            title.Merger(caption, "", true);
            title.Merger(viewText, " - ", true);
            this.View.SetFormTitle(title);
        }

        /// <summary>
        /// 提交成功后的处理--若为提交并审核操作则执行审核操作
        /// </summary>
        /// <param name="bListView"></param>
        private void AfterSubmit(bool bListView)
        {
            //流程任务处理时不执行后续操作
            if (_subParamInfo != null && _subParamInfo.SubmitWorkFlow)
            {
                return;
            }
            var submitStatusKey = bListView ? "FListSubmitAndAudit" : "FSubmitAndAudit";

            bool submitFlag = false;
            // A custom open parameter takes priority over ParameterData for the submit-and-audit
            // flag.
            var customParams = this.View.OpenParameter.GetCustomParameter(submitStatusKey);
            if (customParams != null)
            {
                submitFlag = Convert.ToBoolean(customParams);
            }
            else if (this.View.Model.ParameterData != null)
            {
                submitFlag = Convert.ToBoolean(this.View.Model.ParameterData[submitStatusKey]);
            }

            if (submitFlag)//若为提交并审核，则默认再次触发审核操作
            {
                // For a list, network control is committed before Audit is invoked.
                if (bListView)
                {
                    this.CommitNetworkCtrl(this.StartedNetworkCtrlResults);
                }
                this.View.InvokeFormOperation(FormOperationEnum.Audit);
            }
        }

        #endregion
    }
}
