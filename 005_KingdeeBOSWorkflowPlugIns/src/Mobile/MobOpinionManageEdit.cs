/*
 * Drives the mobile edit form for an approval-opinion template. After data is bound, InitData
 * fills defaults for a new record and ShowControl sets which proxy fields show. The save button
 * sets _closeViewOperationId from the bill's document status and then starts a save.
 * AfterDoOperation chains each successful save into a submit and each successful submit into an
 * audit. The chain stops when the operation whose id matches _closeViewOperationId succeeds; that
 * refreshes the parent view and closes this one. A document status of "B" or "C" ends the chain
 * right after the save.
 */
using System;
using System.ComponentModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Mobile.PlugIn;
using Kingdee.BOS.Util;

namespace Kingdee.BOS.Workflow.PlugIns.Mobile
{
    /// <summary>
    /// 移动审批意见模版管理
    /// </summary>
    [Description("移动审批意见模版管理单据")]
    public class MobOpinionManageEdit : AbstractMobileBillPlugin
    {
        /// <summary>
        /// 名称
        /// </summary>
        private const string FNAMEPROXYKEY = "FNameProxy";

        /// <summary>
        /// 单据类型
        /// </summary>
        private const string FOBJECTTYPEIDPROXYKEY = "FObjectTypeIdProxy";

        /// <summary>
        /// 业务类型
        /// </summary>
        private const string FBILLTYPEPROXYKEY = "FBillTypeProxy";

        /// <summary>
        /// 审批选择方式
        /// </summary>
        private const string FAPPROVALTYPEPROXYKEY = "FApprovalTypeProxy";

        /// <summary>
        /// 编码
        /// </summary>
        private const string FNUMBERPROXYKEY = "FNumberProxy";

        /// <summary>
        /// 私有
        /// </summary>
        private const string FISPRIVATEPROXYKEY = "FIsPrivateProxy";

        /// <summary>
        /// 保存操作
        /// </summary>
        private const string FTABSAVEKEY = "FTabSave";

        /// <summary>
        /// 返回操作
        /// </summary>
        private const string FTABBACKKEY = "FTabBack";

        /// <summary>
        /// 单据状态
        /// </summary>
        private const string FDOCUMENTSTATUSINBILLKEY = "FDocumentStatus";

        /// <summary>
        /// Id of the operation whose success ends the chain in AfterDoOperation and closes the
        /// form; Save resets it to audit or save before every save it starts.
        /// </summary>
        private long _closeViewOperationId = FormOperation.Operation_Audit;

        private bool _needAudit = true;

        public override void AfterBindData(EventArgs e)
        {
            base.AfterBindData(e);
            // InitData acts only on new records, while ShowControl runs in every status.
            InitData();
            ShowControl();
        }

        public override void ButtonClick(ButtonClickEventArgs e)
        {
            base.ButtonClick(e);
            // Only the save and back keys are handled here; any other key gets only the base
            // handling.
            switch (e.Key)
            {
                case FTABSAVEKEY: // 保存
                    Save();
                    break;
                case FTABBACKKEY: // 返回
                    Back();
                    break;
            }
        }


        /// <summary>操作完成后，在插件里会触发</summary>
        /// <param name="e">操作后事件对象</param>
        public override void AfterDoOperation(AfterDoOperationEventArgs e)
        {
            base.AfterDoOperation(e);
            // A missing or failed result ends the chain: no further operation is invoked and the
            // form stays open.
            if (e.OperationResult == null || !e.OperationResult.IsSuccess)
            {
                return;
            }

            // A successful operation other than the closing one moves the chain one step. For
            // example, with the audit target, save leads to submit, submit leads to audit, and the
            // audit then falls through to the close below. Any other operation just returns.
            if (e.Operation.OperationId != _closeViewOperationId)
            {
                if (e.Operation.OperationId == FormOperation.Operation_Save)   // 保存操作
                {
                    this.View.InvokeFormOperation(FormOperationEnum.Submit);
                }
                else if (e.Operation.OperationId == FormOperation.Operation_Submit) // 提交
                {
                    this.View.InvokeFormOperation(FormOperationEnum.Audit);
                }
                return;
            }

            // The parent is refreshed before this view closes, so it shows the saved template.
            if (this.View.ParentFormView != null)
            {
                this.View.ParentFormView.Refresh();
            }
            this.View.Close();
        }

