/*
 * Design-form plugin for editing custom participant rows, with two lookups that depend on each
 * other. The form-type lookup is limited to the form ids that a participant wrapper class reports;
 * that class is named in the "ParticipantWrapperClass" open parameter. The participant-name lookup
 * needs a form type on the row first. Then, for a Const row, it opens a list of that form, and for
 * any other type it shows design-context data from the handler's FlowDesignContextData. Changing
 * the form type or the member type on a row clears its chosen participant name and value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.DynamicForm.PlugIn.Args;
using Kingdee.BOS.Core.List;
using Kingdee.BOS.JSON;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Interface;
using Kingdee.BOS.Workflow.Models.Member;
using Kingdee.BOS.Util;
using Kingdee.BOS.WorkflowMember;
using Kingdee.BOS.Core.Metadata;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// 自定义型参与人设计界面
    /// </summary>
    [Description("自定义型参与人设计界面")]
    public class CustomPartiMembersEdit : BaseMembersEdit<CustomPartiHandler>
    {
        #region implementation
        /// <summary>在用户通过单据的F7基础资料进行选择前触发</summary> 
		/// <param name="e">参数</param>
		public override void BeforeF7Select(BeforeF7SelectEventArgs e)
		{
            // Only these two fields are intercepted; field keys are compared without regard to
            // case.
            if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FParticipantName"))
            {
                this.ParticipantBeforeF7(e);
            }
            else if (StringUtils.EqualsIgnoreCase(e.FieldKey, "FParticipantFormId"))
            {
                this.BillFormBeforeF7(e);
            }
		}

		public override void DataChanged(DataChangedEventArgs e)
		{
		    var idStr =  Convert.ToString(Model.GetValue("FParticipantFormId", e.Row));

		    // Clearing happens only when the row has a form type and the changed field had a
		    // previous value. For example, switching the member type from Const on a row whose
		    // form type is set clears the name and value, while choosing a form type for the first
		    // time (old value empty) clears nothing.
		    if (!string.IsNullOrWhiteSpace(idStr) && !string.IsNullOrWhiteSpace(Convert.ToString(e.OldValue)))
		    {
		        if (StringUtils.EqualsIgnoreCase(e.Field.Key, "FParticipantFormId") || StringUtils.EqualsIgnoreCase(e.Field.Key, "FMemeberType"))
		        {
		            this.Model.SetValue("FParticipantName", null, e.Row);
		            this.Model.SetValue("FParticipantValue", null, e.Row);
		        }
		    }
		}
        #endregion

        #region Private Methods
        private void BillFormBeforeF7(BeforeF7SelectEventArgs e)
        {
            List<string> billIds = null;
            string wrapClassName = Convert.ToString(View.OpenParameter.GetCustomParameter("ParticipantWrapperClass"));
            if (!string.IsNullOrWhiteSpace(wrapClassName))
            {
                // The type is resolved by name and created through its parameterless constructor.
                // An unresolved type, or one that doesn't implement ICustomizeMemberPlugIn, leaves
                // billIds null.
                Type actorWrapperClass = TypesContainer.GetOrRegister(wrapClassName);
                if (actorWrapperClass != null)
                {
                    ICustomizeMemberPlugIn cusParti = Activator.CreateInstance(actorWrapperClass) as ICustomizeMemberPlugIn;
                    if (cusParti != null)
                    {
                        billIds = cusParti.ParticipantFormIds;
                    }
                }
            }

            if (billIds != null && billIds.Count > 0)
            {
                // Each id is quoted with its single quotes doubled, and a null id becomes empty.
                // For example, ids A and B'C produce the condition "FID IN ('A','B''C')".
                IEnumerable<string> conditions = from i in billIds
                                                 select string.Format("'{0}'", (i ?? string.Empty).Replace("'", "''"));
                string billIdsFilter = string.Join(",", conditions);
                // The id condition is ANDed with any filter that is already on the lookup.
                e.ListFilterParameter.Filter = StringUtils.JoinFilterString(e.ListFilterParameter.Filter, string.Format("FID IN ({0})", billIdsFilter), "AND");
            }
            else
            {
                // The lookup is cancelled when no ids are available, whether the class name is
                // empty, the type can't be resolved, or the list is null or empty.
                e.Cancel = true;
                View.ShowErrMessage(string.Format(ResManager.LoadKDString("自定义参与人解析类{0}异常，或其ParticipantFormIds属性为空，请联系定制开发商。", "002406000005436", SubSystemType.WORKFLOW), wrapClassName));
            }
        }

        private void ParticipantBeforeF7(BeforeF7SelectEventArgs e)
        {
            // These two keys decide which fields the Const list callback writes the chosen id and
            // name into.
            this.ContextKey = "FParticipantValue";
            this.ContextName = "FParticipantName";

            string billId = string.Empty;
            // The form-type field holds a referenced object, and its "Id" property is the form id
            // used below.
            DynamicObject value = this.Model.GetValue("FParticipantFormId", e.Row) as DynamicObject;
            if (value != null && DynamicObjectUtils.Contains(value, "Id"))
            {
                billId = Convert.ToString(value["Id"]);
            }

            if (string.IsNullOrWhiteSpace(billId))
            {
                e.Cancel = true;
                View.ShowErrMessage(ResManager.LoadKDString("请先选择基础资料类型。", "002406000005433", SubSystemType.WORKFLOW));
                return;
            }

            // Convert.ToInt32 turns a null member type into 0, which is then cast to the enum.
            // Every type other than Const takes the design-context branch.
            CustomPartiMemeberType type = (CustomPartiMemeberType)Convert.ToInt32(this.Model.GetValue("FMemeberType", e.Row));

            if (type == CustomPartiMemeberType.Const)
            {
                ParticipantConstF7(e, billId);
            }
            else
            {
                //不使用F7字段选择功能，仅在设计器上下文中选择
                JSONArray datas = this.MemberHandler.FlowDesignContextData.GetDesignContextData(billId);
                ShowDesignContextForm(datas);
            }
        }

        private void ParticipantConstF7(BeforeF7SelectEventArgs e, string billFormId)
        {
            // The list opens in lookup mode for the chosen form with a fixed status filter, allows
            // a single selection and does not isolate by organization.
            ListShowParameter lsp = new ListShowParameter();
            lsp.FormId = billFormId;
            lsp.MultiSelect = false;
            lsp.IsLookUp = true;
            lsp.ListFilterParameter.Filter = "FDOCUMENTSTATUS = 'C' AND FFORBIDSTATUS = 'A'";
            lsp.IsIsolationOrg = false;
            this.View.ShowForm(lsp, delegate (FormResult result)
            {
                if (result.ReturnData != null)
                {
                    ListSelectedRowCollection selections = result.ReturnData as ListSelectedRowCollection;
                    int index = 0;
                    int row;
                    foreach (var item in selections)
                    {
                        // The first selection is written into the row where the lookup was opened;
                        // each further selection is inserted as a new row at the end. For example,
                        // with 3 rows and the lookup opened on row 1, a second selection lands in
                        // a new row 3.
                        if (index == 0)
                        {
                            // The primary key goes into the participant value field and the
                            // display name into the participant name field.
                            this.View.Model.SetValue(this.ContextKey, item.PrimaryKeyValue, e.Row);
                            this.View.Model.SetValue(this.ContextName, item.Name, e.Row);
                        }
                        else
                        {
                            row = this.View.Model.GetEntryRowCount("FCustomPartiList");
                            this.View.Model.InsertEntryRow("FCustomPartiList", row);
                            this.View.Model.SetValue(this.ContextKey, item.PrimaryKeyValue, row);
                            this.View.Model.SetValue(this.ContextName, item.Name, row);
                        }
                        index++;
                    }
                }
            });
        }
        #endregion
    }
}
