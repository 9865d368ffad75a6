/*
 * Bill plugin for forms opened inside the workflow designer. While the business info is being set
 * up, it reads the open parameters (ControlType, TemplateId, TemplateDetailId, ActivityId, VerId
 * and orgId) and loads a field control collection from the workflow template service. It then uses
 * that collection to raise must-input flags on a copy of the form metadata. After binding and
 * after each view-state update, it hides the main menu, applies per-field visibility, lock and
 * must-input settings, and disables the parent's save and draft buttons when ControlType is 0. It
 * also locks the organization fields. New data gets its organization fields filled from orgId.
 * Every later handler depends on the state that GetParams stores in the fields.
 */
using System;
using System.Linq;
using Kingdee.BOS.Core.Bill.PlugIn;

namespace Kingdee.BOS.Business.Bill.PlugIn
{
    /// <summary>
    /// 工作流设计器中所使用的单据插件，相关事件在新单页面下触发，用于控制工作流设计器中的界面控件
    /// </summary>
    [Kingdee.BOS.Util.HotUpdate]
    public class WorkflowControl : AbstractBillPlugIn
    {
        /// <summary>
        /// 字段控制集合
        /// </summary>
        Kingdee.BOS.Workflow.Models.Template.Config.ElementControlCollection _eleCtrCollection;
        /// <summary>
        /// Defaults to 1. A value of 0 loads control settings by template id, and 1 loads them by
        /// template detail id plus version and activity.
        /// </summary>
        int _controlType = 1;
        /// <summary>
        /// -1 means no template id was passed.
        /// </summary>
        long _templateId = -1;
        /// <summary>
        /// -1 means no detail id was passed. Any other value, negative or not, counts as set.
        /// </summary>
        long _templateDetailId = -1;
        string _activityId = "";
        string _verId = "";
        /// <summary>
        /// 组织对象Id
        /// </summary>
        string _orgId = "";