        public override void PreOpenForm(PreOpenFormEventArgs e)
        {
            base.PreOpenForm(e);
            e.OpenParameter.SyncCallBackAction = false;
        }

        /// <summary>
        /// 显隐权限
        /// </summary>
        protected virtual void ShowControl()
        {
            // In view status the name, object type, bill type and approval type proxies are shown
            // enabled and the number is hidden. The private flag is hidden in every status.
            bool isView = View.OpenParameter.Status == OperationStatus.VIEW;
            if (isView)
            {
                this.SetControl(FNAMEPROXYKEY, true);
                this.SetControl(FOBJECTTYPEIDPROXYKEY, true);
                this.SetControl(FBILLTYPEPROXYKEY, true);
                this.SetControl(FAPPROVALTYPEPROXYKEY, true);
                this.SetControl(FNUMBERPROXYKEY, false);
            }
            this.SetControl(FISPRIVATEPROXYKEY, false);
        }

        /// <summary>
        /// 初始化数据
        /// </summary>
        protected virtual void InitData()
        {
            // Defaults apply only to new records: approval type "0" and private flag "1". The "1"
            // is the value the management list's filter FIsPrivate = '1' selects.
            if (this.View.OpenParameter.Status != OperationStatus.ADDNEW)
            {
                return;
            }
            this.Model.SetValue(FAPPROVALTYPEPROXYKEY, "0");
            this.View.UpdateView(FAPPROVALTYPEPROXYKEY);
            this.Model.SetValue(FISPRIVATEPROXYKEY, "1");
            this.View.UpdateView(FISPRIVATEPROXYKEY);
        }

        /// <summary>
        /// 保存
        /// </summary>
        protected virtual void Save()
        {
            string documentStatus = Convert.ToString(this.View.BillModel.GetValue(FDOCUMENTSTATUSINBILLKEY));
            // Any status other than "B" or "C", including an empty one, keeps the full save,
            // submit and audit chain. "B" or "C" closes the form as soon as the save succeeds.
            _needAudit = !StringUtils.EqualsIgnoreCase(documentStatus, "B") && !StringUtils.EqualsIgnoreCase(documentStatus, "C");
            _closeViewOperationId = _needAudit ? FormOperation.Operation_Audit : FormOperation.Operation_Save;
            View.InvokeFormOperation(FormOperationEnum.Save);
        }

        /// <summary>
        /// 返回
        /// </summary>
        private void Back()
        {
            if(this.View == null)
            {
                return;
            }
            // The change flags on both models are cleared before Close, so edits made since the
            // last save are dropped rather than kept as pending changes.
            if (this.View.Model != null && this.View.Model.DataChanged)
            {
                this.View.Model.DataChanged = false;
            }
            if (this.View.BillModel != null && this.View.BillModel.DataChanged)
            {
                this.View.BillModel.DataChanged = false;
            }
            this.View.Close();
        }

        /// <summary>
        /// A missing control is ignored. Visibility is set and, unless isUpdateView is false,
        /// pushed with UpdateView. The disabled property is written only for shown controls, so
        /// hiding a control leaves that property unchanged.
        /// </summary>
        private void SetControl(string key, bool isShow, bool disabled = false, bool isUpdateView = true)
        {
            var control = this.View.GetControl(key);
            if (control == null)
            {
                return;
            }

            control.Visible = isShow;
            if (isUpdateView)
            {
                this.View.UpdateView(key);
            }

            if (!isShow)
            {
                return;
            }
            control.SetCustomPropertyValue("disabled", disabled);
        }
    }
}
