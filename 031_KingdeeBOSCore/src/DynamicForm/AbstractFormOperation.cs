/*
 * Base class for server-side form operations, driven from a dynamic form view (a list or a bill).
 * Initialize binds the view and creates a fresh OperateOption, and Execute then runs the sequence:
 * the view plugins' before-event (which may cancel or replace the ids), storing the selected rows
 * and sub-system id in the option, the overridable ExecuteOperation, the plugins' after-event and
 * an optional workflow callback. Selected rows and ids are worked out lazily from the kind of view
 * and cached in fields, so they reflect the view at first access. Helpers cover permission checks,
 * result messages, business logging and batch sizing for large operations.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using System.Resources;
using Kingdee.BOS.Util;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.Log;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.BusinessEntity.BillGlobalParam;
using Kingdee.BOS.Log;

namespace Kingdee.BOS.Core.DynamicForm
{
    /// <summary>
    /// 动态表单服务端的操作类基类
    /// </summary>
    public abstract class AbstractFormOperation : IFormOperation
    {
        /// <summary>
        /// 参与操作的单据行ID
        /// </summary>
        protected object[] PassIds;

        /// <summary>
        /// 将要进行操作的 单据体交互ID
        /// </summary>
        protected object[] InteractiveIds;
        /// <summary>
        /// 当前正在处理的单据行ID，保证ID赋值一致性，统一到Option中
        /// </summary>
        [Obsolete("请不要在使用本属性，尽量改用SelectedRows来替代本属性！")]
        protected object[] selectedIds;

        /// <summary>
        /// Cached entry primary keys filled by PKEntryIDs on first successful read.
        /// </summary>
        [Obsolete("请不要在使用本属性，尽量改用SelectedRows来替代本属性！")]
        protected object[] pkEntryIds;

        /// <summary>
        /// 当前正在处理的单据行
        /// </summary>
        private ListSelectedRowCollection _selectedRows;

        /// <summary>
        /// 获取一个与本类型等效的FormOperation对象新实例。
        /// BillOperation AS IFormOperation
        /// </summary>
        /// <returns></returns>
        public abstract IFormOperation GetNewInstance();

        /// <summary>
        /// Set only by Initialize; every member that touches the view assumes Initialize has run
        /// first.
        /// </summary>
        public virtual IDynamicFormView View
        {
            get; private set;
        }

        /// <summary>
        /// Replaced by a new OperateOption on each Initialize, so values set in an earlier run do
        /// not carry over.
        /// </summary>
        public OperateOption Option { get; private set; }

        /// <summary>
        /// True when the option carries at least one redo id; null and an empty array both count as
        /// not a redo.
        /// </summary>
        protected Boolean IsRedo
        {
            get
            {
                string[] redoIds = OperateOptionUtils.GetRedoIds(Option);
                if (redoIds != null && redoIds.Length > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
        }
        /// <summary>
        /// Must be called before Execute, since Execute, SelectedRows and the log helpers all read
        /// View and Option.
        /// </summary>
        public void Initialize(IDynamicFormView view)
        {
            this.View = view;
            this.Option = OperateOption.Create();
        }

        /// <summary>
        /// Adjusts how a child form will open, based on the current view's parent; with no parent
        /// view the parameter is left untouched.
        /// </summary>
        protected void SetFormOpenStyle(DynamicFormShowParameter param)
        {
            // A null parameter is ignored rather than raising an error.
            if (param == null)
            {
                return;
            }
            if (this.View.ParentFormView != null)
            {
                // A console parent always gets a new main tab, whatever the custom open style
                // says.
                bool flag = ViewUtils.IsParentViewConsole(this.View);
                if (flag)
                {
                    param.OpenStyle.ShowType = ShowType.MainNewTabPage;
                }
                else
                {
                    // Otherwise the open style this view itself was opened with decides, so the
                    // child follows its parent's placement.
                    OpenStyle openStyle = this.View.OpenParameter.GetCustomParameter("openstyle") as OpenStyle;
                    if (openStyle != null)
                    {
                        // Forces a main tab when the parent used one or targeted FMAINTAB,
                        // compared case-insensitively; the target key is copied either way.
                        if (openStyle.ShowType == ShowType.MainNewTabPage || (!string.IsNullOrEmpty(openStyle.TagetKey) && openStyle.TagetKey.ToUpperInvariant() == "FMAINTAB"))
                        {
                            param.OpenStyle.ShowType = ShowType.MainNewTabPage;
                        }
                        param.OpenStyle.TagetKey = openStyle.TagetKey;
                    }
                    else
                    {
                        // With no stored open style the child falls back to the default show type.
                        param.OpenStyle.ShowType = ShowType.Default;
                    }
                }
            }
        }
        /// <summary>
        /// Resolves the primary keys to operate on and caches them in selectedIds, so later changes
        /// in the view are not seen after the first non-null result.
        /// </summary>
        [Obsolete("请不要在使用本属性，尽量改用SelectedRows来替代本属性！")]
        protected virtual object[] SelectedIDs
        {
            get
            {
                if (selectedIds != null)
                {
                    return selectedIds;
                }
                // For a list view, the ListOpenPK custom parameter decides between the rows the
                // list can act on and the single linked row.
                if (View is IListView)
                {
                    object obj = View.OpenParameter.GetCustomParameter("ListOpenPK");
                    // Without ListOpenPK the keys come from CanDealWithRows; an empty collection
                    // leaves the result null.
                    if (ObjectUtils.IsNullOrEmpty(obj))
                    {
                        ListSelectedRowCollection listSelectedRowCollection = ((IListView)View).CanDealWithRows;
                        if (listSelectedRowCollection != null && listSelectedRowCollection.Count > 0)
                        {
                            selectedIds = listSelectedRowCollection.GetPrimaryKeyValues();
                            return selectedIds;
                        }
                    }
                    else
                    {
                        // With ListOpenPK but no linked row the cached value, null here, is
                        // returned.
                        if (((IListView)View).CurrentLinkRow == null)
                        {
                            return selectedIds;
                        }
                        // The linked row's key is cached and returned by the final statement.
                        selectedIds = new object[] { ((IListView)View).CurrentLinkRow.PrimaryKeyValue };
                    }
                }
                else if (View is IBillView && ((IBillView)View).Model.GetPKValue() != null)
                {
                    // A bill view yields its one model primary key, if the model has one; any
                    // other view type gives null.
                    selectedIds = new object[] { ((IBillView)View).Model.GetPKValue() };
                    return selectedIds;
                }
                return selectedIds;
            }
        }

        /// <summary>
        /// Casts View to IListView, so it is only meant for list views; true only when the first
        /// entry key of CanDealWithRows is non-empty, meaning the list is shown by entry rows.
        /// </summary>
        protected Boolean IsListByEntry()
        {
            ListSelectedRowCollection rows = ((IListView)View).CanDealWithRows;
            String[] EntryPKValues = rows.GetEntryPrimaryKeyValues();
            if (EntryPKValues != null && EntryPKValues.Length > 0)
            {
                if (ObjectUtils.IsNullOrEmpty(EntryPKValues[0].ToString()))
                    return false;
                else
                    return true;
            }
            else
                return false;

        }
        /// <summary>
        /// Entry-level keys of the rows a list view can act on, cached in pkEntryIds; for non-list
        /// views or no rows it stays null.
        /// </summary>
        [Obsolete("请不要在使用本属性，尽量改用SelectedRows来替代本属性！")]
        protected virtual object[] PKEntryIDs
        {
            get
            {
                if (pkEntryIds != null)
                {
                    return pkEntryIds;
                }
                if (View is IListView)
                {
                    ListSelectedRowCollection listSelectedRowCollection = ((IListView)View).CanDealWithRows;
                    if (listSelectedRowCollection != null && listSelectedRowCollection.Count > 0)
                    {
                        pkEntryIds = listSelectedRowCollection.GetEntryPrimaryKeyValues();
                        return pkEntryIds;
                    }
                }
                return pkEntryIds;
            }
        }

        /// <summary>
        /// 获取选中行信息
        /// </summary>
        protected virtual ListSelectedRowCollection SelectedRows
        {
            // Built once and cached in _selectedRows; later reads return the same collection.
            get
            {
                if (_selectedRows == null)
                {
                    if (View is IListView)
                    {
                        _selectedRows = new ListSelectedRowCollection();
                        // In a list view, ListOpenPK switches from all actionable rows to just the
                        // current selected row info, used when a linked row exists.
                        object openParam = View.OpenParameter.GetCustomParameter("ListOpenPK");
                        if (ObjectUtils.IsNullOrEmpty(openParam))
                        {
                            _selectedRows = ((IListView)View).CanDealWithRows;
                        }
                        else
                        {
                            // With ListOpenPK and no linked row an empty collection is cached and
                            // returned.
                            if (((IListView)View).CurrentLinkRow == null) { return _selectedRows; }
                            _selectedRows = new ListSelectedRowCollection() { ((IListView)View).CurrentSelectedRowInfo };
                        }
                    }
                    else if (View is IBillView)   //单据模式下
                    {
                        _selectedRows = new ListSelectedRowCollection();
                        // In a bill view each row carries the bill's primary key as a string,
                        // paired with entry details when an entry grid is targeted.
                        string pk = Convert.ToString((View as IBillView).Model.GetPKValue());
                        // EntityKey selects which entry grid's selection to use; it has effect
                        // only when it names an EntryEntity.
                        if (!string.IsNullOrEmpty(EntityKey))
                        {
                            Entity entity = View.BusinessInfo.GetEntity(EntityKey);
                            if (entity != null && entity is EntryEntity)
                            {
                                // One row is added per selected grid row, holding the bill key,
                                // that row's entry key, its index and the form id.
                                int[] entryRows = View.GetControl<EntryGrid>(EntityKey).GetSelectedRows();
                                foreach (var entryRow in entryRows)
                                {
                                    var entryPk = Convert.ToString((View as IBillView).Model.GetEntryPKValue(entity.Key, entryRow));
                                    ListSelectedRow row = new ListSelectedRow(pk, entryPk, entryRow, View.BusinessInfo.GetForm().Id);
                                    _selectedRows.Add(row);
                                }
                            }
                        }

                        // If nothing was selected, or no entry grid applied, a single bill-level
                        // row with a null entry key and index 0 is added, so bill views never give
                        // an empty collection.
                        if (_selectedRows.Count <= 0)
                        {
                            _selectedRows.Add(new ListSelectedRow(pk, null, 0, View.BusinessInfo.GetForm().Id));
                        }
                    }
                }
                // Views that are neither lists nor bills leave this null.
                return _selectedRows;
            }
        }

        /// <summary>
        /// Invokes the workflow callback with this operation and the outcome; a null callback is
        /// skipped.
        /// </summary>
        protected void CallbackWf(CallBackWfAfterOperation callbackwf, bool isSuccess)
        {
            if (callbackwf != null)
                callbackwf(new CallBackWfAfterOperationEventArgs(this.FormOperation.Operation, isSuccess));
        }

        /// <summary>
        /// Runs the whole operation and returns whether it succeeded end to end, including the
        /// after-event result.
        /// </summary>
        public virtual bool Execute(InvokeFormOperation4WfParam param, CallBackWfAfterOperation callbackwf)
        {
            try
            {
                // Reset on each run so a flag set by a previous execution does not leak into this
                // one.
                _bUseMultiThread = false;
                DynamicFormViewPlugInProxy pluginProxy = View.GetService<DynamicFormViewPlugInProxy>();
                // The event starts from SelectedIDs and a fresh result object from
                // CreateOperationResult, so subclasses can shape both.
                BeforeDoOperationEventArgs beforeOperationEvent = new BeforeDoOperationEventArgs(this, SelectedIDs, this.CreateOperationResult(), Option);
                if (pluginProxy != null)
                {
                    //触发前端插件事件
                    pluginProxy.FireBeforeDoOperation(beforeOperationEvent);
                }
                //将有可能被前端插件修改过的值赋给选中行属性
                selectedIds = beforeOperationEvent.Ids;

                // A cancelled before-event skips the operation entirely and reports failure to the
                // workflow callback.
                if (!beforeOperationEvent.Cancel)
                {
                    // The rows and sub-system id are written into the option before
                    // ExecuteOperation so the operation and anything it calls downstream can read
                    // them.
                    OperationResultExt.SetBillOperationSelectedRows(this.Option, this.SelectedRows);
                    //为了更好支持多子系统场景的应用，需要将当前动态表单的子系统编号传入到下游
                    this.Option.SetVariableValue("BOS_Operation_OpenParameter_SubSystemId", this.View.OpenParameter.SubSystemId);

                    // The after-event fires only on success; a plugin can still turn success into
                    // failure through ExecuteResult, e.g. true && false gives false.
                    bool isSuccess = ExecuteOperation();
                    //只有操作放回执行成功的时候才会激发操作插件！otherwise,操作执行失败会因提前终止产生后需的操作插件事件出发Exception
                    if (isSuccess)
                    {
                        AfterDoOperationEventArgs afterDoOperationEvent = new AfterDoOperationEventArgs(this.FormOperation);
                        if (pluginProxy != null)
                        {
                            //触发前端插件事件
                            pluginProxy.FireAfterDoOperation(afterDoOperationEvent);
                        }
                        isSuccess = isSuccess && afterDoOperationEvent.ExecuteResult;
                    }

                    // The workflow callback receives the final combined outcome.
                    CallbackWf(callbackwf, isSuccess);

                    return isSuccess;
                }
                else
                {
                    CallbackWf(callbackwf, false);
                    return false;
                }
            }
            catch (ValidationException ex)
            {
                // Validation failures are shown to the user and reported as false; any other
                // exception type propagates to the caller.
                ShowOperateValidationResult(ex);
                return false;
            }
        }

        public virtual bool Execute()
        {
            // Plain execution with no workflow parameter or callback.
            return this.Execute(null, null);
        }

        public void ReturnOperationResult(IOperationResult result)
        {
            // Hands a result back to the caller by storing it in the option under a fixed key.
            this.Option.SetVariableValue("_DynamicFormOperationResult_", result);
        }

        /// <summary>
        /// Shows a success message per returned object; null or empty input shows nothing.
        /// </summary>
        public void ShowExecuteOperationResult(DynamicObject[] objs)
        {
            if (objs == null || objs.Count() == 0)
            {
                return;
            }
            OperateResultCollection results = new OperateResultCollection();
            foreach (var r in objs)
            {
                OperateResult rs = new OperateResult();
                rs.Name = (string)this.FormOperation.OperationName;
                rs.SuccessStatus = true;

                string strResult = "";
                string billNo = string.Empty;

                // The bill number is used only when the form has a number field, the object has
                // that property and its value is neither null nor DBNull.
                var numberField = View.BillBusinessInfo.GetBillNoField();
                if (numberField != null)
                {
                    if (r.DynamicObjectType.Properties.ContainsKey(numberField.PropertyName))
                    {
                        if (r[numberField.PropertyName] != null && !(r[numberField.PropertyName] is System.DBNull))
                        {
                            billNo = r[numberField.PropertyName].ToString();
                        }
                    }
                }

                // With a bill number the message names it and the result is labelled with it;
                // otherwise the message names only the operation.
                if (billNo.Length > 0)
                {
                    strResult = string.Format(ResManager.LoadKDString("数据[{0}]{1}成功", "002022030011896", SubSystemType.SYSTEM), billNo, this.FormOperation.OperationName);
                    rs.Name = billNo;
                }
                else
                {
                    strResult = string.Format(ResManager.LoadKDString("数据{0}成功", "002022030011899", SubSystemType.SYSTEM), this.FormOperation.OperationName);
                }

                rs.Message = strResult;
                results.Add(rs);
            }



            // Several objects are shown in the batch result dialog, while exactly one is shown as
            // a plain notice.
            if (results.Count > 1)
            {
                this.View.ShowOperateResult(results, "BOS_BatchTips");
            }
            else
            {
                this.View.ShowMessage(results[0].Message, MessageBoxType.Notice);
            }
        }

        /// <summary>
        /// Overridable hook; the base delegates to the shared display of validation errors for this
        /// view.
        /// </summary>
        protected virtual void ShowOperateValidationResult(ValidationException err)
        {
            OperationResult.ShowOperateValidationResult(this.View, err);
        }

        /// <summary>
        /// 功能权限验证
        /// </summary>
        /// <param name="pk">验证主键</param>
        /// <param name="bShowMessage">是否需要显示消息提示</param>
        /// <param name="strPermissionItemId">功能项权限ID</param>
        /// <param name="bUseFilterScope">权限过滤范围，默认全部考虑</param>
        /// <returns></returns>
        public bool FuncPermissionAuth(string pk = "", bool bShowMessage = true, string strPermissionItemId = "", bool bUseFilterScope = true)
        {
            // 获取权限控制点
            string strControlPointId = string.IsNullOrEmpty(strPermissionItemId) ? this.FormOperation.PermissionItemId : strPermissionItemId;
            // The control point is the explicit item id if given, else the operation's own
            // permission item; when neither is set the check passes.
            if (StringUtils.IsEmpty(strControlPointId))
            {// 未设置权限控制点就当做有权限
                return true;
            }

            // 校验功能权限
            List<PermissionAuthResult> authResult = View.Model.FuncPermissionAuth(new string[] { pk }, strControlPointId, (string)this.FormOperation.OperationName, bUseFilterScope);
            // Checks a single key; only results whose id matches it, ignoring case, count.
            IEnumerable<PermissionAuthResult> currFuncAuth = authResult.Where(p => StringUtils.EqualsIgnoreCase(p.Id, pk));
            // Fails only when a matching result exists and the first one did not pass; no matching
            // result means permission is granted.
            if (currFuncAuth.Count() > 0 && !currFuncAuth.FirstOrDefault().Passed)
            {// 没有功能权限
                // The message is shown only on request, so callers checking many keys can stay
                // silent.
                if (bShowMessage)
                {// 提示报错
                    View.ShowMessage(currFuncAuth.FirstOrDefault().Message, MessageBoxType.Notice);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 具体的操作执行
        /// </summary>
        /// <returns></returns>
        protected virtual bool ExecuteOperation()
        {
            // Override point for the actual work; the base does nothing and reports success.
            return true;
        }

        /// <summary>
        /// 当前操作业务对象可执行的操作提示
        /// </summary>
        /// <returns></returns>
        protected virtual IOperationResult CreateOperationResult()
        {
            // Default result handed to the before-event; subclasses may return a more specific
            // result.
            return new OperationResult();
        }

        private FormOperation _formOperation;

        /// <summary>
        /// Supplies the operation name, permission item and log switch that the other members read.
        /// </summary>
        public FormOperation FormOperation
        {
            get { return _formOperation; }
            set { _formOperation = value; }
        }

        /// <summary>
        /// 根据子单据体的可批量操作配置，确定脚本回调
        /// </summary>
        public string EntityKey { get; set; }

        #region Log
        /// <summary>
        /// Builds a log entry without writing it and without checking WriteOperateLog, for later
        /// use with BatchWriteLog.
        /// </summary>
        protected LogObject GetLogObject(string strDesc, string pkValue = "")
        {
            // 移动端设置业务日志描述前缀
            string prefix = "";
            string inputSource;
            // On mobile clients a non-blank MobileFormId in the option becomes a prefix on the
            // description.
            if (View.ClientType == ClientType.MOBILE && Option.TryGetVariableValue("MobileFormId", out inputSource)
                && !string.IsNullOrWhiteSpace(inputSource))
            {
                prefix = string.Format(ResManager.LoadKDString("移动单据（{0}）:", "002022000011131", SubSystemType.SYSTEM), inputSource);
            }
            // The object type is the bill's form id and the sub-system comes from the view's open
            // parameter, as in WriteLog.
            var logObject = new LogObject
            {
                pkValue = pkValue,
                Description = prefix + strDesc,
                OperateName = (string)FormOperation.OperationName,
                ObjectTypeId = View.Model.BillBusinessInfo.GetForm().Id,
                SubSystemId = View.OpenParameter.SubSystemId,
                Environment = OperatingEnvironment.BizOperate
            };
            return logObject;
        }

        /// <summary>
        /// Writes many prepared entries in one call; null or empty lists are ignored.
        /// </summary>
        public void BatchWriteLog(List<LogObject> listLogObjects)
        {
            if (ObjectUtils.IsNullOrEmpty(listLogObjects) || listLogObjects.Count == 0)
            {
                return;
            }
            this.View.Model.BatchWriteLog(listLogObjects);
        }
        /// <summary>
        /// 操作记录日志
        /// </summary>
        /// <param name="strDescription"></param>
        /// <param name="pkValue"></param>
        public void WriteLog(string strDescription, string pkValue = "")
        {
            // Logging is skipped entirely when the operation is configured not to write operation
            // logs.
            if (!this.FormOperation.WriteOperateLog)
            {
                return;
            }

            // 移动端设置业务日志描述前缀
            string prefix = "";
            string inputSource;
            if (View.ClientType == ClientType.MOBILE && Option.TryGetVariableValue("MobileFormId", out inputSource)
                && !string.IsNullOrWhiteSpace(inputSource))
            {
                prefix = string.Format(ResManager.LoadKDString("移动单据（{0}）:", "002022000011131", SubSystemType.SYSTEM), inputSource);
            }

            // Writes one entry immediately, with the same fields and mobile prefix as
            // GetLogObject.
            View.Model.WriteLog(new LogObject
            {
                pkValue = pkValue,
                Description = prefix + strDescription,
                OperateName = (string)FormOperation.OperationName,
                ObjectTypeId = View.Model.BillBusinessInfo.GetForm().Id,
                SubSystemId = View.OpenParameter.SubSystemId,
                Environment = OperatingEnvironment.BizOperate
            });
        }
        #endregion

        #region 支持千万操作
        /// <summary>
        /// Reset to false at the start of each Execute.
        /// </summary>
        protected bool _bUseMultiThread { get; set; }
        /// <summary>
        /// 获取单据批量操作阈值
        /// </summary>
        /// <returns></returns>
        protected int GetBatControlTimes()
        {
            // Casts the model to IListModel, so it is meant for list views; falls back to a batch
            // size of 20 when no usable global setting exists.
            BillGlobalParameter billGlobalParameter = ((IListModel)View.Model).GlobalParameter;
            if (billGlobalParameter == null || ObjectUtils.IsNullOrEmptyOrWhiteSpace(billGlobalParameter.BatControlTimes))
            {
                return 20;
            }
            else
            {
                return billGlobalParameter.BatControlTimes;
            }
        }
        /// <summary>
        /// 获取循环次数
        /// </summary>
        /// <param name="ids"></param>
        /// <param name="iBat"></param>
        /// <returns></returns>
        protected int GetLoopTimes(object[] ids, out int iBat)
        {
            // Returns the number of batches needed for the ids, and the batch size through iBat.
            iBat = GetBatControlTimes();
            int iTotal = ids.Count();
            int i = 1;
            // Up to one full batch, including no ids, needs a single pass.
            if (iTotal > iBat)
            {
                // Rounds up: 45 ids with a batch size of 20 give 45 / 20 = 2, remainder 5, so 3
                // passes.
                i = iTotal / iBat;
                if ((iTotal % iBat) > 0)
                {
                    i++;
                }
            }
            return i;
        }
        /// <summary>
        /// 获取进度值
        /// </summary>
        /// <param name="i"></param>
        /// <param name="total"></param>
        /// <returns></returns>
        protected int GetProcessValue(int i, int total)
        {
            // Integer percentage of progress capped below 100, e.g. i = 3, total = 4 gives 75,
            // while i = 4, total = 4 gives 100 and so returns 99.
            if (100 * i / total < 100)
            {
                return 100 * i / total;
            }
            else
            {
                return 99;
            }
        }
        #endregion
    }
}
