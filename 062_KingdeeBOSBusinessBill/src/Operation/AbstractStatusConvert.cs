/*
 * Changes a bill's status field, either for the rows selected in a list view or for the bill open
 * in a bill view, by building pairs of bill key and entry key and passing them to
 * BusinessDataServiceHelper.SetBillStatus. In a list view, ExecuteStatusConvert goes to
 * DoListStatusConvert, which runs batches through a BatOperate callback, either inline or on a
 * MainWorker background task behind a progress form. In a bill view it goes to
 * ExecuteBillOperation, which reloads the status-related fields after success.
 * ExecuteSingleStatusConvert handles one row and ignores warnings. Results then pass through
 * ReturnOperationResult and DoInteraction, which may refresh the list. The batch callback
 * overwrites the shared pkEntryIds field, while the bill path appends to it.
 */
using Kingdee.BOS.Core;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Bill.PlugIn;
using Kingdee.BOS.Core.Bill.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Interaction;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Metadata.StatusElement;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.JSON;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Log;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Security;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// Derived operations call ExecuteStatusConvert or ExecuteSingleStatusConvert; the parameter
    /// list they pass is forwarded to SetBillStatus together with FormOperation.Operation and the
    /// operate option.
    /// </summary>
    public abstract class AbstractStatusConvert : AbstractDynamicFormOperationExt
    {
        /// <summary>
        /// 按分录主键关系
        /// (单据主键、分录主键)
        /// </summary>
        private List<KeyValuePair<object, object>> pkEntryIds = new List<KeyValuePair<object, object>>();

        #region Protected
        /// <summary>
        /// 转换操作
        /// </summary>
        protected IOperationResult ExecuteStatusConvert(List<object> paras)
        {
            // This method can return null when nothing is selected or PassIds is empty, so callers
            // must handle a null result.
            IOperationResult result = new OperationResult();
            if (this.View is IListView)
            {
                // With no selected row, an advisory warning is shown and no status is changed.
                if (ListView.CurrentSelectedRowInfo == null)
                {
                    View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS), "", MessageBoxOptions.OK, null, MessageBoxType.Advise);
                    return null;//没有选择数据上面会提示
                }
                // An empty or null PassIds also returns null, but with no message.
                if (PassIds == null || PassIds.Length <= 0)//白名单全被剔除
                {
                    return null;
                }
                result = DoListStatusConvert(result, paras);
            }
            else
            {
                result = ExecuteBillOperation(paras, Option);
            }
            // In the shown code only DoListStatusConvert sets this flag. When it is set, the
            // errResult merge and AfterExecuteStatusConvert already run inside the background
            // task, so here they are skipped and not run twice. The result returned in that case
            // is the empty result created before the task was queued.
            if (!this._bUseMultiThread)
            {
                // errResult is merged only when both it and the result exist.
                if (result != null && errResult != null)
                {
                    result.MergeResult(errResult);
                }
                AfterExecuteStatusConvert(result);
            }
            return result;
        }

        /// <summary>
        /// Sends the result to the client first, then lets DoInteraction decide on the refresh. The
        /// same result is returned so the background path can pass it straight to
        /// UseMultiThreadAfterExecuteOperation.
        /// </summary>
        private IOperationResult AfterExecuteStatusConvert(IOperationResult result)
        {
            this.ReturnOperationResult(result);
            this.DoInteraction(result, o =>
            {
                // The list refreshes only when all three hold: the view is a list, the refresh is
                // not forbidden by the list parameter, and IsRefreshList accepts the result.
                // AddCurOperationId runs before Refresh.
                if (this.View is IListView && !ParameterUtils.GetForbidOpRefleshData(base.ListView) && base.IsRefreshList(o as IOperationResult))
                {
                    this.AddCurOperationId();
                    this.ListView.Refresh();
                }
            });
            return result;
        }

        /// <summary>
        /// 列表批量状态转
        /// </summary>
        /// <param name="fullResult">前端接收的结果</param>
        /// <param name="paras"></param>
        /// <returns></returns>
        private IOperationResult DoListStatusConvert(IOperationResult fullResult, List<object> paras)
        {
            // bat is always null at this point, so each call builds a new BatOperate; the null
            // checks below always pass.
            BatOperate bat = null;
            IOperationResult result = new OperationResult();
            // On a redo, the ids come from the redo ids stored in the option instead of PassIds.
            var doIds = this.IsRedo ? OperateOptionUtils.GetRedoIds(base.Option) : PassIds;
            var convertItem = (this.FormOperation.Parmeter as StatusConvertItem);
            var listModel = (IListModel)this.View.Model;
            // FormOperation.Parmeter must be a StatusConvertItem here; its ConvertStatusKey names
            // the status field in the list's business info.
            var statusField = (BillStatusField)listModel.BillBusinessInfo.GetField(convertItem.ConvertStatusKey);
            // When the field cannot be operated on, the empty fullResult comes back unchanged;
            // IsMayOperationEntity has already shown any message.
            if (!IsMayOperationEntity(statusField))
                return fullResult;
    
            int iBat;
            // GetLoopTimes gives the loop count and, through iBat, a batch value; DoBatOperate
            // receives both.
            int loopTimes = GetLoopTimes(doIds, out iBat);
            // Progress mode needs three things: at least GetBatControlTimes ids, an FProgressBar
            // appearance in the list layout, and the control itself. For example, if that
            // threshold were 500, then 499 ids would run inline and 500 would go to the
            // background.
            if (doIds.Length >= GetBatControlTimes() && ListView.LayoutInfo.GetAppearance("FProgressBar") != null && this.View.GetControl<ProgressBar>("FProgressBar") != null)//弹进度条
            {
                // The flag stays on the instance, and ExecuteStatusConvert reads it after this
                // method returns.
                this._bUseMultiThread = true;
            }
            if (this._bUseMultiThread)
            {
                // The progress form's callback is empty; its PageId is used later to build the
                // session key that ends the progress.
                var progressFormParameter = ViewUtils.ShowProcessForm(this.View, fr =>
                {

                }, true, ResManager.LoadKDString("正在处理数据", "002012030026870", SubSystemType.BOS));

                // The first delegate does the work under the view context; the second runs when
                // the task completes.
                MainWorker.QuequeTask(this.View.Context,
                    () =>
                    {
                        try
                        {
                            // DoBatOperate takes string ids, so each id is converted with
                            // ToString.
                            var strIds = doIds.Select(p => p.ToString()).ToArray();
                            if (bat == null)
                            {
                                bat = new BatOperate((ids, option, wfParas) =>
                            {
                                // For each batch, the string ids are mapped back to (bill key,
                                // entry key) pairs from the selected rows and stored in the field
                                // before SetBillStatus runs.
                                pkEntryIds = GetPkEntryIds(ids.Select(o => o as object).ToArray());
                                return BusinessDataServiceHelper.SetBillStatus(this.View.Context, ((IListView)this.View).BillBusinessInfo, pkEntryIds, wfParas, FormOperation.Operation, option);
                            });
                            }
                            // This assignment happens inside the task, after DoListStatusConvert
                            // has already returned its initial empty result.
                            result = DoBatOperate(bat, loopTimes, iBat, strIds, fullResult, paras);
                            if (result != null && errResult != null)
                            {
                                result.MergeResult(errResult);
                            }
                            // Post-processing goes through the base multithread handler together
                            // with _resultMultiThread and _callbackwfUseMultiThread.
                            base.UseMultiThreadAfterExecuteOperation(this.AfterExecuteStatusConvert(result), this._resultMultiThread, this._callbackwfUseMultiThread);
    
                        }
                        catch (Exception ex)
                        {
                            //内存不足
                            if (ex is OutOfMemoryException || ex.InnerException is OutOfMemoryException)
                            {
                                // Out-of-memory errors, direct or wrapped as the inner exception,
                                // get an advice message to narrow the filter and process in
                                // batches; other errors are shown and logged.
                                View.ShowMessage(ResManager.LoadKDString("内存不足，请改变过滤条件，分批处理数据。", "002012030026871", SubSystemType.BOS));
                            }
                            else
                            {
                                View.ShowErrMessage(ex.Message);
                                Logger.Error("DoListStatusConvert", "列表批量状态转换出错。", ex);
                            }
                            // Pushes the shown message to the client from the background task.
                            View.SendDynamicFormAction(View);
                        }
                        finally
                        {
                            // The finally block always commits the network control results and
                            // sets progress to 100, so progress completes even after an exception.
                            CommitNetworkCtrl(this.StartedNetworkCtrlResults);

                            //根据表单标识标识进度条结束
                            View.Session["ProcessRateValue"] = 100;
                            // The progress form is keyed by its page: for example, PageId "p1"
                            // gives the session key "p1ProcessRateValue".
                            var processRateKey = progressFormParameter.PageId + "ProcessRateValue";
                            View.Session[processRateKey] = 100;
                            View.SendDynamicFormAction(View);
                        }
                    }, ar =>
                    {
                        // Only a failed task that carries an exception is logged.
                        if (!ar.Success && ar.Exception != null)
                        {
                            Logger.Error("DoListStatusConvert", "列表批量状态转换出错。", ar.Exception);
                        }
                    });
            }
            else
            {
                // The inline path uses the same BatOperate callback, and its result is returned
                // directly.
                var strIds = doIds.Select(p => p.ToString()).ToArray();
                if (bat == null)
                {
                    bat = new BatOperate((ids, option, wfParas) =>
                     {
                         // 重构：转换为BAT操作 id1,分录行id1;id1,分录行id2; ...
                         pkEntryIds = GetPkEntryIds(ids.Select(o => o as object).ToArray());
                         return BusinessDataServiceHelper.SetBillStatus(this.View.Context, ((IListView)this.View).BillBusinessInfo, pkEntryIds, wfParas, FormOperation.Operation, option);
                     });
                }
                result = DoBatOperate(bat, loopTimes, iBat, strIds, fullResult, paras);
            }

            return result;
        }

        /// <summary>
        /// Handles one row identified by Id. It sets ignore-warning on the shared Option and writes
        /// an IsList variable into that option before the status call.
        /// </summary>
        protected IOperationResult ExecuteSingleStatusConvert(List<object> paras, object Id)
        {
            //一键操作忽略预警
            OperateOptionUtils.SetIgnoreWarning(Option, true);
            IOperationResult result = new OperationResult();
            if (this.View is IListView)
            {
                var convertItem = (this.FormOperation.Parmeter as StatusConvertItem);
                var listModel = (IListModel)this.View.Model;
                var statusField = (BillStatusField)listModel.BillBusinessInfo.GetField(convertItem.ConvertStatusKey);
                // Unlike the batch path, this returns null when the field cannot be operated on.
                if (!IsMayOperationEntity(statusField))
                    return null;

                // This local shadows the field. Every selected row whose bill key equals Id is
                // included, so a bill with two selected entries gives two pairs.
                var pkEntryIds = GetPkEntryIds(new[] { Id });
                Option.SetVariableValue("IsList", true);

                var result1 = BusinessDataServiceHelper.SetBillStatus(this.View.Context,
                    ((IListView)this.View).BillBusinessInfo,
                    pkEntryIds,
                    paras,
                    this.FormOperation.Operation,
                    Option);
                // The service result is merged into a fresh result rather than returned directly.
                result.MergeResult(result1);
            }
            else
            {
                Option.SetVariableValue("IsList", false);
                result = ExecuteBillOperation(paras, Option);
            }
            // Same post-processing as AfterExecuteStatusConvert, but without merging errResult.
            this.ReturnOperationResult(result);
            this.DoInteraction(result, o =>
            {
                if (this.View is IListView && !ParameterUtils.GetForbidOpRefleshData(base.ListView) && base.IsRefreshList(o as IOperationResult))
                {
                    this.AddCurOperationId();
                    this.ListView.Refresh();
                }
            });
            return result;
        }

        /// <summary>
        /// 判断是否可以面向分录操作
        /// </summary>
        /// <param name="statusField"></param>
        /// <returns></returns>
        private bool IsMayOperationEntity(BillStatusField statusField)
        {
            // A missing status field is rejected silently.
            if (statusField == null)
            {
                return false;
            }
            // Header-level status fields are always accepted. Sub-entry fields are always
            // rejected. Entry fields are accepted only when the list is entry-based; each
            // rejection shows a message.
            if (statusField.Entity is EntryEntity || statusField.Entity is SubEntryEntity)
            {
                if (statusField.Entity is SubEntryEntity)
                {
                    View.ShowMessage(ResManager.LoadKDString("不支持子单据体操作！", "002012030003175", SubSystemType.BOS));
                    return false;
                }
                if (!IsListByEntry())
                {
                    View.ShowMessage(ResManager.LoadKDString("请选择带分录列表！", "002012030003178", SubSystemType.BOS));
                    return false;
                }
                return true;
            }
            return true;
        }

        /// <summary>
        /// 返回参数选中行主键与分录主键
        /// 不存在则只返回主键
        /// </summary>
        /// <returns></returns>
        private List<KeyValuePair<object, object>> GetPkEntryIds(object[] passIds)
        {
            // Reads the (bill key, entry key) pairs of the rows the list can act on.
            ListSelectedRowCollection rows = this.ListView.CanDealWithRows;
            List<KeyValuePair<object, object>> pkEntryIds = rows.GetPKEntryIdValues();
            List<KeyValuePair<object, object>> newpkEntryIds = null;
            //处理白名单,由乱到有序
            if (passIds != null && passIds.Length > 0)
            {
                newpkEntryIds = new List<KeyValuePair<object, object>>();
                // The output follows the order of passIds, and matching compares bill keys as
                // strings. For passIds [B, A], every pair of B comes before those of A; an id
                // listed twice repeats its pairs.
                foreach (var passId in passIds)
                {
                    foreach (KeyValuePair<object, object> po in pkEntryIds)
                    {
                        if (string.Compare(po.Key.ToString(), passId.ToString()) == 0)
                        {
                            newpkEntryIds.Add(po);
                        }
                    }
                }
            }

            return newpkEntryIds;
        }

        /// <summary>
        /// 执行单据层的状态操作
        /// </summary>
        /// <param name="paras">参数集合</param>
        /// <param name="option">操作选项</param>
        /// <returns></returns>
        private IOperationResult ExecuteBillOperation(List<object> paras, OperateOption option)
        {
            // Unsaved changes in the bill block the conversion, with IsSuccess set to false.
            IOperationResult result = new OperationResult();
            if (DataChanged())
            {
                result.IsSuccess = false;
                View.ShowMessage(ResManager.LoadKDString("界面数据发生了改变，请先保存！", "002012030003181", SubSystemType.BOS));
                return result;
            }
            //获取状态的参数
            var op = this.FormOperation;
            var convertItem = (op.Parmeter as StatusConvertItem);
            // Without a StatusConvertItem, the fresh result is returned and no service is called.
            if (convertItem == null)
            {
                return result;
            }
            //转换对象
            var model = (IBillModel)this.View.Model;
            var statusField = (BillStatusField)model.BusinessInfo.GetField(convertItem.ConvertStatusKey);
            // A missing status field returns null; ExecuteStatusConvert only merges errResult into
            // a non-null result.
            if (statusField == null)
            {
                return null;
            }
            //面向分录处理
            if (statusField.Entity is EntryEntity || statusField.Entity is SubEntryEntity)
            {
                //获取选中的分录主键对象
                int[] iSelects = View.GetControl<EntryGrid>(convertItem.OperationObjectKey).GetSelectedRows();
                // An entry-level status requires at least one selected row in the grid named by
                // OperationObjectKey.
                if (iSelects.Length <= 0)
                {
                    View.ShowMessage(ResManager.LoadKDString("请选择所操作的分录行！", "002012030003184", SubSystemType.BOS));
                    return result;
                }
                //获取分录模型
                var entity = model.BusinessInfo.GetEntryEntity(convertItem.OperationObjectKey);
                if (entity != null)
                {
                    //获取分录对象集合
                    var entryRows = model.GetEntityDataObject(entity);
                    if (iSelects != null && iSelects.Length > 0)
                    {
                        foreach (int iCurrent in iSelects)
                        {
                            // Each selected grid index picks the entry row at that index; for
                            // example, selecting rows 0 and 2 of bill 100 adds (100, Id of row 0)
                            // and (100, Id of row 2).
                            pkEntryIds.Add(new KeyValuePair<object, object>(model.DataObject["Id"], entryRows[iCurrent]["Id"]));
                        }
                    }
                }
            }
            else
            {
                // A header-level status uses an empty string as the entry key.
                pkEntryIds.Add(new KeyValuePair<object, object>(model.DataObject["Id"], ""));
            }

            result = BusinessDataServiceHelper.SetBillStatus(this.View.Context, model.BusinessInfo, pkEntryIds, paras, this.FormOperation.Operation, option);
            if (result.IsSuccess)
            {
                // Only a saved bill, not one in ADDNEW status, is reloaded. The listed fields are
                // read from the database, the view state is reset, and the dirty flags are cleared
                // so the status change is not treated as an unsaved edit.
                if (this.BillView.OpenParameter.Status != OperationStatus.ADDNEW)
                {
                    // Copying ReLoadKeys keeps AddOperationKeyFields from adding to the
                    // operation's own list.
                    var loadKeys = this.FormOperation.ReLoadKeys == null ? new List<string>() : new List<string>(this.FormOperation.ReLoadKeys);
                    var convert = (this.FormOperation.Parmeter as StatusConvertItem);
                    AddOperationKeyFields(model, loadKeys, convert);
                    model.SynDataFromDB(loadKeys);

                    //刷新界面
                    this.BillView.UpdateViewState();
                    this.BillView.ResetState(loadKeys);

                    //取消单据变更
                    ((DataEntityBase)model.DataObject).DataEntityState.SetDirty(false);
                    model.DataChanged = false;
                }
                //服务端操作成功返回通知服务端执行该功能的界面刷新
                var dy = new JSONObject();
                dy.Put("refresh", true);
                this.View.ReturnToParentWindow(dy);
            }
            //服务端操作返回后取消单据变更
            model.DataChanged = false;
            return result;
        }

        /// <summary>
        /// 对应当前操作的后续操作，将该操作的状态操作日期，状态操作人员，转换的状态和意见数据，加入
        /// </summary>
        /// <param name="loadKeys"></param>
        public static void AddOperationKeyFields(IBillModel model, List<string> loadKeys, StatusConvertItem convertItem)
        {
            // 将转换栏位数据包含进去 
            loadKeys.Add(convertItem.ConvertStatusKey);
            // ConvertStatusKey is added without a duplicate check; IdeaKey is added only when it
            // is non-empty.
            if (!StringUtils.IsEmpty(convertItem.IdeaKey))
            {
                loadKeys.Add(convertItem.IdeaKey);
            }

            #region 状态相关列
            BillStatusField statusField = (BillStatusField)model.BusinessInfo.GetField(convertItem.ConvertStatusKey);
            if (statusField != null)
            {
                // Each status item's operation date key and operator key are added once; for
                // example, two items sharing one date key add it a single time.
                foreach (StatusItem item in statusField.StatusItems)
                {
                    if (!StringUtils.IsEmpty(item.OperationDateKey) && !loadKeys.Contains(item.OperationDateKey))
                    {
                        loadKeys.Add(item.OperationDateKey);
                    }
                    if (!StringUtils.IsEmpty(item.OperationerKey) && !loadKeys.Contains(item.OperationerKey))
                    {
                        loadKeys.Add(item.OperationerKey);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 当列表界面数据发生变化
        /// </summary>
        /// <returns></returns>
        protected bool DataChanged()
        {
            // A list view never counts as changed, while a bill view reports its model's
            // DataChanged flag.
            if (this.View is IListView)
            {
                return false;
            }
            if (this.View.Model.DataChanged)
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
