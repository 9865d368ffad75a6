/*
 * Deletes bills either from a list toolbar or from an open bill form. ExecuteOperation sends list
 * views to DoListDelete and other views to ExecuteBillOperation. DoListDelete runs the passed IDs
 * through DoBatOperate with BatDelete, and moves to a background worker with a progress form when
 * there are enough IDs and the list has an FProgressBar control. ExecuteBillOperation deletes the
 * loaded bill, then closes, shows the next bill or starts a new one, depending on the operation
 * parameter. DoAuthPermission shares state with the list path: it narrows PassIds by the
 * same-creator rule from DoAuthIsSameDeleterMaker and keeps the rejected rows in errResult, which
 * DoListDelete merges into the final result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 删除单据操作
    /// </summary>
    public class Delete : AbstractDynamicFormOperationExt
    {
        public override Kingdee.BOS.Core.DynamicForm.IFormOperation GetNewInstance()
        {
            return new Delete();
        }

        /// <summary>
        /// 操作启动
        /// </summary>
        protected override Kingdee.BOS.Core.DynamicForm.IOperationResult ExecuteOperation()
        {
            // This empty result is only used on the list path, where DoListDelete passes it to
            // DoBatOperate as fullResult.
            Kingdee.BOS.Core.DynamicForm.IOperationResult operationResult = new Kingdee.BOS.Core.DynamicForm.OperationResult();
            //列表工具栏操作
            Kingdee.BOS.Core.List.IListView listView = this.View as Kingdee.BOS.Core.List.IListView;
            // A list view takes the batch path, and any other view is treated as a bill view.
            if (listView != null)
            {
                if (this.ListView.CurrentSelectedRowInfo == null)
                {
                    this.View.ShowWarnningMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", Kingdee.BOS.Resource.SubSystemType.CR));
                    return null; //已经提示了，直接返回
                }
                // PassIds is empty when DoAuthPermission removed every selected bill, so there is
                // nothing left to delete.
                if (this.PassIds == null || this.PassIds.Length <= 0)
                {
                    return null;
                }
                return DoListDelete(operationResult);
            }
            return ExecuteBillOperation();
        }

        private Kingdee.BOS.Core.DynamicForm.IOperationResult DoListDelete(Kingdee.BOS.Core.DynamicForm.IOperationResult fullResult)
        {
            Kingdee.BOS.Core.DynamicForm.IOperationResult operationResult = new Kingdee.BOS.Core.DynamicForm.OperationResult();
            //参数
            int iBat;
            // On a redo the IDs come from the operate option instead of PassIds.
            object[] doIds = this.IsRedo ? Kingdee.BOS.Util.OperateOptionUtils.GetRedoIds(this.Option) : this.PassIds;
            // loopTimes and iBat are computed from doIds and passed unchanged to DoBatOperate on
            // both paths.
            int loopTimes = GetLoopTimes(doIds, out iBat);
            // Background mode is switched on only when the ID count reaches GetBatControlTimes()
            // and the list layout both declares and renders FProgressBar; nothing here switches it
            // off.
            if (doIds.Length >= GetBatControlTimes() && this.ListView.LayoutInfo.GetAppearance("FProgressBar") != null
                && this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.ProgressBar>("FProgressBar") != null)
            {
                this._bUseMultiThread = true;
            }

            if (this._bUseMultiThread)
            {
                // The progress form opens first, with an empty close callback, so progress can be
                // shown while the queued task runs.
                Kingdee.BOS.Core.ViewUtils.ShowProcessForm(this.View,
                    (Kingdee.BOS.Core.DynamicForm.FormResult fr) => { return; },
                    true, Kingdee.BOS.Resource.ResManager.LoadKDString("正在删除数据", "002012030027634", Kingdee.BOS.Resource.SubSystemType.CR));
                // The view's context is captured and handed to the worker queue together with the
                // task.
                var ctx = this.View.Context;
                Kingdee.BOS.KDThread.MainWorker.QuequeTask(ctx, () =>
                {
                    try
                    {
                        var strIds = doIds.Select(p => p.ToString()).ToArray();
                        operationResult = this.DoBatOperate(this.BatDelete, loopTimes, iBat, strIds, fullResult);

                        // errResult holds the bills that DoAuthPermission rejected because the
                        // current user is not their creator, so merging it makes those failures
                        // appear next to the delete outcome.
                        if (operationResult != null && this.errResult != null)
                        {
                            operationResult.MergeResult(this.errResult);
                        }

                        // The list follow-up (return the result, then refresh the list) is wrapped
                        // by UseMultiThreadAfterExecuteOperation with the stored multi-thread
                        // result and callback before it is handed to AfterOperation.
                        this.AfterOperation(
                            this.UseMultiThreadAfterExecuteOperation(AfterExecuteListOperation(operationResult),
                                                    this._resultMultiThread,
                                                    this._callbackwfUseMultiThread)
                        );
                    }
                    catch (System.Exception ex)
                    {
                        // An OutOfMemoryException, thrown directly or wrapped one level deep, only
                        // shows a message asking the user to narrow the filter and delete in
                        // smaller batches; every other exception is shown and logged.
                        if (ex is System.OutOfMemoryException || ex.InnerException is System.OutOfMemoryException)
                        {
                            this.View.ShowMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("内存不足，请改变过滤条件，分批删除数据。", "002012030027635", Kingdee.BOS.Resource.SubSystemType.CR));
                        }
                        else
                        {
                            this.View.ShowErrMessage(ex.Message);
                            Kingdee.BOS.Log.Logger.Error("DoListDelete", "删除数据出错。", ex);
                        }
                    }
                    finally
                    {
                        //批量更新结束
                        CommitNetworkCtrl(base.StartedNetworkCtrlResults);
                        // This runs in the finally block, so it also runs after an exception and
                        // the progress form still reaches 100.
                        this.View.Session["ProcessRateValue"] = 100;
                        this.View.SendDynamicFormAction(this.View);
                    }
                }, (Kingdee.BOS.KDThread.AsynResult ar) =>
                {
                    // The completion callback only logs failures reported by the worker;
                    // exceptions caught inside the task do not get here.
                    if (ar.Success == false && ar.Exception != null)
                    {
                        Kingdee.BOS.Log.Logger.Error("DoListDelete", "删除数据出错。", ar.Exception);
                    }
                });
            }
            else
            {
                // The synchronous path does the same batch delete and merge, but calls the list
                // follow-up directly instead of through AfterOperation.
                var strIds = doIds.Select(p => p.ToString()).ToArray();
                operationResult = this.DoBatOperate(this.BatDelete, loopTimes, iBat, strIds, fullResult);

                if (operationResult != null && this.errResult != null)
                {
                    operationResult.MergeResult(this.errResult);
                }
                AfterExecuteListOperation(operationResult);
            }
            return operationResult;
        }

        /// <summary>
        /// 分批删除列表选中的单据
        /// </summary>
        private Kingdee.BOS.Core.DynamicForm.IOperationResult BatDelete(string[] ids, Kingdee.BOS.Orm.OperateOption option, List<object> paras)
        {
            // Called by DoBatOperate for each batch; it deletes those IDs through the business
            // data service with the list's bill metadata and the option DoBatOperate supplies.
            return Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Delete(
                this.View.Context, ((Kingdee.BOS.Core.List.IListView)this.View).BillBusinessInfo,
                ids, option);
        }

        /// <summary>
        /// It returns the result it was given so the background path can nest it inside
        /// UseMultiThreadAfterExecuteOperation.
        /// </summary>
        private Kingdee.BOS.Core.DynamicForm.IOperationResult AfterExecuteListOperation(Kingdee.BOS.Core.DynamicForm.IOperationResult fullResult)
        {
            AfterExecuteListOperationExt(fullResult);
            return fullResult;
        }


        private void AfterExecuteListOperationExt(Kingdee.BOS.Core.DynamicForm.IOperationResult fullResult)
        {
            // The result goes back to the view first, and the list refresh waits until
            // DoInteraction calls its callback.
            this.ReturnOperationResult(fullResult);

            this.DoInteraction(fullResult, (Kingdee.BOS.Core.Interaction.IInteractionResult o) =>
            {
                // No refresh happens when the parameter forbids refreshing after operations or
                // IsRefreshList rejects the result; ClearSelectRows is set just before Refresh so
                // the reloaded list drops its selection.
                if (!Kingdee.BOS.Core.Util.ParameterUtils.GetForbidOpRefleshData(this.ListView) &&
                    this.IsRefreshList(fullResult))
                {
                    ListView.Session["ClearSelectRows"] = "1"; //清除选中行
                    ListView.Refresh();
                }
            });
        }
        /// <summary>
        /// 调用BusinessDataServiceHelper接口进行单据的删除。
        /// 删除成功后刷新列表。
        /// </summary>
        protected override Kingdee.BOS.Core.DynamicForm.IOperationResult ExecuteSingleOperation(object Id)
        {
            // One ID is deleted with warnings ignored. On a list the list is refreshed directly
            // and the selection is not cleared; on a bill the same option goes to
            // ExecuteBillOperation.
            Kingdee.BOS.Core.DynamicForm.IOperationResult operationResult;

            //忽略警告提示
            Kingdee.BOS.Orm.OperateOption option = Kingdee.BOS.Orm.OperateOption.Create();
            Kingdee.BOS.Util.OperateOptionUtils.SetIgnoreWarning(option, true);

            if (this.View is Kingdee.BOS.Core.List.IListView)
            {
                operationResult = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Delete(
                    this.View.Context, ((Kingdee.BOS.Core.List.IListView)this.View).BillBusinessInfo,
                    new object[] { Id }, option);
                if (!Kingdee.BOS.Core.Util.ParameterUtils.GetForbidOpRefleshData(this.ListView) && this.IsRefreshList(operationResult))
                {
                    this.ListView.Refresh();
                }
            }
            else
            {
                operationResult = this.ExecuteBillOperation(option);
            }

            return operationResult;
        }

        /// <summary>
        /// 执行单据删除操作
        /// </summary>
        /// <returns></returns>
        private Kingdee.BOS.Core.DynamicForm.IOperationResult ExecuteBillOperation(Kingdee.BOS.Orm.OperateOption option = null)
        {
            //实际执行删除操作
            Kingdee.BOS.Core.DynamicForm.IOperationResult result = this.BillView.Model.Delete(option);
            // A null result counts as success and goes on to the navigation steps.
            if (result != null && !result.IsSuccess)
            {
                return result;  // 失败则直接返回
            }

            //删除成功，获取删除后单据需跳转到的单据
            Kingdee.BOS.Core.Bill.IDList idList = this.BillView.IdList;
            // After Remove, idList.CurrentId is what case "N" loads; if its id is empty, a new
            // bill is started instead.
            idList.Remove();
            //更新网控资源占用的单据ID
            this.BillView.CommitNetworkCtrl();

            //获取删除后的动作
            string afterDeleteAction = string.Empty;
            // With no operation parameter, afterDeleteAction stays empty and the default branch
            // starts a new bill.
            if (this.FormOperation.Parmeter != null)
            {
                afterDeleteAction = this.FormOperation.Parmeter.ExpressValue;
            }
            switch (afterDeleteAction)
            {
                // 仅删除，关闭单据
                case "E":
                    // DataChanged is cleared before Close so the deleted bill is not treated as
                    // having unsaved changes while it closes.
                    this.View.Model.DataChanged = false;
                    this.BillView.Close();
                    break;

                // 转到下一张
                case "N":
                    if (!string.IsNullOrEmpty(idList.CurrentId.id))
                    {
                        ((Kingdee.BOS.Core.Bill.BillOpenParameter)this.View.OpenParameter).PkValue = idList.CurrentId.id;
                        // PkValue in the open parameter is set to the ID being loaded so it
                        // matches the bill now shown. The network control resource for that bill
                        // is then taken before the view is redrawn.
                        this.BillView.Model.Load(idList.CurrentId.id);
                        this.BillView.StartNetworkCtrl(); //获取网控资源
                        this.BillView.UpdateView();
                        break;
                    }
                    else
                    {
                        //如果单据跳转到下一张，但是下一张Id为空，则使用新增单据操作
                        AddNew();
                        break;
                    }
                // 新增，调用新增单据操作
                default:
                    AddNew();
                    break;
            }
            return result;
        }

        /// <summary>
        /// 进行新增单据操作
        /// </summary>
        private void AddNew()
        {
            this.View.InvokeFormOperation(Kingdee.BOS.Core.DynamicForm.FormOperationEnum.New);// 新增
        }
        /// <summary>
        /// 获取存在流程实例的单据，并添加操作错误提示
        /// </summary>
        protected virtual object[] GetNoProcInstIds(object[] ids, ref Kingdee.BOS.Core.DynamicForm.IOperationResult result)
        {
            //由于配置了M模型不变，单据不会有该错误信息，故此通过开发方式来控制
            string meta = this.View.BillBusinessInfo.GetForm().Id;
            // The workflow service returns the IDs of bills that have a process instance. Each one
            // is added to result as a failed Tips entry and left out of the returned array.
            object[] WFInstIds = Kingdee.BOS.Workflow.ServiceHelper.ProcManageServiceHelper.GetPrcInstExsitIds(this.View.Context, meta, ids)
                                    .Select(p => p.ToString()).ToArray();

            //过滤有流程实例的单据
            object[] canDoIds = ids.Where(p => !WFInstIds.Contains(p)).ToArray();

            //存在流程实例的单据显示删除失败
            foreach (var key in WFInstIds)
            {
                result.OperateResult.Add(new Kingdee.BOS.Core.DynamicForm.OperateResult
                { Message = Kingdee.BOS.Resource.ResManager.LoadKDString("单据已绑定流程实例！不能删除", "002012030003337", Kingdee.BOS.Resource.SubSystemType.CR),
                    PKValue = key, SuccessStatus = false, MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Tips });
            }

            return canDoIds;
        }

        protected override bool DoAuthPermission(Kingdee.BOS.Core.DynamicForm.IOperationResult result)
        {
            //手机端操作校验
            if (!Kingdee.BOS.Business.Bill.Utils.OperationUtils.MobileOperationValidate(View, FormOperation))
            {
                return false;
            }
            // errResult is reset on every check so failures from an earlier run are not merged
            // into this run's list result.
            this.errResult = null;
            //列表工具栏操作
            if (ListView != null && ListView.CurrentSelectedRowInfo == null)
            {
                this.View.ShowWarnningMessage(Kingdee.BOS.Resource.ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", Kingdee.BOS.Resource.SubSystemType.CR));
                return false;
            }
            //如果 “异常中断”的单据为“同一创建人维护”的，则只在控制台中提供单据的“删除”功能，且单据状态更改上述时，仅提供给创建用户进行处理，其他用户不具备操作；
            //故此来实现须判断是否是由该菜单进入该Form
            if (this.IsMyNetCtrlMonitorList())
            {
                //则只能删除自己创建的异常单据。
                if (this.SelectedRows != null)
                {
                    // When opened from the network control monitor in self-only mode, PassIds is
                    // rebuilt from every selected row, and both the base permission check and the
                    // same-creator check are skipped.
                    this.PassIds = this.SelectedRows.Select(t => t.PrimaryKeyValue).ToArray();
                }
                return true;
            }
            //基础资料/单据权限校验
            bool isAuthorized = base.DoAuthPermission(result);

            // isAuthorized from the base check is what gets returned, unless the list branch below
            // ends up with no IDs left.
            List<string> invalidIdList = this.DoAuthIsSameDeleterMaker(result);
            if (invalidIdList.Count == 0)
            {
                return isAuthorized;
            }

            // Every invalid ID gets a failed Window-type entry in result; errResult starts empty
            // here and is filled only on the list branch.
            errResult = new Kingdee.BOS.Core.DynamicForm.OperationResult();
            foreach (var id in invalidIdList)
            {
                result.OperateResult.Add(new Kingdee.BOS.Core.DynamicForm.OperateResult
                {
                    Message = Kingdee.BOS.Resource.ResManager.LoadKDString("当前用户不是创建人，不允许删除该单据。", "002012030023864", Kingdee.BOS.Resource.SubSystemType.CR),
                    PKValue = id,
                    SuccessStatus = false,
                    MessageType = Kingdee.BOS.Core.DynamicForm.MessageType.Window
                });
            }


            if (this.View is Kingdee.BOS.Core.List.IListView && PassIds != null)
            {
                // Example: PassIds {1001, 1002} with invalidIdList {"1002"} leaves PassIds {1001};
                // the failure for 1002 moves from result into errResult for DoListDelete to merge,
                // and result is cleared. If both IDs were invalid, false is returned with the
                // failures still in result.
                this.PassIds = PassIds.Where(o => !invalidIdList.Contains(o.ToString())).ToArray();
                if (this.PassIds.Length == 0)
                {
                    return false;
                }

                if (PassIds.Length > 0)
                {
                    errResult = new Kingdee.BOS.Core.DynamicForm.OperationResult();
                    errResult.MergeResult(result);
                    result.OperateResult.Clear();
                }
            }
            // On a bill view, or when PassIds is null, the failures stay in result and
            // isAuthorized is returned as it is.
            return isAuthorized;
        }

        /// <summary>
        /// 判断是否由我的异常操作处理进入
        /// </summary>
        /// <returns></returns>
        private bool IsMyNetCtrlMonitorList()
        {
            //由我的异常中操作单据的删除进入，则只能删除自己创建的异常单据。（参考机构维护中心，由菜单传出的参数进行区分）
            Object myselfOnly = this.View.OpenParameter.GetCustomParameter("MyselfOnly");
            // Boolean.Parse runs only after the FormId check passes, and it throws if MyselfOnly
            // is not boolean text.
            return myselfOnly != null && this.View.OpenParameter.FormId == "BOS_NetWorkCtrlMonitor"
                && Boolean.Parse(myselfOnly.ToString());
        }

        /// <summary>
        /// 判断是否当前创建人是否单据创建人
        /// </summary>
        /// 2014-08-08，如果查询的列表中不存在CreatorId，取IDlistManager的值也没有，就会导致System.NullReferenceException。
        /// 提取一个私有方法IsSameDeleterMaker，增加列表是否存在createrid和createrid不为null的判断
        /// <returns>创建人不相同的Id集合</returns>
        private List<string> DoAuthIsSameDeleterMaker(Kingdee.BOS.Core.DynamicForm.IOperationResult result)
        {
            // An empty list means nothing is blocked. It is also what comes back when there are no
            // selected rows, no form metadata, no creator field on the first entity, no global
            // parameter, or when the same-creator setting is off.
            List<string> invalidIdList = new List<string>();
            if (this.SelectedRows == null || this.SelectedRows.Count() == 0)
            {
                return invalidIdList;
            }

            if (this.View.Model.BillBusinessInfo == null ||
                this.View.Model.BillBusinessInfo.GetForm() == null)
            {
                return invalidIdList;
            }
            //创建人字段名
            var createrField = this.View.Model.BillBusinessInfo.Entrys[0].Fields
                .Where(f => f is Kingdee.BOS.Core.Metadata.FieldElement.CreaterField).FirstOrDefault()
                                                                                                    as Kingdee.BOS.Core.Metadata.FieldElement.CreaterField;
            if (createrField == null)
            {
                return invalidIdList;
            }

            //查询选中行数据
            string[] sels = this.SelectedRows.Select(t => t.PrimaryKeyValue).ToArray();

            // The keys are joined only to test for blank input; for example, one selected row with
            // a null key joins to an empty string and returns here.
            string strSelectedIds = string.Join(",", sels);
            if (string.IsNullOrWhiteSpace(strSelectedIds))
            {
                return invalidIdList;
            }

            //获取单据的参数
            Kingdee.BOS.BusinessEntity.BillGlobalParam.BillGlobalParameter globalParam = null;
            // A view that is both a bill and a list ends up with the list model's parameter,
            // because that check comes last.
            if (this.View is Kingdee.BOS.Core.Bill.IBillView)
            {
                globalParam = this.BillView.Model.GlobalParameter;
            }
            if (this.View is Kingdee.BOS.Core.List.IListView)
            {
                globalParam = this.ListView.Model.GlobalParameter;
            }
            if (globalParam == null)
            {
                return invalidIdList;
            }
            //同一创建人维护检查
            if (!globalParam.IsSameDeleterMaker)
            {
                return invalidIdList;
            }
            List<Kingdee.BOS.Core.Metadata.SelectorItemInfo> selectorItemInfos = new List<Kingdee.BOS.Core.Metadata.SelectorItemInfo>();
            // Only the primary key and the creator field are loaded, with the key first; item[0]
            // below is read as the bill key.
            selectorItemInfos.Add(new Kingdee.BOS.Core.Metadata.SelectorItemInfo(this.View.BillBusinessInfo.GetForm().PkFieldName));
            selectorItemInfos.Add(new Kingdee.BOS.Core.Metadata.SelectorItemInfo(createrField.FieldName));

            //begin构造行字符串filterstring
            //去掉了创建人的条件

            Kingdee.BOS.Core.Metadata.OQLFilter oqlFilter = new Kingdee.BOS.Core.Metadata.OQLFilter();

            //ID
            if (sels.Length > 0)
            {

                Kingdee.BOS.Core.Metadata.FormElement.EnumPkFieldType formPkType = this.View.BillBusinessInfo.GetForm().PkFieldType;
                string billIDs = string.Empty;
                // String keys are quoted with inner quotes doubled, so a'b and c give 'a''b','c'.
                // Numeric keys keep only values that parse as long, so 12, x, 34 give 12,34.
                if (formPkType == Kingdee.BOS.Core.Metadata.FormElement.EnumPkFieldType.STRING)
                {
                    billIDs = string.Format("'{0}'", string.Join("','", sels.Select(s => s == null ? s : s.Replace("'", "''"))));
                }
                else
                    billIDs = string.Format("{0}", string.Join(",", sels.Where(s => { long v; return long.TryParse(s, out v); })));

                oqlFilter.Add(new Kingdee.BOS.Core.Metadata.OQLFilterHeadEntityItem()
                {
                    FilterString = string.Format("{0} in ({1})", this.View.BillBusinessInfo.GetForm().PkFieldName, billIDs)
                });
            }

            var list = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(this.View.Context,
                                                                                                        this.View.BillBusinessInfo.GetForm().Id,
                selectorItemInfos, oqlFilter);
            foreach (var item in list)
            {
                // A null creator converts to 0, so that bill is listed as invalid unless the
                // current user ID is also 0.
                long createUserId = Convert.ToInt64(createrField.RefIDDynamicProperty.GetValue(item));
                object masterId = item[0];

                if (this.View.Context.UserId != createUserId)
                {
                    invalidIdList.Add(masterId.ToString());
                }
            }

            return invalidIdList;
        }
    }
}
