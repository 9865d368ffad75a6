/*
 * Edits one workflow-role-group entry of a combination participant in a dialog opened from a
 * parent form. On initialize it consumes any row the parent left under the shared session key, and
 * AfterCreateNewData fills the group, department and organization fields from it when it holds a
 * group member. Lookups on the department or organization name open a process-context picker fed
 * from the design context. The picker's callbacks store the chosen key and name. OK turns the
 * fields into a group member with a remark and returns it to the parent.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.WorkflowMember;
using System;
using System.Collections.Generic;

using System.Text;
using System.Web.Script.Serialization;

namespace Kingdee.BOS.Workflow.PlugIns.Participant
{
    [Kingdee.BOS.Util.HotUpdate]
    public class CombinationWFRoleGroupEdit : Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// Serialized design context from the "DesignContext" parameter, parsed again on each F7
        /// lookup.
        /// </summary>
        string _contextData;
        /// <summary>
        /// Row returned to the parent; its Member and Remark are set only when OK succeeds.
        /// </summary>
        CombinationMemberRow _returnData = new CombinationMemberRow();
        /// <summary>
        /// Row taken from the parent's session for editing, or null when none was left there.
        /// </summary>
        CombinationMemberRow _memberData;

        public override void OnInitialize(InitializeEventArgs e)
        {
            this._contextData = Convert.ToString(e.Paramter.GetCustomParameter("DesignContext"));
            object customSessionCache = null;
            // The role editor uses this key too; the row is read here only if this dialog opens.
            this.View.ParentFormView.Session.TryGetValue("SessionKey_CombinationMemberRow", out customSessionCache);
            if (customSessionCache != null)
            {
                // Clearing and removing the entry means the row is consumed by this dialog alone.
                this.View.ParentFormView.Session["SessionKey_CombinationMemberRow"] = null;
                this.View.ParentFormView.Session.Remove("SessionKey_CombinationMemberRow");
                this._memberData = customSessionCache as CombinationMemberRow;
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            if (this._memberData == null) return;
            // A row holding any other member kind is ignored, so the fields stay at their
            // defaults.
            WFRoleGroupMember data = this._memberData.Member as WFRoleGroupMember;
            if (data != null)
            {
                // The group field is set by Id, and each of department and organization gets both
                // a key field and a name field.
                this.Model.SetValue("FWFRoleGroup", (data as BaseMember).Id);
                this.Model.SetValue("FDeptId", data.DepartmentKey);
                this.Model.SetValue("FDeptName", data.DepartmentName);
                this.Model.SetValue("FOrgId", data.OrgKey);
                this.Model.SetValue("FOrgName", data.OrgName);
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            // Both context entries are extracted up front, before the field key is known.
            var contextData = js.Deserialize<Dictionary<string, object>>(this._contextData);
            string deptContextData = js.Serialize(contextData["DesignContextDataForDepartment"]);
            string orgContextData = js.Serialize(contextData["DesignContextDataForOrganization"]);

            // Department and organization name lookups open the same picker form, each with its
            // own slice of the context.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FDeptName"))
            {
                DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                showParameter.FormId = "WF_D_ProcessContext";
                showParameter.CustomParams.Add("DesignContext", deptContextData);
                // The picker result arrives later through the callback, not as a return value.
                View.ShowForm(showParameter, new Action<FormResult>(this.SetReferenceReturnDeptData));
            }
            else if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FOrgName"))
            {
                DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                showParameter.FormId = "WF_D_ProcessContext";
                showParameter.CustomParams.Add("DesignContext", orgContextData);
                View.ShowForm(showParameter, new Action<FormResult>(this.SetReferenceReturnOrgData));
            }
        }

        public override void BarItemClick(BarItemClickEventArgs e)
        {
            // Every bar item other than OK closes the dialog and returns nothing.
            if (StringUtils.EqualsIgnoreCase(e.BarItemKey, "tbOk"))
            {
                this.SetReturnData();
            }
            else
            {
                View.Close();
            }
        }

        void SetReferenceReturnDeptData(FormResult result)
        {
            // A null result means nothing was picked, and the fields keep their values.
            if (result.ReturnData == null) return;
            // The picker's ReturnData is cast to a key/name pair, which is stored as id and
            // display name.
            KeyValuePair<string, string> data = (KeyValuePair<string, string>)result.ReturnData;
            View.Model.SetValue("FDeptId", data.Key);
            View.Model.SetValue("FDeptName", data.Value);
        }

        void SetReturnData()
        {
            // The member is built fresh on each OK, so nothing is carried over from the row being
            // edited.
            WFRoleGroupMember member = new WFRoleGroupMember();
            // OK requires a chosen group; with the field empty the dialog stays open and returns nothing.
            DynamicObject data = this.Model.GetValue("FWFRoleGroup") as DynamicObject;
            if (data == null) return;
            // Id and Name come from the referenced group record, not from the row that was loaded.
            member.Id = data["Id"].ToString();
            member.Name = data["Name"].ToString();
            // Empty or missing fields are stored as empty strings.
            member.DepartmentKey = Convert.ToString(this.Model.GetValue("FDeptId") ?? string.Empty);
            member.DepartmentName = Convert.ToString(this.Model.GetValue("FDeptName") ?? string.Empty);
            member.OrgKey = Convert.ToString(this.Model.GetValue("FOrgId") ?? string.Empty);
            member.OrgName = Convert.ToString(this.Model.GetValue("FOrgName") ?? string.Empty);
            this._returnData.Member = member;
            // For example, group Reviewers with blank department and organization Head Office
            // gives the remark "Reviewers- Head Office".
            this._returnData.Remark = this.GetRemark(member);
            View.ReturnToParentWindow(this._returnData);
            View.Close();
        }

        void SetReferenceReturnOrgData(FormResult result)
        {
            // Closing the picker without a choice leaves the organization fields unchanged.
            if (result.ReturnData == null) return;
            KeyValuePair<string, string> data = (KeyValuePair<string, string>)result.ReturnData;
            View.Model.SetValue("FOrgId", data.Key);
            View.Model.SetValue("FOrgName", data.Value);
        }

        /// <summary>
        /// Builds the remark from the group name, adding "- " and each of the department and
        /// organization names only when it is not blank.
        /// </summary>
        string GetRemark(WFRoleGroupMember member)
        {
            StringBuilder builder = new StringBuilder();
            builder.Append((member as BaseMember).Name);
            if (!string.IsNullOrWhiteSpace(member.DepartmentName) && !string.IsNullOrWhiteSpace(member.DepartmentName))
            {
                builder.Append("- ");
                builder.Append(member.DepartmentName);
            }
            if (!string.IsNullOrWhiteSpace(member.OrgName) && !string.IsNullOrWhiteSpace(member.OrgName))
            {
                builder.Append("- ");
                builder.Append(member.OrgName);
            }
            return builder.ToString();
        }
    }
}
