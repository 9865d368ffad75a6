/*
 * Base plugin for participant edit forms that hand their member grid to an IMemberHandler of type
 * T. OnInitialize takes the handler out of the parent view's session, keyed by the
 * ParticipantTypeId custom parameter, and AfterCreateNewData lets it fill the grid. Later edits to
 * the handler's FieldKey column, and row deletions, are reported to the parent form through
 * FireMemberChanged. Subclasses open the context and variable selection forms through the
 * protected Show methods, whose callbacks write into the ContextKey and ContextName columns; the
 * subclass must set those. When the session held no handler, MemberHandler stays null and the grid
 * is not filled.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Metadata.FormElement;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.ServiceHelper;
using System;
using System.ComponentModel;
using Json = Newtonsoft.Json;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 参与人设计界面，插件基类
    /// </summary>
    [Description("参与人设计界面，插件基类")]
    public class BaseMembersEdit<T> : AbstractDynamicFormPlugIn where T : IMemberHandler
    {
        /// <summary>参与人类型ID</summary>
        protected string ParticipantTypeId = string.Empty;
        protected string BillFormId = "";
        protected T MemberHandler;
        /// <summary>参与人值字段的上下文字段key</summary>
        protected string ContextKey;
        /// <summary>参与人值字段的上下文字段名称</summary>
        protected string ContextName;
        /// <summary>
        /// True only while AfterCreateNewData fills the grid, so row deletions during that fill do
        /// not call FireMemberChanged.
        /// </summary>
        private bool _isDataInitialize;

        #region 重写方法

        /// <summary>
        /// OnInitialize（重用界面时，可根据可选参数处理业务）
        /// </summary>
        /// <param name="e"></param>
        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);
            // The custom parameter replaces ParticipantTypeId only when it is present; a null
            // parameter keeps the field's current value.
            var typeId = e.Paramter.GetCustomParameter("ParticipantTypeId");
            if (typeId != null)
            {
                ParticipantTypeId = Convert.ToString(typeId);
            }

            if (!string.IsNullOrWhiteSpace(ParticipantTypeId) && this.View.ParentFormView != null)
            {
                //如果在session中有数据，则代表吸取某一个参与人方式的成员列表数据供设置界面使用
                object memberHandler = null;
                // The session entry is a one-shot hand-off: it is nulled and removed on first
                // read. A second form opened for the same type id therefore gets no handler.
                if (this.View.ParentFormView.Session.TryGetValue(ParticipantTypeId, out memberHandler))
                {
                    this.View.ParentFormView.Session[ParticipantTypeId] = null;
                    this.View.ParentFormView.Session.Remove(ParticipantTypeId);

                    if (memberHandler != null)
                    {
                        // The cast to T throws if the session holds a handler of another type.
                        this.MemberHandler = (T)memberHandler;
                    }
                }
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            _isDataInitialize = true;
            if (this.MemberHandler != null)
            {
                this.MemberHandler.SetReceivers(this.View);
            }
            _isDataInitialize = false;
        }

        /// <summary>
        /// Every row deletion outside the initial fill notifies the parent, whichever grid it came
        /// from.
        /// </summary>
        public override void AfterDeleteRow(AfterDeleteRowEventArgs e)
        {
            if (!_isDataInitialize)
            {
                FireMemberChanged();
            }
        }

        /// <summary>
        /// 插件事件
        /// </summary>
        /// <param name="e"></param>
        public override void DataChanged(DataChangedEventArgs e)
        {
            if (this.MemberHandler != null)
            {
                //如果是参与人字段改变了
                if (StringUtils.EqualsIgnoreCase(e.Field.Key, this.MemberHandler.FieldKey))
                {
                    FireMemberChanged();
                    return;
                }
            }
        }
        #endregion

        /// <summary>
        /// 打开上下文设置界面
        /// </summary>
        /// <param name="contextData"></param>
        protected void ShowDesignContextForm(JSONArray contextData)
        {
            WorkflowPlugInHelper.ShowDesignContextDynamicForm(this.View, Json.JsonConvert.SerializeObject(contextData), SetReferenceReturnData);
        }

        /// <summary>
        /// 打开公共变量选择界面
        /// </summary>
        /// <param name="contextData"></param>
        /// <param name="selectedField">被选中的字段列表</param>
        protected void ShowVariableSelectForm(JSONArray contextData, System.Collections.Generic.List<string> selectedField)
        {
            WorkflowPlugInHelper.ShowVariableSelectDynamicForm(this.View, Json.JsonConvert.SerializeObject(contextData),
                selectedField, SetVariableSelectReturnData);
        }

        private void SetReferenceReturnData(FormResult result)
        {
            if (result.ReturnData == null)
                return;

            // The return data is expected as a KeyValuePair<string, string>. The key goes to
            // ContextKey and the value to ContextName on the current row of the handler's grid.
            var data = (System.Collections.Generic.KeyValuePair<string, string>)result.ReturnData;

            var entKey = MemberHandler.EntityKey;
            var rIndex = this.View.Model.GetEntryCurrentRowIndex(entKey);
            this.View.Model.SetValue(ContextKey, data.Key, rIndex);
            this.View.Model.SetValue(ContextName, data.Value, rIndex);
        }

        private void SetVariableSelectReturnData(FormResult result)
        {
            if (result.ReturnData == null)
                return;

            var dataList = (System.Collections.Generic.List<EnumItem>)result.ReturnData;

            var entKey = MemberHandler.EntityKey;
            //删除原数据集合
            var rIndex = 0;
            // A non-null list replaces every row of the handler's grid with one new row per item.
            // rIndex follows the row just created, and the caption is taken for the user's locale.
            if (dataList != null)
            {
                this.View.Model.DeleteEntryData(entKey);
                foreach (var data in dataList)
                {
                    this.View.Model.CreateNewEntryRow(entKey);

                    this.View.Model.SetValue(ContextKey, data.Value, rIndex);
                    this.View.Model.SetValue(ContextName, data.Caption[this.Context.UserLocale.LCID], rIndex);

                    rIndex++;
                }
                // Refreshes the whole entity at once after all rows are written.
                View.UpdateView(entKey);
            }
        }

        /// <summary>
        /// 调用成员处理器，通知成员发生了改变
        /// </summary>
        protected void FireMemberChanged()
        {
            //如果不需要刷新出现本界面的界面，则不要启动，用于条件控件设置界面
            if (this.View.Session != null && this.View.Session.ContainsKey("RefreshParentView") && ObjectUtils.Object2String(this.View.Session["RefreshParentView"]) == "false")
            {
                // If the session flag RefreshParentView is set to the string "false", the
                // notification is skipped entirely, for example on the condition control setting
                // form.
                return;
            }

            // Otherwise the parent is notified only if it implements IDynamicFormViewService. The
            // "MemberChanged" custom event carries this page id and the participant type id, and
            // SendDynamicFormAction then sends the parent view's pending actions.
            if (View.ParentFormView is IDynamicFormViewService)
            {
                //此事件类似于OnLoad，多次OnLoad可能会影响界面回填设计界面缓存，
                //传入标示是否服务器端参与人变化，可以在参与人设计界面做相关遍历处理
                (View.ParentFormView as IDynamicFormViewService).CustomEvents(this.View.PageId, "MemberChanged", ParticipantTypeId);
                this.View.SendDynamicFormAction(this.View.ParentFormView);
            }
        }
    }
}
