/*
 * Edits one workflow-role entry of a combination participant in a dialog that a parent form opens.
 * On initialize it takes any row the parent left in its session and removes it, and
 * AfterCreateNewData copies that row's role, department and organization into the fields. Picking
 * the department or organization name opens a process-context form built from the design context
 * passed in. That form's callbacks write back the chosen key and name. OK builds a new role member
 * from the fields, adds a display remark and returns the row to the parent.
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
    public class CombinationWFRoleEdit : Kingdee.BOS.Core.DynamicForm.PlugIn.AbstractDynamicFormPlugIn
    {
        /// <summary>
        /// JSON text from the "DesignContext" custom parameter; BeforeF7Select parses it on every
        /// lookup and needs both its department and organization entries.
        /// </summary>
        string _contextData;
        /// <summary>
        /// Row handed back to the parent on OK; SetReturnData overwrites its Member and Remark each
        /// time.
        /// </summary>
        CombinationMemberRow _returnData = new CombinationMemberRow();
        /// <summary>
        /// Row being edited, or null when the parent stored none, in which case the fields start
        /// empty.
        /// </summary>
        CombinationMemberRow _memberData;

        public override void OnInitialize(InitializeEventArgs e)
        {
            this._contextData = Convert.ToString(e.Paramter.GetCustomParameter("DesignContext"));
            object customSessionCache = null;
            // The role-group editor reads the same session key, so whichever dialog opens takes
            // the row.
            this.View.ParentFormView.Session.TryGetValue("SessionKey_CombinationMemberRow", out customSessionCache);
            if (customSessionCache != null)
            {
                // The entry is cleared and removed so that a later dialog opened from this parent
                // does not pick up a stale row.
                this.View.ParentFormView.Session["SessionKey_CombinationMemberRow"] = null;
                this.View.ParentFormView.Session.Remove("SessionKey_CombinationMemberRow");
                this._memberData = customSessionCache as CombinationMemberRow;
            }
        }

        public override void AfterCreateNewData(EventArgs e)
        {
            if (this._memberData == null) return;
            // The stored member may be of another kind; anything other than a WFRoleMember leaves
            // the fields empty.
            WFRoleMember data = this._memberData.Member as WFRoleMember;
            if (data != null)
            {
                // The role field is set by Id, while department and organization are each stored
                // as a key field plus a display-name field.
                this.Model.SetValue("FWFRole", (data as BaseMember).Id);
                this.Model.SetValue("FDeptId", data.DepartmentKey);
                this.Model.SetValue("FDeptName", data.DepartmentName);
                this.Model.SetValue("FOrgId", data.OrgKey);
                this.Model.SetValue("FOrgName", data.OrgName);
            }
        }

        public override void BeforeF7Select(BeforeF7SelectEventArgs e)
        {
            JavaScriptSerializer js = new JavaScriptSerializer();
            // Both context entries are read before the field key is checked, so a lookup on any
            // field needs both of them present.
            var contextData = js.Deserialize<Dictionary<string, object>>(this._contextData);
            string deptContextData = js.Serialize(contextData["DesignContextDataForDepartment"]);
            string orgContextData = js.Serialize(contextData["DesignContextDataForOrganization"]);
            // Only the two name fields get the context picker, and the event args are left
            // unchanged for every field.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FDeptName"))
            {
                DynamicFormShowParameter showParameter = new DynamicFormShowParameter();
                showParameter.FormId = "WF_D_ProcessContext";
                showParameter.CustomParams.Add("DesignContext", deptContextData);
                // The callback runs after the picker closes and receives its FormResult.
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
            // Any other bar item closes the dialog without returning data.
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
            // A null ReturnData means the picker closed without a choice, and the current values
            // stay.
            if (result.ReturnData == null) return;
            // The picker must return a key/name pair, where Key is stored as the id and Value as
            // the shown name.
            KeyValuePair<string, string> data = (KeyValuePair<string, string>)result.ReturnData;
            View.Model.SetValue("FDeptId", data.Key);
            View.Model.SetValue("FDeptName", data.Value);
        }
        void SetReferenceReturnOrgData(FormResult result)
        {
            if (result.ReturnData == null) return;
            KeyValuePair<string, string> data = (KeyValuePair<string, string>)result.ReturnData;
            View.Model.SetValue("FOrgId", data.Key);
            View.Model.SetValue("FOrgName", data.Value);
        }

        void SetReturnData()
        {
            WFRoleMember member = new WFRoleMember();
            // The role field holds the referenced role record, and its Id and Name are read by
            // column.
            DynamicObject data = this.Model.GetValue("FWFRole") as DynamicObject;
            // A role must be chosen before OK; if the field is empty, the dialog stays open.
            if (data == null) return;
            member.Id = data["Id"].ToString();
            member.Name = data["Name"].ToString();
            // Null fields become empty strings, so the member never carries null department or
            // organization values.
            member.DepartmentKey = Convert.ToString(this.Model.GetValue("FDeptId") ?? string.Empty);
            member.DepartmentName = Convert.ToString(this.Model.GetValue("FDeptName") ?? string.Empty);
            member.OrgKey = Convert.ToString(this.Model.GetValue("FOrgId") ?? string.Empty);
            member.OrgName = Convert.ToString(this.Model.GetValue("FOrgName") ?? string.Empty);
            this._returnData.Member = member;
            // The remark is built from the finished member, so it matches what is returned.
            this._returnData.Remark = this.GetRemark(member);
            // The row is handed to the parent before the dialog closes.
            View.ReturnToParentWindow(this._returnData);
            View.Close();
        }

        /// <summary>
        /// Joins the role name with "- " and the department, then "- " and the organization,
        /// skipping blank parts; for example, name Approver with department Sales and a blank
        /// organization gives "Approver- Sales".
        /// </summary>
        string GetRemark(WFRoleMember member)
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
