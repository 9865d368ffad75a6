/*
 * Runs an allocation for the records selected in a list view or for the record open in a bill
 * view. Execute validates the keys on the server, drops every key that has an error, and lets form
 * plug-ins adjust or cancel the run. It then checks permission, may ask for confirmation, and
 * hands over to AllocatePrompt. AllocatePrompt builds the IAllocate from GetAllocate, shows its
 * target-organization form and stores the returned organizations in destOrgIds. ExecuteOperation
 * passes them to ExecuteAllocate, which adds the earlier validation errors kept in webValidOR to
 * the result. AfterAllocate then may open a floating list of the successfully allocated records.
 */
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 抽象分配单操作类
    /// </summary>
    public abstract class AbstractAllocate : AbstractDynamicFormOperationExt
    {
        /// <summary>
        /// 分配接口
        /// </summary>
        protected IAllocate Allocateobj;

        /// <summary>
        /// 目标组织集合
        /// </summary>
        Dictionary<long, string> destOrgIds;

        /// <summary>
        /// 校验结果集
        /// </summary>
        IOperationResult webValidOR;

        /// <summary>
        /// 执行操作
        /// </summary>
        /// <returns></returns>
        protected override IOperationResult ExecuteOperation()
        {
            // destOrgIds is set only in the org-selection callback in AllocatePrompt, so it is
            // null until that form has returned data.
            return ExecuteAllocate(destOrgIds);
        }

        /// <summary>
        /// 操作入口
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            try
            {
                // Null means nothing can be validated: either no row is selected in a list, where
                // a warning has already been shown, or the view is neither a list nor a bill view.
                var vResult = ExecuteValidation();
                if (vResult == null)
                {
                    return false;
                }
                // Kept so that ExecuteAllocate can later copy these validation errors into the
                // allocation result.
                webValidOR = vResult;
                var selectIds = new List<object>();
                foreach (var id in this.SelectedIDs)
                {
                    // A key is dropped if any error's BillPKID matches it case-insensitively as a
                    // string; for example, with 1001 and 1002 selected and an error on "1002",
                    // only 1001 goes on.
                    bool flag = true;
                    foreach (ValidationErrorInfo catchReturn in vResult.ValidationErrors)
                    {
                        if (StringUtils.EqualsIgnoreCase(id.ToString(), catchReturn.BillPKID))
                        {
                            flag = false;
                            break;
                        }
                    }
                    if (flag) { selectIds.Add(id); }
                }
                // When every selected key failed validation, only the errors are shown and the
                // operation stops.
                if (selectIds.Count == 0)
                {
                    ShowOperationResult(vResult);
                    return false;
                }
                DynamicFormViewPlugInProxy proxy = this.View.GetService<DynamicFormViewPlugInProxy>();
                BeforeDoOperationEventArgs beforeDoOperationEventArgs = new BeforeDoOperationEventArgs(this, selectIds.ToArray(), vResult, this.Option);
                proxy.FireBeforeDoOperation(beforeDoOperationEventArgs);
                // Plug-ins may replace the key list in the event args, so the adjusted list is
                // written back before the permission check.
                this.selectedIds = beforeDoOperationEventArgs.Ids;
                if (!beforeDoOperationEventArgs.Cancel)
                {
                    if (DoAuthPermission(vResult))
                    {
                        var confrimInfo = base.FormOperation.ConfirmInfo;
                        // Confirmation text that is null or only whitespace skips the dialog;
                        // otherwise AllocatePrompt runs only in the Yes callback, after Execute
                        // has already returned.
                        if (confrimInfo != null && confrimInfo.ToString().Trim().Length > 0)
                        {
                            this.View.ShowMessage(base.FormOperation.ConfirmInfo.ToString(), MessageBoxOptions.YesNo, (MessageBoxResult result) =>
                            {
                                if (result == MessageBoxResult.Yes)
                                {
                                    AllocatePrompt(vResult, proxy);
                                }
                            }, "");
                        }
                        else
                        {
                            AllocatePrompt(vResult, proxy);
                        }
                    }
                    else
                    {
                        ShowOperationResult(vResult);
                    }
                }
                // Reflects only the validation result, because the confirmation, org selection and
                // allocation finish later in callbacks.
                return vResult != null && vResult.IsSuccess;
            }
            catch (Exception ex)
            {
                // Any exception is shown to the user as a warning and reported as false.
                this.View.ShowWarnningMessage(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 执行校验
        /// </summary>
        /// <returns></returns>
        private IOperationResult ExecuteValidation()
        {
            if (this.View is IListView)
            {
                if (((IListView)this.View).CurrentSelectedRowInfo != null)
                {
                    var list = this.View as IListView;
                    ListSelectedRowCollection selectedRows = list.CanDealWithRows;
                    // Keys already placed in PassIds are kept; only when it is null are the keys
                    // of the rows the list can process used.
                    if (PassIds == null)
                        PassIds = selectedRows.GetPrimaryKeyValues();
                    return BusinessDataServiceHelper.Validate(list.Context, list.BillBusinessInfo, PassIds, FormOperation.Operation);
                }

                this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！",
                    "002012030003253", SubSystemType.BOS));
                return null;
            }
            else if (this.View is IBillView)
            {
                var billView = this.View as IBillView;
                // A bill view validates just the primary key of the record that is open.
                var pk = billView.Model.GetPKValue();
                return BusinessDataServiceHelper.Validate(billView.Context, billView.BillBusinessInfo, new object[] { pk }, FormOperation.Operation);
            }
            return null;
        }

        /// <summary>
        /// 显示操作验证结果
        /// </summary>
        /// <param name="result">验证结果</param>
        public void ShowOperateValidationResult(IOperationResult result)
        {
            if (result == null)
            {
                return;
            }
            // Errors are wrapped in a ValidationException so the base class's display can be
            // reused; a result with no errors shows nothing.
            if (result.ValidationErrors.Count != 0)
            {
                ValidationException ex = new ValidationException("", result.ValidationErrors.ToArray());
                base.ShowOperateValidationResult(ex);
            }
        }

        /// <summary>
        /// 分配提示
        /// </summary>
        /// <param name="opResult">验证错误数据集</param>
        /// <param name="proxy">form插件函数的多态代理</param>
        protected void AllocatePrompt(IOperationResult opResult, DynamicFormViewPlugInProxy proxy)
        {
            // Init must come first, because it creates Allocateobj, which VerifyAllocate and the
            // show parameter both use.
            Init();
            if (VerifyAllocate())
            {
                BillShowParameter showParameter = new BillShowParameter();
                // The parameter built on the line above is replaced by the one from Allocateobj;
                // the as-cast yields null if that object is not a BillShowParameter.
                showParameter = Allocateobj.GetShowAllocateParam() as BillShowParameter;
                this.View.ShowForm(showParameter, (FormResult results) =>
                {
                    object returnData = results.ReturnData;
                    // Null return data means the form was closed without a selection, and nothing
                    // further happens.
                    if (returnData != null)
                    {
                        // The selection form is expected to return an organization id to string
                        // map; any other type makes this cast throw.
                        destOrgIds = (Dictionary<long, string>)returnData;
                        BeforeOperAfterSelOrgArgs args2 = new BeforeOperAfterSelOrgArgs(this, this.SelectedIDs, destOrgIds);
                        // Plug-ins see the chosen organizations and may cancel, in which case the
                        // errors in their Result are shown instead.
                        proxy.FireBeforeOperAfterSelOrg(args2);
                        if (args2.Cancel)
                        {
                            ShowOperateValidationResult(args2.Result);
                            return;
                        }
                        // destOrgIds is stored before this call so that ExecuteOperation can pass
                        // it to ExecuteAllocate.
                        opResult = base.Operation(proxy);
                        AfterAllocate(opResult, destOrgIds);
                    }
                });
            }
        }

        /// <summary>
        /// 分配后处理
        /// </summary>
        /// <param name="result">操作结果集</param>
        /// <param name="destOrgIds">目标组织集合</param>
        /// <returns>操作是否成功</returns>
        public bool AfterAllocate(IOperationResult result, Dictionary<long, string> destOrgIds)
        {
            // Each early false means no result list is shown; true is returned only when the list
            // form is opened.
            if (result == null)
            {
                return false;
            }
            // 不是分配操作的话，直接跳过去
            if (FormOperation.Operation_Allocate != this.FormOperation.OperationId)
            {
                return false;
            }
            if (ListUtils.IsEmpty(result.SuccessDataEnity))
            {
                return false;
            }            
            Context ctx = this.View.Context;
            Form form = this.View.BillBusinessInfo.GetForm();
            string showFlag = UserParamterServiceHelper.Load(ctx, "ShowAllocateResult", ctx.UserId);
            // Only the exact text "False" turns the result list off; an empty or missing parameter
            // keeps it on.
            if (!string.IsNullOrWhiteSpace(showFlag) && showFlag == "False")
            {
                return false;
            }
            SqlParam sqlParam;
            string table;
            // The successful keys go in as one table-valued parameter: string keys as a varchar
            // table, any other key type converted to Int64. The table value chosen in each branch
            // is the third argument given to fn_StrSplit in the join below.
            if (form.PkFieldType == EnumPkFieldType.STRING)
            {
                var ids = result.SuccessDataEnity.Select(p => p["Id"] as string);
                sqlParam = new SqlParam("@FID", KDDbType.udt_varchartable, ids.ToArray());
                table = "2";
            }
            else
            {
                var ids = result.SuccessDataEnity.Select(p => Convert.ToInt64(p["Id"]))
                                                    .ToArray();
                sqlParam = new SqlParam("@FID", KDDbType.udt_inttable, ids);
                table = "1";
            }
            Context context = ctx;
            BusinessObject businessObject = new BusinessObject();
            businessObject.Id = form.Id;
            // Organizations where the user holds this permission on the form are kept only if they
            // were chosen targets; for example, permitted {1, 2, 3} and targets {2, 5} give "2".
            List<long> orgs = PermissionServiceHelper.GetPermissionOrg(context, businessObject, "6e44119a58cb4a8e86f6c385e14a17ad");
            var orgIds = orgs.Where(org => destOrgIds.ContainsKey(org));
            if (ListUtils.IsEmpty(orgIds))
            {
                return false;
            }
            ListShowParameter listParam = new ListShowParameter();
            listParam.FormId = form.Id;
            listParam.ParentPageId = this.View.OpenParameter.ParentPageId;
            // Floating, with no filter panel, so the list shows only the rows the join and
            // organizations allow.
            listParam.OpenStyle.ShowType = ShowType.Floating;
            listParam.IsShowFilter = false;
            listParam.MutilListUseOrgId = string.Join(",", orgIds);
            // An inner join of the form's primary key against the split @FID values limits the
            // list to the records that were allocated.
            listParam.ExtJoinTables.Add(
                new ExtJoinTableDescription
                {
                    FieldName = "FID",
                    JoinOption = QueryBuilderParemeter.JoinOption.InnerJoin,
                    ScourceKey = form.PkFieldName,
                    TableName = $"table(fn_StrSplit(@FID,',',{table}))",
                    TableNameAs = "Tmp"
                });
            listParam.SqlParams.Add(sqlParam);
            this.View.ShowForm(listParam);
            return true;
        }

        /// <summary>
        /// 校验是否可分配
        /// </summary>
        /// <returns>true:可分配，false:不可分配</returns>
        protected bool VerifyAllocate()
        {
            // Delegates to the IAllocate created in Init.
            return Allocateobj.VerifyAllocate();
        }

        /// <summary>
        /// 执行分配
        /// </summary>
        /// <param name="orgIds">目标组织集合</param>
        /// <returns>操作结果集</returns>
        protected IOperationResult ExecuteAllocate(Dictionary<long, string> orgIds)
        {
            Allocateobj.DestOrgIds = orgIds;
            IOperationResult result = Allocateobj.ExecAllocate();
            // A null result is returned as is, with no validation errors added.
            if (result == null)
            {
                return result;
            }
            List<object> lsIds = new List<object>();
            foreach (var err in webValidOR.ValidationErrors)
            {
                lsIds.Add(err.BillPKID);
            }
            // Loads every record that failed the earlier validation so that its number and name
            // can be put on the error.
            var opemtryErrors = BusinessDataServiceHelper.Load(this.View.Context, lsIds.ToArray(), this.View.BillBusinessInfo.GetDynamicObjectType());
            var numField = this.View.BillBusinessInfo.GetField(this.View.BillBusinessInfo.GetForm().NumberFieldKey).DynamicProperty;
            var nameField = this.View.BillBusinessInfo.GetField(this.View.BillBusinessInfo.GetForm().NameFieldKey).DynamicProperty;
            DynamicProperty pk = this.View.BillBusinessInfo.GetDynamicObjectType().PrimaryKey;
            foreach (var item in webValidOR.ValidationErrors)
            {
                foreach (var op in opemtryErrors)
                {
                    // Matched by case-insensitive primary-key string; the break adds at most one
                    // entry per validation error.
                    if (StringUtils.EqualsIgnoreCase(op[pk].ToString(), item.BillPKID))
                    {
                        // The new error carries the record's number and name, the original message
                        // and index, and the Error level.
                        result.ValidationErrors.Add(new ValidationErrorInfo(op[numField].ToString(),
                                                                            item.BillPKID,
                                                                            item.DataEntityIndex,
                                                                            item.RowIndex,
                                                                            item.BillPKID,
                                                                            item.Message,
                                                                            op[nameField].ToString(),
                                                                            ErrorLevel.Error));
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 获取分配操作
        /// </summary>
        /// <returns>分配操作</returns>
        protected abstract IAllocate GetAllocate();

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            // GetAllocate may return null, and then none of the setup below runs.
            Allocateobj = GetAllocate();
            if (Allocateobj != null)
            {
                Allocateobj.PKIds = this.SelectedIDs;
                Allocateobj.SelectedRowList = this.SelectedRows;
                EnumPkFieldType form;
                // A list view reads the key type from BillBusinessInfo; other views read it from
                // BusinessInfo.
                if (this.View is IListView)
                {
                    form = ((IListView)this.View).BillBusinessInfo.GetForm().PkFieldType;
                }
                else
                {
                    form = this.View.BusinessInfo.GetForm().PkFieldType;
                }
                Allocateobj.PKIDStrings = GetPKIDString(this.SelectedIDs, form);
                Allocateobj.View = this.View;
            }
        }

        /// <summary>
        /// 获取主键格式字符串
        /// </summary>
        /// <param name="pkIds">主键集合</param>
        /// <param name="pkFieldType">主键类型</param>
        /// <returns></returns>
        private string GetPKIDString(object[] pkIds, EnumPkFieldType pkFieldType)
        {
            // Integer and long keys are joined plainly, for example [5, 7] → "5,7". String keys
            // are each quoted, for example ["a", "b"] → "'a','b'", and an empty string array gives
            // "''". Any other key type throws.
            string strPkId = "";
            switch (pkFieldType)
            {
                case EnumPkFieldType.INT:
                case EnumPkFieldType.LONG:
                    strPkId = string.Join(",", pkIds);
                    break;
                case EnumPkFieldType.STRING:
                    strPkId = string.Format("'{0}'", string.Join("','", pkIds));
                    break;
                default:
                    throw new System.SystemException(ResManager.LoadKDString("未知的主键类型.",
                                              "002012030003172", SubSystemType.BOS));
            }
            return strPkId;
        }
    }
}
