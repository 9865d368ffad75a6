/*
 * List plugin for workflow drafts, where each draft record refers to a process template and keeps
 * in PkValue the key of the business bill it was saved for. The overrides give the base class the
 * bill key and template model of a selected row. BeforeOpenBillForm runs CheckDataExist, which
 * refuses when the template or bill is gone or the bill's main organization no longer matches the
 * template. Each refusal, and a missing template on delete, offers to delete the draft itself. The
 * delete button asks whether to remove the business bill too, which is deleted only after the
 * draft delete succeeds.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Template;
using System;

namespace Kingdee.BOS.Workflow.PlugIns.ProcTemplate
{
    /// <summary>
    /// 草稿的动态表单插件
    /// </summary>
    public class DraftTemplatePlugIn : BaseTemplateListPlugIn
    {
        /// <summary>
        /// 启动流程子窗体标识
        /// </summary>
        const string LAUCHFORM_KEY = "wf_LaunchProcess";
        /// <summary>
        /// 按钮操作项 - 启动流程
        /// </summary>
        const string LAUNCH_ITEM = "btnLaunch";
        /// <summary>
        /// 流程模型ID字段标识
        /// </summary>
        const string Template_ID = "Template";
        /// <summary>
        /// 删除
        /// </summary>
        const string DELETE_KEY = "tbDelete";


        #region Override

        /// <summary>
        /// 操作项点击事件【异步，不会阻断操作】
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBarItemClick(AfterBarItemClickEventArgs e)
        {
            // Only the delete button is handled here, with the key matched case-sensitively after
            // the base handling.
            base.AfterBarItemClick(e);

            switch (e.BarItemKey)
            {
                case DELETE_KEY:
                    DeleteDraft();
                    break;
            }
        }

        protected override string GetFormPKValue(ListSelectedRow row)
        {
            // The returned key is the business bill's PkValue stored on the draft, not the draft's
            // own primary key.
            string pkVal = row.PrimaryKeyValue;
            DynamicObject obj = BusinessDataServiceHelper.LoadSingle(View.Context, pkVal, View.BillBusinessInfo.GetDynamicObjectType());
            return Convert.ToString(obj["PkValue"]);
        }

        /// <summary>
        /// 获取业务流程模型
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        protected override WorkFlowTemplateModel GetWorkflowModel(ListSelectedRow row)
        {
            string pkVal = row.PrimaryKeyValue;
            // A missing draft or template reference yields null, which CheckDataExist turns into
            // the delete prompt when the draft is opened.
            DynamicObject obj = BusinessDataServiceHelper.LoadSingle(Context, pkVal, View.BillBusinessInfo.GetDynamicObjectType());
            if (obj == null)
                return null;
            string tempID = null;
            if (obj[Template_ID] != null)
                tempID = ObjectUtils.Object2String(((DynamicObject)obj[Template_ID])["Id"]);
            if (tempID.IsEmpty())
                return null;

            return (WorkFlowTemplateModel)BusinessDataServiceHelper.LoadSingle(Context, tempID, WorkFlowTemplateModel.WorkFlowTemplateModelType);
        }

        /// <summary>
        /// 在打开单据前，进行数据的验证
        /// </summary>
        /// <returns>当返回false，则会终止继续往下的打开动作</returns>
        protected override bool BeforeOpenBillForm(WorkFlowTemplateModel model, string formKeyValue)
        {
            return CheckDataExist(formKeyValue, model);

        }

        /// <summary>
        /// 获取模型的ID
        /// </summary>
        /// <returns></returns>
        protected override string GetTemplateID()
        {
            // No fixed template id; in this class the template comes per draft row from
            // GetWorkflowModel.
            return null;
        }
        #endregion

        #region Private
        /// <summary>
        /// 当流程模板已删除无法获取到启动表单时，提示需删除草稿信息
        /// </summary>
        /// <param name="msg"></param>
        private void DeleteNoDataDraft(string msg)
        {
            // Yes invokes the list's delete operation; any other answer leaves the draft in place.
            this.View.ShowMessage(msg, MessageBoxOptions.YesNo, new Action<MessageBoxResult>(
                e =>
                {
                    if (e == MessageBoxResult.Yes)
                        this.View.InvokeFormOperation("delete");
                }
                ));
        }
        /// <summary>
        /// 删除草稿的时候，根据情况判断是否移除单据信息
        /// </summary>
        private void DeleteDraft()
        {
            // With no selected row, the click ends in a KDBusinessException instead of a prompt.
            ListSelectedRow row = ListView.CurrentSelectedRowInfo;
            if (row == null)
            {
                throw new KDBusinessException("###", ResManager.LoadKDString("请选择你要删除的草稿", "002406030017818", SubSystemType.WF));
            }
            // Yes deletes the draft and its business bill, No deletes only the draft through the
            // form operation, and Cancel does nothing. The row is captured before the prompt, so
            // the callback acts on the row selected at click time.
            this.View.ShowMessage(ResManager.LoadKDString("是否同时删除列表中的数据？", "002406030017821", SubSystemType.WF),
                MessageBoxOptions.YesNoCancel, new Action<MessageBoxResult>(
                e =>
                {
                    if (e == MessageBoxResult.Yes)
                    {
                        string pkVal = row.PrimaryKeyValue;
                        DeleDraftAndListData(pkVal);
                    }
                    else if (e == MessageBoxResult.No)
                    {
                        this.View.InvokeFormOperation("delete");
                    }
                }));

        }
        /// <summary>
        /// 删除草稿和列表上的数据
        /// </summary>
        /// <param name="pkValue">草稿体上的外键Id</param>
        private void DeleDraftAndListData(string pkValue)
        {
            // 草稿体
            DynamicObject draftData = BusinessDataServiceHelper.LoadSingle(this.Context, pkValue, this.View.BillBusinessInfo.GetDynamicObjectType());
            if (draftData == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("列表数据删除失败！", "002406030017827", SubSystemType.WF));
                return;
            }
            string tempID = string.Empty;
            if (draftData[Template_ID] != null)
                tempID = ObjectUtils.Object2String(((DynamicObject)draftData[Template_ID])["Id"]);
            // A draft without a template reference can't locate its bill's form, so only deleting
            // the draft is offered.
            if (tempID.IsEmpty())
            {
                DeleteNoDataDraft(ResManager.LoadKDString("该草稿对应的流程模板配置信息已不存在,是否删除该草稿的信息？", "002406000008626", SubSystemType.WF));
                return;
            }
            WorkFlowTemplateModel templateModel = (WorkFlowTemplateModel)BusinessDataServiceHelper.LoadSingle(this.Context, tempID, WorkFlowTemplateModel.WorkFlowTemplateModelType);
            // 草 稿 箱 业 务 单 据
            DynamicObject formData = BusinessDataServiceHelper.LoadSingle(this.View.Context, pkValue, this.View.BillBusinessInfo.GetDynamicObjectType());
            if (templateModel == null || formData == null)
            {
                this.View.ShowMessage(ResManager.LoadKDString("列表数据删除失败！", "002406030017827", SubSystemType.WF));
                return;
            }
            object formKeyValue = formData["PkValue"];
            string fromID = templateModel.FormID;
            // The template's FormID names the business bill's form, whose metadata is needed to
            // delete the bill.
            FormMetadata meta = MetaDataServiceHelper.Load(this.View.Context, fromID, true) as FormMetadata;

            InvokeFormOperation4WfParam invokeFormOperationWfParam = new InvokeFormOperation4WfParam(FormOperationEnum.Delete.ToString(), true);
            // Deletes the draft first through the workflow form operation. The bill is deleted
            // only in the callback and only when that step succeeded, so a failed draft delete
            // leaves both records.
            this.View.InvokeFormOperation4Wf(invokeFormOperationWfParam, new CallBackWfAfterOperation(e =>
            {
                // The view is pushed before the result is checked, so it is updated on failure
                // too.
                this.View.SendDynamicFormAction(this.View);
                if (e.IsSuccess)
                {
                    // 删除草稿箱 
                    var result = BusinessDataServiceHelper.Delete(this.View.Context, meta.BusinessInfo, new object[] { formKeyValue });
                    if (result.IsSuccess)
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("列表数据删除成功！", "002406030017824", SubSystemType.WF));
                    }
                    else
                    {
                        this.View.ShowMessage(ResManager.LoadKDString("列表数据删除失败！", "002406030017827", SubSystemType.WF));
                    }
                }
            }));
        }

        /// <summary>
        /// 检查业务数据是否被修改，导致数据丢失
        /// </summary>
        /// <param name="formKeyValue"></param>
        /// <returns></returns>
        private bool CheckDataExist(object formKeyValue, WorkFlowTemplateModel model)
        {
            bool result = true;
            // A null model comes from GetWorkflowModel when the draft or its template can't be
            // loaded.
            if (model == null)
            {
                result = false;
                // 当模板对应的数据已被删除，则提示
                DeleteNoDataDraft(ResManager.LoadKDString("该草稿对应的流程模板配置信息已不存在，无法进行操作，是否删除该草稿的信息？", "002406000028936", SubSystemType.WF));
                return result;
            }
            /*
             * 先判断数据是否存在。
             * 如果不存在则提示是否删除
             */
            FormMetadata meta = MetaDataServiceHelper.Load(this.View.Context, model.FormID, true) as FormMetadata;
            OperateOption option = OperateOption.Create();
            option.SetThrowExceptionWhenNotFind(false);
            //obj=null则不存在
            DynamicObject obj = BusinessDataServiceHelper.LoadSingle(this.View.Context, formKeyValue, meta.BusinessInfo.GetDynamicObjectType(), option);
            if (obj == null)
            {
                result = false;
                DeleteNoDataDraft(ResManager.LoadKDString("该草稿对应的单据信息已在列表中删除,是否删除该草稿的信息？", "002406030017830", SubSystemType.WF));
            }
            else
            {
                //opt=12090 草稿箱编辑页面的数据，编辑后修改组织，草稿没去删除，导致查看单据报错
                string ver_OrgID = "";
                // Forms without a main organization field skip the organization check and open.
                OrgField field = meta.BusinessInfo.MainOrgField;
                if (field != null)
                {
                    ver_OrgID = Convert.ToString(field.RefIDDynamicProperty.GetValue(obj));
                    // An empty template OrgID also skips the check; otherwise the bill's current
                    // organization must equal it, compared ignoring case. Example: template OrgID
                    // 100 and bill organization now 200 means opening is refused and deleting the
                    // draft is offered.
                    if (!string.IsNullOrWhiteSpace(model.OrgID) && !model.OrgID.EqualsIgnoreCase(ver_OrgID))
                    {
                        result = false;
                        DeleteNoDataDraft(ResManager.LoadKDString("单据已修改，是否要删除草稿箱信息？", "002406030017833", SubSystemType.WF));
                        return result;
                    }
                }
            }

            return result;
        }

        #endregion

    }
}