        /// <summary>
        /// 打开界面前（重新获取界面样式，变更控件参数）
        /// </summary>
        /// <param name="e"></param>
        public override void OnSetBusinessInfo(Kingdee.BOS.Core.DynamicForm.PlugIn.Args.SetBusinessInfoArgs e)
        {
            // GetParams has to run here, because this is the earliest event shown and every later
            // handler reads the fields it fills.
            base.OnSetBusinessInfo(e);
            GetParams();
            if (_eleCtrCollection != null)
            {
                //重新取创建界面控件需要的BusinessInfo，避免影响到其他链接此界面的方案。
                Kingdee.BOS.Core.Metadata.FormMetadata oldMeta = (Kingdee.BOS.Core.Metadata.FormMetadata)Kingdee.BOS.Util.ObjectUtils.CreateCopy(base.View.OpenParameter.FormMetaData);
                Kingdee.BOS.Core.Metadata.BusinessInfo oldInfo = oldMeta.BusinessInfo;
                // Only fields whose MustInput is 0 are raised, and only when the control asks for
                // it. A field already at 1 is never lowered, and keys not found on the form are
                // skipped.
                foreach (Kingdee.BOS.Workflow.Models.Template.Config.FieldElementControl ctr in _eleCtrCollection.FieldElementCollection)
                {
                    Kingdee.BOS.Core.Metadata.FieldElement.Field field = oldInfo.GetField(ctr.Key);
                    if (field != null && field.MustInput == 0)
                    {
                        field.MustInput = ctr.MustInput ? 1 : 0;
                    }
                }
                // Both the business info and the bill business info point to the same modified
                // copy.
                e.BusinessInfo = oldInfo;
                e.BillBusinessInfo = oldInfo;
            }
        }
        //获取参数
        private void GetParams()
        {
            Kingdee.BOS.Core.Bill.BillOpenParameter view = base.View.OpenParameter;
            object type = view.GetCustomParameter("ControlType");
            if (type != null)
            {
                // Convert.ToInt32 accepts any convertible value, such as a boxed number or a
                // numeric string. Text that is not numeric throws.
                this._controlType = Convert.ToInt32(type);
            }
            type = view.GetCustomParameter("TemplateId");
            if (type != null)
            {
                this._templateId = Convert.ToInt64(type);
            }
            type = view.GetCustomParameter("TemplateDetailId");
            if (type != null)
            {
                this._templateDetailId = Convert.ToInt64(type);
            }
            // Non-string values become null through the as cast.
            this._activityId = view.GetCustomParameter("ActivityId") as string;
            this._verId = view.GetCustomParameter("VerId") as string;
            if (this._controlType == 0)
            {
                if (this._templateId > -1)
                {
                    // The template id is narrowed to int, so a value outside the Int32 range makes
                    // Convert.ToInt32 throw.
                    this._eleCtrCollection = Kingdee.BOS.Workflow.ServiceHelper.WorkflowTemplateServiceHelper.GetDraffStatueControl(Convert.ToInt32(this._templateId), base.View.Context);
                }
            }
            else if (this._controlType == 1)
            {
                // This test amounts to "not equal to -1". For example, -1 skips the load, while 0
                // or -5 go on to the version and activity check.
                if (this._templateDetailId > -1L || this._templateDetailId < -1L)
                {
                    // The load needs both VerId and ActivityId to be non-blank. Otherwise
                    // _eleCtrCollection stays null and no field control is applied.
                    if (!(string.IsNullOrWhiteSpace(this._verId) || string.IsNullOrWhiteSpace(this._activityId)))
                    {
                        this._eleCtrCollection = Kingdee.BOS.Workflow.ServiceHelper.WorkflowTemplateServiceHelper.GetActivityControl(Convert.ToInt32(this._templateDetailId), this._verId, this._activityId, base.View.Context);
                    }
                }
            }
            // The as cast leaves _orgId null when the parameter is missing or not a string.
            this._orgId = base.View.OpenParameter.GetCustomParameter("orgId", true) as string;
        }
        /// <summary>
        /// 绑定后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterBindData(EventArgs e)
        {
            // Control states are applied again after every bind and every view-state update, so a
            // refresh does not bring back the original menu or field states.
            this.SetControlsStatus();
        }
        /// <summary>
        /// 状态更新界面显示后触发
        /// </summary>
        /// <param name="e"></param>
        public override void AfterUpdateViewState(EventArgs e)
        {
            this.SetControlsStatus();
        }
        /// <summary>
        /// 新增数据后
        /// </summary>
        /// <param name="e"></param>
        public override void AfterCreateNewData(EventArgs e)
        {
            // The organization is filled only when a new record is created, not when existing data
            // is bound.
            this.SetBill();
        }
        //设置界面控件
        private void SetControlsStatus()
        {
            // The menu is hidden first. Field settings follow, then the parent's buttons when
            // ControlType is 0, and the organization fields are locked last.
            HideMainMenu();
            if (this._eleCtrCollection != null)
            {
                foreach (Kingdee.BOS.Workflow.Models.Template.Config.FieldElementControl ctr in this._eleCtrCollection.FieldElementCollection)
                {
                    this.SetFieldControl(ctr);
                }
            }
            if (this._controlType == 0)
            {
                this.SetParentItem();//处理父视图的按钮状态
            }
            this.LockBill();
        }
        /// <summary>
        /// 隐藏菜单
        /// </summary>
        private void HideMainMenu()
        {
            Kingdee.BOS.Core.Metadata.BarElement.BarDataManager barDataManager = this.View.LayoutInfo.GetFormAppearance().Menu;
            if (barDataManager != null)
            {
                foreach (var v in barDataManager.BarItems)
                {
                    // Every item in the layout menu is hidden, whatever its action.
                    this.View.GetMainBarItem(v.Key).Visible = false;
                }
            }
        }
        /// <summary>
        /// 设置单据
        /// </summary>
        private void SetBill()
        {
            // A null or blank orgId leaves the organization fields as the form defaults set them.
            if (string.IsNullOrWhiteSpace(_orgId))
            {
                return;    
            }
            if (View.BusinessInfo.MainOrgField != null)
            {
                Kingdee.BOS.Core.Metadata.FieldElement.OrgField orgField = View.BusinessInfo.MainOrgField;
                SetOrgFieldValue(orgField);
            }
            // If the create-organization field is the main organization field, it is simply set
            // twice to the same value. Keys that do not resolve to an OrgField are ignored.
            if (!string.IsNullOrWhiteSpace(View.BusinessInfo.GetForm().CreateOrgFieldKey))
            {
                Kingdee.BOS.Core.Metadata.FieldElement.OrgField orgField = View.BusinessInfo.GetField(View.BusinessInfo.GetForm().CreateOrgFieldKey) as Kingdee.BOS.Core.Metadata.FieldElement.OrgField;
                if (orgField != null)
                {
                    SetOrgFieldValue(orgField);
                }
            }
        }

        private void SetOrgFieldValue(Kingdee.BOS.Core.Metadata.FieldElement.OrgField orgField)
        {
            // Writes the id first, then loads the full organization object by that id into the
            // reference property, so the id and the object agree.
            orgField.RefIDDynamicProperty.SetValue(Model.DataObject, _orgId);
            var orgDm = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.LoadSingle(base.Context, _orgId, orgField.RefFormDynamicObjectType);
            orgField.DynamicProperty.SetValue(Model.DataObject, orgDm);
        }

        /// <summary>
        /// 锁定单据
        /// </summary>
        private void LockBill()
        {
            // Locking needs only a non-null orgId, so an empty value also disables both
            // organization fields under the "workflowControl" key.
            if (_orgId != null)
            {
                if (_orgId != null && View.BusinessInfo.MainOrgField != null)
                {
                    View.StyleManager.SetEnabled(View.BusinessInfo.MainOrgField, "workflowControl", false);
                }
                var field = View.BusinessInfo.GetForm().CreateOrgFieldKey;
                if (_orgId != null && !string.IsNullOrWhiteSpace(field))
                {
                    View.StyleManager.SetEnabled(field, "workflowControl", false);
                }
            }
        }

