/*
 * Opens the SAL_IssuedOrgQuery form for one or more selected bills after running the usual
 * operation pipeline. Execute first validates at OPERATE_BEFORE, then lets view plug-ins see and
 * change the ids through FireBeforeDoOperation, then checks permission and asks for confirmation
 * when one is configured. QueryIssuedOrg then builds the show parameters: the selected ids, the
 * form and subsystem ids, the first entity's table name, and the org field names for permission
 * filtering, chosen by the form's ElementType.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.DynamicForm.Operation;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Bill;
using Kingdee.BOS.Core.Const;
using Kingdee.BOS.Core.Validation;
using Kingdee.BOS.ServiceHelper;
using System;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.Permission;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.DataEntity;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Util;
using Kingdee.BOS.Core;
using Kingdee.BOS.Resource;

namespace Kingdee.BOS.Business.Bill.Operation
{
    /// <summary>
    /// 发布数据中心查询：可选择多条单据进行查询
    /// </summary>
    class IssuedOrgQuery : AbstractDynamicFormOperation
    {
        /// <summary>
        /// 获取新的操作实例
        /// </summary>
        public override IFormOperation GetNewInstance()
        {
            return new IssuedOrgQuery();
        }

        /// <summary>
        /// 验证结果处理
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
                //调用基类的显示接口
                base.ShowOperateValidationResult(exception);
            }
        }
        /// <summary>
        /// 操作执行：单据验证，有权限，确认之后执行具体方法
        /// </summary>
        /// <returns></returns>
        public override bool Execute()
        {
            try
            {
                // A null result means no row was selected or the view is neither a list nor a
                // bill. It goes to the else branch, where ShowOperateValidationResult returns at
                // once and Execute returns false.
                IOperationResult opResult = ExecuteValidation();
                //校验，验证出错，退出
                if (opResult != null && opResult.IsSuccess)
                {
                    var proxy = this.View.GetService<DynamicFormViewPlugInProxy>();
                    // Plug-ins receive the selected ids and may replace them or cancel. The
                    // returned Ids are written back to selectedIds before any further step.
                    var eventArgs = new BeforeDoOperationEventArgs(this, SelectedIDs, opResult, Option);
                    proxy.FireBeforeDoOperation(eventArgs);
                    selectedIds = eventArgs.Ids;
                    // A cancelled operation skips everything below and falls through to the final
                    // return false.
                    if (!eventArgs.Cancel)
                    {
                        if (DoAuthPermission(opResult))
                        {
                            // ConfirmInfo counts only if its text is non-blank after trimming. In
                            // that case the query opens only when the user answers Yes.
                            if ((FormOperation.ConfirmInfo != null) && (FormOperation.ConfirmInfo.ToString().Trim().Length > 0))
                            {
                                View.ShowMessage(FormOperation.ConfirmInfo.ToString(), MessageBoxOptions.YesNo, result =>
                                {
                                    if (result == MessageBoxResult.Yes)
                                    {
                                        QueryIssuedOrg(opResult, proxy);
                                    }
                                });
                            }
                            else
                            {
                                QueryIssuedOrg(opResult, proxy);
                            }
                        }
                        else
                        {
                            ShowOperationResult(opResult);
                        }
                        // The Yes/No callback does not feed this value, so with a confirmation the
                        // method returns opResult.IsSuccess even if the user then answers No.
                        return (opResult != null) && opResult.IsSuccess;
                    }
                }
                else
                {
                    ShowOperateValidationResult(opResult);
                    return false;
                }
            }
            catch (Exception exc)
            {
                // Any exception from validation, plug-ins or form opening is shown as its message
                // and turns into false.
                View.ShowMessage(exc.Message);
                return false;
            }
            return false;
        }

        #region 验证
        private IOperationResult ExecuteValidation()
        {
            IOperationResult result = null;
            //列表界面，多选，校验和执行逻辑都在此
            if (View is IListView)
            {
                if (((IListView)View).CurrentSelectedRowInfo == null)
                {
                    View.ShowWarnningMessage(ResManager.LoadKDString("没有选择任何数据，请先选择数据！", "002012030003253", SubSystemType.BASE));
                    return null;
                }
                IListView listView = View as IListView;
                // 获取列表选中数据。
                ListSelectedRowCollection selectRows = listView.CanDealWithRows;
                // PassIds is filled from CanDealWithRows only when it is unset, so ids already
                // placed there are validated as given.
                if (PassIds == null)
                {
                    PassIds = selectRows.GetPrimaryKeyValues();
                }
                result = BusinessDataServiceHelper.Validate(listView.Context, listView.BillBusinessInfo, PassIds, FormOperation.Operation, Enum_TimingPoint.OPERATE_BEFORE);
            }
            else if (View is IBillView) //单据界面，单选，校验和执行逻辑都在此
            {
                IBillView billView = View as IBillView;
                object billPkvalue = billView.Model.GetPKValue();
                // On a bill view only the current bill's primary key is validated.
                result = BusinessDataServiceHelper.Validate(billView.Context, billView.BillBusinessInfo, new[] { billPkvalue }, FormOperation.Operation, Enum_TimingPoint.OPERATE_BEFORE);
            }
            return result;
        }
        #endregion

        #region 通用方法
        private void QueryIssuedOrg(IOperationResult opResult, DynamicFormViewPlugInProxy proxy)
        {
            BillShowParameter showParam = new BillShowParameter();
            string destFormOrgNameFieldKey = "";
            string destFormOrgIdFieldNameKey = "";
            string destFormOrgIdFieldPropertyName = "";
            string authOrgName = "";
            string AuthNumberName = "";
            string type = "";
            // Org field names depend on ElementType. Type 400 reads the field named by
            // CreateOrgFieldKey and uses FNumber as the number key. Type 100 reads MainOrgField
            // and uses FBillNo. Any other type uses the fixed FCreateOrgId and CreateOrgId names
            // with FNumber. All three use Name as the org name key.
            BusinessInfo billObject = ((View is IListView) ? ((IListView)View).BillBusinessInfo : View.BusinessInfo);
            string CreateOrgFieldKey = billObject.GetForm().CreateOrgFieldKey;
            if (billObject.GetForm().ElementType == 400)
            {
                destFormOrgIdFieldNameKey = billObject.GetForm().CreateOrgFieldKey;
                Field orgField = billObject.GetField(destFormOrgIdFieldNameKey);
                // The field's FieldName and PropertyName are both passed on later, as
                // AuthorityOrgIdField and AuthorityOrgIdName.
                destFormOrgNameFieldKey = orgField.FieldName;
                destFormOrgIdFieldPropertyName = orgField.PropertyName;
                authOrgName = "Name";
                AuthNumberName = "FNumber";
            }
            else if (billObject.GetForm().ElementType == 100)
            {
                destFormOrgIdFieldNameKey = billObject.MainOrgField.Key;
                Field orgField = billObject.GetField(destFormOrgIdFieldNameKey);
                destFormOrgNameFieldKey = orgField.FieldName;
                destFormOrgIdFieldPropertyName = orgField.PropertyName;
                authOrgName = "Name";
                AuthNumberName = "FBillNo";
            }
            else
            {
                destFormOrgNameFieldKey = "FCreateOrgId";
                destFormOrgIdFieldNameKey = "FCreateOrgId";
                destFormOrgIdFieldPropertyName = "CreateOrgId";
                authOrgName = "Name";
                AuthNumberName = "FNumber";
            }
            string destFormId = billObject.GetForm().Id;
            // BillType is the ElementType as text, so 100 gives "100". PUR_CATALOG and
            // SAL_CustMatMapping are forced to "400", while their org fields stay as chosen above.
            type = Convert.ToString(billObject.GetForm().ElementType);
            if (destFormId == "PUR_CATALOG")
            {
                type = Convert.ToString(400);
            }
            if (destFormId == "SAL_CustMatMapping")
            {
                type = Convert.ToString(400);
            }
            showParam.PKey = "";

            showParam.FormId = "SAL_IssuedOrgQuery";
            // The ids are joined with commas, so 1001 and 1002 become "1001,1002".
            showParam.CustomParams.Add("SelectedIDs", String.Join(",", SelectedIDs));
            showParam.CustomParams.Add("FormId", View.OpenParameter.FormId);
            showParam.CustomParams.Add("Type", "I");
            showParam.CustomParams.Add("SubSytemId", View.Model.SubSytemId);
            // Only the first entity's table name is sent, taken from View.BillBusinessInfo rather
            // than from billObject.
            showParam.CustomParams.Add("DestTableName", View.BillBusinessInfo.Entrys[0].TableName);
            //几个权限口径
            showParam.CustomParams.Add("AuthorityOrgIdField", destFormOrgNameFieldKey);
            showParam.CustomParams.Add("AuthorityOrgIdKey", destFormOrgIdFieldNameKey);
            showParam.CustomParams.Add("AuthorityOrgIdName", destFormOrgIdFieldPropertyName);
            showParam.CustomParams.Add("AuthorityName", authOrgName);
            showParam.CustomParams.Add("AuthorityNumber", AuthNumberName);
            showParam.CustomParams.Add("BillType", type);

            View.ShowForm(showParam);
        }
        #endregion

    }
}
