/*
 * Handler for custom participants stored in the "FCustomPartiList" entry. Each row holds a
 * participant value, a name, a member type and the form the participant comes from. SetReceivers
 * relies on the base method to clear the rows, and to add a blank row when the list is empty, and
 * then appends one row per member. GetReceivers reads the rows back into CustomPartiMember
 * objects, skipping rows whose value is blank, and treats every type other than DesignFile as
 * Const. This handler is complex (SimpleMember is false), and the extension property is the raw
 * participant value of a row.
 */
using System;
using System.Collections.Generic;
using Kingdee.BOS.Core.DynamicForm;
using Kingdee.BOS.Orm.DataEntity;
using Kingdee.BOS.Util;
using Kingdee.BOS.Workflow.Models.Member;
using Kingdee.BOS.Workflow.Models.Members;
using Kingdee.BOS.WorkflowMember;

namespace Kingdee.BOS.Workflow.PlugIns.ParticipantMember
{
    public class CustomPartiHandler : CustomComplexMemberHandler<CustomPartiMember>
    {
        /// <summary>
        /// This constant is stamped as CustomMemberTypeId on every member that GetReceivers builds
        /// from the rows.
        /// </summary>
        public const string KEY_MemberTypeId = "CustomParti";

        public override bool SimpleMember
        {
            get
            {
                return false;
            }
        }

        public override string CombinationFormId
        {
            get
            {
                return string.Empty;
            }
        }

        public override string BatchSettingFormId
        {
            get { return "WF_D_CustomPartiMembers"; }
        }

        public override string EntityKey
        {
            get { return "FCustomPartiList"; }
        }

        public override string FieldKey
        {
            get { return "FParticipantValue"; }
        }

        public override string NameFieldKey
        {
            get { return "FParticipantName"; }
        }

        public override string Filter
        {
            get { return string.Empty; }
        }

        protected override string GetExtProperty(DynamicObject activeRow)
        {
            // The extension property is the row's participant value as text; Convert.ToString
            // turns null into an empty string.
            return Convert.ToString(activeRow[FieldKey]);
        }

        protected override void SetExtProperty(IDynamicFormView view, CustomPartiMember member, int rowIndex)
        {
            view.Model.SetValue(FieldKey, member.ExtProperty, rowIndex);
        }

        public override void SetReceivers(IDynamicFormView view, IEnumerable<IMember> memberList)
        {
            base.SetReceivers(view, memberList);
            if (view == null)
            {
                return;
            }
            int rowIndex;
            // Every member must be a CustomPartiMember, or the foreach cast throws. The row count
            // is read before the row is created, and it serves as the index of the row being
            // filled; for example, a count of 1 fills row 1.
            foreach (CustomPartiMember member in memberList)
            {
                rowIndex = view.Model.GetEntryRowCount(EntityKey);
                view.Model.CreateNewEntryRow(EntityKey);
                view.Model.SetItemValueByID(FieldKey, member.Id, rowIndex);
                view.Model.SetItemValueByID(NameFieldKey, member.Name, rowIndex);
                // The member type is stored as its integer value, and GetReceivers parses it back.
                view.Model.SetItemValueByID("FMemeberType", (int)member.MemeberType, rowIndex);
                view.Model.SetItemValueByID("FParticipantFormId", member.ParticipantFormId, rowIndex);
            }
        }

        public override List<IMember> GetReceivers(IDynamicFormView view)
        {
            // With no view, the base returns the cached members, which are returned unchanged;
            // with a view, the base returns an empty list that is filled from the rows below.
            List<IMember> list = base.GetReceivers(view);
            if (view == null)
            {
                return list;
            }

            DynamicObjectCollection paramterCollection = view.Model.DataObject[EntityKey] as DynamicObjectCollection;
            object objID;
            string id;
            string name;
            int memberType;
            CustomPartiMemeberType partiType;
            CustomPartiMember customPartiMember;
            foreach (var item in paramterCollection)
            {
                objID = item[FieldKey];
                // Rows with a null, empty or whitespace value are skipped, including the blank
                // placeholder row that SetReceivers may leave.
                if (ObjectUtils.IsNullOrEmptyOrWhiteSpace(objID))
                {
                    continue;
                }
                id = Convert.ToString(objID);
                name = Convert.ToString(item[NameFieldKey]);
                memberType = 0;
                partiType = CustomPartiMemeberType.Const;
                // A stored type that doesn't parse, such as an empty value, or that parses to any
                // number other than DesignFile becomes Const.
                if (int.TryParse(Convert.ToString(item["FMemeberType"]), out memberType) && memberType == (int)CustomPartiMemeberType.DesignFile)
                {
                    partiType = CustomPartiMemeberType.DesignFile;
                }

                customPartiMember = new CustomPartiMember()
                {
                    Id = id,
                    Name = name,
                    CustomMemberTypeId = CustomPartiHandler.KEY_MemberTypeId,
                    ParticipantFormId = Convert.ToString(item["FParticipantFormId_Id"]),
                    MemeberType = partiType
                };
                list.Add(customPartiMember);
            }
            return list;
        }
    }
}