        private void SetFieldControl(Kingdee.BOS.Workflow.Models.Template.Config.FieldElementControl ctr)
        {
            Kingdee.BOS.Core.Metadata.ControlElement.ControlAppearance ap = this.View.LayoutInfo.GetControlAppearance(ctr.Key);
            // Proxy field appearances and keys with no appearance are skipped entirely. Lock maps
            // to disabled, and visibility is copied as it is.
            if (ap != null && !(ap is Kingdee.BOS.Core.Metadata.FieldElement.ProxyFieldAppearance))
            {
                this.View.StyleManager.SetVisible(ap, "workflowControl", ctr.IsVisable);
                this.View.StyleManager.SetEnabled(ap, "workflowControl", !ctr.IsLock);

                Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.Control control = this.View.GetControl(ctr.Key);
                var fld = this.View.BusinessInfo.GetField(ctr.Key);
                if (control != null && fld != null)
                {
                    Kingdee.BOS.Core.Metadata.EntityElement.Entity entity = fld.Entity;
                    // Header and sub-header fields get the must-input marker on the control
                    // itself. Entry fields get it through their entry grid, looked up by the
                    // entity key.
                    if (entity is Kingdee.BOS.Core.Metadata.EntityElement.HeadEntity || entity is Kingdee.BOS.Core.Metadata.EntityElement.SubHeadEntity)
                    {
                        // The marker is set when either the field metadata or the workflow control
                        // requires input. It is never cleared here.
                        if (fld.MustInput==1 || ctr.MustInput)
                        {
                            control.SetCustomPropertyValue("MustInput", true);
                        }
                    }
                    else
                    {
                        if (fld.MustInput == 1 || ctr.MustInput)
                        {
                            var entryGrid = this.View.GetControl<Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.EntryGrid>(entity.Key);
                            entryGrid.SetMustInput(fld.Key, true);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 设置界面主菜单按钮状态
        /// </summary>
        /// <param name="ctr"></param>
        private void SetMainBarItemControl(Kingdee.BOS.Workflow.Models.Template.Config.BarItemElementControl ctr)
        {
            Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.BarItemControl bt = this.View.GetMainBarItem(ctr.Key);
            if (bt != null)
            {
                // Applies the control's visibility and lock settings to the matching main bar
                // item, if one exists. Lock is inverted into Enabled.
                bt.Visible = Convert.ToBoolean(ctr.IsVisable);
                bt.Enabled = !Convert.ToBoolean(ctr.IsLock);
            }
        }

        /// <summary>
        /// 隐藏工作流按钮
        /// </summary>
        private void HideWFOpBarItem()
        {
            //23为工作流对象
            Kingdee.BOS.Core.Metadata.BarElement.BarDataManager barDataManager = this.View.LayoutInfo.GetFormAppearance().Menu;
            // Loads every form operation type once, so each bar item's operations can be checked
            // for workflow support.
            var formOpType = Kingdee.BOS.ServiceHelper.BusinessDataServiceHelper.Load(this.View.Context, "BOS_FormOperationType").Select(p => (Kingdee.BOS.Core.Metadata.ElementMetadata.FormOperationType)p).ToList();
            foreach (Kingdee.BOS.Core.Metadata.BarElement.BarItem a in barDataManager.BarItems)
            {
                // Each matching click action carries the operation key as its first parameter.
                var acts = a.ClickActions.Where(p => p.ActionId == 23);
                foreach (var j in acts)
                {
                    var o = j.GetParameters()[0];
                    string opKey = o;
                    var op = this.View.BusinessInfo.GetForm().GetOperation(opKey);
                    if (op != null)
                    {
                        var c = formOpType.FirstOrDefault(p => p.Id == op.OperationId);
                        // A bar item is hidden as soon as one of its operations has a type that
                        // supports workflow. The break stops checking the rest of that item's
                        // actions.
                        if (c != null && c.IsSupportWF)
                        {
                            this.View.GetMainBarItem(a.Key).Visible = false;
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 当显示非独立设计器模版时，需要父视图的工具条确认与提交处于不可见状态
        /// </summary>
        private void SetParentItem()
        {
            Kingdee.BOS.Core.DynamicForm.IDynamicFormView parentView = this.View.ParentFormView;
            //父视图存在
            if (parentView != null && this.View.OpenParameter.Status == Kingdee.BOS.Core.Metadata.OperationStatus.EDIT)
            {
                Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.BarItemControl saveBar = parentView.GetMainBarItem("tbWF_Save");//获取父视图提交按钮
                Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel.BarItemControl draftBar = parentView.GetMainBarItem("tbWF_Draft");//获取父视图暂存按钮
                // Both buttons must exist. Once they are disabled, the change is sent to the
                // parent view asynchronously so its client updates.
                if (saveBar != null && draftBar != null)
                {
                    saveBar.Enabled = false;
                    draftBar.Enabled = false;
                    this.View.SendAynDynamicFormAction(parentView);
                }
            }
        }
    }
}
