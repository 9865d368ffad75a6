/*
 * Maps report-line participants between the FReportLines grid and ReportLineMemeber objects. Each
 * row names a report type (FAssistantReportType), a reference from the flow designer's context
 * data (key in FReferenceKey, display text in FReference) and a reference latitude (FLatitude).
 * SetReceivers stores members in _members and, given a view, rebuilds the grid. GetReceivers,
 * GetEntityRowCount and CheckParticipant read the grid back, or use _members when the view is
 * null. Reading or checking a filled row resolves its reference key through FlowDesignContextData,
 * so that property must be set first or a WorkflowException is thrown.
 */
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Core.Metadata.FieldElement;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Resource;
using Kingdee.BOS.Workflow.Models.EnumStatus;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.Workflow.PlugIns.PlugInHelper;
using Kingdee.BOS.WorkflowMember;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    /// <summary>
    /// Complex member handler: SimpleMember is false, FormId and CombinationFormId both return the
    /// combination report-line form, and batch setting uses the report-line members form.
    /// </summary>
    public class ReportLineHandler : BaseHandler<ReportLineMemeber>, IComplexMemberHandler, IMemberHandler
    {
        internal const string ReportLineMembersFormId = "WF_D_ReportLineMembers";

        internal const string CombinationReportLineFormId = "WF_D_CombinationReportLine";

        internal const string ENTITYKEY = "FReportLines";

        /// <summary>
        /// Assigned through the FlowDesignContextData property; it is needed by GetReceivers,
        /// CheckParticipant and GetContextDataString.
        /// </summary>
        private FlowDesignContextData _flowDesignContextData;

        public override bool SimpleMember
        {
            get
            {
                return false;
            }
        }

        public override string BatchSettingFormId
        {
            get
            {
                return ReportLineHandler.ReportLineMembersFormId;
            }
        }

        public override string CombinationFormId
        {
            get
            {
                return ReportLineHandler.CombinationReportLineFormId;
            }
        }

        public override string FormId
        {
            get
            {
                return ReportLineHandler.CombinationReportLineFormId;
            }
        }

        public override string EntityKey
        {
            get
            {
                return "FReportLines";
            }
        }

        public override string FieldKey
        {
            get
            {
                return "FReferenceKey";
            }
        }

        public string NameFieldKey
        {
            get
            {
                return "FReference";
            }
        }

        public FlowDesignContextData FlowDesignContextData
        {
            get
            {
                return this._flowDesignContextData;
            }
            set
            {
                this._flowDesignContextData = value;
            }
        }

        /// <summary>
        /// With a null view, returns a new list holding the same members as _members. Otherwise it
        /// builds one member per row that has a report type.
        /// </summary>
        public override List<IMember> GetReceivers(IDynamicFormView view)
        {
            List<IMember> list = new List<IMember>();
            if (view == null)
            {
                list.AddRange(this._members);
                return list;
            }
            DynamicObjectCollection dynamicObjectCollection = (DynamicObjectCollection)view.Model.DataObject[EntityKey];
            AssistantField reportTypeField = view.BusinessInfo.GetField("FAssistantReportType") as AssistantField;
            ComboField latitudeField = view.BusinessInfo.GetField("FLatitude") as ComboField;
            foreach (DynamicObject dynamicObject in dynamicObjectCollection)
            {
                // A lone row without a report type is the blank row SetReceivers creates for an
                // empty member list, so it yields no members.
                if (dynamicObjectCollection.Count == 1 && dynamicObject["FAssistantReportType"] == null)
                    break;
                // The reference key becomes the member Id. It is resolved to a participant type
                // and, through the out parameter, to the base-data form id stored in RefBDFormId.
                string contextKey = dynamicObject[FieldKey].ToString();
                // This check sits inside the loop, so an empty grid is read without needing
                // context data.
                if (this._flowDesignContextData == null)
                    throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF, new object[0]));
                string bdFormId = string.Empty;
                ParticipantType designContextItemParticipantType = this._flowDesignContextData.GetDesignContextItemParticipantType(contextKey, out bdFormId);
                DynamicObject reportType = dynamicObject["FAssistantReportType"] as DynamicObject;
                // Rows whose report type is not a base-data object are skipped after the reference
                // has been resolved.
                if (reportType == null)
                    continue;
                string reportTypeName = Convert.ToString(reportType[reportTypeField.NameProperty.PropertyName]);
                ReferenceLatitude referenceLatitude = (ReferenceLatitude)Convert.ToInt32(dynamicObject["FLatitude"]);
                string enumItemName = latitudeField.GetEnumItemName((int)referenceLatitude);
                string referenceName = dynamicObject[NameFieldKey].ToString();
                // Name has the form [report type]-[reference]-[latitude label]; for example,
                // report type Line, reference Applicant and label Direct give
                // [Line]-[Applicant]-[Direct].
                ReportLineMemeber reportLineMemeber = new ReportLineMemeber()
                {
                    Id = contextKey,
                    ReferenceName = referenceName,
                    ParticipantType = designContextItemParticipantType,
                    RefBDFormId = bdFormId,
                    ReportTypeId = dynamicObject["FAssistantReportType_Id"].ToString(),
                    ReferenceLatitude = referenceLatitude,
                    Name = string.Format("[{0}]-[{1}]-[{2}]", reportTypeName, referenceName, enumItemName)
                };
                list.Add(reportLineMemeber);
            }
            return list;
        }

        /// <summary>
        /// Counts rows whose report type and reference key are both non-null and non-empty;
        /// latitude is not considered. A null view returns the stored member count.
        /// </summary>
        public override int GetEntityRowCount(IDynamicFormView view)
        {
            if (view == null)
                return this._members.Count;
            int num = 0;
            foreach (DynamicObject dynamicObject in (DynamicObjectCollection)view.Model.DataObject[EntityKey])
            {
                if (dynamicObject["FAssistantReportType"] != null && !(dynamicObject["FAssistantReportType"].ToString() == "") && (dynamicObject[FieldKey] != null && !(dynamicObject[FieldKey].ToString() == "")) && (dynamicObject["FAssistantReportType"] != null && !(dynamicObject["FAssistantReportType"].ToString() == "")))
                    ++num;
            }
            return num;
        }

        /// <summary>
        /// Replaces the stored members first, so they are kept even without a view, and then clears
        /// the grid and writes one row per member, addressing each by the loop index.
        /// </summary>
        public override void SetReceivers(IDynamicFormView view, IEnumerable<IMember> imembers)
        {
            this._members.Clear();
            this._members.AddRange(imembers);
            if (view == null)
                return;
            IMember[] array = imembers.ToArray<IMember>();
            ParticipantHelper.DeleteEntryRows(view, EntityKey);
            if (array.Length == 0)
            {
                // An empty member list still leaves one blank row, which GetReceivers and
                // CheckParticipant skip.
                view.Model.CreateNewEntryRow(EntityKey);
            }
            else
            {
                for (int index = 0; index < array.Length; ++index)
                {
                    ReportLineMemeber reportLineMemeber = array[index] as ReportLineMemeber;
                    view.Model.CreateNewEntryRow(EntityKey);
                    // Only the report type id, reference key, reference text and latitude are
                    // written. ParticipantType and RefBDFormId are derived again from the context
                    // data when GetReceivers reads the grid.
                    view.Model.SetItemValueByID("FAssistantReportType", reportLineMemeber.ReportTypeId, index);
                    view.Model.SetItemValueByID(FieldKey, reportLineMemeber.Id, index);
                    view.Model.SetItemValueByID(NameFieldKey, reportLineMemeber.ReferenceName, index);
                    view.Model.SetItemValueByID("FLatitude", (int)reportLineMemeber.ReferenceLatitude, index);
                }
            }
        }

        public override void SetMemberRowValue(CombinationMemberRow memberRow, object data)
        {
            CombinationMemberRow combinationMemberRow = data as CombinationMemberRow;
            memberRow.Member = combinationMemberRow.Member;
            memberRow.Remark = combinationMemberRow.Remark;
        }

        /// <summary>
        /// Returns the filtered reference part of the designer context data, serialized to JSON
        /// with Json.NET.
        /// </summary>
        public string GetContextDataString()
        {
            if (this._flowDesignContextData == null)
                throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF, new object[0]));
            return JsonConvert.SerializeObject(_flowDesignContextData.FilteredDesignContextDataForRef);
        }

        /// <summary>
        /// Checks each row for a report type, then a reference, then a latitude, and then a
        /// resolvable context type. It stops at the first failure with a message naming the 1-based
        /// row number and returns false. A null view passes.
        /// </summary>
        public override bool CheckParticipant(IDynamicFormView view)
        {
            if (view == null)
                return true;
            int num = 1;
            DynamicObjectCollection dynamicObjectCollection = (DynamicObjectCollection)view.Model.DataObject[EntityKey];
            foreach (DynamicObject dynamicObject in dynamicObjectCollection)
            {
                // A lone row counts as the blank placeholder only when both report type and
                // reference are empty; a lone row with just one of them goes on to the checks.
                if (dynamicObjectCollection.Count == 1 && dynamicObject["FAssistantReportType"] == null && (dynamicObject[FieldKey] == null || dynamicObject[FieldKey].ToString() == ""))
                    break;
                if (dynamicObject["FAssistantReportType"] == null || dynamicObject["FAssistantReportType"].ToString() == "")
                {
                    view.ShowMessage(ResManager.LoadKDString("参与人汇报关系：第", "002406030017515", SubSystemType.WF, new object[0]) + num.ToString() + ResManager.LoadKDString("行汇报类型未选择!", "002406030017518", SubSystemType.WF, new object[0]), MessageBoxType.Advise);
                    return false;
                }
                if (dynamicObject[FieldKey] == null || dynamicObject[FieldKey].ToString() == "")
                {
                    view.ShowMessage(ResManager.LoadKDString("参与人汇报关系：第", "002406030017515", SubSystemType.WF, new object[0]) + num.ToString() + ResManager.LoadKDString("行参照物未选择!", "002406030017521", SubSystemType.WF, new object[0]), MessageBoxType.Advise);
                    return false;
                }
                if (dynamicObject["FLatitude"] == null || dynamicObject["FLatitude"].ToString() == "")
                {
                    view.ShowMessage(ResManager.LoadKDString("参与人汇报关系：第", "002406030017515", SubSystemType.WF, new object[0]) + num.ToString() + ResManager.LoadKDString("行参照纬度未选择!", "002406030017524", SubSystemType.WF, new object[0]), MessageBoxType.Advise);
                    return false;
                }
                string str = dynamicObject[FieldKey].ToString();
                if (this._flowDesignContextData == null)
                    throw new WorkflowException(ResManager.LoadKDString("设计器上下文“FlowDesignContextData”没有初始化！", "002406030017500", SubSystemType.WF, new object[0]));
                // A reference key that the context data cannot map to a participant type gives
                // UnKnow, and the row fails.
                ParticipantType designContextItemParticipantType = this._flowDesignContextData.GetDesignContextItemParticipantType(str);
                if (designContextItemParticipantType == ParticipantType.UnKnow)
                {
                    // ShowErrMessage gets a general explanation and a row-specific message with
                    // the row number.
                    view.ShowErrMessage(ResManager.LoadKDString("所选上下文的基础资料类型必须为用户、员工、岗位、联系对象", "002406030017527", SubSystemType.WF, new object[0]), ResManager.LoadKDString("参与人汇报关系：第", "002406030017515", SubSystemType.WF, new object[0]) + num.ToString() + ResManager.LoadKDString("行找不到所选上下文对应的基础资料类型，请重新选择!", "002406030017530", SubSystemType.WF, new object[0]), MessageBoxType.Advise);
                    return false;
                }
                // num advances only after a row passes all checks.
                ++num;
            }
            return true;
        }
    }
}
