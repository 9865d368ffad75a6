/*
 * Runs a distribution wizard for the records selected in a list, or for the single bill that is
 * open. Execute validates the keys at the OP_STATUS timing point and requires every record to
 * share one creation organization. It then fires the plug-ins' before-operation event, checks
 * permission, asks for confirmation if one is configured, and hands off to IssuePrompt.
 * IssuePrompt opens the WIZARD_ISSUE form with the passed keys and the organization field
 * metadata. When the wizard returns data, it marks the result successful and fires the
 * after-operation event. CheckMultiOrg stores the shared organization in srcCreateOrgId and
 * IssuePrompt reads it, so CheckMultiOrg has to run first. Validation failures go to
 * ShowOperateValidationResult, which adds the record number to each list message.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data;
using Kingdee.BOS;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.DynamicForm.Operation;

namespace Kingdee.BOS.Business.Bill.Operation
{
    internal class WizardIssue : AbstractDynamicFormOperation
    {
        /// <summary>
        /// Holds the creation organization of the selected records, set by CheckMultiOrg and sent
        /// to the wizard as CreateOrgId. It stays "0" when no organization is read.
        /// </summary>
        private string srcCreateOrgId = "0";
        public override IFormOperation GetNewInstance()
        {
            return new WizardIssue();
        }

        /// <summary>
        /// 检查失败信息提示
        /// 1）传进来的info的BillPKID是一个字符串保存着序列号值
        /// </summary>
        /// <param name="result"></param>
        public void ShowOperateValidationResult(IOperationResult result)
        {
            // A null result ends the method here, including the null that ExecuteValidation
            // returns when a list has nothing selected.
            if (result == null || result.ValidationErrors.Count == 0)
            {
                return;
            }
            ValidationErrorInfo[] infoArray;
            if (this.View is IListView)
            {
                #region 处理列表的
                // Each error is matched to a row of CanDealWithRows by comparing the row's key
                // with BillPKID as a string. The row's BillNo and Number are joined to form the
                // displayed number.
                ListSelectedRowCollection imageAll = ListView.CanDealWithRows;
                infoArray = new ValidationErrorInfo[result.ValidationErrors.Count];
                string messageId = string.Empty;
                // The operation name in the user's locale becomes part of each rewritten message
                // title, followed by the record number.
                this.FormOperation.OperationName.TryGetValue(ListView.Context.UserLocale.LCID, out messageId);
                // 添加详情明细
                int index = 0;
                foreach (ValidationErrorInfo info in result.ValidationErrors)
                {
                    string extendMsg = string.Empty;
                    // 对于select 单据编号、表单名称
                    string[] number = imageAll.Where(p => p.PrimaryKeyValue == info.BillPKID.ToString()).Select(p => p.BillNo + p.Number).ToArray();
                    if (!string.IsNullOrWhiteSpace(number[0]))
                    {
                        extendMsg = string.Format(ResManager.LoadKDString(ResManager.LoadKDString("编号为“{0}”的{1}，", "002012030003562", SubSystemType.BOS, new object[0]), "002012030003562", SubSystemType.BOS, new object[0]), number[0], this.View.BillBusinessInfo.GetForm().Name);
                        ValidationErrorInfo m = new ValidationErrorInfo(info.DisplayToFieldKey, info.BillPKID, info.DataEntityIndex,
                            info.RowIndex, info.Id, String.Format("{0}{1}", extendMsg, info.Message), messageId + "：" + number[0], info.Level);
                        infoArray[index] = m;
                        index++;
                    }
                    else
                    {
                        infoArray = result.ValidationErrors.ToArray();
                    }

                }
                #endregion
            }
            else
            {
                infoArray = result.ValidationErrors.ToArray();
            }
            // The errors are wrapped in a ValidationException with an empty message and shown
            // through the inherited overload.
            ValidationException copy = new ValidationException("", infoArray);
            this.ShowOperateValidationResult(copy);
        }

        /// <summary>
        /// 操作
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            // Any exception raised here, including one from validation or the query, is shown as a
            // plain message and the operation returns false.
            try
            {
                IOperationResult opResult = ExecuteValidation();
                if (opResult != null && opResult.IsSuccess)
                {
                    // CheckMultiOrg runs after validation passes and before any key is collected,
                    // so srcCreateOrgId is set before IssuePrompt can run.
                    if (!CheckMultiOrg())
                    {
                        return false;
                    }
                    DynamicFormViewPlugInProxy proxy = this.View.GetService<DynamicFormViewPlugInProxy>();
                    var pkIds = GetSelectIds();
                    if (ObjectUtils.IsNullOrEmpty(pkIds) || pkIds.Count() == 0)
                    {
                        return false;
                    }
                    Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeDoOperationEventArgs e = new Kingdee.BOS.Core.DynamicForm.PlugIn.Args.BeforeDoOperationEventArgs(this, pkIds, opResult, this.Option);
                    // A plug-in can set Cancel on these arguments to stop the operation before the
                    // permission check.
                    proxy.FireBeforeDoOperation(e);
                    if (e.Cancel == false)
                    {
                        if (DoAuthPermission(opResult))
                        {
                            // If the operation has non-blank confirmation text, the wizard opens
                            // only after the user clicks OK. Cancel just closes the prompt.
                            if (FormOperation.ConfirmInfo != null && FormOperation.ConfirmInfo.ToString().Trim().Length > 0)
                            {
                                View.ShowMessage(FormOperation.ConfirmInfo.ToString(),
                                    Kingdee.BOS.Core.DynamicForm.MessageBoxOptions.OKCancel,
                                    result =>
                                    {
                                        if (result == MessageBoxResult.OK)
                                        {
                                            IssuePrompt(opResult, proxy);
                                        }
                                    }
                                );
                            }
                            else
                            {
                                IssuePrompt(opResult, proxy);
                            }
                        }
                        else
                        {
                            this.ShowOperationResult(opResult);
                        }
                        // Returns the validation result's IsSuccess as it stands when this line is
                        // reached.
                        return opResult.IsSuccess;
                    }
                    else
                    {
                        return false;
                    }
                }
                ShowOperateValidationResult(opResult);
                return false;
            }
            catch (Exception e)
            {
                this.View.ShowMessage(e.Message);
                return false;
            }
        }

        /// <summary>
        /// 获取操作单据主键Object[]
        /// </summary>
        /// <returns>主键集合</returns>
        private object[] GetSelectIds()
        {
            //单据视图只能选择一个
            if (this.View is IBillView)
            {
                return new Object[] { this.BillView.Model.GetPKValue() };
            }
            else if (this.View is IListView && !ObjectUtils.IsNullOrEmpty(base.ListView.CurrentSelectedRowInfo))
            {
                return (this.View as IListView).SelectedRowsInfo.GetPrimaryKeyValues();
            }

            return null;
        }

        /// <summary>
        /// 获取校验通过单据主键Object[]
        /// </summary>
        /// <returns>主键集合</returns>
        private object[] GetPassedIds()
        {
            //单据视图只能选择一个
            if (this.View is IBillView)
            {
                return new Object[] { this.BillView.Model.GetPKValue() };
            }
            else if (this.View is IListView)
            {
                return PassIds;
            }

            return null;
        }

        /// <summary>
        /// 检查单据是否来自同一创建组织
        /// </summary>
        /// <returns></returns>
        private bool CheckMultiOrg()
        {
            string createorgkey = "FCreateOrgId";
            BusinessInfo info = View.BillBusinessInfo;
            // The organization field depends on the form's element type: CreateOrgFieldKey for
            // 400, the main organization field for 100, and FCreateOrgId for anything else.
            if (info.GetForm().ElementType == 400)  //如果是转换表单，取表单头创建组织Key
            {
                createorgkey = info.GetForm().CreateOrgFieldKey;
            }
            else if (info.GetForm().ElementType == 100)    //如果是基础资料，取单据主业务组织Key
            {
                createorgkey = info.MainOrgField.Key;
            }

            #region 处理列表的
            if (this.View is IListView && !ObjectUtils.IsNullOrEmpty(base.ListView.CurrentSelectedRowInfo))
            {
                var selectorItems = new List<SelectorItemInfo>();
                selectorItems.Add(new SelectorItemInfo(createorgkey));

                object[] pkIds = (this.View as IListView).SelectedRowsInfo.GetPrimaryKeyValues();
                if (pkIds.Count() == 0)
                {
                    return false;
                }
                // Keys are quoted and have single quotes doubled inside the filter. For example,
                // keys 1 and O'2 give "pk in ('1','O''2')".
                var dyColl = QueryServiceHelper.GetDynamicObjectCollection(this.View.Context, new QueryBuilderParemeter
                {
                    FormId = info.GetForm().Id,
                    SelectItems = selectorItems,
                    FilterClauseWihtKey = string.Format("{0} in ({1})", info.GetForm().PkFieldName, string.Join(",", pkIds.Select(id => "'" + Convert.ToString(id).Replace("'", "''") + "'")))
                });
                // Values are compared as Int64. Two rows with orgs 100 and 100 count as one, while
                // 100 and 200 count as two and block the operation with a notice.
                int createdIds = dyColl.Select(p => Convert.ToInt64(p[createorgkey])).Distinct().Count();
                if (createdIds > 1)
                {
                    this.View.ShowMessage(string.Format(ResManager.LoadKDString("选中的【{0}】来自多个创建组织，无法同时进行分发", "002012030022852", SubSystemType.BOS, new object[0]),
                        this.View.BillBusinessInfo.GetForm().Name), MessageBoxType.Notice);
                    return false;
                }
                else
                {
                    // With one distinct organization, the first row's value is kept as the source
                    // organization.
                    srcCreateOrgId = Convert.ToString(dyColl[0][createorgkey]);
                }
            }
            #endregion
            else if (this.View is IBillView)
            {
                // On a bill view the field holds an organization object, and its Id is stored. An
                // empty field stores "0".
                var createOrg = this.View.Model.GetValue(createorgkey) as DynamicObject;
                srcCreateOrgId = createOrg == null ? "0" : Convert.ToString(createOrg["Id"]);
            }

            return true;
        }

        protected override bool DoAuthPermission(IOperationResult result)
        {
            // A list with no current selected row shows a warning and fails before the base
            // permission check.
            if (View is IListView && base.ListView.CurrentSelectedRowInfo == null)
            {
                View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS, new object[0]));
                return false;
            }
            return base.DoAuthPermission(result);
        }

        private IOperationResult ExecuteValidation()
        {
            if (View is IListView)
            {
                // On a list, all selected keys are validated together. With nothing selected, a
                // warning is shown and null is returned, so Execute then returns false.
                if (((IListView)View).CurrentSelectedRowInfo != null)
                {
                    IListView listView = this.View as IListView;
                    Object[] pkIds = (this.View as IListView).SelectedRowsInfo.GetPrimaryKeyValues();

                    return BusinessDataServiceHelper.Validate(listView.Context, listView.BillBusinessInfo, pkIds,
                        base.FormOperation.Operation, Enum_TimingPoint.OP_STATUS, null);
                }
                else
                {
                    this.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS, new object[0]));
                }
            }
            else if (View is IBillView)
            {
                IBillView view = this.View as IBillView;
                Object pkId = view.Model.GetPKValue();

                return BusinessDataServiceHelper.Validate(view.Context, view.BillBusinessInfo, new object[] { pkId },
                    base.FormOperation.Operation, Enum_TimingPoint.OP_STATUS, null);
            }
            return null;
        }

        protected void IssuePrompt(IOperationResult opResult, DynamicFormViewPlugInProxy proxy)
        {
            var pkIds = GetPassedIds();
            if (ObjectUtils.IsNullOrEmpty(pkIds) || pkIds.Count() == 0)
            {
                return;
            }
            var param = new BillShowParameter();

            string authOrgIdField = "", authOrgIdKey = "", authOrgIdName = "", nameKey = "", numberKey = "";
            // Lists take the bill's business info, while other views take their own. The element
            // type then decides which organization field and which name and number keys the wizard
            // uses for authority.
            BusinessInfo info = this.View is IListView ? ((IListView)this.View).BillBusinessInfo : this.View.BusinessInfo;
            if (info.GetForm().ElementType == 400)
            {
                authOrgIdKey = info.GetForm().CreateOrgFieldKey;
                var authOrgField = info.GetField(authOrgIdKey) as Field;
                authOrgIdField = authOrgField.FieldName;
                authOrgIdName = authOrgField.PropertyName;
                nameKey = "Name";
                numberKey = "Number";
            }
            else if (info.GetForm().ElementType == 100)
            {
                authOrgIdKey = info.MainOrgField.Key;
                var authOrgField = info.GetField(authOrgIdKey) as Field;
                authOrgIdField = authOrgField.FieldName;
                authOrgIdName = authOrgField.PropertyName;
                nameKey = "Name";
                numberKey = "BillNo";
            }
            else
            {
                // Any other element type uses fixed creation-organization names for the column,
                // key and property.
                authOrgIdField = "FCreateOrgId";
                authOrgIdKey = "FCreateOrgId";
                authOrgIdName = "CreateOrgId";
                nameKey = "Name";
                numberKey = "Number";
            }
            param.PKey = "";
            param.FormId = "WIZARD_ISSUE";
            // Keys are joined with commas, so keys 101 and 102 become "101,102".
            param.CustomParams.Add("SelectedIDs", string.Join(",", pkIds));
            param.CustomParams.Add("FormId", this.View.OpenParameter.FormId);
            param.CustomParams.Add("Type", "I");
            param.CustomParams.Add("SubSytemId", this.View.Model.SubSytemId);
            // The target table is that of the first entity in the bill's business info.
            param.CustomParams.Add("DestTableName", this.View.BillBusinessInfo.Entrys[0].TableName);
            param.CustomParams.Add("AuthorityOrgIdField", authOrgIdField);
            param.CustomParams.Add("AuthorityOrgIdKey", authOrgIdKey);
            param.CustomParams.Add("AuthorityOrgIdName", authOrgIdName);
            param.CustomParams.Add("AuthorityName", nameKey);
            param.CustomParams.Add("AuthorityNumber", numberKey);
            param.CustomParams.Add("CreateOrgId", this.srcCreateOrgId);

            View.ShowForm(param, p =>
            {
                // Closing the wizard without return data leaves opResult unchanged and fires no
                // after-operation event.
                if (p.ReturnData != null)
                {
                    opResult.IsSuccess = true;
                    opResult.FuncResult = p.ReturnData;
                    var afterDoOperationEvent = new Kingdee.BOS.Core.DynamicForm.PlugIn.Args.AfterDoOperationEventArgs(FormOperation, opResult);
                    proxy.FireAfterDoOperation(afterDoOperationEvent);
                }
            });

        }
    } // end class
}
