/*
 * Runs the recall (撤回) side of the issue wizard, from either a single open bill or a list. Execute
 * validates the target rows at the BeforeSave timing point and collects their primary keys. It
 * then lets plug-ins cancel through BeforeDoOperation, checks permission and, if configured, asks
 * for confirmation before IssuePrompt opens the WIZARD_ISSUE form in type "C". IssuePrompt picks
 * the organization field and the name and number properties from the form's element type and
 * passes them to the wizard, with the ids, as custom parameters. Only when the wizard returns data
 * is the operation result marked successful and AfterDoOperation fired.
 */
using Kingdee.BOS.Business.Bill.PlugIn.BusinessFrameWork;
using Kingdee.BOS.Log;
using System;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.KDThread;
using Kingdee.BOS.Core.Util;
using Kingdee.BOS.Util;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 撤回
    /// </summary>
    internal class WizardCancelIssue : WizardIssue
    {
        /// <summary>
        /// Returns a new instance of this same operation type whenever the framework asks this
        /// instance for one.
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new WizardCancelIssue();
        }

        /// <summary>
        /// Shows validation errors only. A null result, or a result with no errors, shows nothing,
        /// so a failed result that carries no errors stays silent. Any errors are wrapped in a
        /// ValidationException with an empty message and handed to the base display.
        /// </summary>
        public void ShowOperateValidationResult(IOperationResult result)
        {
            if (result == null)
            {
                return;
            }
            if (result.ValidationErrors.Count != 0)
            {
                ValidationException exception = new ValidationException("", result.ValidationErrors.ToArray());
                base.ShowOperateValidationResult(exception);                
            }
        }

        /// <summary>
        /// The value returned at the end is read from the validation result. The wizard's answer
        /// arrives separately, through the ShowForm callback in IssuePrompt. Any exception is shown
        /// as a message and yields false.
        /// </summary>
        public override bool Execute()
        {
            try
            {
                // A null result reaches ShowOperateValidationResult, which then does nothing. This
                // happens for a list with no selection, which has already been warned, and for a
                // view that is neither a bill nor a list.
                IOperationResult result = this.ExecuteValidation();
                if ((result != null) && result.IsSuccess)
                {
                    DynamicFormViewPlugInProxy eventProxy = base.View.GetService<DynamicFormViewPlugInProxy>();
                    object[] selectIds = this.GetSelectIds();
                    // Both a null array and an empty array stop here, before any event is fired.
                    if (ObjectUtils.IsNullOrEmpty(selectIds) || (selectIds.Count<object>() == 0))
                    {
                        return false;
                    }

                    // Plug-ins receive the selected ids and the validation result, and can cancel
                    // before the permission check runs.
                    BeforeDoOperationEventArgs e = new BeforeDoOperationEventArgs(this, selectIds, result, base.Option);
                    eventProxy.FireBeforeDoOperation(e);
                    if (e.Cancel)
                    {
                        return false;
                    }
                    // When the permission check fails, the result is displayed and the wizard is
                    // not opened.
                    if (!this.DoAuthPermission(result))
                    {
                        base.ShowOperationResult(result);
                    }
                    else
                    {
                        // A non-blank ConfirmInfo turns the recall into a Yes/No question. Only
                        // Yes reaches IssuePrompt, and any other answer leaves the result
                        // untouched.
                        if ((base.FormOperation.ConfirmInfo != null) && (base.FormOperation.ConfirmInfo.ToString().Trim().Length > 0))
                        {
                            this.View.ShowMessage(base.FormOperation.ConfirmInfo.ToString(), MessageBoxOptions.YesNo, delegate(MessageBoxResult result2)
                            {
                                if (result2 == MessageBoxResult.Yes)
                                {
                                    this.IssuePrompt(result, eventProxy);
                                }
                            }, "", 0);
                        }
                        else
                        {
                            this.IssuePrompt(result, eventProxy);
                        }
                    }
                    return ((result != null) && result.IsSuccess);
                }
                this.ShowOperateValidationResult(result);
                return false;
            }
            catch (Exception exception)
            {
                this.View.ShowMessage(exception.Message, 0);
                return false;
            }
        }


        /// <summary>
        /// 获取当前单据Id
        /// </summary>
        /// <returns></returns>
        private object[] GetSelectIds()
        {
            // A bill view yields its one primary key. A list yields the keys of all selected rows,
            // but only when it has a current selected row. Any other case yields null.
            if (base.View is IBillView)
            {
                return new object[] { base.BillView.Model.GetPKValue() };
            }
            if ((base.View is IListView) && !ObjectUtils.IsNullOrEmpty(base.ListView.CurrentSelectedRowInfo))
            {
                return (base.View as IListView).SelectedRowsInfo.GetPrimaryKeyValues();
            }
            return null;
        }

        /// <summary>
        /// For lists this returns PassIds from the base class, not the currently selected rows, and
        /// it does not check for a current row.
        /// </summary>
        private object[] GetPassedIds()
        {
            if (base.View is IBillView)
            {
                return new object[] { base.BillView.Model.GetPKValue() };
            }
            if (base.View is IListView)
            {
                return PassIds;
            }
            return null;
        }


        /// <summary>
        /// 撤回权限校验
        /// </summary>
        /// <returns></returns>
        protected override bool DoAuthPermission(IOperationResult result)
        {
            //F7列表界面
            if (base.View is IListView && base.ListView.CurrentSelectedRowInfo == null)
            {
                // In a list with no current row the user is warned and the base permission check
                // is skipped.
                base.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS, new object[0]), "", 0);
                return false;
            }
            return base.DoAuthPermission(result);
        }


        /// <summary>
        /// Validates with the form operation's key at the BeforeSave timing point, either on every
        /// selected row of a list or on the single open bill. A list without a current row gets a
        /// warning and null, and any other view type returns null with no message.
        /// </summary>
        private IOperationResult ExecuteValidation()
        {
            if (base.View is IListView)
            {
                if ((base.View as IListView).CurrentSelectedRowInfo != null)
                {
                    IListView listView = base.View as IListView;
                    object[] dataKeys = (base.View as IListView).SelectedRowsInfo.GetPrimaryKeyValues();
                    return BusinessDataServiceHelper.Validate(listView.Context, listView.BillBusinessInfo, dataKeys, base.FormOperation.Operation, Enum_TimingPoint.BeforeSave);
                }
                base.View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BOS, new object[0]), "", 0);
            }
            else if (base.View is IBillView)
            {
                IBillView billView = base.View as IBillView;
                object pkValue = billView.Model.GetPKValue();
                return BusinessDataServiceHelper.Validate(billView.Context, billView.BillBusinessInfo, new object[] { pkValue }, base.FormOperation.Operation, Enum_TimingPoint.BeforeSave);
            }
            return null;
        }

       
        /// <summary>
        /// Opens the wizard for the ids from GetPassedIds. When that set is empty, the method
        /// returns without opening anything and leaves the operation result unchanged.
        /// </summary>
        protected void IssuePrompt(IOperationResult opResult, DynamicFormViewPlugInProxy eventProxy)
        {

            object[] passIds = GetPassedIds();
            if (ObjectUtils.IsNullOrEmpty(passIds) || (passIds.Count<object>() == 0))
            {
                return;
            }
            BillShowParameter parameter = new BillShowParameter();
            //权限相关字段
            string authorityOrgIdField = "";
            string authorityOrgIdKey = "";
            string authorityOrgIdValueKey = "";
            string authorityName = "";
            string authorityNumber = "";

            // A list reads its bill's business info, while other views use their own; this choice
            // decides which organization field is sent to the wizard.
            BusinessInfo businessInfo = (this.View is IListView) ? (this.View as IListView).BillBusinessInfo : this.View.BusinessInfo;
            // For element type 400, the form's create-org field supplies both the field name and
            // the property name, and the number is read from "Number".
            if (businessInfo.GetForm().ElementType == 400)
            {
                authorityOrgIdKey = businessInfo.GetForm().CreateOrgFieldKey;
                Field createOrgField = businessInfo.GetField(authorityOrgIdKey);
                authorityOrgIdField = createOrgField.FieldName;
                authorityOrgIdValueKey = createOrgField.PropertyName;
                authorityName = "Name";
                authorityNumber = "Number";
            }
            else if (businessInfo.GetForm().ElementType == 100)
            {
                // For element type 100, the main organization field is used instead, and the
                // number comes from "BillNo".
                authorityOrgIdKey = businessInfo.MainOrgField.Key;
                Field createOrgField = businessInfo.GetField(authorityOrgIdKey);
                authorityOrgIdField = createOrgField.FieldName;
                authorityOrgIdValueKey = createOrgField.PropertyName;
                authorityName = "Name";
                authorityNumber = "BillNo";
            }
            else
            {
                // Any other element type gets fixed create-org names.
                authorityOrgIdField = "FCreateOrgId";
                authorityOrgIdKey = "FCreateOrgId";
                authorityOrgIdValueKey = "CreateOrgId";
                authorityName = "Name";
                authorityNumber = "Number";
            }
            parameter.PKey = "";
            parameter.FormId = "WIZARD_ISSUE";
            // Ids are joined with commas; for example, {1001, 1002} becomes "1001,1002".
            parameter.CustomParams.Add("SelectedIDs", String.Join(",", passIds));
            parameter.CustomParams.Add("FormId", this.View.OpenParameter.FormId);
            parameter.CustomParams.Add("Type", "C");
            parameter.CustomParams.Add("SubSytemId", this.View.Model.SubSytemId);

            // The destination table is the first entity's table name plus "_ISSUE", so T_DEMO
            // becomes T_DEMO_ISSUE. This step needs the form to have at least one entity.
            parameter.CustomParams.Add("DestTableName", this.View.BillBusinessInfo.Entrys[0].TableName + "_ISSUE");
            parameter.CustomParams.Add("AuthorityOrgIdField", authorityOrgIdField);
            parameter.CustomParams.Add("AuthorityOrgIdKey", authorityOrgIdKey);
            // The key AuthorityOrgIdName carries the field's property name, not a display name.
            parameter.CustomParams.Add("AuthorityOrgIdName", authorityOrgIdValueKey);
            parameter.CustomParams.Add("AuthorityName", authorityName);
            parameter.CustomParams.Add("AuthorityNumber", authorityNumber);
            this.View.ShowForm(parameter, p =>
            {
                // Only returned data counts as success. Closing the wizard without data leaves the
                // result as it was and fires no AfterDoOperation.
                if (p.ReturnData != null)
                {
                    opResult.IsSuccess = true;
                    opResult.FuncResult = p.ReturnData;
                    var e = new AfterDoOperationEventArgs(base.FormOperation, opResult);
                    eventProxy.FireAfterDoOperation(e);
                }
            }
            );
        }
    }
}
