/*
 * Runs a form for choosing the receivers of a pass-round assignment. On initialize it loads the
 * approval assignment named by the "assignId" parameter and builds flow design context data for a
 * message action on the assignment's object type. It then reads any earlier selection from the
 * parent view's session under "_WF_Members" and embeds a participant form in the FPanelParticipant
 * panel. Save asks that child form to save, stores the result in the parent session, returns it to
 * the parent window and closes; cancel only closes.
 */
using Kingdee.BOS;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.DynamicForm.PlugIn.ControlModel;
using Kingdee.BOS.Core.Metadata;
using Kingdee.BOS.Core.Metadata.EntityElement;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Core.Msg;
using Kingdee.BOS.Core.SqlBuilder;
using Kingdee.BOS.Mobile.ServiceHelper;
using Kingdee.BOS.Orm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Orm.Metadata.DataEntity;
using Kingdee.BOS.ServiceHelper;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Assignment;
using Kingdee.BOS.Workflow.Contracts;
using Kingdee.BOS.Workflow.Elements;
using Kingdee.BOS.Workflow.Model;
using Kingdee.BOS.Workflow.Models.Assignment;
using Kingdee.BOS.Workflow.Models.ServiceArgs;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.Workflow.ServiceHelper;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Web;
using Kingdee.BOS.Workflow.ActionEvents;

namespace Kingdee.BOS.Workflow.PlugIns.Assignment
{
    /// <summary>
    /// 传阅接收人界面插件
    /// </summary>
    [Description("传阅接收人界面插件")]
    public class PassRoundReceiverEdit : AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Page id of the embedded participant form, kept so GetReceiverValue can find that child
        /// view again.
        /// </summary>
        private string _participantPageId;
        private const string FPanelParticipant = "FPanelParticipant";
        protected PlugInHelper.FlowDesignContextData _flowDesignContextData;

        /// <summary>
        /// Loaded in OnInitialize; its ObjectTypeId feeds both the context data and the participant
        /// form, so it must be set before SetReceiverValue runs.
        /// </summary>
        private ApprovalAssign _policy;

        private void SetReceiverValue()
        {
            const string panelContainerId = FPanelParticipant;

            // The _members list itself is handed to the participant form, and GetReceiverValue
            // later reads this same list after sending the child its Save event.
            _participantPageId = PlugInHelper.ParticipantHelper.ShowParticipantOnlyForm(this.View, panelContainerId, _policy.ObjectTypeId, _members, this._flowDesignContextData);
        }

        private List<IMember> GetReceiverValue()
        {
            var participantForm = this.View.GetView(_participantPageId);
            // If the child view is no longer found, no Save event is sent and _members is returned
            // as it stands.
            if (participantForm != null)
            {
                ((IDynamicFormViewService)participantForm).CustomEvents(this.View.PageId, "Save", "");
            }

            // Returns a new list, so later changes to _members do not alter the list stored in the
            // session.
            var result = new List<IMember>();
            result.AddRange(this._members);
            return result;
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            base.AfterCreateNewData(e);
        }

        public override void OnInitialize(InitializeEventArgs e)
        {
            base.OnInitialize(e);

            // Throws if the "assignId" parameter is missing; the cast requires the custom
            // parameters to be a Dictionary<string, object>.
            var assignId = ((Dictionary<string, object>)e.Paramter.GetCustomParameters())["assignId"].ToString();
            _policy = Kingdee.BOS.Workflow.ServiceHelper.AssignmentServiceHelper.GetApprovalAssignByAssignId(this.Context, assignId);

            var actionEventExtend = new ActionEventExtend();
            var messageAction = new MessageAction();
            actionEventExtend.ActionEvent = messageAction;
            actionEventExtend.FormId = _policy.ObjectTypeId;
            this._flowDesignContextData = new FlowDesignContextData(this.Context, actionEventExtend);

            object members = null;
            ((Dictionary<string, object>)this.View.ParentFormView.Session).TryGetValue("_WF_Members", out members);
            if (members != null)
            {
                _members = members as List<IMember>;
            }

            // Must run last, because the participant form needs both _policy and
            // _flowDesignContextData.
            SetReceiverValue();
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            base.BarItemClick(e);

            // Keys are upper-cased, so any casing of the toolbar key matches; other keys do
            // nothing.
            switch (e.BarItemKey.ToUpper())
            {
                case "TBSAVE":
                    this.ReturnDesignData();
                    break;
                case "TBCANCEL":
                    this.View.Close();
                    break;
            }
        }

        private void ReturnDesignData()
        {
            List<IMember> reusltMembers = this.GetReceiverValue();

            ((Dictionary<string, object>)this.View.ParentFormView.Session)["_WF_Members"] = reusltMembers;
            View.ReturnToParentWindow(reusltMembers);
            View.Close();
        }

        /// <summary>
        /// Starts empty, so a form opened with no stored members shows none and returns an empty
        /// list.
        /// </summary>
        private List<IMember> _members = new List<IMember>();
    }
}
